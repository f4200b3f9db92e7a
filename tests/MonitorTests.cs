using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using MonitorHost;
using RaportNet;
using Xunit;

public class MonitorTests : IDisposable
{
	private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

	public void Dispose()
	{
		Directory.Delete(folder, true);
	}

	// A native process under the given name, which Mono's process list shows by that name.
	internal static Process StartNamed(string directory, string name)
	{
		string path = Path.Combine(directory, name);
		File.Copy("/bin/sleep", path);
		// sleep ends on its own after 60 seconds, so a process left behind by a failed test does
		// not linger long.
		return Process.Start(path, "60");
	}

	private string[] LogLines()
	{
		string[] files = Directory.GetFiles(folder, "*.log");
		// Only the first log file is read, and no file yet means no lines.
		return files.Length == 0 ? new string[0] : File.ReadAllLines(files[0]);
	}

	[Fact]
	public void Run_WithoutExactlyOneArgument_LogsTheArgumentsAndEnds()
	{
		TextWriter error = Console.Error;
		StringWriter written = new StringWriter();
		Console.SetError(written);
		try
		{
			MonitorRunner.Run(new string[0]);
			MonitorRunner.Run(new[] { "a", "b" });
		}
		finally
		{
			// Console.Error is process-wide, so it is restored even when Run throws.
			Console.SetError(error);
		}
		Assert.Contains("a0b", written.ToString());
	}

	[Fact]
	public void Run_AsSecondInstance_EndsAtOnce()
	{
		// A process under the test host's own name makes the monitor see a second instance.
		using (Process other = StartNamed(folder, Process.GetCurrentProcess().ProcessName))
		{
			try
			{
				Assert.True(Task.Run(() => MonitorRunner.Run(new[] { folder })).Wait(10000));
			}
			finally
			{
				other.Kill();
			}
		}
		Assert.Empty(LogLines());
	}

	[Fact]
	public void Check_WhenTheProgramIsGone_LogsAndTriesToStartIt()
	{
		new RaportNetMonitor(folder).RaportNetCheck();

		// The missing program, the start, and the start's failure: the stand-in's path is no file.
		Assert.Equal(3, LogLines().Length);
	}

	[Fact]
	public void Check_RestartsTheProgramOnlyAfterAnHourWithoutActivity()
	{
		RaportNetMonitor monitor = new RaportNetMonitor(folder);
		// The monitor judges activity by this file's last write time.
		string activity = Path.Combine(folder, DateTime.Today.ToString("142") + "162");
		File.WriteAllText(activity, "");
		using (Process watched = StartNamed(folder, "306"))
		{
			try
			{
				monitor.RaportNetCheck();
				Assert.False(watched.HasExited);
				Assert.Empty(LogLines());

				// This is just past the hour, so the next check restarts the program.
				File.SetLastWriteTime(activity, DateTime.Now.AddMinutes(-61));
				monitor.RaportNetCheck();
				Assert.True(watched.HasExited);
				Assert.NotEmpty(LogLines());
			}
			finally
			{
				if (!watched.HasExited)
				{
					watched.Kill();
				}
			}
		}
	}
}
