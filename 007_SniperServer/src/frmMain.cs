using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Policy;
using System.Threading;
using System.Windows.Forms;
using Common;
using DBManager;
using ScanEngine;
using Sniper;
using ServiceController;
using UScan;

namespace SniperServer
{
    public class frmMain : Form
    {
        private PipeServer oPipeServer;
        private PipeServerUnicode oPipeServerForClient;
        private int m_nThreadCount = 0;
        private DriveDetector oDriveDetector;
        private IContainer components = null;
        private static string sClientExeName = "SniperClient";
        private static string sDriverName = "SniperScanner";
        private static frmMain oFrm = null;
        private static HashSet<string> lsExcludePath = new HashSet<string>();
        private static string sStartupPath = Application.StartupPath.ToLower();
        private static string sProgramDataLower = Program.sProgramDataPath.ToLower();

        /// <summary>
        /// Constructor which initilise the pipe server for
        /// SniperKernelScanner and for SniperClient
        /// </summary>
        public frmMain()
        {
            InitializeComponent();

            try
            {
                this.oPipeServer = new PipeServer();
                this.oPipeServer.MessageReceived += new PipeServer.MessageReceivedHandler(this.oPipeServer_MessageReceived);
                this.oPipeServer.PipeName = Program.sPipeName;
                this.oPipeServer.Start();

                Thread initThread = new Thread(new ThreadStart(StartServerForClient));
                initThread.IsBackground = true;
                initThread.Start();
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmMain-SS", "frmMain", ex.Message);
            }
        }

        #region USB Monitor

        /// <summary>
        /// Scan USB, SD Card etc. recursively 
        /// </summary>
        /// <param name="sFolder">The root folder</param>
        private void ScanFolderRecursive(string sFolder)
        {
            try
            {
                Thread initThread = new Thread(new ParameterizedThreadStart(ShowPopupDevice));
                initThread.IsBackground = true;
                initThread.Start(new string[] { "Scanning for threats", sFolder});
                ScanFolderRecursiveR(sFolder);
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmMain-SS", "ScanFolderRecursive", ex.Message);
            }
        }

        private void ScanNotifyDevice(string sFolder)
        {
            try
            {
                Common.cErrorLog.WriteLog("frmMain-SS", "ScanNotifyDevice", sFolder);
                Thread initThread = new Thread(new ParameterizedThreadStart(ShowPopupDevice));
                initThread.IsBackground = true;
                initThread.Start(new string[] { "Scanning for threats", sFolder});
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmMain-SS", "ScanNotifyDevice", ex.Message);
            }
        }

        /// <summary>
        /// Scan recursively.
        /// Skip reparse point folders.
        /// </summary>
        /// <param name="sFolder"></param>
        private void ScanFolderRecursiveR(string sFolder)
        {
            try
            {
                string[] arrSubDir = null;
                if (Directory.Exists(sFolder))
                {
                    List<string> oFileList = null;
                    try
                    {
                        oFileList = new List<string>();
                        oFileList.AddRange(Directory.GetFiles(sFolder));

                        foreach (String sFile in oFileList)
                        {
                            string sVirusType = string.Empty;
                            ParseCommandForClient(sFile, out sVirusType);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        if (oFileList != null)
                        {
                            oFileList.Clear();
                            oFileList = null;
                        }
                    }

                    //Search for sub folders
                    try
                    {
                        arrSubDir = Directory.GetDirectories(sFolder);
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }

                    if (arrSubDir != null)
                    {
                        //scan sub directories
                        foreach (string subdir in arrSubDir)
                        {
                            try
                            {
                                DirectoryInfo oDInfo = new DirectoryInfo(subdir);

                                if ((oDInfo.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint)
                                {
                                    ScanFolderRecursiveR(subdir);
                                }
                                oDInfo = null;//reset obj
                            }
                            catch (Exception ex)
                            {
                                Common.cErrorLog.WriteLog("frmMain-SS", "ScanFolderRecursive-inner", ex.Message);
                            }
                        }// foreach
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmMain-SS", "ScanFolderRecursiveR", ex.Message);
            }
        }

        #endregion

        #region Server for SniperClient

        private void StartServerForClient()
        {
            try
            {
                this.oPipeServerForClient = new PipeServerUnicode();
                this.oPipeServerForClient.MessageReceived += new PipeServerUnicode.MessageReceivedHandler(this.oPipeServerForClient_MessageReceived);
                this.oPipeServerForClient.PipeName = Program.sPipeNameForClient;
                this.oPipeServerForClient.Start();
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmMain-SS", "StartServerForClient", ex.Message);
            }
        }

        /// <summary>
        /// Message Received event handle
        /// </summary>
        /// <param name="oClientDetail">ClientDetail of message sender</param>
        /// <param name="sMessage">File Path</param>
        void oPipeServerForClient_MessageReceived(PipeServerUnicode.ClientDetail oClientDetail, string sMessage)
        {
            try
            {
                string sVirus = string.Empty;
                this.ParseCommandForClient(sMessage, out sVirus);
                oPipeServerForClient.SendMessage(sVirus, oClientDetail);
            }
            catch (Exception)
            {
            }
        }

        public void ParseCommandForClient(string sCommand, out string sResponse)
        {
            sResponse = "1"; //0 malware found, 1 no malware found
            string sVirusName = string.Empty;
            string[] sMsgArr = null;
            int nIsInfected = 0;
            try
            {
                if (!string.IsNullOrEmpty(sCommand) && File.Exists(sCommand))
                {
                    sCommand = sCommand.ToLower();
                    if (!(sCommand.StartsWith(sStartupPath) || sCommand.StartsWith(sProgramDataLower) || lsExcludePath.Contains(sCommand)))
                    {
                        string sVirusCmd = cScan.ScanFileR(sCommand);

                        if (!string.IsNullOrEmpty(sVirusCmd))
                        {
                            sMsgArr = sVirusCmd.Split(new string[] { "|" }, StringSplitOptions.None);
                            if (sMsgArr.Length > 0)
                            {
                                nIsInfected = Convert.ToInt32(sMsgArr[0]);
                                if (nIsInfected == 1)
                                {
                                    sVirusName = sMsgArr[1];
                                    if (string.IsNullOrEmpty(sVirusName))
                                    {
                                        sVirusName = "Trojan.Agent";
                                    }
                                }
                            }
                        }

                        //Check File Path is VirusPath or not
                        //if Virus Path then striped virus name and return
                        if (nIsInfected == 1)
                        {
                            sResponse = "0";
                            if (Program.oSetting.IsEnableScanNotifications && m_nThreadCount < 10)
                            {
                                Thread initThread = new Thread(new ParameterizedThreadStart(ShowPopup));
                                initThread.IsBackground = true;
                                initThread.Start(new string[] { sCommand, sVirusName });
                                Interlocked.Increment(ref m_nThreadCount);
                            }


                            if (Program.oSetting.IsActivated && Program.oSetting.RemainingDays > 0)
                            {
                                if (Program.oSetting.ActionOnVirus == Convert.ToInt32(eVirusActions.Delete))
                                {
                                    if (File.Exists(sCommand))
                                    {
                                        File.Delete(sCommand);
                                    }
                                }
                                else
                                {
                                    string strQResult = string.Empty;
                                    if (cQuarantine.QuarantineFile(sCommand, Program.sQuarantinePath, ref strQResult))
                                    {
                                        cQuarantine.QuarantineSaveToDb(sCommand, strQResult, sVirusName, 0);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmMain-SS", "ParseCommandForPipe", ex.Message);
            }//catch
        }
        #endregion

        #region Pipe Server

        private void ShowPopupDevice(object obj)
        {
            try
            {
                string[] arg = (string[])obj;
                frmPopup oPopup = new frmPopup();
                oPopup.MalwareName = arg[0];
                oPopup.IsDevice = true;
                oPopup.lblMalwareName.Text = "Action : " + arg[0];
                oPopup.MalwareFilePath = arg[1];
                oPopup.ShowDialog();
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmMain-SS", "ShowPopupDevice", ex.Message);
            }
        }

        private void ShowPopup(object obj)
        {
            try
            {
                string[] arg = (string[])obj;
                frmPopup oPopup = new frmPopup();
                oPopup.MalwareName = arg[1];
                oPopup.MalwareFilePath = arg[0];
                oPopup.ShowDialog();
                Interlocked.Decrement(ref m_nThreadCount);
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmMain-SS", "ShowPopup", ex.Message);
            }
        }

        /// <summary>
        /// Event which triggers when Server receives some data
        /// </summary>
        /// <param name="sMessage">data received as string</param>
        private void oPipeServer_MessageReceived(PipeServer.ClientDetail oClientDetail, string sMessage)
        {
            try
            {
                string sResponse = string.Empty;
                bool bProcessingComplete = ParseCommand(sMessage, out sResponse);
                if (bProcessingComplete)
                {
                    this.oPipeServer.SendMessage(sResponse, oClientDetail);
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmMain-SS", "oPipeServer_MessageReceived", ex.Message);
            }
        }

        #region Helper Methods

        private void frmMain_Load(object sender, EventArgs e)
        {
        }

        private void frmMain_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                this.Visible = false;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmMain-SS", "frmMain_VisibleChanged", ex.Message);
            }
        }

        public static bool ParseCommand(string sCommand, out string sResponse)
        {
            bool bProcessingDone = false;
            sResponse = string.Empty;

            try
            {
                eMessageType eMsgType = eMessageType.None;
                if (!string.IsNullOrEmpty(sCommand))
                {
                    string[] sMsgArr = sCommand.Split(new string[] { "|" }, StringSplitOptions.None);
                    if (sMsgArr.Length > 0)
                    {
                        eMsgType = (eMessageType)Convert.ToInt32(sMsgArr[0]);
                    }

                    switch (eMsgType)
                    {
                        case eMessageType.None://0
                            break;

                        case eMessageType.InitScanner://1
                            if (!Program.bDatabaseLoaded)
                            {
                                string strDatabasePath = string.Empty;
                                if (sMsgArr.Length > 1)
                                {
                                    strDatabasePath = sMsgArr[1];
                                }
                                cScan.m_sTrustedFilePath = Application.StartupPath;
                                Program.bDatabaseLoaded = cScan.InitializeScanner(strDatabasePath);

                                if (Program.bDatabaseLoaded)
                                {
                                    UpdateSettings(sMsgArr);
                                }
                            }
                            sResponse = Program.bDatabaseLoaded.ToString();
                            bProcessingDone = true;
                            break;

                        case eMessageType.ReLoadDatabase://4
                            Program.bDatabaseLoaded = false;
                            Program.bDatabaseLoaded = cScan.ReloadDatabase();
                            sResponse = Program.bDatabaseLoaded.ToString();
                            bProcessingDone = true;
                            break;

                        case eMessageType.ScanFile://2
                            string sFilepath = string.Empty;
                            if (sMsgArr.Length > 1)
                            {
                                sFilepath = sMsgArr[1].ToLower();
                            }

                            if (!(sFilepath.StartsWith(sStartupPath) || sFilepath.StartsWith(sProgramDataLower)))
                            {
                                sResponse = cScan.ScanFile(sFilepath);
                            }
                            else
                            {
                                sResponse = "0|";
                            }
                            bProcessingDone = true;
                            break;

                        case eMessageType.ShutDownProduct://5
                            StopRealTimeProtection();
                            Application.Exit();
                            Environment.Exit(0);
                            break;

                        case eMessageType.StartRealTimeProtection://6
                            StartRealTimeProtection();
                            break;

                        case eMessageType.StopRealTimeProtection://7
                            StopRealTimeProtection();
                            break;

                        case eMessageType.LoadConfigSettings://3
                            UpdateSettings(sMsgArr);
                            break;

                        case eMessageType.ScanNotifyDevice://8
                            string sFolder = string.Empty;
                            if (Program.oSetting.IsEnableUSBScan == false)
                            {
                                oFrm = null;
                            }
                            else
                            {
                                if (sMsgArr.Length > 1)
                                {
                                    sFolder = sMsgArr[1];
                                    if (oFrm == null)
                                    {
                                        oFrm = new frmMain();
                                    }
                                    oFrm.ScanFolderRecursive(sFolder);
                                }
                            }
                            break;
                    }//end switch

                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmMain-SS", "ParseCommand", ex.Message);
            }

            return bProcessingDone;
        }//method

        /// <summary>
        /// Update settings in the scanner
        /// </summary>
        /// <param name="sArr"></param>
        private static void UpdateSettings(string[] sArr)
        {
            try
            {
                GetQuarantinedItems();

                string strTempPath = string.Empty;
                if (sArr.Length > 1)
                {
                    strTempPath = sArr[1];
                }
                cScan.LoadSettings(strTempPath);
                if (Program.oSetting == null)
                {
                    Program.oSetting = new cSetting();
                }
                Program.oSetting.GetSettings();

                //Check RTP setting & start accordingly
                if (Program.oSetting.IsRealTimeProtection)
                {
                    StartRealTimeProtection();
                }
                else
                {
                    StopRealTimeProtection();
                }

                if (Program.oSetting.IsEnableUSBScan)
                {
                    Program.ofrmMain.ScanExternalDevice(true);
                }
                else
                {
                    Program.ofrmMain.ScanExternalDevice(false);
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmMain-SS", "UpdateSettings", ex.Message);
            }
        }//method

        /// <summary>
        /// Start the MiniFilter SniperScanner Driver
        /// </summary>
        public static void StartRealTimeProtection()
        {
            try
            {
                ErrorCodes eCode = ErrorCodes.None;
                if (!ServiceInstaller.ServiceIsInstalled(sDriverName))
                {
                    InstallService();
                }

                ServiceState eState = ServiceInstaller.GetServiceStatus(sDriverName);
                if (eState != ServiceState.Running)
                {
                    eCode = ServiceInstaller.StartService(sDriverName);
                }

                if (ServiceInstaller.GetServiceStatus(sDriverName) == ServiceState.Running || eCode == ErrorCodes.None)
                {
                    //Driver started, now start SniperClient.exe
                    //Check before starting
                    Process[] runningProcess = Process.GetProcessesByName(sClientExeName);
                    if (runningProcess.Length == 0)
                    {
                        string sClientExePath = Path.Combine(Application.StartupPath, sClientExeName + ".exe");
                        Process proc = new Process();
                        proc.StartInfo = new ProcessStartInfo(sClientExePath);
                        proc.StartInfo.UseShellExecute = false;
                        proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        proc.StartInfo.CreateNoWindow = true;
                        proc.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmMain-SS", "StartRealTime", ex.Message);
            }
        }//method

        /// <summary>
        /// Install service when Scanner starts.
        /// This step is must as the end user should not aware of Driver installation.
        /// </summary>
        private static void InstallService()
        {
            try
            {
                string sServiceFilePath = Path.Combine(Application.StartupPath, sDriverName + ".sys");
                ServiceInstaller.Install(sDriverName, sDriverName, sServiceFilePath, ServiceType.SERVICE_FILE_SYSTEM_DRIVER, ServiceBootFlag.DemandStart, "MiniFilter");
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmMain-SS", "InstallService", ex.Message);
            }
        }

        /// <summary>
        /// Kill a process
        /// </summary>
        /// <param name="sProcessName">process name</param>
        public static void TerminateApp(string sProcessName)
        {
            try
            {
                Process[] runningProcess = Process.GetProcessesByName(sProcessName);

                for (int i = 0; i < runningProcess.Length; i++)
                {
                    try
                    {
                        runningProcess[i].Kill();
                    }
                    catch (Exception ex)
                    {
                        cErrorLog.WriteLog("frmMain-SS", "TerminateApp-loop", ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cGlobalFunction", "TerminateApp", ex.Message);
            }
        }

        /// <summary>
        /// Stop the realtime protection
        /// </summary>
        public static void StopRealTimeProtection()
        {
            try
            {
                TerminateApp(sClientExeName);
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmMain-SS", "StopRealTimeProtection", ex.Message);
            }
        }

        /// <summary>
        /// Get Quarantined items db data
        /// </summary>
        private static void GetQuarantinedItems()
        {
            cQuarantineItems oQuarantined = null;
            try
            {
                oQuarantined = new cQuarantineItems();
                DataTable dtQuarantinedDetails = oQuarantined.GetQuarantinedItems();

                if (dtQuarantinedDetails != null)
                {                   
                    foreach (DataRow dr in dtQuarantinedDetails.Rows)
                    {
                        string sOriginalPath = dr[cQuarantineItems.eQuaranDtl.FileSrcPath.ToString()].ToString();
                        lsExcludePath.Add(sOriginalPath.ToLower());
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmMain-SS", "GetQuarantinedItems", ex.Message);
            }
            finally
            {
                if (oQuarantined != null)
                {
                    oQuarantined.Dispose();
                    oQuarantined = null;
                }
            }
        }

        #endregion

        #endregion

        #region Driver Scanner

        /// <summary>
        /// Scan External attached device e.g. USB etc.
        /// </summary>
        /// <param name="bIsScan">true to enable scan</param>
        private void ScanExternalDevice(bool bIsScan)
        {
            try
            {
                if (bIsScan)
                {
                    if (oDriveDetector == null)
                    {
                        oDriveDetector = new DriveDetector();
                    }
                    oDriveDetector.DeviceArrived += new DriveDetectorEventHandler(oDriveDetector_DeviceArrived);
                    oDriveDetector.DeviceRemoved += new DriveDetectorEventHandler(oDriveDetector_DeviceRemoved);
                    oDriveDetector.QueryRemove += new DriveDetectorEventHandler(oDriveDetector_QueryRemove);
                }
                else
                {
                    if (oDriveDetector != null)
                    {
                        oDriveDetector.Dispose();
                        oDriveDetector = null;
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmMain-SS", "ScanExternalDevice", ex.Message);
            }
        }

        void oDriveDetector_QueryRemove(object sender, DriveDetectorEventArgs e)
        {
            e.Cancel = true;
        }

        void oDriveDetector_DeviceRemoved(object sender, DriveDetectorEventArgs e)
        {
            e.HookQueryRemove = true;
        }

        void oDriveDetector_DeviceArrived(object sender, DriveDetectorEventArgs e)
        {
            ScanFolderRecursive(e.Drive);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, 262);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "frmMain";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Sniper Server";
            this.WindowState = FormWindowState.Minimized;
            this.Load += new EventHandler(this.frmMain_Load);
            this.VisibleChanged += new EventHandler(this.frmMain_VisibleChanged);
            this.ResumeLayout(false);
        }
    }//class
}//namespace
