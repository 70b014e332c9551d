using System;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.Csv;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.DataProcessing;
using Xunit;
using Eval = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;

namespace GrapeCity.QuaveRen.Tests
{
	// A page report's data set read the way the engine's data fetch does it: the record set provider's command
	// builder finds the data set's data source, the data provider makes the command, the records adapter reads it.
	public class ReportDataSetTests
	{
		private sealed class MemoryLocator : ResourceLocator
		{
			public override Resource GetResource(ResourceInfo resourceInfo) =>
				new Resource(resourceInfo.Name == "orders.csv" ? new MemoryStream(Encoding.UTF8.GetBytes("Customer,Amount\r\nAlice,10\r\nBob,25\r\n")) : null, null);
		}

		// The host hands its provider registry in (FetchData's dpf); this one knows the CSV provider.
		private sealed class Providers : IDataProvidersFactory
		{
			public DbProviderFactory GetFactory(string name) => name == "CSV" ? CsvDataProviderFactory.Instance : null;
			public IDbConnectionAdapter GetAdapter(string name) => null;
		}

		private static DbCommand BuildCommand(DataSource source, DataSet dataSet)
		{
			var factory = typeof(DataProcessingException).Assembly.GetType("GrapeCity.QuaveRen.Core.Rendering.Charts.RecordSetProviderFactory", true);
			var builder = (Delegate)factory.GetMethod("CreateCommandBuilder", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[]
			{
				new[] { source }, new Func<ExpressionInfo, object>(e => Eval.Compile(e)(new Eval.Context(RecordSet.Empty)).ToObject()), new Providers(), new MemoryLocator(), null, null,
			});
			try { return (DbCommand)builder.DynamicInvoke(dataSet, null, null); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		private static (DataSource, DataSet) Orders(string provider)
		{
			var source = new DataSource { Name = "Orders" };
			source.ConnectionProperties.DataProvider = provider;
			source.ConnectionProperties.ConnectString = ExpressionInfo.Parse("Path=orders.csv;ColumnsSeparator=,;RowsSeparator=\r\n;TextQualifier=\";HasHeaders=True;Columns=Customer,Amount(Float)");
			var dataSet = new DataSet { Name = "OrderRows" };
			dataSet.Query.DataSourceName = "orders";
			dataSet.Fields.Add(new Field { Name = "Customer", DataField = "Customer" });
			dataSet.Fields.Add(new Field { Name = "Amount", DataField = "Amount" });
			return (source, dataSet);
		}

		[Fact]
		public void ReportDataSetGivesTheRowsOfItsCsvDataSource()
		{
			var (source, dataSet) = Orders("CSV");

			var rows = new RecordSet(RecordsAdapter.FromDbCommand(BuildCommand(source, dataSet), dataSet.Fields, null, CancellationToken.None)).ToList();

			Assert.Equal(new[] { "Alice", "Bob" }, rows.Select(r => r["Customer"].ToObject()));
			Assert.Equal(35.0, rows.Sum(r => Convert.ToDouble(r["Amount"].ToObject())));
		}

		[Fact]
		public void DataSourceWithoutAProviderIsRefused()
		{
			var (source, dataSet) = Orders(null);

			var error = Assert.Throws<DataProcessingException>(() => BuildCommand(source, dataSet));
			Assert.Equal(DataProcessingException.ErrorCodes.DataProviderNotSpecified, error.ErrorCode);
		}
	}
}
