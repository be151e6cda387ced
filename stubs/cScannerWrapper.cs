// Stand-in for the native signature engine (cScannerWrapper) that cScan drives. The real engine
// is not available; this one looks the MD5 of a file up in signature.db (tblmalwaresig and
// tblmalwarenames, the tables DbUpdator merges) and in the whitelist SniperW.SNI (table
// tblwhitelist, column sig) of the trusted folder. ScanFile returns 1 with the signature name for
// a detection, 0 for a clean or whitelisted file and -1 when the file cannot be read.
// The real engine runs where file names ignore case, and its callers lower-case every path; so
// when the given path does not exist, this one hashes the first file whose path matches it
// ignoring case, folder by folder.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Common;
using DBManager;

namespace ScanEngine
{
    public class cScannerWrapper
    {
        private Dictionary<string, string> m_dictSignatures = new Dictionary<string, string>();
        private HashSet<string> m_lsTrusted = new HashSet<string>();

        public void InitializeScanner(string sDbFilePath)
        {
            DataTable dt = new cDBManager("signature.db", sDbFilePath).Select(
                "SELECT lower(s.sig) AS sig, n.malwarename FROM tblmalwaresig s LEFT JOIN tblmalwarenames n ON n.nameid = s.nameid");
            foreach (DataRow dr in dt.Rows)
            {
                m_dictSignatures[dr["sig"].ToString()] = dr["malwarename"].ToString();
            }
        }

        public void InitializeTrustedList(string sTrustedFilePath)
        {
            string sFile = Path.Combine(sTrustedFilePath, Path.GetFileName(cCommonPath.sWhiteListFilePath));
            if (File.Exists(sFile))
            {
                foreach (DataRow dr in new cDBManager(Path.GetFileName(sFile), sTrustedFilePath).Select("SELECT sig FROM tblwhitelist").Rows)
                {
                    m_lsTrusted.Add(dr["sig"].ToString().ToLower());
                }
            }
        }

        /// <summary>
        /// The real engine also trusts files by their Authenticode signer; nothing here reads
        /// signers, so no file is trusted that way.
        /// </summary>
        public void InitializeSignerList(string sTrustedFilePath)
        {
        }

        public int ScanFile(string sFilePath, ref string sVirusName)
        {
            string sHash;
            try
            {
                using (MD5 oMD5 = MD5.Create())
                using (FileStream oStream = File.OpenRead(FindIgnoringCase(sFilePath)))
                {
                    sHash = BitConverter.ToString(oMD5.ComputeHash(oStream)).Replace("-", "").ToLower();
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScannerWrapper", "ScanFile", ex.Message);
                return -1;
            }
            if (!m_lsTrusted.Contains(sHash) && m_dictSignatures.TryGetValue(sHash, out sVirusName))
            {
                return 1;
            }
            sVirusName = string.Empty;
            return 0;
        }

        private static string FindIgnoringCase(string sPath)
        {
            string sParent = Path.GetDirectoryName(sPath);
            if (File.Exists(sPath) || Directory.Exists(sPath) || string.IsNullOrEmpty(sParent))
            {
                return sPath;
            }
            sParent = FindIgnoringCase(sParent);
            string sName = Path.GetFileName(sPath);
            return (Directory.Exists(sParent) ? Directory.EnumerateFileSystemEntries(sParent) : Enumerable.Empty<string>())
                .FirstOrDefault(x => string.Equals(Path.GetFileName(x), sName, StringComparison.OrdinalIgnoreCase)) ?? sPath;
        }

        public void FreeScannerWrapper()
        {
            m_dictSignatures.Clear();
            m_lsTrusted.Clear();
        }
    }
}
