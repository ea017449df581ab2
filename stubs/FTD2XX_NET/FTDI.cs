// Stand-in for the FTDI D2XX driver wrapper (FTD2XX_NET.dll): it drives no USB device. It lists one
// device, described "R3TIMEKEEPER", when the path in the environment variable R3_PORT exists (the
// link to the timer stand-in's serial line), and gives that path as the device's COM port; with no
// such path it lists none. Only the members that R3Comms calls are here.
using System;
using System.IO;

namespace FTD2XX_NET
{
	public class FTDI
	{
		public enum FT_STATUS
		{
			FT_OK = 0,
			FT_DEVICE_NOT_FOUND = 2,
			FT_DEVICE_NOT_OPENED = 3
		}

		public class FT_DEVICE_INFO_NODE
		{
			public string Description;
			public string SerialNumber;
		}

		private string openPort;

		private static string port
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("R3_PORT");
				return !string.IsNullOrEmpty(path) && File.Exists(path) ? path : null;
			}
		}

		public FT_STATUS GetNumberOfDevices(ref uint devcount)
		{
			devcount = port == null ? 0u : 1u;
			return FT_STATUS.FT_OK;
		}

		public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist)
		{
			if (port == null)
				return FT_STATUS.FT_DEVICE_NOT_FOUND;
			devicelist[0] = new FT_DEVICE_INFO_NODE { Description = "R3TIMEKEEPER", SerialNumber = "R3STANDIN" };
			return FT_STATUS.FT_OK;
		}

		public FT_STATUS OpenBySerialNumber(string serialNumber)
		{
			openPort = serialNumber == "R3STANDIN" ? port : null;
			return openPort == null ? FT_STATUS.FT_DEVICE_NOT_FOUND : FT_STATUS.FT_OK;
		}

		public FT_STATUS GetCOMPort(out string comPort)
		{
			comPort = openPort;
			return openPort == null ? FT_STATUS.FT_DEVICE_NOT_OPENED : FT_STATUS.FT_OK;
		}

		public FT_STATUS Close()
		{
			openPort = null;
			return FT_STATUS.FT_OK;
		}
	}
}
