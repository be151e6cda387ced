// Stand-in for the whitelist database engine (cEnDatabase) that DbUpdator calls to load a
// downloaded *.SNI / *.WSNI list and merge it into an installed one. The real engine and its
// file format are not available; here both files are plain SQLite databases and the merge adds
// every row of every table of the loaded list that the destination does not hold yet.
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;

namespace DbUpdator
{
    static class cEnDatabase
    {
        public static string SourceDataBase = string.Empty;
        public static string DestinationPath = string.Empty;

        /// <summary>
        /// Loads SourceDataBase into DestinationPath; throws when the source is not a database.
        /// </summary>
        public static void sli_loadDbW()
        {
            using (SQLiteConnection oConnection = Open(SourceDataBase))
            {
                new SQLiteCommand("PRAGMA schema_version", oConnection).ExecuteScalar();
            }
            File.Copy(SourceDataBase, DestinationPath, true);
        }

        /// <summary>
        /// Merges the loaded list sMergeFile into DestinationPath, creating its tables if absent.
        /// The flag is passed as false by every caller and is not used here.
        /// </summary>
        public static void sli_MergeW(string sMergeFile, bool bFlag)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(DestinationPath)));
            using (SQLiteConnection oConnection = Open(DestinationPath))
            {
                new SQLiteCommand("ATTACH DATABASE @file AS src", oConnection) { Parameters = { new SQLiteParameter("@file", sMergeFile) } }.ExecuteNonQuery();
                List<string[]> lsTables = new List<string[]>();
                using (SQLiteDataReader oReader = new SQLiteCommand("SELECT name, sql FROM src.sqlite_master WHERE type='table' AND name NOT LIKE 'sqlite_%'", oConnection).ExecuteReader())
                {
                    while (oReader.Read())
                    {
                        lsTables.Add(new string[] { oReader.GetString(0), oReader.GetString(1) });
                    }
                }
                foreach (string[] sTable in lsTables)
                {
                    string sName = "\"" + sTable[0].Replace("\"", "\"\"") + "\"";
                    SQLiteCommand oExists = new SQLiteCommand("SELECT count(*) FROM main.sqlite_master WHERE type='table' AND name=@name", oConnection);
                    oExists.Parameters.AddWithValue("@name", sTable[0]);
                    if (System.Convert.ToInt32(oExists.ExecuteScalar()) == 0)
                    {
                        new SQLiteCommand(sTable[1], oConnection).ExecuteNonQuery();
                    }
                    new SQLiteCommand("INSERT OR IGNORE INTO main." + sName + " SELECT * FROM src." + sName + " EXCEPT SELECT * FROM main." + sName, oConnection).ExecuteNonQuery();
                }
            }
        }

        private static SQLiteConnection Open(string sPath)
        {
            SQLiteConnection oConnection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = sPath }.ConnectionString);
            oConnection.Open();
            return oConnection;
        }
    }
}
