/*
 * Converts between the unit's EEPROM configuration image and an object model of the unit settings,
 * its profiles, and each profile's inputs. The binary constructor reads a fixed layout: a 32-byte
 * header, then a 32-byte record for each profile, each followed by its 16-byte input records. The
 * write methods emit the same layout in the same order. The content can also be loaded from JSON
 * and exported as raw bytes, as JSON, or as base64 "#EEWRITE" command lines split into 512-byte
 * chunks. Strings are fixed-length code page 1250 fields padded with zero bytes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using System.IO;


namespace syvidor
{
    /// <summary>
    /// Writes a string as exactly len bytes. Longer text is cut off and shorter text is
    /// zero-filled; for example, "ABC" with len 16 gives 3 text bytes and 13 zeros. An empty string
    /// writes len zero bytes, which the write methods use for reserved areas.
    /// </summary>
    class PaddedStringBinaryWriter : BinaryWriter {
        public PaddedStringBinaryWriter(Stream s) : base(s) { }
        public void WritePaddedString(string value, int len)
        {
            System.Text.Encoding enc = System.Text.Encoding.GetEncoding(1250);
            byte[] res = new byte[len];
            byte[] str = enc.GetBytes(value);
            if (str.Length > len)
                Array.Resize(ref str, len);
            str.CopyTo(res, 0);
            this.Write(res);
        }
    }

    class PaddedStringBinaryReader : BinaryReader
    {
        public PaddedStringBinaryReader(Stream s) : base(s) { }
        /// <summary>
        /// Reads exactly len bytes and removes trailing NUL padding. If fewer than len bytes
        /// remain, Array.Copy throws, because the copy length exceeds the array that was read.
        /// </summary>
        public string ReadPaddedString(int len)
        {
            System.Text.Encoding enc = System.Text.Encoding.GetEncoding(1250);
            byte[] res = new byte[len + 1];
            byte[] str = this.ReadBytes(len);
            Array.Copy(str, res, len);
            return enc.GetString(res).TrimEnd('\0');
        }
    }

    /// <summary>
    /// Unit-wide settings from the EEPROM header. On write, channel and profile are stored as one
    /// byte each and rid as a 16-bit value.
    /// </summary>
    public class r3Config {

        [DisplayName("Unit Name")]
        public string name { get; set; }
        [DisplayName("Radio Channel")]
        public int channel { get; set; }
        [DisplayName("Selected Profile ID")]
        public int profile { get; set; }
        [DisplayName("Selected Racer ID")]
        public int rid { get; set; }

    }
    /// <summary>
    /// One input rule of a profile. Type 4 means the id byte was 0xFF; otherwise the type is the
    /// top two bits and the id is the low six bits.
    /// </summary>
    public class r3Input
    {
        public override string ToString()
        {
            return "Input type " + this.type;
        }

        public int type { get; set; }
        public int id { get; set; } // & 0x3F
        public int action { get; set; }
        public int and_type { get; set; }
        public int and_id { get; set; } // & 0x3F
        [DisplayName("Cooldown in [ms]")]
        public int cooldown { get; set; }
        [DisplayName("Parameter")]
        public uint param { get; set; }
        [DisplayName("Lane ID (rid)")]
        public int rid { get; set; }
    }

    public class r3Profile
    {
        /// <summary>
        /// The input list must exist before read_input_t appends to it.
        /// </summary>
        public r3Profile()
        {
            this.name = "New Profile";
            this.input = new List<r3Input>();
        }

        public override string ToString()
        {
            return "Profile " + this.name;
        }

        [DisplayName("Profile Name")]
        public string name { get; set; }
        [DisplayName("No User Edit")]
        public bool special { get; set; }
        [DisplayName("Countdown")]
        public bool countdown { get; set; }
        [DisplayName("Timer limit")]
        public int limit { get; set; }
        [DisplayName("Ext. Display mode")]
        public int extdmode { get; set; }
        [DisplayName("Display mode")]
        public int display { get; set; } // & 0xFC >> 2
        [DisplayName("Decimal count")]
        public int dispdec { get; set; } // & 0x3

        [DisplayName("Inputs")]
        public List<r3Input> input { get; set; }

        
    }
    /// <summary>
    /// Public properties and fields serialize to JSON; the DisplayName and TypeConverter attributes
    /// label and expand them in a property grid.
    /// </summary>
    public class r3EEPROMContent
    {
      
        const byte CFG_MAGIC = 0x41;
        const byte MAX_NAME_LEN = 16;
        const byte EFLAG_SPECIAL = 0x80;
        const byte EFLAG_COUNTDOWN = 0x01;
        


        public int datalen;

        [DisplayName("Configuration")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public r3Config config { get; set; }

        [DisplayName("Profiles")]
        public List<r3Profile> profile { get; set; }

        public r3EEPROMContent(String json)
        {
            // Fills this instance from JSON. Members missing from the JSON stay null or zero.
            JsonConvert.PopulateObject(json, this);
        }
        public r3EEPROMContent(Byte[] eepromContent)
        {
            // The profile list is created before reading, because read_profile_t appends to it.
            this.profile = new List<r3Profile>();
            PaddedStringBinaryReader br = new PaddedStringBinaryReader(new MemoryStream(eepromContent));
            read_config_t(br);
        }
        private void read_config_t(PaddedStringBinaryReader br)
        {
            
            // The header is magic (1 byte), name (16), channel (1), selected profile (1), rid (2,
            // little-endian), profile count (1) and 10 reserved bytes, for 32 bytes in total.
            if (br.ReadByte() != CFG_MAGIC)
                throw new Exception("Config CFG_MAGIC is not correct.");
            this.config = new r3Config();
            this.config.name = br.ReadPaddedString(MAX_NAME_LEN);
            this.config.channel = br.ReadByte();
            this.config.profile = br.ReadByte();
            this.config.rid = br.ReadUInt16();
            int profiles_count = br.ReadByte();

            br.ReadBytes(10); //reserved
            read_profile_t(profiles_count, br);
        }
        private void write_config_t(PaddedStringBinaryWriter bw)
        {
            bw.Write(CFG_MAGIC);
            bw.WritePaddedString(this.config.name, MAX_NAME_LEN);
            bw.Write((byte)this.config.channel);
            bw.Write((byte)this.config.profile);
            bw.Write((UInt16)this.config.rid);
            // The profile count is taken from the list, so it always matches the records that
            // write_profile_t emits next.
            bw.Write((byte)this.profile.Count);
            bw.WritePaddedString("", 10); //reserved
            write_profile_t(bw);
        }


        /// <summary>
        /// Each profile record is name (16), input count (1), flags (1), display (1), limit (4),
        /// extended display mode (1) and 8 reserved bytes, for 32 bytes. Its input records follow
        /// directly after it.
        /// </summary>
        private void read_profile_t(int profilesCount, PaddedStringBinaryReader br)
        {
            for (int q = 0; q < profilesCount; q++)
            {
                r3Profile r3pr = new r3Profile();
                r3pr.name = br.ReadPaddedString(MAX_NAME_LEN);
                int pr_icount = br.ReadByte();
                int pr_eflags = br.ReadByte();
                int pr_display = br.ReadByte();
                int pr_limit = (int)br.ReadUInt32();
                r3pr.extdmode = br.ReadByte();
                br.ReadBytes(8); //reserved
                r3pr.limit = pr_limit;
                // Other flag bits are dropped on read and written back as zero.
                r3pr.special = (pr_eflags & EFLAG_SPECIAL) > 0;
                r3pr.countdown = (pr_eflags & EFLAG_COUNTDOWN) > 0;
                // The low two bits are the decimal count and the rest is the display mode. For
                // example, 0x0E gives dispdec 2 and display 3.
                r3pr.dispdec = (pr_display & 0x03);
                r3pr.display = (pr_display >> 2);

                for (int z = 0; z < pr_icount; z++)
                    read_input_t(br, r3pr);

                profile.Add(r3pr);
            }
        }
        private void write_profile_t(PaddedStringBinaryWriter bw)
        {
            foreach (r3Profile r3pr in this.profile)
            {
                int pr_eflags = 0;
                pr_eflags |= r3pr.special ? EFLAG_SPECIAL : 0;
                pr_eflags |= r3pr.countdown ? EFLAG_COUNTDOWN : 0;
                bw.WritePaddedString(r3pr.name, MAX_NAME_LEN);
                // The input count is taken from the list, matching the records that write_input_t
                // emits.
                bw.Write((byte)r3pr.input.Count);
                bw.Write((byte)pr_eflags);
                // Inverse of the read: dispdec 2 and display 3 give 0x0E. The byte cast drops bits
                // above the eighth.
                bw.Write((byte)((r3pr.dispdec & 0x03) | (r3pr.display << 2))); //pr_display
                bw.Write((UInt32)r3pr.limit); //pr_limit
                bw.Write((byte)r3pr.extdmode);
                bw.WritePaddedString("", 8);//Reserved
                write_input_t(bw, r3pr);
            }
        }
        /// <summary>
        /// Each input record is id (1), and-id (1), cooldown (2), action (1), parameter (4), lane
        /// (1) and 6 reserved bytes, for 16 bytes.
        /// </summary>
        private void read_input_t(PaddedStringBinaryReader br, r3Profile prof)
        {
            r3Input in1 = new r3Input();
            byte id = br.ReadByte();
            byte andid = br.ReadByte();
            // 0xFF marks an unused slot and leaves id at 0. Otherwise, 0x85 gives type 2 and id 5.
            if (id == 0xFF) { in1.type = 0x04; } else { in1.type = (id >> 6); in1.id = id & 0x3F; }
            if (andid == 0xFF) { in1.and_type = 0x04; } else { in1.and_type = (andid >> 6); in1.and_id = andid & 0x3F; }
            in1.cooldown = br.ReadUInt16();
            in1.action = br.ReadByte();
            in1.param = br.ReadUInt32();
            in1.rid = br.ReadByte();
            br.ReadBytes(6); //RESERVED
            prof.input.Add(in1);
        }
        private static void write_input_t(PaddedStringBinaryWriter bw, r3Profile r3pr)
        {
            foreach(r3Input in1 in r3pr.input)
            {
                // The conditional binds last, so non-4 types encode as (type << 6) | id. Type 2
                // with id 5 gives 0x85.
                bw.Write((byte)( in1.type == 0x04 ? 0xFF :  in1.type << 6 |  in1.id));
                bw.Write((byte)(in1.and_type == 0x04 ? 0xFF : in1.and_type << 6 | in1.and_id));
                bw.Write((UInt16)in1.cooldown);
                bw.Write((byte)in1.action);
                bw.Write(in1.param);
                bw.Write((byte)in1.rid);
                bw.WritePaddedString("", 6); //reserved
            }
        }

        

        /// <summary>
        /// Returns the command text, the total image length, and the number of chunks.
        /// </summary>
        public Tuple<string, long, int> toBase64()
        {

            int z, x = 0, chunks = 0;
            string buff = "";
            
            MemoryStream ms = new MemoryStream();
            PaddedStringBinaryWriter bw = new PaddedStringBinaryWriter(ms);
            write_config_t(bw);
            byte[] sm = ms.ToArray();
            z = sm.Length;
            while (z != 0)
            {
                
                int trans = z > 512 ? 512 : z;
                // Each line carries the byte offset, an ESC separator and the base64 of the chunk.
                // For example, 1100 bytes give chunks at offsets 0, 512 and 1024, of sizes 512,
                // 512 and 76.
                buff += "#EEWRITE=" + x + "\x1B" + Convert.ToBase64String(sm.Take(trans).ToArray()) + "\n";
                sm = sm.Skip(trans).ToArray();
                z -= trans;
                x += trans;
                chunks++;
            }
            return new Tuple<string, long, int>(buff, ms.Length, chunks);
        }
        /// <summary>
        /// Gives the same image bytes that toBase64 encodes.
        /// </summary>
        public byte[] toBinary()
        {
            
            MemoryStream ms = new MemoryStream();
            PaddedStringBinaryWriter bw = new PaddedStringBinaryWriter(ms);
            write_config_t(bw);
            byte[] sm = ms.ToArray();
            return sm;

        }
        public string toJson()
        {
            // Public fields such as datalen are serialized along with the properties.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
    }
}
