using System.IO;
using System.Linq;
using System.Xml.Linq;
using GrapeCity.QuaveRen.VisualStudio.Wizard;
using GrapeCity.QuaveRen.Web.Design;
using Moq;
using Xunit;

/// <summary>Global.asax back-end start, the report service file and report references.</summary>
public class ProjectSetupTests
{
    [Fact]
    public void AddBackendInitialization_WritesNewGlobalAsaxStartingReporting()
    {
        using (var project = new FakeProject())
        {
            GlobalAsaxEditor.AddBackendInitialization(project.Project.Object, new FileSystem());

            Assert.Equal("<%@ Application Codebehind=\"Global.asax.cs\" Inherits=\"MyWeb.Global\" Language=\"C#\" %>", project.Read("Global.asax"));
            var code = File.ReadAllLines(Path.Combine(project.Dir, "Global.asax.cs"));
            Assert.Equal(new[] { "using System;", "using System.Web;", "using System.IO;", "using GrapeCity.QuaveRen.Web;", "", "namespace MyWeb" }, code.Take(6));
            var start = System.Array.FindIndex(code, l => l.Contains("Application_Start"));
            Assert.Equal("this.UseReporting(settings => {", code[start + 2]);
            Assert.Equal(new[] { "Global.asax.cs", "Global.asax" }, project.Items.Select(i => i.Name));
        }
    }

    [Fact]
    public void AddBackendInitialization_InjectsIntoExistingVisualBasicWebSiteCodeBehindOnce()
    {
        using (var project = new FakeProject(FakeProject.WebSiteKind))
        {
            var codeBehind = project.AddFile(Path.Combine("App_Code", "Global.asax.vb"),
                "Imports System.Web\n\nPublic Class Global_asax\n\tInherits HttpApplication\n\tSub Application_Start(sender As Object, e As EventArgs)\n\tEnd Sub\nEnd Class\n");
            project.AddFile("Global.asax", "<%@ Application Codebehind = \"Global.asax.vb\" Inherits=\"Global_asax\" Language=\"vb\" %>", codeBehind);

            GlobalAsaxEditor.AddBackendInitialization(project.Project.Object, new FileSystem());
            GlobalAsaxEditor.AddBackendInitialization(project.Project.Object, new FileSystem());

            var code = File.ReadAllLines(Path.Combine(project.Dir, "App_Code", "Global.asax.vb"));
            Assert.Equal(new[] { "Imports System.Web", "Imports System.IO", "Imports GrapeCity.QuaveRen.Web" }, code.Take(3));
            var start = System.Array.FindIndex(code, l => l.Contains("Application_Start"));
            Assert.Equal("Me.UseReporting(Sub(settings)", code[start + 1]);
            Assert.Single(code, l => l.Contains("UseReporting"));
        }
    }

    [Fact]
    public void EnsureServiceExists_AddsTheReportServiceFileOnlyWhenMissing()
    {
        using (var project = new FakeProject())
        {
            ServiceInjector.EnsureServiceExists(project.Project.Object);
            ServiceInjector.EnsureServiceExists(project.Project.Object);

            Assert.Equal("<% @ WebService Language=\"C#\" Class=\"GrapeCity.QuaveRen.Web.ReportService\" CodeBehind=\"QuaveRen.ReportService.asmx.cs\" %>",
                project.Read("QuaveRen.ReportService.asmx").TrimEnd());
            Assert.Single(project.Items, i => i.Name == "QuaveRen.ReportService.asmx");
        }
    }

    [Fact]
    public void ReportServiceItemWizard_RegistersTheHandlerAndAddsTheServiceFile()
    {
        using (var project = new FakeProject())
        {
            project.AddFile("Web.config", "<configuration><system.web /></configuration>");
            var item = project.AddFile("Reports.asmx", "");

            new NewItemReportServiceWizard().ProjectItemFinishedGenerating(item);

            var handler = XDocument.Parse(project.Read("Web.config")).Root.Element("system.webServer").Element("handlers").Elements("add").Single();
            Assert.Equal("/api/reporting/*", (string)handler.Attribute("path"));
            Assert.Contains("GrapeCity.QuaveRen.Web.ReportService", project.Read("QuaveRen.ReportService.asmx"));
        }
    }

    [Fact]
    public void AddReference_AddsTheAssemblyFileToAWebApplicationOrAWebSite()
    {
        using (var project = new FakeProject())
        {
            var expected = Path.Combine(project.Dir, "GrapeCity.QuaveRen.Document.dll");

            Assert.Null(ProjectReferenceHelper.AddReference(project.VsProject.Object, project.Dir, "GrapeCity.QuaveRen.Document"));
            project.VsReferences.Verify(r => r.Add(expected));

            var references = new Mock<VsWebSite.AssemblyReferences>();
            var webSite = new Mock<VsWebSite.VSWebSite>();
            webSite.Setup(w => w.References).Returns(references.Object);
            webSite.Setup(w => w.Project).Returns(project.Project.Object);
            ProjectReferenceHelper.AddReference(webSite.Object, project.Dir, "GrapeCity.QuaveRen.Document");
            references.Verify(r => r.AddFromFile(expected));
            webSite.Verify(w => w.WaitUntilReady());
            project.Project.Verify(p => p.Save(""));
        }
    }
}
