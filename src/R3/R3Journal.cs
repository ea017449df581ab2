/*
 * Appends timestamped log lines to a new temporary file for each R3Log, and R3Log catches and
 * prints to the console any failure so that logging does not stop the caller.
 */
using System;
using System.Text;
using System.IO;

namespace R3
{
	class R3journal
	{
		private StreamWriter fs;
		public readonly string FileName;

		public R3journal(string filename)
		{
			this.fs = new StreamWriter(filename, true, Encoding.UTF8);
			this.fs.AutoFlush = true;
			this.writeLine("[journal begin] filename: " + filename);
			this.FileName = filename;
		}

		public void writeLine(string message)
		{
            // Each line of a multi-line message gets its own round-trip ("O") local timestamp, and
            // AutoFlush writes it to disk at once.
            using (StringReader reader = new StringReader(message))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    fs.WriteLine(DateTime.Now.ToString("O") + " " + line);
                }
            }
        }

		~R3journal()
		{
			try
			{
				fs.Close();
			}
			catch { }
		}
	}


	public class R3Log
	{
		private R3journal log;

		internal string FileName
		{
			get
			{
				return log.FileName;
			}
		}

		public R3Log()
		{
			try
			{
				// GetTempFileName creates a new empty file on each call; if this fails, log stays
				// null and writeLine drops messages.
				this.log = new R3journal(System.IO.Path.GetTempFileName());
			}
			catch (Exception ex)
			{
				System.Console.WriteLine("Journal Error: " + ex.Message);
			}
		}

		public void writeLine(string message)
		{
			try
			{
				if (log != null)
					log.writeLine(message);
			}
			catch (Exception ex)
			{
				System.Console.WriteLine("Journal Error: " + ex.Message);
			}
		}
	}

}
