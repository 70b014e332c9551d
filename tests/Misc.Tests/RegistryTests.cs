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
}

[CollectionDefinition("Registry", DisableParallelization = true)]
public class RegistryCollection { }

[Collection("Registry")]
public class SwitcherTests
{
    const string Ar11Editor = "{a0baab4b-3d7c-4595-808f-675408ae8a14}";
    const string Ar12Editor = "{88340409-C605-4ea5-AFC0-F40A60D9A574}";
    static readonly Type Logic = Assembly.Load("ReportDesigner.Switcher").GetType("ReportDesigner.Switcher.Logic");

    static bool State(string name) => (bool)Logic.GetProperty(name, BindingFlags.Static | BindingFlags.Public).GetValue(null);

    static void SetEditorActive(string version)
    {
        var method = Logic.GetMethod("SetEditorActive", new[] { Logic.GetNestedType("ArVersions") });
        try { method.Invoke(null, new[] { Enum.Parse(Logic.GetNestedType("ArVersions"), version) }); }
        catch (TargetInvocationException e) { throw e.InnerException; }
    }

    [Fact]
    public void SetEditorActiveMakesTheDesignerTheUsersDefaultOverAHigherPriorityOne()
    {
        var vs = Path.Combine(Path.GetTempPath(), "vs11-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(vs);
        File.WriteAllText(Path.Combine(vs, "devenv.exe"), "");
        using (var key = TestRegistry.Machine(@"SOFTWARE\Microsoft\VisualStudio\11.0"))
            key.SetValue("InstallDir", vs);
        foreach (var editor in new[] { Tuple.Create(Ar11Editor, 60), Tuple.Create(Ar12Editor, 50) })
            using (var key = TestRegistry.Machine(@"SOFTWARE\Microsoft\VisualStudio\11.0\Editors\" + editor.Item1 + @"\Extensions"))
            {
                key.SetValue("rdlx", editor.Item2, RegistryValueKind.DWord);
                key.SetValue("rpx", editor.Item2, RegistryValueKind.DWord);
            }
        const string userVs = @"SOFTWARE\Microsoft\VisualStudio\11.0";
        Registry.CurrentUser.DeleteSubKeyTree(userVs, false);
        try
        {
            Assert.True(State("IsAr12EditorSelectable"));
            Assert.False(State("IsAr9EditorSelectable"));
            Assert.True(State("IsAr11EditorActive"));
            Assert.False(State("IsAr12EditorActive"));

            // Without the user's Visual Studio key there is no Default Editors key to write.
            var e = Assert.Throws<ApplicationException>(() => SetEditorActive("AR12"));
            Assert.Equal("FailedToCreateOrOpenDefaultEditorsRegistryKey", e.Message);

            Registry.CurrentUser.CreateSubKey(userVs).Dispose();
            SetEditorActive("AR12");

            Assert.True(State("IsAr12EditorActive"));
            Assert.False(State("IsAr11EditorActive"));
            using (var key = Registry.CurrentUser.OpenSubKey(userVs + @"\Default Editors\rpx"))
                Assert.Equal(1, key.GetValue("Type"));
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
    static string Call(string method, params object[] args)
    {
        var utility = Assembly.Load("GrapeCity.LicenseManager").GetType("GrapeCity.LicenseManager.Core.CMDUtility");
        try { return (string)utility.GetMethod(method).Invoke(null, args); }
        catch (TargetInvocationException e) { throw e.InnerException; }
    }

    [Fact]
    public void InstalledProductsProviderGetsActivationsAndItsRefusalIsShown()
    {
        using (var key = TestRegistry.Machine(@"Software\GrapeCity\PowerTools\InstalledComponents\" + RefusingLicenseProvider.ServiceGuid))
            key.SetValue("", typeof(RefusingLicenseProvider).Assembly.Location);

        Assert.Equal("Activation failed: the key was refused.", Call("ActivateOnline", "SAMPLE Product", "K-1", "ann", "Acme", "ann@example.org", false));
        Assert.Equal("Activation failed: the key was refused.", Call("ActivateOffline", "Sample Product", "K-1", "42", "", false));
        lock (RefusingLicenseProvider.Requests)
            Assert.Equal(new[] { "SAMPLE Product,K-1 online", "Sample Product,K-1,42, offline" }, RefusingLicenseProvider.Requests);

        // The product reports itself as not activated, and its provider has no upgrade.
        Assert.Equal("Sample Product cannot be deactivated, please contact sales@vendor.example.", Call("DeactivateOnline", "Sample Product", false));
        Assert.Equal("Sample Product cannot be activated, please contact sales@vendor.example.", Call("ActivateOnline", "Sample Product", "K-1", "", "", "", true));
        Assert.Equal("Other is unknown, please contact sales@vendor.example.", Call("ActivateOnline", "Other", "K-1", "", "", "", false));
        Assert.Equal("This command is not supported by this product.", Call("GetAuthenticationNumber", "sample product"));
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
