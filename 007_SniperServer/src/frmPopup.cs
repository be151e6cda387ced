/*
 * Shows a borderless, always-on-top notice about a detected item. Setting MalwareName or
 * MalwareFilePath formats the value into a resource string and writes it to its label at once.
 * IsDevice must be set before the form loads to switch the header to the device look. On load the
 * form moves to the bottom-right corner of the primary screen's working area and starts a timer.
 * The timer tick and the close, OK and cancel buttons all end in CloseForm, and each handler logs
 * exceptions through cErrorLog instead of letting them escape.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Common;

namespace SniperServer
{
    public partial class frmPopup : Form
    {
        /// <summary>
        /// Read only in frmPopup_Load, so changing it after the form has loaded has no visible
        /// effect.
        /// </summary>
        private bool m_isDevice;
        private string m_MalwareName = string.Empty;
        private string m_MalwareFilePath = string.Empty;
        private string m_PopupTitle = string.Empty; 

        public bool IsDevice
        {
            get { return m_isDevice; }
            set { m_isDevice = value; }
        }

        public string MalwareName
        {
            get
            {
                return m_MalwareName;
            }
            set
            {
                m_MalwareName = value;
                // The label is updated here rather than on load, so this setter needs
                // InitializeComponent to have run, which the constructor does first.
                lblMalwareName.Text = string.Format(Properties.Resources.Popup_FoundMalwareName, m_MalwareName);
            }
        }

        public string MalwareFilePath
        {
            get
            {
                return m_MalwareFilePath;
            }
            set
            {
                m_MalwareFilePath = value;
                lblFilePath.Text = string.Format(Properties.Resources.Popup_FoundMalwarePath, m_MalwareFilePath);
            }
        }

        public string PopupTitle
        {
            get
            {
                return m_PopupTitle;
            }
            set
            {
                m_PopupTitle = value;
            }
        }

        public frmPopup()
        {
            InitializeComponent();
            try
            {
                this.lblProgramName.Text = Program.sProductName;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmPopup", "frmPopup", ex.Message);
            }
        }

        private void frmPopup_Load(object sender, EventArgs e)
        {
            try
            {
                // Subtracting the form's size from the working area's right and bottom edges keeps
                // it clear of the taskbar; for example, a 1920x1040 working area at the origin and
                // a 333x185 form give the point (1587, 855).
                this.Location = new Point(Screen.PrimaryScreen.WorkingArea.Right - this.Width,
                    Screen.PrimaryScreen.WorkingArea.Bottom - this.Height);

                if (this.IsDevice)
                {
                    pbTitleIcon.Image = Properties.Resources.usb_icon;
                    pnlHeader.BackColor = Color.FromArgb(255, 255, 255);
                    lblHeaderTitle.ForeColor = Color.FromArgb(101, 165, 138);
                    lblHeaderTitle.Text = Properties.Resources.Device_found;
                    lblProgramName.Text = Program.sProductName;
                }

                // The designer sets a 10000 ms interval, so the popup closes itself about ten
                // seconds after loading unless a button closes it first.
                tmrClose.Enabled = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmPopup", "frmPopup_Load", ex.Message);
            }
        }

        /// <summary>
        /// close form
        /// </summary>
        private void tmrClose_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopping the timer before closing keeps it from ticking again; the designer also
                // routes the cancel button's Click to this handler.
                tmrClose.Enabled = false;
                CloseForm();
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmPopup", "tmrClose_Tick", ex.Message);
            }
        }

        /// <summary>
        /// on clicking close button
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                CloseForm();
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmPopup", "btnClose_Click", ex.Message);
            }
        }

        /// <summary>
        /// Close and dispose the form
        /// </summary>
        private void CloseForm()
        {
            try
            {
                this.Close();
                // Dispose also releases the components container, which owns tmrClose.
                this.Dispose();
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmPopup", "CloseForm", ex.Message);
            }
        }

        /// <summary>
        /// on Ok button click
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                CloseForm();
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("frmPopup", "btnOK_Click", ex.Message);
            }
        }

    }
}
