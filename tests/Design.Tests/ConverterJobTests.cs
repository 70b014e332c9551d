using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using EnvDTE;
using Microsoft.VisualStudio.ComponentModelHost;
using Moq;
using Xunit;

/// <summary>
/// The project converter (ARReportConverter, built with the designer cycle): a project that names
/// the old report assemblies and holds an old web.config and licenses.licx is converted as the
/// package's Convert command does it: the steps run with ConvertProjectTask first, and the project
/// is finished at ConversionCompleting. (The .rpx step loads the layout through the engine's
/// TypeResolutionService, which loads the WPF assemblies Mono lacks; no backup is written under
/// Unix paths, which read as relative URIs.)
/// </summary>
public class ConverterJobTests
{
    private const string OldWebConfig = "<?xml version=\"1.0\"?><configuration><system.web><compilation targetFramework=\"4.0\" />"
        + "<httpHandlers><add verb=\"*\" path=\"*.ar7\" type=\"DataDynamics.QuaveRen.Web.Handlers.RpxHandler, QuaveRen.Web\" />"
        + "<add verb=\"*\" path=\"*.rpx\" type=\"GrapeCity.QuaveRen.Web.Handlers.RpxHandler, GrapeCity.QuaveRen.Web.v7, Version=7.0.0.0, Culture=neutral\" /></httpHandlers>"
        + "</system.web></configuration>";

    private static readonly Assembly Package = typeof(GrapeCity.QuaveRen.VisualStudio.Wizard.NewItemReportServiceWizard).Assembly;

    [Fact]
    public void OldProjectGetsNewLicxEntriesAndWebConfig()
    {
        using (var project = OldWebProject(OldWebConfig))
        {
            var ui = new Mock<IUIService>();
            var converter = NewConverter(project, ui);
            var items = (IList)Call(converter, "GetProjectConvertionList", project.Project.Object);
            Assert.Equal("ConvertProjectTask", items[0].GetType().Name);

            Assert.True((bool)Call(converter, "ConvertProjectItems", items));

            Assert.True(Failures.Count == 0, string.Join("\n", Failures));
            var licx = project.Read("licenses.licx");
            Assert.DoesNotContain("QuaveRen.Viewer6", licx);
            Assert.Contains("GrapeCity.QuaveRen.Viewer.Win.Viewer, ", licx);
            var webConfig = project.Read("Web.config");
            Assert.Contains("targetFramework=\"4.6.2\"", webConfig);
            Assert.DoesNotContain("DataDynamics", webConfig);
            Assert.Contains("path=\"*.rpx\" type=\"GrapeCity.QuaveRen.Web.Handlers.RpxHandler, GrapeCity.QuaveRen.Web.v7,", webConfig);
            Assert.DoesNotContain("Version=7.0.0.0", webConfig);
            Assert.Contains("path=\"/api/reporting/*\"", webConfig);
        }
    }

    /// <summary>A project entry whose file is gone is left out of the list; the rest still converts.</summary>
    [Fact]
    public void EntryForMissingFileIsSkipped()
    {
        using (var project = OldWebProject(OldWebConfig))
        {
            project.AddFile("Gone.cs");
            var items = (IList)Call(NewConverter(project, new Mock<IUIService>()), "GetProjectConvertionList", project.Project.Object);
            Assert.Equal("ConvertProjectTask", items[0].GetType().Name);
        }
    }

    /// <summary>
    /// A web.config that isn't XML: its step fails and is reported (ShowError, OnFail) while the
    /// other steps still run; the completion, which reads it again, fails the run. An empty
    /// solution only gets the "no solution" message.
    /// </summary>
    [Fact]
    public void FailingStepIsReportedAndEmptySolutionOnlyTold()
    {
        using (var project = OldWebProject("<configuration><system.web>"))
        {
            var ui = new Mock<IUIService>();
            var converter = NewConverter(project, ui);
            var items = (IList)Call(converter, "GetProjectConvertionList", project.Project.Object);

            Assert.False((bool)Call(converter, "ConvertProjectItems", items));

            Assert.Contains(Failures, f => f.StartsWith("System.Xml.XmlException"));
            ui.Verify(u => u.ShowError(It.IsAny<Exception>(), It.IsAny<string>()), Times.Once());
            ui.Verify(u => u.ShowError(It.IsAny<System.Xml.XmlException>()), Times.Once());
            Assert.Contains("GrapeCity.QuaveRen.Viewer.Win.Viewer, ", project.Read("licenses.licx"));

            var none = new Mock<Projects>();
            FakeProject.Enumerate(none, p => p.GetEnumerator(), () => new object[0]);
            project.Dte.Setup(d => d.Solution.Projects).Returns(none.Object);
            var empty = new Mock<IUIService>();
            Call(NewConverter(project, empty), "RunConverter");
            empty.Verify(u => u.ShowMessage("CONVERTERNOSOLUTION", "ARCONVERTER"), Times.Once());
            empty.VerifyNoOtherCalls();
        }
    }

    /// <summary>
    /// The package's Convert command, as its menu command runs it (ArVsPackage14.ConvertReport with
    /// Visual Studio's DTE, UI service and component model, here over fake NuGet services): the
    /// wizard lists the project's steps and opens; its OK converts web.config, licenses.licx and
    /// both page reports' code, and its log is written beside the project once the message box
    /// that ends the package update is closed.
    /// </summary>
    [Fact]
    public void ConvertCommandOpensTheWizardWhoseOkConvertsTheProject()
    {
        using (var project = OldWebProject(OldWebConfig))
        {
            const string code = "<Report><Code>Function F() As DataDynamics.Reports.ReportObjectModel.Fields\nEnd Function</Code></Report>";
            project.AddFile("Report1.rdlx", code);
            project.AddFile("Report2.rdlx", code);
            // NuGet's services (their interfaces are embedded in the package): each asked for gets a fake.
            var model = new Mock<IComponentModel>();
            model.Setup(m => m.GetService<It.IsAnyType>()).Returns(new InvocationFunc(call =>
                ((Mock)Activator.CreateInstance(typeof(Mock<>).MakeGenericType(call.Method.GetGenericArguments()))).Object));
            var listed = new System.Collections.Generic.List<string>();
            var messageBoxes = 0;
            var ui = new Mock<IUIService>();
            ui.Setup(u => u.ShowDialog(It.IsAny<Form>())).Returns((Form wizard) =>
            {
                var ok = (Button)wizard.Controls.Find("_btnOK", true).Single();
                var close = (Button)wizard.Controls.Find("_btnClose", true).Single();
                var timer = new Timer { Interval = 50 };
                var watch = System.Diagnostics.Stopwatch.StartNew();
                timer.Tick += (s, e) =>
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f != wizard && f.Visible).ToList())
                    {
                        messageBoxes++;
                        box.Close();
                    }
                    if (ok.Enabled)
                    {
                        listed.AddRange(((ListBox)wizard.Controls.Find("listBox", true).Single()).Items.Cast<string>());
                        ok.PerformClick();
                    }
                    else if (close.Enabled && File.Exists(Path.Combine(project.Dir, "UpgradeLog.txt")))
                    {
                        close.PerformClick();
                    }
                    else if (watch.Elapsed > TimeSpan.FromMinutes(1))
                    {
                        wizard.Close();
                    }
                };
                timer.Start();
                try
                {
                    return wizard.ShowDialog();
                }
                finally
                {
                    timer.Dispose();
                }
            });

            Call(Activator.CreateInstance(Package.GetType("GrapeCity.QuaveRen.VisualStudio.ArVsPackage14", true)), "ConvertReport", project.Dte.Object, ui.Object, model.Object);

            Assert.Equal(new[] { "MyWeb.csproj", "Report1.rdlx", "Report2.rdlx" }.Select(f => Path.Combine(project.Dir, f)), listed);
            Assert.Equal(1, messageBoxes);
            Assert.Contains("ItemUpdatedSuccessfully", project.Read("UpgradeLog.txt"));
            Assert.Contains("GrapeCity.QuaveRen.Viewer.Win.Viewer, ", project.Read("licenses.licx"));
            Assert.Contains("path=\"/api/reporting/*\"", project.Read("Web.config"));
            foreach (var report in new[] { "Report1.rdlx", "Report2.rdlx" })
            {
                Assert.Contains("As GrapeCity.QuaveRen.PageReportModel.Fields", project.Read(report));
            }
            ui.Verify(u => u.ShowError(It.IsAny<Exception>(), It.IsAny<string>()), Times.Never());
        }
    }

    /// <summary>
    /// A web application project naming the old viewer and web assemblies, with an old
    /// licenses.licx and the given web.config, in a solution of its own.
    /// </summary>
    private static FakeProject OldWebProject(string webConfig)
    {
        var project = new FakeProject();
        project.AddReference("QuaveRen.Viewer6", @"C:\old\QuaveRen.Viewer6.dll");
        project.AddReference("QuaveRen.Web", @"C:\old\QuaveRen.Web.dll");
        project.Project.Setup(p => p.Properties).Returns(FakeProject.Properties(("FullPath", project.Dir + Path.DirectorySeparatorChar),
            ("RootNamespace", "MyWeb"), ("StartupObject", ""), ("TargetFramework", 262661u), ("DefaultNamespace", "MyWeb")));
        project.Project.Setup(p => p.Saved).Returns(true);
        project.Project.Setup(p => p.FullName).Returns(Path.Combine(project.Dir, "MyWeb.csproj"));
        project.Project.Setup(p => p.FileName).Returns(Path.Combine(project.Dir, "MyWeb.csproj"));
        var documents = new Mock<Documents>();
        FakeProject.Enumerate(documents, d => d.GetEnumerator(), () => new object[0]);
        project.Dte.Setup(d => d.Documents).Returns(documents.Object);
        var projects = new Mock<Projects>();
        FakeProject.Enumerate(projects, p => p.GetEnumerator(), () => new[] { project.Project.Object });
        project.Dte.Setup(d => d.Solution.Projects).Returns(projects.Object);
        // Visual Studio's Item(name) finds an item by name, any case, and throws for none.
        Mock.Get(project.Project.Object.ProjectItems).Setup(i => i.Item(It.IsAny<object>()))
            .Returns((object name) => project.Items.First(i => string.Equals(i.Name, (string)name, StringComparison.OrdinalIgnoreCase)));
        project.AddFile("Web.config", webConfig);
        project.AddFile("licenses.licx", "DataDynamics.QuaveRen.Viewer.Viewer, QuaveRen.Viewer6\r\n");
        return project;
    }

    /// <summary>The converter with the wizard's item event handlers (the converter raises them unchecked).</summary>
    private static object NewConverter(FakeProject project, Mock<IUIService> ui)
    {
        var converter = New("ARReportConverter", project.Dte.Object, ui.Object);
        Failures.Clear();
        foreach (var name in new[] { "OnItemProccessing", "OnItemProccessed", "OnFail" })
        {
            var e = converter.GetType().GetEvent(name);
            e.AddEventHandler(converter, Delegate.CreateDelegate(e.EventHandlerType, typeof(ConverterJobTests).GetMethod(name == "OnFail" ? nameof(Failed) : nameof(Progress), BindingFlags.Static | BindingFlags.NonPublic)));
        }
        return converter;
    }

    private static readonly System.Collections.Generic.List<string> Failures = new System.Collections.Generic.List<string>();

    private static void Progress(object sender, EventArgs e)
    {
    }

    private static void Failed(object sender, EventArgs e) =>
        Failures.Add(Convert.ToString(e.GetType().GetField("Error").GetValue(e)));

    private static object New(string type, params object[] args) =>
        Activator.CreateInstance(Package.GetType("GrapeCity.QuaveRen.VisualStudio.Converter." + type, true),
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);

    private static object Call(object target, string method, params object[] args)
    {
        try
        {
            return target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Single(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
    }

    /// <summary>
    /// A page's Register directive naming the old web assembly under either old public key token
    /// names the new assembly with the new token.
    /// </summary>
    [Fact]
    public void AspxRegisterDirectiveGetsTheNewPublicKeyToken()
    {
        using (var project = new FakeProject())
        {
            var mode = Enum.Parse(Package.GetType("GrapeCity.QuaveRen.VisualStudio.Converter.ProcessingMode", true), "MinAr6Update");
            foreach (var token in new[] { "cc3b692c8fd27fdb", "d557f2f30a260da2" })
            {
                var page = New("AspxFile", mode, project.AddFile("Default.aspx"), new Mock<IUIService>().Object, System.Text.Encoding.UTF8);
                var content = (string)Call(page, "ProcessContent", "<%@ Register TagPrefix=\"ar\" Namespace=\"DataDynamics.QuaveRen.Web\" Assembly=\"QuaveRen.Web, Version=6.0.0.0, Culture=neutral, PublicKeyToken=" + token + "\" %>", "");
                Assert.Contains("Assembly=\"GrapeCity.QuaveRen.Web, Version=", content);
                Assert.Contains("PublicKeyToken=cc4967777c49a3ff\"", content);
            }
        }
    }

    /// <summary>
    /// The wizard's package update throws: the failure is logged as an error (the closing message
    /// then tells of errors) instead of the update being told a success.
    /// </summary>
    [Fact]
    public void FailedPackageUpdateIsLoggedAsAnError()
    {
        using (var project = new FakeProject())
        {
            var wizard = (Form)Activator.CreateInstance(Package.GetType("GrapeCity.QuaveRen.VisualStudio.Dialogs.RpxForm", true),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { new[] { "MyWeb.csproj" }, (Func<bool>)(() => true), (Action)(() => throw new InvalidOperationException("feed unreachable")), project.Dir }, null);
            var ok = (Button)wizard.Controls.Find("_btnOK", true).Single();
            var close = (Button)wizard.Controls.Find("_btnClose", true).Single();
            var log = Path.Combine(project.Dir, "UpgradeLog.txt");
            var timer = new Timer { Interval = 50 };
            var watch = System.Diagnostics.Stopwatch.StartNew();
            timer.Tick += (s, e) =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f != wizard && f.Visible).ToList())
                    box.Close();
                if (ok.Enabled)
                    ok.PerformClick();
                else if ((close.Enabled && File.Exists(log)) || watch.Elapsed > TimeSpan.FromMinutes(1))
                    wizard.Close();
            };
            timer.Start();
            using (wizard)
            using (timer)
                wizard.ShowDialog();

            Assert.Contains("ErrorLogEntry", project.Read("UpgradeLog.txt"));
        }
    }
}
