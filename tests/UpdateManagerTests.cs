using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;
using SyvoTor;
using Updater;
using Xunit;

public class UpdateManagerTests
{
	// Serves one request for the update list at the URL in the tests' App.config, and gives its
	// Authorization header.
	private static Task<string> Serve(string list)
	{
		HttpListener server = new HttpListener();
		// This is the same address as the list URL in the tests' App.config.
		server.Prefixes.Add("http://127.0.0.1:18652/");
		server.Start();
		return Task.Run(() =>
		{
			HttpListenerContext context = server.GetContext();
			byte[] bytes = Encoding.UTF8.GetBytes(list);
			// The length is set so the client reads the body to its end. The listener is closed
			// after its one response so the next test can bind the port.
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
			server.Close();
			return context.Request.Headers["Authorization"];
		});
	}

	[Fact]
	public void LoadConfiguration_FetchesTheListWithTheUsersToken()
	{
		// The value is removed in finally, even when an assert fails. Passing false keeps
		// DeleteValue from throwing when the value is already gone.
		Registry.CurrentUser.SetValue("Github_token", "token-1");
		try
		{
			Task<string> served = Serve("version=2.0\ninstall_installer_x64=http://host/app.exe\ninstall_files_x64=abc\n");
			UpdateManager manager = new UpdateManager { CurrentVersion = new Version(1, 0) };

			manager.LoadConfiguration();

			Assert.Equal("token-1", served.Result);
			Assert.Equal(new Version(2, 0), manager.RequiredVersion);
			Assert.Equal("abc", manager.ExpectedFiles["http://host/app.exe"].GetExpectedHash());
		}
		finally
		{
			Registry.CurrentUser.DeleteValue("Github_token", false);
		}
	}

	[Theory]
	[InlineData(null, "", "Install", "full", true)]
	[InlineData("2.0", "", "Update", "patch", true)]
	[InlineData("2.5", "", "None", null, false)]
	[InlineData("1.0", "install_self_update=True\n", "SelfUpdate", "full", true)]
	public void LoadConfiguration_ChoosesTheFullOrThePatchLists(string current, string extra, string state, string file, bool due)
	{
		Task<string> served = Serve("version=2.0\ninstall_installer_x64=full\ninstall_files_x64=1\n"
			+ "install_installer_x64_new_ver=2.5\ninstall_installer_x64_new=patch\ninstall_files_x64_new=2\n" + extra);
		UpdateManager manager = new UpdateManager { CurrentVersion = current == null ? null : new Version(current) };

		manager.LoadConfiguration();
		// Waiting here frees the port before the next row starts its listener.
		served.Wait();

		Assert.Equal(state, manager.State.ToString());
		Assert.Equal(file == null ? new string[0] : new[] { file }, manager.ExpectedFiles.Keys);
		Assert.Equal(due, manager.NeedsFullUpdate() || manager.IsUpdateAvailable());
	}

	[Fact]
	public void Config_ReadsRequiredOptionalAndDefaultValues_AndSavesNewOnes()
	{
		string key = "key-" + Guid.NewGuid();
		// A missing key throws when required, gives null when optional, and gives the default when
		// one is passed. A key with an empty value returns that empty value, not the default.
		Assert.Throws<Exception>(() => Config.GetValue(key));
		Assert.Null(Config.GetValue(key, true));
		Assert.Equal("default", Config.GetValue(key, "default"));
		Assert.Equal("", Config.GetValue("empty", "default"));

		// Mono's RefreshSection does nothing, so what is saved is read from the file again.
		Config.SetValue(key, "added");
		Config.SetValue("existing", key);
		KeyValueConfigurationCollection saved = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings;
		Assert.Equal("added", saved[key].Value);
		Assert.Equal(key, saved["existing"].Value);

		// An unknown connection string name throws NullReferenceException rather than returning
		// null.
		Assert.NotEmpty(Config.GetConnectionString("LocalSqlServer"));
		Assert.Throws<NullReferenceException>(() => Config.GetConnectionString(key));
	}
}
