/*
 * Runs the main window of a timer client, where every toolbar button and menu item goes through
 * run, so a failed call to the timer shows its message and leaves the window unchanged. Loading
 * connects and starts a one-second status timer whose ticks poll the device and grow a live result
 * in the results list until the run ends. Saved timestamps arrive through events hooked in Load,
 * and they replace the list. The list can be copied in the chosen clipboard format or exported to
 * a workbook. Configuration moves between the device, the property grid and JSON files, and the
 * symbols tab drives a separate image window.
 */
using R3;
using syvidor.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace syvidor
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Send uses the action held here, and the action grid edits this holder, so Send uses
        /// whatever action the grid shows at the moment it is pressed; it starts as R3PStart(0).
        /// </summary>
        private readonly R3PActionHolder action = new R3PActionHolder { Action = new R3PStart(0) };
        /// <summary>
        /// This is the run being followed while the timer reports Running, and null when no run is
        /// live, which is how followRun tells a new run from one already in the list.
        /// </summary>
        private R3Result liveResult;
        /// <summary>
        /// This is the last SplitsChangeEvidence copied into liveResult; it is set to -1 for a new
        /// run so the first poll takes the splits, unless the timer also reports -1.
        /// </summary>
        private int splitsChange;
        /// <summary>
        /// It is true from starting a download until its ready or error event, and while true it
        /// makes the Download button cancel instead of start.
        /// </summary>
        private bool downloading;
        /// <summary>
        /// The Symbols button opens this window; it is null until then, and the symbol handlers
        /// check for that before use.
        /// </summary>
        private frmImage symbolWindow;

        public frmMain()
        {
            InitializeComponent();
            pgAction.SelectedObject = action;
            // The menu checks are set at once, so the Format menu matches the stored settings
            // before any click.
            showSettings();
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            var timer = R3Intf.Instance.ProtocolWrapper;
            // Handlers are attached before connecting, so a download started later reports
            // progress, results and errors to this window; the second progress argument is
            // ignored.
            timer.SavedTimestampsProgress += (percent, prepare) => pbDownload.Value = percent;
            timer.SavedTimestampsReady += showDownload;
            timer.SavedTimestampsDownloadError += downloadFailed;
            // Connecting on load goes through run, so an unreachable timer only shows a message
            // and the window still opens; Connect tries again.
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
                // Only the message is shown and the exception is swallowed, so run returns
                // normally to its caller.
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
            // Assigning the wrapper again and refreshing makes the device grid read every property
            // again.
            pgDevice.SelectedObject = R3Intf.Instance.ProtocolWrapper;
            pgDevice.Refresh();
            // Polling starts only after a successful connect, since a throw above skips this line.
            tmrStatus.Start();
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
            // The += operator reads RaceID and writes it back, so +1 turns 5 into 6; the grid is
            // then refreshed to show the new value.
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

        private void btnSend_Click(object sender, EventArgs e)
        {
            // The action object is passed as the grid holds it now, so edits made in the grid
            // since the last send take effect.
            run(() => R3Intf.Instance.ProtocolWrapper.Act(action.Action));
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            // Reset always sends a new R3PReset(0), whatever the action grid holds.
            run(() => R3Intf.Instance.ProtocolWrapper.Act(new R3PReset(0)));
        }

        // The timer stays stopped after a failure, so its message shows once; Connect starts it again.
        private void tmrStatus_Tick(object sender, EventArgs e)
        {
            run(() =>
            {
                // Because the timer stops before the poll, no tick fires while a failure's message
                // box runs its own message loop.
                tmrStatus.Stop();
                followRun();
                tmrStatus.Start();
            });
        }

        /// <summary>
        /// A run that turns Running joins the results list and follows the timer's splits; once it is
        /// no longer running, it is finished with the timer's own start and stop ticks.
        /// </summary>
        internal void followRun()
        {
            var timer = R3Intf.Instance.ProtocolWrapper;
            // Status is read once into a local, so state, ids and counters in this pass all come
            // from the same object.
            var status = timer.Status;
            if (status.State == R3PState.Running)
            {
                if (liveResult == null)
                {
                    // A new run takes its race id, counters and profile from the status, with the
                    // profile looked up by index in the stored configuration, and its start tick
                    // from the timer.
                    liveResult = new R3Result(status.RaceID, R3Intf.Instance.Config.profile[status.Profile], R3ResultState.Running, timer.TickStart, status.Counters);
                    splitsChange = -1;
                    lbResults.Items.Add(liveResult);
                }
                // Splits are copied only when the evidence value changes, so a tick with no change
                // only reads the status; for example, evidence 3 after 2 copies the gates and
                // repaints.
                if (status.SplitsChangeEvidence != splitsChange)
                {
                    splitsChange = status.SplitsChangeEvidence;
                    liveResult.Splits = timer.Gates.ToArray();
                    liveResult.Counters = status.Counters;
                    lbResults.Refresh();
                }
            }
            else if (liveResult != null)
            {
                // On the first poll after leaving Running, splits and counters are taken one last
                // time, so the finished result holds what was recorded up to the stop.
                liveResult.Splits = timer.Gates.ToArray();
                liveResult.Counters = status.Counters;
                // The duration is TickStop minus TickStart, so 1500 and 61500 give 60000. With
                // Watch race ID on, the result takes the race id the timer shows now instead of
                // the one captured at the start.
                liveResult.FinishMeasurement(timer.TickStop - timer.TickStart, Settings.Default.WatchRID ? status.RaceID : liveResult.id);
                lbResults.Refresh();
                // Auto copy puts only this finished result on the clipboard, in the chosen format.
                if (Settings.Default.AutoCopy)
                    copy(new[] { liveResult });
                // Clearing this field lets the next Running state begin a new result, while the
                // finished one stays in the list.
                liveResult = null;
            }
        }

        // Each result shows whole: its line, then each split on a line of its own. Refresh measures
        // the items again as a live run changes; setting an item again does not under Mono.
        private void lbResults_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            // TrimEnd drops trailing line breaks so they add no empty line, and the height is that
            // of all remaining lines of ToString.
            e.ItemHeight = (int)Math.Ceiling(e.Graphics.MeasureString(lbResults.Items[e.Index].ToString().TrimEnd(), lbResults.Font).Height);
        }

        private void lbResults_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            // Index is -1 when there is nothing to draw, and only the background and focus are
            // drawn.
            if (e.Index >= 0)
                using (var brush = new SolidBrush(e.ForeColor))
                    e.Graphics.DrawString(lbResults.Items[e.Index].ToString(), e.Font, brush, e.Bounds);
            e.DrawFocusRectangle();
        }

        private void mnuConfigRead_Click(object sender, EventArgs e)
        {
            run(readConfig);
        }

        private void readConfig()
        {
            R3Intf.Instance.reloadConfig();
            showConfig(R3Intf.Instance.Config);
        }

        private void mnuConfigWrite_Click(object sender, EventArgs e)
        {
            // Write and Save do nothing until a configuration has been read or opened into the
            // grid.
            var config = pgConfig.SelectedObject as r3EEPROMContent;
            if (config == null)
                return;
            run(() =>
            {
                // After the binary form is written, readConfig reads the configuration back and
                // shows it; a throw in the write skips that read.
                R3Intf.Instance.ProtocolWrapper.EEPROMContent = config.toBinary();
                readConfig();
            });
        }

        private void mnuConfigOpen_Click(object sender, EventArgs e)
        {
            // If reading the file or building the configuration throws, its message shows and the
            // grid keeps its previous configuration.
            using (var dialog = new OpenFileDialog { Filter = "Configuration (*.json)|*.json" })
                if (dialog.ShowDialog() == DialogResult.OK)
                    run(() => showConfig(new r3EEPROMContent(File.ReadAllText(dialog.FileName))));
        }

        private void mnuConfigSave_Click(object sender, EventArgs e)
        {
            var config = pgConfig.SelectedObject as r3EEPROMContent;
            if (config == null)
                return;
            using (var dialog = new SaveFileDialog { Filter = "Configuration (*.json)|*.json" })
                if (dialog.ShowDialog() == DialogResult.OK)
                    run(() => File.WriteAllText(dialog.FileName, config.toJson()));
        }

        private void showConfig(r3EEPROMContent config)
        {
            pgConfig.SelectedObject = config;
            tabControl1.SelectedTab = tabConfig;
        }

        // Pressed again while the download runs, it cancels it.
        private void btnDownload_Click(object sender, EventArgs e)
        {
            if (downloading)
            {
                R3Intf.Instance.ProtocolWrapper.cancelReadoutSavedTimestamps();
                return;
            }
            // Only showDownload or downloadFailed clear this flag again.
            downloading = true;
            R3Intf.Instance.ProtocolWrapper.startReadoutSavedTimestamps();
        }

        private void showDownload(List<R3Result> results)
        {
            downloading = false;
            // Results from the timer replace everything in the list.
            lbResults.Items.Clear();
            lbResults.Items.AddRange(results.ToArray());
            tabControl1.SelectedTab = tabResults;
        }

        private void downloadFailed(string message)
        {
            downloading = false;
            MessageBox.Show(message);
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            using (var dialog = new SaveFileDialog { Filter = "Excel workbook (*.xlsx)|*.xlsx" })
                if (dialog.ShowDialog() == DialogResult.OK)
                    run(() => R3Export.SaveToExcel(lbResults.Items.Cast<R3Result>().ToList(), dialog.FileName));
        }

        // The selected results, or all where none is selected.
        private void btnCopy_Click(object sender, EventArgs e)
        {
            // SelectedItems is cast to IList so both branches share one type, and the lambda
            // enumerates it later, inside run.
            IList results = lbResults.SelectedItems.Count > 0 ? (IList)lbResults.SelectedItems : lbResults.Items;
            run(() => copy(results.Cast<R3Result>()));
        }

        private void copy(IEnumerable<R3Result> results)
        {
            // The stored int is cast straight to the format enum, so the menu Tags 0 to 4 must
            // match its values.
            var format = (R3Result.R3ResultClipboardFormat)Settings.Default.CopyResultFormat;
            string text = string.Join(Environment.NewLine, results.Select(r => r.ToClipboardString(format)));
            // No results give empty text, which Clipboard.SetText refuses, so in that case nothing
            // is copied.
            if (text.Length > 0)
                Clipboard.SetText(text);
        }

        // The format items carry their R3ResultClipboardFormat in Tag.
        private void mnuFormat_Click(object sender, EventArgs e)
        {
            Settings.Default.CopyResultFormat = (int)((ToolStripMenuItem)sender).Tag;
            // Each settings change is saved at once, and the menu checks are redrawn from the
            // stored values.
            saveSettings();
        }

        private void mnuAutoCopy_Click(object sender, EventArgs e)
        {
            Settings.Default.AutoCopy = !Settings.Default.AutoCopy;
            saveSettings();
        }

        private void mnuWatchRID_Click(object sender, EventArgs e)
        {
            Settings.Default.WatchRID = !Settings.Default.WatchRID;
            saveSettings();
        }

        private void saveSettings()
        {
            Settings.Default.Save();
            showSettings();
        }

        private void showSettings()
        {
            foreach (var item in new[] { mnuFormat0, mnuFormat1, mnuFormat2, mnuFormat3, mnuFormat4 })
                item.Checked = (int)item.Tag == Settings.Default.CopyResultFormat;
            mnuAutoCopy.Checked = Settings.Default.AutoCopy;
            mnuWatchRID.Checked = Settings.Default.WatchRID;
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // This clears the device's memory only after Yes, and the list in the window is left
            // as it is.
            if (MessageBox.Show("Delete all results in the timer's memory?", Text, MessageBoxButtons.YesNo) == DialogResult.Yes)
                run(R3Intf.Instance.ProtocolWrapper.clearResultsMemory);
        }

        private void btnEDWrite_Click(object sender, EventArgs e)
        {
            // numDisplay allows 0 to 7, which bounds the display index passed to EDWrite.
            run(() => R3Intf.Instance.ProtocolWrapper.EDWrite((int)numDisplay.Value, txtDisplay.Text));
        }

        private void btnEDName_Click(object sender, EventArgs e)
        {
            run(() => R3Intf.Instance.ProtocolWrapper.EDName(txtDisplay.Text));
        }

        private void btnSymbols_Click(object sender, EventArgs e)
        {
            // Each press opens a new symbol window, resets it to its default and lists its symbols
            // by Tag.
            symbolWindow = new frmImage("");
            symbolWindow.Show();
            symbolWindow.setDefault();
            showSymbols();
            tabControl1.SelectedTab = tabSymbols;
        }

        private void showSymbols()
        {
            lbSymbols.Items.Clear();
            // List positions follow the getSymbols order, and the selection and Move up handlers
            // use a list index as the symbol's index.
            lbSymbols.Items.AddRange(symbolWindow.getSymbols().Select(s => s.Tag).ToArray());
        }

        // showSymbol throws on an empty list, so the symbol buttons do nothing without symbols.
        private bool hasSymbols
        {
            get { return symbolWindow != null && symbolWindow.getSymbols().Count > 0; }
        }

        private void lbSymbols_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!hasSymbols || lbSymbols.SelectedIndex < 0)
                return;
            symbolWindow.setIndex(lbSymbols.SelectedIndex);
            symbolWindow.showSymbol();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            if (!hasSymbols)
                return;
            symbolWindow.nextIndex();
            symbolWindow.showSymbol();
        }

        private void btnDefault_Click(object sender, EventArgs e)
        {
            if (symbolWindow != null)
                symbolWindow.setDefault();
        }

        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            int i = lbSymbols.SelectedIndex;
            if (!hasSymbols || i < 1)
                return;
            // The selected symbol moves one place up, so index 3 goes to 2; the list is then
            // rebuilt and the symbol selected again at its new position. The first item (0) or no
            // selection (-1) cannot move.
            symbolWindow.changeOrder(i - 1, symbolWindow.getSymbols()[i]);
            showSymbols();
            lbSymbols.SelectedIndex = i - 1;
        }
    }

    /// <summary>
    /// The object of the action grid: R3PAction's editor picks the type of its one property.
    /// </summary>
    public class R3PActionHolder
    {
        public R3PAction Action { get; set; }
    }
}
