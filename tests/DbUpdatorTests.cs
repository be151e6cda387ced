using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DBManager;
using Xunit;

namespace Tests
{
    public class DbUpdatorTests : TestFolder
    {
        private string sDownload, sDb;

        public DbUpdatorTests()
        {
            sDownload = Path.Combine(sFolder, "download");
            sDb = Path.Combine(sFolder, "db");
            Directory.CreateDirectory(sDownload);
            Directory.CreateDirectory(sDb);
        }

        /// <summary>
        /// Runs DbUpdator.exe as the updater starts it and returns its exit code, the database version.
        /// </summary>
        private static int RunUpdator(string sArgument)
        {
            ProcessStartInfo oInfo = new ProcessStartInfo("mono", "DbUpdator.exe \"" + sArgument + "\"") { UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory };
            using (Process oProcess = Process.Start(oInfo))
            {
                Assert.True(oProcess.WaitForExit(60000));
                return oProcess.ExitCode;
            }
        }

        private string[] Signatures()
        {
            return new cDBManager("signature.db", sDb).Select("SELECT sig FROM tblmalwaresig ORDER BY sig").Rows.Cast<System.Data.DataRow>().Select(x => x[0].ToString()).ToArray();
        }

        private static void WriteList(string sPath, params string[] arrSigs)
        {
            cDBManager oDb = new cDBManager(Path.GetFileName(sPath), Path.GetDirectoryName(sPath));
            oDb.Query("CREATE TABLE IF NOT EXISTS tblwhitelist(sig text primary key)");
            foreach (string sSig in arrSigs)
            {
                oDb.Query("INSERT INTO tblwhitelist VALUES('" + sSig + "')");
            }
        }

        [Fact]
        public void NewerUpdatesAreMergedInVersionOrder()
        {
            WriteSignatures(sDb, "signature.db", 0, 1, "aa");
            WriteSignatures(sDownload, "2.db", 1, 2, "AA", "bb");
            WriteSignatures(sDownload, "3.db", 1, 3, "cc");
            WriteSignatures(sDownload, "0.db", 1, 1, "old");

            Assert.Equal(3, RunUpdator("1|" + sDownload + "|0|" + sDb));
            Assert.Equal(new[] { "aa", "bb", "cc" }, Signatures());
            Assert.Equal(3L, new cDBManager("signature.db", sDb).Select("SELECT versionnumber FROM tblVersion").Rows[0][0]);
            Assert.False(File.Exists(Path.Combine(sDownload, "2.db")));
        }

        [Fact]
        public void FalsePositivesAreDeleted()
        {
            WriteSignatures(sDb, "signature.db", 0, 3, "aa", "bb", "cc");
            WriteSignatures(sDownload, "4.db", 2, 4, "AA");
            WriteSignatures(sDownload, "5.db", 2, 5, "cc");

            Assert.Equal(5, RunUpdator("3|" + sDownload + "|0|" + sDb));
            Assert.Equal(new[] { "bb" }, Signatures());
            Assert.Empty(Directory.GetFiles(sDownload));

            WriteSignatures(sDownload, "6.db", 2, 6, "bb");
            new cDBManager("6.db", sDownload).Query("DROP TABLE tblmalwaresig");
            Assert.Equal(5, RunUpdator("5|" + sDownload + "|0|" + sDb));
            Assert.Equal(new[] { "bb" }, Signatures());
        }

        [Fact]
        public void ReplaceTakesTheFullDatabaseEvenWhenOlder()
        {
            WriteSignatures(sDb, "signature.db", 0, 9, "aa");
            WriteSignatures(sDownload, "a.db", 1, 7, "full");
            WriteSignatures(sDownload, "b.db", 5, 0);

            Assert.Equal(7, RunUpdator("9|" + sDownload + "|0|" + sDb));
            Assert.Equal(new[] { "full" }, Signatures());
        }

        [Fact]
        public void WhiteListAndWebListsAreMergedWithoutDuplicates()
        {
            string sWhiteList = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SniperW.SNI");
            string sWebList = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SniperWebProtection", "Web_Urls.SNI");
            File.Delete(sWhiteList);
            File.Delete(sWebList);
            try
            {
                WriteList(sWhiteList, "aa");
                WriteList(Path.Combine(sDownload, "1.SNI"), "aa", "bb");
                WriteList(Path.Combine(sDownload, "1.WSNI"), "example.com");

                Assert.Equal(5, RunUpdator("5|" + sDownload + "|0|" + sDb));
                Assert.Equal(2, new cDBManager("SniperW.SNI", AppDomain.CurrentDomain.BaseDirectory).Select("SELECT * FROM tblwhitelist").Rows.Count);
                Assert.Equal("example.com", new cDBManager("Web_Urls.SNI", Path.GetDirectoryName(sWebList)).Select("SELECT * FROM tblwhitelist").Rows[0][0]);
                Assert.Empty(Directory.GetFiles(sDownload));
            }
            finally
            {
                File.Delete(sWhiteList);
                File.Delete(sWebList);
            }
        }

        [Fact]
        public void BadArgumentsMissingFoldersAndCorruptFilesChangeNothing()
        {
            WriteSignatures(sDb, "signature.db", 0, 2, "aa");
            Assert.Equal(2, RunUpdator("2|" + sDownload));
            Assert.Equal(0, RunUpdator("x|" + sDownload + "|0|" + sDb));
            Assert.Equal(2, RunUpdator("2|" + Path.Combine(sFolder, "missing") + "|0|" + sDb));

            File.WriteAllText(Path.Combine(sDownload, "3.db"), "this is not a database");
            File.WriteAllText(Path.Combine(sDownload, "3.SNI"), "this is not a database");
            Assert.Equal(2, RunUpdator("2|" + sDownload + "|0|" + sDb));
            Assert.Equal(new[] { "aa" }, Signatures());
            Assert.True(File.Exists(Path.Combine(sDownload, "3.db")));
        }
    }
}
