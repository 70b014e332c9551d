using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using System.Xml.XPath;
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

    // A machine of the test's own: working folder, Mono's registry (registry/) and installed products (store/).
    static string Machine()
    {
        var dir = Path.Combine(Path.GetTempPath(), "machine-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "store"));
        return dir;
    }

    // Mono keeps a registry key as a folder (lower case) with its values in values.xml.
    static void RegistryKey(string machine, string key, string values)
    {
        var dir = Path.Combine(machine, "registry", "LocalMachine", key.ToLowerInvariant().Replace('\\', '/'));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "values.xml"), "<values>" + values + "</values>");
    }

    // msiexec /ca package Custom.dll action PROPERTY=value... on the machine: the action's result line and the properties it changed.
    static string Run(string machine, string action, params string[] properties)
    {
        // The action's files in a folder of their own where the test made one, else the test's.
        var bin = Directory.Exists(Path.Combine(machine, "bin")) ? Path.Combine(machine, "bin") : AppDomain.CurrentDomain.BaseDirectory;
        var args = "\"" + Path.Combine(bin, "msiexec.exe") + "\" /ca \"" + Package.Value + "\" \"" + Path.Combine(bin, "Custom.dll") + "\" " + action;
        foreach (var p in properties)
            args += " \"" + p + "\"";
        var info = new ProcessStartInfo("mono", args) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = machine };
        info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(machine, "registry");
        info.EnvironmentVariables["MSI_STANDIN_STORE"] = Path.Combine(machine, "store");
        info.EnvironmentVariables["MONO_GAC_PREFIX"] = Path.Combine(machine, "gac");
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
        var m = Machine();
        var free = FreePort();
        Assert.Contains("Property(S): PORT_OK = yes", Run(m, "VerifyPortAvailability", "CustomActionData=" + free + ";PORT_OK;TCP;yes;no"));
        Assert.Contains("Property(S): PORT_OK = yes", Run(m, "VerifyPortAvailability", "CustomActionData=" + free + ";PORT_OK;UDP;yes;no"));
        Assert.Contains("Property(S): PORT_OK = open", Run(m, "VerifyPortAccessibility", "CustomActionData=" + free + ";PORT_OK;open;closed"));

        var held = new TcpListener(IPAddress.Any, 0);
        held.Start();
        try
        {
            var port = ((IPEndPoint)held.LocalEndpoint).Port;
            Assert.Contains("Property(S): PORT_OK = no", Run(m, "VerifyPortAvailability", "CustomActionData=" + port + ";PORT_OK;TCP;yes;no"));
            Assert.Contains("Property(S): PORT_OK = closed", Run(m, "VerifyPortAccessibility", "CustomActionData=" + port + ";PORT_OK;open;closed"));
        }
        finally
        {
            held.Stop();
        }

        var output = Run(m, "VerifyPortAvailability", "CustomActionData=" + free + ";PORT_OK");
        Assert.Contains("Action VerifyPortAvailability failed to execute. System.IndexOutOfRangeException", output);
        Assert.Contains("Action VerifyPortAvailability returned Failure.", output);
        Assert.DoesNotContain("PORT_OK", output);
    }

    [Fact]
    public void PropertyIsPushedToRegistryAndPoppedBackOnce()
    {
        var m = Machine();
        Assert.Contains("returned Success.", Run(m, "PushPropertyToRegistry", @"CustomActionData=SOFTWARE\QuaveRen\Setup;SITE_PORT", "SITE_PORT=8123"));
        Assert.Contains("<value name=\"SITE_PORT\"\ntype=\"string\">8123</value>", File.ReadAllText(Path.Combine(m, "registry/LocalMachine/software/quaveren/setup/values.xml")));

        Assert.Contains("Property(S): SITE_PORT = 8123", Run(m, "PopPropertyFromRegistry", @"CustomActionData=SOFTWARE\QuaveRen\Setup;SITE_PORT"));
        // Popped: the value is gone, so a second pop fails and leaves the property as it was.
        var output = Run(m, "PopPropertyFromRegistry", @"CustomActionData=SOFTWARE\QuaveRen\Setup;SITE_PORT");
        Assert.Contains("returned NotExecuted.", output);
        Assert.DoesNotContain("Property(S)", output);
        Assert.Contains("returned NotExecuted.", Run(m, "PushPropertyToRegistry", "CustomActionData=SOFTWARE"));
    }

    [Fact]
    public void AddressesAreMadeFromThisHostsNameAndTheServersEndpoint()
    {
        var m = Machine();
        var host = Dns.GetHostEntry(Dns.GetHostName()).HostName.Split('.')[0];
        var output = Run(m, "InitializeBaseAddresses", "CustomActionData=STORAGE;CONTROLLER");
        Assert.Contains("Property(S): STORAGE = net.tcp://" + host + ":4040/StorageService", output);
        Assert.Contains("Property(S): CONTROLLER = net.tcp://" + host + ":4040/ControllerService", output);

        output = Run(m, "InitializeAgentEndpoints", "CustomActionData=SERVER;REST;AGENT;DIAG;CTRL;MASTER",
            "SERVER=<EndpointReference xmlns='http://www.w3.org/2005/08/addressing'><Address>net.tcp://localhost:4040/StorageService</Address></EndpointReference>");
        Assert.Contains("Property(S): REST = http://localhost:42011/api", output);
        Assert.Contains("Property(S): CTRL = net.tcp://localhost:4040/ControllerService", output);
        Assert.Contains("Property(S): AGENT = net.tcp://" + host + ":5050/RunnerService", output);
        Assert.Contains("Property(S): MASTER = akka.tcp://ARSSystem@localhost:2551/user/master", output);
    }

    [Fact]
    public void ConfigsAreBackedUpPatchedAndKeepTheUsersSettings()
    {
        var m = Machine();
        var name = Guid.NewGuid().ToString("N");
        string host = Path.Combine(m, "host-" + name + ".config"), agent = Path.Combine(m, "agent-" + name + ".config"), web = Path.Combine(m, "web.config");
        var old = "<configuration><appSettings><add key='Mine' value='42'/><add key='RunnerService.MemoryLimit' value='900'/></appSettings></configuration>";
        var shipped = "<configuration><appSettings><add key='Shipped' value='1'/><add key='RunnerService.MemoryLimit' value='500'/></appSettings></configuration>";
        File.WriteAllText(host, old);
        File.WriteAllText(agent, old);
        Assert.Contains("returned Success.", Run(m, "BackupHostConfig", "PatchToHostConfig=" + host));
        Assert.Contains("returned Success.", Run(m, "BackupAgentConfig", "BackupAgentConfig=" + agent));
        File.WriteAllText(host, shipped);
        File.WriteAllText(agent, shipped);

        Assert.Contains("returned Success.", Run(m, "PatchHostConfig", "CustomActionData=" + host));
        Assert.Contains("returned Success.", Run(m, "PatchAgentConfig", "CustomActionData=" + agent));
        var h = XDocument.Load(host);
        Assert.Equal("42", h.XPathSelectElement("/configuration/appSettings/add[@key='Mine']").Attribute("value").Value);
        Assert.Equal("900", h.XPathSelectElement("/configuration/appSettings/add[@key='RunnerService.MemoryLimit']").Attribute("value").Value);
        Assert.NotNull(h.XPathSelectElement("/configuration/akka"));
        // The agent keeps only its memory limit from the backup.
        var a = XDocument.Load(agent);
        Assert.Null(a.XPathSelectElement("/configuration/appSettings/add[@key='Mine']"));
        Assert.Equal("900", a.XPathSelectElement("/configuration/appSettings/add[@key='RunnerService.MemoryLimit']").Attribute("value").Value);
        Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), Path.GetFileName(host))));

        var config = "<configuration><connectionStrings /><system.web><httpRuntime maxRequestLength='10' /></system.web></configuration>";
        File.WriteAllText(web, config);
        Assert.Contains("returned Success.", Run(m, "PatchWebConfig", "CustomActionData=" + web + ";site"));
        Assert.Equal(config, File.ReadAllText(web));
        Assert.Contains("Failed to PatchWebConfig: System.FormatException", Run(m, "PatchWebConfig", "CustomActionData=" + web + ";site;maybe"));
        Assert.Contains("returned Success.", Run(m, "PatchWebConfig", "CustomActionData=" + web + ";site;true"));
        Assert.Equal("4096", XDocument.Load(web).XPathSelectElement("/configuration/system.web/httpRuntime").Attribute("maxRequestLength").Value);
    }

    [Fact]
    public void UninstallEntryIsPointedAtCopiedSetupAndCleanedUp()
    {
        var m = Machine();
        const string code = "{5B2C3D4E-1111-4A2B-8C3D-000000000001}";
        RegistryKey(m, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + code, "<value name='DisplayName' type='string'>QuaveRen Server</value>");
        var setup = Path.Combine(m, "setup.exe");
        File.WriteAllText(setup, "setup");
        var location = Path.Combine(m, "installed");
        Directory.CreateDirectory(location);
        var data = "CustomActionData=PRODUCT_CODE=" + code + ";SETUP_EXE_PATH=" + setup + ";INSTALL_LOCATION=" + location;

        Assert.Contains("returned Success.", Run(m, "CustomizeUninstall", data));
        var local = Path.Combine(location, "Uninstall.exe");
        Assert.Equal("setup", File.ReadAllText(local));
        var values = File.ReadAllText(Path.Combine(m, "registry/LocalMachine/software/microsoft/windows/currentversion/uninstall", code.ToLowerInvariant(), "values.xml"));
        Assert.Contains("&quot;" + local + "&quot; /x</value>", values);
        Assert.Contains("<value name=\"DisplayIcon\"", values);

        Assert.Contains("returned Success.", Run(m, "CleanupCustomizedUninstall", data));
        Assert.False(File.Exists(local));
        values = File.ReadAllText(Path.Combine(m, "registry/LocalMachine/software/microsoft/windows/currentversion/uninstall", code.ToLowerInvariant(), "values.xml"));
        Assert.DoesNotContain("DisplayIcon", values);
        Assert.Contains("ModifyPath", values);

        // Without the product's uninstall entry nothing is changed.
        Assert.Contains("Failed to open uninstall registry key", Run(m, "CustomizeUninstall", data.Replace("0001}", "0002}")));
    }

    [Fact]
    public void NewtonsoftJsonSevenIsFoundOnlyInTheGac()
    {
        var m = Machine();
        // Custom.dll alone, as DTF unpacks it: Mono would take an assembly beside it before the GAC's.
        Directory.CreateDirectory(Path.Combine(m, "bin"));
        foreach (var file in new[] { "msiexec.exe", "libmsi-standin.so", "Microsoft.Deployment.WindowsInstaller.dll", "Microsoft.Deployment.WindowsInstaller.dll.config", "Custom.dll" })
            File.Copy(Bin(file), Path.Combine(m, "bin", file));
        Assert.Contains("Property(S): IN_GAC = no", Run(m, "CheckNewtonsoftJsonInGac", "CustomActionData=IN_GAC"));
        Exec("gacutil", "-i \"" + Bin(Path.Combine("gac", "Newtonsoft.Json.dll")) + "\" -root \"" + Path.Combine(m, "gac", "lib") + "\"", m);
        Assert.Contains("Property(S): IN_GAC = yes", Run(m, "CheckNewtonsoftJsonInGac", "CustomActionData=IN_GAC"));
    }

    [Fact]
    public void DiagnosticLogsFeatureAndComponentStates()
    {
        var m = Machine();
        File.WriteAllText(Path.Combine(m, "store", "{5B2C3D4E-1111-4A2B-8C3D-000000000001}"), "[Product]\nUpgradeCode={74C19AFC-4A8A-42A6-BA8A-F6CE5E6CD581}\n[Features]\nServer=3\nAgentAlone=2\n");
        var output = Run(m, "DiagnosticCustomAction", "ADDLOCAL=AgentAlone", "REMOVE=Server");
        Assert.Contains("FEATURE fi.Name=Server fi.CurrentState=Local fi.RequestState=Absent", output);
        Assert.Contains("FEATURE fi.Name=AgentAlone fi.CurrentState=Absent fi.RequestState=Local", output);
        Assert.Contains("COMPONENT ci.Name=Agent ci.CurrentState=Absent ci.RequestState=Local", output);
    }

    [Fact]
    public void ServiceRenameNeedsBothNamesAndGoesToSc()
    {
        var m = Machine();
        var output = Run(m, "UpdateServiceName", "CustomActionData=ServiceName=QRS;ServiceDisplayName=");
        Assert.Contains("ServiceDisplayName is not provided", output);
        Assert.Contains("returned Failure.", output);
        // sc.exe is a Windows host: its failure to start is logged and the rename doesn't stop the install.
        output = Run(m, "UpdateServiceName", "CustomActionData=ServiceName=QRS;ServiceDisplayName=QuaveRen Server");
        Assert.Contains("sc.exe config \"QRS\" DisplayName= \"QuaveRen Server\"", output);
        Assert.Contains("returned Success.", output);
    }

    // IIS 10 in the registry and the appcmd stand-in where the code looks: Mono gives the system folder as "",
    // so inetsrv\appcmd.exe is taken from the working folder (Mono checks inetsrv/appcmd.exe and runs the
    // file named with the backslash), with the sites file beside it: one site on port 80.
    static string Iis(string m)
    {
        var www = Path.Combine(m, "www");
        Directory.CreateDirectory(www);
        Directory.CreateDirectory(Path.Combine(m, "inetsrv"));
        File.Copy(Bin("appcmd.exe"), Path.Combine(m, "inetsrv", "appcmd.exe"));
        // Under MONO_IOMAP .NET can't name that file: the shell does.
        Exec("sh", "-c \"cp inetsrv/appcmd.exe 'inetsrv\\appcmd.exe' && chmod +x 'inetsrv\\appcmd.exe'\"", m);
        RegistryKey(m, @"Software\Microsoft\InetStp", "<value name='MajorVersion' type='int'>10</value>");
        File.WriteAllText(Path.Combine(m, "sites.xml"), @"<appcmd>
  <SITE SITE.NAME='Default Web Site' SITE.ID='1'><site name='Default Web Site' id='1'><bindings><binding protocol='http' bindingInformation='*:80:' /></bindings>
    <application path='/' applicationPool='DefaultAppPool'><virtualDirectory path='/' physicalPath='" + www + @"' /></application></site></SITE>
  <APP APP.NAME='Default Web Site/' APPPOOL.NAME='DefaultAppPool' SITE.NAME='Default Web Site' path='/' />
  <APPPOOL APPPOOL.NAME='DefaultAppPool'><add name='DefaultAppPool' /></APPPOOL>
</appcmd>");
        return www;
    }

    [Fact]
    public void SitesAreListedCheckedAndAddressedThroughAppcmd()
    {
        var m = Machine();
        var www = Iis(m);
        Assert.Contains("Property(S): WEBSITE = Default Web Site", Run(m, "PopulateSites", "CustomActionData=WEBSITE"));
        // Port 80 is bound by the site, so the default goes on to 8080.
        Assert.Contains("Property(S): PORT = 8080", Run(m, "SetSitePortDefault", "CustomActionData=PORT"));
        var output = Run(m, "InitializeSite", "CustomActionData=SID;SNAME;SPORT;SADDR;SHDR", "SID=1");
        Assert.Contains("Property(S): SNAME = Default Web Site", output);
        Assert.Contains("Property(S): SPORT = 80", output);
        Assert.Contains("Unable to resolve site with id: 7.", Run(m, "InitializeSite", "CustomActionData=SID;SNAME;SPORT;SADDR;SHDR", "SID=7"));
        Assert.Contains("Property(S): URL = http://localhost:80/Reports/", Run(m, "CreateSiteUrl", "CustomActionData=SNAME;SPORT;VDIR;1;URL", "SNAME=Default Web Site", "SPORT=9000", "VDIR=Reports"));
        Assert.Contains("Property(S): RESULT = Valid", Run(m, "VerifySite", "CustomActionData=SNAME;SPORT;RESULT", "SNAME=QuaveRen", "SPORT=8090"));

        output = Run(m, "VerifyVirtualDirectory", "CustomActionData=VDIR;SNAME;SID;RESULT", "VDIR=Reports", "SNAME=Default Web Site");
        Assert.Contains("Property(S): RESULT = Valid", output);
        Assert.Contains("Property(S): SID = 1", output);
        output = Run(m, "VerifyVirtualDirectory", "CustomActionData=VDIR;SNAME;SID;RESULT", "VDIR=Reports", "SNAME=Nope");
        Assert.Contains("Site with name 'Nope' not found in 'Default Web Site'.", output);
        Assert.Contains("returned Failure.", output);

        Assert.Contains("returned Success.", Run(m, "CreateCrossDomain", "CustomActionData=Default Web Site"));
        Assert.True(File.Exists(Path.Combine(www, "crossdomain.xml")));
    }

    [Fact]
    public void SiteIsCreatedWithVirtualDirectoryAndRemovedOnRollback()
    {
        var m = Machine();
        Iis(m);
        var site = new[] { "SITE_NAME=QuaveRen Site", "SITE_PORT=8095", "SiteRoot=" + m + "/site\\\\", "AR_WEBSITE_ACCOUNT=web", "AR_WEBSITE_PASSWORD=secret" };
        Assert.Contains("returned Success.", Run(m, "CreateSite", site));
        var sites = XDocument.Load(Path.Combine(m, "sites.xml"));
        Assert.NotNull(sites.XPathSelectElement("//SITE[@SITE.NAME='QuaveRen Site']/site/bindings/binding[@bindingInformation='*:8095:']"));
        Assert.NotNull(sites.XPathSelectElement("//SITE[@SITE.NAME='QuaveRen Site']//application[@applicationPool='AR_AppPool']/virtualDirectory[@physicalPath='" + m + "/site']"));
        Assert.NotNull(sites.XPathSelectElement("//APPPOOL[@APPPOOL.NAME='AR_AppPool']/add[@processModel.userName='web']"));
        Assert.Contains("APPCMD error: Cannot add duplicate site", Run(m, "CreateSite", site));

        Assert.Contains("returned Success.", Run(m, "CreateVirtualDirectory", "SITE_NAME=QuaveRen Site", "VIRTUAL_DIRECTORY=Reports", "SiteRoot=" + m + "/reports", "CustomActionData=x"));
        Assert.NotNull(XDocument.Load(Path.Combine(m, "sites.xml")).XPathSelectElement("//APP[@APP.NAME='QuaveRen Site/Reports']"));
        // On rollback the names come from CustomActionData.
        Assert.Contains("returned Success.", Run(m, "RemoveVirtualDirectory", "CustomActionData=QuaveRen Site;Reports", "/mode", "Rollback"));
        Assert.Null(XDocument.Load(Path.Combine(m, "sites.xml")).XPathSelectElement("//APP[@APP.NAME='QuaveRen Site/Reports']"));

        Assert.Contains("Removing site 'QuaveRen Site' on rollback.", Run(m, "RemoveSite", "CustomActionData=SITE_NAME=QuaveRen Site", "/mode", "Rollback"));
        Assert.Null(XDocument.Load(Path.Combine(m, "sites.xml")).XPathSelectElement("//SITE[@SITE.NAME='QuaveRen Site']"));
        Assert.Contains("returned NotExecuted.", Run(m, "RemoveSite", "CustomActionData=SITE_NAME=QuaveRen Site"));
    }

    [Fact]
    public void VirtualDirectoryIsRecreatedOnRollbackFromCustomActionData()
    {
        var m = Machine();
        var www = Iis(m);
        // A rollback action reads only CustomActionData: "site;vdir;siteRoot;account;password".
        var output = Run(m, "CreateVirtualDirectory", "CustomActionData=Default Web Site;Reports;" + www + "/reports\\\\;web;secret", "/mode", "Rollback");
        Assert.Contains("returned Success.", output);
        var sites = XDocument.Load(Path.Combine(m, "sites.xml"));
        Assert.NotNull(sites.XPathSelectElement("//APP[@APP.NAME='Default Web Site/Reports']"));
        Assert.NotNull(sites.XPathSelectElement("//application[@path='/Reports' and @applicationPool='AR_AppPool']/virtualDirectory[@physicalPath='" + www + "/reports']"));
        Assert.NotNull(sites.XPathSelectElement("//APPPOOL[@APPPOOL.NAME='AR_AppPool']/add[@processModel.userName='web']"));
    }

    [Fact]
    public void SiteIsClearedForItsCabAndItsContentAndSamplesRemoved()
    {
        var m = Machine();
        var site = Path.Combine(m, "Site");
        Directory.CreateDirectory(Path.Combine(site, "Admin", "Scripts"));
        Directory.CreateDirectory(Path.Combine(site, "Bin"));
        Directory.CreateDirectory(Path.Combine(site, "App_Data"));
        foreach (var file in new[] { "PasswordRecovery.aspx", "Old.aspx", "web.config", "Admin/Login.aspx", "site.cab", "cabarc.exe" })
            File.WriteAllText(Path.Combine(site, file), "");

        // The old pages go; cabarc's ".\\" target is an unfinished escape to Mono's command line parser,
        // so extraction stops there and leaves the cab.
        var output = Run(m, "ExtractSite", "CustomActionData=" + site);
        Assert.Contains("Action ExtractSite failed to execute. System.ComponentModel.Win32Exception", output);
        Assert.False(File.Exists(Path.Combine(site, "PasswordRecovery.aspx")));
        Assert.False(File.Exists(Path.Combine(site, "Admin", "Login.aspx")));
        Assert.False(Directory.Exists(Path.Combine(site, "Admin", "Scripts")));
        Assert.True(File.Exists(Path.Combine(site, "site.cab")));

        Assert.Contains("returned Success.", Run(m, "RemoveSiteContent", "CustomActionData=" + site));
        Assert.Equal(new[] { "App_Data", "Bin", "web.config" }, Array.ConvertAll(Directory.GetFileSystemEntries(site), Path.GetFileName).OrderBy(n => n));
        Assert.Contains("returned Success.", Run(m, "RemoveSamplesContent", "CustomActionData=" + site));
        Assert.False(Directory.Exists(site));
    }
}
