using System;
using Welririx.UI.Web;

namespace Host
{
	/// <summary>
	/// Reads commands, one a line, from standard input (see README.md), runs each on the stand-in platform,
	/// and prints what the applets sent back. "quit" or the end of the input ends it.
	/// </summary>
	class Program
	{
		static void Main()
		{
			AppletHost oHost = new AppletHost();
			string sLine;
			while ((sLine = Console.ReadLine()) != null && sLine.Trim() != "quit")
			{
				if (Console.IsInputRedirected)
					Console.WriteLine("> " + sLine);
				foreach (string s in oHost.Execute(sLine))
					Console.WriteLine(s);
			}
		}
	}
}
