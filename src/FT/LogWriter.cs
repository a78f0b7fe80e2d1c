/*
 * Appends one space-separated line per call (local time, page, method, module, message) to
 * ErrorLog.txt in the application root, and creates the file if it is absent.
 */
using System;
using System.IO;
using System.Web;

namespace FT
{
    public class LogWriter
    {
        public static void WriteLog(string strPage, string strMethod, string strMessage, string strModule)
        {
            File.AppendAllText(Path.Combine(HttpRuntime.AppDomainAppPath, "ErrorLog.txt"), DateTime.Now + " " + strPage + " " + strMethod + " " + strModule + " " + strMessage + Environment.NewLine);
        }
    }
}
