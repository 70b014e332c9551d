using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.XPath;
using Custom;
using Xunit;

// The installer's custom actions need msiexec's session; these run the work behind them.
public class CustomActionsTests
{
    [Fact]
    public void WebConfigGetsShippedSectionsAndKeepsUserSettings()
    {
        var config = XDocument.Parse(@"<configuration>
  <appSettings><add key='Mine' value='1' /></appSettings>
  <connectionStrings><add name='storage' connectionString='old' /><add name='audit' connectionString='keep' /></connectionStrings>
  <system.web><roleManager enabled='true' /><httpRuntime maxRequestLength='10' /></system.web>
</configuration>");

        PatchConfigs.PatchWebConfigInternal(config);

        Assert.Equal("1", config.XPathSelectElement("/configuration/appSettings/add[@key='Mine']").Attribute("value").Value);
        Assert.Null(config.XPathSelectElement("/configuration/connectionStrings/add[@name='storage']"));
        Assert.NotNull(config.XPathSelectElement("/configuration/connectionStrings/add[@name='audit']"));
        Assert.Null(config.XPathSelectElement("/configuration/system.web/roleManager"));
        Assert.Equal("4096", config.XPathSelectElement("/configuration/system.web/httpRuntime").Attribute("maxRequestLength").Value);
        Assert.NotNull(config.XPathSelectElement("/configuration/system.serviceModel/services/service/endpoint[@address='json']"));
        Assert.NotNull(config.XPathSelectElement("/configuration/system.webServer/handlers"));
    }

    [Fact]
    public void WebConfigWithoutConnectionStringsGetsTheShippedSection()
    {
        var config = XDocument.Parse("<configuration><appSettings /></configuration>");

        PatchConfigs.PatchWebConfigInternal(config);

        Assert.NotNull(config.XPathSelectElement("/configuration/connectionStrings"));
    }

    [Fact]
    public void WebConfigWithoutRootIsRefused()
    {
        var e = Assert.Throws<ApplicationException>(() => PatchConfigs.PatchWebConfigInternal(new XDocument()));
        Assert.Equal("Web.config file is corrupted{0}. Process functionality is unavailable.", e.Message);
    }

    [Fact]
    public void CrossDomainPolicyIsCreatedWhenMissingAndJudgedBySiteControl()
    {
        var type = typeof(PatchConfigs).Assembly.GetType("Custom.CrossDomainManager");
        var site = Path.Combine(Path.GetTempPath(), "site-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(site);
        var manager = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { site }, null);
        Func<string> validate = () => type.GetMethod("Validate").Invoke(manager, null).ToString();

        Assert.Equal("NotFound", validate());
        type.GetMethod("Create").Invoke(manager, null);
        Assert.Equal("Suitable", validate());

        File.WriteAllText(Path.Combine(site, "crossdomain.xml"), "<cross-domain-policy><site-control permitted-cross-domain-policies='master-only'/></cross-domain-policy>");
        Assert.Equal("NotSuitable", validate());
    }
}
