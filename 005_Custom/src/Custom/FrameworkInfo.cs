/*
 * Builds paths to .NET Framework 4 tools under the Windows folder. It prefers Framework64 when
 * either the OS or the process is 64-bit and that folder exists.
 */
using System;
using System.IO;

namespace Custom
{
	internal static class FrameworkInfo
	{
		public static string InstallUtilPath
		{
			get
			{
				return Path.Combine(InstallDir, "InstallUtil.exe");
			}
		}

		public static string ServiceModelRegPath
		{
			get
			{
				return Path.Combine(InstallDir, "ServiceModelReg.exe");
			}
		}

		public static string InstallDir
		{
			get
			{
				var sysDir = Environment.GetEnvironmentVariable("windir", EnvironmentVariableTarget.Machine);
				var regDir = Path.Combine(sysDir, "Microsoft.NET");
				var compat = Env.Is64BitProcess || Environment.Is64BitOperatingSystem;
				var dir64 = Path.Combine(regDir, "Framework64");
				var dir32 = Path.Combine(regDir, "Framework");
				// For example, on 64-bit Windows with Framework64 present, the result is
				// C:\Windows\Microsoft.NET\Framework64\v4.0.30319.
				var dir = compat && Directory.Exists(dir64) ? dir64 : dir32;
				return Path.Combine(dir, "v4.0.30319");
			}
		}
	}
}
