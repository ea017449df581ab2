using R3;
using System;
using System.Windows.Forms;

namespace syvidor
{
    public partial class frmMain : Form
    {
        public frmMain()
        {
            InitializeComponent();
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            run(connect);
        }

        /// <summary>
        /// Shows the message of a failed call to the timer and leaves the window as it was.
        /// </summary>
        private void run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Goes online while offline; online, it only reads the timer's values again.
        /// </summary>
        private void connect()
        {
            if (!R3Intf.Instance.comms.isOnline)
                R3Intf.Instance.comms.isOnline = true;
            pgDevice.SelectedObject = R3Intf.Instance.ProtocolWrapper;
            pgDevice.Refresh();
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            run(connect);
        }

        private void btnRidAdd_Click(object sender, EventArgs e)
        {
            run(() => changeRaceID(1));
        }

        private void btnRidSub_Click(object sender, EventArgs e)
        {
            run(() => changeRaceID(-1));
        }

        private void changeRaceID(int step)
        {
            R3Intf.Instance.ProtocolWrapper.RaceID += step;
            pgDevice.Refresh();
        }

        // disp0 to disp3 carry their display mode in Tag.
        private void btnDisp_Click(object sender, EventArgs e)
        {
            run(() =>
            {
                R3Intf.Instance.ProtocolWrapper.ExtDispMode = (R3PExtDispMode)((ToolStripButton)sender).Tag;
                pgDevice.Refresh();
            });
        }
    }
}
