// Stand-in for the application that the launcher updates and starts: each start is appended,
// with its version and arguments, to RaportProcess.log beside it.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

internal static class Program
{
	private static void Main(string[] args)
	{
		string path = Assembly.GetExecutingAssembly().Location;
		File.AppendAllText(Path.Combine(Path.GetDirectoryName(path), "RaportProcess.log"),
			FileVersionInfo.GetVersionInfo(path).FileVersion + " " + string.Join(" ", args) + Environment.NewLine);
	}
}
