// Stand-in for GC7z.exe, the outside 7-Zip archiver the web-installer updater (003) runs:
// it hands its arguments on to Debian's 7z (package p7zip-full) and returns its exit code.
using System;
using System.Diagnostics;
using System.Linq;

namespace GC7z
{
    static class Program
    {
        static int Main(string[] args)
        {
            var info = new ProcessStartInfo("7z") { UseShellExecute = false };
            info.Arguments = string.Join(" ", args.Select(a => a.StartsWith("-") ? a : "\"" + a + "\""));
            using (var p = Process.Start(info))
            {
                p.WaitForExit();
                return p.ExitCode;
            }
        }
    }
}
