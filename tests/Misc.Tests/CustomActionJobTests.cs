using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

// The setup's custom actions (Custom.dll), each run by the msiexec stand-in ("/ca") on a session
// that WiX DTF opens over the msi.dll stand-in, on a package made here with wixl.
public class CustomActionJobTests
{
    static string Bin(string file) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);

    static readonly Lazy<string> Package = new Lazy<string>(() =>
    {
        var dir = Path.Combine(Path.GetTempPath(), "ca-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "ca.wxs"), @"<Wix xmlns='http://schemas.microsoft.com/wix/2006/wi'>
  <Product Id='{5B2C3D4E-1111-4A2B-8C3D-000000000001}' Name='QuaveRen Server' Version='12.0.0.0' Manufacturer='GrapeCity'
           Language='1033' UpgradeCode='{74C19AFC-4A8A-42A6-BA8A-F6CE5E6CD581}'>
    <Package InstallerVersion='200' Compressed='yes' InstallScope='perMachine' />
    <Property Id='SITE_PORT' Value='8080' />
    <Directory Id='TARGETDIR' Name='SourceDir'><Directory Id='ProgramFilesFolder'><Directory Id='INSTALLDIR' Name='QuaveRen Server'>
      <Component Id='Server' Guid='{6A0D1E2F-3B4C-4D5E-8F90-A1B2C3D4E5F6}' />
      <Directory Id='AGENTDIR' Name='Agent'><Component Id='Agent' Guid='{0C5E7A91-2D4B-4F6A-9E13-B7C8D9E0F1A2}' /></Directory>
    </Directory></Directory></Directory>
    <Feature Id='Server' Level='1'><ComponentRef Id='Server' /></Feature>
    <Feature Id='AgentAlone' Level='1000'><ComponentRef Id='Agent' /></Feature>
  </Product>
</Wix>");
        Exec("wixl", "-o ca.msi ca.wxs", dir);
        // wixl writes no ComboBox table; the site and server lists fill one.
        Exec("msibuild", "ca.msi -q \"CREATE TABLE `ComboBox` (`Property` CHAR(72) NOT NULL, `Order` SHORT NOT NULL, `Value` CHAR(64) NOT NULL, `Text` LONGCHAR LOCALIZABLE PRIMARY KEY `Property`, `Order`)\"", dir);
        return Path.Combine(dir, "ca.msi");
    });

    static string Exec(string file, string args, string dir)
    {
        var info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = dir };
        using (var p = Process.Start(info))
        {
            var output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(60000), file + " did not end");
            Assert.True(p.ExitCode == 0, file + " " + args + " failed: " + output);
            return output;
        }
    }

    // msiexec /ca package Custom.dll action PROPERTY=value...: the action's result line and the properties it changed.
    static string Run(string action, params string[] properties)
    {
        var args = "\"" + Bin("msiexec.exe") + "\" /ca \"" + Package.Value + "\" \"" + Bin("Custom.dll") + "\" " + action;
        foreach (var p in properties)
            args += " \"" + p + "\"";
        var info = new ProcessStartInfo("mono", args) { UseShellExecute = false, RedirectStandardOutput = true };
        using (var p = Process.Start(info))
        {
            var output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(60000), action + " did not end");
            return output;
        }
    }

    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    [Fact]
    public void PortChecksGiveSuccessValueForFreePortAndFailureValueForHeldOne()
    {
        var free = FreePort();
        Assert.Contains("Property(S): PORT_OK = yes", Run("VerifyPortAvailability", "CustomActionData=" + free + ";PORT_OK;TCP;yes;no"));
        Assert.Contains("Property(S): PORT_OK = open", Run("VerifyPortAccessibility", "CustomActionData=" + free + ";PORT_OK;open;closed"));

        var held = new TcpListener(IPAddress.Any, 0);
        held.Start();
        try
        {
            var port = ((IPEndPoint)held.LocalEndpoint).Port;
            Assert.Contains("Property(S): PORT_OK = no", Run("VerifyPortAvailability", "CustomActionData=" + port + ";PORT_OK;TCP;yes;no"));
            Assert.Contains("Property(S): PORT_OK = closed", Run("VerifyPortAccessibility", "CustomActionData=" + port + ";PORT_OK;open;closed"));
        }
        finally
        {
            held.Stop();
        }

        var output = Run("VerifyPortAvailability", "CustomActionData=" + free + ";PORT_OK");
        Assert.Contains("Action VerifyPortAvailability failed to execute. System.IndexOutOfRangeException", output);
        Assert.Contains("Action VerifyPortAvailability returned Failure.", output);
        Assert.DoesNotContain("PORT_OK", output);
    }
}
