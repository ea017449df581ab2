// Stand-in for the R3 timekeeper device (see Program.cs): its state and its answers to the protocol.
// Every answer is computed from that state and from what was sent; nothing is canned.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace R3Device
{
	class R3Device
	{
		const int ImageSize = 4096;
		const int IndexSize = 256 * 1024;
		const uint ResultsMagic = 0x01726D74;
		const int Ready = 0, Running = 1, Stopped = 2, Blocked = 3;
		static readonly Encoding cp1250 = Encoding.GetEncoding(1250);

		readonly Stopwatch clock = Stopwatch.StartNew();
		readonly byte[] image = new byte[ImageSize];
		byte[] results;
		int savedRuns, nextRecord;

		int state = Ready;
		long tickStart, tickStop;
		int splitChanges;
		readonly int[] counters = new int[2];
		readonly List<int[]> splits = new List<int[]>(); // ms from start, gate, lane, input
		int extDispDraw, extDispMode, block;
		readonly int displays = 1;
		readonly bool charging = true;
		readonly int batteryPercent = 100;

		public R3Device()
		{
			for (int i = 0; i < ImageSize; i++)
				image[i] = 0xFF;
			var w = new BinaryWriter(new MemoryStream(image));
			w.Write((byte)0x41);
			w.Write(padded("R3 STAND-IN", 16));
			w.Write((byte)5);      // channel
			w.Write((byte)0);      // profile
			w.Write((ushort)1);    // race id
			w.Write((byte)2);      // profile count
			w.Write(new byte[10]);
			writeProfile(w, "Count up", 0, 3 << 2 | 2, 0, new[] { new[] { 0, 0, 1, 0 }, new[] { 0, 1, 2, 0 } });
			writeProfile(w, "Countdown", 1, 1 << 2 | 1, 60, new[] { new[] { 1, 0, 5, 0 }, new[] { 0, 2, 4, 1 } });
			eraseResults();
		}

		// inputs: type, id, action, param
		static void writeProfile(BinaryWriter w, string name, int flags, int display, int limit, int[][] inputs)
		{
			w.Write(padded(name, 16));
			w.Write((byte)inputs.Length);
			w.Write((byte)flags);
			w.Write((byte)display);
			w.Write((uint)limit);
			w.Write((byte)1);      // external display mode
			w.Write(new byte[8]);
			foreach (var input in inputs)
			{
				w.Write((byte)(input[0] << 6 | input[1]));
				w.Write((byte)0xFF); // no "and" input
				w.Write((ushort)500);
				w.Write((byte)input[2]);
				w.Write((uint)input[3]);
				w.Write((byte)0);
				w.Write(new byte[6]);
			}
		}

		static byte[] padded(string text, int length)
		{
			var bytes = new byte[length];
			var encoded = cp1250.GetBytes(text);
			Array.Copy(encoded, bytes, Math.Min(length, encoded.Length));
			return bytes;
		}

		long now { get { return clock.ElapsedMilliseconds; } }

		int profileCount { get { return image[21]; } }

		int profile { get { return image[18]; } set { image[18] = (byte)value; } }

		int raceId
		{
			get { return BitConverter.ToUInt16(image, 19); }
			set { BitConverter.GetBytes((ushort)value).CopyTo(image, 19); }
		}

		int profileOffset
		{
			get
			{
				int offset = 32;
				for (int i = 0; i < profile; i++)
					offset += 32 + 16 * image[offset + 16];
				return offset;
			}
		}

		string profileName { get { return cp1250.GetString(image, profileOffset, 16).TrimEnd('\0'); } }

		int profileFlags { get { return image[profileOffset + 17]; } }

		int profileLimit { get { return (int)BitConverter.ToUInt32(image, profileOffset + 19); } }

		// type, id, action, param of each input of the current profile
		IEnumerable<int[]> inputs
		{
			get
			{
				int offset = profileOffset;
				for (int i = 0; i < image[offset + 16]; i++)
				{
					int at = offset + 32 + 16 * i;
					yield return new[] { image[at] >> 6, image[at] & 0x3F, image[at + 4], (int)BitConverter.ToUInt32(image, at + 5) };
				}
			}
		}

		public string Answer(string line)
		{
			// a blank line gets a blank line back
			if (line == "")
				return "";
			if (!line.StartsWith("#"))
				return "ERROR not a request: " + line;
			string request = line.Substring(1);
			int at = request.IndexOfAny(new[] { '?', '=' });
			string name = at < 0 ? request : request.Substring(0, at + 1);
			string arg = at < 0 ? "" : request.Substring(at + 1);
			try
			{
				switch (name)
				{
					case "DEVICE": return "DEVICE=R3";
					case "VERSION": return "VERSION=standin-1.0";
					case "TICK?": return "TICK=" + now;
					case "TICK_START?": return "TICK_START=" + tickStart;
					case "TICK_STOP?": return "TICK_STOP=" + tickStop;
					case "PROFILE?": return "PROFILE=" + profile;
					case "PROFILE=":
						int p = int.Parse(arg);
						if (p < 0 || p >= profileCount)
							return "ERROR no profile " + p;
						profile = p;
						return "OK";
					case "PRNAME?": return "PRNAME=" + profileName;
					case "PRINFO?": return "PRINFO=" + profile + "," + profileLimit * 1000L + "," + profileFlags;
					case "INPUTS?":
						// INPUTS?0 lists the wired inputs (type 1), INPUTS?1 the wireless ones (type 0)
						int type = int.Parse(arg) == 0 ? 1 : 0;
						var list = inputs.Where(x => x[0] == type).ToList();
						// battery in tens (10 = full) in the low nibble; wired inputs report no battery
						return "INPUTS=" + list.Count + string.Concat(list.Select(x => "," + (type == 0 ? 10 : 0) + "," + x[2] + "," + x[3]));
					case "EDISP?": return "EDISP=" + displays;
					case "EDDRAW?": return "EDDRAW=" + extDispDraw;
					case "EDDRAW=": return store(arg, 0, 3, v => extDispDraw = v);
					case "RID?": return "RID=" + raceId;
					case "RID=": return store(arg, 0, 65535, v => raceId = v);
					case "EDMODE?": return "EDMODE=" + extDispMode;
					case "EDMODE=": return store(arg, 0, 3, v => extDispMode = v);
					case "BLOCK?": return "BLOCK=" + block;
					case "BLOCK=": return store(arg, 0, 1, v => block = v);
					case "POWER?": return "POWER=" + (charging ? 1 : 0) + "," + batteryPercent;
					case "PING": return "OK " + ping();
					case "GATES?": return "GATES=" + splits.Count + string.Concat(splits.Select(s => ";" + s[0] + "," + s[1] + "," + s[2]));
					case "EEREAD?": return "EEREAD=\x1B" + Convert.ToBase64String(range(image, arg, 0xFF));
					case "EEWRITE=": return eeWrite(arg);
					case "EXTREAD?": return "EXTREAD=\x1B" + Convert.ToBase64String(range(results, arg, 0xFF));
					case "EXTERASE": eraseResults(); return "OK";
					case "ACT=": return act(arg);
					case "EDWRITE=":
						Console.WriteLine("External display " + int.Parse(arg.Substring(0, arg.IndexOf(','))) + ": " + base64Text(arg));
						return "OK";
					case "EDNAME=":
						Console.WriteLine("External display name: " + base64Text(arg));
						return "OK";
				}
				return "ERROR unknown request: " + line;
			}
			catch (Exception e)
			{
				return "ERROR " + e.Message;
			}
		}

		static string store(string arg, int min, int max, Action<int> set)
		{
			int value = int.Parse(arg);
			if (value < min || value > max)
				return "ERROR value out of range: " + value;
			set(value);
			return "OK";
		}

		string ping()
		{
			// a cell letter is 'A' plus 8 (at least one OK) where a wireless input of that id is in the
			// profile, else plus 4 (no signal)
			var wireless = inputs.Where(x => x[0] == 0).Select(x => x[1]).ToList();
			string cells = new string(Enumerable.Range(0, 4).Select(i => (char)('A' + (wireless.Contains(i) ? 8 : 4))).ToArray());
			return now + "," + (block > 0 ? Blocked : state) + "," + profile + "," + raceId + "," + splitChanges + "," + extDispMode
				+ "," + counters[0] + "," + counters[1] + ";" + cells;
		}

		// "pos,len": bytes pos to pos+len, fill where the memory holds nothing
		static byte[] range(byte[] memory, string arg, byte fill)
		{
			var f = arg.Split(',');
			int pos = int.Parse(f[0]), len = int.Parse(f[1]);
			if (pos < 0 || len < 0 || len > 4096)
				throw new ArgumentException("bad range " + arg);
			var data = new byte[len];
			for (int i = 0; i < len; i++)
				data[i] = pos + i < memory.Length ? memory[pos + i] : fill;
			return data;
		}

		string eeWrite(string arg)
		{
			var f = arg.Substring(0, arg.IndexOf('\x1B')).Split(',');
			int pos = int.Parse(f[0]), len = int.Parse(f[1]);
			var data = Convert.FromBase64String(arg.Substring(arg.IndexOf('\x1B') + 1));
			if (data.Length != len || pos < 0 || pos + len > ImageSize)
				return "ERROR bad EEPROM write " + pos + "," + len;
			data.CopyTo(image, pos);
			return "OK";
		}

		static string base64Text(string arg)
		{
			return cp1250.GetString(Convert.FromBase64String(arg.Substring(arg.IndexOf('\x1B') + 1)));
		}

		void eraseResults()
		{
			results = Enumerable.Repeat((byte)0xFF, IndexSize).ToArray();
			BitConverter.GetBytes(ResultsMagic).CopyTo(results, 0);
			savedRuns = 0;
			nextRecord = IndexSize;
		}

		string act(string arg)
		{
			var f = arg.Split(',');
			int id = int.Parse(f[0]);
			uint param = uint.Parse(f[1]);
			if (block > 0)
				return "ERROR blocked";
			switch (id)
			{
				case 1: start(); break;
				case 2: stop(); break;
				case 3: state = Ready; break;
				case 4: split((int)param); break;
				case 5: if (state == Running) stop(); else start(); break;
				case 6: if (state == Running) stop(); else state = Ready; break;
				case 7: if (state == Ready) start(); else state = Ready; break;
				case 8: start(); split((int)(param >> 8) & 255); break;
				case 9: split((int)(param >> 8) & 255); break;
				case 10: count((int)param & 1, 1, 6); break;
				case 11: count((int)param & 1, -1, 38); break;
				case 12: start(); break;
				default: return "ERROR unknown action " + id;
			}
			return "OK";
		}

		void start()
		{
			if (state != Ready)
				return;
			state = Running;
			splits.Clear();
			counters[0] = counters[1] = 0;
			tickStart = now;
			splitChanges++;
		}

		void split(int gate)
		{
			if (state != Running)
				return;
			splits.Add(new[] { (int)(now - tickStart), gate, 0, 255 });
			splitChanges++;
		}

		void count(int counter, int step, int gate)
		{
			counters[counter] = Math.Max(0, Math.Min(255, counters[counter] + step));
			split(gate + counter);
		}

		void stop()
		{
			if (state != Running)
				return;
			state = Stopped;
			tickStop = now;
			saveRun();
		}

		// one record a run: header, then the splits framed by start (240) and finish (241)
		void saveRun()
		{
			int total = (int)(tickStop - tickStart);
			var all = new List<int[]> { new[] { 0, 240, 0, 255 } };
			all.AddRange(splits);
			all.Add(new[] { total, 241, 0, 255 });

			var ms = new MemoryStream();
			var w = new BinaryWriter(ms);
			w.Write((ushort)all.Count);
			w.Write(padded(profileName, 16));
			w.Write((profileFlags & 1) > 0 ? profileLimit : 0);
			w.Write((ushort)raceId);
			w.Write(image[profileOffset + 18]);
			w.Write((byte)counters[0]);
			w.Write((byte)counters[1]);
			w.Write(new byte[5]);
			foreach (var s in all)
			{
				w.Write((uint)s[0]);
				w.Write((byte)s[1]);
				w.Write((byte)s[2]);
				w.Write((byte)s[3]);
				w.Write((byte)0);
			}

			var record = ms.ToArray();
			if (results.Length < nextRecord + record.Length)
			{
				int old = results.Length;
				Array.Resize(ref results, nextRecord + record.Length);
				for (int i = old; i < results.Length; i++)
					results[i] = 0xFF;
			}
			record.CopyTo(results, nextRecord);
			BitConverter.GetBytes((uint)nextRecord).CopyTo(results, 4 + 4 * savedRuns);
			savedRuns++;
			nextRecord += record.Length;
		}
	}
}
