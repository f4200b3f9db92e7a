/*
 * Watchdog host entry point: it records its arguments in the system event log and returns unless
 * exactly one argument is given and no other process with this name is running. It then builds a
 * RaportNetMonitor on that argument and checks it every five minutes without end.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using Sertum.Common;

namespace MonitorHost
{
	internal static class MonitorRunner
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Run(string[] args)
		{
			string text = string.Join(GetResourceString(0), args);
			SystemEventLog.SaveToSystemLog(AppDomain.CurrentDomain.FriendlyName, text);
			if (args.Length != 1)
			{
				return;
			}
			try
			{
				if (!IsSingleInstance())
				{
					return;
				}
			}
			catch (Exception ex)
			{
				// If the instance count cannot be read, the error is logged and monitoring still
				// starts.
				SystemEventLog.SaveToSystemLog(AppDomain.CurrentDomain.FriendlyName, ex.ToString());
			}
			RaportNet.RaportNetMonitor raportNetMonitor = new RaportNet.RaportNetMonitor(args[0]);
			while (true)
			{
				raportNetMonitor.RaportNetCheck();
				Thread.Sleep(300000);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsSingleInstance()
		{
			return Shell.GetProcessCount(Process.GetCurrentProcess().ProcessName) == 1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetResourceString(int index)
		{
			return eyft4a65XQpaZdxxq6.GH6LInfEsve2FMnBKI.Ujfqlsgw1(index);
		}
	}
}
