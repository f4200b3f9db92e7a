// Stand-in for the maker's Sertum.Common library, which can't be had; written from its callers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Win32;

namespace Sertum.Common
{
	// Stands for the system event log: each entry is a line on standard error.
	public static class SystemEventLog
	{
		public static void SaveToSystemLog(string pSource, string pText)
		{
			Console.Error.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + pSource + ": " + pText);
		}
	}

	public static class Shell
	{
		public static int GetProcessCount(string pName)
		{
			return Process.GetProcessesByName(pName).Length;
		}
	}

	public class RegistryHelper
	{
		private readonly RegistryKey root;

		protected RegistryHelper(RegistryKey pRoot)
		{
			root = pRoot;
		}

		// An empty section reads the root itself.
		public string GetSetting(string pSection, string pKey, string pDefault)
		{
			RegistryKey key = pSection.Length == 0 ? root : root.OpenSubKey(pSection);
			object value = key == null ? null : key.GetValue(pKey);
			return value == null ? pDefault : value.ToString();
		}
	}

	public class RegHKCU : RegistryHelper
	{
		public RegHKCU()
			: base(Registry.CurrentUser)
		{
		}
	}

	// One key=value a line, split at the first '='.
	public class StringDic : Dictionary<string, string>
	{
		public StringDic(string pText)
		{
			foreach (string line in pText.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int index = line.IndexOf('=');
				if (index > 0)
				{
					this[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
				}
			}
		}
	}
}
