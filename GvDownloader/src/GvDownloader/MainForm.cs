/*
 * Shows the cameras reported by NVRUtil in a list, runs one GvDevice per camera, and keeps a log
 * of sync and recycle events. Each device lives only in the Tag of its lvDevices row, and every
 * loop here skips rows whose Tag is null. The constructor reads settings, Load creates NVRUtil,
 * and Shown fills the list and then starts the status timer, the recycle manager, the daily sync
 * timer and the camera-list monitor, in that order. Callbacks from device errors, recycle checks,
 * list changes and the daily timer are moved onto the UI thread with BeginInvoke before they touch
 * controls. FormClosing stops these sources and then disposes each device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NativeWrapper;

namespace GvDownloader
{
    public class MainForm : Form
    {
        /// <summary>
        /// This is a relative path, so it resolves against the process's current directory. Shown
        /// checks whether the same path exists to decide whether to open the settings dialog on
        /// first run.
        /// </summary>
        protected static string CONFIG_FILENAME = @".\GvSDCardSync.ini";

        /// <summary>
        /// Created in Load, used by Shown and UpdateCameraList, and disposed in FormClosing.
        /// </summary>
        private NVRUtil m_nvrUtil;
        /// <summary>
        /// Holds the camera list that Shown reads first. UpdateCameraList appends cameras it finds
        /// later, so this list must be assigned before the monitor starts.
        /// </summary>
        private List<CNVRCameraInfo> m_camList;

        private RecycleManager m_recycleManager;
        /// <summary>
        /// Created in Load and signalled in FormClosing.
        /// </summary>
        private ManualResetEvent m_exitEvent;

        /// <summary>
        /// The status refresh interval in seconds. Shown multiplies it by 1000 to set
        /// tmStatus.Interval.
        /// </summary>
        private int m_status_update_period_in_sec;
        /// <summary>
        /// The most rows the log view keeps. The constructor raises it to at least 1.
        /// </summary>
        private int m_max_log_in_view;

        private long m_extra_recycle_size;
        /// <summary>
        /// How often the recycle manager checks, in seconds. It is raised to at least 1 before it
        /// is passed to RecycleManager.
        /// </summary>
        private int m_recycle_period_sec;
        /// <summary>
        /// The daily sync timer, which runs on a thread-pool thread. SetTimerAutoSyncAtTime
        /// disposes and rebuilds it, and FormClosing disposes it.
        /// </summary>
        private System.Threading.Timer m_timerAutoSyncAtTime;

        /// <summary>
        /// Non-null only while the low-disk dialog is open. ShowLowDiskDialog uses it to avoid
        /// opening a second dialog and to close the open one once space recovers.
        /// </summary>
        private DlgModalMessageBox m_frmLowDiskSpace;

        /// <summary>
        /// 필요한 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns tmStatus, toolTipLog, mnuNotify and notifyIcon1, so disposing it
            // releases them. The GvDevice objects are disposed in FormClosing instead.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        
#region Windows Form 디자이너에서 생성한 코드
        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.bnPlayVideo = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.bnSetting = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.bnSyncAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lbFreeSpace = new System.Windows.Forms.ToolStripStatusLabel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.lvLog = new System.Windows.Forms.ListView();
            this.colLogTime = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colLogIP = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colLogMessage = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.tmStatus = new System.Windows.Forms.Timer(this.components);
            this.toolTipLog = new System.Windows.Forms.ToolTip(this.components);
            this.mnuNotify = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.syncAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.lvDevices = new GvDownloader.DoubleBufferListView();
            this.colDeviceIP = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colUnSyncSize = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colUnSyncFiles = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colDownloadSpeed = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colDeviceStatus = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colLastSyncFileTime = new System.Windows.Forms.ColumnHeader();
            this.colNVRSource = new System.Windows.Forms.ColumnHeader();
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.mnuNotify.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(48, 48);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.bnPlayVideo,
            this.toolStripSeparator3,
            this.bnSetting,
            this.toolStripSeparator2,
            this.bnSyncAll,
            this.toolStripSeparator4});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(723, 64);
            this.toolStrip1.TabIndex = 3;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 64);
            // 
            // bnPlayVideo
            // 
            this.bnPlayVideo.Image = ((System.Drawing.Image)(resources.GetObject("bnPlayVideo.Image")));
            this.bnPlayVideo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnPlayVideo.Name = "bnPlayVideo";
            this.bnPlayVideo.Size = new System.Drawing.Size(60, 61);
            this.bnPlayVideo.Text = "Play Video";
            this.bnPlayVideo.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.bnPlayVideo.Click += new System.EventHandler(this.bnPlayVideo_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 64);
            // 
            // bnSetting
            // 
            this.bnSetting.Image = ((System.Drawing.Image)(resources.GetObject("bnSetting.Image")));
            this.bnSetting.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnSetting.Name = "bnSetting";
            this.bnSetting.Size = new System.Drawing.Size(52, 61);
            this.bnSetting.Text = "Setting";
            this.bnSetting.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.bnSetting.Click += new System.EventHandler(this.bnSetting_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 64);
            // 
            // bnSyncAll
            // 
            this.bnSyncAll.Image = ((System.Drawing.Image)(resources.GetObject("bnSyncAll.Image")));
            this.bnSyncAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnSyncAll.Name = "bnSyncAll";
            this.bnSyncAll.Size = new System.Drawing.Size(52, 61);
            this.bnSyncAll.Text = "Sync All";
            this.bnSyncAll.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.bnSyncAll.Click += new System.EventHandler(this.bnSyncAll_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 64);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lbFreeSpace});
            this.statusStrip1.Location = new System.Drawing.Point(0, 431);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(723, 22);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lbFreeSpace
            // 
            this.lbFreeSpace.Name = "lbFreeSpace";
            this.lbFreeSpace.Size = new System.Drawing.Size(58, 17);
            this.lbFreeSpace.Text = "Free Space:";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 64);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.RightToLeftLayout = true;
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(723, 367);
            this.tabControl1.TabIndex = 5;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.lvDevices);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(715, 341);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "IP Devices";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.lvLog);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(715, 341);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Log";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // lvLog
            // 
            this.lvLog.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colLogTime,
            this.colLogIP,
            this.colLogMessage});
            this.lvLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvLog.FullRowSelect = true;
            this.lvLog.HideSelection = false;
            this.lvLog.Location = new System.Drawing.Point(3, 3);
            this.lvLog.Name = "lvLog";
            this.lvLog.RightToLeftLayout = true;
            this.lvLog.ShowItemToolTips = true;
            this.lvLog.Size = new System.Drawing.Size(709, 335);
            this.lvLog.TabIndex = 0;
            this.lvLog.UseCompatibleStateImageBehavior = false;
            this.lvLog.View = System.Windows.Forms.View.Details;
            // 
            // colLogTime
            // 
            this.colLogTime.Text = "Time";
            this.colLogTime.Width = 104;
            // 
            // colLogIP
            // 
            this.colLogIP.Text = "IP Address";
            this.colLogIP.Width = 102;
            // 
            // colLogMessage
            // 
            this.colLogMessage.Text = "Message";
            this.colLogMessage.Width = 291;
            // 
            // tmStatus
            // 
            this.tmStatus.Interval = 1000;
            this.tmStatus.Tick += new System.EventHandler(this.tmStatus_Tick);
            // 
            // mnuNotify
            // 
            this.mnuNotify.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.syncAllToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.mnuNotify.Name = "contextMenuStrip1";
            this.mnuNotify.Size = new System.Drawing.Size(111, 48);
            // 
            // syncAllToolStripMenuItem
            // 
            this.syncAllToolStripMenuItem.Name = "syncAllToolStripMenuItem";
            this.syncAllToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
            this.syncAllToolStripMenuItem.Text = "Sync All";
            this.syncAllToolStripMenuItem.Click += new System.EventHandler(this.syncAllToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.mnuNotify;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.DoubleClick += new System.EventHandler(this.notifyIcon1_DoubleClick);
            // 
            // lvDevices
            // 
            this.lvDevices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colDeviceIP,
            this.colUnSyncSize,
            this.colUnSyncFiles,
            this.colDownloadSpeed,
            this.colDeviceStatus,
            this.colLastSyncFileTime,
            this.colNVRSource});
            this.lvDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvDevices.FullRowSelect = true;
            this.lvDevices.HideSelection = false;
            this.lvDevices.Location = new System.Drawing.Point(3, 3);
            this.lvDevices.Name = "lvDevices";
            this.lvDevices.RightToLeftLayout = true;
            this.lvDevices.Size = new System.Drawing.Size(709, 335);
            this.lvDevices.TabIndex = 0;
            this.lvDevices.UseCompatibleStateImageBehavior = false;
            this.lvDevices.View = System.Windows.Forms.View.Details;
            this.lvDevices.SelectedIndexChanged += new System.EventHandler(this.lvDevices_SelectedIndexChanged);
            // 
            // colDeviceIP
            // 
            this.colDeviceIP.DisplayIndex = 1;
            this.colDeviceIP.Text = "IP Address";
            this.colDeviceIP.Width = 87;
            // 
            // colUnSyncSize
            // 
            this.colUnSyncSize.DisplayIndex = 2;
            this.colUnSyncSize.Text = "UnSync Size";
            this.colUnSyncSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colUnSyncSize.Width = 96;
            // 
            // colUnSyncFiles
            // 
            this.colUnSyncFiles.DisplayIndex = 3;
            this.colUnSyncFiles.Text = "UnSync Files";
            this.colUnSyncFiles.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colUnSyncFiles.Width = 85;
            // 
            // colDownloadSpeed
            // 
            this.colDownloadSpeed.DisplayIndex = 4;
            this.colDownloadSpeed.Text = "Download Speed";
            this.colDownloadSpeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colDownloadSpeed.Width = 96;
            // 
            // colDeviceStatus
            // 
            this.colDeviceStatus.DisplayIndex = 5;
            this.colDeviceStatus.Text = "Status";
            this.colDeviceStatus.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colDeviceStatus.Width = 83;
            // 
            // colLastSyncFileTime
            // 
            this.colLastSyncFileTime.DisplayIndex = 6;
            this.colLastSyncFileTime.Text = "Last Sync Time";
            this.colLastSyncFileTime.Width = 130;
            // 
            // colNVRSource
            // 
            this.colNVRSource.DisplayIndex = 0;
            this.colNVRSource.Text = "NVR Source";
            this.colNVRSource.Width = 119;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(723, 453);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.RightToLeftLayout = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GvDownloader";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.SizeChanged += new System.EventHandler(this.MainForm_SizeChanged);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.mnuNotify.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
#endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton bnPlayVideo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton bnSetting;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        /// <summary>
        /// Each row's subitem index follows the Columns order: 0 address, 1 unsynced size, 2
        /// unsynced count, 3 speed, 4 status, 5 last sync time, 6 NVR source. DisplayIndex only
        /// moves NVR Source to the front on screen; the indexes stay the same.
        /// </summary>
        private DoubleBufferListView lvDevices;
        private System.Windows.Forms.ColumnHeader colDeviceIP;
        private System.Windows.Forms.ColumnHeader colUnSyncSize;
        private System.Windows.Forms.ColumnHeader colUnSyncFiles;
        private System.Windows.Forms.ColumnHeader colDownloadSpeed;
        private System.Windows.Forms.ColumnHeader colDeviceStatus;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.ListView lvLog;
        private System.Windows.Forms.ColumnHeader colLogTime;
        private System.Windows.Forms.ColumnHeader colLogIP;
        private System.Windows.Forms.ColumnHeader colLogMessage;
        /// <summary>
        /// This timer stays off until Shown sets its interval and enables it, and FormClosing turns
        /// it off first.
        /// </summary>
        private System.Windows.Forms.Timer tmStatus;
        private System.Windows.Forms.ToolStripButton bnSyncAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolTip toolTipLog;
        private System.Windows.Forms.ContextMenuStrip mnuNotify;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ToolStripMenuItem syncAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ColumnHeader colLastSyncFileTime;
        private System.Windows.Forms.ToolStripStatusLabel lbFreeSpace;
        private System.Windows.Forms.ColumnHeader colNVRSource;

        public MainForm()
        {
            InitializeComponent();
            // Must run before the ConfigFile reads below, because they read from this file.
            ConfigFile.SetConfigFile(CONFIG_FILENAME);

            m_nvrUtil = null;
            m_camList = null;
            m_exitEvent = null;
            m_status_update_period_in_sec = 1;
            m_max_log_in_view = ConfigFile.MaxLogInView;
            // Converts megabytes to bytes; for example, 100 MB becomes 104,857,600.
            m_extra_recycle_size = ConfigFile.RecycleExtraSizeMB * 1024 * 1024;
            m_recycle_period_sec = ConfigFile.RecycleCheckPeriodSec;

            // The clamp keeps the log trim in UpdateLogView and the uint cast on the recycle
            // period working with a positive value.
            if (m_max_log_in_view <= 0) m_max_log_in_view = 1;
            if (m_recycle_period_sec <= 0) m_recycle_period_sec = 1;

            m_frmLowDiskSpace = null;

            m_recycleManager = new RecycleManager();
            m_recycleManager.RecyclePeriodSecond = (uint)m_recycle_period_sec;
        }

        /// <summary>
        /// Creates the device for one camera and adds its row. The row starts with raw numbers from
        /// GetStatus; tmStatus_Tick later replaces them with formatted text. The method returns the
        /// device so the caller can start auto sync on it.
        /// </summary>
        private GvDevice InsertGvDevice( CNVRCameraInfo cam )
        {
            GvDevice device = new GvDevice(cam.ip, cam.port, (ushort)cam.nvr_channel_zero_based, cam.nIndex);
            GvDeviceStatus st = device.GetStatus();

            ListViewItem lvItem = new ListViewItem();
            lvItem.Text = string.Format("{0}:{1}", cam.ip, cam.port);
            lvItem.SubItems.Add(st.unsync_file_size.ToString());
            lvItem.SubItems.Add(st.unsync_file_count.ToString());
            lvItem.SubItems.Add(st.dl_speed.ToString());
            lvItem.SubItems.Add("");
            lvItem.SubItems.Add("");
            // The channel is zero-based, so channel 3 is shown as "GvNVR/DVR(Cam04)" and channel 0
            // as "Cam01".
            lvItem.SubItems.Add(string.Format("GvNVR/DVR(Cam{0:00})", cam.nvr_channel_zero_based+1));
            lvItem.Tag = device;
            lvDevices.Items.Add(lvItem);
            // The error handler is attached only after the row exists, so errors are logged
            // against a device that is already listed.
            device.OnGvError += new GvErrorHandler(device_OnGvError);
            return device;
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Applies the culture in CultureInfo.CurrentUICulture to the UI thread before
            // MultiLanguageUpdate sets the control text.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentUICulture;

            // Both objects must exist before Shown runs, because Shown reads the camera list from
            // m_nvrUtil.
            m_exitEvent = new ManualResetEvent(false);
            m_nvrUtil = new NVRUtil();

            MultiLanguageUpdate();
        }

        private delegate void dlgUpdateLogView(DateTime time, string ip, string msg, string tip);
        /// <summary>
        /// Adds one log row on the UI thread, moving itself there with BeginInvoke when needed. The
        /// newest entry goes at the top. Each call inserts one row and removes at most one, so the
        /// view never holds more than m_max_log_in_view rows; for example, with a cap of 500, the
        /// 501st row pushes out the oldest.
        /// </summary>
        private void UpdateLogView(DateTime time, string ip, string msg, string tip)
        {
            if (lvLog.InvokeRequired)
            {
                lvLog.BeginInvoke(new dlgUpdateLogView(UpdateLogView), time, ip, msg, tip);
            }
            else
            {
                ListViewItem insertedItem = new ListViewItem(time.ToString());
                insertedItem.SubItems.Add(ip);
                insertedItem.SubItems.Add(msg); 
                lvLog.Items.Insert(0, insertedItem);
                // A tooltip is set only when there is text, so entries with an empty or null tip
                // show none.
                if( tip != null && tip != "" ) insertedItem.ToolTipText = tip;
                if (lvLog.Items.Count > m_max_log_in_view) lvLog.Items.RemoveAt(lvLog.Items.Count - 1);
            }
        }

        /// <summary>
        /// Turns a device error code into localized log text. Success is ignored. A code not listed
        /// keeps the device's own message as both the text and the tooltip.
        /// </summary>
        private void device_OnGvError(SYNC_ERROR err, string msg, GvDevice sender)
        {
            string report_msg = msg;

            switch (err)
            {
                case SYNC_ERROR.SYNC_ERROR_SUCCESS:
                    return;
                case SYNC_ERROR.SYNC_ERROR_UNSUPPORT:
                    report_msg = Program.g_pLang.GetStringFromXML("IDS_ERR_UNSUPPORT_SYNC");
                    break;
                case SYNC_ERROR.SYNC_ERROR_NETWORK:
                    report_msg = Program.g_pLang.GetStringFromXML("IDS_ERR_NETWORK");
                    break;
                case SYNC_ERROR.SYNC_ERROR_DISK_FULL:
                    report_msg = Program.g_pLang.GetStringFromXML("IDS_ERR_DISK_FULL");
                    break;
                case SYNC_ERROR.SYNC_ERROR_DISK:
                    report_msg = Program.g_pLang.GetStringFromXML("IDS_ERR_DISK");
                    break;
                case SYNC_ERROR.SYNC_ERROR_REMOTE_FILE_NOT_EXIST:
                    // For a missing remote file, the file detail is placed inside the text, and
                    // the tooltip is cleared so it is not shown twice.
                    report_msg = string.Format("{0}({1})", Program.g_pLang.GetStringFromXML("IDS_REMOTE_FILE_NOT_EXIST"), msg);
                    msg = "";
                    break;
            }

            // Device errors can arrive off the UI thread, so the log write is posted to lvLog's
            // thread.
            if (lvLog.InvokeRequired)
            {
                lvLog.BeginInvoke(new dlgUpdateLogView(UpdateLogView)
                                , DateTime.Now, sender.IP, report_msg, msg);
            }
            else
            {
                UpdateLogView(DateTime.Now, sender.IP, report_msg, msg);
            }            
        }

        /// <summary>
        /// Shutdown order matters. The daily timer goes first so it cannot post a new sync, then
        /// the status timer stops, then the exit event is signalled, then recycling and the camera
        /// list monitor stop, and only then are the devices disposed.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_timerAutoSyncAtTime != null)
            {
                m_timerAutoSyncAtTime.Dispose();
                m_timerAutoSyncAtTime = null;
            }

            tmStatus.Enabled = false;
            // The tray icon goes while the window still exists; on Mono a tray icon left for the
            // finalizer hangs the exit.
            notifyIcon1.Visible = false;

            if( m_exitEvent != null )
                m_exitEvent.Set();

            m_recycleManager.Stop();

            // The camera list monitor stops before the devices go, so it posts no list change to
            // a closed form.
            if (m_nvrUtil != null)
                m_nvrUtil.Dispose();

            // Clearing each Tag after disposing the device makes every loop that skips null Tags
            // ignore these rows from then on.
            foreach (ListViewItem item in lvDevices.Items)
            {
                if (item.Tag != null)
                {
                    GvDevice device = (GvDevice)item.Tag;
                    device.Dispose();
                    item.Tag = null;
                    device = null;
                }
            }
        }

        /// <summary>
        /// Picks the largest unit the value reaches and prints three decimals in the current
        /// culture. For example, 1,572,864 becomes "1.500 MB", and 512 becomes "512 bytes". The
        /// division is done in float, so very large sizes keep only about seven significant digits.
        /// </summary>
        private string GetFormatedBytesString(UInt64 size)
        {
            string strSize = "";

            if( size >= (1024*1024*1024) )
            {
                float conv_size = size;
                conv_size /= 1073741824;
                strSize = string.Format("{0:.000} GB", conv_size);
            }
            else if( size >= (1024*1024) )
            {
                float conv_size = size;
                conv_size /= 1048576;
                strSize = string.Format("{0:.000} MB", conv_size);
            }
            else if( size >= 1024 )
            {
                float conv_size = size;
                conv_size /= 1024;
                strSize = string.Format("{0:.000} KB", conv_size);
            }
            else
            {
                strSize = size.ToString() + " bytes";
            }

            return strSize;
        }

        private delegate void dlgUpdateCameraList();
        /// <summary>
        /// Merges a fresh camera list into the view on the UI thread. Cameras are matched by IP and
        /// port. A camera that is already listed keeps its device, with nIndex and the source label
        /// refreshed. An unmatched camera gets a new row, and auto sync starts on it if enabled. A
        /// listed device that no longer appears is paused, has auto sync stopped, is disposed, and
        /// its row is removed.
        /// </summary>
        private void UpdateCameraList()
        {
            bool bInvoke = this.InvokeRequired;
            if (bInvoke)
            {
                this.BeginInvoke(new dlgUpdateCameraList(UpdateCameraList));
            }
            else
            {
                List<CNVRCameraInfo> camlist = m_nvrUtil.GetNVRCameraList();

                foreach (CNVRCameraInfo cam in camlist)
                {
                    // 이전 카메라 리스트에 이미 포함되어 있는지 검사
                    // nIndex 가 변경된 경우가 있으므로 갱신해줌.
                    bool new_insert = true;
                    // New rows are added to lvDevices during the outer loop. So if the fresh list
                    // names the same IP and port twice, the second entry matches the row just
                    // added and is not inserted again.
                    foreach (ListViewItem item in lvDevices.Items)
                    {
                        if (item.Tag == null) continue;

                        GvDevice device = (GvDevice)item.Tag;
                        if (device.IP == cam.ip && device.Port == cam.port)
                        {
                            new_insert = false;
                            device.nIndex = cam.nIndex;
                            // Subitem 6 is the NVR Source column; the channel may change while IP
                            // and port stay the same.
                            item.SubItems[6].Text = string.Format("GvNVR/DVR(Cam{0:00})", cam.nvr_channel_zero_based + 1);

                            break;
                        }
                    }

                    if( !new_insert ) continue;

                    GvDevice insertedDevice = InsertGvDevice(cam);

                    if (ConfigFile.AutoSyncEnable)
                    {
                        // The setting is in minutes and StartAutoSync takes seconds; for example,
                        // 30 minutes becomes 1800.
                        insertedDevice.StartAutoSync(ConfigFile.AutoSyncPeriodMin * 60);
                    }

                    m_camList.Add(cam);
                }

                // 이전에 있었는데 현재 리스트에는 빠진 장치는 지워준다.
                foreach (ListViewItem item in lvDevices.Items)
                {
                    if (item.Tag == null) continue;

                    GvDevice device = (GvDevice)item.Tag;
                    
                    bool deleted = true;
                    foreach (CNVRCameraInfo cam in camlist)
                    {
                        if (device.IP == cam.ip && device.Port == cam.port)
                        {
                            deleted = false;
                            break;
                        }
                    }

                    if (deleted)
                    {
                        // Pausing and stopping auto sync before Dispose halts the device's work
                        // before it is released.
                        device.Pause(true);
                        device.StopAutoSync();
                        device.Dispose();
                        device = null;

                        item.Tag = null;
                        item.Remove();
                    }
                }

                camlist.Clear();
                camlist = null;
            }
        }

        /// <summary>
        /// Runs on the UI thread every status period and refreshes each row from GetStatus. It adds
        /// up the download speeds for the tray tooltip. A status value that is not in the switch
        /// leaves the previous status text unchanged.
        /// </summary>
        private void tmStatus_Tick(object sender, EventArgs e)
        {
            Int64 total_download_speed = 0;

            foreach (ListViewItem item in lvDevices.Items)
            {
                if (item.Tag != null)
                {
                    GvDevice device = (GvDevice)item.Tag;
                    GvDeviceStatus status = device.GetStatus();

                    item.SubItems[1].Text = GetFormatedBytesString(status.unsync_file_size);
                    item.SubItems[2].Text = status.unsync_file_count.ToString();
                    item.SubItems[3].Text = GetFormatedBytesString(status.dl_speed) + "/sec";
                    total_download_speed += status.dl_speed;

                    switch (status.device_status)
                    {
                        case DEVICE_STATUS.DEVICE_STATUS_IDLE:
                            item.SubItems[4].Text = Program.g_pLang.GetStringFromXML("IDS_IDLE");
                            break;
                        case DEVICE_STATUS.DEVICE_STATUS_SYNC_LIST:
                            item.SubItems[4].Text = Program.g_pLang.GetStringFromXML("IDS_SYNC_LIST");
                            break;
                        case DEVICE_STATUS.DEVICE_STATUS_SYNC_FILE:
                            item.SubItems[4].Text = Program.g_pLang.GetStringFromXML("IDS_DOWNLOAD_FILE");
                            break;
                        case DEVICE_STATUS.DEVICE_STATUS_NOT_SUPPORT:
                            item.SubItems[4].Text = Program.g_pLang.GetStringFromXML("IDS_NOT_SUPPORT");
                            break; 
                        case DEVICE_STATUS.DEVICE_STATUS_SYNC_FAIL:
                            item.SubItems[4].Text = Program.g_pLang.GetStringFromXML("IDS_SYNC_FAIL");
                            break; 
                        case DEVICE_STATUS.DEVICE_STATUS_SYNC_COMPLETE:
                            item.SubItems[4].Text = Program.g_pLang.GetStringFromXML("IDS_SYNC_COMPLETE");
                            break; 
                    }

                    // Times before 2008 are treated as "no sync yet" and leave the column as it
                    // is. A shown time has ten minutes added; for example, 12:00 is displayed as
                    // 12:10.
                    if (status.last_sync_file_time.Year >= 2008)
                    {
                        item.SubItems[5].Text = status.last_sync_file_time.AddMinutes(10).ToString();
                    }
                }

                // The tray text is rewritten on every row with the running total, so after the
                // last row it shows the sum. With no rows it is not updated at all.
                notifyIcon1.Text = string.Format("{0}: {1}/s", 
                    Program.g_pLang.GetStringFromXML("IDS_DOWNLOAD_SPEED"),
                    GetFormatedBytesString((UInt64)total_download_speed));
            }
        }

        /// <summary>
        /// Starts a sync on every listed device. The tray menu item and the daily timer both end up
        /// here.
        /// </summary>
        private void bnSyncAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in lvDevices.Items)
            {
                if (item.Tag != null)
                {
                    GvDevice device = (GvDevice)item.Tag;
                    device.SyncStart();
                }
            }
        }

        private void bnPlayVideo_Click(object sender, EventArgs e)
        {
            // This assumes a row is selected. The button is enabled only while SelectedItems.Count
            // is greater than 0, and Shown disables it when the list is empty.
            ListViewItem item = lvDevices.SelectedItems[0];
            if (item.Tag == null) return;

            GvDevice device = (GvDevice)item.Tag;
            // The install path is the "exepath" value from the GeoHealth.ini file; an empty value
            // means it could not be found.
            string localPath = GetGvNVRInstallPath();

            if (localPath == "")
            {
                string caption = Program.g_pLang.GetStringFromXML("IDS_ERROR");
                string title = Program.g_pLang.GetStringFromXML("IDS_CANT_DETECT_NVR_PATH");
                MessageBox.Show(this,
                    title, 
                    caption,
                    MessageBoxButtons.OK);

                return;
            }
            
            FileInfo fi = new FileInfo(localPath);
            // The path is treated as a file path, and its folder is where the viewer is started
            // from. If that folder is missing, the method returns without any message.
            if (fi.Directory == null || !fi.Directory.Exists)
            {
                return;
            }

            Process pro = new Process();
            // ViewLog.exe is started from the NVR install folder, with this camera's storage
            // folder (root path plus IP) as its one argument, quoted for a root with spaces.
            pro.StartInfo = new ProcessStartInfo(fi.Directory.FullName + "\\ViewLog.exe",
                "\"" + ConfigFile.StorageRootPath + "\\" + device.IP + "\"");
            pro.Start();
        }

        private void lvDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            bnPlayVideo.Enabled = (lvDevices.SelectedItems.Count > 0);
        }

        /// <summary>
        /// Opens the modal settings dialog; anything but OK leaves everything as it was. After OK,
        /// the new values are pushed into the recycle manager, the daily timer is rebuilt, and,
        /// when auto sync is on, each device restarts auto sync with the new period. Shown also
        /// calls this, before any device exists, so the device loop then finds nothing.
        /// </summary>
        private void bnSetting_Click(object sender, EventArgs e)
        {
            DialogResult result;

            frmSetting frm = new frmSetting();
            result = frm.ShowDialog(this);
            
            if( result != DialogResult.OK ) return;
            m_recycleManager.RootPath = ConfigFile.StorageRootPath;
            m_recycleManager.EnableKeepDay = ConfigFile.KeepDaysEnable;
            m_recycleManager.EnableSizeRecycle = ConfigFile.RecycleSizeEnable;
            m_recycleManager.KeepDay = ConfigFile.KeepDays;
            // The 1024L literals make the product a long, so 2048 MB gives 2,147,483,648 without
            // overflowing int.
            m_recycleManager.RecycleSize = ConfigFile.RecycleSizeMB * 1024L * 1024L;
            m_recycleManager.RecycleExtraSize = ConfigFile.RecycleExtraSizeMB * 1024L * 1024L;

            SetTimerAutoSyncAtTime();

            if( !ConfigFile.AutoSyncEnable) return;
            foreach (ListViewItem item in lvDevices.Items)
            {
                if (item.Tag != null)
                {
                    GvDevice device = (GvDevice)item.Tag;
                    device.StartAutoSync(ConfigFile.AutoSyncPeriodMin * 60);
                }
            }            
        }

        private delegate void dlgShowLowDiskSpace(bool bShow, long free_space);
        /// <summary>
        /// Pauses every device while space is low and resumes them otherwise. It then opens or
        /// closes the low-disk dialog. ShowDialog blocks only this call, while the message loop
        /// keeps running. A later recycle check posted here finds m_frmLowDiskSpace set, so while
        /// space stays low it opens no second dialog, and once space recovers it closes the open
        /// one. The call that opened the dialog updates the free-space label only after the dialog
        /// closes.
        /// </summary>
        private void ShowLowDiskDialog(bool bShow, long free_space)
        {
            foreach (ListViewItem item in lvDevices.Items)
            {
                if (item.Tag != null)
                {
                    GvDevice device = (GvDevice)item.Tag;
                    device.Pause(bShow);
                }
            }

            if (m_frmLowDiskSpace != null && !bShow)
            {
                m_frmLowDiskSpace.Close();
                m_frmLowDiskSpace = null;
            }

            if (m_frmLowDiskSpace == null && bShow)
            {
                m_frmLowDiskSpace = new DlgModalMessageBox(Program.g_pLang.GetStringFromXML("IDS_DISK_LOW_SPACE"), true);
                m_frmLowDiskSpace.ShowDialog(this);
                m_frmLowDiskSpace = null;
            }

            lbFreeSpace.Text = string.Format("{0}{1}", 
                            Program.g_pLang.GetStringFromXML("IDS_DISK_FREE_SPACE"), 
                            GetFormatedBytesString((UInt64)free_space));            
        }

        private void MultiLanguageUpdate()
        {
            // Sets the visible text of each control from its string id in Program.g_pLang.
            LANG_CONTROL_MAP.MultiLang(this, "IDS_AP_NAME", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(bnPlayVideo, "IDS_PLAY_VIDEO", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(bnSetting, "IDS_SETTING", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(bnSyncAll, "IDS_SYNC_ALL", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(tabPage1, "IDS_IP_DEVICES", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(tabPage2, "IDS_LOG", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(colDeviceIP, "IDS_IP_ADDRESS", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(colUnSyncSize, "IDS_UNSYNC_SIZE", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(colUnSyncFiles, "IDS_UNSYNC_FILES", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(colDownloadSpeed, "IDS_DOWNLOAD_SPEED", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(colDeviceStatus, "IDS_DEVICE_STATUS", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(colLogTime, "IDS_TIME", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(colLogIP, "IDS_IP_ADDRESS", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(colLogMessage, "IDS_LOG_MESSAGE", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(exitToolStripMenuItem, "IDS_EXIT", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(syncAllToolStripMenuItem, "IDS_SYNC_ALL", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(colLastSyncFileTime, "IDS_LAST_SYNC_FILE_TIME", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(colNVRSource, "IDS_CAM_SOURCE_TYPE", Program.g_pLang);
        }

        /// <summary>
        /// Minimizing hides the window, so only the tray icon remains.
        /// </summary>
        private void MainForm_SizeChanged(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                this.Hide();
            }
        }

        /// <summary>
        /// Restores the window only if it was minimized: Show first, then set Normal, then bring it
        /// to the front.
        /// </summary>
        private void notifyIcon1_DoubleClick(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                base.Show();
                this.WindowState = FormWindowState.Normal;
                this.BringToFront();
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void syncAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.bnSyncAll_Click(sender, e);
        }

        private delegate void dlgControlEvent(object sender, EventArgs e);

        /// <summary>
        /// Called by the thread-pool timer, so it posts the Sync All handler to the UI thread
        /// instead of calling it directly. The state argument is null and is not read.
        /// </summary>
        private void AutoSyncAtTime(object s)
        {
            lvDevices.BeginInvoke(new dlgControlEvent(bnSyncAll_Click), bnSyncAll, new EventArgs());
        }

        /// <summary>
        /// Replaces the daily timer. The first tick is at the next occurrence of the configured
        /// time, and it repeats every 24 hours after that. For example, at 14:00 with a 02:00
        /// setting on the same date, the time has passed, so one day is added and the first tick
        /// comes after 12 hours.
        /// </summary>
        private void SetTimerAutoSyncAtTime()
        {
            if (m_timerAutoSyncAtTime != null)
            {
                m_timerAutoSyncAtTime.Dispose();
                m_timerAutoSyncAtTime = null;
            }

            if (!ConfigFile.EnableSyncAtTime) return;

            TimeSpan timeDelta;

            if (DateTime.Now < ConfigFile.SyncAtTimeValue)
            {
                timeDelta = ConfigFile.SyncAtTimeValue - DateTime.Now;
            }
            else
            {
                timeDelta = ConfigFile.SyncAtTimeValue.AddDays(1) - DateTime.Now;
            }

            m_timerAutoSyncAtTime =
            new System.Threading.Timer(
                AutoSyncAtTime,
                null,
                timeDelta,
                TimeSpan.FromHours(24));
        }

        /// <summary>
        /// Runs the startup sequence once the window is visible. Its steps are checks that may
        /// prompt the user, filling the device list, starting the status timer and the recycle
        /// manager, starting the daily timer, and finally starting the camera-list monitor.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            string nvr_path = GetGvNVRInstallPath();
            // Without a detected NVR path, the user chooses whether to continue. Answering No
            // closes the form, and FormClosing then runs.
            if (nvr_path == null || nvr_path == "")
            {
                string caption = Program.g_pLang.GetStringFromXML("IDS_ERROR");
                string desc = Program.g_pLang.GetStringFromXML("IDS_CANT_DETECT_NVR_PATH") + "\n" + 
                    Program.g_pLang.GetStringFromXML("IDS_WOULD_YOU_WANT_CONTINUE");
                DialogResult result = MessageBox.Show(this,
                    desc, caption,
                    MessageBoxButtons.YesNo);

                if (result == DialogResult.No)
                {
                    this.Close();
                    return;
                }
            }

            FileInfo fi = new FileInfo(CONFIG_FILENAME);
            // If the settings file does not exist yet, the settings dialog opens before anything
            // else reads the storage settings.
            if (!fi.Exists)
            {
                this.bnSetting_Click(this, new EventArgs());
            }
            
            try
            {
                long size_in_byte = ConfigFile.RecycleSizeMB * 1024L * 1024L;
                DriveInfo di = new DriveInfo(ConfigFile.StorageRootPath);
                // Warns when the recycle size is larger than the whole drive; for example, 600,000
                // MB against a 500 GB drive. Any exception from DriveInfo, such as an invalid root
                // path, is caught, and the warning is skipped.
                if (di.IsReady && di.TotalSize < size_in_byte && ConfigFile.RecycleSizeEnable)
                {
                    string caption = Program.g_pLang.GetStringFromXML("IDS_WARNING");
                    string desc = Program.g_pLang.GetStringFromXML("IDS_RECYCLE_SIZE_TOO_LARGE");
                    if (MessageBox.Show(desc, caption, MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        bnSetting_Click(this, new EventArgs());
                    }
                }
            }
            catch (Exception)
            {
            }

            bool auto_sync_enable = ConfigFile.AutoSyncEnable;
            UInt32 auto_sync_period_sec = ConfigFile.AutoSyncPeriodMin * 60;
            // The first camera list is read here, and a row and device are created for each entry.
            // Auto sync uses the period converted to seconds.
            List<CNVRCameraInfo> list = m_nvrUtil.GetNVRCameraList();
            foreach (CNVRCameraInfo cam in list)
            {
                GvDevice insertedDevice = InsertGvDevice(cam);

                if (auto_sync_enable)
                {
                    insertedDevice.StartAutoSync(auto_sync_period_sec);
                }
            }

            // This assignment comes before StartMonitor, because UpdateCameraList appends to
            // m_camList.
            m_camList = list;

            if (lvDevices.Items.Count > 0)
            {
                // Selecting the first row raises SelectedIndexChanged, which enables the play
                // button.
                lvDevices.Items[0].Selected = true;
            }
            else
            {
                bnPlayVideo.Enabled = false;
            }

            tmStatus.Interval = m_status_update_period_in_sec * 1000;
            tmStatus.Enabled = true;

            m_recycleManager.RootPath = ConfigFile.StorageRootPath;
            m_recycleManager.EnableKeepDay = ConfigFile.KeepDaysEnable;
            m_recycleManager.EnableSizeRecycle = ConfigFile.RecycleSizeEnable;
            m_recycleManager.KeepDay = ConfigFile.KeepDays;
            m_recycleManager.RecycleSize = ConfigFile.RecycleSizeMB * 1024L * 1024L;
            m_recycleManager.RecycleExtraSize = ConfigFile.RecycleExtraSizeMB * 1024L * 1024L;
            // The handlers are attached before Start, so the first recycle check already reaches
            // Recycle_OnRecycleCheckedHandler.
            m_recycleManager.OnLowDiskSize += new RecycleManager.OnLowDiskSizeHandler(Recycle_OnLowDiskSize);
            m_recycleManager.OnRecycleCompleted += new RecycleManager.OnRecycleCompletedHandler(Recycle_OnRecycleCompleted);
            m_recycleManager.OnRecycleError += new RecycleManager.OnRecycleErrorHandler(Recycle_OnRecycleError);
            m_recycleManager.OnRecycleChecked += new RecycleManager.OnRecycleCheckedHandler(Recycle_OnRecycleCheckedHandler);
            m_recycleManager.Start();

            SetTimerAutoSyncAtTime();

            // 다른 모든 창 위로 올림
            this.Activate();

            // The monitor starts last, after the list and m_camList are in place, so each change
            // is merged by UpdateCameraList.
            m_nvrUtil.OnCameraListChanged += new NVRUtil.CameraListChangedEventHandler(m_nvrUtil_OnCameraListChanged);
            m_nvrUtil.StartMonitor();
        }

        private void Recycle_OnLowDiskSize(long curDiskSize, long minDiskSize)
        {
            
        }

        /// <summary>
        /// Logs a finished recycle pass, with the bracketed recycle caption in the IP column. Other
        /// action types are not logged.
        /// </summary>
        private void Recycle_OnRecycleCompleted(RecycleManager.RecycleActionType type)
        {
            string caption = string.Format("[{0}]", Program.g_pLang.GetStringFromXML("IDS_RECYCLE"));
            string body = "";

            switch (type)
            {
                case RecycleManager.RecycleActionType.RecycleActionKeepDay:
                    body = Program.g_pLang.GetStringFromXML("IDS_RECYCLE_KEEPDAY_COMPLETE");
                    break;
                case RecycleManager.RecycleActionType.RecycleActionSize:
                    body = Program.g_pLang.GetStringFromXML("IDS_RECYCLE_COMPLETE");
                    break;
                default:
                    return;
            }

            UpdateLogView(DateTime.Now, caption, body, null);
        }

        /// <summary>
        /// Logs a recycle failure with the folder and the error text; UpdateLogView moves the write
        /// to the UI thread.
        /// </summary>
        private void Recycle_OnRecycleError(string targetFolder, string errMsg)
        {
            string caption = string.Format("[{0}]", Program.g_pLang.GetStringFromXML("IDS_RECYCLE"));
            string body = string.Format("{0}. ({1}, {2})", 
                            Program.g_pLang.GetStringFromXML("IDS_ERROR_RECYCLE_FILE"),
                            targetFolder, errMsg);
            
            UpdateLogView(DateTime.Now, caption, body, null);
        }

        /// <summary>
        /// Moves the check result onto the UI thread. Space counts as low when it is at or below
        /// MinDiskSize; for example, with a 1 GB minimum and 800 MB free, devices pause and the
        /// dialog opens.
        /// </summary>
        private void Recycle_OnRecycleCheckedHandler(long freeSize)
        {
            if( this.InvokeRequired )
            {
                this.BeginInvoke(new RecycleManager.OnRecycleCheckedHandler(Recycle_OnRecycleCheckedHandler), freeSize);
                return;
            }
            ShowLowDiskDialog(freeSize <= m_recycleManager.MinDiskSize, freeSize);
        }

        private void m_nvrUtil_OnCameraListChanged()
        {
            // This may run off the UI thread; UpdateCameraList moves itself to the UI thread.
            UpdateCameraList();
        }

        private string GetGvNVRInstallPath()
        {
            // Reads the "exepath" key in the "Multicam" section. Both MainForm_Shown and
            // bnPlayVideo_Click treat an empty result as "not installed".
            Ini.IniFile configInfo = new Ini.IniFile("GeoHealth.ini");
            string inst_path = configInfo.IniReadValue("Multicam", "exepath");   // string 형 
            return inst_path;
        }
    }
}
