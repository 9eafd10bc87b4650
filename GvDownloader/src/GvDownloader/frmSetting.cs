/*
 * When the dialog is built, the constructor copies each setting from ConfigFile into its control.
 * On OK, the dialog checks three numbers, then writes every control back to ConfigFile in one
 * pass. Cancel and Escape close it through CancelButton and DialogResult.Cancel without touching
 * ConfigFile, because only bnOK_Click writes. The storage path can be typed or picked with a
 * folder browser. After the designer builds the controls, their captions are replaced from the
 * string table.
 */
using System;
using System.Windows.Forms;

namespace GvDownloader
{
    /// <summary>
    /// The settings dialog. It shows the settings that the jobs read, and OK saves them through
    /// ConfigFile and returns DialogResult.OK; Cancel saves nothing. Values that ConfigFile or
    /// RecycleManager would throw on are refused with a message, and the dialog stays open.
    /// </summary>
    public class frmSetting : Form
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

#region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.lbStorageRoot = new System.Windows.Forms.Label();
            this.txtStorageRoot = new System.Windows.Forms.TextBox();
            this.bnBrowse = new System.Windows.Forms.Button();
            this.chkKeepDays = new System.Windows.Forms.CheckBox();
            this.numKeepDays = new System.Windows.Forms.NumericUpDown();
            this.chkRecycleSize = new System.Windows.Forms.CheckBox();
            this.numRecycleSize = new System.Windows.Forms.NumericUpDown();
            this.chkAutoSync = new System.Windows.Forms.CheckBox();
            this.numAutoSyncPeriod = new System.Windows.Forms.NumericUpDown();
            this.chkSyncAtTime = new System.Windows.Forms.CheckBox();
            this.dtpSyncAtTime = new System.Windows.Forms.DateTimePicker();
            this.lbMaxDownloadSpeed = new System.Windows.Forms.Label();
            this.numMaxDownloadSpeed = new System.Windows.Forms.NumericUpDown();
            this.chkDownloadAudio = new System.Windows.Forms.CheckBox();
            this.chkStartOnLogin = new System.Windows.Forms.CheckBox();
            this.bnOK = new System.Windows.Forms.Button();
            this.bnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numKeepDays)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRecycleSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAutoSyncPeriod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxDownloadSpeed)).BeginInit();
            this.SuspendLayout();
            // 
            // lbStorageRoot
            // 
            this.lbStorageRoot.Location = new System.Drawing.Point(12, 12);
            this.lbStorageRoot.Name = "lbStorageRoot";
            this.lbStorageRoot.Size = new System.Drawing.Size(300, 14);
            this.lbStorageRoot.TabIndex = 0;
            this.lbStorageRoot.Text = "Storage Path";
            // 
            // txtStorageRoot
            // 
            this.txtStorageRoot.Location = new System.Drawing.Point(12, 30);
            this.txtStorageRoot.Name = "txtStorageRoot";
            this.txtStorageRoot.Size = new System.Drawing.Size(300, 21);
            this.txtStorageRoot.TabIndex = 1;
            // 
            // bnBrowse
            // 
            this.bnBrowse.Location = new System.Drawing.Point(318, 29);
            this.bnBrowse.Name = "bnBrowse";
            this.bnBrowse.Size = new System.Drawing.Size(30, 23);
            this.bnBrowse.TabIndex = 2;
            this.bnBrowse.Text = "...";
            this.bnBrowse.Click += new System.EventHandler(this.bnBrowse_Click);
            this.bnBrowse.UseVisualStyleBackColor = true;
            // 
            // chkKeepDays
            // 
            this.chkKeepDays.Location = new System.Drawing.Point(12, 62);
            this.chkKeepDays.Name = "chkKeepDays";
            this.chkKeepDays.Size = new System.Drawing.Size(230, 20);
            this.chkKeepDays.TabIndex = 3;
            this.chkKeepDays.Text = "Keep Days";
            this.chkKeepDays.UseVisualStyleBackColor = true;
            // 
            // numKeepDays
            // 
            this.numKeepDays.Location = new System.Drawing.Point(248, 62);
            this.numKeepDays.Maximum = new decimal(new int[] {
            -1,
            0,
            0,
            0});
            this.numKeepDays.Name = "numKeepDays";
            this.numKeepDays.Size = new System.Drawing.Size(100, 21);
            this.numKeepDays.TabIndex = 4;
            // 
            // chkRecycleSize
            // 
            this.chkRecycleSize.Location = new System.Drawing.Point(12, 90);
            this.chkRecycleSize.Name = "chkRecycleSize";
            this.chkRecycleSize.Size = new System.Drawing.Size(230, 20);
            this.chkRecycleSize.TabIndex = 5;
            this.chkRecycleSize.Text = "Recycle Size (MB)";
            this.chkRecycleSize.UseVisualStyleBackColor = true;
            // 
            // numRecycleSize
            // 
            this.numRecycleSize.Location = new System.Drawing.Point(248, 90);
            this.numRecycleSize.Maximum = new decimal(new int[] {
            -1,
            0,
            0,
            0});
            this.numRecycleSize.Name = "numRecycleSize";
            this.numRecycleSize.Size = new System.Drawing.Size(100, 21);
            this.numRecycleSize.TabIndex = 6;
            // 
            // chkAutoSync
            // 
            this.chkAutoSync.Location = new System.Drawing.Point(12, 118);
            this.chkAutoSync.Name = "chkAutoSync";
            this.chkAutoSync.Size = new System.Drawing.Size(230, 20);
            this.chkAutoSync.TabIndex = 7;
            this.chkAutoSync.Text = "Auto Sync Period (min)";
            this.chkAutoSync.UseVisualStyleBackColor = true;
            // 
            // numAutoSyncPeriod
            // 
            this.numAutoSyncPeriod.Location = new System.Drawing.Point(248, 118);
            this.numAutoSyncPeriod.Maximum = new decimal(new int[] {
            -1,
            0,
            0,
            0});
            this.numAutoSyncPeriod.Name = "numAutoSyncPeriod";
            this.numAutoSyncPeriod.Size = new System.Drawing.Size(100, 21);
            this.numAutoSyncPeriod.TabIndex = 8;
            // 
            // chkSyncAtTime
            // 
            this.chkSyncAtTime.Location = new System.Drawing.Point(12, 146);
            this.chkSyncAtTime.Name = "chkSyncAtTime";
            this.chkSyncAtTime.Size = new System.Drawing.Size(230, 20);
            this.chkSyncAtTime.TabIndex = 9;
            this.chkSyncAtTime.Text = "Sync at Time";
            this.chkSyncAtTime.UseVisualStyleBackColor = true;
            // 
            // dtpSyncAtTime
            // 
            this.dtpSyncAtTime.Location = new System.Drawing.Point(248, 146);
            this.dtpSyncAtTime.CustomFormat = "HH:mm";
            this.dtpSyncAtTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpSyncAtTime.Name = "dtpSyncAtTime";
            this.dtpSyncAtTime.ShowUpDown = true;
            this.dtpSyncAtTime.Size = new System.Drawing.Size(100, 21);
            this.dtpSyncAtTime.TabIndex = 10;
            // 
            // lbMaxDownloadSpeed
            // 
            this.lbMaxDownloadSpeed.Location = new System.Drawing.Point(12, 177);
            this.lbMaxDownloadSpeed.Name = "lbMaxDownloadSpeed";
            this.lbMaxDownloadSpeed.Size = new System.Drawing.Size(230, 14);
            this.lbMaxDownloadSpeed.TabIndex = 11;
            this.lbMaxDownloadSpeed.Text = "Max Download Speed (KB/s)";
            // 
            // numMaxDownloadSpeed
            // 
            this.numMaxDownloadSpeed.Location = new System.Drawing.Point(248, 174);
            this.numMaxDownloadSpeed.Maximum = new decimal(new int[] {
            -1,
            0,
            0,
            0});
            this.numMaxDownloadSpeed.Name = "numMaxDownloadSpeed";
            this.numMaxDownloadSpeed.Size = new System.Drawing.Size(100, 21);
            this.numMaxDownloadSpeed.TabIndex = 12;
            // 
            // chkDownloadAudio
            // 
            this.chkDownloadAudio.Location = new System.Drawing.Point(12, 202);
            this.chkDownloadAudio.Name = "chkDownloadAudio";
            this.chkDownloadAudio.Size = new System.Drawing.Size(300, 20);
            this.chkDownloadAudio.TabIndex = 13;
            this.chkDownloadAudio.Text = "Download Audio";
            this.chkDownloadAudio.UseVisualStyleBackColor = true;
            // 
            // chkStartOnLogin
            // 
            this.chkStartOnLogin.Location = new System.Drawing.Point(12, 226);
            this.chkStartOnLogin.Name = "chkStartOnLogin";
            this.chkStartOnLogin.Size = new System.Drawing.Size(300, 20);
            this.chkStartOnLogin.TabIndex = 14;
            this.chkStartOnLogin.Text = "Start on Login";
            this.chkStartOnLogin.UseVisualStyleBackColor = true;
            // 
            // bnOK
            // 
            this.bnOK.Location = new System.Drawing.Point(192, 260);
            this.bnOK.Name = "bnOK";
            this.bnOK.Size = new System.Drawing.Size(75, 23);
            this.bnOK.TabIndex = 15;
            this.bnOK.Text = "OK";
            this.bnOK.Click += new System.EventHandler(this.bnOK_Click);
            this.bnOK.UseVisualStyleBackColor = true;
            // 
            // bnCancel
            // 
            this.bnCancel.Location = new System.Drawing.Point(273, 260);
            this.bnCancel.Name = "bnCancel";
            this.bnCancel.Size = new System.Drawing.Size(75, 23);
            this.bnCancel.TabIndex = 16;
            this.bnCancel.Text = "Cancel";
            this.bnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bnCancel.UseVisualStyleBackColor = true;
            // 
            // frmSetting
            // 
            this.AcceptButton = this.bnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bnCancel;
            this.ClientSize = new System.Drawing.Size(360, 295);
            this.Controls.Add(this.lbStorageRoot);
            this.Controls.Add(this.txtStorageRoot);
            this.Controls.Add(this.bnBrowse);
            this.Controls.Add(this.chkKeepDays);
            this.Controls.Add(this.numKeepDays);
            this.Controls.Add(this.chkRecycleSize);
            this.Controls.Add(this.numRecycleSize);
            this.Controls.Add(this.chkAutoSync);
            this.Controls.Add(this.numAutoSyncPeriod);
            this.Controls.Add(this.chkSyncAtTime);
            this.Controls.Add(this.dtpSyncAtTime);
            this.Controls.Add(this.lbMaxDownloadSpeed);
            this.Controls.Add(this.numMaxDownloadSpeed);
            this.Controls.Add(this.chkDownloadAudio);
            this.Controls.Add(this.chkStartOnLogin);
            this.Controls.Add(this.bnOK);
            this.Controls.Add(this.bnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSetting";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Setting";
            ((System.ComponentModel.ISupportInitialize)(this.numKeepDays)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRecycleSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAutoSyncPeriod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxDownloadSpeed)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
#endregion

        private System.Windows.Forms.Label lbStorageRoot;
        private System.Windows.Forms.TextBox txtStorageRoot;
        private System.Windows.Forms.Button bnBrowse;
        private System.Windows.Forms.CheckBox chkKeepDays;
        private System.Windows.Forms.NumericUpDown numKeepDays;
        private System.Windows.Forms.CheckBox chkRecycleSize;
        private System.Windows.Forms.NumericUpDown numRecycleSize;
        private System.Windows.Forms.CheckBox chkAutoSync;
        private System.Windows.Forms.NumericUpDown numAutoSyncPeriod;
        private System.Windows.Forms.CheckBox chkSyncAtTime;
        private System.Windows.Forms.DateTimePicker dtpSyncAtTime;
        private System.Windows.Forms.Label lbMaxDownloadSpeed;
        private System.Windows.Forms.NumericUpDown numMaxDownloadSpeed;
        private System.Windows.Forms.CheckBox chkDownloadAudio;
        private System.Windows.Forms.CheckBox chkStartOnLogin;
        private System.Windows.Forms.Button bnOK;
        private System.Windows.Forms.Button bnCancel;

        public frmSetting()
        {
            InitializeComponent();
            // This must follow InitializeComponent so the controls exist, and it overwrites the
            // designer's English captions.
            MultiLanguageUpdate();

            txtStorageRoot.Text = ConfigFile.StorageRootPath;
            chkKeepDays.Checked = ConfigFile.KeepDaysEnable;
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside
            // Minimum..Maximum. Here Minimum is the default 0, and Maximum is built from the
            // decimal bits {-1,0,0,0}, which give 4294967295.
            numKeepDays.Value = ConfigFile.KeepDays;
            chkRecycleSize.Checked = ConfigFile.RecycleSizeEnable;
            numRecycleSize.Value = ConfigFile.RecycleSizeMB;
            chkAutoSync.Checked = ConfigFile.AutoSyncEnable;
            numAutoSyncPeriod.Value = ConfigFile.AutoSyncPeriodMin;
            chkSyncAtTime.Checked = ConfigFile.EnableSyncAtTime;
            // The picker shows and edits only HH:mm. The date part of the stored value stays in
            // Value and goes back unchanged on OK.
            dtpSyncAtTime.Value = ConfigFile.SyncAtTimeValue;
            numMaxDownloadSpeed.Value = ConfigFile.MaxDownloadSpeedKB;
            chkDownloadAudio.Checked = ConfigFile.DownloadAudio;
            chkStartOnLogin.Checked = ConfigFile.EnableStartOnLogin;
        }

        private void bnBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            // The browser opens at the typed path. If the user cancels, the text box keeps its
            // text.
            dlg.SelectedPath = txtStorageRoot.Text;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                txtStorageRoot.Text = dlg.SelectedPath;
            }
        }

        /// <summary>
        /// The checks run in order, and only the first failure is shown. They apply even when the
        /// matching box is unchecked, so a recycle size of 1023 MB is refused with recycling off,
        /// while 1024 passes.
        /// </summary>
        private void bnOK_Click(object sender, EventArgs e)
        {
            // ConfigFile refuses 0 days and 0 minutes, RecycleManager a recycle size under 1 GB.
            string error = null;
            if (numKeepDays.Value == 0) error = "IDS_ERR_KEEP_DAYS_ZERO";
            else if (numAutoSyncPeriod.Value == 0) error = "IDS_ERR_AUTO_SYNC_PERIOD_ZERO";
            else if (numRecycleSize.Value < 1024) error = "IDS_ERR_RECYCLE_SIZE_TOO_SMALL";
            if (error != null)
            {
                MessageBox.Show(this, Program.g_pLang.GetStringFromXML(error), Program.g_pLang.GetStringFromXML("IDS_ERROR"), MessageBoxButtons.OK);
                // Returning without setting DialogResult keeps the dialog open, since bnOK has no
                // DialogResult of its own, and nothing has been written to ConfigFile yet.
                return;
            }

            ConfigFile.StorageRootPath = txtStorageRoot.Text;
            ConfigFile.KeepDaysEnable = chkKeepDays.Checked;
            // This cast cannot overflow, because Value never exceeds Maximum, 4294967295. The
            // conversion from decimal drops any fraction.
            ConfigFile.KeepDays = (UInt32)numKeepDays.Value;
            ConfigFile.RecycleSizeEnable = chkRecycleSize.Checked;
            ConfigFile.RecycleSizeMB = (UInt32)numRecycleSize.Value;
            ConfigFile.AutoSyncEnable = chkAutoSync.Checked;
            ConfigFile.AutoSyncPeriodMin = (UInt32)numAutoSyncPeriod.Value;
            ConfigFile.EnableSyncAtTime = chkSyncAtTime.Checked;
            ConfigFile.SyncAtTimeValue = dtpSyncAtTime.Value;
            ConfigFile.MaxDownloadSpeedKB = (UInt32)numMaxDownloadSpeed.Value;
            ConfigFile.DownloadAudio = chkDownloadAudio.Checked;
            // Written only when changed, since writing the Run key needs admin rights.
            if (chkStartOnLogin.Checked != ConfigFile.EnableStartOnLogin) ConfigFile.EnableStartOnLogin = chkStartOnLogin.Checked;

            // Assigning DialogResult on a modal form closes it, and ShowDialog returns OK to the
            // caller.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Only controls named here are translated, so bnBrowse keeps its designer text, and an id
        /// that the table lacks shows as the id.
        /// </summary>
        private void MultiLanguageUpdate()
        {
            LANG_CONTROL_MAP.MultiLang(this, "IDS_SETTING", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(lbStorageRoot, "IDS_STORAGE_PATH", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(chkKeepDays, "IDS_KEEP_DAYS", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(chkRecycleSize, "IDS_RECYCLE_SIZE_MB", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(chkAutoSync, "IDS_AUTO_SYNC_PERIOD_MIN", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(chkSyncAtTime, "IDS_SYNC_AT_TIME", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(lbMaxDownloadSpeed, "IDS_MAX_DOWNLOAD_SPEED_KB", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(chkDownloadAudio, "IDS_DOWNLOAD_AUDIO", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(chkStartOnLogin, "IDS_START_ON_LOGIN", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(bnOK, "IDS_OK", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(bnCancel, "IDS_CANCEL", Program.g_pLang);
        }
    }
}
