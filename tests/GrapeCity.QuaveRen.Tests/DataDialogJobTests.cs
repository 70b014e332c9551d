using System;
using System.Collections;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The page designer's data dialogs behind the Designer's licence check: a report opened on the designer
	/// host through the Designer's loader, whose schema service (SmartDataSourceSchemaProvider) the data set dialog's
	/// query step checks a query with and takes the data set's fields from; the data source and data set dialogs
	/// driven as their controls and OK button drive them.
	/// </summary>
	public class DataDialogJobTests : IDisposable
	{
		private const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		private static readonly Assembly Asm = typeof(PageReport).Assembly;
		private const string Ns = "GrapeCity.QuaveRen.Design.DdrDesigner.";
		private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		public DataDialogJobTests()
		{
			// The Designer's type sets up its text and image tables (not in the sources) before a dialog opens.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(GrapeCity.QuaveRen.Design.Designer).TypeHandle);
			// Behind its licence check the Designer answers the design assembly that attributes name with its own.
			// It is withdrawn after the test, so that no other test creates the section designer (its own licence check).
			AppDomain.CurrentDomain.AssemblyResolve += _resolve;
			Directory.CreateDirectory(_folder);
		}

		private readonly ResolveEventHandler _resolve = (ResolveEventHandler)Delegate.CreateDelegate(typeof(ResolveEventHandler),
			typeof(GrapeCity.QuaveRen.Design.Designer).GetMethod("ResolveDesignAssembly", All));

		public void Dispose()
		{
			AppDomain.CurrentDomain.AssemblyResolve -= _resolve;
			Directory.Delete(_folder, true);
		}

		/// <summary>The designer's expression service as far as the dialog asks: constants evaluate to their text.</summary>
		private sealed class Evaluator : IExpressionEvaluatorService
		{
			public object Evaluate(ExpressionInfo expression) => expression.IsConstant ? expression.Expression : null;
			public bool IsValid(ExpressionInfo expression) => expression.Validate().IsValid;
		}

		private static object Call(object target, string name, params object[] args)
		{
			var method = target.GetType().GetMethods(All).First(m => m.Name == name && m.GetParameters().Length == args.Length);
			try { return method.Invoke(target, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}

		/// <summary>
		/// The report with the data source opens in the designer host through the Designer's loader (a report opened
		/// in the designer), which registers the designer's schema service (IDataSourceSchemaProvider) on the host.
		/// </summary>
		private static IDesignerHost Open(DataSource dataSource)
		{
			var rdlx = new Report();
			rdlx.DataSources.Add(dataSource);
			rdlx.DataSets.Add(new DataSet { Name = "DataSet1", Query = new Query { DataSourceName = dataSource.Name } });
			var text = new MemoryStream();
			using (var writer = System.Xml.XmlWriter.Create(text))
				new PersistenceFilter(ReportComponentFactory.Instance, rdlx, new DefaultResourceLocator()).SerializeRoot(rdlx, writer);
			text.Position = 0;
			var services = new ServiceContainer();
			services.AddService(typeof(ServiceContainer), services);
			services.AddService(typeof(IExpressionEvaluatorService), new Evaluator());
			var host = (IDesignerHost)Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost", true), new object[] { services });
			Call(host, "LoadDocument", Activator.CreateInstance(Asm.GetType(Ns + "HostingDesignerLoader", true), services, "Report1", text), null);
			return host;
		}

		private static object SchemaService(IDesignerHost host) =>
			host.GetService(Asm.GetType(Ns + "Services.Infrastructure.ReportData.IDataSourceSchemaProvider", true));

		private static object Invoke(object service, string name, params object[] args)
		{
			var method = service.GetType().GetMethods().Single(m => m.Name == name && m.GetParameters().Length == args.Length
				&& m.GetParameters().Zip(args, (p, a) => p.ParameterType.IsInstanceOfType(a)).All(ok => ok));
			return method.Invoke(service, args);
		}

		/// <summary>
		/// A CSV data set in the designer: the data set dialog's query step checks its query through the schema service
		/// the designer's loader registers, and its fields come from the provider's schema (the file's columns). A file
		/// that isn't there is reported invalid, with the message the step shows.
		/// </summary>
		[Fact]
		public void CsvDataSetIsCheckedAndTakesItsFieldsFromTheSchemaService()
		{
			var file = Path.Combine(_folder, "orders.csv");
			File.WriteAllText(file, "Customer,Amount\r\nAlice,10\r\nBob,25\r\n");
			var dataSource = new DataSource { Name = "Orders" };
			dataSource.ConnectionProperties.DataProvider = "CSV";
			dataSource.ConnectionProperties.ConnectString = ExpressionInfo.FromString("Path=" + file + ";ColumnsSeparator=,;RowsSeparator=\r\n;TextQualifier=\";HasHeaders=True");
			var host = Open(dataSource);
			var report = ((PageReport)host.RootComponent).Report;
			var dataSet = report.DataSets.Cast<DataSet>().Single();
			dataSource = report.DataSources.Cast<DataSource>().Single();
			var service = SchemaService(host);
			var credentials = Activator.CreateInstance(Asm.GetType(Ns + "Services.Infrastructure.ReportData.Credentials", true), "", "");

			string Check() { var v = Invoke(service, "ValidateQuery", dataSource, (IDataSet)dataSet, credentials); return v.GetType().GetProperty("Result").GetValue(v) + ":" + v.GetType().GetProperty("Message").GetValue(v); }
			Assert.Equal("Valid:", Check());
			var view = Invoke(service, "GetSchema", dataSource, (IDataSet)dataSet, credentials);
			Assert.Equal(new[] { "Customer", "Amount" }, ((IEnumerable)view.GetType().GetProperty("Fields").GetValue(view)).Cast<object>()
				.Select(f => (string)f.GetType().GetProperty("Name").GetValue(f)));

			dataSource.ConnectionProperties.ConnectString = ExpressionInfo.FromString("Path=" + Path.Combine(_folder, "missing.csv"));
			Assert.StartsWith("Invalid:", Check());
		}

		private static object Member(object target, string name)
		{
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				var field = type.GetField(name, All);
				if (field != null)
					return field.GetValue(target);
			}
			throw new MissingFieldException(target.GetType().Name, name);
		}

		private static System.Collections.Generic.IEnumerable<object> Pages(object group) =>
			((IEnumerable)group.GetType().GetProperty("Steps").GetValue(group)).Cast<object>().Select(s => s.GetType().GetProperty("Page").GetValue(s));

		/// <summary>
		/// The data source dialog (the explorer's smart panel for a data source) with the provider picked in its list and
		/// the connection string typed on its connection string page.
		/// </summary>
		private static object SourceDialog(IDesignerHost host, DataSource dataSource, string provider, string connectionString)
		{
			var mode = Enum.Parse(Asm.GetType(Ns + "Designers.DataSource.SmartPanel.DataSourceSmartPanelMode", true), "DataSource");
			var dialog = Asm.GetType(Ns + "Designers.DataSource.SmartPanel.DataSourceSmartPanelBuilder", true).GetMethod("BuildMainSmartPanel")
				.Invoke(null, new object[] { host, dataSource, mode });
			var general = Pages(dialog).First();
			var providers = (System.Windows.Forms.ComboBox)Member(Member(general, "_dataSourceProviderTypeEditor"), "_comboProviderTypes");
			providers.SelectedItem = providers.Items.Cast<object>().Single(i => (string)i.GetType().GetProperty("Id").GetValue(i) == provider);
			var page = Pages(Member(general, "_childPanel").GetType().GetProperty("WizardGroup").GetValue(Member(general, "_childPanel")))
				.Single(p => p.GetType().Name == "DataSourceConnectionStringPage");
			((System.Windows.Forms.TextBox)Member(page, "_textBoxConnectionString")).Text = connectionString;
			Call(page, "OnConnectionStringValidated", page, EventArgs.Empty);
			return dialog;
		}

		/// <summary>What the dialog's OK button does (DesignerActionPanelHost.Dismiss): the wizard accepts, then its pages go.</summary>
		private static void Ok(object wizard)
		{
			Call(wizard, "Accept");
			((IDisposable)wizard).Dispose();
		}

		/// <summary>
		/// The data source dialog on the designer host: the provider is picked in its list, the connection string typed
		/// on the connection string page, and OK (the wizard's Accept) gives the data source's data set the fields of the provider's schema (here the CSV file's columns).
		/// </summary>
		[Fact]
		public void CsvDataSourceDialogWritesProviderAndConnectionStringAndOkTakesTheFields()
		{
			var file = Path.Combine(_folder, "orders.csv");
			File.WriteAllText(file, "Customer,Amount\r\nAlice,10\r\n");
			var host = Open(new DataSource { Name = "Orders" });
			var report = ((PageReport)host.RootComponent).Report;
			var dataSource = report.DataSources.Cast<DataSource>().Single();
			var text = "Path=" + file + ";ColumnsSeparator=,;RowsSeparator=\r\n;TextQualifier=\";HasHeaders=True";
			var dialog = SourceDialog(host, dataSource, "CSV", text);
			Assert.Equal("CSV", dataSource.ConnectionProperties.DataProvider);
			Assert.Equal(text, dataSource.ConnectionProperties.ConnectString.ToString());

			Ok(dialog);
			Assert.Equal(new[] { "Customer", "Amount" }, report.DataSets.Cast<DataSet>().Single().Fields.Cast<Field>().Select(f => f.Name));
		}

		/// <summary>
		/// A SQL data source and its data set through the two dialogs: the data source dialog takes the ODBC provider
		/// (of the code's provider list; here the SQLite ODBC driver) and its connection string; the data set dialog's
		/// query step runs the query against the provider and its fields step takes the columns of the query's
		/// schema, which OK leaves in the data set with a parameter and a filter added on their steps. A query the
		/// database refuses is reported and changes no field.
		/// </summary>
		[Fact]
		public void SqlDataSetQueryRunsAgainstTheProviderAndTakesItsFields()
		{
			var database = Path.Combine(_folder, "shop.db");
			var connectionString = "Driver=SQLite3;Database=" + database;
			using (var connection = new System.Data.Odbc.OdbcConnection(connectionString))
			{
				connection.Open();
				var command = connection.CreateCommand();
				command.CommandText = "create table Orders (Customer text, Amount real, Placed text)";
				command.ExecuteNonQuery();
			}
			var host = Open(new DataSource { Name = "Shop" });
			var report = ((PageReport)host.RootComponent).Report;
			var dataSource = report.DataSources.Cast<DataSource>().Single();
			Ok(SourceDialog(host, dataSource, "ODBC", connectionString));
			Assert.Equal("ODBC", dataSource.ConnectionProperties.DataProvider);
			Assert.Equal(connectionString, dataSource.ConnectionProperties.ConnectString.ToString());

			var dataSet = report.DataSets.Cast<DataSet>().Single();
			var setDialog = Asm.GetType(Ns + "Designers.DataSet.SmartPanel.DataSetWizard", true).GetMethod("BuildDataSetWizard")
				.Invoke(null, new object[] { host, dataSet, dataSource, report });
			var panel = (System.Windows.Forms.Control)Activator.CreateInstance(Asm.GetType(Ns + "Services.UI.DesignerActionUI.SmartPanelControl", true), (IServiceProvider)host);
			panel.GetType().GetProperty("WizardGroup").SetValue(panel, setDialog);
			using (var form = new System.Windows.Forms.Form())
			{
				form.Controls.Add(panel);
				form.Show();
				var query = Pages(setDialog).Single(p => p.GetType().Name == "DataSetQueryPage");
				var editor = (System.Windows.Forms.TextBox)Member(query, "_queryEditor");
				editor.Text = "select Customer, Amount from Orders";
				Call(query, "ValidateQueryAndGetSchema");
				Call(query, "_queryEditor_Validated", editor, EventArgs.Empty);
				editor.Text = "select Customer from Missing";
				Call(query, "ValidateQueryAndGetSchema");
				Call(Pages(setDialog).Single(p => p.GetType().Name == "DataSetParametersPage"), "AddItem");
				Call(Pages(setDialog).Single(p => p.GetType().Name == "DataSetFiltersPage"), "AddItem");
				Ok(setDialog);
			}
			Assert.Equal("select Customer, Amount from Orders", dataSet.Query.CommandText.ToString());
			Assert.Equal(new[] { "Customer", "Amount" }, dataSet.Fields.Cast<Field>().Select(f => f.Name));
			Assert.Single(dataSet.Query.QueryParameters);
			Assert.Single(dataSet.Filters);
		}

		/// <summary>
		/// A SQL data set with a calculated field: its query checked on the data set dialog's query step gives the fields
		/// step the query's columns followed by the calculated field, which OK leaves in the data set.
		/// </summary>
		[Fact]
		public void CheckedQueryKeepsTheDataSetsCalculatedField()
		{
			var connectionString = "Driver=SQLite3;Database=" + Path.Combine(_folder, "shop.db");
			using (var connection = new System.Data.Odbc.OdbcConnection(connectionString))
			{
				connection.Open();
				var command = connection.CreateCommand();
				command.CommandText = "create table Orders (Customer text, Amount real)";
				command.ExecuteNonQuery();
			}
			var dataSource = new DataSource { Name = "Shop" };
			dataSource.ConnectionProperties.DataProvider = "ODBC";
			dataSource.ConnectionProperties.ConnectString = ExpressionInfo.FromString(connectionString);
			var host = Open(dataSource);
			var report = ((PageReport)host.RootComponent).Report;
			dataSource = report.DataSources.Cast<DataSource>().Single();
			var dataSet = report.DataSets.Cast<DataSet>().Single();
			dataSet.Fields.Add(new Field("Doubled", string.Empty, ExpressionInfo.FromString("=Fields!Amount.Value * 2")));

			var setDialog = Asm.GetType(Ns + "Designers.DataSet.SmartPanel.DataSetWizard", true).GetMethod("BuildDataSetWizard")
				.Invoke(null, new object[] { host, dataSet, dataSource, report });
			var panel = (System.Windows.Forms.Control)Activator.CreateInstance(Asm.GetType(Ns + "Services.UI.DesignerActionUI.SmartPanelControl", true), (IServiceProvider)host);
			panel.GetType().GetProperty("WizardGroup").SetValue(panel, setDialog);
			using (var form = new System.Windows.Forms.Form())
			{
				form.Controls.Add(panel);
				form.Show();
				var query = Pages(setDialog).Single(p => p.GetType().Name == "DataSetQueryPage");
				var editor = (System.Windows.Forms.TextBox)Member(query, "_queryEditor");
				editor.Text = "select Customer, Amount from Orders";
				Call(query, "ValidateQueryAndGetSchema");
				Call(query, "_queryEditor_Validated", editor, EventArgs.Empty);
				Ok(setDialog);
			}
			Assert.Equal(new[] { "Customer", "Amount", "Doubled" }, dataSet.Fields.Cast<Field>().Select(f => f.Name));
		}
	}
}
