using System;
using System.IO;

namespace Common
{
    /// <summary>
    /// Folders and files shared by the parts: the program data folder, its log folder and the
    /// whitelist beside the programs.
    /// </summary>
    public static class cCommonPath
    {
        public static string sProgramDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Sniper");
        public static string sLogPath = Path.Combine(sProgramDataPath, "Logs");
        public static string sWhiteListFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SniperW.SNI");
    }
}
