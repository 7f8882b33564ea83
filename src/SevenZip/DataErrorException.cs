/*
 * Parameterless exception whose message is always the fixed text "Data Error".
 */
using System;

namespace SevenZip
{
    class DataErrorException : ApplicationException
    {
        public DataErrorException() : base("Data Error") { }
    }
}
