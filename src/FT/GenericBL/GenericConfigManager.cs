/*
 * Reads WEBADMIN_CONN_STRING from appSettings on every access; a missing key gives null.
 */
using System.Configuration;

namespace FT.GenericBL
{
    public class GenericConfigManager
    {
        public static string WEBADMIN_CONN_STRING
        {
            get { return ConfigurationManager.AppSettings["WEBADMIN_CONN_STRING"]; }
        }
    }
}
