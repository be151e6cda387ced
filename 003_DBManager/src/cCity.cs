/*
 * Keeps city records in the tblCity table through a cDBManager created with the name CT.db. The
 * constructor creates the table if it is absent and seeds one row when the table is empty. Each
 * instance holds one city's ID, name and district in fields: callers set CityName and DistrictID,
 * then call Save to insert a row or Update to rewrite a row by ID, and GetUrlCategory fills the
 * fields from a stored row. Every method builds its SQL by string concatenation, logs any
 * exception through cErrorLog and returns false, null or zero instead of throwing.
 */
using System;
using System.Data;

namespace DBManager
{
    public class cCity : IDisposable
    {
        /// <summary>
        /// Values 0 and 1 follow the order of the non-ID columns CityName and DistrictID in
        /// tblCity.
        /// </summary>
        public enum eCity
        {
            CityName = 0,
            DistrictID = 1
        };
        cDBManager oDBManager;
        long m_ID;

        public cCity()
        {
            oDBManager = new cDBManager("CT.db");
            string sSQL = @"CREATE TABLE IF NOT EXISTS `tblCity`(
                        ID integer primary key autoincrement,
                        CityName text(254) default '',
                        DistrictID integer)";
            // Table creation must run before InsertDefaultValues, because the seed step counts and
            // inserts rows in tblCity.
            oDBManager.Query(sSQL);
            InsertDefaultValues();
        }

        public long ID
        {
            // There is no setter, and only GetUrlCategory assigns m_ID, so ID stays 0 after Save
            // or Update.
            get { return m_ID; }
        }
        
        string m_CityName = string.Empty;
        public string CityName
        {
            get { return m_CityName; }
            set { m_CityName = value; }
        }

        long m_DistrictID;
        public long DistrictID
        {
            get { return m_DistrictID; }
            set { m_DistrictID = value; }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. A null input is returned as null and then concatenates as an empty
        /// literal ''.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? sValue : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Always inserts a new row and does not set ID. Convert.ToInt32 throws OverflowException
        /// for a DistrictID above int.MaxValue; that exception is logged and the method returns
        /// false.
        /// </summary>
        public bool Save()
        {
            bool bStatus = false;
            try
            {
                string sSQL = @"INSERT INTO tblCity(
                              CityName,DistrictID) VALUES('" +
                            SqlText(m_CityName) + "'," + Convert.ToInt32(m_DistrictID) + ");";

                
                oDBManager.Query(sSQL);
                bStatus = true;
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cCity", "Save", ex.Message); }
            return bStatus;
        }

        private bool InsertDefaultValues()
        {
            bool bStatus = false;
            string sSQL = string.Empty;
            try
            {
                // GetCounts() with no argument counts every row, so seeding happens only on an
                // empty table. GetCounts also returns 0 when its query fails, so a failing select
                // leads to an insert attempt.
                if (GetCounts() > 0)
                {
                    return bStatus;
                }
                sSQL = "INSERT INTO tblCity(CityName,DistrictID) VALUES('Udaipur',1);";
                oDBManager.Query(sSQL);
                bStatus = true;
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cCity", "Save", ex.Message); }
            return bStatus;
        }
        /// <summary>
        /// Writes the current field values onto the row whose ID is passed as the argument, not the
        /// ID property. An ID with no matching row changes nothing and still returns true unless
        /// Query throws.
        /// </summary>
        public bool Update(long ID)
        {
            bool bStatus = false;
            try
            {
                string sSQL = "UPDATE tblCity SET " +
                                "CityName='" + SqlText(m_CityName) + "', " +
                                "DistrictID=" + Convert.ToInt32(m_DistrictID) + " Where ID=" + ID;
                oDBManager.Query(sSQL);
                bStatus = true;
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cCity", "Update", ex.Message); }
            return bStatus;
        }
        public bool DeleteCurrent(long ID)
        {
            bool bStatus = false;
            string sSQL = string.Empty;
            try
            {
                sSQL = "DELETE FROM tblCity WHERE ID=" + ID;
                oDBManager.Query(sSQL);
                bStatus = true;
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cCity", "DeleteCurrent", ex.Message); }
            return bStatus;
        }
        /// <summary>
        /// Loads the row with the given ID into the fields; with no match the fields keep their
        /// previous values. The (long) casts unbox, so they succeed only when the value is boxed as
        /// a long; otherwise the exception is logged and the later fields are left unchanged.
        /// </summary>
        public void GetUrlCategory(long ID)
        {
            DataTable dtCity = null;
            try
            {
                dtCity = oDBManager.Select("SELECT * FROM tblCity Where ID= " + ID);
                if (dtCity != null && dtCity.Rows.Count > 0)
                {
                    if (dtCity.Rows[0]["ID"] != null)
                    {
                        m_ID = (long)dtCity.Rows[0]["ID"];
                    }
                    // The DBNull checks keep a stored NULL from overwriting the current field
                    // value.
                    if (dtCity.Rows[0]["CityName"] != null && dtCity.Rows[0]["CityName"].GetType() != typeof(System.DBNull))
                    {
                        m_CityName = dtCity.Rows[0]["CityName"].ToString();
                    }
                    if (dtCity.Rows[0]["DistrictID"] != null && dtCity.Rows[0]["DistrictID"].GetType() != typeof(System.DBNull))
                    {
                        m_DistrictID = (long)dtCity.Rows[0]["DistrictID"];
                    }
                }
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cCity", "GetUrlCategory", ex.Message); }
            finally
            {
                if (dtCity != null) { dtCity.Clear(); dtCity = null; }
            }
        }
        public DataTable GetList(long DistrictID=0)
        {
            DataTable dtCities = null;
            try
            {

                // Rows with DistrictID 0 are always included. GetList(3) returns districts 0 and 3
                // sorted by name, and the default GetList() runs "in (0,0)", which returns only
                // district-0 rows.
                string sSQL = "SELECT * FROM tblCity Where DistrictID in (0," + DistrictID + ") Order By CityName asc";
                dtCities = oDBManager.Select(sSQL);
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cCity", "GetList", ex.Message); }
            return dtCities;
        }
        /// <summary>
        /// Unlike GetList, a DistrictID of 0 here means every row. The result is the row count of
        /// the selected table, and 0 is returned when the table is null or an exception is logged.
        /// </summary>
        public int GetCounts(long DistrictID = 0)
        {
            DataTable dtCities = null;
            int nResult = 0;
            string sSQL = string.Empty;
            try
            {
                if (DistrictID == 0)
                {
                    sSQL = "SELECT * FROM tblCity";
                }
                else
                {
                    sSQL = "SELECT * FROM tblCity Where DistrictID= " + DistrictID;
                }
                dtCities = oDBManager.Select(sSQL);
                if (dtCities != null)
                {
                    nResult = dtCities.Rows.Count;
                }
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cCity", "GetCounts", ex.Message); }
            finally
            {
                if (dtCities != null) { dtCities = null; }
            }
            return nResult;
        }

        public void Dispose()
        {
            // Only drops the reference; nothing is called on the cDBManager itself.
            if (oDBManager != null)
            {
                oDBManager = null;
            }
        }
    }
}
