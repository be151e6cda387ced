using System;
using System.IO;

namespace Common
{
    /// <summary>
    /// Appends one line per error to ErrorLog.txt in the LogFilePath folder. Writing never throws.
    /// </summary>
    public static class cErrorLog
    {
        private static object m_oLock = new object();

        public static string LogFilePath = cCommonPath.sLogPath;

        public static void WriteLog(string sClassName, string sMethodName, string sMessage)
        {
            try
            {
                lock (m_oLock)
                {
                    Directory.CreateDirectory(LogFilePath);
                    File.AppendAllText(Path.Combine(LogFilePath, "ErrorLog.txt"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " | " + sClassName + " | " + sMethodName + " | " + sMessage + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
