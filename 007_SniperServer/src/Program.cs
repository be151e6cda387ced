using System;
using System.IO;
using System.Windows.Forms;
using Common;
using DBManager;

namespace SniperServer
{
    static class Program
    {
        public static bool bDatabaseLoaded = false;
        public static cSetting oSetting = null;
        public static frmMain ofrmMain = null;
        public static string sPipeName = "SniperServer";
        public static string sPipeNameForClient = "SniperServerForClient";
        public static string sProductName = new IniFile(Path.Combine(Application.StartupPath, "Settings.ini")).Read("ProductName", null);
        public static string sProgramDataPath = cCommonPath.sProgramDataPath;
        public static string sQuarantinePath = Path.Combine(sProgramDataPath, "Quarantine");

        /// <summary>
        /// Opens the settings in the program data folder and runs the hidden main form, whose
        /// pipe servers wait for the scanner and the client.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                Directory.CreateDirectory(sProgramDataPath);
                cDBManager.DatabasePath = sProgramDataPath;
                oSetting = new cSetting();
                oSetting.GetSettings();
                ofrmMain = new frmMain();
                Application.Run(ofrmMain);
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("Program", "Main", ex.Message);
            }
        }
    }
}
