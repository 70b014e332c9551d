using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Web.Design;
using GrapeCity.QuaveRen.Wizard.Wizard;
using Xunit;

public class LicxEditorTests
{
    [Fact]
    public void EditLicx_CreatesLicxWithEntriesOfTheReferencedAssemblies()
    {
        using (var project = new FakeProject())
        {
            project.AddReference("GrapeCity.QuaveRen", "GrapeCity.QuaveRen.dll");
            project.AddReference("GrapeCity.QuaveRen.Web", "GrapeCity.QuaveRen.Web.dll");

            LicensesLicxEditor.EditLicx(project.Project.Object);

            Assert.Equal(new[]
            {
                "GrapeCity.QuaveRen.SectionReport, " + WebConfigEditorTests.AssemblyFullName("GrapeCity.QuaveRen"),
                "GrapeCity.QuaveRen.PageReport, " + WebConfigEditorTests.AssemblyFullName("GrapeCity.QuaveRen"),
                "GrapeCity.QuaveRen.Web.WebViewer, GrapeCity.QuaveRen.Web, Version=15.1.2.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
            }, File.ReadAllLines(Path.Combine(project.Dir, "licenses.licx")));
            Assert.Contains(project.Items, i => i.Name == "licenses.licx");
        }
    }

    [Fact]
    public void EditLicx_RewritesOldVersionsAndKeepsOtherEntries()
    {
        using (var project = new FakeProject())
        {
            project.AddFile("licenses.licx",
                "GrapeCity.QuaveRen.SectionReport, GrapeCity.QuaveRen, Version=14.0.0.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff\n\n" +
                "Other.Control, Other\nOther.Control, Other\n");

            LicensesLicxEditor.EditLicx(project.Project.Object);

            Assert.Equal(new[]
            {
                "GrapeCity.QuaveRen.SectionReport, " + WebConfigEditorTests.AssemblyFullName("GrapeCity.QuaveRen"),
                "Other.Control, Other",
            }, File.ReadAllLines(Path.Combine(project.Dir, "licenses.licx")).OrderBy(l => l));
        }
    }

    [Fact]
    public void SectionReportItemWizard_AddsTheReportTypeToTheProjectLicxOnce()
    {
        using (var project = new FakeProject())
        {
            var item = project.AddFile("SectionReport1.cs", "class SectionReport1 {}");
            var wizard = new NewItemSectionReportWizard();

            wizard.ProjectItemFinishedGenerating(item);
            wizard.ProjectItemFinishedGenerating(item);

            Assert.Equal(new[] { "GrapeCity.QuaveRen.SectionReport, GrapeCity.QuaveRen" },
                File.ReadAllLines(Path.Combine(project.Dir, "Properties", "licenses.licx")));
        }
    }
}
