using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DBManager;
using ScanEngine;
using SniperServer;
using Xunit;

namespace Tests
{
    public class SniperServerTests : TestFolder
    {
        private string sBad, sGood;

        public SniperServerTests()
        {
            // Capital letters: the server lower-cases every path it is sent.
            sBad = WriteFile("Device/bad.exe", "MZ-infected-sample");
            sGood = WriteFile("Clean/good.exe", "MZ-clean-sample");
            WriteSignatures(sFolder, "signature.db", 1, 1, Md5(sBad));
        }

        private static string Send(string sPipe, string sMessage, bool bUnicode = false)
        {
            PipeClient oClient = new PipeClient(sPipe);
            if (bUnicode) oClient.MessageEncoding = Encoding.Unicode;
            return oClient.SendMessage(sMessage);
        }

        [Fact]
        public void StartedServerAnswersEveryCommandAndKeepsTheLicenceCheck()
        {
            Process oServer = Process.Start(new ProcessStartInfo("mono", "SniperServer.exe") { UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                string sLoaded = string.Empty;
                for (int i = 0; i < 60 && sLoaded != "True"; i++)
                {
                    Thread.Sleep(500);
                    sLoaded = Send("SniperServer", "1|" + sFolder);
                }
                Assert.Equal("True", sLoaded);
                Assert.Equal("1|Test.Sample0", Send("SniperServer", "2|" + sBad));
                Assert.Equal("0|", Send("SniperServer", "2|" + sGood));
                Assert.Equal("-1|", Send("SniperServer", "2|" + sGood + ".missing"));
                // Many clients at once, as a scan's threads send: each waiting one is answered.
                string[] arrAnswers = Enumerable.Range(0, 200).AsParallel().WithDegreeOfParallelism(16)
                    .Select(i => Send("SniperServer", "2|" + sBad)).ToArray();
                Assert.All(arrAnswers, x => Assert.Equal("1|Test.Sample0", x));
                Assert.Equal("0", Send("SniperServerForClient", sBad, true));
                Assert.Equal("1", Send("SniperServerForClient", sGood, true));
                Assert.True(File.Exists(sBad));

                // Two popups painting at once crash Mono's GDI+, so the device popup comes after the
                // detection popup has been drawn.
                Thread.Sleep(1000);
                foreach (string sCommand in new[] { "8|" + Path.GetDirectoryName(sGood), "3|" + sFolder, "6", "7" })
                {
                    Assert.Equal("", Send("SniperServer", sCommand));
                }
                Assert.Equal("True", Send("SniperServer", "4"));

                // Under Mono, Environment.Exit waits for a thread that still shows a popup; they close
                // themselves after ten seconds.
                Thread.Sleep(10500);
                System.Threading.Tasks.Task.Run(() => Send("SniperServer", "5"));
                Assert.True(oServer.WaitForExit(20000));
            }
            finally
            {
                if (!oServer.HasExited) oServer.Kill();
            }
        }

        [Fact]
        public void DetectionOpensThePopupAndDriveArrivalIsScanned()
        {
            Program.sPipeName = "SniperTest" + Guid.NewGuid().ToString("N");
            Program.sPipeNameForClient = Program.sPipeName + "Client";
            Program.bDatabaseLoaded = false;
            Program.oSetting = new cSetting();
            Program.ofrmMain = new frmMain();
            Assert.Equal("True", Send(Program.sPipeName, "1|" + sFolder));
            Assert.Equal("0", Send(Program.sPipeNameForClient, sBad, true));

            frmPopup oPopup = WaitForPopup(false);
            Assert.Equal(sBad.ToLower(), oPopup.MalwareFilePath);
            Assert.Equal("Test.Sample0", oPopup.MalwareName);
            Assert.Equal("Threat : Test.Sample0", oPopup.lblMalwareName.Text);
            Assert.True(File.Exists(sBad));
            oPopup.BeginInvoke(new Action(oPopup.Close));
            for (int i = 0; i < 50 && Application.OpenForms.Count > 0; i++) Thread.Sleep(100);

            // With the detection popup off, the device popup is the only window that paints.
            Program.oSetting.IsEnableScanNotifications = false;
            DriveDetector.RaiseDeviceArrived(Path.GetDirectoryName(sBad));
            Assert.Equal(Path.GetDirectoryName(sBad), WaitForPopup(true).MalwareFilePath);
        }

        private static frmPopup WaitForPopup(bool bDevice)
        {
            frmPopup oPopup = null;
            for (int i = 0; i < 100 && oPopup == null; i++)
            {
                Thread.Sleep(100);
                oPopup = Application.OpenForms.OfType<frmPopup>().FirstOrDefault(x => x.IsDevice == bDevice);
            }
            Assert.NotNull(oPopup);
            return oPopup;
        }
    }
}
