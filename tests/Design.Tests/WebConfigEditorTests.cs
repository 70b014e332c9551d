using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GrapeCity.QuaveRen.Web.Design;
using Moq;
using Xunit;

public class WebConfigEditorTests
{
    [Fact]
    public void EditConfig_RegistersReportingHandlerUnderSystemWebServer()
    {
        using (var project = new FakeProject())
        {
            project.AddFile("Web.config", "<configuration><system.web /><system.webServer><handlers>" +
                "<add verb=\"*\" path=\"/api/reporting/*\" name=\"old\" type=\"Old.Handler\" /></handlers></system.webServer></configuration>");

            WebConfigEditor.EditConfig(project.Project.Object, false);

            var webServer = XDocument.Parse(project.Read("Web.config")).Root.Element("system.webServer");
            Assert.Equal("false", (string)webServer.Element("validation").Attribute("validateIntegratedModeConfiguration"));
            var handler = webServer.Element("handlers").Elements("add").Single();
            Assert.Equal("nostaticfile", (string)handler.Attribute("name"));
            Assert.Equal("System.Web.Handlers.TransferRequestHandler", (string)handler.Attribute("type"));
            Assert.Equal("integratedMode", (string)handler.Attribute("preCondition"));
            Assert.Equal("Unspecified", (string)handler.Attribute("resourceType"));
        }
    }

    [Fact]
    public void EditConfig_InNamespacedConfig_CreatesHandlersInItsNamespaceAndRewritesBindingRedirects()
    {
        XNamespace bs = "http://schemas.microsoft.com/.NetConfiguration/v2.0";
        XNamespace asm = "urn:schemas-microsoft-com:asm.v1";
        using (var project = new FakeProject())
        {
            project.AddFile("Web.config", "<configuration xmlns=\"" + bs + "\"><runtime><assemblyBinding xmlns=\"" + asm + "\">" +
                "<dependentAssembly><assemblyIdentity name=\"GrapeCity.QuaveRen\" /><bindingRedirect oldVersion=\"15.0.0.0-15.0.3.0\" newVersion=\"15.0.3.0\" /></dependentAssembly>" +
                "<dependentAssembly><assemblyIdentity name=\"Other\" /><bindingRedirect oldVersion=\"1.0.0.0-2.0.0.0\" newVersion=\"2.0.0.0\" /></dependentAssembly>" +
                "</assemblyBinding></runtime></configuration>");

            WebConfigEditor.EditConfig(project.Project.Object, false, new Dictionary<string, string> { { "GrapeCity.QuaveRen", "15.1.2.0" } });

            var root = XDocument.Parse(project.Read("Web.config")).Root;
            Assert.Single(root.Element(bs + "system.webServer").Element(bs + "handlers").Elements(bs + "add"));
            var redirects = root.Descendants(asm + "bindingRedirect").ToList();
            Assert.Equal("15.0.0.0-15.1.2.0", (string)redirects[0].Attribute("oldVersion"));
            Assert.Equal("15.1.2.0", (string)redirects[0].Attribute("newVersion"));
            Assert.Equal("2.0.0.0", (string)redirects[1].Attribute("newVersion"));
        }
    }

    [Fact]
    public void EditConfig_ForComponentFromGac_AddsReportAssembliesToCompilation()
    {
        using (var project = new FakeProject())
        {
            project.AddReference("GrapeCity.QuaveRen.Web", @"C:\Windows\Microsoft.NET\assembly\GAC_MSIL\GrapeCity.QuaveRen.Web\GrapeCity.QuaveRen.Web.dll");
            project.AddFile("Web.config", "<configuration><system.web><compilation><assemblies>" +
                "<add assembly=\"GrapeCity.QuaveRen, Version=14.0.0.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff\" />" +
                "</assemblies></compilation></system.web></configuration>");

            WebConfigEditor.EditConfig(project.Project.Object, true);

            var assemblies = XDocument.Parse(project.Read("Web.config")).Descendants("assemblies").Single()
                .Elements("add").Select(a => (string)a.Attribute("assembly")).ToList();
            Assert.Equal(8, assemblies.Count);
            Assert.Contains(AssemblyFullName("GrapeCity.QuaveRen"), assemblies);
            Assert.Contains(AssemblyFullName("GrapeCity.QuaveRen.Web"), assemblies);
            Assert.Contains("System.Web.Extensions, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31BF3856AD364E35", assemblies);
        }
    }

    [Fact]
    public void EditConfig_ReportsMissingOrBrokenConfigAndLeavesTheProjectAlone()
    {
        using (var project = new FakeProject())
        {
            WebConfigEditor.EditConfig(project.Project.Object, false);
            Assert.Empty(Directory.GetFiles(project.Dir));
            project.Dte.Verify(d => d.SuppressUI, Times.Once());

            project.AddFile("Web.config", "<configuration><system.web>");
            WebConfigEditor.EditConfig(project.Project.Object, false);
            Assert.Equal("<configuration><system.web>", project.Read("Web.config"));
            project.Dte.Verify(d => d.SuppressUI, Times.Exactly(2));
        }
    }

    internal static string AssemblyFullName(string name) => name + ", Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
}
