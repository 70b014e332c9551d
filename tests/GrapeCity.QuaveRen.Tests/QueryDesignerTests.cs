using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The query designer's model (QueryDesignerImpl, internal): SQL text is parsed into the designer's
	/// tables, joins, columns and filters, and the model is written back as SQL.
	/// </summary>
	public class QueryDesignerTests
	{
		private static readonly Assembly Engine = typeof(DataSchema).Assembly;
		private static readonly object MsSql = Engine.GetType("GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.SqlDialect", true).GetField("MsSql").GetValue(null);

		static QueryDesignerTests()
		{
			// The designer's text tables are not in the sources: a text reads as its name.
			GrapeCity.QuaveRen.Tools.EmbeddedResourceManager.InjectTo(Engine.GetType("GrapeCity.QuaveRen.Design.Resources.VQDResources", true));
		}

		private static DataSchema Schema()
		{
			var customerId = new Column("Id", typeof(int), true);
			var customers = new Table(new DbName("Customers", "dbo"), TableType.Table, new[] { customerId, new Column("Name", typeof(string), false) });
			var orderCustomer = new Column("CustomerId", typeof(int), false);
			var orders = new Table(new DbName("Orders", "dbo"), TableType.Table, new[] { new Column("Id", typeof(int), true), orderCustomer, new Column("Total", typeof(decimal), false) });
			return new DataSchema(new[] { customers, orders }, new[] { new ForeignKey(orders, customers, new[] { orderCustomer }, new[] { customerId }) });
		}

		private static object Parse(string sql) =>
			Engine.GetType("GrapeCity.QuaveRen.Design.QueryDesignerImpl.Query", true).GetMethod("Parse", BindingFlags.Public | BindingFlags.Static).Invoke(null, new[] { sql, MsSql });

		private static object Designer(object query)
		{
			var parameters = Array.CreateInstance(Engine.GetType("GrapeCity.QuaveRen.Design.QueryDesignerImpl.QueryParameterInfo", true), 0);
			return Activator.CreateInstance(Engine.GetType("GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels.QueryViewModel", true), query, Schema(), parameters, MsSql);
		}

		private static object Get(object o, string name) => o.GetType().GetProperty(name).GetValue(o);

		private static void Set(object o, string name, object value) => o.GetType().GetProperty(name).SetValue(o, value);

		private static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name).Invoke(o, args);

		private static object[] Items(object o) => ((IEnumerable)o).Cast<object>().ToArray();

		private static object Cell(object designer, string expression) =>
			Items(Get(Items(Get(Get(designer, "Filters"), "Rows"))[0], "Cells")).First(c => (string)Get(Get(c, "Column"), "Expression") == expression);

		[Fact]
		public void TwoTablesJoinedThroughTheSchemaWithAFilterMakeTheSelect()
		{
			var designer = Designer(Parse(null));
			var relations = Get(designer, "Relations");
			Call(relations, "Add", "dbo", "Orders", "Inner");
			Call(relations, "Add", "dbo", "Customers", "Inner");
			Call(Get(designer, "Columns"), "Add", "dbo", "Orders", "Total");
			Set(Cell(designer, "Total"), "Filter", "> 100");

			// The join condition comes from the schema's foreign key; the new table's columns are listed.
			Assert.Equal("select dbo.Orders.*, dbo.Customers.Id as [Customers Id], dbo.Customers.Name, dbo.Orders.Total as [Orders Total]\r\n"
				+ "from dbo.Orders inner join dbo.Customers on dbo.Orders.CustomerId = dbo.Customers.Id\r\n"
				+ "where dbo.Orders.Total > 100", Get(designer, "Sql"));
		}

		[Fact]
		public void SqlWithAJoinAndAFilterIsReadBackIntoTheDesigner()
		{
			var designer = Designer(Parse("SELECT o.Id, c.Name AS Customer, o.Total FROM dbo.Orders o INNER JOIN dbo.Customers c ON o.CustomerId = c.Id WHERE o.Total > 100"));

			Assert.True((bool)Get(designer, "IsValid"));
			var relations = Items(Get(designer, "Relations")).Where(r => (bool)Get(r, "IsEnabled")).ToArray();
			Assert.Equal(new[] { "o", "c" }, relations.Select(r => (string)Get(r, "TableId")));
			Assert.Equal("Inner", Get(relations[1], "JoinType"));
			var columns = Items(Get(designer, "Columns")).Where(c => (bool)Get(c, "IsEnabled")).ToArray();
			Assert.Equal(new[] { "o.Id", "c.Name", "o.Total" }, columns.Select(c => Get(c, "Table") + "." + Get(c, "Expression")));
			Assert.Equal("Customer", Get(columns[1], "Alias"));
			Assert.Equal("> 100", Get(Cell(designer, "Total"), "Filter"));
			Assert.Equal("select o.Id, c.Name as Customer, o.Total\r\nfrom dbo.Orders o inner join dbo.Customers c on o.CustomerId = c.Id\r\nwhere o.Total > 100",
				Get(designer, "Sql"));
		}

		[Fact]
		public void SqlThatDoesNotParseIsKeptAsUnsupported()
		{
			var designer = Designer(Parse("SELECT FROM Orders WHERE"));
			Assert.True((bool)Get(designer, "IsSqlUnsupported"));
			Assert.Equal("SELECT FROM Orders WHERE", Get(designer, "Sql"));

			// A filter typed into a cell must parse: the parser's message (line and column) is thrown.
			var valid = Designer(Parse("SELECT Total FROM dbo.Orders"));
			var error = Assert.Throws<TargetInvocationException>(() => Set(Cell(valid, "Total"), "Filter", "> and <"));
			Assert.Equal("ErrAtLineColumn", error.InnerException.Message);
		}

		private sealed class SchemaHost : GrapeCity.QuaveRen.Design.QueryDesignerImpl.IQueryDesignerHost
		{
			public DataSchema Schema { get; } = QueryDesignerTests.Schema();
			public GrapeCity.QuaveRen.Extensibility.Data.DataTable ExecuteQuery(string query, GrapeCity.QuaveRen.Extensibility.Data.IDataParameter[] parameters, int previewLimit) => null;
			public string ValidateQuery(string query, GrapeCity.QuaveRen.Extensibility.Data.IDataParameter[] parameters) => null;
		}

		/// <summary>
		/// The query designer dialog's service: the dialog's query is read into the designer; a change saved from
		/// the designer is written back into the dialog's query and the dialog is asked to close with OK; cancel
		/// goes back to the query as it was.
		/// </summary>
		[Fact]
		public void DialogServiceSavesTheDesignersQuery()
		{
			var info = Activator.CreateInstance(Engine.GetType("GrapeCity.QuaveRen.Design.QueryDesignerImpl.QueryInfo", true));
			Set(info, "Query", "SELECT o.Id FROM dbo.Orders o");
			var service = Activator.CreateInstance(Engine.GetType("GrapeCity.QuaveRen.Design.QueryDesignerImpl.QueryDesignerService", true), new SchemaHost(), info);
			var closed = (System.Windows.Forms.DialogResult?)null;
			service.GetType().GetEvent("CloseDialogRequested").AddEventHandler(service, new Action<System.Windows.Forms.DialogResult>(r => closed = r));

			var designer = Call(service, "GetViewModel");
			Assert.Equal("select o.Id\r\nfrom dbo.Orders o", Get(designer, "Sql"));
			Set(Cell(designer, "Id"), "Filter", "> 10");
			Assert.Equal((int)System.Windows.Forms.DialogResult.OK, Call(service, "SaveQuery"));

			Assert.Equal(System.Windows.Forms.DialogResult.OK, closed);
			Assert.Equal("select o.Id\r\nfrom dbo.Orders o\r\nwhere o.Id > 10", Get(info, "Query"));
			Set(info, "Query", "SELECT o.Total FROM dbo.Orders o");
			Assert.Equal("select o.Total\r\nfrom dbo.Orders o", Get(Call(service, "Cancel"), "Sql"));
		}

		[Fact]
		public void SpacesInsideAStringLiteralOfTheFilterAreKept()
		{
			var designer = Designer(Parse("SELECT c.Id FROM dbo.Customers c WHERE c.Name = 'a  b'"));
			Assert.Equal("select c.Id\r\nfrom dbo.Customers c\r\nwhere c.Name = 'a  b'", Get(designer, "Sql"));
		}

		[Fact]
		public void MovingASortedColumnPastTheLastPlaceKeepsItsSort()
		{
			var designer = Designer(Parse("SELECT o.Id, o.Total FROM dbo.Orders o ORDER BY o.Total"));
			var total = Items(Get(designer, "Columns")).First(c => (string)Get(c, "Expression") == "Total");
			Assert.Throws<TargetInvocationException>(() => Set(total, "SortOrder", Get(total, "MaxSortOrder")));
			Assert.Equal(1, Get(total, "SortOrder"));
		}

		[Fact]
		public void FilterOfTwoCriteriaFollowsANewColumnExpression()
		{
			var designer = Designer(Parse("SELECT o.Total FROM dbo.Orders o"));
			var cell = Cell(designer, "Total");
			Set(cell, "Filter", "> 1 and < 5");
			Set(Get(cell, "Column"), "Expression", "Id");
			Assert.EndsWith("where o.Id > 1 and o.Id < 5", (string)Get(designer, "Sql"));
		}
	}
}
