using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.Csv;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Core.DataProviders.Support;
using GrapeCity.QuaveRen.Rendering.DataProcessing;
using Xunit;
using Eval = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using Field = GrapeCity.QuaveRen.PageReportModel.Field;
using Record = GrapeCity.Enterprise.Data.DataEngine.Record;

namespace GrapeCity.QuaveRen.Tests
{
	public class DataPipelineTests : IDisposable
	{
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "quaveren-tests-" + Guid.NewGuid().ToString("N"));

		public DataPipelineTests() => Directory.CreateDirectory(_folder);

		public void Dispose() => Directory.Delete(_folder, true);

		private RecordSet ReadOrders(params Field[] extraFields)
		{
			var file = Path.Combine(_folder, "orders.csv");
			File.WriteAllText(file, "Customer,Amount\r\nAlice,10\r\nBob,25\r\n");
			var connection = CsvDataProviderFactory.Instance.CreateConnection();
			connection.ConnectionString = "Path=" + file + ";ColumnsSeparator=,;RowsSeparator=\r\n;TextQualifier=\";HasHeaders=True;Columns=Customer,Amount(Float)";
			((IResourceLocatorEnabled)connection).ResourceLocator = File.OpenRead;
			var command = connection.CreateCommand();
			var fields = new Collection<Field>
			{
				new Field { Name = "Customer", DataField = "Customer" },
				new Field { Name = "Amount", DataField = "Amount" },
				new Field { Name = "Twice", Value = ExpressionInfo.Parse("=Fields!Amount.Value * 2") },
			};
			foreach (var field in extraFields)
				fields.Add(field);
			return new RecordSet(RecordsAdapter.FromDbCommand(command, fields, null, CancellationToken.None));
		}

		private static object Evaluate(RecordSet data, string expression)
		{
			return Eval.Compile(ExpressionInfo.Parse(expression))(new Eval.Context(data)).ToObject();
		}

		[Fact]
		public void AggregatesAndFunctionsEvaluateOverTheDataSetsRows()
		{
			var data = ReadOrders();

			Assert.Equal(35.0, Convert.ToDouble(Evaluate(data, "=Sum(Fields!Amount.Value)")));
			// The column types come from Columns= in the connection string, so Max compares numbers.
			Assert.Equal(25f, Evaluate(data, "=Max(Fields!Amount.Value)"));
			Assert.Equal(2L, Convert.ToInt64(Evaluate(data, "=Count(Fields!Customer.Value)")));
			Assert.Equal(70.0, Convert.ToDouble(Evaluate(data, "=Sum(Fields!Twice.Value)")));
			Assert.Equal(7, Convert.ToInt32(Evaluate(data, "=Len(First(Fields!Customer.Value)) + 2")));
			Assert.Equal("Bob", Evaluate(data, "=Last(Fields!Customer.Value)"));
		}

		[Fact]
		public void CalculatedFieldsThatReferToEachOtherAreRefused()
		{
			var data = ReadOrders(
				new Field { Name = "A", Value = ExpressionInfo.Parse("=Fields!B.Value + 1") },
				new Field { Name = "B", Value = ExpressionInfo.Parse("=Fields!A.Value + 1") });

			Assert.Throws<InvalidOperationException>(() => System.Linq.Enumerable.ToList(data));
		}

		[Fact]
		public void TheDataProcessorGroupsTheRowsAndAggregatesEachGroup()
		{
			var customer = ExpressionInfo.Parse("=Fields!Customer.Value");
			var list = new DataDefinitions.List("Customers", DataDefinitions.Content.Empty, null,
				new DataDefinitions.Group("ByCustomer", new[] { customer }, null),
				new[] { new DataDefinitions.Sort(customer, DataDefinitions.SortDirection.Ascending) },
				new DataDefinitions.Content(new[] { customer, ExpressionInfo.Parse("=Sum(Fields!Amount.Value)"), ExpressionInfo.Parse("=Count(Fields!Amount.Value)") }));
			var report = new DataDefinitions.Report("Orders", new DataDefinitions.Content(null, new DataDefinitions.Region[] { list }));
			var names = new System.Collections.Generic.Dictionary<string, int> { { "Customer", 0 }, { "Amount", 1 } };
			var rows = new[] { ("Bob", 25), ("Alice", 10), ("Bob", 5) };
			var records = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(rows, (r, i) =>
				new Record(i, names, new[] { Variant.FromObject(r.Item1), Variant.FromObject(r.Item2) })));

			var tree = DataProcessor.Run(report, new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<Record>> { { "dataset", records } });

			var groups = ((DataTree<object>.List)tree.Scope.Regions[0]).Groups;
			Assert.Equal(2, groups.Count);
			Assert.Equal("Alice", groups[0].Values[0]);
			Assert.Equal(10.0, Convert.ToDouble(groups[0].Values[1]));
			Assert.Equal(1L, Convert.ToInt64(groups[0].Values[2]));
			Assert.Equal("Bob", groups[1].Values[0]);
			Assert.Equal(30.0, Convert.ToDouble(groups[1].Values[1]));
			Assert.Equal(2L, Convert.ToInt64(groups[1].Values[2]));
		}

		[Fact]
		public void AMethodWithOnlyAParamsArrayRunsWithNoArguments()
		{
			Assert.Equal(new[] { "a", "b" }, Evaluate(ReadOrders(), "=\"a b\".Split()") as string[]);
		}

		[Fact]
		public void PopulationVarianceOverManyRows()
		{
			var names = new System.Collections.Generic.Dictionary<string, int> { { "Amount", 0 } };
			var records = System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 50000), i => new Record(i, names, new[] { Variant.FromObject(i % 2) }));

			Assert.Equal(0.25, Convert.ToDouble(Evaluate(new RecordSet(records), "=VarP(Fields!Amount.Value)")), 6);
		}

		[Fact]
		public void AMemoizedSourceThatFailedFailsAgainOnTheNextRead()
		{
			var buffer = GrapeCity.Enterprise.Data.DataEngine.Extensions.EnumerableExtensions.Memoize(OneThenFailure());
			Assert.Throws<InvalidOperationException>(() => buffer[1]);
			var again = System.Threading.Tasks.Task.Run(() => Assert.Throws<InvalidOperationException>(() => buffer[1]));
			Assert.True(again.Wait(5000));
		}

		private static System.Collections.Generic.IEnumerable<int> OneThenFailure()
		{
			yield return 1;
			throw new InvalidOperationException();
		}
	}
}
