using System;
using System.Configuration;
using System.Xml;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.Csv;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.ReportsCore.Data;
using GrapeCity.QuaveRen.ReportsCore.DataBuilder;
using GrapeCity.QuaveRen.Rendering;
using Xunit;
using Defs = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using DataParameter = GrapeCity.Enterprise.Data.DataEngine.DataProcessing.DataParameter;

namespace GrapeCity.QuaveRen.Tests
{
	// The page report's data run: EngineDataProcessor.FetchData reads the data set through the data providers, the data
	// engine groups and aggregates it, and the result is a ReportDataSnapshot that saves and loads through the snapshot serializer.
	public class ReportDataSnapshotTests
	{
		private sealed class MemoryLocator : ResourceLocator
		{
			public override Resource GetResource(ResourceInfo resourceInfo) =>
				new Resource(resourceInfo.Name == "orders.csv" ? new MemoryStream(Encoding.UTF8.GetBytes("Customer,Amount\r\nBob,25\r\nAlice,10\r\nBob,5\r\n")) : null, null);
		}

		// The host's data extensions configuration section registers the CSV provider; the engine's configured
		// registry (CustomDataProvidersFactory over the handler's provider list) hands it to the data fetch.
		private static IDataProvidersFactory Providers()
		{
			var section = new XmlDocument();
			section.LoadXml("<Data><Extension Name=\"CSV\" Type=\"" + typeof(CsvDataProviderFactory).AssemblyQualifiedName + "\" /></Data>");
			var handler = (IConfigurationSectionHandler)Activator.CreateInstance(
				typeof(CustomDataProvidersFactory).Assembly.GetType("GrapeCity.QuaveRen.Configuration.DataExtensionsConfigurationHandler", true), true);
			return new CustomDataProvidersFactory((DataProviderInfoCollection)handler.Create(null, null, section.DocumentElement));
		}

		private static ReportDataSnapshot FetchOrders(string dataSetName)
		{
			var source = new DataSource { Name = "Orders" };
			source.ConnectionProperties.DataProvider = "CSV";
			source.ConnectionProperties.ConnectString = ExpressionInfo.Parse("Path=orders.csv;ColumnsSeparator=,;RowsSeparator=\r\n;TextQualifier=\";HasHeaders=True;Columns=Customer,Amount(Float)");
			var dataSet = new DataSet { Name = "OrderRows" };
			dataSet.Query.DataSourceName = "Orders";
			dataSet.Fields.Add(new Field { Name = "Customer", DataField = "Customer" });
			dataSet.Fields.Add(new Field { Name = "Amount", DataField = "Amount" });

			var customer = ExpressionInfo.Parse("=Fields!Customer.Value");
			var list = new Defs.List("Customers", Defs.Content.Empty, null, new Defs.Group("ByCustomer", new[] { customer }, null),
				new[] { new Defs.Sort(customer, Defs.SortDirection.Ascending) },
				new Defs.Content(new[] { customer, ExpressionInfo.Parse("=Sum(Fields!Amount.Value)") }));
			var query = new Defs.Report("Orders", new Defs.Content(null, new Defs.Region[]
			{
				new Defs.DataSet(dataSetName, null, new Defs.Content(null, new Defs.Region[] { list }), new[] { "Customer", "Amount" }),
			}));

			return EngineDataProcessor.FetchData(query,
				_ => new EngineDataProcessor.DataExecutionContext { DataSources = new[] { source }, DataSets = new[] { dataSet } },
				new MemoryLocator(), (def, parameters) => null, CancellationToken.None, new DataParameter[0], null, null, null, Providers());
		}

		// A page report's data definition comes from its layout (ReportBuilder): the table's data set region holds the table,
		// and the fetch gives the table the data set's rows.
		[Fact]
		public void PageReportTableGetsItsDataSetRowsThroughTheBuiltDefinition()
		{
			var report = PersistenceFilter.Load(new StringReader(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Orders.rdlx"))), new DefaultResourceLocator());
			var locator = new MemoryLocator();
			var query = ReportBuilder.Build(new ReportBuilder.Context(report, locator, new ReportStore(report, locator)), report);

			var dataSet = (Defs.DataSet)query.Content.Regions[0];
			Assert.Equal("OrderLines", dataSet.Name);
			Assert.Equal("OrdersTable", dataSet.Content.Regions.Single().Name);

			var snapshot = EngineDataProcessor.FetchData(query,
				_ => new EngineDataProcessor.DataExecutionContext { DataSources = report.DataSources.ToArray(), DataSets = report.DataSets.OfType<DataSet>().ToArray() },
				locator, (def, parameters) => null, CancellationToken.None, new DataParameter[0], null, null, null, Providers());
			var table = (DataTree<object>.List)snapshot.ResultTree.Data.Regions[0].Scope.Regions[0];
			Assert.Equal("OrdersTable", table.Name);
			// One detail group a row, in the file's order, holding the cells' values.
			Assert.Equal(new[] { "Bob", "Alice", "Bob" }, table.Groups.Select(g => g.Values[0]));
			Assert.Equal(new[] { 50.0, 20.0, 10.0 }, table.Groups.Select(g => Convert.ToDouble(g.Values[1])));
		}

		[Fact]
		public void FetchedDataGroupsTheRowsAndSurvivesSaveAndLoad()
		{
			var snapshot = FetchOrders("OrderRows");
			ReportDataSnapshot loaded;
			using (var stream = new MemoryStream())
			{
				snapshot.Save(stream);
				stream.Position = 0;
				loaded = ReportDataSnapshot.Load(stream);
			}

			foreach (var data in new[] { snapshot, loaded })
			{
				var groups = ((DataTree<object>.List)data.ResultTree.Data.Regions[0].Scope.Regions[0]).Groups;
				Assert.Equal(new[] { "Alice", "Bob" }, groups.Select(g => g.Values[0]));
				Assert.Equal(new[] { 10.0, 30.0 }, groups.Select(g => Convert.ToDouble(g.Values[1])));
			}
			Assert.Null(loaded.AggregateTree);
			Assert.Equal(snapshot.ReportDataDefinition, loaded.ReportDataDefinition);
		}
	}
}
