/*
 * Persists a list of paths, each with its file or folder type, in tblSecureDelete through a
 * cDBManager created with the name CT.db. Save replaces the whole stored list: it queues a delete
 * of every row, then one insert per supplied DataRow, and passes the list to the batch Query
 * overload. GetList reads all rows or one row by ID. Exceptions are logged through cErrorLog.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Common;

namespace DBManager
{
    public class cSecureDelete : IDisposable
    {
        /// <summary>
        /// Member names are used as DataRow column keys in GetInsertQuery; their numeric values do
        /// not follow the table's column order.
        /// </summary>
        public enum eSecureDelete
        {
            ID = 0,
            FileFolderType,
            SecurePath
        };

        cDBManager oDBManager;
        public cSecureDelete()
        {
            oDBManager = new cDBManager("CT.db");
            string sSQL = @"CREATE TABLE IF NOT EXISTS tblSecureDelete(
                        ID integer primary key autoincrement,
                        SecurePath text(254) default '', 
                        FileFolderType text(30) default '');";
            oDBManager.Query(sSQL);
        }

        public void Dispose()
        {
            if (oDBManager != null)
            {
                oDBManager = null;
            }
        }

        public bool Save(DataTable oDataTable)
        {
            bool bStatus = false;
            List<string> lstSQL = new List<string>();
            try
            {
                // The delete is queued first so that it cannot remove the inserts that follow. An
                // empty DataTable therefore leaves the table empty. A null one throws before Query
                // runs, so nothing changes.
                lstSQL.Add(GetDeleteQuery());
                foreach (DataRow dr in oDataTable.Rows)
                {
                    lstSQL.Add(GetInsertQuery(dr));
                }
                oDBManager.Query(lstSQL);
                bStatus = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cSecureDelete", "Save", ex.Message);
            }
            finally
            {
                if (lstSQL != null)
                {
                    lstSQL.Clear();
                    lstSQL = null;
                }
            }
            return bStatus;
        }

        /// <summary>
        /// -1 means every row; any other value deletes only that ID. Save uses only the default.
        /// </summary>
        private string GetDeleteQuery(long ID = -1)
        {
            string sSQL = string.Empty;
            try
            {
                if (ID == -1)
                {
                    sSQL = "DELETE FROM tblSecureDelete";
                }
                else
                {
                    sSQL = "DELETE FROM tblSecureDelete WHERE ID=" + ID;
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cSecureDelete", "GetDeleteQuery", ex.Message);
            }
            return sSQL;
        }

        /// <summary>
        /// -1 returns every row; any other value selects that single ID, giving an empty result
        /// when no row matches.
        /// </summary>
        public DataTable GetList(long ID = -1)
        {
            DataTable dt = null;
            try
            {
                string sSQL = string.Empty;
                if (ID == -1)
                {
                    sSQL = "SELECT * FROM tblSecureDelete;";
                }
                else
                {
                    sSQL = "SELECT * FROM tblSecureDelete WHERE ID=" + ID;
                }
                dt = oDBManager.Select(sSQL);
            }
            catch (Exception ex) { cErrorLog.WriteLog("cSecureDelete", "GetList", ex.Message); }
            return dt;
        }

        /// <summary>
        /// Convert.ToString turns null and DBNull into an empty string, so a missing value is
        /// stored as '' rather than failing.
        /// </summary>
        private static string SqlText(object oValue)
        {
            return Convert.ToString(oValue).Replace("'", "''");
        }

        private string GetInsertQuery(DataRow oDataRow)
        {
            string sSQL = string.Empty;
            try
            {
                // The source row must have columns named SecurePath and FileFolderType. If one is
                // missing, the exception is logged, and an empty string is returned and queued.
                sSQL = "Insert Into tblSecureDelete (SecurePath, FileFolderType) Values ('" +
                SqlText(oDataRow[eSecureDelete.SecurePath.ToString()]) + "','" +
                SqlText(oDataRow[eSecureDelete.FileFolderType.ToString()]) + "')";
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cSecureDelete", "GetInsertQuery", ex.Message);
            }
            return sSQL;
        }
    }
}
