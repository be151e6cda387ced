/*
 * Stores scan history rows in the tblScanHistory table of CT.db, and creates the table when an
 * instance is built if it does not exist yet. Each instance works as one record. Callers set the
 * properties, then Save inserts a row or Update rewrites one by ID, and GetScanHistory copies a
 * stored row back into the same fields. Dates and times pass through the properties as DateTime
 * but are kept and stored as raw tick counts. The IsScanSchedule flag splits the table in two:
 * GetScanHistory, GetDeleteList, DeleteCurrent and GetCountHistory filter on the instance's
 * current flag, so it must be set before those calls, while GetList and GetLastScanTime read every
 * row.
 */
namespace DBManager
{
    using Common;
    using System;
    using System.Collections.Generic;
    using System.Data;

    public class cScanHistory : IDisposable
    {
        /// <summary>
        /// Every method uses this one object. After Dispose sets it to null, each query method
        /// throws inside its own try block, passes the message to cErrorLog.WriteLog and returns
        /// its failure value.
        /// </summary>
        private cDBManager oDBManager = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public cScanHistory()
        {
            //Create Database Object
            this.oDBManager = new cDBManager("CT.db");

            // IF NOT EXISTS lets every new instance run this statement even when the table is
            // already there. SQLite ignores the length in text(20), so longer strings are stored
            // whole. ScanDate and ScanTime hold DateTime tick counts.
            string sQuery = @"CREATE TABLE IF NOT EXISTS `tblScanHistory`(
                        ScanHistoryID integer primary key autoincrement,
                        ScanType text(20) default '',
                        ScanDate integer,
                        ScanTime integer,
                        FileName text(20) default '',
                        IsScanSchedule integer)";

            // This call sits outside any try block, so a failure here reaches whoever constructs
            // the object instead of being logged.
            oDBManager.Query(sQuery);
        }

        #region Enums
        // enum for History columns named as in the database tables
        public enum eScanHisotry
        {
            /// <summary>
            /// Member names match the column names, so ToString on a member can serve as a column
            /// name. IsScanSchedule has no member here.
            /// </summary>
            ScanDate,
            ScanTime,
            ScanType,
            FileName,
            ScanHistoryID
        };
        #endregion

        #region Properties
        /// <summary>
        /// Read-only from outside. Only GetScanHistory sets it, so it stays 0 after Save or Update.
        /// </summary>
        private long m_ScanHistoryID;
        public long ScanHistoryID
        {
            get { return this.m_ScanHistoryID; }
        }
        private string m_ScanType = string.Empty;
        public string ScanType
        {
            get { return this.m_ScanType; }
            set { this.m_ScanType = value; }
        }
        /// <summary>
        /// Holds DateTime.Ticks. A value of 0 means the field was never set or loaded.
        /// </summary>
        private long m_ScanDate;
        public DateTime ScanDate
        {
            get
            {
                // A stored 0 reads as the current time. Save and Update still write the raw 0, so
                // such a row shows as DateTime.MinValue in GetLastScanTime.
                if (m_ScanDate == 0)
                {
                    return DateTime.Now;
                }
                return new DateTime(this.m_ScanDate);
            }
            set { this.m_ScanDate = value.Ticks; }
        }
        /// <summary>
        /// Uses the same tick encoding and zero rule as ScanDate. The whole DateTime is kept, not
        /// only its time of day.
        /// </summary>
        private long m_ScanTime;
        public DateTime ScanTime
        {
            get
            {
                if (m_ScanTime == 0)
                {
                    return DateTime.Now;
                }
                return new DateTime(this.m_ScanTime);
            }
            set { this.m_ScanTime = value.Ticks; }
        }
        private string m_FileName = string.Empty;
        public string FileName
        {
            get { return this.m_FileName; }
            set { this.m_FileName = value; }
        }

        /// <summary>
        /// Stored as 1 or 0 through Convert.ToInt32. It also serves as the filter value in
        /// GetScanHistory, GetDeleteList, DeleteCurrent and GetCountHistory.
        /// </summary>
        private bool m_IsScanSchedule;
        public bool IsScanSchedule
        {
            get { return this.m_IsScanSchedule; }
            set { this.m_IsScanSchedule = value; }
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
            // Doubles each single quote so the text can sit between quotes in SQL; for example,
            // it's becomes it''s. Convert.ToString turns a null object into an empty string, so a
            // null property is stored as ''.
            return Convert.ToString(oValue).Replace("'", "''");
        }

        /// <summary>
        /// Save Scan History 
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            bool bReturn = false;

            try
            {
                // The text columns go through SqlText and are quoted. The tick counts and the 0/1
                // flag are plain numbers. The new ScanHistoryID is not read back into
                // m_ScanHistoryID.
                string sQuery = "INSERT INTO tblScanHistory("
                              + @"ScanType,ScanDate, ScanTime,FileName,IsScanSchedule) VALUES('"
                              + SqlText(this.m_ScanType) + "'," + this.m_ScanDate
                              + "," + this.m_ScanTime + ",'" + SqlText(this.m_FileName) + "'," + Convert.ToInt32(this.m_IsScanSchedule) + ");";

                this.oDBManager.Query(sQuery);

                // Reached only when Query returns without throwing. Any exception leaves bReturn
                // false after logging.
                bReturn = true;

            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanHistory", "Save", ex.Message);
            }

            return bReturn;
        }

        /// <summary>
        /// Update scan history for particular record
        /// </summary>
        /// <returns></returns>
        public bool Update(long ScanHistoryID)
        {
            bool bReturn = false;
            try
            {
                // Writes every column from the instance fields into the row whose ID is the
                // argument, not m_ScanHistoryID. An ID that matches no row changes nothing in the
                // table.
                string sQuery = "UPDATE tblScanHistory SET ScanType='" + SqlText(this.m_ScanType)
                              + "', ScanDate=" + this.m_ScanDate
                              + ",ScanTime=" + this.m_ScanTime
                              + ",FileName='" + SqlText(this.m_FileName) + "'"
                              + ", IsScanSchedule=" + Convert.ToInt32(this.m_IsScanSchedule)
                              + " Where ScanHistoryID=" + ScanHistoryID;

                this.oDBManager.Query(sQuery);
                bReturn = true;

            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanHistory", "Update", ex.Message);
            }

            return bReturn;
        }

        /// <summary>
        /// Get List to delete
        /// </summary>
        /// <param name="nRecords"></param>
        /// <returns></returns>
        public DataTable GetDeleteList(long nRecords)
        {
            DataTable oDataTable = null;
            string sQuery = string.Empty;
            try
            {
                // Selects the rows with the current flag, except the nRecords newest by ID. These
                // are the rows to remove so that only nRecords remain. Example: IDs 1 to 8 share
                // the flag and nRecords is 5; the subquery yields 8, 7, 6, 5 and 4, so rows 1, 2
                // and 3 are returned. With nRecords 0 the subquery is empty and every flagged row
                // is returned. A negative LIMIT means no limit in SQLite, so nothing is returned.
                sQuery = "SELECT * FROM tblScanHistory WHERE IsScanSchedule=" + Convert.ToInt32(this.m_IsScanSchedule)
                    + " And ScanHistoryID NOT IN (SELECT ScanHistoryID FROM tblScanHistory Where IsScanSchedule=" + Convert.ToInt32(this.m_IsScanSchedule)
                    + " ORDER BY ScanHistoryID DESC LIMIT "
                    + nRecords + ")";

                // oDataTable stays null when Select throws, so the caller receives null rather
                // than an empty table.
                oDataTable = this.oDBManager.Select(sQuery);
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanHistory", "GetDeleteList", ex.Message);
            }
            return oDataTable;
        }

        /// <summary>
        /// Delete Current
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool DeleteCurrent(long ID)
        {
            bool bReturn = false;
            string sQuery = string.Empty;
            try
            {
                // Deletes only when both the ID and the current flag match. A row of the other
                // kind survives even if its ID is passed.
                sQuery = "DELETE FROM tblScanHistory WHERE IsScanSchedule=" + Convert.ToInt32(this.m_IsScanSchedule)
                       + " And ScanHistoryID=" + ID;
                this.oDBManager.Query(sQuery);
                bReturn = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanHistory", "DeleteCurrent", ex.Message);
            }
            return bReturn;
        }

        /// <summary>
        /// Get Scan History using Scan History ID
        /// </summary>
        /// <param name="ScanHistoryID"></param>
        public void GetScanHistory(long ScanHistoryID)
        {
            DataTable oDataTable = null;
            try
            {
                // Filters on m_IsScanSchedule as well as the ID, so the flag must be set first. If
                // no row matches, every field keeps its previous value.
                oDataTable = this.oDBManager.Select("SELECT * FROM tblScanHistory Where IsScanSchedule=" 
                    + Convert.ToInt32(this.m_IsScanSchedule)
                    +" And ScanHistoryID= "
                    + ScanHistoryID);
                if (oDataTable != null && oDataTable.Rows.Count > 0)
                {
                    // Each (long) cast below needs the cell to hold a boxed Int64. Any other type
                    // throws InvalidCastException into the catch, which leaves the fields copied
                    // so far updated and the later ones as they were.
                    if ((oDataTable.Rows[0]["ScanHistoryID"] != null))
                    {
                        this.m_ScanHistoryID = (long)oDataTable.Rows[0]["ScanHistoryID"];
                    }
                    if ((oDataTable.Rows[0]["ScanType"] != null && oDataTable.Rows[0]["ScanType"].GetType() != typeof(DBNull)))
                    {
                        this.m_ScanType = oDataTable.Rows[0]["ScanType"].ToString();
                    }
                    if ((oDataTable.Rows[0]["ScanDate"] != null && oDataTable.Rows[0]["ScanDate"].GetType() != typeof(DBNull)))
                    {
                        m_ScanDate = (long)oDataTable.Rows[0]["ScanDate"];
                    }
                    if ((oDataTable.Rows[0]["ScanTime"] != null && oDataTable.Rows[0]["ScanTime"].GetType() != typeof(DBNull)))
                    {
                        m_ScanTime = (long)oDataTable.Rows[0]["ScanTime"];
                    }
                    if ((oDataTable.Rows[0]["FileName"] != null && oDataTable.Rows[0]["FileName"].GetType() != typeof(DBNull)))
                    {
                        this.m_FileName = oDataTable.Rows[0]["FileName"].ToString();
                    }
                    if ((oDataTable.Rows[0]["IsScanSchedule"] != null && oDataTable.Rows[0]["IsScanSchedule"].GetType() != typeof(DBNull)))
                    {
                        // Convert.ToBoolean turns any non-zero integer into true.
                        this.m_IsScanSchedule = Convert.ToBoolean(oDataTable.Rows[0]["IsScanSchedule"]);
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanHistory", "GetScanHistory", ex.Message);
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
                // Returns rows of both IsScanSchedule kinds, newest first. Both columns hold full
                // tick counts, so ScanDate decides the order and ScanTime only breaks ties.
                sQuery = "SELECT * FROM tblScanHistory Order By ScanDate desc,ScanTime desc";

                oDataTable = this.oDBManager.Select(sQuery);

            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanHistory", "GetList", ex.Message);
            }
            return oDataTable;
        }

        /// <summary>
        /// Count History In Database
        /// </summary>
        /// <returns></returns>
        public int GetCountHistory()
        {
            DataTable oDataTable = null;
            int iCount = 0;
            string sQuery = string.Empty;
            try
            {
                // Counts by loading every matching row and reading Rows.Count. The result is 0 on
                // error or when Select gives null.
                sQuery = "SELECT * FROM tblScanHistory Where IsScanSchedule=" + Convert.ToInt32(this.m_IsScanSchedule);

                oDataTable = this.oDBManager.Select(sQuery);

                if (oDataTable != null)
                {
                    iCount = oDataTable.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanHistory", "GetCountHistory", ex.Message);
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

        /// <summary>
        /// Get Last Scan Time
        /// </summary>
        /// <returns></returns>
        public string GetLastScanTime()
        {
            DataTable oDataTable = null;
            string sTime = string.Empty;
            try
            {
                // Picks the row with the highest ID, which is the last one inserted under
                // autoincrement. That need not be the row with the latest ScanDate.
                string sQuery = "SELECT ScanDate,ScanTime FROM [tblScanHistory] ORDER BY ScanHistoryID DESC LIMIT 1 ";

                oDataTable = this.oDBManager.Select(sQuery);

                // No rows, or a null table, yields an empty string.
                if (oDataTable == null || oDataTable.Rows.Count == 0)
                    return sTime;

                // Gives the abbreviated day name, the day number, the full month name and the
                // year, using the current culture's names. A DBNull cell makes the cast throw
                // before sTime is assigned, so the result stays empty.
                sTime = string.Format("{0:ddd dd MMMM yyyy}", new DateTime((long)oDataTable.Rows[0]["ScanDate"]));
                // Appends the time on a 12-hour clock with the AM/PM designator. If only this line
                // throws, the returned string keeps the date part written just above.
                sTime += string.Format(" {0:hh:mm tt}", new DateTime((long)oDataTable.Rows[0]["ScanTime"]));
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanHistory", "GetList", ex.Message);
            }
            return sTime;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only drops the reference, and the null check makes a second call do nothing further.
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
