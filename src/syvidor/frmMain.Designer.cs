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
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnConnect = new System.Windows.Forms.ToolStripButton();
            this.btnRidAdd = new System.Windows.Forms.ToolStripButton();
            this.btnRidSub = new System.Windows.Forms.ToolStripButton();
            this.btnDisp0 = new System.Windows.Forms.ToolStripButton();
            this.btnDisp1 = new System.Windows.Forms.ToolStripButton();
            this.btnDisp2 = new System.Windows.Forms.ToolStripButton();
            this.btnDisp3 = new System.Windows.Forms.ToolStripButton();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabDevice = new System.Windows.Forms.TabPage();
            this.pgDevice = new System.Windows.Forms.PropertyGrid();
            this.toolStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabDevice.SuspendLayout();
            this.SuspendLayout();
            // toolStrip1
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnConnect,
            this.btnRidAdd,
            this.btnRidSub,
            this.btnDisp0,
            this.btnDisp1,
            this.btnDisp2,
            this.btnDisp3});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(800, 25);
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
            // tabControl1
            this.tabControl1.Controls.Add(this.tabDevice);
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
            // frmMain
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "frmMain";
            this.Text = "syvidor";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.tabDevice.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnConnect;
        private System.Windows.Forms.ToolStripButton btnRidAdd;
        private System.Windows.Forms.ToolStripButton btnRidSub;
        private System.Windows.Forms.ToolStripButton btnDisp0;
        private System.Windows.Forms.ToolStripButton btnDisp1;
        private System.Windows.Forms.ToolStripButton btnDisp2;
        private System.Windows.Forms.ToolStripButton btnDisp3;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabDevice;
        private System.Windows.Forms.PropertyGrid pgDevice;
    }
}
