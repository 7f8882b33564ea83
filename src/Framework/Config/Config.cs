/*
 * Global static settings; HTTPROOT receives the selected server's URL during game-server login.
 */
using UnityEngine;

namespace Galletor.Hunter.Framework.Config
{
    public class Config
    {
        public static int CHATPORT;
        public static string HTTPROOT = string.Empty;
        public static string CDNROOT = string.Empty;
        public static string ACTIVEROOT = string.Empty;
        public static string CHATHOST = string.Empty;
    }
}
