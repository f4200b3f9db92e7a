using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// Each test starts the built launcher from a folder of its own, with its download folder under
// XDG_DATA_HOME, an update list served from file:// URLs, and the application stand-in.
public class LauncherTests : IDisposable
{
	private readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
	private readonly string launcher;
	private readonly string server;
	private readonly string downloads;

	public LauncherTests()
	{
		launcher = Directory.CreateDirectory(Path.Combine(root, "launcher")).FullName;
		server = Directory.CreateDirectory(Path.Combine(root, "server")).FullName;
		// Run sets XDG_DATA_HOME to root, so the launcher's download folder lands here. The
		// launcher creates it; the test does not.
		downloads = Path.Combine(root, "SyvoTor");
		foreach (string name in new[] { "SyvoTor.exe", "LogClient.dll", "Sertum.Common.dll", "RaportProcess.exe" })
		{
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), Path.Combine(launcher, name));
		}
		File.Copy(Path.Combine(launcher, "RaportProcess.exe"), Path.Combine(server, "setup.exe"));
	}

	public void Dispose()
	{
		Directory.Delete(root, true);
	}

	// The full and the patch lists both name this file of the server.
	private void WriteList(string version, string patchVersion, string file, string url = null)
	{
		url = url ?? new Uri(Path.Combine(server, file)).AbsoluteUri;
		string hash;
		using (FileStream stream = File.OpenRead(Path.Combine(server, file)))
		{
			// Lower-case hex of the MD5 with two digits per byte, so byte 10 gives "0a" and every
			// hash is 32 characters long.
			hash = string.Concat(MD5.Create().ComputeHash(stream).Select(b => b.ToString("x2")));
		}
		// The full and the patch entries carry the same URL and hash, so only the two versions
		// decide which one the launcher takes.
		File.WriteAllText(Path.Combine(server, "list.txt"), "version=" + version + "\ninstall_installer_x64=" + url + "\ninstall_files_x64=" + hash
			+ "\ninstall_installer_x64_new_ver=" + patchVersion + "\ninstall_installer_x64_new=" + url + "\ninstall_files_x64_new=" + hash + "\n");
	}

	// Serves this file of the server to one request, as HTTP/1.0 with no length: the body ends
	// with the connection.
	private Task ServeWithoutLength(string file)
	{
		// The fixed port must match the URL the test writes into the list, and only one listener
		// can hold it at a time.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 18652);
		listener.Start();
		return Task.Run(() =>
		{
			using (TcpClient client = listener.AcceptTcpClient())
			{
				NetworkStream stream = client.GetStream();
				// The request header is read up to its blank line before any answer is sent.
				for (StreamReader reader = new StreamReader(stream); reader.ReadLine().Length > 0; )
				{
				}
				byte[] bytes = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\n\r\n").Concat(File.ReadAllBytes(Path.Combine(server, file))).ToArray();
				stream.Write(bytes, 0, bytes.Length);
			}
			// The listener is stopped after its one request so the port is free for later tests.
			listener.Stop();
		});
	}

	// Runs the launcher until it closes, pressing Enter on the message boxes, and gives its log.
	private string Run(string args, string applicationPath = "")
	{
		// The old log is removed first so the log read below can only come from this run.
		File.Delete(Path.Combine(launcher, "Raport.Launch.log"));
		// ApplicationPath is written only when given, so every other run keeps the launcher's own
		// default.
		File.WriteAllText(Path.Combine(launcher, "SyvoTor.exe.config"), "<configuration><appSettings><add key=\"1852\" value=\""
			+ new Uri(Path.Combine(server, "list.txt")).AbsoluteUri + "\" />" + (applicationPath.Length == 0 ? "" : "<add key=\"ApplicationPath\" value=\"" + applicationPath + "\" />") + "</appSettings></configuration>");
		ProcessStartInfo info = new ProcessStartInfo("mono", "SyvoTor.exe " + args) { WorkingDirectory = launcher, UseShellExecute = false };
		info.EnvironmentVariables["XDG_DATA_HOME"] = root;
		using (Process process = Process.Start(info))
		{
			// Enter is pressed once a second while the launcher runs. After 61 seconds without an
			// exit, the launcher is killed and the test fails.
			for (int second = 0; !process.WaitForExit(1000); second++)
			{
				if (second == 60)
				{
					process.Kill();
					Assert.Fail("The launcher did not close.");
				}
				Process.Start("xdotool", "key Return").WaitForExit();
			}
		}
		return File.ReadAllText(Path.Combine(launcher, "Raport.Launch.log"));
	}

	// The starts that the application stand-in in this folder recorded, once there are so many.
	private static string[] Starts(string folder, int count)
	{
		string log = Path.Combine(folder, "RaportProcess.log");
		for (int wait = 0; wait < 100 && (!File.Exists(log) || File.ReadAllLines(log).Length < count); wait++)
		{
			Thread.Sleep(200);
		}
		return File.ReadAllLines(log);
	}

	[Fact]
	public void UpToDate_StartsTheApplicationWithTheLaunchersArguments()
	{
		WriteList("1.0.0.0", "1.0.0.0", "setup.exe");

		string log = Run("x y");

		Assert.True(Directory.Exists(downloads));
		Assert.Contains("374", log);
		Assert.Contains("536", log);
		Assert.EndsWith("268x268y268256", Starts(launcher, 1).Single());
	}

	[Fact]
	public void FullUpdate_StopsTheApplicationAndStartsTheCheckedInstaller()
	{
		WriteList("2.0.0.0", "2.0.0.0", "setup.exe");
		// A process named like the application stands for the running one, which a full update has
		// to stop.
		using (Process running = MonitorTests.StartNamed(root, "RaportProcess"))
		{
			Run("");
			Assert.True(running.WaitForExit(5000));
		}
		Assert.Equal("1.0.0.0 1222", Starts(downloads, 1).Single());
		// The application itself must not have started from the launcher's folder.
		Assert.False(File.Exists(Path.Combine(launcher, "RaportProcess.log")));

		// A server that sends no length gives the download's progress no total.
		File.Delete(Path.Combine(downloads, "setup.exe"));
		WriteList("2.0.0.0", "2.0.0.0", "setup.exe", "http://127.0.0.1:18652/setup.exe");
		Task served = ServeWithoutLength("setup.exe");
		Run("");
		Assert.True(served.Wait(5000));
		// The second installer start is appended to the same log as the first.
		Assert.Equal(2, Starts(downloads, 2).Length);
	}

	[Fact]
	public void PatchUpdate_MovesTheFilesOverTheOldOnesAndStartsTheApplication()
	{
		File.WriteAllText(Path.Combine(server, "patch.txt"), "new");
		File.WriteAllText(Path.Combine(launcher, "patch.txt"), "old");
		// The full version matches the up-to-date case and only the patch version is newer, so
		// only the patch list applies.
		WriteList("1.0.0.0", "1.5", "patch.txt");

		Run("");

		Assert.Equal("new", File.ReadAllText(Path.Combine(launcher, "patch.txt")));
		Assert.False(File.Exists(Path.Combine(launcher, "patch.txt_exp")));
		Assert.False(File.Exists(Path.Combine(downloads, "patch.txt")));
		Assert.EndsWith("256", Starts(launcher, 1).Single());
	}

	[Fact]
	public void DownloadedFiles_AreUsedWhenTheyCheckOut_ElseDownloadedAgain()
	{
		WriteList("2.0.0.0", "2.0.0.0", "setup.exe");
		Directory.CreateDirectory(downloads);
		File.WriteAllText(Path.Combine(downloads, "setup.exe"), "broken");

		Assert.Contains("884", Run(""));
		Starts(downloads, 1);
		// With the server's copy gone, the second run can only start the installer that the first
		// run downloaded.
		File.Delete(Path.Combine(server, "setup.exe"));
		Assert.DoesNotContain("884", Run(""));
		Assert.Equal(2, Starts(downloads, 2).Length);
	}

	[Fact]
	public void Guards_StopTheUpdateWithAMessage_OrStartTheApplicationAsItIs()
	{
		WriteList("2.0.0.0", "2.0.0.0", "setup.exe");
		using (Process running = MonitorTests.StartNamed(root, "RaportProcess"))
		{
			Assert.Contains("[Error]", Run("150"));
			Assert.DoesNotContain("698", Run("", "beta.exe"));
			Assert.False(running.HasExited);
			running.Kill();
		}
		// Neither guarded run may have downloaded anything.
		Assert.False(Directory.EnumerateFiles(downloads).Any());

		File.Delete(Path.Combine(server, "setup.exe"));
		Assert.Contains("[Error] 178", Run(""));

		// Without a list, the launcher starts the application as it is.
		File.Delete(Path.Combine(server, "list.txt"));
		Assert.Contains("632", Run(""));
		Assert.EndsWith("SyvoTor.exe268256", Starts(launcher, 1).Single());
	}
}
