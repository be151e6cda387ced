namespace SniperServer
{
    partial class frmPopup
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPopup));
            this.tmrClose = new System.Windows.Forms.Timer(this.components);
            this.pnlContainer = new System.Windows.Forms.Panel();
            this.btnCancel = new CustomControls.cButton();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.flpHeading = new System.Windows.Forms.FlowLayoutPanel();
            this.pbTitleIcon = new System.Windows.Forms.PictureBox();
            this.lblHeaderTitle = new System.Windows.Forms.Label();
            this.lblFilePath = new System.Windows.Forms.Label();
            this.lblMalwareName = new System.Windows.Forms.Label();
            this.btnAction = new CustomControls.cButton();
            this.lblProgramName = new System.Windows.Forms.Label();
            this.pbPopupTitle = new System.Windows.Forms.PictureBox();
            this.btnClose = new CustomControls.cButton();
            this.pnlContainer.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.flpHeading.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbTitleIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbPopupTitle)).BeginInit();
            this.SuspendLayout();
            // 
            // tmrClose
            // 
            this.tmrClose.Interval = 10000;
            this.tmrClose.Tick += new System.EventHandler(this.tmrClose_Tick);
            // 
            // pnlContainer
            // 
            this.pnlContainer.BackColor = System.Drawing.Color.White;
            this.pnlContainer.Controls.Add(this.btnCancel);
            this.pnlContainer.Controls.Add(this.pnlHeader);
            this.pnlContainer.Controls.Add(this.lblFilePath);
            this.pnlContainer.Controls.Add(this.lblMalwareName);
            this.pnlContainer.Controls.Add(this.btnAction);
            this.pnlContainer.Location = new System.Drawing.Point(2, 40);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new System.Drawing.Size(329, 144);
            this.pnlContainer.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(153)))), ((int)(((byte)(34)))));
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.DisabledBackColor = System.Drawing.Color.Empty;
            this.btnCancel.DisabledColor = System.Drawing.Color.Empty;
            this.btnCancel.DisabledFont = null;
            this.btnCancel.DisabledIcon = null;
            this.btnCancel.DisabledImage = null;
            this.btnCancel.DownBackColor = System.Drawing.Color.Empty;
            this.btnCancel.DownColor = System.Drawing.Color.Empty;
            this.btnCancel.DownFont = null;
            this.btnCancel.DownIcon = null;
            this.btnCancel.DownImage = null;
            this.btnCancel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.ForeColor = System.Drawing.Color.White;
            this.btnCancel.HoverBackColor = System.Drawing.Color.Empty;
            this.btnCancel.HoverColor = System.Drawing.Color.Empty;
            this.btnCancel.HoverFont = null;
            this.btnCancel.HoverIcon = null;
            this.btnCancel.HoverImage = global::SniperServer.Properties.Resources.CancelBuotton_hover;
            this.btnCancel.IconLeft = 0;
            this.btnCancel.IconTop = 0;
            this.btnCancel.Location = new System.Drawing.Point(126, 107);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.NormalIcon = null;
            this.btnCancel.NormalImage = global::SniperServer.Properties.Resources.CancelBtn_background;
            this.btnCancel.SecondDisabledColor = System.Drawing.Color.Empty;
            this.btnCancel.SecondDisabledFont = null;
            this.btnCancel.SecondDisabledIcon = null;
            this.btnCancel.SecondDownColor = System.Drawing.Color.Empty;
            this.btnCancel.SecondDownFont = null;
            this.btnCancel.SecondDownIcon = null;
            this.btnCancel.SecondHoverColor = System.Drawing.Color.Empty;
            this.btnCancel.SecondHoverFont = null;
            this.btnCancel.SecondHoverIcon = null;
            this.btnCancel.SecondIconLeft = 0;
            this.btnCancel.SecondIconTop = 0;
            this.btnCancel.SecondNormalColor = System.Drawing.Color.Empty;
            this.btnCancel.SecondNormalFont = null;
            this.btnCancel.SecondNormalIcon = null;
            this.btnCancel.SecondShowText = false;
            this.btnCancel.SecondText = "";
            this.btnCancel.SecondTextLeft = 0;
            this.btnCancel.SecondTextTop = 0;
            this.btnCancel.SecondUseIconLeft = false;
            this.btnCancel.SecondUseIconTop = false;
            this.btnCancel.SecondUseTextLeft = false;
            this.btnCancel.SecondUseTextTop = false;
            this.btnCancel.SinglePixelImage = true;
            this.btnCancel.Size = new System.Drawing.Size(100, 30);
            this.btnCancel.TabIndex = 136;
            this.btnCancel.Text = "CANCEL";
            this.btnCancel.TextLeft = 0;
            this.btnCancel.TextTop = 9;
            this.btnCancel.UseIconLeft = false;
            this.btnCancel.UseIconTop = true;
            this.btnCancel.UseTextLeft = false;
            this.btnCancel.UseTextTop = false;
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.tmrClose_Tick);
            // 
            // pnlHeader
            // 
            this.pnlHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(215)))), ((int)(((byte)(5)))), ((int)(((byte)(16)))));
            this.pnlHeader.Controls.Add(this.flpHeading);
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(329, 27);
            this.pnlHeader.TabIndex = 61;
            // 
            // flpHeading
            // 
            this.flpHeading.AutoSize = true;
            this.flpHeading.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flpHeading.Controls.Add(this.pbTitleIcon);
            this.flpHeading.Controls.Add(this.lblHeaderTitle);
            this.flpHeading.Location = new System.Drawing.Point(20, 4);
            this.flpHeading.Margin = new System.Windows.Forms.Padding(0);
            this.flpHeading.Name = "flpHeading";
            this.flpHeading.Size = new System.Drawing.Size(107, 17);
            this.flpHeading.TabIndex = 137;
            // 
            // pbTitleIcon
            // 
            this.pbTitleIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pbTitleIcon.Dock = System.Windows.Forms.DockStyle.Top;
            this.pbTitleIcon.Image = global::SniperServer.Properties.Resources.Popup_virus_found_icon;
            this.pbTitleIcon.Location = new System.Drawing.Point(0, 0);
            this.pbTitleIcon.Margin = new System.Windows.Forms.Padding(0);
            this.pbTitleIcon.Name = "pbTitleIcon";
            this.pbTitleIcon.Size = new System.Drawing.Size(19, 17);
            this.pbTitleIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbTitleIcon.TabIndex = 0;
            this.pbTitleIcon.TabStop = false;
            // 
            // lblHeaderTitle
            // 
            this.lblHeaderTitle.AutoSize = true;
            this.lblHeaderTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblHeaderTitle.Font = new System.Drawing.Font("Arial", 9.5F);
            this.lblHeaderTitle.ForeColor = System.Drawing.Color.White;
            this.lblHeaderTitle.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.lblHeaderTitle.Location = new System.Drawing.Point(29, 0);
            this.lblHeaderTitle.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblHeaderTitle.Name = "lblHeaderTitle";
            this.lblHeaderTitle.Size = new System.Drawing.Size(78, 17);
            this.lblHeaderTitle.TabIndex = 1;
            this.lblHeaderTitle.Text = "Virus Found";
            this.lblHeaderTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblFilePath
            // 
            this.lblFilePath.AutoSize = true;
            this.lblFilePath.Location = new System.Drawing.Point(17, 72);
            this.lblFilePath.Name = "lblFilePath";
            this.lblFilePath.Size = new System.Drawing.Size(54, 14);
            this.lblFilePath.TabIndex = 60;
            this.lblFilePath.Text = "lblFilePath";
            // 
            // lblMalwareName
            // 
            this.lblMalwareName.AutoSize = true;
            this.lblMalwareName.Location = new System.Drawing.Point(17, 48);
            this.lblMalwareName.Name = "lblMalwareName";
            this.lblMalwareName.Size = new System.Drawing.Size(86, 14);
            this.lblMalwareName.TabIndex = 59;
            this.lblMalwareName.Text = "lblMalwareName";
            // 
            // btnAction
            // 
            this.btnAction.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(153)))), ((int)(((byte)(34)))));
            this.btnAction.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAction.DisabledBackColor = System.Drawing.Color.Empty;
            this.btnAction.DisabledColor = System.Drawing.Color.Empty;
            this.btnAction.DisabledFont = null;
            this.btnAction.DisabledIcon = null;
            this.btnAction.DisabledImage = null;
            this.btnAction.DownBackColor = System.Drawing.Color.Empty;
            this.btnAction.DownColor = System.Drawing.Color.Empty;
            this.btnAction.DownFont = null;
            this.btnAction.DownIcon = null;
            this.btnAction.DownImage = null;
            this.btnAction.Font = new System.Drawing.Font("Arial", 8.25F);
            this.btnAction.ForeColor = System.Drawing.Color.White;
            this.btnAction.HoverBackColor = System.Drawing.Color.Empty;
            this.btnAction.HoverColor = System.Drawing.Color.Empty;
            this.btnAction.HoverFont = null;
            this.btnAction.HoverIcon = null;
            this.btnAction.HoverImage = global::SniperServer.Properties.Resources.button_hover;
            this.btnAction.IconLeft = 0;
            this.btnAction.IconTop = 0;
            this.btnAction.Location = new System.Drawing.Point(20, 107);
            this.btnAction.Name = "btnAction";
            this.btnAction.NormalIcon = null;
            this.btnAction.NormalImage = global::SniperServer.Properties.Resources.btn_background;
            this.btnAction.SecondDisabledColor = System.Drawing.Color.Empty;
            this.btnAction.SecondDisabledFont = null;
            this.btnAction.SecondDisabledIcon = null;
            this.btnAction.SecondDownColor = System.Drawing.Color.Empty;
            this.btnAction.SecondDownFont = null;
            this.btnAction.SecondDownIcon = null;
            this.btnAction.SecondHoverColor = System.Drawing.Color.Empty;
            this.btnAction.SecondHoverFont = null;
            this.btnAction.SecondHoverIcon = null;
            this.btnAction.SecondIconLeft = 0;
            this.btnAction.SecondIconTop = 0;
            this.btnAction.SecondNormalColor = System.Drawing.Color.Empty;
            this.btnAction.SecondNormalFont = null;
            this.btnAction.SecondNormalIcon = null;
            this.btnAction.SecondShowText = false;
            this.btnAction.SecondText = "";
            this.btnAction.SecondTextLeft = 0;
            this.btnAction.SecondTextTop = 0;
            this.btnAction.SecondUseIconLeft = false;
            this.btnAction.SecondUseIconTop = false;
            this.btnAction.SecondUseTextLeft = false;
            this.btnAction.SecondUseTextTop = false;
            this.btnAction.SinglePixelImage = true;
            this.btnAction.Size = new System.Drawing.Size(100, 30);
            this.btnAction.TabIndex = 58;
            this.btnAction.Text = "OK";
            this.btnAction.TextLeft = 0;
            this.btnAction.TextTop = 9;
            this.btnAction.UseIconLeft = false;
            this.btnAction.UseIconTop = false;
            this.btnAction.UseTextLeft = false;
            this.btnAction.UseTextTop = false;
            this.btnAction.UseVisualStyleBackColor = false;
            this.btnAction.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblProgramName
            // 
            this.lblProgramName.AutoSize = true;
            this.lblProgramName.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblProgramName.Location = new System.Drawing.Point(32, 11);
            this.lblProgramName.Name = "lblProgramName";
            this.lblProgramName.Size = new System.Drawing.Size(84, 14);
            this.lblProgramName.TabIndex = 24;
            this.lblProgramName.Text = "Product Name";
            // 
            // pbPopupTitle
            // 
            this.pbPopupTitle.Image = ((System.Drawing.Image)(resources.GetObject("pbPopupTitle.Image")));
            this.pbPopupTitle.Location = new System.Drawing.Point(10, 10);
            this.pbPopupTitle.Margin = new System.Windows.Forms.Padding(0);
            this.pbPopupTitle.Name = "pbPopupTitle";
            this.pbPopupTitle.Size = new System.Drawing.Size(16, 16);
            this.pbPopupTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbPopupTitle.TabIndex = 26;
            this.pbPopupTitle.TabStop = false;
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.White;
            this.btnClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClose.DisabledBackColor = System.Drawing.Color.Empty;
            this.btnClose.DisabledColor = System.Drawing.Color.Empty;
            this.btnClose.DisabledFont = null;
            this.btnClose.DisabledIcon = null;
            this.btnClose.DisabledImage = null;
            this.btnClose.DownBackColor = System.Drawing.Color.Empty;
            this.btnClose.DownColor = System.Drawing.Color.Empty;
            this.btnClose.DownFont = null;
            this.btnClose.DownIcon = null;
            this.btnClose.DownImage = null;
            this.btnClose.HoverBackColor = System.Drawing.Color.White;
            this.btnClose.HoverColor = System.Drawing.Color.Empty;
            this.btnClose.HoverFont = null;
            this.btnClose.HoverIcon = null;
            this.btnClose.HoverImage = null;
            this.btnClose.IconLeft = 8;
            this.btnClose.IconTop = 9;
            this.btnClose.Location = new System.Drawing.Point(309, 1);
            this.btnClose.Name = "btnClose";
            this.btnClose.NormalIcon = global::SniperServer.Properties.Resources.CloseButton;
            this.btnClose.NormalImage = null;
            this.btnClose.SecondDisabledColor = System.Drawing.Color.Empty;
            this.btnClose.SecondDisabledFont = null;
            this.btnClose.SecondDisabledIcon = null;
            this.btnClose.SecondDownColor = System.Drawing.Color.Empty;
            this.btnClose.SecondDownFont = null;
            this.btnClose.SecondDownIcon = null;
            this.btnClose.SecondHoverColor = System.Drawing.Color.Empty;
            this.btnClose.SecondHoverFont = null;
            this.btnClose.SecondHoverIcon = null;
            this.btnClose.SecondIconLeft = 20;
            this.btnClose.SecondIconTop = 20;
            this.btnClose.SecondNormalColor = System.Drawing.Color.Empty;
            this.btnClose.SecondNormalFont = null;
            this.btnClose.SecondNormalIcon = null;
            this.btnClose.SecondShowText = false;
            this.btnClose.SecondText = "";
            this.btnClose.SecondTextLeft = 0;
            this.btnClose.SecondTextTop = 0;
            this.btnClose.SecondUseIconLeft = false;
            this.btnClose.SecondUseIconTop = true;
            this.btnClose.SecondUseTextLeft = false;
            this.btnClose.SecondUseTextTop = false;
            this.btnClose.SinglePixelImage = false;
            this.btnClose.Size = new System.Drawing.Size(22, 18);
            this.btnClose.TabIndex = 22;
            this.btnClose.TextLeft = 0;
            this.btnClose.TextTop = 0;
            this.btnClose.UseIconLeft = false;
            this.btnClose.UseIconTop = false;
            this.btnClose.UseTextLeft = false;
            this.btnClose.UseTextTop = false;
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // frmPopup
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.ClientSize = new System.Drawing.Size(333, 185);
            this.Controls.Add(this.pbPopupTitle);
            this.Controls.Add(this.lblProgramName);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.pnlContainer);
            this.Font = new System.Drawing.Font("Arial", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmPopup";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Malware Found";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.frmPopup_Load);
            this.pnlContainer.ResumeLayout(false);
            this.pnlContainer.PerformLayout();
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.flpHeading.ResumeLayout(false);
            this.flpHeading.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbTitleIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbPopupTitle)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Timer tmrClose;
        private System.Windows.Forms.Panel pnlContainer;
        private System.Windows.Forms.Label lblProgramName;
        private CustomControls.cButton btnAction;
        private System.Windows.Forms.Label lblFilePath;
        private System.Windows.Forms.PictureBox pbPopupTitle;
        private CustomControls.cButton btnClose;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.FlowLayoutPanel flpHeading;
        private System.Windows.Forms.PictureBox pbTitleIcon;
        private CustomControls.cButton btnCancel;
        private System.Windows.Forms.Label lblHeaderTitle;
        public System.Windows.Forms.Label lblMalwareName;
    }
}
