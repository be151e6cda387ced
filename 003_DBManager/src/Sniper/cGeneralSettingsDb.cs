/*
 * Keeps one row of general application settings in the tblGeneralSettings table of CT.db and
 * mirrors it in the instance fields behind the properties. The constructor opens the database
 * manager and creates the table if needed. getGeneralSettings copies the first stored row into the
 * fields, and Save writes the fields back either as an UPDATE of the row whose key ID holds or as
 * a new INSERT. Callers therefore load settings before an updating Save so that ID names an
 * existing row. Failures in Save, Delete and getGeneralSettings are logged through cErrorLog
 * rather than thrown.
 */
using System;
using System.Data;
using Microsoft.Win32;


namespace Sniper
{
    public class cGeneralSettingsDb
    {
        #region Declaration

        /// <summary>
        /// Key of the settings row; filled by getGeneralSettings or by the caller, and used by the
        /// updating branch of Save in its WHERE clause.
        /// </summary>
        private int m_id;

       

        /// <summary>
        /// Shared by every query in the class; created once in the constructor and cleared by
        /// Dispose.
        /// </summary>
        private DBManager.cDBManager oDBManager;

        #endregion

        #region Getters and Setters
        public int ID
        {
            get
            {
                return m_id;
            }

            set
            {
                m_id = value;
            }
        }
        public int ContextMenu
        {
            get
            {
                return m_contextMenu;
            }

            set
            {
                m_contextMenu = value;
            }
        }
        public int LaunchStartup
        {
            get
            {
                return m_launchStartup;
            }

            set
            {
                m_launchStartup = value;
            }
        }
        public string PopupNotification
        {
            get
            {
                return m_popupNotification;
            }

            set
            {
                m_popupNotification = value;
            }
        }
        public string CloseNotification
        {
            get
            {
                return m_closeNotification;
            }

            set
            {
                m_closeNotification = value;
            }
        }
        #endregion
        /// <summary>
        /// These defaults stay in force until getGeneralSettings finds a stored row, and Save
        /// writes them as they stand when no row was loaded.
        /// </summary>
        private string m_popupNotification = "Enable";
        private string m_closeNotification = "After 15 Seconds";

        /// <summary>
        /// Field initializers run before the constructor body, so these values of 1 are what the
        /// CREATE TABLE statement bakes in as column defaults.
        /// </summary>
        private int m_contextMenu = 1;
        private int m_launchStartup = 1;
        private bool m_isUpdate = true;

        public cGeneralSettingsDb()
        {
            // Every instance opens its own manager on CT.db, with null passed as the second
            // argument.
            oDBManager = new DBManager.cDBManager("CT.db", null);

            // The two integer column defaults come from the fields, so with the initial values the
            // text reads "context_menu integer default 1,launch_startup integer default 1". IF NOT
            // EXISTS leaves an existing table and its data alone, which also means changed field
            // defaults do not alter a table created earlier.
            string query = "CREATE TABLE IF NOT EXISTS `tblGeneralSettings`(\r\n                        " +
                            "ID integer primary key autoincrement,\r\n                        " +
                             "context_menu integer default " + m_contextMenu +
                             ",launch_startup integer default " + m_launchStartup +
                             ",popup_notification text(50) default '',close_notification text(50) default '')";

            oDBManager.Query(query);

        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. it's
        /// becomes it''s; null stays null, which string concatenation then writes as an empty
        /// string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// The m_isUpdate parameter, not the field of the same name, picks the branch: true (the
        /// default) rewrites the row whose key equals ID, false inserts a new row and leaves ID
        /// unchanged. A true result means only that the query call returned without throwing.
        /// </summary>
        public bool Save(bool m_isUpdate = true)
        {
            bool isSuccess = false;
            try
            {
                string query;
                if (m_isUpdate)
                {
                    query = "UPDATE tblGeneralSettings SET context_menu='" + m_contextMenu + "',launch_startup='" +
                      m_launchStartup  + "',popup_notification = '" +
                             EscapeSql(m_popupNotification) + "',close_notification = '" +
                             EscapeSql(m_closeNotification) + "' Where ID=" + ID;

                    oDBManager.Query(query);
                    isSuccess = true;
                }
                else
                {
                     query = "INSERT INTO tblGeneralSettings(context_menu,launch_startup,popup_notification,close_notification) VALUES('" +
                        m_contextMenu + "','" + m_launchStartup +
                        "','" + EscapeSql(m_popupNotification) + "','" + EscapeSql(m_closeNotification) + "')";

                    oDBManager.Query(query);
                    isSuccess = true;
                }
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cGeneralSettingsDb", "Save", ex.Message);
            }
            return isSuccess;
        }
        /// <summary>
        /// Removes the row with the given key; the parameter hides the ID property, so the
        /// instance's own ID is not consulted.
        /// </summary>
        public bool Delete(long ID)
        {
            bool isSuccess = false;
            string query = string.Empty;
            try
            {
                query = "DELETE FROM tblGeneralSettings WHERE ID =" + ID;
                oDBManager.Query(query);
                isSuccess = true;
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cGeneralSettingsDb", "Delete", ex.Message);
            }
            return isSuccess;
        }

        /// <summary>
        /// 'Where 1' is always true, so every row is returned and only the first is copied into the
        /// fields. Columns holding DBNull leave the matching field at its current value, and an
        /// empty table leaves all fields untouched.
        /// </summary>
        public void getGeneralSettings()
        {
            DataTable dtGeneralSettings = null;
            try
            {
                dtGeneralSettings = oDBManager.Select("SELECT * FROM tblGeneralSettings Where 1");

                if (dtGeneralSettings != null && dtGeneralSettings.Rows.Count > 0)
                {
                    if (dtGeneralSettings.Rows[0]["ID"] != null)
                        ID = Convert.ToInt32(dtGeneralSettings.Rows[0]["ID"]);

                    if (dtGeneralSettings.Rows[0]["context_menu"] != null && dtGeneralSettings.Rows[0]["context_menu"].GetType() != typeof(System.DBNull))
                        m_contextMenu = Convert.ToInt32(dtGeneralSettings.Rows[0]["context_menu"]);
                    

                    if (dtGeneralSettings.Rows[0]["launch_startup"] != null && dtGeneralSettings.Rows[0]["launch_startup"].GetType() != typeof(System.DBNull))
                        m_launchStartup = Convert.ToInt32(dtGeneralSettings.Rows[0]["launch_startup"]);

                    if (dtGeneralSettings.Rows[0]["popup_notification"] != null && dtGeneralSettings.Rows[0]["popup_notification"].GetType() != typeof(System.DBNull))
                        m_popupNotification = dtGeneralSettings.Rows[0]["popup_notification"].ToString();

                    if (dtGeneralSettings.Rows[0]["close_notification"] != null && dtGeneralSettings.Rows[0]["close_notification"].GetType() != typeof(System.DBNull))
                        m_closeNotification = dtGeneralSettings.Rows[0]["close_notification"].ToString();
                }
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cGeneralSettingsDb", "GeneralSettings", ex.Message);
            }
            finally
            {
                // Clear empties the rows of this local table before the reference is dropped.
                if (dtGeneralSettings != null)
                {
                    dtGeneralSettings.Clear();
                    dtGeneralSettings = null;
                }
            }
        }

        /// <summary>
        /// Only drops the manager reference; afterwards Save and Delete throw inside their try
        /// blocks, log the error and return false.
        /// </summary>
        public void Dispose()
        {
            if (oDBManager != null)
                oDBManager = null;
        }
    }
}
