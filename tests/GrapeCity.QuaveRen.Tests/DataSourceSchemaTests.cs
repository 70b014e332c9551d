using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The page designer's data set fields (026 DdrDesigner SmartDataSourceSchemaProvider over the local one): a data set's
	/// query is run for one row through the data source's provider, and its columns become the fields.
	/// </summary>
	public class DataSourceSchemaTests : IDisposable
	{
		private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		static DataSourceSchemaTests()
		{
			// The designer's text table is not in the sources: a text reads as its name.
			GrapeCity.QuaveRen.Tools.EmbeddedResourceManager.InjectTo(typeof(ResourceLocator).Assembly.GetType("GrapeCity.QuaveRen.Design.Resources.CommonResources", true));
		}

		public DataSourceSchemaTests() => Directory.CreateDirectory(_folder);

		public void Dispose() => Directory.Delete(_folder, true);

		/// <summary>The designer's services as far as the provider asks for them: constants evaluate to their text; files are found by path.</summary>
		private sealed class Services : IServiceProvider, IExpressionEvaluatorService
		{
			public object Evaluate(ExpressionInfo expression) => expression.IsConstant ? expression.Expression : null;
			public bool IsValid(ExpressionInfo expression) => expression.Validate().IsValid;
			public object GetService(Type serviceType) =>
				serviceType == typeof(IExpressionEvaluatorService) ? this : serviceType == typeof(ResourceLocator) ? new DefaultResourceLocator() : (object)null;
		}

		private static string[] Fields(DataSource dataSource, string commandText)
		{
			var engine = typeof(ResourceLocator).Assembly;
			const string ns = "GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData.";
			var provider = Activator.CreateInstance(engine.GetType(ns + "DataSourceSchemaProvider.SmartDataSourceSchemaProvider", true), new Services());
			var credentials = Activator.CreateInstance(engine.GetType(ns + "Credentials", true));
			var query = new Query { DataSourceName = dataSource.Name, CommandText = ExpressionInfo.FromString(commandText) };
			var getSchema = provider.GetType().GetMethods().Single(m => m.Name == "GetSchema" && m.GetParameters().Length == 3 && m.GetParameters()[1].ParameterType == typeof(Query));
			var view = getSchema.Invoke(provider, new[] { dataSource, query, credentials });
			if (view == null)
				return null;
			return ((IEnumerable)view.GetType().GetProperty("Fields").GetValue(view)).Cast<object>()
				.Select(f => (string)f.GetType().GetProperty("Name").GetValue(f)).ToArray();
		}

		[Fact]
		public void CsvDataSetFieldsComeFromTheFilesColumns()
		{
			var file = Path.Combine(_folder, "orders.csv");
			File.WriteAllText(file, "Customer,Amount\r\nAlice,10\r\nBob,25\r\n");
			var dataSource = new DataSource { Name = "Orders" };
			dataSource.ConnectionProperties.DataProvider = "CSV";
			dataSource.ConnectionProperties.ConnectString = ExpressionInfo.FromString("Path=" + file + ";ColumnsSeparator=,;RowsSeparator=\r\n;TextQualifier=\";HasHeaders=True");

			Assert.Equal(new[] { "Customer", "Amount" }, Fields(dataSource, ""));

			// A source that can't be read gives no fields (the error is traced), not an exception.
			dataSource.ConnectionProperties.ConnectString = ExpressionInfo.FromString("Path=" + Path.Combine(_folder, "missing.csv"));
			Assert.Null(Fields(dataSource, ""));
		}
	}
}
