using System;
using System.Collections.Generic;
using System.Data.Common;
using GrapeCity.BI.Data.DataProviders;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The object provider: the command's callback gives an object; the command text may name a
	/// property or parameterless method of it; what is reached must be enumerable, and each item
	/// is a row whose fields are its properties (or the item itself, by its type name).
	/// </summary>
	public class ObjectProviderTests
	{
		public sealed class Order
		{
			public int Number { get; set; }
			public string Customer { get; set; }
			public decimal Amount { get; set; }
		}

		public sealed class Shop
		{
			public List<Order> Orders { get; } = new List<Order>
			{
				new Order { Number = 1, Customer = "Alice", Amount = 12.5m },
				new Order { Number = 2, Customer = "Bob", Amount = 3m },
			};

			public IEnumerable<Order> LargeOrders() => Orders.FindAll(o => o.Amount > 10);

			public int Count => Orders.Count;
		}

		private static DbCommand Command(Func<object> source, string text = "")
		{
			var connection = ObjectDataProviderFactory.Instance.CreateConnection();
			var command = connection.CreateCommand();
			command.CommandText = text;
			((IExDbCommand)command).LocateDataSource = source;
			return command;
		}

		private static List<string> Read(DbCommand command, params string[] fields)
		{
			var rows = new List<string>();
			using (var reader = command.ExecuteReader())
			{
				var ordinals = Array.ConvertAll(fields, reader.GetOrdinal);
				while (reader.Read())
					rows.Add(string.Join("|", Array.ConvertAll(ordinals, o => Convert.ToString(reader.GetValue(o), System.Globalization.CultureInfo.InvariantCulture))));
			}
			return rows;
		}

		[Fact]
		public void EachItemIsARowOfItsProperties()
		{
			var shop = new Shop();

			Assert.Equal(new[] { "1|Alice|12.5", "2|Bob|3" }, Read(Command(() => shop.Orders), "Number", "Customer", "Amount"));
		}

		[Fact]
		public void CommandTextNamesAPropertyOrAMethod()
		{
			var shop = new Shop();

			Assert.Equal(new[] { "Alice", "Bob" }, Read(Command(() => shop, "Orders"), "Customer"));
			Assert.Equal(new[] { "Alice" }, Read(Command(() => shop, "LargeOrders"), "Customer"));
		}

		[Fact]
		public void TypeNameGivesTheItemItselfAndFieldsHaveTheirTypes()
		{
			var shop = new Shop();
			using (var reader = Command(() => shop.Orders).ExecuteReader())
			{
				int item = reader.GetOrdinal("Order");
				int amount = reader.GetOrdinal("Amount");
				Assert.Equal(typeof(Order), reader.GetFieldType(item));
				Assert.Equal(typeof(decimal), reader.GetFieldType(amount));
				Assert.Equal("Amount", reader.GetName(amount));
				Assert.True(reader.Read());
				Assert.Same(shop.Orders[0], reader.GetValue(item));
			}
		}

		[Fact]
		public void UnknownFieldIsRefused()
		{
			var shop = new Shop();
			using (var reader = Command(() => shop.Orders).ExecuteReader())
				Assert.Throws<InvalidFieldNameException>(() => reader.GetOrdinal("Discount"));
		}

		[Fact]
		public void SourceMustBeGivenAndEnumerable()
		{
			Assert.Throws<InvalidOperationException>(() => Command(null).ExecuteReader());
			Assert.Throws<InvalidOperationException>(() => Command(() => null).ExecuteReader());
			// Shop.Count is an int: not something to enumerate.
			Assert.Throws<NotSupportedException>(() => Command(() => new Shop(), "Count").ExecuteReader());
		}

		[Fact]
		public void EmptySourceGivesNoRows()
		{
			using (var reader = Command(() => new List<Order>()).ExecuteReader())
			{
				Assert.False(reader.Read());
				// Without a first item there is no item type to take fields from.
				Assert.Equal(-1, reader.GetOrdinal("Number"));
			}
		}

		[Fact]
		public void ReaderOverItemsHasRows()
		{
			using (var reader = Command(() => new Shop().Orders).ExecuteReader())
				Assert.True(reader.HasRows);
		}

		// A command naming a member reads it again on each run, so a second run sees the data as
		// it is then.
		[Fact]
		public void CommandReadsItsMemberAgainOnEachRun()
		{
			var shop = new Shop();
			var command = Command(() => shop, "LargeOrders");
			Assert.Equal(new[] { "Alice" }, Read(command, "Customer"));
			shop.Orders.Add(new Order { Number = 3, Customer = "Carol", Amount = 40m });
			Assert.Equal(new[] { "Alice", "Carol" }, Read(command, "Customer"));
		}
	}
}
