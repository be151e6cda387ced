/*
 * Keeps quarantine results in tblSA_QuarantineResult through a cDBManager created with the name
 * CT.db, with one instance holding one item's fields. Save inserts a row or, when asked, rewrites
 * the row with the instance's ID. Update writes only isDeleteSetting, and Delete removes a row
 * only while that flag is 0. The select methods also see only rows whose isDeleteSetting is 0, so
 * a non-zero flag hides a row from listing, counting and deletion. Errors are logged through
 * cErrorLog and surface as false, null or zero.
 */
using System;
using System.Data;
namespace DBManager
{
    public class cQuarantineItems
    {
        /// <summary>
        /// Ordinals 0 to 7 follow the first eight table columns in creation order, ending at
        /// analysed.
        /// </summary>
        public enum eQuaranDtl
        {
            ID = 0,
            FileName = 1,
            VirusName = 2,
            FileSrcPath = 3,
            QuarantineFilePath = 4,
            TimeAdded = 5,
            DateAdded = 6,
            Analysed = 7
        };
        cDBManager oDBManager;

        public cQuarantineItems()
        {
            oDBManager = new cDBManager("CT.db");
            // Time and date are stored as text, so the age filter later parses dateAdded back with
            // Convert.ToDateTime.
            string sSQL = @"CREATE TABLE IF NOT EXISTS `tblSA_QuarantineResult`(
                        ID integer primary key autoincrement,
                        FileName text(254) default '',VirusName text(254) default '',FileSrcPath text(512) default '',QuarantineFilePath text(512) default '',timeAdded text(50) default '',dateAdded text(50) default '',analysed integer,isDeleteSetting integer)";
            oDBManager.Query(sSQL);
        }

        private string m_FileName = string.Empty;
        private string m_VirusName = string.Empty;
        private string m_FileSrcPath = string.Empty;
        private string m_QuarantineFilePath = string.Empty;
        private string m_time = string.Empty;
        private string m_date = string.Empty;
        private Int32 m_id;
        private Int32 m_analysed;
        private Int32 m_isDeleteSetting;
        private bool m_isUpdate = true;

        public Int32 ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }

        public Int32 Analysis
        {
            get { return m_analysed; }
            set { m_analysed = value; }
        }

        public Int32 IsDeleteSetting
        {
            get { return m_isDeleteSetting; }
            set { m_isDeleteSetting = value; }
        }

        public string VirusName
        {
            get { return m_VirusName; }
            set { m_VirusName = value; }
        }

        public string FileSrcPath
        {
            get { return m_FileSrcPath; }
            set { m_FileSrcPath = value; }
        }

        public string QuarantineFilePath
        {
            get { return m_QuarantineFilePath; }
            set { m_QuarantineFilePath = value; }
        }

        public string TimeAdded
        {
            get { return m_time; }
            set { m_time = value; }
        }

        public string DateAdded
        {
            get { return m_date; }
            set { m_date = value; }
        }

        private static string SqlText(string sValue)
        {
            return sValue == null ? sValue : sValue.Replace("'", "''");
        }

        /// <summary>
        /// The parameter shadows the field of the same name and picks the branch. False, the
        /// default, inserts a new row; true updates the row whose ID equals the ID property.
        /// </summary>
        public bool Save(bool m_isUpdate = false)
        {
            bool bStatus = false;
            try
            {
                string sSQL;
                if (m_isUpdate)
                {
                    sSQL = "UPDATE tblSA_QuarantineResult SET " +
                                "FileName='" + SqlText(m_FileName) + "'," +
                                "VirusName='" + SqlText(m_VirusName) + "'," +
                                "FileSrcPath ='" + SqlText(m_FileSrcPath) + "'," +
                                "QuarantineFilePath ='" + SqlText(m_QuarantineFilePath) + "'," +
                                "timeAdded = '" + SqlText(m_time) + "'," +
                                "dateAdded = '" + SqlText(m_date) + "'," +
                                "analysed = '" + m_analysed + "'," +
                                "isDeleteSetting = '" + m_isDeleteSetting + "' Where ID=" + ID;
                    oDBManager.Query(sSQL);
                    bStatus = true;
                }
                else
                {
                    // The insert does not read back the new row's ID, so ID keeps whatever the
                    // caller set.
                    sSQL = "INSERT INTO tblSA_QuarantineResult(FileName," +
                                "VirusName,FileSrcPath,QuarantineFilePath,timeAdded,dateAdded," +
                                "analysed,isDeleteSetting) VALUES('" +
                                SqlText(m_FileName) + "','" + SqlText(m_VirusName) + "','" + SqlText(m_FileSrcPath) + "','" + SqlText(m_QuarantineFilePath) + "','" +
                                SqlText(m_time) + "','" + SqlText(m_date) + "','" + m_analysed + "','" + m_isDeleteSetting + "')";
                    oDBManager.Query(sSQL);
                    bStatus = true;
                }
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cSA_QuarantineResult", "Save", ex.Message); }
            return bStatus;
        }

        /// <summary>
        /// Writes only isDeleteSetting for the row with this ID; every other column keeps its
        /// stored value.
        /// </summary>
        public bool Update()
        {
            bool bStatus = false;
            string sSQL = string.Empty;
            try
            {
                sSQL = "UPDATE tblSA_QuarantineResult SET " +
                                "isDeleteSetting = '" + m_isDeleteSetting + "' Where ID=" + ID;
                oDBManager.Query(sSQL);
                bStatus = true;
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cSA_QuarantineResult", "Update", ex.Message); }
            return bStatus;
        }
        /// <summary>
        /// Returns true only when the row with this ID exists and its analysed column is 1. No
        /// match, a null result or any logged exception gives false.
        /// </summary>
        public bool IsAnalysed()
        {
            string sSQL = string.Empty;
            try
            {
                sSQL = "SELECT * from tblSA_QuarantineResult WHERE analysed = 1 AND ID =" + ID;
                DataTable dtQuarantinedItems = oDBManager.Select(sSQL);
                if (dtQuarantinedItems.Rows.Count > 0)
                {
                    return true;
                }
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cSA_QuarantineResult", "IsAnalysed", ex.Message); }
            return false;
        }

        /// <summary>
        /// Because of the isDeleteSetting = 0 condition, a row with the flag set is left in place
        /// while the method still returns true.
        /// </summary>
        public bool Delete()
        {
            bool bStatus = false;
            string sSQL = string.Empty;
            try
            {
                sSQL = "DELETE FROM tblSA_QuarantineResult WHERE isDeleteSetting = 0 AND ID =" + ID;
                oDBManager.Query(sSQL);
                bStatus = true;
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cSA_QuarantineResult", "Delete", ex.Message); }
            return bStatus;
        }

        /// <summary>
        /// Both paths return the same variable. An empty result comes back as an empty table, and a
        /// failed select comes back as whatever Select gave, or null after an exception.
        /// </summary>
        public DataTable GetQuarantinedItems()
        {
            DataTable dtQuarantinedItems = null;
            try
            {
                dtQuarantinedItems = oDBManager.Select("SELECT * FROM tblSA_QuarantineResult Where isDeleteSetting = 0");
                if (dtQuarantinedItems != null && dtQuarantinedItems.Rows.Count > 0)
                {
                    return dtQuarantinedItems;
                }
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cSA_QuarantineResult", "GetQuarantinedItems", ex.Message); }
            return dtQuarantinedItems;
        }

        /// <summary>
        /// Returns items that are at least nDueration whole days old relative to dCurrDate. For a
        /// row added 10 days and 5 hours earlier, ts.Days is 10, so the row is kept for nDueration
        /// 10 but not for 11.
        /// </summary>
        public DataTable GetQuarantinedItems(DateTime dCurrDate, long nDueration)
        {
            DataTable dtQuarantinedItems = null, dt = null;
            try
            {
                dtQuarantinedItems = oDBManager.Select("SELECT * FROM tblSA_QuarantineResult WHERE isDeleteSetting = 0");
                // Clone copies only the schema, giving an empty table with the same columns to
                // collect the matches.
                dt = dtQuarantinedItems.Clone();
                foreach (DataRow dr in dtQuarantinedItems.Rows)
                {
                    // If dateAdded cannot be parsed, for example the empty default, the exception
                    // is logged and dt is returned holding only the rows copied before it.
                    TimeSpan ts = dCurrDate - Convert.ToDateTime(dr["dateAdded"]);
                    if (ts.Days >= nDueration)
                    {
                        // Adding the ItemArray creates a new row. A DataRow already owned by
                        // another table cannot be added directly, and the copy keeps its values
                        // after the source table is cleared in finally.
                        dt.Rows.Add(dr.ItemArray);
                    }
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    return dt;
                }
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cSA_QuarantineResult", "GetQuarantinedItems", ex.Message); }
            finally
            {
                if (dtQuarantinedItems != null) { dtQuarantinedItems.Clear(); dtQuarantinedItems = null; }
            }
            // Reached with no matches or after an exception. The result is an empty clone when the
            // select succeeded, or null if Select or Clone failed.
            return dt;
        }

        /// <summary>
        /// Counts only rows whose isDeleteSetting is 0, the same set GetQuarantinedItems returns.
        /// </summary>
        public int GetCounts()
        {
            DataTable dtQuarantinedItems = null;
            int nResult = 0;
            string sSQL = string.Empty;
            try
            {
                sSQL = "SELECT * FROM tblSA_QuarantineResult WHERE isDeleteSetting = 0";
                dtQuarantinedItems = oDBManager.Select(sSQL);
                if (dtQuarantinedItems != null)
                {
                    nResult = dtQuarantinedItems.Rows.Count;
                }
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cSA_QuarantineResult", "GetCounts", ex.Message); }
            finally
            {
                if (dtQuarantinedItems != null) { dtQuarantinedItems = null; }
            }
            return nResult;
        }

        public void Dispose()
        {
            // Only clears the reference; nothing is called on cDBManager.
            if (oDBManager != null)
            {
                oDBManager = null;
            }
        }
    }
}
