/*
 * Entry point that forwards command-line arguments unchanged to MonitorRunner.Run, running in a
 * single-threaded COM apartment.
 */
using System;
using System.Runtime.CompilerServices;
using MonitorHost;

internal class Program
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	[STAThread]
	private static void Main(string[] args)
	{
		MonitorRunner.Run(args);
	}
}
