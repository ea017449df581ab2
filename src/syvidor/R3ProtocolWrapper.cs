/*
 * Turns device queries and commands into request strings sent through one shared R3Comms channel.
 * Most queries end in "?" and go through ReceiveValue, and setters go through SendValue. Nothing
 * is cached, so every getter access makes a fresh round trip. Reply strings are parsed here or
 * passed to the constructors of the status, gate and profile types. The saved-results download
 * runs on a BackgroundWorker: startReadoutSavedTimestamps creates it, doSavedTimestampsReadout
 * reads an index area and then the record area, and the outcome comes back through the
 * SavedTimestampsProgress, SavedTimestampsReady and SavedTimestampsDownloadError events.
 */
namespace syvidor
{
    using R3;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Wrapper around RM3 Protocol.
    /// </summary>
    public class R3ProtocolWrapper
    {
        /// <summary>
        /// Set once in the constructor; every request and log line in this class goes through it.
        /// </summary>
        R3Comms comms;
        /// <summary>
        /// The most recently started readout worker. It is null until the first start and is
        /// replaced on each later start.
        /// </summary>
        BackgroundWorker bwReader;

        public R3ProtocolWrapper(R3Comms comms)
        {
            this.comms = comms;
        }

        /// <summary>
        /// Current Tick Count (RX)
        /// </summary>
        public TimeSpan Tick { get { return comms.ReceiveValue<TimeSpan>("TICK?"); } }

        /// <summary>
        /// Tick Count of proper start of Timing process (RX)
        /// </summary>
        public TimeSpan TickStart { get { return comms.ReceiveValue<TimeSpan>("TICK_START?"); } }

        /// <summary>
        /// Tick Count of proper end of Timing process (RX)
        /// </summary>
        public TimeSpan TickStop { get { return comms.ReceiveValue<TimeSpan>("TICK_STOP?"); } }

        /// <summary>
        /// ID of current profile (RW)
        /// </summary>
        public int Profile { get { return comms.ReceiveValue<int>("PROFILE?"); } set { comms.SendValue("PROFILE", value.ToString()); } }

        /// <summary>
        /// Version (RX)
        /// </summary>
        public string Version { get { return comms.ReceiveValue<string>("VERSION"); } }

        /// <summary>
        /// Returns type of device (RX)
        /// </summary>
        public string Device { get { return comms.ReceiveValue<string>("DEVICE"); } }

        /// <summary>
        /// Name of current profile (RX)
        /// </summary>
        public string ProfileName { get { return comms.ReceiveValue<string>("PRNAME?"); } }

        /// <summary>
        /// Sends two queries, with argument 0 and then 1, and appends both parsed lists to one
        /// result. The entries from argument 0 come first.
        /// </summary>
        public List<R3PInputStatus> InputStatus {
            get {
                var retList = new List<R3PInputStatus>();

                string wiredInputsList = comms.ReceiveValue<string>("INPUTS?0");
                string wirelessInputsList = comms.ReceiveValue<string>("INPUTS?1");

                processInputsList(retList, wiredInputsList, R3PInputKind.Wired);
                processInputsList(retList, wirelessInputsList, R3PInputKind.Wireless);

                return retList;
            }

            set { }
        }

        /// <summary>
        /// The reply is split on both ',' and ';'. Item 0 is the entry count, and each entry then
        /// takes three consecutive items: two ints, a uint, and a 1-based position. For
        /// "3,1,1,1,2,1,1,7,0,0" the count is 3, giving entries (1,1,1), (2,1,1) and (7,0,0) at
        /// positions 1, 2 and 3.
        /// </summary>
        private static void processInputsList(List<R3PInputStatus> list, string inputsList, R3PInputKind ik)
        {
            // 1,3,0,0, = functions X (CIN,Link,Used,Reserved)
            // 3,1,1,1,2,1,1,7,0,0 = inputs entries X
            var items = inputsList.Split(',', ';');
            // An empty reply splits to a single "" and int.Parse throws a FormatException. A count
            // larger than the items present throws an IndexOutOfRangeException inside the loop.
            int count = int.Parse(items[0]);
            for (int i = 0; i < count; i++)
            {
                R3PInputStatus s = new R3PInputStatus(
                        ik,
                        int.Parse(items[1 + i * 3]),
                        int.Parse(items[2 + i * 3]),
                        uint.Parse(items[3 + i * 3]),
                        i + 1
                    );

                list.Add(s);
            }

        }

        /// <summary>
        /// Bitfield, which displays are connected to the timer.
        /// Positon = external display ID (0-7)
        /// </summary>
        public bool[] ExtDispConnectionsBitfield
        {
            get
            {
                // The reply is a decimal number whose low 8 bits are tested one by one. For
                // example, 5 (binary 101) marks displays 0 and 2 as connected, and bits above bit
                // 7 are ignored.
                var val = int.Parse(comms.ReceiveValue<string>("EDISP?"));
                bool[] retval = new bool[8];

                for (int i = 0; i < 8; i++)
                    retval[i] = ((val & (1 << i)) > 0);

                return retval;
            }
        }

        /// <summary>
        /// Clear display after start/in run mode (RW)
        /// 0 - Don’t clear display
        /// 1 - Clear
        /// 2 - Only Clear External Displays(Only Internal Log)
        /// 3 - Only Clear Internal Displays(Only External Log)
        /// </summary>
        public int ExtDispDrawFormat
        {
            get
            {
                // The value is neither checked nor mapped; the reply number comes back as is, and
                // the setter sends any int as decimal text.
                return comms.ReceiveValue<int>("EDDRAW?");
            }
            set { comms.SendValue("EDDRAW", value.ToString()); }
        }

        /// <summary>
        /// The current race id ( 0 – 65535, default: 0 ) (RW)
        /// </summary>
        public int RaceID
        {
            get
            {
                // Neither direction enforces the 0–65535 range; the setter sends whatever int it
                // is given.
                return comms.ReceiveValue<int>("RID?");
            }
            set { comms.SendValue("RID", value.ToString()); }
        }

        /// <summary>
        /// Display mode of the external displays or apps (RW)
        /// </summary>
        public R3PExtDispMode ExtDispMode
        {
            get
            {
                // The cast does not validate, so a reply number outside 0–3 yields an
                // R3PExtDispMode with no named member.
                return (R3PExtDispMode)comms.ReceiveValue<int>("EDMODE?");
            }
            set { comms.SendValue("EDMODE", ((int)value).ToString()); }
        }

        /// <summary>
        /// True, if any operations by Control software are locked at the moment (Firmware >= 2165.0)  (RW)
        /// It may be necessary to set Block=false to unlock RM3.
        /// </summary>
        public bool Block
        {
            get
            {
                // Any positive reply counts as blocked, and zero or a negative reply counts as
                // unblocked.
                return comms.ReceiveValue<int>("BLOCK?") > 0;
            }
            set { comms.SendValue("BLOCK", value ? "1" : "0"); }
        }

        /// <summary>
        /// Returns a struct of the power status of the main unit (RX)
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public R3PMainUnitPowerStatus MainUnitPowerStatus {
            get {
                // Each access sends a new POWER? query and hands the raw reply to the struct's
                // constructor for parsing.
                return new R3PMainUnitPowerStatus(comms.ReceiveValue<string>("POWER?"));
            }
        }

        /// <summary>
        /// Returns multi-line status information with important data (RX)
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public R3PStatus Status
        {
            get {
                // Each access sends PING and parses the reply into R3PStatus.
                return new R3PStatus(comms.ReceiveValue<string>("PING"));
            }
        }

        public List<R3PGate> Gates {
            get {
                // The reply is split on ';', the first segment is always skipped, and blank
                // segments are dropped. "x;a;;b" yields gates built from "a" and "b", while a
                // reply with no ';' gives an empty list.
                var gatesString = comms.ReceiveValue<string>("GATES?");
                var splitList = gatesString.Split(';');
                var retList = new List<R3PGate>();
                if (splitList.Length > 1)
                    foreach (var item in splitList.Skip(1)) {
                        if (item.Trim().Length > 0)
                            retList.Add(new R3PGate(item));
                    }
                return retList;
            }

            set { }
        }

        /// <summary>
        /// Read device results (last 20) and settings from EEPROM (RW)
        /// </summary>
        public byte[] EEPROMContent
        {
            // Reads 4096 bytes as eight 512-byte chunks at offsets 0, 512 … 3584. The first
            // character of each reply is dropped before Base64 decoding. Writing 512 bytes needs
            // each decoded chunk to hold at least that many, otherwise Write throws.
            get {
                using (MemoryStream ms = new MemoryStream(4096)) {
                    int position = 0;
                    do {
                        var retString = comms.ReceiveValue<string>("EEREAD?" + position.ToString() + ",512").Substring(1).Trim();
                        var data = Convert.FromBase64String(retString);
                        ms.Write(data, 0, 512);
                        position += 512;
                    } while (position < 4096);
                    return ms.ToArray();
                }
            }
            // Sends the array in 512-byte chunks, each tagged "offset,length", with the last chunk
            // possibly shorter. 1000 bytes go as "0,512" and then "512,488". Because the loop
            // tests at its end, an empty array still sends one EEWRITE with length 0.
            set {
                if (value.Length > 4096)
                    throw new Exception("EEPROM content longer than 4096 bytes");

                int position = 0;

                do {
                    var chunkToSend = value.Skip(position).Take(Math.Min(512, value.Length - position)).ToArray();

                    comms.SendValueBase64("EEWRITE", position.ToString() + "," + chunkToSend.Length.ToString(), chunkToSend, 15000);

                    Log("Eeprom write..."+position.ToString());

                    position += 512;
                } while (position < value.Length);
            }
        }

        /// <summary>
        /// Information about the current profile (RX)
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public R3PProfileInfo ProfileInfo
        {
            get { return new R3PProfileInfo( comms.ReceiveValue<string>("PRINFO?")); }
        }

        public delegate void SavedTSProgressEvent(int percent, bool prepare);
        public event SavedTSProgressEvent SavedTimestampsProgress;
        /// <summary>
        /// Raises the event only when there are subscribers. Because the method is virtual, a
        /// subclass can intercept progress.
        /// </summary>
        protected internal virtual void OnSavedTimestampsProgress(int percent, bool prepare)
        {
            if (SavedTimestampsProgress != null)
                SavedTimestampsProgress(percent, prepare);
        }

        public delegate void SavedTSReady(List<R3Result> results);
        public delegate void SavedTSDownloadError(string message);
        public event SavedTSReady SavedTimestampsReady;
        public event SavedTSDownloadError SavedTimestampsDownloadError;


        /// <summary>
        /// The previous worker is only asked to cancel and is not awaited. Its completion still
        /// reaches BwReader_RunWorkerCompleted, which then raises the error event with "Cancelled".
        /// </summary>
        public void startReadoutSavedTimestamps()
        {
            if (bwReader != null)
                bwReader.CancelAsync();
            

            // A new worker is created for every run, so RunWorkerAsync never finds this worker
            // already busy.
            bwReader = new BackgroundWorker();
            bwReader.WorkerReportsProgress = true;
            bwReader.WorkerSupportsCancellation = true;
            bwReader.DoWork += doSavedTimestampsReadout;
            bwReader.ProgressChanged += OnProgress;
            bwReader.RunWorkerCompleted += BwReader_RunWorkerCompleted;
            bwReader.RunWorkerAsync();
            
        }

        /// <summary>
        /// There are three outcomes: cancellation raises the error event with "Cancelled", a result
        /// list raises the ready event, and any other result, which is an exception message, is
        /// passed on as the error text. e.Cancelled is checked first because reading e.Result on a
        /// cancelled worker throws.
        /// </summary>
        private void BwReader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
                {
                    if (SavedTimestampsDownloadError != null)
                        SavedTimestampsDownloadError("Cancelled");
                }
                else
                    if (e.Result is List<R3Result>)
                    {
                        if (SavedTimestampsReady != null)
                            SavedTimestampsReady(e.Result as List<R3Result>);
                    }
                    else
                    {
                        if (SavedTimestampsDownloadError != null)
                            SavedTimestampsDownloadError(e.Result as string);
                    }
            
        }

        /// <summary>
        /// Every progress report is forwarded with prepare set to true.
        /// </summary>
        private void OnProgress(object sender, ProgressChangedEventArgs e)
        {
            OnSavedTimestampsProgress(e.ProgressPercentage, true);
        }

        /// <summary>
        /// Only requests cancellation. The worker stops at its next check inside one of its loops,
        /// and the error event then reports "Cancelled".
        /// </summary>
        public void cancelReadoutSavedTimestamps()
        {
            if (bwReader != null)
            {
                bwReader.CancelAsync();
            }
        }

        private void doSavedTimestampsReadout(object sender, DoWorkEventArgs e)
        {
            // Its own worker, not the field, which a later start replaces.
            BackgroundWorker worker = (BackgroundWorker)sender;
            // Sized to the first 256 KiB area of device memory, which holds the index of record
            // positions.
            MemoryStream ms = new MemoryStream(256 * 1024);
            List<R3Result> rslts = new List<R3Result>();
            try
            {
                int position = 0;
                do
                {


                    // Like the EEPROM reader, this drops the first reply character, decodes
                    // Base64, and appends exactly 512 bytes.
                    var retString = comms.ReceiveValue<string>("EXTREAD?" + position.ToString() + ",512").Substring(1).Trim();
                    var data = Convert.FromBase64String(retString);
                    ms.Write(data, 0, 512);

                    if (data[511] == 0xFF && data[510] == 0xFF && data[509] == 0xFF && data[508] == 0xFF) // No block = finished.
                    {
                        // The end-marked block has already been written to ms, so the 0xFFFFFFFF
                        // entry it carries is there for the index loop below to stop on.
                        break;
                    }

                    position += 512;


                    // This phase covers 0–20% of progress: position × 20 / 262144, so 131072 bytes
                    // read reports 10%.
                    worker.ReportProgress((int)Math.Round(position * 20.0 / 1024.0 / 256.0));
                    // Setting e.Cancel ends the do-while and skips the whole parsing phase.
                    if (worker.CancellationPending)
                        e.Cancel = true;
                } while (position < 256 * 1024 && !e.Cancel);

                if (!e.Cancel)
                {
                    MemoryStream ms2 = new MemoryStream();
                    ms.Seek(0, SeekOrigin.Begin);
                    BinaryReader br1 = new BinaryReader(ms);
                    PaddedStringBinaryReader br2 = new PaddedStringBinaryReader(ms2);

                    // A mismatch throws into the catch below, so the caller receives this message
                    // through the error event.
                    if (br1.ReadUInt32() != 0x01726D74)
                        throw new Exception("Version identifier at the beginning of data incorrect.");

                    // ms2 mirrors device memory from address 262144 onward, and this is the next
                    // device address to fetch into it.
                    int ms2_position = 256 * 1024;

                    while (br1.BaseStream.Position != br1.BaseStream.Length && !e.Cancel)
                    {
                        // Each index entry is an absolute device address of one record, so its
                        // offset in ms2 is the address minus 262144. An address of 263144, for
                        // instance, becomes offset 1000.
                        UInt32 finishedpos = br1.ReadUInt32();
                        if (finishedpos == 0xFFFFFFFF)
                            break;
                        Log("EXTEE readout position: " + finishedpos);

                        // Fetches blocks until ms2 holds at least 2048 bytes past the record
                        // start, with the comparison capped at 32 MiB. For offset 1000 fetching
                        // stops at 3072 bytes (six blocks), since 3072 − 2048 = 1024 ≥ 1000. When
                        // ms2 is empty, its length minus 2048 is negative, so fetching always
                        // starts.
                        while ((finishedpos - 256u * 1024u) > Math.Min(32 * 1024 * 1024, (ms2.Length - 2048)))
                        {
                            var retString = comms.ReceiveValue<string>("EXTREAD?" + ms2_position.ToString() + ",512").Substring(1).Trim();
                            var data = Convert.FromBase64String(retString);
                            ms2.Seek(0, SeekOrigin.End);
                            ms2.Write(data, 0, 512);
                            ms2_position += 512;

                            if (worker.CancellationPending)
                            {
                                e.Cancel = true;
                                break;
                            }
                        }

                        // Blocks are appended at the end, so the reader must seek back to the
                        // record's own offset before parsing.
                        ms2.Seek(finishedpos - 256u * 1024u, SeekOrigin.Begin);

                        R3Result r = new R3Result();
                        // The record header is 32 bytes: split count, 16-byte name, limit, id,
                        // display bits, two counters and 5 skipped bytes. Each split adds 8 bytes,
                        // so the 2048-byte lookahead fits 252 splits.
                        int calculatedResults = br2.ReadUInt16();
                        r.usedProfile.name = br2.ReadPaddedString(16);
                        var tempLimitSecsWithCountdownFlag = br2.ReadInt32();
                        // A single int carries both values: any positive number sets countdown,
                        // and the same number is kept as the limit.
                        r.usedProfile.countdown = tempLimitSecsWithCountdownFlag > 0;
                        r.usedProfile.limit = tempLimitSecsWithCountdownFlag;
                        r.id = br2.ReadUInt16();
                        var tempdispbits = br2.ReadByte();
                        // The low 2 bits give the decimals and the rest give the display. For
                        // example, 0x0B gives dispdec 3 and display 2.
                        r.usedProfile.dispdec = tempdispbits & 3;
                        r.usedProfile.display = tempdispbits >> 2;
                        r.Counters = new int[2];
                        r.Counters[0] = br2.ReadByte();
                        r.Counters[1] = br2.ReadByte();
                        br2.ReadBytes(5);

                        r.Splits = new R3PGate[calculatedResults];

                        for (int i = 0; i < calculatedResults; i++)
                        {
                            r.Splits[i] = new R3PGate();
                            // The stored value is in milliseconds; multiplying by 10000 converts
                            // it to 100-ns ticks, so 65432 becomes 65.432 s.
                            r.Splits[i].ResultTime = new TimeSpan((long)br2.ReadUInt32() * 10000);
                            r.Splits[i].GateID = br2.ReadByte();
                            if (r.Splits[i].GateID == 241) // Finish time (absolute time)
                                r.totalTime = r.Splits[i].ResultTime;
                            // If no split has gate 241, totalTime stays at the zero value set by
                            // the constructor.
                            r.Splits[i].LaneID = br2.ReadByte();
                            r.Splits[i].InputID = br2.ReadByte();
                            br2.ReadByte();
                        }

                        r.state = R3ResultState.Saved;
                        rslts.Add(r);

                        // This phase covers 20–100% of progress, by index read position over index
                        // length; halfway through the index reports 60%.
                        worker.ReportProgress((int)Math.Round(20.0 + br1.BaseStream.Position * 80.0 / br1.BaseStream.Length));
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure, including a bad header, a decode error or an exception from comms,
                // becomes the result string, and parsed results are dropped.
                e.Result = ex.Message;
                return;
            }

            if (!e.Cancel)
            {
                e.Result = rslts;
                // Logs through the singleton's wrapper rather than through this instance.
                R3.R3Intf.Instance.ProtocolWrapper.Log("BW readout finished");
            }
            else
            {
                e.Result = "Cancelled";
                R3.R3Intf.Instance.ProtocolWrapper.Log("BW readout cancelled");
            }
        }


        public void Act(int action, uint parameter)
        {
            // Sends the action and its parameter as one comma-separated argument, for example
            // "ACT" with "3,0".
            comms.SendValue("ACT", action.ToString() + "," + parameter.ToString()); 
        }

        internal void Log(string v)
        {
            // Writes straight to the channel's log, so readout messages end up in the same log as
            // the comms traffic.
            comms.log.writeLine(v);
        }

        /// <summary>
        /// Unpacks the prepared action's ID and computed parameter into the numeric overload.
        /// </summary>
        internal void Act(R3PAction preparedAction)
        {
            Act(preparedAction.actionID, preparedAction.getParameter());
        }

        internal void EDWrite(int displayNo, string text)
        {
            // The display number goes as the plain argument and the text as the Base64 payload.
            comms.SendValueBase64("EDWRITE", displayNo.ToString(), text);
        }

        internal void EDName(string name)
        {
            // Names longer than 15 characters are cut to their first 15. A null name is passed
            // through unchanged.
            if (name != null && name.Length > 15)
                name = name.Substring(0, 15);

            comms.SendValueBase64("EDNAME", "", name);
        }

        internal void clearResultsMemory()
        {
            // Sends the raw command text directly rather than through the value helpers, with 3000
            // as the second argument.
            comms.Send("#EXTERASE", 3000);
        }
    }
}
