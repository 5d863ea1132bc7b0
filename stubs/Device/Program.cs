// Stand-in for the phone (the device): reads the user's commands from standard input, one a line, and
// prints every line the phone shows as it happens (see README "Start"). -v also prints the app's log
// (Android.Util.Log, crash stack traces) to standard error.
using System;
using AndroidStandIn;

namespace LorraVik.Device
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (Array.IndexOf(args, "-v") >= 0) AndroidDevice.Logcat += Console.Error.WriteLine;
			using (var phone = Phone.Start(Console.WriteLine))
			{
				string line;
				while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
				{
					try { phone.Run(line); }
					catch (Exception e) { Console.WriteLine("error: " + e.Message); }
				}
			}
			return 0;
		}
	}
}
