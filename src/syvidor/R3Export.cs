/*
 * Builds an Excel workbook of race results from a list of R3Result objects and saves it to the
 * given file. A first pass over all results finds, for each gate and lane pair, the largest number
 * of split times any single racer recorded there. That count decides how many split columns the
 * pair gets. A second pass writes one row per racer and places each split into the first empty
 * column of its gate and lane. GVCHolder holds the per-racer counts and SplitColumnData holds the
 * per-pair maxima, and SplitColumnData also builds the column header text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using ClosedXML.Excel;

namespace syvidor
{
    static class R3Export
    {
        
        public static void SaveToExcel(List< R3Result> results, String FileName)
        {
            using (XLWorkbook wb = new XLWorkbook())
            {
                var ws = wb.Worksheets.Add("R3 Results");
                ws.Cell(1, 1).Value = "R3 Results";
                ws.Cell(5, 1).Value = "Results List Line";
                ws.Cell(5, 2).Value = "Racer ID";
                ws.Cell(5, 3).Value = "Total Time";
                ws.Cell(5, 4).Value = "Counter 1";
                ws.Cell(5, 5).Value = "Counter 2";
                ws.Cell(5, 6).Value = "Profile";
                var descDict = new Dictionary<Tuple<int, int ,int>, int>();
                var gvchList = new List<GVCHolder>();

                foreach(R3Result r3r in results)
                {
                    // For one racer, splits are grouped by the key GateID + LaneID * 256, so each
                    // group is one gate and lane pair, and the group size is how often that racer
                    // hit it.
                    gvchList.AddRange(r3r.Splits.GroupBy(x => x.GateID + x.LaneID * 256).Select(g => new GVCHolder(g.First().GateID, g.First().LaneID, g.Count())));
                }

                var splitColumnData = new List<SplitColumnData>();
                // Counts from all racers are merged per pair, keeping the maximum. For example,
                // racer A with 2 hits and racer B with 3 hits on gate 1 lane 0 give 3 columns.
                // Pairs are ordered by gate, then count, then lane.
                splitColumnData.AddRange(gvchList.GroupBy(x => x.GateID + x.LaneID * 256).Select(g => new SplitColumnData(g.First().GateID, g.First().LaneID, g.Max(s => s.Count))).OrderBy(x => x.gateID*65536+ x.count*256 + x.laneID));
                // Columns 1 to 6 hold the fixed racer fields, so split columns start at 7.
                int splitColumnCounter = 7;
            
            

                for(int i = 0; i < splitColumnData.Count();i++)
                {
                    for (int alternative = 1; alternative <= splitColumnData[i].count; alternative++)
                    {
                        // Header example: gate 1, lane 0, second alternative gives "Split B (0)
                        // [2]".
                        ws.Cell(5, splitColumnCounter).Value = splitColumnData[i].gateIDToString() + " (" + splitColumnData[i].laneID
                            + ") [" + alternative + "]";
                        // The key uses a zero-based alternative index, so the lookup loop below
                        // starts at 0.
                        descDict.Add(new Tuple<int, int, int>( splitColumnData[i].gateID, splitColumnData[i].laneID, alternative - 1), splitColumnCounter);
                        splitColumnCounter++;

                    }
                }


                int row = 6;
            
                foreach( R3Result r3r in results)
                {
                    // The list line is the racer's one-based position in results.
                    ws.Cell(row, 1).Value = (results.IndexOf(r3r) + 1).ToString();
                    ws.Cell(row, 2).Value = r3r.id.ToString(); //RACER ID
                    ws.Cell(row, 3).Value = r3r.totalTime;
                    ws.Cell(row, 3).Style.DateFormat.SetFormat("hh:mm:ss.000");
                    ws.Cell(row, 4).Value = r3r.Counters[0];
                    ws.Cell(row, 5).Value = r3r.Counters[1];
                    ws.Cell(row, 6).Value = r3r.usedProfile.name;
               

                    foreach (R3PGate split in r3r.Splits)
                    {
                        int columnKeyToUse = -1;
                        int alternative = 0;
                        // Tries alternatives 0, 1, 2… for this gate and lane until an empty cell
                        // turns up. The loop ends when the key is missing from descDict.
                        while(descDict.TryGetValue(new Tuple<int, int, int>(split.GateID, split.LaneID, alternative), out columnKeyToUse )) {
                            if(ws.Cell(row, columnKeyToUse).Value == null || ws.Cell(row, columnKeyToUse).Value.ToString() == "")
                            {

                                ws.Cell(row, columnKeyToUse).Value = split.ResultTime; //THE TIME
                                ws.Cell(row, columnKeyToUse).Style.DateFormat.SetFormat("hh:mm:ss.000");
                                ws.Cell(row, columnKeyToUse).Comment.AddText("Input:" + split.InputIDToString()); //Detailed info for cells
                                break;
                            }
                            alternative++; //try next alternative
                        }
                    }
                    row++;
                
                }
                // Widths are fitted before rows 2 and 3 get their long text, so that text does not
                // widen column 1.
                ws.Columns().AdjustToContents();

                ws.Cell(2, 1).Value = "Download time: " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                // Reads the name and firmware version from the R3Intf singleton, which must
                // already hold a loaded config and protocol wrapper.
                ws.Cell(3, 1).Value = "R3 Unit: " + R3.R3Intf.Instance.Config.config.name.Trim() + ", control Unit FW version: " + R3.R3Intf.Instance.ProtocolWrapper.Version.Trim();
                wb.SaveAs(FileName);
            }
        }

    }
    /// <summary>
    /// Per-racer count of splits for one gate and lane pair, used only as input to the per-pair
    /// maximum.
    /// </summary>
    class GVCHolder
    {
        public int GateID;
        public int LaneID;
        public int Count;
        public GVCHolder(int gateID, int laneID, int count)
        {
            this.GateID = gateID;
            this.LaneID = laneID;
            this.Count = count;
        }
    }
    /// <summary>
    /// One gate and lane pair with the largest per-racer split count, which is the number of export
    /// columns it gets.
    /// </summary>
    class SplitColumnData
    {
        public int count;
        public int gateID;
        public int laneID;
        public SplitColumnData(int gateID, int laneID, int count)
        {
            this.gateID = gateID;
            this.laneID = laneID;
            this.count = count;
        }
        /// <summary>
        /// 240 and 241 are named outright. IDs 33 to 63 are the normal gate ID - 32 with a
        /// revocation suffix; for example, 34 gives "Split C Revocation ". IDs below 32 are normal
        /// gates. All other IDs, 32 included, fall through to the numeric text.
        /// </summary>
        internal String gateIDToString()
        {
            if (gateID == 240)
                return "START";
            else if (gateID == 241)
                return "FINISH";
            else if (gateID > 32 && gateID < 64)
                return describeNormalGate(gateID - 32) + " Revocation ";
            else if (gateID < 32)
            {
                return describeNormalGate(gateID);
            }
            return "Split Gate ID " + gateID;
        }
        /// <summary>
        /// 6 and 7 are the counters. Any other ID is a letter counted from 'A', so 0 gives "Split
        /// A" and 2 gives "Split C".
        /// </summary>
        static string describeNormalGate(int id)
        {
            if (id == 6)
                return "Counter 1";
            else if (id == 7)
                return "Counter 2";
            else
                return "Split " + (char)(id + 65);
        }
    }
}
