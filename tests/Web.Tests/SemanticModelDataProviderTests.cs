using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.QuaveRen.ReportsCore.Data.DataProviders;
using QuaveRen.DataModel.RelationalProvider.Data;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.SemanticModeling;
using QuaveRen.DataModel.SemanticModeling.Definition;
using SemanticModelDataProvider.ModelDataProvider;
using Xunit;
using Attribute = QuaveRen.DataModel.SemanticModeling.Definition.Attribute;
using IDataReader = GrapeCity.QuaveRen.Extensibility.Data.IDataReader;
using IDbConnection = GrapeCity.QuaveRen.Extensibility.Data.IDbConnection;

namespace Web.Tests
{
    /// <summary>
    /// The semantic-model data provider (167) as the report engine drives it: its factory's connection
    /// over a model file (orders and their customers in an SQLite database, joined through the role
    /// Customer), a command with the provider's query text, and the reader's rows.
    /// </summary>
    public sealed class SemanticModelDataProviderTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "SemanticModel-" + Guid.NewGuid().ToString("N"));
        private readonly string modelFile;

        public SemanticModelDataProviderTests()
        {
            Directory.CreateDirectory(folder);
            string database = Path.Combine(folder, "sales.db");
            using (DbConnection db = DbProviderFactories.GetFactory("Mono.Data.Sqlite").CreateConnection())
            {
                db.ConnectionString = "Data Source=" + database;
                db.Open();
                DbCommand command = db.CreateCommand();
                command.CommandText =
                    "CREATE TABLE Customers (Id INTEGER PRIMARY KEY, Name TEXT, Region TEXT);" +
                    "CREATE TABLE Orders (Id INTEGER PRIMARY KEY, CustomerId INTEGER, Amount REAL);" +
                    "INSERT INTO Customers VALUES (1, 'Alpha', 'North'), (2, 'Beta', 'South');" +
                    "INSERT INTO Orders VALUES (10, 1, 100), (11, 1, 50), (12, 2, 70);";
                command.ExecuteNonQuery();
            }

            var view = new RelationalDataSourceView();
            view.DataSources.Add(new RelationalDataSource("Sales", "SQLITE", "Data Source=" + database));
            Table customers = AddTable(view, "Customers", "Id", "Name", "Region");
            Table orders = AddTable(view, "Orders", "Id", "CustomerId", "Amount");
            var relation = new Relation { Name = "FK_Orders_Customers", SourceTable = orders, DestinationTable = customers };
            relation.SourceColumns.Add(orders.Columns.Find("CustomerId"));
            relation.DestinationColumns.Add(customers.Columns.Find("Id"));
            view.Relations.Add(relation);

            var model = new SemanticModel { Name = "Sales", DataSourceView = view };
            Entity customer = AddEntity(model, "Customer", "Customers", "Id", "Name", "Region");
            // Order's attribute Note is bound to a column that the view's table lacks.
            Entity order = AddEntity(model, "Order", "Orders", "Id", "Amount", "Note");
            customer.IdentifyingAttributes.Add(new AttributeReference((Attribute)customer.Fields.Find("Name")));
            var amount = (Attribute)order.Fields.Find("Amount");
            var sum = new FunctionNode("Sum");
            sum.Arguments.Add(new Expression("Amount", new AttributeReferenceNode(amount)));
            order.Fields.Add(new Attribute { Name = "Total", IsAggregate = true, VariationOf = amount, Expression = new Expression { Node = sum } });
            var toCustomer = new Role { Name = "Customer", Binding = new RelationBinding(relation.Name, RelationEnd.From) };
            var toOrders = new Role { Name = "Orders", Binding = new RelationBinding(relation.Name, RelationEnd.To), RelatedRole = toCustomer };
            toCustomer.RelatedRole = toOrders;
            order.Fields.Add(toCustomer);
            customer.Fields.Add(toOrders);

            modelFile = Path.Combine(folder, "Sales.model");
            using (FileStream stream = File.Create(modelFile))
                new SemanticModelDefinition(model).Save(stream);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private static Table AddTable(RelationalDataSourceView view, string name, params string[] columns)
        {
            var table = new Table { DbTableName = name };
            foreach (string column in columns)
                table.Columns.Add(new Column { Name = column, DbColumnName = column });
            view.Tables.Add(table);
            return table;
        }

        private static Entity AddEntity(SemanticModel model, string name, string table, params string[] columns)
        {
            var entity = new Entity { Name = name, Binding = new TableBinding(table) };
            foreach (string column in columns)
                entity.Fields.Add(new Attribute { Name = column, Binding = new ColumnBinding(column) });
            model.Entities.Add(entity);
            return entity;
        }

        private IDbConnection Open()
        {
            IDbConnection connection = new NewSemanticModelDataProviderFactory().CreateConnection();
            connection.ConnectionString = modelFile;
            connection.Open();
            return connection;
        }

        private static List<object[]> Rows(IDbConnection connection, string query, params KeyValuePair<string, object>[] parameters)
        {
            var command = connection.CreateCommand();
            command.CommandText = query;
            foreach (var value in parameters)
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = value.Key;
                parameter.Value = value.Value;
                command.Parameters.Add(parameter);
            }
            var rows = new List<object[]>();
            using (IDataReader reader = command.ExecuteReader())
                while (reader.Read())
                    rows.Add(Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue).ToArray());
            return rows;
        }

        [Fact]
        public void QueryOverTwoEntitiesJoinedThroughARoleGivesTheFilteredRowsAndTheAggregates()
        {
            using (IDbConnection connection = Open())
            {
                List<object[]> rows = Rows(connection,
                    "Query\r\nOrder\r\nSelect\r\nId\r\nAmount\r\n[Customer].[Name]\r\nWHERE\r\n[Customer.Region] = @region",
                    new KeyValuePair<string, object>("region", "North"));
                Assert.Equal(new[] { "10 100 Alpha", "11 50 Alpha" }, rows.Select(r => string.Join(" ", r)).OrderBy(r => r));

                // Total sums Amount per customer; the reader hands it over as the engine's aggregate.
                rows = Rows(connection, "Query\r\nOrder\r\nSelect\r\n[Customer].[Name]\r\nTotal");
                Assert.Equal(new[] { "Alpha 150", "Beta 70" },
                    rows.Select(r => r[0] + " " + ((Aggregate)r[1]).GetValue().ToObject()).OrderBy(r => r));
            }
        }

        [Fact]
        public void UnknownModelEntityOrColumnAndMissingParameterAreRefused()
        {
            var factory = new NewSemanticModelDataProviderFactory();
            Assert.Throws<InvalidOperationException>(() => factory.DataSourceConnectionContext = new NoServices());
            var missing = Assert.Throws<ArgumentException>(() => factory.CreateConnection().ConnectionString = Path.Combine(folder, "None.model"));
            Assert.Contains("None.model", missing.Message);

            using (IDbConnection connection = Open())
            {
                Assert.Contains("Invoice", Assert.Throws<ArgumentException>(() => Rows(connection, "Query\r\nInvoice\r\nSelect\r\nId")).Message);
                Assert.Contains("region", Assert.Throws<ArgumentException>(() =>
                    Rows(connection, "Query\r\nOrder\r\nSelect\r\nId\r\nWHERE\r\n[Customer.Region] = @region")).Message);
                var error = Assert.Throws<QuaveRen.DataModel.SemanticModeling.Data.SemanticException>(() => Rows(connection, "Query\r\nOrder\r\nSelect\r\nNote"));
                Assert.Contains("ErrorLabel The attribute 'Note'", error.Message);
            }
        }

        [Fact]
        public void OrdinalOfAFieldAfterADuplicateReadsThatField()
        {
            using (IDbConnection connection = Open())
            {
                var command = connection.CreateCommand();
                command.CommandText = "Query\r\nOrder\r\nSelect\r\nId\r\nId\r\nAmount";
                var amounts = new List<string>();
                using (IDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        amounts.Add(Convert.ToString(reader.GetValue(reader.GetOrdinal("Amount"))));
                Assert.Equal(new[] { "100", "50", "70" }, amounts.OrderBy(a => a));
            }
        }

        private sealed class NoServices : IDataSourceConnectionContext
        {
        }
    }
}
