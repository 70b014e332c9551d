using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using GrapeCity.BI.Data.DataProviders;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The data set provider: a DataSet saved as XML (the connection string is its path), a
	/// DataSet or DataView set on the connection, or one handed over by the command's callback.
	/// Fields are asked for by name; a dotted name follows parent relations.
	/// </summary>
	public class DataSetProviderTests : IDisposable
	{
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "quaveren-tests-" + Guid.NewGuid().ToString("N"));

		public DataSetProviderTests() => Directory.CreateDirectory(_folder);

		public void Dispose() => Directory.Delete(_folder, true);

		private static DataSet ShopData()
		{
			var data = new DataSet("Shop");
			var customers = data.Tables.Add("Customers");
			customers.Columns.Add("Id", typeof(int));
			customers.Columns.Add("Name", typeof(string));
			customers.Rows.Add(1, "Alice");
			customers.Rows.Add(2, "Bob");
			var orders = data.Tables.Add("Orders");
			orders.Columns.Add("Number", typeof(int));
			orders.Columns.Add("CustomerId", typeof(int));
			orders.Columns.Add("Amount", typeof(decimal));
			orders.Rows.Add(10, 1, 12.5m);
			orders.Rows.Add(11, 2, 3m);
			orders.Rows.Add(12, 1, 7m);
			data.Relations.Add("Buyer", customers.Columns["Id"], orders.Columns["CustomerId"]);
			return data;
		}

		private static List<string> Read(DbConnection connection, string table, params string[] fields)
		{
			var rows = new List<string>();
			using (var command = connection.CreateCommand())
			{
				command.CommandText = table;
				using (var reader = command.ExecuteReader())
				{
					var ordinals = Array.ConvertAll(fields, reader.GetOrdinal);
					while (reader.Read())
						rows.Add(string.Join("|", Array.ConvertAll(ordinals, o => Convert.ToString(reader.GetValue(o), System.Globalization.CultureInfo.InvariantCulture))));
				}
			}
			return rows;
		}

		private DbConnection ConnectionToFile(DataSet data)
		{
			var file = Path.Combine(_folder, "shop.xml");
			data.WriteXml(file, XmlWriteMode.WriteSchema);
			var connection = DataSetDataProviderFactory.Instance.CreateConnection();
			connection.ConnectionString = file;
			return connection;
		}

		[Fact]
		public void TableOfTheSavedDataSetGivesItsRows()
		{
			var connection = ConnectionToFile(ShopData());

			Assert.Equal(new[] { "10|12.5", "11|3", "12|7" }, Read(connection, "Orders", "Number", "Amount"));
			Assert.Equal(new[] { "Alice", "Bob" }, Read(connection, "Customers", "Name"));
		}

		[Fact]
		public void DottedNameReadsThroughTheParentRelation()
		{
			var connection = ConnectionToFile(ShopData());

			Assert.Equal(new[] { "10|Alice", "11|Bob", "12|Alice" }, Read(connection, "Orders", "Number", "Buyer.Name"));
		}

		[Fact]
		public void RelationNameGivesAReaderOfTheChildRows()
		{
			var connection = ConnectionToFile(ShopData());
			var amounts = new List<string>();
			using (var command = connection.CreateCommand())
			{
				command.CommandText = "Customers";
				using (var reader = command.ExecuteReader())
				{
					int orders = reader.GetOrdinal("Buyer");
					Assert.Equal(typeof(IDataReader), reader.GetFieldType(orders));
					while (reader.Read())
					{
						var children = reader.GetData(orders);
						int amount = children.GetOrdinal("Amount");
						var sum = 0m;
						while (children.Read())
							sum += (decimal)children.GetValue(amount);
						amounts.Add(reader.GetValue(reader.GetOrdinal("Name")) + "=" + sum.ToString(System.Globalization.CultureInfo.InvariantCulture));
					}
				}
			}

			Assert.Equal(new[] { "Alice=19.5", "Bob=3" }, amounts);
		}

		[Fact]
		public void FieldsExistOnlyOnceAskedFor()
		{
			var connection = ConnectionToFile(ShopData());
			using (var command = connection.CreateCommand())
			{
				command.CommandText = "Orders";
				using (var reader = command.ExecuteReader())
				{
					Assert.Equal(0, reader.FieldCount);
					// Ordinals are handed out from 1 in the order the names are asked for.
					Assert.Equal(1, reader.GetOrdinal("Amount"));
					Assert.Equal(2, reader.GetOrdinal("Number"));
					Assert.Equal(1, reader.GetOrdinal("Amount"));
					Assert.Equal("Number", reader.GetName(2));
					Assert.Equal(typeof(decimal), reader.GetFieldType(1));
				}
			}
		}

		[Fact]
		public void UnknownTableOfSeveralGivesNoRows()
		{
			var connection = ConnectionToFile(ShopData());
			using (var command = connection.CreateCommand())
			{
				command.CommandText = "Invoices";
				using (var reader = command.ExecuteReader())
					Assert.False(reader.Read());
			}
		}

		[Fact]
		public void SingleTableIsUsedWhateverTheName()
		{
			var data = new DataSet("Shop");
			data.Tables.Add(ShopData().Tables["Customers"].Copy());
			var connection = ConnectionToFile(data);

			Assert.Equal(new[] { "1|Alice", "2|Bob" }, Read(connection, "Anything", "Id", "Name"));
		}

		[Fact]
		public void DataViewFromTheCallbackKeepsItsFilterAndSort()
		{
			var view = new DataView(ShopData().Tables["Orders"]) { RowFilter = "Amount > 5", Sort = "Amount DESC" };
			var connection = DataSetDataProviderFactory.Instance.CreateConnection();
			var numbers = new List<string>();
			using (var command = connection.CreateCommand())
			{
				((IExDbCommand)command).LocateDataSource = () => view;
				using (var reader = command.ExecuteReader())
				{
					int number = reader.GetOrdinal("Number");
					while (reader.Read())
						numbers.Add(reader.GetValue(number).ToString());
				}
			}

			Assert.Equal(new[] { "10", "12" }, numbers);
		}

		[Fact]
		public void WithoutADataSetTheCommandAsksItsCallback()
		{
			// An empty connection string: no data set is loaded, so the data comes from the callback.
			var connection = DataSetDataProviderFactory.Instance.CreateConnection();
			var table = ShopData().Tables["Customers"];
			using (var command = connection.CreateCommand())
			{
				((IExDbCommand)command).LocateDataSource = () => table;
				using (var reader = command.ExecuteReader())
				{
					int name = reader.GetOrdinal("Name");
					Assert.True(reader.Read());
					Assert.Equal("Alice", reader.GetValue(name));
				}
			}

			using (var command = connection.CreateCommand())
			{
				// No callback, a callback giving nothing, or one giving something that is not a
				// table, view or one-table data set: each is refused.
				Assert.Throws<DataException>(() => command.ExecuteReader());
				((IExDbCommand)command).LocateDataSource = () => null;
				Assert.Throws<DataException>(() => command.ExecuteReader());
				((IExDbCommand)command).LocateDataSource = () => "not a table";
				Assert.Throws<DataException>(() => command.ExecuteReader());
			}
		}

		[Fact]
		public void MissingFileIsReported()
		{
			var connection = DataSetDataProviderFactory.Instance.CreateConnection();
			connection.ConnectionString = Path.Combine(_folder, "missing.xml");

			Assert.Throws<FileNotFoundException>(() => connection.CreateCommand());
		}
	}
}
