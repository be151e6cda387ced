/*
 * Keeps schedule definitions in the tblSchedule table of CT.db, and creates the table whenever an
 * instance is built. An instance acts as one editable record. Properties fill private fields, Save
 * inserts them, Update rewrites a row chosen by ID, and GetSchedules copies a row back into the
 * fields. Start date and start time go in and out as DateTime but are held and stored as tick
 * counts. Every method apart from the constructor catches its own exceptions and passes them to
 * cErrorLog.WriteLog. It then reports failure by returning false, null or 0, or by leaving the
 * fields unchanged.
 */
namespace DBManager
{
    using Common;
    using System;
    using System.Data;
    using System.Data.SQLite;

    public class cSchedule : IDisposable
    {
        /// <summary>
        /// All methods use this object. Dispose sets it to null, after which each query method
        /// fails inside its try block and logs the error.
        /// </summary>
        private cDBManager oDBManager = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public cSchedule()
        {
            //Create Database Object
            this.oDBManager = new cDBManager("CT.db");

            // The type name long gives StartDate and StartTime NUMERIC affinity in SQLite, which
            // still keeps whole tick counts as integers. Text lengths such as text(40) are not
            // enforced.
            string sQuery = @"CREATE TABLE IF NOT EXISTS tblSchedule(
                        ID integer primary key autoincrement,
                        ScheduleType text(20) default '',
                        ScheduleName text(40) default '',
                        ScanType text(20) default '',
                        IsRunAgainIfMissed Integer,
                        StartDate long,
                        StartTime long,
                        Frequency text(40) default '',
                        ScheduleDays text(40) default '')";

            // This runs outside any try block, so a failure reaches the code that constructs the
            // object.
            oDBManager.Query(sQuery);
        }

        #region Enums
        // enum for columns named as in the database tables
        public enum eSchedule
        {
            /// <summary>
            /// Member names match the column names. ScanType and ScheduleDays have no member.
            /// </summary>
            ID,
            ScheduleType,
            StartDate,
            StartTime,
            Frequency,
            IsRunAgainIfMissed,
            ScheduleName
        };
        #endregion

        #region Properties
        /// <summary>
        /// Read-only from outside. Only GetSchedules assigns it, so Save and Update leave it
        /// unchanged.
        /// </summary>
        private long m_ID;
        public long ID
        {
            get { return this.m_ID; }
        }
        private string m_ScheduleType = string.Empty;
        public string ScheduleType
        {
            get { return this.m_ScheduleType; }
            set { this.m_ScheduleType = value; }
        }
        private string m_ScheduleName = string.Empty;
        public string ScheduleName
        {
            get { return this.m_ScheduleName; }
            set { this.m_ScheduleName = value; }
        }
        private string m_ScanType = string.Empty;
        public string ScanType
        {
            get { return this.m_ScanType; }
            set { this.m_ScanType = value; }
        }
        private string m_Frequency = string.Empty;
        public string Frequency
        {
            get { return this.m_Frequency; }
            set { this.m_Frequency = value; }
        }
        private string m_ScheduleDays = string.Empty;
        public string ScheduleDays
        {
            get { return this.m_ScheduleDays; }
            set { this.m_ScheduleDays = value; }
        }
        /// <summary>
        /// Holds DateTime.Ticks. A value of 0 means unset.
        /// </summary>
        private long m_StartDate;
        public DateTime StartDate
        {
            get
            {
                // An unset value reads as the current time, but Save writes the 0 itself. A reload
                // with GetSchedules then brings back 0, which again reads as now.
                if (m_StartDate == 0)
                {
                    return DateTime.Now;
                }
                return new DateTime(this.m_StartDate);
            }
            set { this.m_StartDate = value.Ticks; }
        }
        /// <summary>
        /// Holds the ticks of a full DateTime, date included, under the same zero rule as
        /// StartDate.
        /// </summary>
        private long m_StartTime;
        public DateTime StartTime
        {
            get
            {
                if (m_StartTime == 0)
                {
                    return DateTime.Now;
                }
                return new DateTime(this.m_StartTime);
            }
            set { this.m_StartTime = value.Ticks; }
        }
        /// <summary>
        /// Written as 1 or 0 through Convert.ToInt32. It reads back as true for any non-zero value.
        /// </summary>
        private bool m_IsRunAgainIfMissed;
        public bool IsRunAgainIfMissed
        {
            get { return this.m_IsRunAgainIfMissed; }
            set { this.m_IsRunAgainIfMissed = value; }
        }
        #endregion

        #region Functions

        /// <summary>
        /// Escape text for use inside a SQL string literal
        /// </summary>
        /// <param name="oValue"></param>
        /// <returns></returns>
        private static string SqlText(object oValue)
        {
            // Doubles single quotes so a value fits inside a quoted SQL literal; for example, a'b
            // becomes a''b. A null argument becomes an empty string.
            return Convert.ToString(oValue).Replace("'", "''");
        }

        /// <summary>
        /// Save Schedule 
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            bool bReturn = false;

            try
            {
                // Inserts all eight data columns. The numbers go in unquoted, and each text field
                // is escaped and wrapped in quotes. The generated ID is not read back, so the ID
                // property keeps its old value.
                string sQuery = "INSERT INTO tblSchedule("
                              + @"StartDate, StartTime, IsRunAgainIfMissed,ScheduleType, ScheduleName, ScanType,Frequency,ScheduleDays ) VALUES("
                              + this.m_StartDate + "," + this.m_StartTime + "," + Convert.ToInt32(this.m_IsRunAgainIfMissed) + ",'"
                              + SqlText(this.m_ScheduleType) + "','" + SqlText(this.m_ScheduleName) + "','" + SqlText(this.m_ScanType) + "','" + SqlText(this.m_Frequency) + "','" + SqlText(this.m_ScheduleDays) +"');";

                this.oDBManager.Query(sQuery);

                bReturn = true;

            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cSchedule", "Save", ex.Message);
            }

            return bReturn;
        }

        /// <summary>
        /// Update Schedule for particular record
        /// </summary>
        /// <returns></returns>
        public bool Update(long ID)
        {
            bool bReturn = false;
            try
            {
                // Rewrites every data column of the row whose ID matches the argument. The
                // instance's own ID field is not consulted.
                string sQuery = "UPDATE tblSchedule SET StartDate=" + this.m_StartDate
                              + ",StartTime=" + this.m_StartTime
                              + ",IsRunAgainIfMissed=" + Convert.ToInt32(this.m_IsRunAgainIfMissed) + ",ScheduleType='"
                              + SqlText(this.m_ScheduleType) + "',ScheduleName='" + SqlText(this.m_ScheduleName) + "',ScanType='"
                              + SqlText(this.m_ScanType) + "',Frequency='" + SqlText(this.m_Frequency) + "',ScheduleDays='" + SqlText(this.m_ScheduleDays)
                              + "' Where ID=" + ID;

                this.oDBManager.Query(sQuery);
                bReturn = true;

            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cSchedule", "Update", ex.Message);
            }

            return bReturn;
        }

        /// <summary>
        /// Delete Current
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool Delete(long ID = -1)
        {
            bool bReturn = false;
            string sQuery = string.Empty;
            try
            {
                // The default of -1 empties the whole table. Any other value deletes at most one
                // row, because ID is the primary key.
                if (ID == -1)
                {
                    sQuery = "DELETE FROM tblSchedule";
                }
                else
                {
                    sQuery = "DELETE FROM tblSchedule WHERE ID=" + ID;
                }
                this.oDBManager.Query(sQuery);
                bReturn = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cSchedule", "Delete", ex.Message);
            }
            return bReturn;
        }

        /// <summary>
        /// Get Schedule
        /// </summary>
        /// <param name="ID"></param>
        public void GetSchedules(long ID)
        {
            DataTable oDataTable = null;
            try
            {
                // A missing ID leaves the fields unchanged.
                oDataTable = this.oDBManager.Select("SELECT * FROM tblSchedule WHERE ID=@ID", new SQLiteParameter("@ID", ID));
                // Only the first row is read. ID is the primary key, so there is at most one.
                if (oDataTable != null && oDataTable.Rows.Count > 0)
                {
                    if ((oDataTable.Rows[0]["ID"] != null))
                    {
                        // The (long) casts here need a boxed Int64 in the cell. Any other type
                        // throws InvalidCastException into the catch, which keeps the fields
                        // already copied and skips the rest.
                        this.m_ID = (long)oDataTable.Rows[0]["ID"];
                    }
                    if ((oDataTable.Rows[0]["StartDate"] != null && oDataTable.Rows[0]["StartDate"].GetType() != typeof(DBNull)))
                    {
                        m_StartDate = (long)oDataTable.Rows[0]["StartDate"];
                    }
                    if ((oDataTable.Rows[0]["StartTime"] != null && oDataTable.Rows[0]["StartTime"].GetType() != typeof(DBNull)))
                    {
                        m_StartTime = (long)oDataTable.Rows[0]["StartTime"];
                    }
                    if ((oDataTable.Rows[0]["IsRunAgainIfMissed"] != null && oDataTable.Rows[0]["IsRunAgainIfMissed"].GetType() != typeof(DBNull)))
                    {
                        // Convert.ToBoolean maps any non-zero number to true.
                        this.m_IsRunAgainIfMissed = Convert.ToBoolean(oDataTable.Rows[0]["IsRunAgainIfMissed"]);
                    }
                    if ((oDataTable.Rows[0]["ScheduleType"] != null && oDataTable.Rows[0]["ScheduleType"].GetType() != typeof(DBNull)))
                    {
                        this.m_ScheduleType = oDataTable.Rows[0]["ScheduleType"].ToString();
                    }
                    if ((oDataTable.Rows[0]["ScheduleName"] != null && oDataTable.Rows[0]["ScheduleName"].GetType() != typeof(DBNull)))
                    {
                        this.m_ScheduleName = oDataTable.Rows[0]["ScheduleName"].ToString();
                    }
                    if ((oDataTable.Rows[0]["ScanType"] != null && oDataTable.Rows[0]["ScanType"].GetType() != typeof(DBNull)))
                    {
                        this.m_ScanType = oDataTable.Rows[0]["ScanType"].ToString();
                    }
                    if ((oDataTable.Rows[0]["Frequency"] != null && oDataTable.Rows[0]["Frequency"].GetType() != typeof(DBNull)))
                    {
                        this.m_Frequency = oDataTable.Rows[0]["Frequency"].ToString();
                    }
                    if ((oDataTable.Rows[0]["ScheduleDays"] != null && oDataTable.Rows[0]["ScheduleDays"].GetType() != typeof(DBNull)))
                    {
                        this.m_ScheduleDays = oDataTable.Rows[0]["ScheduleDays"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cSchedule", "GetSchedules", ex.Message);
            }
            finally
            {
                if (oDataTable != null)
                {
                    oDataTable.Clear();
                    oDataTable = null;
                }
            }
        }

        /// <summary>
        /// Bind List
        /// </summary>
        /// <returns></returns>
        public DataTable GetList()
        {
            DataTable oDataTable = null;
            string sQuery = string.Empty;
            try
            {
                // Returns every row with no ORDER BY, so the order is whatever SQLite yields. The
                // result is null if Select throws.
                sQuery = "SELECT * FROM tblSchedule;";

                oDataTable = this.oDBManager.Select(sQuery);

            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cSchedule", "GetList", ex.Message);
            }
            return oDataTable;
        }

        /// <summary>
        /// Count Schedule In Database
        /// </summary>
        /// <returns></returns>
        public int GetCountSchedule(string sScheduleName)
        {
            DataTable oDataTable = null;
            int iCount = 0;
            string sQuery = string.Empty;
            try
            {
                // A null or empty name returns 0 without querying. The return still passes through
                // the finally block.
                if (string.IsNullOrEmpty(sScheduleName))
                {
                    return iCount;
                }

                // Counts the schedules whose name equals sScheduleName exactly; quotes are escaped
                // first. SQLite's default BINARY comparison is case-sensitive, so Daily and daily
                // count separately.
                sQuery = "SELECT * FROM tblSchedule Where ScheduleName='" + SqlText(sScheduleName) + "'";

                oDataTable = this.oDBManager.Select(sQuery);

                if (oDataTable != null)
                {
                    iCount = oDataTable.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cSchedule", "GetCountSchedule", ex.Message);
            }
            finally
            {
                if (oDataTable != null)
                {
                    oDataTable = null;
                }
            }
            return iCount;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Clears only the reference, and calling it again does nothing.
        /// </summary>
        public void Dispose()
        {
            if (this.oDBManager != null)
            {
                this.oDBManager = null;
            }
        }

        #endregion
    }
}
