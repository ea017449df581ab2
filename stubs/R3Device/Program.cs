// Stand-in for the R3 timekeeper device: not the timer, but a plain console program that answers the
// timer's serial protocol from its own state (R3Device.cs). It makes a pseudo-terminal pair, keeps
// the slave open so that the link lasts while the program closes and reopens its port, and puts a
// symlink to the slave at the path given on the command line: run it with mono, then point the
// program at that path through R3_PORT (the FTDI wrapper stand-in reads it).
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace R3Device
{
	static class Program
	{
		const int O_RDWR = 2, O_NOCTTY = 0x100;

		[DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
		[DllImport("libc", SetLastError = true)] static extern int grantpt(int fd);
		[DllImport("libc", SetLastError = true)] static extern int unlockpt(int fd);
		[DllImport("libc")] static extern IntPtr ptsname(int fd);
		[DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
		[DllImport("libc")] static extern int tcgetattr(int fd, byte[] termios);
		[DllImport("libc")] static extern void cfmakeraw(byte[] termios);
		[DllImport("libc")] static extern int tcsetattr(int fd, int action, byte[] termios);
		[DllImport("libc", SetLastError = true)] static extern int symlink(string target, string path);
		[DllImport("libc")] static extern int unlink(string path);
		[DllImport("libc", SetLastError = true)] static extern IntPtr read(int fd, byte[] buf, IntPtr count);
		[DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, byte[] buf, IntPtr count);

		static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.Error.WriteLine("usage: mono R3Device.exe LINK_PATH");
				return 2;
			}

			int master = posix_openpt(O_RDWR | O_NOCTTY);
			if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
			{
				Console.Error.WriteLine("no pseudo-terminal: errno " + Marshal.GetLastWin32Error());
				return 1;
			}
			string slaveName = Marshal.PtrToStringAnsi(ptsname(master));
			int slave = open(slaveName, O_RDWR | O_NOCTTY);
			byte[] termios = new byte[256];
			tcgetattr(slave, termios);
			cfmakeraw(termios);
			tcsetattr(slave, 0, termios);
			unlink(args[0]);
			if (symlink(slaveName, args[0]) != 0)
			{
				Console.Error.WriteLine("cannot link " + args[0] + ": errno " + Marshal.GetLastWin32Error());
				return 1;
			}
			Console.OutputEncoding = new UTF8Encoding(false);
			Console.WriteLine("R3 timer stand-in on " + args[0] + " -> " + slaveName);

			var device = new R3Device();
			var encoding = Encoding.GetEncoding(28591);
			var line = new StringBuilder();
			byte[] buf = new byte[4096];
			while (true)
			{
				int n = (int)read(master, buf, (IntPtr)buf.Length);
				if (n <= 0)
				{
					Thread.Sleep(50);
					continue;
				}
				foreach (char c in encoding.GetString(buf, 0, n))
				{
					if (c != '\n')
					{
						line.Append(c);
						continue;
					}
					byte[] reply = encoding.GetBytes(device.Answer(line.ToString().Trim('\r')) + "\n");
					write(master, reply, (IntPtr)reply.Length);
					line.Clear();
				}
			}
		}
	}
}
