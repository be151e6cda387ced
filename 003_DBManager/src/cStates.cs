/*
 * Keeps state records in tblState through a cDBManager created with the name CT.db. The
 * constructor creates the table and seeds a fixed list when it is empty, and an instance carries
 * one state's ID, name and country in fields. Save inserts and Update rewrites a row chosen by an
 * ID argument. GetUrlCategory loads a row into the fields, while GetList and GetCountries return
 * lists and counts filtered by CountryID. Every method logs exceptions through cErrorLog and
 * answers false, null or zero instead of throwing.
 */
using System;
using System.Data;

namespace DBManager
{
    public class cStates : IDisposable
    {
        /// <summary>
        /// Values 0 and 1 match the order of StateName and CountryID after the ID column.
        /// </summary>
        public enum eState
        {
            StateName = 0,
            CountryID = 1
        };
        cDBManager oDBManager;
        long m_ID;

        public cStates()
        {
            oDBManager = new cDBManager("CT.db");
            string sSQL = @"CREATE TABLE IF NOT EXISTS `tblState`(
                        ID integer primary key autoincrement,
                        StateName text(254) default '',
                        CountryID integer)";
            oDBManager.Query(sSQL);
            // Runs after CREATE TABLE because seeding first counts the rows in tblState.
            InsertDefaultValues();
        }

        public long ID
        {
            // There is no setter, and only GetUrlCategory assigns m_ID, so ID stays 0 after Save.
            get { return m_ID; }
        }
        
        string m_StateName = string.Empty;
        public string StateName
        {
            get { return m_StateName; }
            set { m_StateName = value; }
        }

        long m_CountryID;
        public long CountryID
        {
            get { return m_CountryID; }
            set { m_CountryID = value; }
        }

        /// <summary>
        /// Escapes quotes by doubling them, e.g. Jammu's becomes Jammu''s. A null passes through
        /// and concatenates as an empty literal.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? sValue : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Always inserts and leaves ID unchanged. Convert.ToInt32 throws OverflowException for a
        /// CountryID beyond int range; that exception is logged and the method returns false.
        /// </summary>
        public bool Save()
        {
            bool bStatus = false;
            try
            {
                string sSQL = @"INSERT INTO tblState(
                              StateName,CountryID) VALUES('" +
                            SqlText(m_StateName) + "'," + Convert.ToInt32(m_CountryID) + ");";

                
                oDBManager.Query(sSQL);
                bStatus = true;
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cState", "Save", ex.Message); }
            return bStatus;
        }

        /// <summary>
        /// Seeds 32 states, all with CountryID 1, but only when GetCountries() reports zero rows.
        /// GetCountries also returns 0 when its select fails, so a failed count triggers a seed
        /// attempt.
        /// </summary>
        private bool InsertDefaultValues()
        {
            bool bStatus = false;
            string sSQL = string.Empty;
            try
            {
                if (GetCountries() > 0)
                {
                    return bStatus;
                }
                // Each row is its own Query call. If one throws, the earlier rows stay, the later
                // ones are skipped and false is returned; because the table is then non-empty, the
                // next constructor will not complete the list.
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Andaman and Nicobar Islands',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Andhra Pradesh',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Arunachal Pradesh',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Assam',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Bihar',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Chandigarh',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Dadra and Nagar Haveli',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Daman and Diu',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Delhi',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Goa',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Gujarat',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Haryana',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Himachal Pradesh',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Jammu and Kashmir',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Karnataka',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Kerala',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Lakshadweep Islands',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Madhya Pradesh',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Maharashtra',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Manipur',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Meghalaya',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Mizoram',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Nagaland',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Orissa',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Pondicherry',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Punjab',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Rajasthan',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Sikkim',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Tamil Nadu',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Tripura',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('Uttar Pradesh',1);";
                oDBManager.Query(sSQL);
                sSQL = "INSERT INTO tblState(StateName,CountryID) VALUES('West Bengal',1);";
                oDBManager.Query(sSQL);
                // Reached, and true returned, only when every insert ran without an exception.
                bStatus = true;
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cState", "Save", ex.Message); }
            return bStatus;
        }
        /// <summary>
        /// Unlike Save, the long m_CountryID is concatenated directly, so no int conversion can
        /// overflow. The target row is the ID argument, not the ID property.
        /// </summary>
        public bool Update(long ID)
        {
            bool bStatus = false;
            try
            {
                string sSQL = "UPDATE tblState SET " +
                                "StateName='" + SqlText(m_StateName) + "', " +
                                "CountryID=" + m_CountryID + " Where ID=" + ID;
                oDBManager.Query(sSQL);
                bStatus = true;
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cState", "Update", ex.Message); }
            return bStatus;
        }
        /// <summary>
        /// Deletes by the ID argument; a missing row still yields true unless Query throws.
        /// </summary>
        public bool DeleteCurrent(long ID)
        {
            bool bStatus = false;
            string sSQL = string.Empty;
            try
            {
                sSQL = "DELETE FROM tblState WHERE ID=" + ID;
                oDBManager.Query(sSQL);
                bStatus = true;
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cState", "DeleteCurrent", ex.Message); }
            return bStatus;
        }
        /// <summary>
        /// Fills the fields from the row with the given ID and leaves them as they were when no row
        /// matches. The (long) casts unbox, so a value boxed as another type throws, is logged, and
        /// stops the remaining assignments.
        /// </summary>
        public void GetUrlCategory(long ID)
        {
            DataTable dtState = null;
            try
            {
                dtState = oDBManager.Select("SELECT * FROM tblState Where ID= " + ID);
                if (dtState != null && dtState.Rows.Count > 0)
                {
                    if (dtState.Rows[0]["ID"] != null)
                    {
                        m_ID = (long)dtState.Rows[0]["ID"];
                    }
                    // The DBNull checks keep stored NULLs from replacing the current field values.
                    if (dtState.Rows[0]["StateName"] != null && dtState.Rows[0]["StateName"].GetType() != typeof(System.DBNull))
                    {
                        m_StateName = dtState.Rows[0]["StateName"].ToString();
                    }
                    if (dtState.Rows[0]["CountryID"] != null && dtState.Rows[0]["CountryID"].GetType() != typeof(System.DBNull))
                    {
                        m_CountryID = (long)dtState.Rows[0]["CountryID"];
                    }
                }
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cState", "GetUrlCategory", ex.Message); }
            finally
            {
                if (dtState != null) { dtState.Clear(); dtState = null; }
            }
        }
        public DataTable GetList(long CountryID = 0)
        {
            DataTable dtStates = null;
            try
            {

                // Rows with CountryID 0 are always included. GetList(1) yields countries 0 and 1,
                // and the default GetList() yields only country-0 rows, sorted by StateName.
                string sSQL = "SELECT * FROM tblState Where CountryID in (0," + CountryID + ") Order By StateName asc";
                dtStates = oDBManager.Select(sSQL);
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cState", "GetList", ex.Message); }
            return dtStates;
        }
        /// <summary>
        /// Returns a count of state rows: all rows when CountryID is 0, otherwise only those with
        /// that CountryID. A null table or a logged exception gives 0.
        /// </summary>
        public int GetCountries(long CountryID=0)
        {
            DataTable dtStates = null;
            int nResult = 0;
            string sSQL = string.Empty;
            try
            {
                if (CountryID == 0)
                {
                    sSQL = "SELECT * FROM tblState";
                }
                else
                {
                    sSQL = "SELECT * FROM tblState Where CountryID= " + CountryID;
                }
                dtStates = oDBManager.Select(sSQL);
                if (dtStates != null)
                {
                    // The count comes from the fetched rows, so the whole selection is loaded just
                    // to get the number.
                    nResult = dtStates.Rows.Count;
                }
            }
            catch (Exception ex) { Common.cErrorLog.WriteLog("cState", "GetCountries", ex.Message); }
            finally
            {
                if (dtStates != null) { dtStates = null; }
            }
            return nResult;
        }

        public void Dispose()
        {
            // Only drops the reference; nothing is called on cDBManager.
            if (oDBManager != null)
            {
                oDBManager = null;
            }
        }
    }
}
