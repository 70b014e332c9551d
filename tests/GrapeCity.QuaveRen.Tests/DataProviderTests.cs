using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.Csv;
using GrapeCity.BI.Data.DataProviders.Json;
using GrapeCity.QuaveRen.Core.DataProviders.Support;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	public class DataProviderTests : IDisposable
	{
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "quaveren-tests-" + Guid.NewGuid().ToString("N"));

		public DataProviderTests() => Directory.CreateDirectory(_folder);

		public void Dispose() => Directory.Delete(_folder, true);

		private static List<string[]> ReadAll(DbConnection connection, string query = "")
		{
			var rows = new List<string[]>();
			using (var command = connection.CreateCommand())
			{
				command.CommandText = query;
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						var row = new string[reader.FieldCount];
						for (int i = 0; i < row.Length; i++)
							row[i] = reader.GetName(i) + "=" + Convert.ToString(reader.GetValue(i), System.Globalization.CultureInfo.InvariantCulture);
						rows.Add(row);
					}
				}
			}
			return rows;
		}

		[Fact]
		public void CsvDataSourceGivesTheRows()
		{
			var file = Path.Combine(_folder, "orders.csv");
			File.WriteAllText(file, "Customer,Amount\r\nAlice,10\r\n\"Bob, Jr.\",25\r\n");
			var connection = CsvDataProviderFactory.Instance.CreateConnection();
			// The default separators are numbered strings of the product's hidden table, so the
			// connection string names them.
			connection.ConnectionString = "Path=" + file + ";ColumnsSeparator=,;RowsSeparator=\r\n;TextQualifier=\";HasHeaders=True";
			((IResourceLocatorEnabled)connection).ResourceLocator = File.OpenRead;

			var rows = ReadAll(connection);

			Assert.Equal(2, rows.Count);
			Assert.Equal(new[] { "Customer=Alice", "Amount=10" }, rows[0]);
			Assert.Equal(new[] { "Customer=Bob, Jr.", "Amount=25" }, rows[1]);
		}

		[Fact]
		public void CsvDataSourceWithoutAResourceLocatorIsRefused()
		{
			var connection = CsvDataProviderFactory.Instance.CreateConnection();
			connection.ConnectionString = "Path=" + Path.Combine(_folder, "missing.csv");
			Assert.Throws<InvalidOperationException>(() => ReadAll(connection));
		}
	

		private static DbConnection XmlConnection()
		{
			var connection = XmlDataProviderFactory.Instance.CreateConnection();
			connection.ConnectionString = "XmlData=<Orders><Order><Customer>Alice</Customer><Amount>10</Amount></Order>"
				+ "<Order><Customer>Bob</Customer><Amount>25</Amount></Order></Orders>";
			return connection;
		}

		[Fact]
		public void XmlDataSourceGivesTheRows()
		{
			var rows = ReadAll(XmlConnection(), "//Order");

			// Each row holds the selected element itself, then its child elements.
			Assert.Equal(2, rows.Count);
			Assert.Equal(new[] { "Order=Alice10", "Customer=Alice", "Amount=10" }, rows[0]);
			Assert.Equal(new[] { "Order=Bob25", "Customer=Bob", "Amount=25" }, rows[1]);
		}

		[Fact]
		public void XmlDataSourceRefusesABadQuery()
		{
			Assert.ThrowsAny<System.Xml.XPath.XPathException>(() => ReadAll(XmlConnection(), "//Order["));
			Assert.ThrowsAny<Exception>(() => ReadAll(XmlConnection(), ""));
		}

		// The JSON connection string's keys are numbered strings of the product's hidden table:
		// the provider reads 6497 as the inline document and 6466 as the document's address.
		private static DbConnection JsonConnection(string connectionString)
		{
			var connection = JsonDataProviderFactory.Instance.CreateConnection();
			connection.ConnectionString = connectionString;
			return connection;
		}

		// A filter or a slice selects array items as [*] does, so the rows' fields are the items' fields.
		[Theory]
		[InlineData("$.orders[*]", "Alice=10 Bob=25.5 Carol=2")]
		[InlineData("$.orders[?(@.amount > 5)]", "Alice=10 Bob=25.5")]
		[InlineData("$.orders[1:]", "Bob=25.5 Carol=2")]
		public void JsonDataSourceGivesTheRows(string path, string expected)
		{
			var connection = JsonConnection("6497={\"orders\":[{\"customer\":\"Alice\",\"amount\":10},{\"customer\":\"Bob\",\"amount\":25.5},{\"customer\":\"Carol\",\"amount\":2}]}");
			var rows = new List<string>();
			using (var command = connection.CreateCommand())
			{
				command.CommandText = path;
				using (var reader = command.ExecuteReader())
				{
					int customer = reader.GetOrdinal("customer"), amount = reader.GetOrdinal("amount");
					while (reader.Read())
						rows.Add(reader.GetValue(customer) + "=" + Convert.ToString(reader.GetValue(amount), System.Globalization.CultureInfo.InvariantCulture));
				}
			}
			Assert.Equal(expected.Split(' '), rows);
		}

		[Fact]
		public void JsonDataSourceRefusesABadPathAnEmptyQueryOrAMissingDocument()
		{
			Assert.ThrowsAny<Newtonsoft.Json.JsonException>(() => ReadAll(JsonConnection("6497=[{\"a\":1}]"), "$[0"));
			Assert.Throws<JsonDataProviderException>(() => ReadAll(JsonConnection("6497=[{\"a\":1}]"), ""));
			var missing = JsonConnection("6466=missing.json");
			((IResourceLocatorEnabled)missing).ResourceLocator = name => File.Exists(Path.Combine(_folder, name)) ? File.OpenRead(Path.Combine(_folder, name)) : null;
			Assert.Throws<JsonDataProviderException>(() => ReadAll(missing, "$[*]"));
		}

		// A field that holds an object gives the object's JSON text, as one that holds an array does.
		[Fact]
		public void JsonFieldHoldingAnObjectGivesItsText()
		{
			using (var command = JsonConnection("6497=[{\"customer\":\"Alice\",\"address\":{\"city\":\"Oslo\"}}]").CreateCommand())
			{
				command.CommandText = "$[*]";
				using (var reader = command.ExecuteReader())
				{
					int address = reader.GetOrdinal("address");
					Assert.True(reader.Read());
					Assert.Contains("Oslo", Convert.ToString(reader.GetValue(address)));
				}
			}
		}

		// A schema definition may refer to one declared before it at the same level, here at the
		// schema's root. The schema's keywords are numbered strings too (1416 type, 1423
		// properties, 1432 items, 1438 definitions, 1450 a reference, 1457 its prefix), and 6484
		// is the inline schema.
		[Fact]
		public void JsonSchemaDefinitionMayReferToAnotherDefinition()
		{
			var connection = JsonConnection("6484={\"1416\":\"array\",\"1438\":{\"name\":{\"1416\":\"string\"},\"person\":{\"1416\":\"object\",\"1423\":{\"first\":{\"1450\":\"1457name\"}}}},\"1432\":{\"1450\":\"1457person\"}};"
				+ "6497=[{\"first\":\"Ann\"},{\"first\":\"Ben\"}]");
			var names = new List<string>();
			using (var command = connection.CreateCommand())
			{
				command.CommandText = "$[*]";
				using (var reader = command.ExecuteReader())
				{
					int first = reader.GetOrdinal("first");
					while (reader.Read())
						names.Add(Convert.ToString(reader.GetValue(first)));
				}
			}
			Assert.Equal(new[] { "Ann", "Ben" }, names);
		}

		// A command whose reader has been closed can be run again.
		[Fact]
		public void CsvCommandRunsAgainAfterItsReaderIsClosed()
		{
			var file = Path.Combine(_folder, "orders.csv");
			File.WriteAllText(file, "Customer,Amount\r\nAlice,10\r\n");
			var connection = CsvDataProviderFactory.Instance.CreateConnection();
			connection.ConnectionString = "Path=" + file + ";ColumnsSeparator=,;RowsSeparator=\r\n;TextQualifier=\";HasHeaders=True";
			((IResourceLocatorEnabled)connection).ResourceLocator = File.OpenRead;
			using (var command = connection.CreateCommand())
			{
				for (int run = 0; run < 2; run++)
					using (var reader = command.ExecuteReader())
						Assert.True(reader.Read());
			}
		}

		// The SQLite schema provider reads a composite primary key: pragma table_info numbers its
		// columns 1, 2, ..., and every one of them is a key column.
		[Fact]
		public void SqliteSchemaMarksEveryColumnOfACompositePrimaryKey()
		{
			using (var connection = new System.Data.Odbc.OdbcConnection("Driver=SQLite3;Database=" + Path.Combine(_folder, "keys.db")))
			{
				connection.Open();
				using (var command = connection.CreateCommand())
				{
					command.CommandText = "create table Lines (OrderId integer, LineNo integer, Item text, primary key (OrderId, LineNo))";
					command.ExecuteNonQuery();
				}
				var keys = new List<string>();
				foreach (var column in new ReportsCore.Data.DataProviders.SQLiteSchemaProvider().GetSchema(connection).Tables[0].Columns)
					if (column.IsPrimaryKey)
						keys.Add(column.Name);
				Assert.Equal(new[] { "OrderId", "LineNo" }, keys);
			}
		}

		// An attribute of a record's child element is a column holding the attribute's value.
		[Fact]
		public void XmlChildElementAttributeGivesItsValue()
		{
			var connection = XmlDataProviderFactory.Instance.CreateConnection();
			connection.ConnectionString = "XmlData=<Orders><Order><Customer vip=\"yes\">Alice</Customer></Order></Orders>";
			Assert.Equal(new[] { "Order=Alice", "Customer=Alice", "@vip=yes" }, ReadAll(connection, "//Order")[0]);
		}

		// A JSON reader over a result with rows says so before the first Read.
		[Fact]
		public void JsonReaderOverRowsHasRows()
		{
			using (var command = JsonConnection("6497=[{\"a\":1}]").CreateCommand())
			{
				command.CommandText = "$[*]";
				using (var reader = command.ExecuteReader())
					Assert.True(reader.HasRows);
			}
		}

		// A CSV reader over a file with data rows says so before the first Read.
		[Fact]
		public void CsvReaderOverRowsHasRows()
		{
			var file = Path.Combine(_folder, "orders.csv");
			File.WriteAllText(file, "Customer,Amount\r\nAlice,10\r\n");
			var connection = CsvDataProviderFactory.Instance.CreateConnection();
			connection.ConnectionString = "Path=" + file + ";ColumnsSeparator=,;RowsSeparator=\r\n;TextQualifier=\";HasHeaders=True";
			((IResourceLocatorEnabled)connection).ResourceLocator = File.OpenRead;
			using (var command = connection.CreateCommand())
			using (var reader = command.ExecuteReader())
				Assert.True(reader.HasRows);
		}
	}
}
