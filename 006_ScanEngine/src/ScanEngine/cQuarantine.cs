using System;
using System.Collections.Generic;
using System.IO;
using Common;
using DBManager;

namespace ScanEngine
{
    /// <summary>
    /// Moves detected files into the quarantine folder and records them in tblSA_QuarantineResult.
    /// </summary>
    public static class cQuarantine
    {
        /// <summary>
        /// Moves the file under a new unique name into sQuarantinePath; strQResult gets that path.
        /// </summary>
        public static bool QuarantineFile(string sFilePath, string sQuarantinePath, ref string strQResult)
        {
            try
            {
                Directory.CreateDirectory(sQuarantinePath);
                strQResult = Path.Combine(sQuarantinePath, Guid.NewGuid().ToString("N") + ".qtn");
                File.Move(sFilePath, strQResult);
                return true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cQuarantine", "QuarantineFile", ex.Message);
            }
            return false;
        }

        public static bool QuarantineSaveToDb(string sFilePath, string sQuarantineFilePath, string sVirusName, int nAnalysed)
        {
            cQuarantineItems oItem = null;
            try
            {
                oItem = new cQuarantineItems();
                oItem.FileName = Path.GetFileName(sFilePath);
                oItem.FileSrcPath = sFilePath;
                oItem.QuarantineFilePath = sQuarantineFilePath;
                oItem.VirusName = sVirusName;
                oItem.Analysis = nAnalysed;
                oItem.TimeAdded = DateTime.Now.ToString("HH:mm:ss");
                oItem.DateAdded = DateTime.Now.ToString("yyyy-MM-dd");
                return oItem.Save();
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cQuarantine", "QuarantineSaveToDb", ex.Message);
            }
            finally
            {
                if (oItem != null)
                {
                    oItem.Dispose();
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Files the engine found suspicious in a scan, appended to SuspiciousFiles.txt in the log folder.
    /// </summary>
    public static class cSuspiciousFiles
    {
        public static void cWriteToLog(List<string> lsSuspiciousFiles)
        {
            try
            {
                if (lsSuspiciousFiles != null && lsSuspiciousFiles.Count > 0)
                {
                    Directory.CreateDirectory(cErrorLog.LogFilePath);
                    File.AppendAllLines(Path.Combine(cErrorLog.LogFilePath, "SuspiciousFiles.txt"), lsSuspiciousFiles);
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cSuspiciousFiles", "cWriteToLog", ex.Message);
            }
        }
    }
}
