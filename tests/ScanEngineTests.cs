using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DBManager;
using Microsoft.Win32;
using ScanEngine;
using SniperServer;
using StartupPrograms;
using Xunit;

namespace Tests
{
    public class ScanEngineTests : TestFolder
    {
        private string sBad, sGood, sNotPE, sExcluded;

        public ScanEngineTests()
        {
            sBad = WriteFile("scan/bad.exe", "MZ-infected-sample");
            sGood = WriteFile("scan/good.exe", "MZ-clean-sample");
            sNotPE = WriteFile("scan/notpe.txt", "not a program");
            sExcluded = WriteFile("scan/excluded/bad2.exe", "MZ-infected-sample-2");
            WriteSignatures(sFolder, "signature.db", 1, 1, Md5(sBad), Md5(sNotPE), Md5(sExcluded));
        }

        /// <summary>
        /// The scan service as SniperServer runs it: a pipe server answering through frmMain.ParseCommand,
        /// with this test's signature.db loaded.
        /// </summary>
        private PipeClient StartScanService()
        {
            string sPipe = "SniperTest" + Guid.NewGuid().ToString("N");
            ServiceController.PipeServer oServer = new ServiceController.PipeServer { PipeName = sPipe };
            oServer.MessageReceived += (oClient, sMessage) =>
            {
                string sResponse;
                if (frmMain.ParseCommand(sMessage, out sResponse))
                {
                    oServer.SendMessage(sResponse, oClient);
                }
            };
            oServer.Start();
            PipeClient oPipeClient = new PipeClient(sPipe);
            Program.bDatabaseLoaded = false;
            oPipeClient.SendMessage("1|" + sFolder);
            Assert.Equal("True", oPipeClient.SendMessage("4"));
            return oPipeClient;
        }

        private cScanner RunScan(cScanner.eScanType eType, List<cScanProgress> lsProgress, Action<cScanner, cScanProgress> OnProgress = null, List<string> lsCustom = null)
        {
            cScanner oScanner = new cScanner(sFolder) { MessageClient = StartScanService() };
            oScanner.ScanProgress += (sender, oProgress) =>
            {
                lsProgress.Add(oProgress);
                if (OnProgress != null) OnProgress(oScanner, oProgress);
            };
            oScanner.Scan(eType, lsCustom);
            return oScanner;
        }

        [Fact]
        public void ScanFileFindsSignaturesAndSkipsExclusions()
        {
            Assert.True(cScan.InitializeScanner(sFolder));
            Assert.True(cScan.ReloadDatabase());
            new cDBManager("CT.db").Query("INSERT INTO tblManualExclusions(Location, Category) VALUES('" + sExcluded + "','File')");
            cScan.LoadSettings(sFolder);

            Assert.Equal("1|Test.Sample0", cScan.ScanFile(sBad));
            Assert.Equal("0|", cScan.ScanFile(sGood));
            Assert.Equal("", cScan.ScanFile(sExcluded));
            Assert.Equal("-1|", cScan.ScanFile(Path.Combine(sFolder, "missing.exe")));

            WriteSignatures(sFolder, "signature.db", 1, 2, Md5(sGood));
            Assert.Equal("0|", cScan.ScanFile(sGood));
            Assert.True(cScan.ReloadDatabase());
            Assert.Equal("1|Test.Sample0", cScan.ScanFile(sGood));
            cScan.FreeScanner();
        }

        [Fact]
        public void CustomScanReportsProgressAndDetectionsAndSkipsExcludedFolders()
        {
            List<cScanProgress> lsProgress = new List<cScanProgress>();
            cScanner oScanner = new cScanner(sFolder) { MessageClient = StartScanService() };
            oScanner.lsExcludeFolders = new List<string> { Path.GetDirectoryName(sExcluded).ToLower() };
            oScanner.ScanProgress += (sender, oProgress) => lsProgress.Add(oProgress);
            oScanner.Scan(cScanner.eScanType.CustomScan, new List<string> { Path.Combine(sFolder, "scan") });

            cScanProgress oLast = lsProgress.Last();
            Assert.Equal(eScanState.eFileSystem, oLast.ScanState);
            Assert.Equal(4, oLast.TotalFileCount);
            Assert.Equal(1, oLast.InfectedFileCount);
            Assert.Contains(lsProgress, x => x.ScanState == eScanState.ePreScan);
        }

        [Fact]
        public void QuickScanScansStartUpPrograms()
        {
            Environment.SetEnvironmentVariable("windir", null);
            using (RegistryKey oRun = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"))
            {
                oRun.SetValue("SniperTest", sBad);
            }
            try
            {
                Assert.Contains(sBad, new Startups().getAllStartUps());
                List<cScanProgress> lsProgress = new List<cScanProgress>();
                cScanner oScanner = RunScan(cScanner.eScanType.QuickScan, lsProgress);
                Assert.Equal(sBad, oScanner.lsVirusInfo.Single().sFilePath);
                Assert.Equal(1, oScanner.StartupObjectCount);
                Assert.Contains(lsProgress, x => x.ScanState == eScanState.eStartup && x.TotalFileCount == 1);
                Assert.Contains(lsProgress, x => x.ScanState == eScanState.eRegistry);
            }
            finally
            {
                using (RegistryKey oRun = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"))
                {
                    oRun.DeleteValue("SniperTest");
                }
            }
        }

        [Fact]
        public void OneScannerScansTwiceFirstWithoutAHandler()
        {
            cScanner oScanner = new cScanner(sFolder) { MessageClient = StartScanService() };
            oScanner.Scan(cScanner.eScanType.CustomScan, new List<string> { sBad });
            Assert.Equal(sBad, oScanner.lsVirusInfo.Single().sFilePath);

            oScanner.Stop();
            List<cScanProgress> lsProgress = new List<cScanProgress>();
            oScanner.ScanProgress += (sender, oProgress) => lsProgress.Add(oProgress);
            oScanner.Scan(cScanner.eScanType.CustomScan, new List<string> { sBad });
            Assert.Equal(sBad, oScanner.lsVirusInfo.Single().sFilePath);
            Assert.Equal(1, lsProgress.Last().InfectedFileCount);
        }

        [Fact]
        public void FullScanStopsWhenAsked()
        {
            List<cScanProgress> lsProgress = new List<cScanProgress>();
            DateTime dtStart = DateTime.Now;
            RunScan(cScanner.eScanType.FullScan, lsProgress, (oScanner, oProgress) =>
            {
                if (oProgress.ScanState == eScanState.eFileSystem) oScanner.Stop();
            });
            Assert.Contains(lsProgress, x => x.ScanState == eScanState.eRegistry);
            Assert.True(DateTime.Now - dtStart < TimeSpan.FromSeconds(60));
        }

        [Fact]
        public void PausedScanWaitsUntilResumed()
        {
            List<cScanProgress> lsProgress = new List<cScanProgress>();
            ManualResetEvent oPaused = new ManualResetEvent(false);
            cScanner oScanner = new cScanner(sFolder) { MessageClient = StartScanService() };
            oScanner.ScanProgress += (sender, oProgress) =>
            {
                lsProgress.Add(oProgress);
                if (oProgress.ScanState == eScanState.eFileSystem && !oPaused.WaitOne(0))
                {
                    oScanner.IsScanPause(true);
                    oPaused.Set();
                }
            };
            oScanner.IsScanPause(true);
            Thread oThread = new Thread(() => oScanner.Scan(cScanner.eScanType.CustomScan, new List<string> { sBad }));
            oThread.Start();
            Assert.True(oPaused.WaitOne(20000));
            Assert.False(oThread.Join(1000));
            cScanner oOther = new cScanner(sFolder) { MessageClient = StartScanService() };
            oOther.Scan(cScanner.eScanType.CustomScan, new List<string> { sGood });
            Assert.Empty(oOther.lsVirusInfo);
            oScanner.IsScanPause(false);
            Assert.True(oThread.Join(20000));
            Assert.Equal(sBad, oScanner.lsVirusInfo.Single().sFilePath);

            cPreScan oPreScan = new cPreScan();
            oPreScan.IsScanPause(true);
            oThread = new Thread(() => oPreScan.GetCount(cScanner.eScanType.CustomScan, new List<string> { sBad }));
            oThread.Start();
            Assert.False(oThread.Join(1000));
            new cPreScan();
            oPreScan.IsScanPause(false);
            Assert.True(oThread.Join(20000));
            Assert.Equal(1, oPreScan.TotalFileObjectCount);
        }
    }
}
