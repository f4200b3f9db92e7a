/*
 * Keeps a named process alive. Each check reads the last-write time of today's log file in the
 * folder given at construction and starts the process if none is running. It kills and restarts
 * the process when that time is more than an hour old. Kill and start each wait two seconds and
 * then query the process list again, and a failed attempt is retried once.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Linq; 

namespace RaportNet
{
	public class RaportNetMonitor
	{
		public const string cRaportNetProcessName = "RaportNetMain";

		private static string logDicPath;

		private DateTime lastActivity;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RaportNetMonitor(string pLogDicPath)
		{
			// The path goes into a static field, so a later instance replaces it for the WriteLog
			// calls of every instance.
			LogDicPath = pLogDicPath;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RaportNetCheck()
		{
			RefreshLastActivity();
			if (RaportNetProcess == null)
			{
				WriteLog(LookupString(6));
				StartRaportNetProcess();
				return;
			}
			if (!IsActivityTimedOut())
			{
				return;
			}
			WriteLog(LookupString(74));
			if (!KillRaportNetProcess())
			{
				KillRaportNetProcess();
			}
			if (!StartRaportNetProcess())
			{
				StartRaportNetProcess();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsActivityTimedOut()
		{
			// lastActivity starts as DateTime.MinValue, so a running process with no log file
			// found yet counts as timed out on its first check. A log written 61 minutes ago gives
			// 3,660,000 ms, which is more than 3,600,000, and triggers a restart.
			return (DateTime.Now - LastActivity).TotalMilliseconds > 3600000.0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshLastActivity()
		{
			FileInfo theFileInfo = null;
			try
			{
				string[] logFiles = Directory.GetFiles(LogDicPath, DateTime.Today.ToString(LookupString(142)) + LookupString(162));
				if (logFiles != null && logFiles.Length != 0)
				{
					// Names are ordered descending as strings, so the file whose name sorts last
					// is taken, not the one written most recently.
					string stringToFind = logFiles.OrderByDescending(x => x).First();
					if (File.Exists(stringToFind))
					{
						theFileInfo = new FileInfo(stringToFind);
					}
				}
			}
			catch (Exception)
			{
			}
			// On any error, or when no file matches, the previous value is kept.
			if (theFileInfo != null)
			{
				LastActivity = theFileInfo.LastWriteTime;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool KillRaportNetProcess()
		{
			WriteLog(LookupString(168));
			if (RaportNetProcess != null)
			{
				try
				{
					RaportNetProcess.Kill();
				}
				catch (Exception)
				{
				}
			}
			Thread.Sleep(2000);
			// Success means no process with that name remains after two seconds. If several were
			// running, only the first one was killed, so the result can be false.
			return RaportNetProcess == null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool StartRaportNetProcess()
		{
			WriteLog(LookupString(240));
			string text = Application.StartupPath + string.Format(LookupString(286), LookupString(306));
			ProcessStartInfo processStartInfo = new ProcessStartInfo();
			processStartInfo.FileName = text;
			processStartInfo.WorkingDirectory = Application.StartupPath + LookupString(136);
			processStartInfo.UseShellExecute = true;
			try
			{
				Process.Start(processStartInfo);
			}
			catch (Exception ex)
			{
				WriteLog(string.Format(LookupString(336), text, ex));
			}
			Thread.Sleep(2000);
			return RaportNetProcess != null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteLog(string pMessage)
		{
			try
			{
				// Failures are swallowed so that a logging error never stops the monitoring loop.
				LogClient.FileLogClient fileLogClient = new LogClient.FileLogClient(LogDicPath, false);
				string message = string.Format(LookupString(442), pMessage);
				fileLogClient.WriteLog(message);
			}
			catch (Exception)
			{
			}
		}

		public static string LogDicPath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return logDicPath;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				logDicPath = value;
			}
		}

		public Process RaportNetProcess
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				Process[] processesByName;
				try
				{
					processesByName = Process.GetProcessesByName(LookupString(306));
				}
				catch (Exception)
				{
					return null;
				}
				if (processesByName.Length != 0)
				{
					// Only the first match is returned. Null means that none is running or that
					// the query threw.
					return processesByName[0];
				}
				return null;
			}
		}

		public DateTime LastActivity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return lastActivity;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				lastActivity = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string LookupString(int index)
		{
			return eyft4a65XQpaZdxxq6.GH6LInfEsve2FMnBKI.Ujfqlsgw1(index);
		}
	}
}
