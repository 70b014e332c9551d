using System;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The end-user designer as the sample program (095) joins it. Unlicensed, the Designer's licence check
	/// shows the licence notice before the control is made and ends the program once the notice closes
	/// (WinFormLicenseProvider.EndApplication), so the designer's jobs can't run past it here; the section
	/// designer's loader runs behind it.
	/// </summary>
	public class DesignerJobTests
	{
		/// <summary>
		/// The designer's tables are not in the sources: once the Designer's type is set up, a text reads as its
		/// name and an image as no picture, in tables no designer screen injected before.
		/// </summary>
		[Fact]
		public void DesignerTablesReadTextsAsTheirNamesAndImagesAsNoPicture()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Designer).TypeHandle);
			const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
			var flat = typeof(Designer).Assembly.GetType("GrapeCity.QuaveRen.Design.Resources.FlatDesignerResources", true);
			Assert.Equal("NewReportDialogPageButtonCaption", flat.GetProperty("NewReportDialogPageButtonCaption", flags).GetValue(null));
			Assert.Null(flat.GetProperty("AddButtonIcon", flags).GetValue(null));
			var images = typeof(Designer).Assembly.GetType("GrapeCity.QuaveRen.Design.Resources.Images", true);
			Assert.Null(images.GetProperty("CmdAlignLeft", flags).GetValue(null));
		}

		/// <summary>
		/// Behind the licence check, a .rpx opens as the section designer opens a file (its loader on the designer
		/// host): the report is the host's root with its sections and controls; a malformed .rpx is refused with
		/// the XML reader's exception (the engine adds no message of its own).
		/// </summary>
		[Fact]
		public void RpxOpensThroughTheDesignerLoaderAndAMalformedOneIsRefused()
		{
			var asm = typeof(Designer).Assembly;
			var dir = Path.Combine(Path.GetTempPath(), "desjob-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			var report = new SectionReport();
			report.Sections.Add(SectionType.Detail, "Detail");
			report.Sections["Detail"].Controls.Add(new SectionReportModel.TextBox { Name = "TextBox1", DataField = "Customer" });
			report.Sections["Detail"].Controls.Add(new SectionReportModel.Label { Name = "Label1", Text = "Name" });
			var good = Path.Combine(dir, "good.rpx");
			report.SaveLayout(good);
			var bad = Path.Combine(dir, "bad.rpx");
			File.WriteAllText(bad, "<QuaveRenLayout><Sections><Section");

			IDesignerHost Open(string file)
			{
				var host = (IDesignerHost)Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost", true), new object[] { null });
				var loader = Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ArDesigner.EndUserDesignerLoader", true), file);
				try { host.GetType().GetMethod("LoadDocument").Invoke(host, new[] { loader, null }); }
				catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
				return host;
			}

			var opened = Open(good);
			var root = Assert.IsType<SectionReport>(opened.RootComponent);
			Assert.Equal("Customer", ((SectionReportModel.TextBox)root.Sections["Detail"].Controls["TextBox1"]).DataField);
			Assert.Equal("Name", ((SectionReportModel.Label)root.Sections["Detail"].Controls["Label1"]).Text);

			// The Designer's open command shows this exception's message through its UI service.
			Assert.Throws<System.Xml.XmlException>(() => Open(bad));
		}

		internal static IDesignerHost NewHost() => (IDesignerHost)Activator.CreateInstance(
			typeof(Designer).Assembly.GetType("GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost", true), new object[] { null });

		internal static void Load(IDesignerHost host, object loader)
		{
			try { host.GetType().GetMethod("LoadDocument").Invoke(host, new[] { loader, null }); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}

		/// <summary>
		/// A new section report, behind the licence checks: the loader makes the report with its sections, the
		/// toolbox's tools create a text box and a label through the host into the detail section, a property set
		/// through its descriptor in a transaction is undone and redone by the section designer's undo engine (set
		/// up as its root designer does), and the saved .rpx opens again with both controls. (Mono's CodeDom component
		/// serialization writes no value that equals the property's default, so a change away from a default isn't
		/// undone there: the label starts with its name as its text.)
		/// </summary>
		[Fact]
		public void NewSectionReportControlsUndoRedoSaveAndReopen()
		{
			var asm = typeof(Designer).Assembly;
			var host = NewHost();
			Load(host, Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ArDesigner.EndUserDesignerLoader", true)));
			var report = Assert.IsType<SectionReport>(host.RootComponent);
			((IServiceContainer)host).AddService(typeof(System.ComponentModel.Design.Serialization.ComponentSerializationService),
				Activator.CreateInstance(Type.GetType("System.ComponentModel.Design.Serialization.CodeDomComponentSerializationService, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", true), host));
			var engine = Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ArUndoEngineImpl", true), host);
			var undo = (UndoManager)Activator.CreateInstance(typeof(UndoManager), BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { engine }, null);

			var detail = report.Sections.Cast<Section>().Single(s => s is Detail);
			SectionReportModel.Label label;
			using (var transaction = host.CreateTransaction("Add controls"))
			{
				foreach (var type in new[] { typeof(SectionReportModel.TextBox), typeof(SectionReportModel.Label) })
					detail.Controls.Add((ARControl)new System.Drawing.Design.ToolboxItem(type).CreateComponents(host).Single());
				label = detail.Controls.OfType<SectionReportModel.Label>().Single();
				label.Text = label.Name;
				transaction.Commit();
			}
			using (var transaction = host.CreateTransaction("Text"))
			{
				System.ComponentModel.TypeDescriptor.GetProperties(label)["Text"].SetValue(label, "Customer");
				transaction.Commit();
			}
			Assert.Equal(2, undo.UndoCount);
			undo.Undo();
			Assert.Equal("Label1", label.Text);
			Assert.Equal(1, undo.RedoCount);
			undo.Redo();
			Assert.Equal("Customer", label.Text);

			var file = Path.Combine(Path.GetTempPath(), "desjob-" + Guid.NewGuid().ToString("N") + ".rpx");
			report.SaveLayout(file);
			var opened = NewHost();
			Load(opened, Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ArDesigner.EndUserDesignerLoader", true), file));
			var controls = ((SectionReport)opened.RootComponent).Sections[detail.Name].Controls;
			Assert.Single(controls.OfType<SectionReportModel.TextBox>());
			Assert.Equal("Customer", controls.OfType<SectionReportModel.Label>().Single().Text);
		}

		/// <summary>
		/// A new page report (.rdlx), behind the licence checks (the Designer's type set up, its tables in place and its
		/// design assembly answered, as the Designer does once its check passed; the answer is withdrawn after, so that
		/// no other test makes the section designer, which checks again): the page designer's loader makes the report on
		/// the host from its template as the Designer does for DesignerReportType.Rdl, the report has its body, a change
		/// made on the host reaches the file it saves, and the loader opens that file again.
		/// </summary>
		[Fact]
		public void NewPageReportSavesAndReopens()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Designer).TypeHandle);
			var asm = typeof(Designer).Assembly;
			var resolve = (ResolveEventHandler)Delegate.CreateDelegate(typeof(ResolveEventHandler),
				typeof(Designer).GetMethod("ResolveDesignAssembly", BindingFlags.Static | BindingFlags.NonPublic));
			AppDomain.CurrentDomain.AssemblyResolve += resolve;
			try
			{
				var loaderType = asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.HostingDesignerLoader", true);
				var normal = Enum.Parse(asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.ReportType", true), "Normal");
				object Loader(params object[] args) => Activator.CreateInstance(loaderType, BindingFlags.Instance | BindingFlags.Public, null, args, null);
				var host = NewHost();
				var loader = Loader(new ServiceContainer(), "Report", normal, string.Empty);
				Load(host, loader);
				var report = Assert.IsType<PageReport>(host.RootComponent);
				Assert.NotNull(report.Report.Body);
				report.Report.Description = "Sales";
				((IComponentChangeService)host).OnComponentChanged(report, null, null, null);

				var file = Path.Combine(Path.GetTempPath(), "desjob-" + Guid.NewGuid().ToString("N") + ".rdlx");
				Assert.True((bool)loaderType.GetMethod("Save", new[] { typeof(string) }).Invoke(loader, new object[] { file }));
				var opened = NewHost();
				Load(opened, Loader(new ServiceContainer(), Path.GetFileName(file), file));
				var reopened = Assert.IsType<PageReport>(opened.RootComponent);
				Assert.Equal("Sales", reopened.Report.Description);
				Assert.NotNull(reopened.Report.Body);
			}
			finally { AppDomain.CurrentDomain.AssemblyResolve -= resolve; }
		}

		/// <summary>
		/// The report explorer's section report model, behind the licence checks (made as ReportExplorer makes it, on
		/// a new report in the host): Insert on the parameters node and on the calculated fields node adds a parameter
		/// and a calculated field through the host in a transaction, and the saved .rpx holds both.
		/// </summary>
		[Fact]
		public void ReportExplorerAddsAParameterAndACalculatedField()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Designer).TypeHandle);
			var asm = typeof(Designer).Assembly;
			var host = NewHost();
			Load(host, Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ArDesigner.EndUserDesignerLoader", true)));
			var report = Assert.IsType<SectionReport>(host.RootComponent);
			var model = Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ReportExplorer.ArExplorerModel", true));
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			model.GetType().GetProperty("Report").SetValue(model, Activator.CreateInstance(
				asm.GetType("GrapeCity.QuaveRen.Design.ReportExplorer.Wrapper.SectionReportWrapper", true), report));
			foreach (var root in new[] { "FOR_TEST_ONLY_ParameterRoot", "FOR_TEST_ONLY_CalculatedFieldsRoot" })
			{
				model.GetType().GetProperty("SelectedItem").SetValue(model, model.GetType().GetProperty(root, flags).GetValue(model));
				model.GetType().GetMethod("ProcessKeyDown").Invoke(model, new object[] { System.Windows.Forms.Keys.Insert });
			}
			Assert.Single(report.Parameters);
			Assert.Single(report.CalculatedFields);

			var file = Path.Combine(Path.GetTempPath(), "desjob-" + Guid.NewGuid().ToString("N") + ".rpx");
			report.SaveLayout(file);
			var saved = new SectionReport();
			saved.LoadLayout(file);
			Assert.Equal(report.Parameters[0].Key, saved.Parameters[0].Key);
			Assert.Equal(report.CalculatedFields[0].Name, saved.CalculatedFields[0].Name);
		}

		/// <summary>
		/// The sample program (095) starts: its form makes the Designer first and, unlicensed, the Designer's
		/// licence notice opens (modal) and holds the program, which neither fails nor ends; closing the notice
		/// (Enter, the notice's OK button) ends it as the code does, with exit code 0 and nothing thrown. The notice
		/// can't stay open inside the test host (Mono's X11 driver), so the program runs in its own process.
		/// </summary>
		[Fact]
		public void SampleProgramHeldByTheUnlicensedNoticeEndsCleanlyWhenItCloses()
		{
			var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GrapeCity.QuaveRen.Samples.EndUserDesigner.exe");
			var info = new System.Diagnostics.ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, RedirectStandardError = true };
			using (var program = System.Diagnostics.Process.Start(info))
			{
				var held = !program.WaitForExit(10000);
				var display = XOpenDisplay(IntPtr.Zero);
				for (var i = 0; held && i < 20 && !program.WaitForExit(1000); i++)
				{
					// Return, pressed and released, sent to the display's top windows (an XKeyEvent: type, display, window,
					// keycode, same screen); Mono's Windows Forms hands it to the focused control, the notice's OK.
					XQueryTree(display, XDefaultRootWindow(display), out _, out _, out var children, out var count);
					for (var w = 0; w < count; w++)
						foreach (var type in new long[] { 2, 3 })
						{
							var window = System.Runtime.InteropServices.Marshal.ReadIntPtr(children, w * IntPtr.Size);
							XSendEvent(display, window, false, IntPtr.Zero, new long[24] { type, 0, 0, (long)display, (long)window, 0, 0, 0, 0, 0, (long)XKeysymToKeycode(display, (IntPtr)0xff0d) << 32, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
						}
					XFlush(display);
				}
				var ended = program.HasExited;
				if (!ended)
					program.Kill();
				var errors = program.StandardError.ReadToEnd();
				Assert.True(held, errors);
				Assert.True(ended, "The program did not end when its licence notice closed. " + errors);
				// Mono's X11 driver may warn about the X locale; an exception is what must not show.
				Assert.DoesNotContain("Exception", errors);
				Assert.Equal(0, program.ExitCode);
			}
		}

		/// <summary>
		/// The reports library stores a list with the data set, parameter and data source it needs, when the data set's
		/// query takes a parameter whose valid values come from that same data set (each stored once).
		/// </summary>
		[Fact]
		public void ReportsLibraryStoresAListWhoseDataSetAndParameterReferToEachOther()
		{
			const string rdlx = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
  <DataSources><DataSource Name=""Source""><ConnectionProperties><DataProvider>CSV</DataProvider><ConnectString>Path=a.csv</ConnectString></ConnectionProperties></DataSource></DataSources>
  <DataSets><DataSet Name=""Regions""><Query><DataSourceName>Source</DataSourceName><CommandText>x</CommandText>
    <QueryParameters><QueryParameter Name=""p""><Value>=Parameters!Region.Value</Value></QueryParameter></QueryParameters></Query>
    <Fields><Field Name=""Name""><DataField>Name</DataField></Field></Fields></DataSet></DataSets>
  <ReportParameters><ReportParameter Name=""Region""><DataType>String</DataType><Prompt>Region</Prompt>
    <ValidValues><DataSetReference><DataSetName>Regions</DataSetName><ValueField>Name</ValueField></DataSetReference></ValidValues></ReportParameter></ReportParameters>
  <Body><ReportItems><List Name=""RegionList""><DataSetName>Regions</DataSetName><ReportItems>
    <Textbox Name=""NameBox""><Value>=Fields!Name.Value</Value></Textbox></ReportItems></List></ReportItems><Height>1in</Height></Body>
  <Width>6.5in</Width>
</Report>";
			var asm = typeof(Designer).Assembly;
			var library = Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryModel", true));
			library.GetType().GetMethod("AddReport", new[] { typeof(PageReport), typeof(string) }).Invoke(library, new object[] { new PageReport(new StringReader(rdlx)), "Regions" });

			var root = library.GetType().GetProperty("Root").GetValue(library);
			var report = ((System.Collections.IEnumerable)root.GetType().GetProperty("Children").GetValue(root)).Cast<object>().Single();
			var list = ((System.Collections.IEnumerable)report.GetType().GetProperty("Children").GetValue(report)).Cast<object>().Single();
			var dependencies = ((System.Collections.IEnumerable)list.GetType().GetProperty("Dependencies").GetValue(list)).Cast<object>()
				.Select(d => d.GetType().GetProperty("Type").GetValue(d) + " " + d.GetType().GetProperty("Name").GetValue(d));
			Assert.Equal(new[] { "DataSource Source", "ReportParameter Region", "DataSet Regions" }, dependencies);
		}

		[System.Runtime.InteropServices.DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(IntPtr name);
		[System.Runtime.InteropServices.DllImport("libX11.so.6")] private static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
		[System.Runtime.InteropServices.DllImport("libX11.so.6")] private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, long[] xevent);
		[System.Runtime.InteropServices.DllImport("libX11.so.6")] private static extern int XFlush(IntPtr display);
		[System.Runtime.InteropServices.DllImport("libX11.so.6")] private static extern IntPtr XDefaultRootWindow(IntPtr display);
		[System.Runtime.InteropServices.DllImport("libX11.so.6")] private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);

		[Fact]
		public void ReportsLibraryStoresASharedDataSourceOnceForAContainerOfTwoLists()
		{
			const string rdlx = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"">
  <DataSources><DataSource Name=""Source""><ConnectionProperties><DataProvider>CSV</DataProvider><ConnectString>Path=a.csv</ConnectString></ConnectionProperties></DataSource></DataSources>
  <DataSets><DataSet Name=""A""><Query><DataSourceName>Source</DataSourceName><CommandText>x</CommandText></Query><Fields><Field Name=""F""><DataField>F</DataField></Field></Fields></DataSet>
    <DataSet Name=""B""><Query><DataSourceName>Source</DataSourceName><CommandText>y</CommandText></Query><Fields><Field Name=""G""><DataField>G</DataField></Field></Fields></DataSet></DataSets>
  <Body><ReportItems><Rectangle Name=""Box""><ReportItems>
    <List Name=""ListA""><DataSetName>A</DataSetName></List><List Name=""ListB""><DataSetName>B</DataSetName></List></ReportItems></Rectangle></ReportItems><Height>1in</Height></Body>
  <Width>6.5in</Width>
</Report>";
			var asm = typeof(Designer).Assembly;
			var library = Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryModel", true));
			library.GetType().GetMethod("AddReport", new[] { typeof(PageReport), typeof(string) }).Invoke(library, new object[] { new PageReport(new StringReader(rdlx)), "Box" });

			var root = library.GetType().GetProperty("Root").GetValue(library);
			var report = ((System.Collections.IEnumerable)root.GetType().GetProperty("Children").GetValue(root)).Cast<object>().Single();
			var box = ((System.Collections.IEnumerable)report.GetType().GetProperty("Children").GetValue(report)).Cast<object>().First();
			var dependencies = ((System.Collections.IEnumerable)box.GetType().GetProperty("Dependencies").GetValue(box)).Cast<object>()
				.Select(d => d.GetType().GetProperty("Type").GetValue(d) + " " + d.GetType().GetProperty("Name").GetValue(d));
			Assert.Equal(new[] { "DataSource Source", "DataSet A", "DataSet B" }, dependencies);
		}

		/// <summary>
		/// A picture in a sibling folder whose name only starts with the report folder's name is made relative with a
		/// step up to the parent, not cut inside its folder name.
		/// </summary>
		[Fact]
		public void PathInASiblingFolderWithALongerNameIsMadeRelativeThroughTheParent()
		{
			var relativeTo = typeof(Designer).Assembly.GetType("GrapeCity.QuaveRen.Design.Utils", true).GetMethod("GetPathRelativeTo", BindingFlags.Static | BindingFlags.NonPublic);
			var root = Path.GetTempPath();
			Assert.Equal(Path.Combine("..", "Images2", "logo.png"),
				relativeTo.Invoke(null, new object[] { Path.Combine(root, "Reports", "Images2", "logo.png"), Path.Combine(root, "Reports", "Images") }));
		}
	}
}
