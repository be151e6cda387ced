using System;
using System.IO;
using DBManager;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A new temporary folder per test, used as the database folder, with helpers that make
    /// PE-looking sample files and a signature.db that detects one of them.
    /// </summary>
    public abstract class TestFolder : IDisposable
    {
        protected string sFolder = Path.Combine(Path.GetTempPath(), "sniper-test-" + Guid.NewGuid().ToString("N"));

        protected TestFolder()
        {
            Directory.CreateDirectory(sFolder);
            cDBManager.DatabasePath = sFolder;
        }

        public void Dispose()
        {
            try { Directory.Delete(sFolder, true); } catch (Exception) { }
        }

        protected string WriteFile(string sName, string sContent)
        {
            string sPath = Path.Combine(sFolder, sName);
            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            File.WriteAllText(sPath, sContent);
            return sPath;
        }

        protected static string Md5(string sPath)
        {
            using (var oMD5 = System.Security.Cryptography.MD5.Create())
            {
                return BitConverter.ToString(oMD5.ComputeHash(File.ReadAllBytes(sPath))).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// Writes a signature database (or update file) in sDbFolder holding the given hashes.
        /// </summary>
        protected static void WriteSignatures(string sDbFolder, string sFileName, int nAction, int nVersion, params string[] arrHashes)
        {
            cDBManager oDb = new cDBManager(sFileName, sDbFolder);
            oDb.Query("CREATE TABLE IF NOT EXISTS tblDbaction(action integer)");
            oDb.Query("DELETE FROM tblDbaction; INSERT INTO tblDbaction VALUES(" + nAction + "); UPDATE tblVersion SET versionnumber=" + nVersion);
            for (int i = 0; i < arrHashes.Length; i++)
            {
                oDb.Query("INSERT INTO tblmalwaresig(sig,nameid) VALUES('" + arrHashes[i] + "'," + (i + 1) + "); INSERT OR REPLACE INTO tblmalwarenames VALUES(" + (i + 1) + ",'Test.Sample" + i + "')");
            }
        }
    }
}
