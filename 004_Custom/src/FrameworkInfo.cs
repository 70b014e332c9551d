/*
 * Builds paths to tools in the .NET Framework 4 folder under the machine's Windows directory. It
 * prefers Framework64 when the process or the operating system is 64-bit and that folder exists.
 */
using System;
using System.IO;

namespace Custom
{
    internal static class FrameworkInfo
    {
        public static string InstallUtilPath
        {
            get { return Path.Combine(InstallDir, "InstallUtil.exe"); }
        }

        public static string ServiceModelRegPath
        {
            get { return Path.Combine(InstallDir, "ServiceModelReg.exe"); }
        }

        public static string InstallDir
        {
            get
            {
                var winDir = Environment.GetEnvironmentVariable("windir", EnvironmentVariableTarget.Machine);
                var dir = Path.Combine(winDir, "Microsoft.NET");

                var is64BitFramework = Env.Is64BitProcess || Environment.Is64BitOperatingSystem;

                var dir64 = Path.Combine(dir, "Framework64");
                var dir32 = Path.Combine(dir, "Framework");

                // On a 32-bit system, or when Framework64 is absent, the result is a path such as
                // C:\Windows\Microsoft.NET\Framework\v4.0.30319.
                var actualDir = is64BitFramework && Directory.Exists(dir64) ? dir64 : dir32;

                return Path.Combine(actualDir, "v4.0.30319");
            }
        }
    }
}
