/*
 * Entry point: runs StartupHelper.Launch on an STA thread, which WinForms requires.
 */
using System;

namespace Launcher
{
	internal static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			StartupHelper.Launch();
		}
	}
}
