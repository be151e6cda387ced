using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Reflection;

namespace DBManager
{
    /// <summary>
    /// One SQLite database file. A file that does not exist yet is created with the tables of
    /// Schema.sql. Query and Select throw on errors; the data classes catch and log them.
    /// </summary>
    public class cDBManager
    {
        /// <summary>
        /// Folder of the databases opened without a folder of their own.
        /// </summary>
        public static string DatabasePath = string.Empty;

        private string m_sConnectionString;

        public cDBManager(string sDbFileName, string sDbFolder = null)
        {
            string sFilePath = Path.Combine(string.IsNullOrEmpty(sDbFolder) ? (DatabasePath ?? string.Empty) : sDbFolder, sDbFileName);
            m_sConnectionString = new SQLiteConnectionStringBuilder { DataSource = sFilePath }.ConnectionString;
            if (!File.Exists(sFilePath))
            {
                using (StreamReader oReader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("DBManager.Schema.sql")))
                {
                    Query(oReader.ReadToEnd());
                }
            }
        }

        public void Query(string sSQL)
        {
            Query(new List<string> { sSQL });
        }

        /// <summary>
        /// Runs an INSERT and gives the ID of the row it added.
        /// </summary>
        public void Query(string sSQL, out long nLastID)
        {
            using (SQLiteConnection oConnection = new SQLiteConnection(m_sConnectionString))
            using (SQLiteCommand oCommand = new SQLiteCommand(sSQL, oConnection))
            {
                oConnection.Open();
                oCommand.ExecuteNonQuery();
                nLastID = oConnection.LastInsertRowId;
            }
        }

        /// <summary>
        /// Runs the statements in one transaction: all of them are applied or none.
        /// </summary>
        public void Query(List<string> lstSQL)
        {
            using (SQLiteConnection oConnection = new SQLiteConnection(m_sConnectionString))
            {
                oConnection.Open();
                using (SQLiteTransaction oTransaction = oConnection.BeginTransaction())
                {
                    foreach (string sSQL in lstSQL)
                    {
                        using (SQLiteCommand oCommand = new SQLiteCommand(sSQL, oConnection, oTransaction))
                        {
                            oCommand.ExecuteNonQuery();
                        }
                    }
                    oTransaction.Commit();
                }
            }
        }

        public DataTable Select(string sSQL, params SQLiteParameter[] arrParameters)
        {
            DataTable dt = new DataTable();
            using (SQLiteConnection oConnection = new SQLiteConnection(m_sConnectionString))
            using (SQLiteDataAdapter oAdapter = new SQLiteDataAdapter(sSQL, oConnection))
            {
                oAdapter.SelectCommand.Parameters.AddRange(arrParameters);
                oAdapter.Fill(dt);
            }
            return dt;
        }
    }
}
