/*
 * Holds the single process-wide R3Comms and the protocol wrapper built on it, and caches a
 * configuration object built from the device's EEPROM content on first use until reloadConfig
 * rebuilds it.
 */
using System;
using syvidor;

namespace R3
{
	public sealed class R3Intf
	{
		private static R3Intf instance = null;
		private static readonly object padlock = new object();

		public R3Comms comms;

		public R3ProtocolWrapper ProtocolWrapper;

		private r3EEPROMContent _Config;
		public r3EEPROMContent Config
		{
			get
			{
				if (_Config == null)
					reloadConfig();

				return _Config;
			}
		}

		public void reloadConfig()
		{
			this._Config = new r3EEPROMContent(ProtocolWrapper.EEPROMContent);
		}

		#region staticvars
		/// <summary>
		/// Display 0 gives whole seconds, 1 gives minutes:ss, 3 chooses by size, and any other
		/// value gives hours:mm:ss; e.g. 75.5 s with display 3 and dispdec 2 gives "1:15.50". A
		/// dispdec above 3 makes Substring throw.
		/// </summary>
		public static string tsToString(TimeSpan ts, r3Profile profile)
		{
			string OutputText = "";

			if (
				profile.display == 0
				|| (profile.display == 3 && ts.TotalSeconds < 60)
			)
				OutputText = Math.Truncate(ts.TotalSeconds).ToString();
			else if (
				profile.display == 1
				|| (profile.display == 3 && ts.TotalSeconds < 3600)
			)
			{
				OutputText = Math.Truncate(ts.TotalMinutes).ToString() + ":" + ts.ToString("ss");
			}
			else
				OutputText = Math.Truncate(ts.TotalHours).ToString() + ":" + ts.ToString(@"mm") + ":" + ts.ToString(@"ss");

			if (profile.dispdec > 0)
			{
				OutputText = OutputText + "." + ts.ToString("fff").Substring(0, profile.dispdec);
			}

			if (profile.countdown)
			{
				OutputText = "CD " + OutputText;
			}

			return OutputText;
		}
		#endregion

		private R3Intf()
		{
			comms = new R3Comms();
			ProtocolWrapper = new R3ProtocolWrapper(comms);
		}

		public static R3Intf Instance
		{
			get
			{
				lock (padlock)
				{
					if (instance == null)
					{
						instance = new R3Intf();
					}
					return instance;
				}
			}
		}
	}
}
