// Stand-in for the maker's LogClient library, which can't be had; written from its callers.
// It appends time-stamped lines to a log file.
using System;
using System.Diagnostics;
using System.IO;
using LogClientInterface;
using LogClientInterface.Models;

namespace LogClientInterface.Models
{
	public enum LogState
	{
		Error
	}
}

namespace LogClientInterface
{
	public interface ILogClient
	{
		void WriteLog(string pMessage);
		void WriteLog(LogState pState, string pMessage);
		void WriteLogExMsg(Exception pException, string pMessage);
	}
}

namespace LogClient
{
	public class FileLogClient : ILogClient
	{
		private readonly string logFile;

		public FileLogClient(string pLogFile)
		{
			logFile = pLogFile;
		}

		// The log of a folder is named after the running program; the flag changes nothing here.
		public FileLogClient(string pFolder, bool pFlag)
			: this(Path.Combine(pFolder, Process.GetCurrentProcess().ProcessName + ".log"))
		{
		}

		public void WriteLog(string pMessage)
		{
			lock (typeof(FileLogClient))
			{
				File.AppendAllText(logFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + pMessage + Environment.NewLine);
			}
		}

		public void WriteLog(LogState pState, string pMessage)
		{
			WriteLog("[" + pState + "] " + pMessage);
		}

		public void WriteLogExMsg(Exception pException, string pMessage)
		{
			WriteLog(pMessage + " " + pException.Message + Environment.NewLine + pException.StackTrace);
		}
	}
}
