using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class BootstrapperTests
{
    const string UpgradeCode = "{74C19AFC-4A8A-42A6-BA8A-F6CE5E6CD581}";

    static string Bin(string file) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);

    // setup.exe beside the msi.dll stand-in, in a folder of its own; msiexec only where asked.
    static string Setup(string exeName, bool withMsiexec)
    {
        var dir = Path.Combine(Path.GetTempPath(), "setup-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "store"));
        File.Copy(Bin("Bootstrapper.exe"), Path.Combine(dir, exeName));
        File.Copy(Bin("Bootstrapper.exe.config"), Path.Combine(dir, exeName + ".config"));
        File.Copy(Bin("libmsi-standin.so"), Path.Combine(dir, "libmsi-standin.so"));
        if (withMsiexec)
            File.Copy(Bin("msiexec.exe"), Path.Combine(dir, "msiexec.exe"));
        return dir;
    }

    static string Run(string dir, string exeName)
    {
        var info = new ProcessStartInfo("mono", "\"" + Path.Combine(dir, exeName) + "\"") { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = dir };
        info.EnvironmentVariables["MSI_STANDIN_STORE"] = Path.Combine(dir, "store");
        info.EnvironmentVariables["MONO_TRACE_LISTENER"] = "Console.Out";
        using (var p = Process.Start(info))
        {
            var output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(60000), exeName + " did not end");
            Assert.Equal(0, p.ExitCode);
            return output;
        }
    }

    [Fact]
    public void AgentSetupUpgradesWithInstalledFeaturesAndCopiesLogIntoAgentFolder()
    {
        var dir = Setup("SetupAgent.exe", true);
        File.WriteAllText(Path.Combine(dir, "store", "{0B1C2D3E-0000-4000-8000-000000000010}"),
            "[Product]\nUpgradeCode=" + UpgradeCode + "\nVersionString=10.0.0.0\nInstallLocation=/old\n[Features]\nServer=3\nAgentAlone=3\nDocs=2\n");

        var output = Run(dir, "SetupAgent.exe");

        Assert.Contains("Upgrade of version: 10.0.0.0 to version 11.0.0.0", output);
        var store = Directory.GetFiles(Path.Combine(dir, "store"));
        Assert.Equal("{3F1C2A10-6B7E-4C55-9D2B-0A1E5C7D9B11}", Path.GetFileName(Assert.Single(store)));
        var log = File.ReadAllText(Path.Combine(dir, "store", "root", "ProgramFilesFolder", "QuaveRen Server", "Agent", "install.log"));
        Assert.Contains("ADDLOCAL = Server,AgentAlone" + Environment.NewLine, log);
        Assert.Contains("FORCEINSTALLMODE = Agent", log);
        Assert.Contains("SETUPEXEPATH = " + Path.Combine(dir, "SetupAgent.exe"), log);
        Assert.Equal(log, File.ReadAllText(Path.Combine(dir, "install.log")));
    }

    [Fact]
    public void WithoutMsiexecSetupStopsAndInstallsNothing()
    {
        var dir = Setup("setup.exe", false);

        var output = Run(dir, "setup.exe");

        Assert.Contains("MsiEnumRelatedProducts returns code: 259", output);
        Assert.Contains("Cannot run msiexec.exe", output);
        Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(dir, "store")));
        Assert.False(File.Exists(Path.Combine(dir, "install.log")));
    }
}
