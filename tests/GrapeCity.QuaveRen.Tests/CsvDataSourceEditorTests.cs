using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The designer's CSV data source editor (runs under Xvfb): the form previews the file that the
	/// connection string names, takes the fields from the preview and gives back the connection
	/// string with its columns; a missing file leaves nothing to take and OK disabled.
	/// </summary>
	public class CsvDataSourceEditorTests : IDisposable
	{
		private static readonly Assembly Engine = typeof(EnumExpressionInfoConverter).Assembly;
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "csv-editor-" + Guid.NewGuid().ToString("N"));

		static CsvDataSourceEditorTests()
		{
			// As the data source dialog does before it opens the editor: the dialogs' texts come
			// through the engine's resource manager (the tables are not in the sources, so a text
			// reads as its name).
			GrapeCity.QuaveRen.Tools.EmbeddedResourceManager.InjectTo(
				Engine.GetType("GrapeCity.QuaveRen.Design.ArDesigner.Dialogs.Resources", true),
				Engine.GetType("GrapeCity.QuaveRen.Design.Resources.CommonResources", true));
		}

		public CsvDataSourceEditorTests() => Directory.CreateDirectory(_folder);

		public void Dispose() => Directory.Delete(_folder, true);

		private static Form OpenEditor(string connectionString)
		{
			var type = Engine.GetType("GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor.CsvConnectionStringEditorForm", true);
			var form = (Form)Activator.CreateInstance(type, connectionString, null);
			form.Show();
			Application.DoEvents();
			return form;
		}

		private static Button FindButton(Form form, string name) => (Button)form.Controls.Find(name, true).Single();

		private static string ConnectionString(Form form) => (string)form.GetType().GetProperty("ConnectionString").GetValue(form);

		// The editor offers a semicolon separator too, which the connection string must keep apart from its own ';'.
		[Theory]
		[InlineData(",")]
		[InlineData(";")]
		public void EditorTakesTheColumnsFromThePreviewOfTheFile(string separator)
		{
			var file = Path.Combine(_folder, "orders.csv");
			File.WriteAllText(file, "Product,Quantity\r\nTea,3\r\nCoffee,5\r\n".Replace(",", separator));
			var given = new GrapeCity.BI.Data.DataProviders.Csv.CsvConnectionString { Path = file, ColumnsSeparator = separator, RowsSeparator = "\r\n", HasHeaders = true }.ToString();

			using (var form = OpenEditor(given))
			{
				var preview = (DataGridView)form.Controls.Find("dataGridViewPreview", true).Single();
				Assert.Equal(2, preview.RowCount - (preview.AllowUserToAddRows ? 1 : 0));

				FindButton(form, "buttonGetFromPreview").PerformClick();
				var ok = FindButton(form, "buttonOk");
				Assert.True(ok.Enabled);
				ok.PerformClick();

				var result = new GrapeCity.BI.Data.DataProviders.Csv.CsvConnectionString(ConnectionString(form));
				Assert.Equal(file, result.Path);
				Assert.Equal(separator, result.ColumnsSeparator);
				Assert.Equal(new[] { "Product", "Quantity" }, result.Columns.Select(c => c.Name));
				Assert.True(result.HasHeaders);
			}
		}

		[Fact]
		public void EmptyFileGivesNoColumnsSoOkStaysOffAndTheGivenConnectionStringStays()
		{
			// (A file that does not exist leaves the preview empty (null), which Mono's binding
			// can't push into the preview grid, so the error path is taken with an empty file.)
			var file = Path.Combine(_folder, "empty.csv");
			File.WriteAllText(file, "");
			var given = "Path=" + file + ";ColumnsSeparator=,;HasHeaders=True";

			using (var form = OpenEditor(given))
			{
				Assert.False(FindButton(form, "buttonOk").Enabled);
				Assert.Equal(given, ConnectionString(form));
			}
		}
	}
}
