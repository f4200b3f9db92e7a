/*
 * Decides, from a downloaded key/value configuration, whether the local install needs a full
 * install or a patch, records the file URLs and expected hashes for that choice, and later checks
 * the files on disk against those hashes with MD5. The constructor fixes the install folder and
 * application path. CurrentVersion must be set before LoadConfiguration, because LoadConfiguration
 * ends by calling BuildExpectedFiles, which compares versions. VerifyFiles then reads
 * ExpectedFiles. State ends as SelfUpdate, Install or Update, or stays None when nothing applies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using SyvoTor;
using Sertum.Common;

namespace Updater
{
	//Clase data
	internal partial class UpdateManager
	{
		//Variables
		internal System.Version CurrentVersion;
		/// <summary>
		/// Minimum version: a current version below this selects the full file set.
		/// </summary>
		internal Version RequiredVersion;
		internal string FullFileUrls;
		internal string FullFileHashes;
		/// <summary>
		/// Stays null when the configuration has no patch version key; IsUpdateAvailable checks for
		/// that.
		/// </summary>
		internal Version PatchVersion;
		internal string PatchFileUrls;
		internal string PatchFileHashes;
		/// <summary>
		/// Keyed by download URL; only the URL's file name part is used to find the file on disk.
		/// </summary>
		internal Dictionary<string, FileRecord> ExpectedFiles;
		internal string ConfigText;
		internal string InstallDirectory;
		internal string ApplicationPath;
		internal UpdateState State;

		//Funciones
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UpdateManager()
		{
			ExpectedFiles = new Dictionary<string, FileRecord>();
			InstallDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SyvoTor");
			// A configured value takes precedence; otherwise the executable's own folder is used.
			ApplicationPath = Config.GetValue("ApplicationPath", Path.Combine(GetExecutableDirectory(), "RaportProcess.exe"));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetExecutableDirectory()
		{
			return Path.GetDirectoryName(Application.ExecutablePath);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsBetaApplication()
		{
			return ApplicationPath.ToUpper().StartsWith("BETA");
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LoadConfiguration()
		{
			// The token is sent as an Authorization header only when it is not blank.
			string text = new RegHKCU().GetSetting("", "Github_token", "");
			WebClient webClient = new WebClient();
			if (!string.IsNullOrWhiteSpace(text))
			{
				webClient.Headers.Add("Authorization", text);
			}
			ConfigText = webClient.DownloadString(Config.GetValue(ResourceStrings.GetString(1852), ResourceStrings.GetString(1884)));
			StringDic stringDic = new StringDic(ConfigText);
			// These three keys must be present for the indexer lookups to succeed, while the patch
			// keys below are optional.
			RequiredVersion = new Version(stringDic["version"]);
			FullFileUrls = stringDic["install_installer_x64"];
			FullFileHashes = stringDic["install_files_x64"];
			if (stringDic.ContainsKey("install_installer_x64_new_ver"))
			{
				PatchVersion = new Version(stringDic["install_installer_x64_new_ver"]);
				PatchFileUrls = stringDic["install_installer_x64_new"];
				PatchFileHashes = stringDic["install_files_x64_new"];
			}
			// Only the exact text "True" turns on self-update.
			if (stringDic.ContainsKey("install_self_update") && stringDic["install_self_update"] == "True")
			{
				State = UpdateState.SelfUpdate;
			}
			BuildExpectedFiles();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BuildExpectedFiles()
		{
			string[] array = null;
			string[] array2 = null;
			bool flag = NeedsFullUpdate();
			if (flag)
			{
				array = FullFileUrls.Split(new char[] { ',' });
				array2 = FullFileHashes.Split(new char[] { ',' });
				// A self-update flag set while loading takes precedence over Install.
				State = State == UpdateState.SelfUpdate ? State : UpdateState.Install;
			}
			else
			{
				bool flag3 = NeedsPatchUpdate();
				if (flag3)
				{
					array = PatchFileUrls.Split(new char[] { ',' });
					array2 = PatchFileHashes.Split(new char[] { ',' });
					State = State == UpdateState.SelfUpdate ? State : UpdateState.Update;
				}
			}
			// When neither update applies, ExpectedFiles stays empty and State is unchanged.
			if (array == null || array.Length == 0)
			{
				return;
			}
			// URLs and hashes pair by position, so "a.zip,b.zip" with "h1,h2" maps a.zip to h1. A
			// shorter hash list throws, and Add throws on a repeated URL.
			for (int num2 = 0; num2 < array.Length; num2++)
			{
				ExpectedFiles.Add(array[num2], new FileRecord(array2[num2]));
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool NeedsFullUpdate()
		{
			// A null CurrentVersion counts as nothing installed, so the full set is chosen.
			return CurrentVersion == null || CurrentVersion < RequiredVersion;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool NeedsPatchUpdate()
		{
			return CurrentVersion == null || CurrentVersion < PatchVersion;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsUpdateAvailable()
		{
			// Without a patch version there is no patch to offer.
			return PatchVersion != null && NeedsPatchUpdate();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string SelectFileUrls()
		{
			string result;
			bool flag2 = NeedsFullUpdate();
			if (flag2)
			{
				result = FullFileUrls;
			}
			else
			{
				result = PatchFileUrls;
			}
			return result;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string SelectFileHashes()
		{
			string result;
			bool flag2 = NeedsFullUpdate();
			if (flag2)
			{
				result = FullFileHashes;
			}
			else
			{
				result = PatchFileHashes;
			}
			return result;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetInstallerFileName()
		{
			return Path.GetFileName(SelectFileUrls());
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetInstallerFilePath()
		{
			return Path.Combine(InstallDirectory, GetInstallerFileName());
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool VerifyFiles()
		{
			foreach (KeyValuePair<string, FileRecord> keyValuePair in ExpectedFiles)
			{
				// A missing file makes FileStream throw instead of returning false.
				string strB = ComputeFileHash(Path.Combine(InstallDirectory, Path.GetFileName(keyValuePair.Key)));
				// The comparison ignores case, so upper-case hex hashes in the configuration still
				// match.
				bool flag = !string.Equals(keyValuePair.Value.GetExpectedHash(), strB, StringComparison.InvariantCultureIgnoreCase);
				if (flag)
				{
					return false;
				}
			}
			// An empty ExpectedFiles passes.
			return true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string ComputeFileHash(string filePath)
		{
			byte[] array;
			using (MD5CryptoServiceProvider md5CryptoServiceProvider = new MD5CryptoServiceProvider())
			using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1200000))
			{
				array = md5CryptoServiceProvider.ComputeHash(stream);
			}
			StringBuilder stringBuilder = new StringBuilder();
			for (int num = 0; num < array.Length; num++)
			{
				// "x2" gives two lower-case hex digits per byte, so a 16-byte MD5 becomes 32
				// characters.
				stringBuilder.Append(array[num].ToString("x2"));
			}
			return stringBuilder.ToString();
		}

		internal enum UpdateState
		{
			None,
			SelfUpdate,
			Install,
			Update
		}

		public partial class FileRecord
		{
			/// <summary>
			/// Hex text from the configuration, compared with ComputeFileHash output in
			/// VerifyFiles.
			/// </summary>
			private string expectedHash;
			private bool isDownloaded;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public FileRecord(string expectedHash)
			{
				SetExpectedHash(expectedHash);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public string GetExpectedHash()
			{
				return expectedHash;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private void SetExpectedHash(string value)
			{
				expectedHash = value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool GetIsDownloaded()
			{
				return isDownloaded;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetIsDownloaded(bool value)
			{
				isDownloaded = value;
			}
		}
	}
}
