/*
 * Finds the R3TIMEKEEPER USB adapter through the FTDI driver, opens its COM port and exchanges one
 * text line per command with the device. Every command goes through SendAndReceiveValue. It lets
 * one caller in at a time, discards stale input, writes the line on a BackgroundWorker and polls
 * the shared bwr field until that worker stores the reply or an error text. The reply is then
 * checked for OK or name=value form, and either returned or turned into an exception. Setting
 * isOnline to true configures and opens the port; a send on a closed port comes back as an error
 * reply and throws.
 */
using FTD2XX_NET;
using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace R3
{
#pragma warning disable 0168
	public class R3Comms
	{
		private SerialPort serial;

		public R3Log log;

		/// <summary>
		/// Static and created signaled, so every R3Comms instance shares one gate and only one
		/// exchange runs at a time in the whole process.
		/// </summary>
		private static EventWaitHandle wh = new AutoResetEvent(true);

		private bool xlock;

		private bool _isOnline;

		/// <summary>
		/// Written by doSending on the worker thread and polled by SendAndReceiveValue on the
		/// calling thread.
		/// </summary>
		public string bwr;

		public R3Comms()
		{
			this.log = new R3Log();
			this.log.writeLine("Preparing serial port");
			// Port name, baud rate and write timeout are set only in connect, just before the port
			// is opened.
			this.serial = new SerialPort();

			// attempt to speed up the failure
			this.serial.ReadTimeout = 1000;
			this.log.writeLine("Serial port prepared.");
		}

		public bool isOnline
		{
			get
			{
				return this._isOnline;
			}
			set
			{
				log.writeLine("isOnline going to " + value.ToString());
				// Closes an open port, before connect() opens it again when going online.
				if (this.serial.IsOpen)
				{
					// turn off
					log.writeLine("Closing virtual serial port.");
					this.serial.Close();
					this._isOnline = false;
				}

				if (value)
					connect();

				// Reached only if connect did not throw, so a failed connect never sets the flag
				// to true.
				this._isOnline = value;
			}
		}

		public void Send(string data)
		{
			SendAndReceiveValue(data, false);
		}

		/// <summary>
		/// Uses a longer read timeout for one command whose reply takes longer than usual; the
		/// finally restores the previous timeout even when the reply check throws.
		/// </summary>
		public void Send(string data, int specTimeout)
		{
			int oldTimeout = 200;
			try
			{
				oldTimeout = serial.ReadTimeout;
				serial.ReadTimeout = specTimeout;
				SendAndReceiveValue(data, false);
			}
			finally
			{
				serial.ReadTimeout = oldTimeout;
			}
		}

		public string SendAndReceiveValue(string data, bool shouldReceiveValue)
		{
			log.writeLine("SendAndReceiveValue(" + data + ")" + xlock + " thread " + Thread.CurrentThread.ManagedThreadId);

			// The AutoResetEvent lets one waiter through and resets itself; the finally below
			// signals it again, and each 10 ms slice spent waiting logs a line.
			while (!wh.WaitOne(10))
			{
				log.writeLine("SendAndReceiveValue(" + data + "): waiting for lock");
			}

			try
			{
				lock (this)
				{
					xlock = true;
					log.writeLine("SendAndReceiveValue(" + data + "): unlocked");

					// Drops unread bytes so that a late reply to an earlier command is not read as
					// the answer to this one.
					Flush();

					log.writeLine("SendAndReceiveValue(" + data + "): writing - thread begin");
					BackgroundWorker bw = new BackgroundWorker();
					bw.DoWork += new DoWorkEventHandler(doSending);
					// A null bwr means the reply is pending, so an empty line ends the wait too. On
					// exception doSending stores "ERROR EXCEPTION ...", which fails the reply checks
					// below and throws.
					bwr = null;
					bw.RunWorkerAsync(data);
					while (bwr == null)
						System.Threading.Thread.Sleep(2);
					string s = bwr;
					xlock = false;

					if (shouldReceiveValue)
					{
						// Queries return the text after the first '=', e.g. "X=42" gives "42";
						// other value commands need "OK " and return what follows the first space,
						// e.g. "OK 17" gives "17".
						if ((data.Contains("?") || data.Equals("#DEVICE") || data.Equals("#VERSION")) && s.Contains("="))
						{
							return s.Substring(s.IndexOf('=') + 1);
						}
						else
						{
							if (s.Contains("OK "))
							{
								return s.Substring(s.IndexOf(' ') + 1);
							}
							else
							{
								throw new Exception("R3 Protocol Error in SendAndReceiveValue: got >" + s + "< reply for command " + data);
							}
						}
					}
					else
					{
						// Without a value, any reply starting with OK passes; Send discards the
						// trimmed reply.
						if (s.StartsWith("OK"))
						{
							return s.Trim();
						}
						else
						{
							throw new Exception("R3 Protocol Error in WaitForOKReply: got >" + s + "< reply for command " + data);
						}
					}
				}
			}
			finally
			{
				wh.Set();
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread; ReadLine blocks until a full line arrives or ReadTimeout
		/// runs out, and the resulting TimeoutException becomes the error text.
		/// </summary>
		private void doSending(object sender, DoWorkEventArgs e)
		{
			log.writeLine("BW - do");
			try
			{
				serial.WriteLine((string)e.Argument);
				string result = serial.ReadLine();
				log.writeLine("BW - response " + result);
				e.Result = result;
				bwr = result;
				log.writeLine("BW - done");
			}
			catch (Exception ex)
			{
				log.writeLine("BW - exception " + ex.Message);
				e.Result = ex;
				bwr = "ERROR EXCEPTION " + ex.Message;
			}
		}

		private void Flush()
		{
			string d = serial.ReadExisting();
			log.writeLine("--- flushed: " + d);

		}

		private void connect()
		{
			log.writeLine("Connect()");
			try
			{
				log.writeLine("Trying to open FTDI...");
				FTDI fd = new FTDI();
				uint devcount = 0;

				FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OK;

				// Determine the number of FTDI devices connected to the machine
				ftStatus = fd.GetNumberOfDevices(ref devcount);
				if (ftStatus == FTDI.FT_STATUS.FT_OK)
				{
					log.writeLine("Number of FTDI devices: " + devcount);
				}
				else
				{
					log.writeLine("Failed to get number of devices (error " + ftStatus + ")");
					throw new Exception("Could not search FTDI USB devices.");
				}

				if (devcount == 0)
				{
					log.writeLine("No FTDI devices (error " + ftStatus + ")");
					throw new Exception("No USB device present (R3TIMEKEEPER).");
				}

				// Allocate storage for device info list
				FTDI.FT_DEVICE_INFO_NODE[] devicelist = new FTDI.FT_DEVICE_INFO_NODE[devcount];

				// Populate our device list
				ftStatus = fd.GetDeviceList(devicelist);
				string SN = "";
				if (ftStatus == FTDI.FT_STATUS.FT_OK)
				{
					// There is no break, so if several adapters have R3TIMEKEEPER in their
					// description, the last one listed wins.
					for (uint i = 0; i < devcount; i++)
					{
						log.writeLine("Found FTDI: " + devicelist[i].Description.ToString());
						if (devicelist[i].Description.ToString().Contains("R3TIMEKEEPER"))
							SN = devicelist[i].SerialNumber;
					}
				}
				else
				{
					throw new Exception("Could not list FTDI devices");
				}

				if (SN == "")
					throw new Exception("R3TIMEKEEPER device not connected.");

				// Open by serial number
				ftStatus = fd.OpenBySerialNumber(SN);
				if (ftStatus != FTDI.FT_STATUS.FT_OK)
				{
					log.writeLine("Failed to open device (error " + ftStatus + ")");
					throw new Exception("Could not open USB. Multiple instances?");
				}

				string comport = "";
				// The FTDI handle is used only to look up the COM port name, and it is closed
				// before SerialPort opens that port at 250000 baud.
				if (fd.GetCOMPort(out comport) == FTDI.FT_STATUS.FT_OK)
				{
					fd.Close();
					serial.PortName = comport;
					serial.BaudRate = 250000;
					serial.WriteTimeout = 1000;
					serial.Open();
				}
				else
				{
					fd.Close();
					throw new Exception("Could not get the COM port of the USB device.");
				}
			}
			catch (Exception e)
			{
				log.writeLine("FTDI resulted in exception: " + e.Message);
				throw;
			}
		}

		internal void SendValueBase64(string v, string noBase64Params, string text)
		{
			// Builds "#v=params," plus an escape character (27) plus the Base64 of the text's code
			// page 1250 bytes, with no comma when there are no params; e.g. v "N", params "", text
			// "AB" gives "#N=" + ESC + "QUI=".
			Send("#" + v + "=" + (noBase64Params.Length > 0 ? noBase64Params + "," : "") + char.ConvertFromUtf32(27) + Convert.ToBase64String(System.Text.Encoding.GetEncoding(1250).GetBytes(text)));
		}

		internal void SendValueBase64(string v, string noBase64Params, byte[] data, int ExtendTimeout)
		{
			Send("#" + v + "=" + (noBase64Params.Length > 0 ? noBase64Params + "," : "") + char.ConvertFromUtf32(27) + Convert.ToBase64String(data), ExtendTimeout);
		}

		internal void SendValue(string v1, string v2)
		{
			Send("#" + v1 + "=" + v2);
		}

		internal T ReceiveValue<T>(string v)
		{
			var value = SendAndReceiveValue("#" + v, true);

			if (typeof(T) == typeof(string) || typeof(T) == typeof(int))
				return (T)Convert.ChangeType(value, typeof(T));
			else if (typeof(T) == typeof(TimeSpan))
			{
				// The reply is read as an unsigned count of milliseconds (×10 000 ticks), e.g.
				// "1500" gives 1.5 seconds; a negative or non-numeric reply makes Parse throw.
				return (T)Convert.ChangeType(new TimeSpan((long)UInt64.Parse(value) * 1000 * 10), typeof(T));
			}
			else
				throw new Exception("r3 protocol error: ReceiveValue for unsupported type " + typeof(T).FullName);
		}
	}
#pragma warning restore 0168
}
