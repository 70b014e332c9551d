using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// A report's data source set in the designer, behind the Designer's licence checks (the Designer's type set up, its
	/// tables in place): a section report takes a CSV data source from the section data source dialog (what the
	/// designer's data source command and the detail section's data source icon open; the section report's wizard
	/// command does nothing in the code and its explorer offers no add-data-source command), and the page report's
	/// explorer adds one through its data source smart panel.
	/// </summary>
	public class WizardJobTests : IDisposable
	{
		private const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		private static readonly Assembly Asm = typeof(Designer).Assembly;
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "wizjob-" + Guid.NewGuid().ToString("N"));
		private readonly string _csv;

		public WizardJobTests()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Designer).TypeHandle);
			Directory.CreateDirectory(_folder);
			_csv = Path.Combine(_folder, "orders.csv");
			File.WriteAllText(_csv, "Customer,Amount\r\nAlice,10\r\nBob,25\r\n");
		}

		public void Dispose() => Directory.Delete(_folder, true);

		private static object Get(object target, string name)
		{
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				var p = type.GetProperty(name, All | BindingFlags.DeclaredOnly);
				if (p != null) return p.GetValue(target);
				var f = type.GetField(name, All | BindingFlags.DeclaredOnly);
				if (f != null) return f.GetValue(target);
			}
			throw new MissingMemberException(target.GetType().Name, name);
		}

		private static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent) =>
			parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

		/// <summary>
		/// A new section report in the host: the data source dialog, made as the designer's data source command makes it,
		/// takes a CSV connection string on its CSV page, and its OK gives a CSV data source, which the command sets on
		/// the report through its descriptors. The report explorer then lists the file's columns as the bound fields,
		/// the dialog opens again on that data source (its Unbound page gives none), and the saved .rpx holds it.
		/// </summary>
		[Fact]
		public void SectionReportTakesACsvDataSourceFromTheDataSourceDialog()
		{
			var host = DesignerJobTests.NewHost();
			DesignerJobTests.Load(host, Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.ArDesigner.EndUserDesignerLoader", true)));
			var report = Assert.IsType<SectionReport>(host.RootComponent);
			var explorer = Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.ReportExplorer.ArExplorerModel", true));
			explorer.GetType().GetProperty("Report").SetValue(explorer, Activator.CreateInstance(
				Asm.GetType("GrapeCity.QuaveRen.Design.ReportExplorer.Wrapper.SectionReportWrapper", true), report));
			var connection = new GrapeCity.BI.Data.DataProviders.Csv.CsvConnectionString { Path = _csv, ColumnsSeparator = ",", RowsSeparator = "\r\n", HasHeaders = true }.ToString();

			// The dialog opens on the report's data source; the step picks a page and fills it, then OK is clicked.
			object Choose(Action<TabControl> step)
			{
				using (var dialog = (Form)Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.ArDesigner.Dialogs.DatasourceDialog", true),
					All, null, new object[] { report, null, true }, null))
				{
					dialog.GetType().GetProperty("DataSource").SetValue(dialog, report.DataSource);
					dialog.Show();
					step((TabControl)Get(dialog, "_tabControl"));
					((Button)Get(dialog, "bnOk")).PerformClick();
					return dialog.GetType().GetProperty("DataSource").GetValue(dialog);
				}
			}
			var chosen = Choose(tabs =>
			{
				tabs.SelectedIndex = 4; // the CSV page
				Descendants(tabs.SelectedTab).Single(c => c.Name == "_tbConnectionString").Text = connection;
			});
			using (var transaction = host.CreateTransaction("Data source"))
			{
				TypeDescriptor.GetProperties(report)["DataMember"].SetValue(report, null);
				TypeDescriptor.GetProperties(report)["DataSource"].SetValue(report, chosen);
				transaction.Commit();
			}
			Assert.Equal(connection, Assert.IsType<GrapeCity.QuaveRen.Data.CsvDataSource>(report.DataSource).ConnectionString);

			var bound = Get(explorer, "FOR_TEST_ONLY_BoundFieldsRoot");
			string[] Fields() => ((IEnumerable)Get(bound, "Children")).Cast<object>()
				.SelectMany(root => ((IEnumerable)Get(root, "Children")).Cast<object>()).Select(f => (string)Get(f, "Label")).ToArray();
			for (var i = 0; i < 100 && Fields().Length == 0; i++)
				System.Threading.Thread.Sleep(100);
			Assert.Equal(new[] { "Customer", "Amount" }, Fields());
			// Opened again, the dialog shows the CSV page with the connection string; its Unbound page gives no data source.
			Assert.Null(Choose(tabs =>
			{
				Assert.Equal(connection, Descendants(tabs.SelectedTab).Single(c => c.Name == "_tbConnectionString").Text);
				tabs.SelectedIndex = 5;
			}));

			var file = Path.Combine(_folder, "orders.rpx");
			report.SaveLayout(file);
			var saved = new SectionReport();
			saved.LoadLayout(file);
			Assert.Equal(connection, Assert.IsType<GrapeCity.QuaveRen.Data.CsvDataSource>(saved.DataSource).ConnectionString);
		}

		/// <summary>The Designer's UI service as far as the smart panel asks: a dialog shows (not modal) and the test's step drives it.</summary>
		private sealed class Ui : System.Windows.Forms.Design.IUIService
		{
			public Func<Form, DialogResult> Show;
			public IDictionary Styles { get; } = new Hashtable();
			public DialogResult ShowDialog(Form form) => Show(form);
			public bool CanShowComponentEditor(object component) => false;
			public IWin32Window GetDialogOwnerWindow() => null;
			public void SetUIDirty() { }
			public bool ShowComponentEditor(object component, IWin32Window parent) => false;
			public void ShowError(string message) => throw new InvalidOperationException(message);
			public void ShowError(Exception ex) => throw ex;
			public void ShowError(Exception ex, string message) => throw new InvalidOperationException(message, ex);
			public void ShowMessage(string message) { }
			public void ShowMessage(string message, string caption) { }
			public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons) => DialogResult.OK;
			public bool ShowToolWindow(Guid toolWindow) => false;
		}

		/// <summary>
		/// A new page report in the host (its design assembly answered as the Designer does behind its licence check, and
		/// withdrawn after, so that no other test makes the section designer): the report explorer's add-data-source
		/// command adds a data source and opens its smart panel, where the CSV provider is chosen and a connection string
		/// given; its OK commits the data source, which the saved report holds.
		/// </summary>
		[Fact]
		public void PageExplorerAddsACsvDataSourceThroughItsSmartPanel()
		{
			var resolve = (ResolveEventHandler)Delegate.CreateDelegate(typeof(ResolveEventHandler), typeof(Designer).GetMethod("ResolveDesignAssembly", All));
			AppDomain.CurrentDomain.AssemblyResolve += resolve;
			try
			{
				var ui = new Ui();
				var services = new ServiceContainer();
				services.AddService(typeof(ServiceContainer), services);
				services.AddService(typeof(System.Windows.Forms.Design.IUIService), ui);
				var host = (IDesignerHost)Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost", true), new object[] { services });
				var loader = Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.HostingDesignerLoader", true), All, null,
					new object[] { services, "Report1", Enum.Parse(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.ReportType", true), "Normal"), string.Empty }, null);
				DesignerJobTests.Load(host, loader);
				var report = Assert.IsType<PageReport>(host.RootComponent).Report;

				// The explorer as the Designer hands it the report (its Rebuild, which reaches the host through the Designer).
				var explorer = Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.ReportExplorer.DdrExplorerModel", true));
				explorer.GetType().GetProperty("ServiceProvider").SetValue(explorer, host.GetService(typeof(IServiceContainer)));
				Get(explorer, "_structureRoot").GetType().GetProperty("Tag").SetValue(Get(explorer, "_structureRoot"), report);
				host.TransactionClosed += (DesignerTransactionCloseEventHandler)Delegate.CreateDelegate(typeof(DesignerTransactionCloseEventHandler), explorer, "HostTransactionClosedHandler");
				explorer.GetType().GetProperty("SelectedItem").SetValue(explorer, Get(explorer, "_dataSourcesRoot"));

				var connection = "Path=" + _csv + ";ColumnsSeparator=,;RowsSeparator=\r\n;HasHeaders=True";
				var accept = false;
				ui.Show = form =>
				{
					form.Show();
					var providers = (ComboBox)Get(Descendants(form).Single(c => c.GetType().Name == "DataSourceProviderTypeEditor"), "_comboProviderTypes");
					providers.SelectedItem = providers.Items.Cast<object>().Single(i => (string)Get(i, "Id") == "CSV");
					var page = Descendants(form).Single(c => c.GetType().Name == "DataSourceConnectionStringPage");
					((Control)Get(page, "_textBoxConnectionString")).Text = connection;
					page.GetType().GetMethod("OnConnectionStringValidated", All).Invoke(page, new object[] { null, EventArgs.Empty });
					((Button)Get(form, accept ? "_acceptButton2" : "_cancelButton2")).PerformClick();
					return form.DialogResult;
				};
				// The explorer's Add > Data Source runs this command on the host's menu command service.
				explorer.GetType().GetMethod("RebuildCommandDispatch", All).Invoke(explorer, null);
				var add = (CommandID)Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.DdrCommands", true).GetField("DataExplorerAddDataSource", All).GetValue(null);
				void AddDataSource() => Assert.True(((IMenuCommandService)host.GetService(typeof(IMenuCommandService))).GlobalInvoke(add));

				// Cancelled, the panel's data source is rolled back.
				AddDataSource();
				Assert.Empty(report.DataSources);
				accept = true;
				AddDataSource();
				var added = Assert.Single(report.DataSources.Cast<DataSource>());
				Assert.Same(added, Get(explorer.GetType().GetProperty("SelectedItem").GetValue(explorer), "Tag"));

				var file = Path.Combine(_folder, "orders.rdlx");
				Assert.True((bool)loader.GetType().GetMethod("Save", new[] { typeof(string) }).Invoke(loader, new object[] { file }));
				var saved = new PageReport(new FileInfo(file)).Report.DataSources.Cast<DataSource>().Single();
				Assert.Equal(added.Name, saved.Name);
				Assert.Equal("CSV", saved.ConnectionProperties.DataProvider);
				Assert.Equal(connection, saved.ConnectionProperties.ConnectString.ToString());
			}
			finally { AppDomain.CurrentDomain.AssemblyResolve -= resolve; }
		}
	}
}
