using System;
using System.Data;
using Common;

namespace DBManager
{
    /// <summary>
    /// Files and folders the user keeps out of scans: Location is the path, Category is "File"
    /// for a file and anything else for a folder.
    /// </summary>
    public class cManualExclusions : IDisposable
    {
        cDBManager oDBManager;

        public cManualExclusions()
        {
            oDBManager = new cDBManager("CT.db", null);
        }

        public void Dispose()
        {
            oDBManager = null;
        }

        public DataTable GetList(long ID = -1)
        {
            DataTable dt = null;
            try
            {
                dt = oDBManager.Select(ID == -1 ? "SELECT * FROM tblManualExclusions;" : "SELECT * FROM tblManualExclusions WHERE ID=" + ID);
            }
            catch (Exception ex) { cErrorLog.WriteLog("cManualExclusions", "GetList", ex.Message); }
            return dt;
        }
    }
}
