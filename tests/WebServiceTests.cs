using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CommonServiceCommunication;
using Communication;
using Xunit;

namespace Tests
{
    /// <summary>
    /// cWebService against stubs/webservice.py, pointed at it by ServiceUrl in Settings.ini.
    /// </summary>
    public class WebServiceTests : TestFolder
    {
        private static string sStubs = FindStubs();
        private string sSettings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.ini");
        private Process oServer;

        private static string FindStubs()
        {
            string sDir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(sDir, "stubs")))
            {
                sDir = Path.GetDirectoryName(sDir);
            }
            return Path.Combine(sDir, "stubs");
        }

        private static int FreePort()
        {
            TcpListener oListener = new TcpListener(IPAddress.Loopback, 0);
            oListener.Start();
            int nPort = ((IPEndPoint)oListener.LocalEndpoint).Port;
            oListener.Stop();
            return nPort;
        }

        private cWebService StartService(bool bRunServer = true)
        {
            int nPort = FreePort();
            string sData = Path.Combine(sFolder, "data");
            Directory.CreateDirectory(Path.Combine(sData, "updates"));
            foreach (string sFile in Directory.GetFiles(Path.Combine(sStubs, "webservice")))
            {
                File.Copy(sFile, Path.Combine(sData, Path.GetFileName(sFile)));
            }
            WriteSignatures(Path.Combine(sData, "updates"), "2.db", 1, 2, "aa");
            WriteSignatures(Path.Combine(sData, "updates"), "1.db", 1, 1, "old");
            File.WriteAllText(sSettings, "[Settings]\nProductName=Test\nServiceUrl=http://127.0.0.1:" + nPort + "/Service.svc\n");
            if (bRunServer)
            {
                oServer = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(sStubs, "webservice.py") + "\" " + nPort + " \"" + sData + "\"") { UseShellExecute = false });
                for (int i = 0; i < 100 && !Answers(nPort); i++)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
            return new cWebService();
        }

        private static bool Answers(int nPort)
        {
            try
            {
                using (new TcpClient("127.0.0.1", nPort)) return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public new void Dispose()
        {
            if (oServer != null && !oServer.HasExited) oServer.Kill();
            File.Delete(sSettings);
            base.Dispose();
        }

        [Fact]
        public void VersionNewsAndDatabaseUpdatesComeFromTheService()
        {
            cWebService oService = StartService();
            try
            {
                string sURL = string.Empty;
                Assert.Equal("1.0.0.1", oService.GetAppVersion(ref sURL));
                Assert.Equal("http://127.0.0.1/setup.exe", sURL);

                string sTitle = null, sNewsURL = null, sTollFree = null, sEmail = null;
                oService.GetNews(ref sTitle, ref sNewsURL, ref sTollFree, ref sEmail);
                Assert.Equal("Signature database updated", sTitle);

                cUpdate oUpdate = oService.GetDBUpdates(1);
                Assert.Equal(eErrorReason.eNoError, oService.ErrorReason);
                cUpdateDetail oDetail = Assert.Single(oUpdate.UpdateList);
                Assert.Equal(2, oDetail.DBVersion);
                byte[] arrFile = new WebClient().DownloadData(oDetail.DbUrl);
                Assert.Equal(oDetail.FileSize, arrFile.Length);
                Assert.Equal(File.ReadAllBytes(Path.Combine(sFolder, "data", "updates", "2.db")), arrFile);
                Directory.Delete(Path.Combine(sFolder, "data", "updates"), true);
                Assert.Empty(oService.GetDBUpdates(1).UpdateList);
                Assert.Throws<WebException>(() => new WebClient().DownloadData(oDetail.DbUrl));
            }
            finally
            {
                Dispose();
            }
        }

        [Fact]
        public void LicenceRegistrationAndKeyCallsAreRefused()
        {
            cWebService oService = StartService();
            try
            {
                int nError = 0;
                Assert.Equal(0, oService.GetRemainningDays("KEY-1", ref nError));
                Assert.Equal(1, nError);
                Assert.Equal(0, oService.GetData("KEY-1").LicenseDays);
                Assert.Equal("Failed", oService.CheckBoxkey("KEY-1").Status);
                Assert.Equal(0, oService.CheckBoxkey_1("KEY-1").IsRegistered);
                Assert.Equal("Failed", oService.Register("KEY-1", "n", "c", "s", "d", "c", "e", "m", "p", "l").Status);
                Assert.Equal("Failed", oService.UserRegister_1("n", "l", "c", "s", "d", "c", "e", "m", "d", "l", "k").Status);
                Assert.Equal("", oService.UserRegister("n", "c", "s", "d", "c", "e", "m", "p", "l"));
                Assert.Equal("", oService.GetRegistrationKey("a@b.c").Key);
            }
            finally
            {
                Dispose();
            }
        }

        [Fact]
        public void UnreachableServiceReportsInternetRequired()
        {
            cWebService oService = StartService(false);
            try
            {
                Assert.Null(oService.GetDBUpdates(1));
                Assert.Equal(eErrorReason.eInternetRequired, oService.ErrorReason);
                string sURL = string.Empty;
                Assert.Equal("", oService.GetAppVersion(ref sURL));
            }
            finally
            {
                Dispose();
            }
        }
    }
}
