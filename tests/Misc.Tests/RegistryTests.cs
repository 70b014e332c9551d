using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using QuaveRen.Server.Scripting;
using Xunit;

[assembly: LicenseProviderService(typeof(RefusingLicenseProvider), RefusingLicenseProvider.ServiceGuid, "http://schemas.grapecity.com/LicenseService/Provider/v1.0")]

// Names a licence provider of this assembly, as an installed product's provider assembly does.
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class LicenseProviderServiceAttribute : Attribute
{
    public LicenseProviderServiceAttribute(Type provider, string serviceGuid, string schema) { }
}

// A product's licence provider that refuses every activation; it records what it was sent.
public sealed class RefusingLicenseProvider
{
    public const string ServiceGuid = "{6C1D1C3A-0F4E-4E63-9E52-2B9C2E4C5D11}";
    public static readonly List<string> Requests = new List<string>();

    public RefusingLicenseProvider(IDictionary<string, object> store)
    {
        foreach (var key in new[] { "ProductKey", "GetComputerIDAction", "GetDeactivateCodeAction", "VendorID", "PackageID", "Guid", "Password", "ServiceGuid" })
            store[key] = null;
        store["Name"] = "Sample Product";
        store["Status"] = "Unlicensed";
        store["Action"] = "Activate";
        store["DoActionEx"] = new Func<string, bool, bool, string>((parameters, offline, upgrade) =>
        {
            lock (Requests)
                Requests.Add(parameters + (offline ? " offline" : " online"));
            return "Activation failed: the key was refused.";
        });
        store["SaveInstallationDateAction"] = new Func<string, bool>(productGuid => true);
    }
}

// Mono keeps the registry in files: the machine part goes to a folder of this test run.
static class TestRegistry
{
    static TestRegistry()
    {
        var path = Path.Combine(Path.GetTempPath(), "registry-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", path);
    }

    public static RegistryKey Machine(string path) => Registry.LocalMachine.CreateSubKey(path);

    // Runs a program's Main in this process (so against this registry) and returns what it printed.
    public static string Run(string program, params string[] args)
    {
        var main = Assembly.Load(program).GetType(program + ".Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { main.Invoke(null, new object[] { args }); }
        catch (TargetInvocationException e) { throw e.InnerException; }
        finally { Console.SetOut(console); }
        return output.ToString().TrimEnd();
    }
}

[CollectionDefinition("Registry", DisableParallelization = true)]
public class RegistryCollection { }

[Collection("Registry")]
public class SwitcherTests
{
    const string Ar11Editor = "{a0baab4b-3d7c-4595-808f-675408ae8a14}";
    const string Ar12Editor = "{88340409-C605-4ea5-AFC0-F40A60D9A574}";
    static string Run(params string[] args) => TestRegistry.Run("ReportDesigner.Switcher", args);

    [Fact]
    public void ListsTheDesignersAndSwitchingMakesTheOtherTheUsersDefaultForAllThreeExtensions()
    {
        var vs = Path.Combine(Path.GetTempPath(), "vs11-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(vs);
        File.WriteAllText(Path.Combine(vs, "devenv.exe"), "");
        using (var key = TestRegistry.Machine(@"SOFTWARE\Microsoft\VisualStudio\11.0"))
            key.SetValue("InstallDir", vs);
        foreach (var editor in new[] { Tuple.Create(Ar11Editor, 60), Tuple.Create(Ar12Editor, 50) })
            using (var key = TestRegistry.Machine(@"SOFTWARE\Microsoft\VisualStudio\11.0\Editors\" + editor.Item1 + @"\Extensions"))
            {
                foreach (var extension in new[] { "rpx", "rdlx", "rdlx-master" })
                    key.SetValue(extension, editor.Item2, RegistryValueKind.DWord);
            }
        const string userVs = @"SOFTWARE\Microsoft\VisualStudio\11.0";
        Registry.CurrentUser.DeleteSubKeyTree(userVs, false);
        try
        {
            var list = Run();
            Assert.Contains("AR11: selectable True, active True", list);
            Assert.Contains("AR12: selectable True, active False", list);
            Assert.Contains("AR9: selectable False, active False", list);

            // Without the user's Visual Studio key there is no Default Editors key to write.
            var e = Assert.Throws<ApplicationException>(() => Run("SetEditorActive", "AR12"));
            Assert.Equal("FailedToCreateOrOpenDefaultEditorsRegistryKey", e.Message);

            Registry.CurrentUser.CreateSubKey(userVs).Dispose();
            list = Run("SetEditorActive", "AR12");

            Assert.Contains("AR11: selectable True, active False", list);
            Assert.Contains("AR12: selectable True, active True", list);
            foreach (var extension in new[] { "rpx", "rdlx", "rdlx-master" })
                using (var key = Registry.CurrentUser.OpenSubKey(userVs + @"\Default Editors\" + extension))
                {
                    Assert.Equal(Ar12Editor, key.GetValue("Custom"));
                    Assert.Equal(1, key.GetValue("Type"));
                }
        }
        finally
        {
            Registry.CurrentUser.DeleteSubKeyTree(userVs, false);
        }
    }
}

[Collection("Registry")]
public class LicenseManagerTests
{
    static string Run(params string[] args) => TestRegistry.Run("GrapeCity.LicenseManager", args);

    [Fact]
    public void ListsTheInstalledProductAndItsProvidersRefusalIsShown()
    {
        using (var key = TestRegistry.Machine(@"Software\GrapeCity\PowerTools\InstalledComponents\" + RefusingLicenseProvider.ServiceGuid))
            key.SetValue("", typeof(RefusingLicenseProvider).Assembly.Location);

        Assert.Equal("sample product: Unlicensed", Run());
        Assert.Equal("Activation failed: the key was refused.", Run("ActivateOnline", "SAMPLE Product", "K-1", "ann", "Acme", "ann@example.org"));
        Assert.Equal("Activation failed: the key was refused.", Run("ActivateOffline", "Sample Product", "K-1", "42", ""));
        lock (RefusingLicenseProvider.Requests)
            Assert.Equal(new[] { "SAMPLE Product,K-1 online", "Sample Product,K-1,42, offline" }, RefusingLicenseProvider.Requests);

        // The product reports itself as not activated, and its provider has no upgrade.
        Assert.Equal("Sample Product cannot be deactivated, please contact sales@vendor.example.", Run("DeactivateOnline", "Sample Product"));
        Assert.Equal("Sample Product cannot be activated, please contact sales@vendor.example.", Run("ActivateOnline", "Sample Product", "K-1", "", "", "", "true"));
        Assert.Equal("Other is unknown, please contact sales@vendor.example.", Run("ActivateOnline", "Other", "K-1", "", "", ""));
        Assert.Equal("This command is not supported by this product.", Run("GetAuthenticationNumber", "sample product"));
    }
}

public class ScriptingTests
{
    [Fact]
    public void ReportUserContextReadsValuesAndNothingWithoutContext()
    {
        var context = new ReportUserContext(new NameValueCollection { { "Region", "North" }, { "Region", "West" } });
        Assert.Equal("North,West", context.GetValue("region"));
        Assert.Null(context.GetValue("Missing"));
        Assert.Null(new ReportUserContext(null).GetValue("Region"));
    }
}
