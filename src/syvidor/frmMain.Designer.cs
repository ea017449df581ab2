namespace syvidor
{
    partial class frmMain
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
            this.components = new System.ComponentModel.Container();
            this.tmrStatus = new System.Windows.Forms.Timer(this.components);
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnConnect = new System.Windows.Forms.ToolStripButton();
            this.btnRidAdd = new System.Windows.Forms.ToolStripButton();
            this.btnRidSub = new System.Windows.Forms.ToolStripButton();
            this.btnDisp0 = new System.Windows.Forms.ToolStripButton();
            this.btnDisp1 = new System.Windows.Forms.ToolStripButton();
            this.btnDisp2 = new System.Windows.Forms.ToolStripButton();
            this.btnDisp3 = new System.Windows.Forms.ToolStripButton();
            this.btnSend = new System.Windows.Forms.ToolStripButton();
            this.btnReset = new System.Windows.Forms.ToolStripButton();
            this.ddConfig = new System.Windows.Forms.ToolStripDropDownButton();
            this.mnuConfigRead = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuConfigWrite = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuConfigOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuConfigSave = new System.Windows.Forms.ToolStripMenuItem();
            this.btnDownload = new System.Windows.Forms.ToolStripButton();
            this.pbDownload = new System.Windows.Forms.ToolStripProgressBar();
            this.btnExport = new System.Windows.Forms.ToolStripButton();
            this.btnCopy = new System.Windows.Forms.ToolStripButton();
            this.ddFormat = new System.Windows.Forms.ToolStripDropDownButton();
            this.mnuFormat0 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFormat1 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFormat2 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFormat3 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFormat4 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAutoCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuWatchRID = new System.Windows.Forms.ToolStripMenuItem();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.btnSymbols = new System.Windows.Forms.ToolStripButton();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabDevice = new System.Windows.Forms.TabPage();
            this.pgDevice = new System.Windows.Forms.PropertyGrid();
            this.tabAction = new System.Windows.Forms.TabPage();
            this.pgAction = new System.Windows.Forms.PropertyGrid();
            this.tabConfig = new System.Windows.Forms.TabPage();
            this.pgConfig = new System.Windows.Forms.PropertyGrid();
            this.tabResults = new System.Windows.Forms.TabPage();
            this.lbResults = new System.Windows.Forms.ListBox();
            this.tabDisplays = new System.Windows.Forms.TabPage();
            this.txtDisplay = new System.Windows.Forms.TextBox();
            this.numDisplay = new System.Windows.Forms.NumericUpDown();
            this.btnEDWrite = new System.Windows.Forms.Button();
            this.btnEDName = new System.Windows.Forms.Button();
            this.tabSymbols = new System.Windows.Forms.TabPage();
            this.lbSymbols = new System.Windows.Forms.ListBox();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnDefault = new System.Windows.Forms.Button();
            this.btnMoveUp = new System.Windows.Forms.Button();
            this.toolStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabDevice.SuspendLayout();
            this.tabAction.SuspendLayout();
            this.tabConfig.SuspendLayout();
            this.tabResults.SuspendLayout();
            this.tabDisplays.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numDisplay)).BeginInit();
            this.tabSymbols.SuspendLayout();
            this.SuspendLayout();
            // tmrStatus
            this.tmrStatus.Interval = 1000;
            this.tmrStatus.Tick += new System.EventHandler(this.tmrStatus_Tick);
            // toolStrip1
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnConnect,
            this.btnRidAdd,
            this.btnRidSub,
            this.btnDisp0,
            this.btnDisp1,
            this.btnDisp2,
            this.btnDisp3,
            this.btnSend,
            this.btnReset,
            this.ddConfig,
            this.btnDownload,
            this.pbDownload,
            this.btnExport,
            this.btnCopy,
            this.ddFormat,
            this.btnDelete,
            this.btnSymbols});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(900, 50);
            this.toolStrip1.TabIndex = 0;
            // btnConnect
            this.btnConnect.Image = global::syvidor.Properties.Resources.appbar_transform_rotate_clockwise;
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Text = "Connect";
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // btnRidAdd
            this.btnRidAdd.Image = global::syvidor.Properties.Resources.ribadd;
            this.btnRidAdd.Name = "btnRidAdd";
            this.btnRidAdd.Text = "Race ID +1";
            this.btnRidAdd.Click += new System.EventHandler(this.btnRidAdd_Click);
            // btnRidSub
            this.btnRidSub.Image = global::syvidor.Properties.Resources.ridsub;
            this.btnRidSub.Name = "btnRidSub";
            this.btnRidSub.Text = "Race ID -1";
            this.btnRidSub.Click += new System.EventHandler(this.btnRidSub_Click);
            // btnDisp0
            this.btnDisp0.Image = global::syvidor.Properties.Resources.disp0;
            this.btnDisp0.Name = "btnDisp0";
            this.btnDisp0.Tag = syvidor.R3PExtDispMode.Off;
            this.btnDisp0.Text = "Off";
            this.btnDisp0.Click += new System.EventHandler(this.btnDisp_Click);
            // btnDisp1
            this.btnDisp1.Image = global::syvidor.Properties.Resources.disp1;
            this.btnDisp1.Name = "btnDisp1";
            this.btnDisp1.Tag = syvidor.R3PExtDispMode.Time;
            this.btnDisp1.Text = "Time";
            this.btnDisp1.Click += new System.EventHandler(this.btnDisp_Click);
            // btnDisp2
            this.btnDisp2.Image = global::syvidor.Properties.Resources.disp2;
            this.btnDisp2.Name = "btnDisp2";
            this.btnDisp2.Tag = syvidor.R3PExtDispMode.RaceID;
            this.btnDisp2.Text = "RaceID";
            this.btnDisp2.Click += new System.EventHandler(this.btnDisp_Click);
            // btnDisp3
            this.btnDisp3.Image = global::syvidor.Properties.Resources.disp3;
            this.btnDisp3.Name = "btnDisp3";
            this.btnDisp3.Tag = syvidor.R3PExtDispMode.Both;
            this.btnDisp3.Text = "Both";
            this.btnDisp3.Click += new System.EventHandler(this.btnDisp_Click);
            // btnSend
            this.btnSend.Image = global::syvidor.Properties.Resources.appbar_timer_play;
            this.btnSend.Name = "btnSend";
            this.btnSend.Text = "Send";
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // btnReset
            this.btnReset.Image = global::syvidor.Properties.Resources.appbar_timer_rewind;
            this.btnReset.Name = "btnReset";
            this.btnReset.Text = "Reset";
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // ddConfig
            this.ddConfig.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuConfigRead,
            this.mnuConfigWrite,
            this.mnuConfigOpen,
            this.mnuConfigSave});
            this.ddConfig.Image = global::syvidor.Properties.Resources.appbar_cog;
            this.ddConfig.Name = "ddConfig";
            this.ddConfig.Text = "Configuration";
            // mnuConfigRead
            this.mnuConfigRead.Name = "mnuConfigRead";
            this.mnuConfigRead.Text = "Read";
            this.mnuConfigRead.Click += new System.EventHandler(this.mnuConfigRead_Click);
            // mnuConfigWrite
            this.mnuConfigWrite.Name = "mnuConfigWrite";
            this.mnuConfigWrite.Text = "Write";
            this.mnuConfigWrite.Click += new System.EventHandler(this.mnuConfigWrite_Click);
            // mnuConfigOpen
            this.mnuConfigOpen.Name = "mnuConfigOpen";
            this.mnuConfigOpen.Text = "Open...";
            this.mnuConfigOpen.Click += new System.EventHandler(this.mnuConfigOpen_Click);
            // mnuConfigSave
            this.mnuConfigSave.Name = "mnuConfigSave";
            this.mnuConfigSave.Text = "Save...";
            this.mnuConfigSave.Click += new System.EventHandler(this.mnuConfigSave_Click);
            // btnDownload
            this.btnDownload.Image = global::syvidor.Properties.Resources.appbar_disk_download;
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Text = "Download";
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // pbDownload
            this.pbDownload.Name = "pbDownload";
            this.pbDownload.Size = new System.Drawing.Size(100, 16);
            // btnExport
            this.btnExport.Image = global::syvidor.Properties.Resources.appbar_disk_download2;
            this.btnExport.Name = "btnExport";
            this.btnExport.Text = "Export...";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // btnCopy
            this.btnCopy.Image = global::syvidor.Properties.Resources.appbar_page_copy;
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Text = "Copy";
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // ddFormat
            this.ddFormat.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFormat0,
            this.mnuFormat1,
            this.mnuFormat2,
            this.mnuFormat3,
            this.mnuFormat4,
            this.mnuAutoCopy,
            this.mnuWatchRID});
            this.ddFormat.Image = global::syvidor.Properties.Resources.appbar_clipboard_variant_edit;
            this.ddFormat.Name = "ddFormat";
            this.ddFormat.Text = "Format";
            // mnuFormat0
            this.mnuFormat0.Name = "mnuFormat0";
            this.mnuFormat0.Tag = 0;
            this.mnuFormat0.Text = "Only time";
            this.mnuFormat0.Click += new System.EventHandler(this.mnuFormat_Click);
            // mnuFormat1
            this.mnuFormat1.Name = "mnuFormat1";
            this.mnuFormat1.Tag = 1;
            this.mnuFormat1.Text = "Time and counters";
            this.mnuFormat1.Click += new System.EventHandler(this.mnuFormat_Click);
            // mnuFormat2
            this.mnuFormat2.Name = "mnuFormat2";
            this.mnuFormat2.Tag = 2;
            this.mnuFormat2.Text = "Time, counters and splits";
            this.mnuFormat2.Click += new System.EventHandler(this.mnuFormat_Click);
            // mnuFormat3
            this.mnuFormat3.Name = "mnuFormat3";
            this.mnuFormat3.Tag = 3;
            this.mnuFormat3.Text = "Time, counters and splits with counter splits";
            this.mnuFormat3.Click += new System.EventHandler(this.mnuFormat_Click);
            // mnuFormat4
            this.mnuFormat4.Name = "mnuFormat4";
            this.mnuFormat4.Tag = 4;
            this.mnuFormat4.Text = "Native";
            this.mnuFormat4.Click += new System.EventHandler(this.mnuFormat_Click);
            // mnuAutoCopy
            this.mnuAutoCopy.Name = "mnuAutoCopy";
            this.mnuAutoCopy.Text = "Auto copy";
            this.mnuAutoCopy.Click += new System.EventHandler(this.mnuAutoCopy_Click);
            // mnuWatchRID
            this.mnuWatchRID.Name = "mnuWatchRID";
            this.mnuWatchRID.Text = "Watch race ID";
            this.mnuWatchRID.Click += new System.EventHandler(this.mnuWatchRID_Click);
            // btnDelete
            this.btnDelete.Image = global::syvidor.Properties.Resources.appbar_delete;
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Text = "Delete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // btnSymbols
            this.btnSymbols.Image = global::syvidor.Properties.Resources.appbar_list_check;
            this.btnSymbols.Name = "btnSymbols";
            this.btnSymbols.Text = "Symbols";
            this.btnSymbols.Click += new System.EventHandler(this.btnSymbols_Click);
            // tabControl1
            this.tabControl1.Controls.Add(this.tabDevice);
            this.tabControl1.Controls.Add(this.tabAction);
            this.tabControl1.Controls.Add(this.tabConfig);
            this.tabControl1.Controls.Add(this.tabResults);
            this.tabControl1.Controls.Add(this.tabDisplays);
            this.tabControl1.Controls.Add(this.tabSymbols);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.TabIndex = 1;
            // tabDevice
            this.tabDevice.Controls.Add(this.pgDevice);
            this.tabDevice.Name = "tabDevice";
            this.tabDevice.Text = "Device";
            // pgDevice
            this.pgDevice.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgDevice.Name = "pgDevice";
            this.pgDevice.TabIndex = 0;
            // tabAction
            this.tabAction.Controls.Add(this.pgAction);
            this.tabAction.Name = "tabAction";
            this.tabAction.Text = "Action";
            // pgAction
            this.pgAction.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgAction.Name = "pgAction";
            this.pgAction.TabIndex = 0;
            // tabConfig
            this.tabConfig.Controls.Add(this.pgConfig);
            this.tabConfig.Name = "tabConfig";
            this.tabConfig.Text = "Configuration";
            // pgConfig
            this.pgConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgConfig.Name = "pgConfig";
            this.pgConfig.TabIndex = 0;
            // tabResults
            this.tabResults.Controls.Add(this.lbResults);
            this.tabResults.Name = "tabResults";
            this.tabResults.Text = "Results";
            // lbResults
            this.lbResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbResults.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.lbResults.Name = "lbResults";
            this.lbResults.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbResults.TabIndex = 0;
            this.lbResults.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbResults_DrawItem);
            this.lbResults.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.lbResults_MeasureItem);
            // tabDisplays
            this.tabDisplays.Controls.Add(this.txtDisplay);
            this.tabDisplays.Controls.Add(this.numDisplay);
            this.tabDisplays.Controls.Add(this.btnEDWrite);
            this.tabDisplays.Controls.Add(this.btnEDName);
            this.tabDisplays.Name = "tabDisplays";
            this.tabDisplays.Text = "Displays";
            // txtDisplay
            this.txtDisplay.Location = new System.Drawing.Point(12, 12);
            this.txtDisplay.Name = "txtDisplay";
            this.txtDisplay.Size = new System.Drawing.Size(300, 20);
            this.txtDisplay.TabIndex = 0;
            // numDisplay
            this.numDisplay.Location = new System.Drawing.Point(324, 12);
            this.numDisplay.Maximum = new decimal(new int[] { 7, 0, 0, 0 });
            this.numDisplay.Name = "numDisplay";
            this.numDisplay.Size = new System.Drawing.Size(50, 20);
            this.numDisplay.TabIndex = 1;
            // btnEDWrite
            this.btnEDWrite.Location = new System.Drawing.Point(12, 44);
            this.btnEDWrite.Name = "btnEDWrite";
            this.btnEDWrite.Size = new System.Drawing.Size(120, 26);
            this.btnEDWrite.TabIndex = 2;
            this.btnEDWrite.Text = "Write to display";
            this.btnEDWrite.Click += new System.EventHandler(this.btnEDWrite_Click);
            // btnEDName
            this.btnEDName.Location = new System.Drawing.Point(144, 44);
            this.btnEDName.Name = "btnEDName";
            this.btnEDName.Size = new System.Drawing.Size(120, 26);
            this.btnEDName.TabIndex = 3;
            this.btnEDName.Text = "Set name";
            this.btnEDName.Click += new System.EventHandler(this.btnEDName_Click);
            // tabSymbols
            this.tabSymbols.Controls.Add(this.lbSymbols);
            this.tabSymbols.Controls.Add(this.btnNext);
            this.tabSymbols.Controls.Add(this.btnDefault);
            this.tabSymbols.Controls.Add(this.btnMoveUp);
            this.tabSymbols.Name = "tabSymbols";
            this.tabSymbols.Text = "Symbols";
            // lbSymbols
            this.lbSymbols.Location = new System.Drawing.Point(12, 12);
            this.lbSymbols.Name = "lbSymbols";
            this.lbSymbols.Size = new System.Drawing.Size(300, 300);
            this.lbSymbols.TabIndex = 0;
            this.lbSymbols.SelectedIndexChanged += new System.EventHandler(this.lbSymbols_SelectedIndexChanged);
            // btnNext
            this.btnNext.Location = new System.Drawing.Point(324, 12);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(100, 26);
            this.btnNext.TabIndex = 1;
            this.btnNext.Text = "Next";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // btnDefault
            this.btnDefault.Location = new System.Drawing.Point(324, 44);
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.Size = new System.Drawing.Size(100, 26);
            this.btnDefault.TabIndex = 2;
            this.btnDefault.Text = "Default";
            this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
            // btnMoveUp
            this.btnMoveUp.Location = new System.Drawing.Point(324, 76);
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.Size = new System.Drawing.Size(100, 26);
            this.btnMoveUp.TabIndex = 3;
            this.btnMoveUp.Text = "Move up";
            this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
            // frmMain
            this.ClientSize = new System.Drawing.Size(900, 640);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "frmMain";
            this.Text = "syvidor";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.tabDevice.ResumeLayout(false);
            this.tabAction.ResumeLayout(false);
            this.tabConfig.ResumeLayout(false);
            this.tabResults.ResumeLayout(false);
            this.tabDisplays.ResumeLayout(false);
            this.tabDisplays.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numDisplay)).EndInit();
            this.tabSymbols.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Timer tmrStatus;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnConnect;
        private System.Windows.Forms.ToolStripButton btnRidAdd;
        private System.Windows.Forms.ToolStripButton btnRidSub;
        private System.Windows.Forms.ToolStripButton btnDisp0;
        private System.Windows.Forms.ToolStripButton btnDisp1;
        private System.Windows.Forms.ToolStripButton btnDisp2;
        private System.Windows.Forms.ToolStripButton btnDisp3;
        private System.Windows.Forms.ToolStripButton btnSend;
        private System.Windows.Forms.ToolStripButton btnReset;
        private System.Windows.Forms.ToolStripDropDownButton ddConfig;
        private System.Windows.Forms.ToolStripMenuItem mnuConfigRead;
        private System.Windows.Forms.ToolStripMenuItem mnuConfigWrite;
        private System.Windows.Forms.ToolStripMenuItem mnuConfigOpen;
        private System.Windows.Forms.ToolStripMenuItem mnuConfigSave;
        private System.Windows.Forms.ToolStripButton btnDownload;
        private System.Windows.Forms.ToolStripProgressBar pbDownload;
        private System.Windows.Forms.ToolStripButton btnExport;
        internal System.Windows.Forms.ToolStripButton btnCopy;
        private System.Windows.Forms.ToolStripDropDownButton ddFormat;
        internal System.Windows.Forms.ToolStripMenuItem mnuFormat0;
        internal System.Windows.Forms.ToolStripMenuItem mnuFormat1;
        internal System.Windows.Forms.ToolStripMenuItem mnuFormat2;
        internal System.Windows.Forms.ToolStripMenuItem mnuFormat3;
        internal System.Windows.Forms.ToolStripMenuItem mnuFormat4;
        internal System.Windows.Forms.ToolStripMenuItem mnuAutoCopy;
        internal System.Windows.Forms.ToolStripMenuItem mnuWatchRID;
        private System.Windows.Forms.ToolStripButton btnDelete;
        private System.Windows.Forms.ToolStripButton btnSymbols;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabDevice;
        private System.Windows.Forms.PropertyGrid pgDevice;
        private System.Windows.Forms.TabPage tabAction;
        private System.Windows.Forms.PropertyGrid pgAction;
        private System.Windows.Forms.TabPage tabConfig;
        private System.Windows.Forms.PropertyGrid pgConfig;
        private System.Windows.Forms.TabPage tabResults;
        internal System.Windows.Forms.ListBox lbResults;
        private System.Windows.Forms.TabPage tabDisplays;
        private System.Windows.Forms.TextBox txtDisplay;
        private System.Windows.Forms.NumericUpDown numDisplay;
        private System.Windows.Forms.Button btnEDWrite;
        private System.Windows.Forms.Button btnEDName;
        private System.Windows.Forms.TabPage tabSymbols;
        private System.Windows.Forms.ListBox lbSymbols;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnDefault;
        private System.Windows.Forms.Button btnMoveUp;
    }
}
