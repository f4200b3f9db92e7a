/*
 * Runs the launcher's main form in a message loop until that form closes.
 */
using System;
using System.Windows.Forms;

namespace SyvoTor
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.Run(new frmLauncherMain());
		}
	}
}
