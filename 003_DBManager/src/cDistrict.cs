/*
 * Stores districts in the tblDistrict table of CT.db, each with a name and the StateID it belongs
 * to. Constructing an instance creates the table and, when it holds no rows, seeds one district
 * with StateID 1. Save avoids duplicates by first asking IsExist for a row with the same state and
 * name and returning that row's key; otherwise it inserts and returns the key reported by the
 * manager. Reads either fill the instance fields from one row or return tables the caller owns,
 * and failures are logged through cErrorLog instead of thrown.
 */
using System;
using System.Data;

using Common;

namespace DBManager
{
    public class cDistrict : IDisposable
    {
        cDBManager oDBManager;

        #region Declaration

        long m_ID;
        string m_DistrictName = string.Empty;
        long m_StateID;

        #endregion

        #region Enum

        public enum eDistrict
        {
            DistrictName,
            StateID
        }

        #endregion

        #region Getters and Setters

        public long ID
        {
            get
            {
                return m_ID;
            }
        }

        public string DistrictName
        {
            get
            {
                return m_DistrictName;
            }

            set
            {
                m_DistrictName = value;
            }
        }

        public long StateID
        {
            get
            {
                return m_StateID;
            }

            set
            {
                m_StateID = value;
            }
        }

        #endregion

        public cDistrict()
        {
            oDBManager = new cDBManager("CT.db", null);

            string query = "CREATE TABLE IF NOT EXISTS `tblDistrict`(\r\n                        " +
                            "ID integer primary key autoincrement,\r\n                        " +
                             "DistrictName text(254) default '',\r\n                        " +
                             "StateID integer)";

            oDBManager.Query(query);

            InsertDefaultValues();
        }

        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the key of the matching or newly inserted row, or 0 on failure. Example: after
        /// seeding, Save with DistrictName Udaipur and StateID 1 finds the seeded row and returns
        /// its key without inserting. A StateID above int.MaxValue makes Convert.ToInt32 throw an
        /// OverflowException, which is logged, and 0 is returned because lastID still holds the 0
        /// from IsExist.
        /// </summary>
        public long Save()
        {
            long lastID = 0;
            try
            {
                lastID = IsExist(m_StateID, m_DistrictName);
                if (lastID > 0)
                    return lastID;


                string query = "INSERT INTO tblDistrict(\r\n                              " +
                               "DistrictName,StateID) VALUES('" +
                               EscapeSql(m_DistrictName) + "'," + Convert.ToInt32(m_StateID) + ");";
                // The out argument receives the new row's key from the manager, and that key
                // becomes the return value.
                oDBManager.Query(query, out lastID);
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cDistrict", "Save", ex.Message);
            }
            return lastID;
        }       

        /// <summary>
        /// Counts through GetCountries with its default 0, i.e. across all states, so the single
        /// seed row is added only to an empty table.
        /// </summary>
        private bool InsertDefaultValues()
        {
            bool isSuccess = false;
            string query = string.Empty;
            try
            {
                if (GetCountries() > 0)
                    return isSuccess;


                query = "INSERT INTO tblDistrict(DistrictName,StateID) VALUES('Udaipur',1);";
                oDBManager.Query(query);
                isSuccess = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cDistrict", "InsertDefaultValues", ex.Message);
            }
            return isSuccess;
        }

        /// <summary>
        /// Writes the fields over the row whose key is passed in; m_ID is not consulted.
        /// </summary>
        public bool Update(long ID)
        {
            bool isSuccess = false;
            try
            {
                string query = "UPDATE tblDistrict SET DistrictName='" + EscapeSql(m_DistrictName) + "', StateID=" +
                    Convert.ToInt32(m_StateID) + " Where ID=" + ID;

                oDBManager.Query(query);
                isSuccess = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cDistrict", "Update", ex.Message);
            }
            return isSuccess;
        }
        public bool DeleteCurrent(long ID)
        {
            bool isSuccess = false;
            string query = string.Empty;
            try
            {
                query = "DELETE FROM tblDistrict WHERE ID=" + ID;
                oDBManager.Query(query);
                isSuccess = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cDistrict", "DeleteCurrent", ex.Message);
            }
            return isSuccess;
        }
        /// <summary>
        /// Loads one row by key into the fields. ID and StateID are unboxed with (long) casts and
        /// need 64-bit values from the provider, and DBNull columns leave their fields unchanged.
        /// </summary>
        public void GetUrlCategory(long ID)
        {
            DataTable dtDistrict = null;
            try
            {
                dtDistrict = oDBManager.Select("SELECT * FROM tblDistrict Where ID= " + ID);

                if (dtDistrict != null && dtDistrict.Rows.Count > 0)
                {
                    if (dtDistrict.Rows[0]["ID"] != null)
                        m_ID = (long)dtDistrict.Rows[0]["ID"];

                    if (dtDistrict.Rows[0]["DistrictName"] != null && dtDistrict.Rows[0]["DistrictName"].GetType() != typeof(System.DBNull))
                        m_DistrictName = dtDistrict.Rows[0]["DistrictName"].ToString();

                    if (dtDistrict.Rows[0]["StateID"] != null && dtDistrict.Rows[0]["StateID"].GetType() != typeof(System.DBNull))
                        m_StateID = (long)dtDistrict.Rows[0]["StateID"];
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cDistrict", "GetUrlCategory", ex.Message);
            }
            finally
            {
                if (dtDistrict != null)
                {
                    dtDistrict.Clear();
                    dtDistrict = null;
                }
            }
        }
        /// <summary>
        /// Matches StateID 0 as well as the given state, so rows saved with StateID 0 appear in
        /// every state's list. With the default 0 the clause becomes IN (0,0) and only those rows
        /// come back, while GetList(1) after seeding includes Udaipur. Results are ordered by name,
        /// and null is returned if the query threw.
        /// </summary>
        public DataTable GetList(long StateID = 0)
        {
            DataTable dtDistrict = null;
            try
            {
                string query = "SELECT * FROM tblDistrict Where StateID in (0," + StateID + ") Order By DistrictName asc";
                dtDistrict = oDBManager.Select(query);
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cDistrict", "GetList", ex.Message);
            }
            return dtDistrict;
        }
        /// <summary>
        /// Counts rows for one state, or all rows when StateID is 0, by loading them and reading
        /// Rows.Count; failures yield 0.
        /// </summary>
        public int GetCountries(long StateID = 0)
        {
            DataTable dtDistrict = null;
            int RecCount = 0;
            string query = string.Empty;
            try
            {
                if (StateID == 0)
                {
                    query = "SELECT * FROM tblDistrict";
                }
                else
                {
                    query = "SELECT * FROM tblDistrict Where StateID= " + StateID;
                }
                dtDistrict = oDBManager.Select(query);

                if (dtDistrict != null)
                {
                    RecCount = dtDistrict.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cDistrict", "GetCountries", ex.Message);
            }
            finally
            {
                if (dtDistrict != null)
                {
                    dtDistrict = null;
                }
            }
            return RecCount;
        }

        /// <summary>
        /// 'Where 1=1' lets each filter be appended with ' And'. A zero StateID drops the state
        /// filter and an empty name drops the name filter, so with both missing the first row of
        /// the table matches. Returns the first match's key, unboxed with a (long) cast, or 0 when
        /// nothing matches or the query fails.
        /// </summary>
        private long IsExist(long StateID = 0, string sDistrictName = "")
        {
            DataTable dtDistrict = null;
            long existingID = 0;
            string query = string.Empty;
            try
            {
                query = "SELECT * FROM tblDistrict Where 1=1";
                if (StateID != 0)
                {
                    query = query + " And StateID= " + StateID;
                }
                if (!string.IsNullOrEmpty(sDistrictName))
                    query = query + " And DistrictName='" + EscapeSql(sDistrictName) + "'";

                dtDistrict = oDBManager.Select(query);

                if (dtDistrict != null)
                {
                    if (dtDistrict.Rows.Count > 0)
                        existingID = (long)dtDistrict.Rows[0]["ID"];
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cDistrict", "IsExist", ex.Message);
            }
            finally
            {
                if (dtDistrict != null)
                {
                    dtDistrict = null;
                }
                query = string.Empty;
            }
            return existingID;
        }

        /// <summary>
        /// Only drops the manager reference; later calls fail inside their try blocks and are
        /// logged.
        /// </summary>
        public void Dispose()
        {
            if (oDBManager != null)
                oDBManager = null;
        }
    }
}
