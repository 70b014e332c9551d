using System.Drawing.Printing;
using System.IO;
using System.Xml.Linq;
using GrapeCity.QuaveRen.VisualStudio.Wizard;
using Xunit;

/// <summary>The report template wizards of Visual Studio's new item and new project dialogs.</summary>
public class WizardFaultTests
{
    /// <summary>
    /// The new-item wizard replaces the template's content with the default page layout, whose page
    /// is the default printer's paper (the PDF printer here), in the locale's units.
    /// </summary>
    [Fact]
    public void PageReportItemWizard_WritesTheDefaultLayoutWithThePrintersPaper()
    {
        using (var project = new FakeProject())
        {
            var item = project.AddFile("PageReport1.rdlx", "<Report />");

            new NewItemPageReportWizard().ProjectItemFinishedGenerating(item);

            var paper = new PrinterSettings();
            Assert.True(paper.IsValid, "no printer reachable: the default printer (PDF) is needed");
            var size = paper.DefaultPageSettings.PaperSize;
            var metric = System.Globalization.RegionInfo.CurrentRegion.IsMetric;
            string Length(int hundredths) => metric ? System.Math.Round(hundredths * 0.0254, 1) + "cm" : System.Math.Round(hundredths * 0.01, 1) + "in";
            var report = XDocument.Parse(project.Read("PageReport1.rdlx")).Root;
            var ns = report.Name.Namespace;
            Assert.Equal(Length(size.Width), (string)report.Element(ns + "PageWidth"));
            Assert.Equal(Length(size.Height), (string)report.Element(ns + "PageHeight"));
            Assert.Equal(metric ? "2.5cm" : "1in", (string)report.Element(ns + "LeftMargin"));
            Assert.NotNull(report.Element(ns + "Body").Element(ns + "ReportItems").Element(ns + "FixedPage"));
            Assert.Contains("GrapeCity.QuaveRen.PageReport, GrapeCity.QuaveRen", File.ReadAllText(Path.Combine(project.Dir, "Properties", "licenses.licx")));
        }
    }

    /// <summary>The new-project wizard gives the project's top-level .rdlx files the default RDL layout and leaves other files.</summary>
    [Fact]
    public void RdlReportProjectWizard_WritesTheDefaultLayoutIntoTheProjectsReports()
    {
        using (var project = new FakeProject())
        {
            project.AddFile("Program.cs", "class Program {}");
            project.AddFile("Report1.rdlx", "<Report />");

            new NewProjectRdlReportApplicationWizard().ProjectFinishedGenerating(project.Project.Object);

            var metric = System.Globalization.RegionInfo.CurrentRegion.IsMetric;
            var report = XDocument.Parse(project.Read("Report1.rdlx")).Root;
            var ns = report.Name.Namespace;
            Assert.Equal(metric ? "16cm" : "6.5in", (string)report.Element(ns + "Width"));
            Assert.Equal(metric ? "5cm" : "2in", (string)report.Element(ns + "Body").Element(ns + "Height"));
            Assert.Equal("class Program {}", project.Read("Program.cs"));
        }
    }
}
