/*
 * Parameterless exception whose message is always the fixed text "Invalid Parameter".
 */
using System;

namespace SevenZip
{
    class InvalidParamException : ApplicationException
    {
        public InvalidParamException() : base("Invalid Parameter") { }
    }
}
