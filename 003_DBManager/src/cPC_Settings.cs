/*
 * Stores a hashed password and a current age category in tblPC_Settings through a cDBManager
 * created with the name CT.db. The PWD setter runs the value through cPasswordHash.Hash, so the
 * field holds the hash. GetPC_Settings loads the first returned row into the fields. Save inserts
 * when ID is 0 and updates otherwise. IsValidated hashes a candidate and looks for a matching
 * stored value. Failures are logged through cErrorLog and reported as false.
 */
using System;
using System.Data;

namespace DBManager
{
    public class cPC_Settings : IDisposable
    {
        cDBManager oDBManager;
        long m_ID;
        public long ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        string m_CurrentAgeCategory = string.Empty;
        public string CurrentAgeCategory
        {
            get { return m_CurrentAgeCategory; }
            set { m_CurrentAgeCategory = value; }
        }

        string m_sPassword = string.Empty;
        public string PWD
        {
            get { return m_sPassword; }
            // Hashing happens on set, so reading PWD returns the hash, and assigning PWD = PWD
            // would hash the hash again.
            set { m_sPassword = cPasswordHash.Hash(value); }
        }

        bool m_IsVerifiedUser;
        public bool IsVerifiedUser
        {
            get { return m_IsVerifiedUser; }
            set { m_IsVerifiedUser = value; }
        }
    
        /// <summary>
        /// No row is seeded here, so until something is saved GetPC_Settings finds nothing and the
        /// fields stay at their defaults.
        /// </summary>
        public cPC_Settings()
        {
            oDBManager = new cDBManager("CT.db");
            string sSQL = @"CREATE TABLE IF NOT EXISTS `tblPC_Settings`(
                        ID integer primary key autoincrement,
                        Password text(50) default '',
                        CurrentAgeCategory text(50) default '')";
            oDBManager.Query(sSQL);
        }

        private static string SqlText(string sValue)
        {
            return sValue == null ? sValue : sValue.Replace("'", "''");
        }

        public bool Save()
        {
            bool bStatus = false;
            try
            {
                string sSQL;

                // ID 0 marks an unsaved record. The insert overload writes a value into m_ID
                // through its out parameter, so a later Save on the same instance takes the UPDATE
                // branch when that value is non-zero.
                if (m_ID == 0)
                {
                    sSQL = @"INSERT INTO tblPC_Settings(CurrentAgeCategory,Password) VALUES('" +
                            SqlText(m_CurrentAgeCategory) + "','" + SqlText(m_sPassword) + "')";

                    oDBManager.Query(sSQL, out m_ID);
                }
                else
                {
                    // Targets the ID property of this instance, whereas Update below targets its
                    // ID argument.
                    sSQL = "UPDATE tblPC_Settings SET " +
                                "CurrentAgeCategory='" + SqlText(m_CurrentAgeCategory) + "'," +
                                "Password='" + SqlText(m_sPassword) + "' Where ID=" + ID;

                    oDBManager.Query(sSQL);
                }
                bStatus = true;
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cPC_Settings", "Save", ex.Message); }
            return bStatus;
        }
        /// <summary>
        /// Writes both fields to the row with the given ID and leaves the ID property untouched.
        /// </summary>
        public bool Update(long ID)
        {
            bool bStatus = false;
            try
            {
                string sSQL = "UPDATE tblPC_Settings SET " +
                                "CurrentAgeCategory='" + SqlText(m_CurrentAgeCategory) + "'," +
                                "Password='" + SqlText(m_sPassword) + "' Where ID=" + ID;
                oDBManager.Query(sSQL);
                bStatus = true;
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cPC_Settings", "Update", ex.Message); }
            return bStatus;
        }
        public bool DeleteCurrent(long ID)
        {
            bool bStatus = false;
            string sSQL = string.Empty;
            try
            {
                sSQL = "DELETE FROM tblPC_Settings WHERE ID=" + ID;
                oDBManager.Query(sSQL);
                bStatus = true;
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cPC_Settings", "DeleteCurrent", ex.Message); }
            return bStatus;
        }
        /// <summary>
        /// The query has no WHERE or ORDER BY, so only the first row the select returns is read.
        /// The password column is copied as stored, bypassing the PWD setter, so it is not hashed
        /// again.
        /// </summary>
        public void GetPC_Settings()
        {
            DataTable dtPCSettings = null;
            try
            {
                dtPCSettings = oDBManager.Select("SELECT * FROM tblPC_Settings");
                if (dtPCSettings != null && dtPCSettings.Rows.Count > 0)
                {
                    if (dtPCSettings.Rows[0]["ID"] != null)
                    {
                        m_ID = (long)dtPCSettings.Rows[0]["ID"];
                    }
                    if (dtPCSettings.Rows[0]["CurrentAgeCategory"] != null && dtPCSettings.Rows[0]["CurrentAgeCategory"].GetType() != typeof(System.DBNull))
                    {
                        m_CurrentAgeCategory = dtPCSettings.Rows[0]["CurrentAgeCategory"].ToString();
                    }
                    if (dtPCSettings.Rows[0]["Password"] != null && dtPCSettings.Rows[0]["Password"].GetType() != typeof(System.DBNull))
                    {
                        m_sPassword = dtPCSettings.Rows[0]["Password"].ToString();
                    }
                }
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cPC_Settings", "GetPcSettings", ex.Message); }
            finally
            {
                if (dtPCSettings != null) { dtPCSettings.Clear(); dtPCSettings = null; }
            }
        }
        public bool IsValidated(string sPassword)
        {
            DataTable dtPCSettings = null;
            string sSQL = string.Empty;
            bool bIsValid = false;
            try
            {
                // An empty string returns false before any query runs. A null argument throws
                // here, which is logged and also yields false.
                if (sPassword.Length == 0)
                {
                    return bIsValid;
                }
                // The candidate is hashed the same way the PWD setter hashes, then escaped; any
                // row holding that stored value counts as a match.
                sSQL = "SELECT * FROM tblPC_Settings Where Password='" + SqlText(cPasswordHash.Hash(sPassword)) + "'";
                dtPCSettings = oDBManager.Select(sSQL);

                // A null table throws here; the exception is logged and bIsValid stays false.
                if (dtPCSettings.Rows.Count > 0)
                {
                    bIsValid = true;
                }
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cPC_Settings", "IsValidated", ex.Message); }
            finally
            {
                dtPCSettings = null;
            }
            return bIsValid;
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
