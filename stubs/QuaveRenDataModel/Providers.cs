// Stand-in for the semantic-model library's relational provider (QuaveRen.DataModel.RelationalProvider,
// .Data, QuaveRen.DataModel.SemanticModeling.Extensibility): the relational data source, the provider
// that makes its view generators, model generators and bindings, and the reading of a whole view.
using System;
using System.Collections.Generic;
using System.Linq;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;

namespace QuaveRen.DataModel.SemanticModeling.Extensibility
{
    /// <summary>Makes what works on one kind of data source view.</summary>
    public interface IDataSourceViewProvider : IBindingFactory
    {
        IDataSourceViewGenerator CreateDataSourceViewGenerator(string providerName);
        ISemanticModelGenerator CreateSemanticModelGenerator();
    }
}

namespace QuaveRen.DataModel.RelationalProvider.Data
{
    /// <summary>A relational database reached through a registered provider.</summary>
    public class RelationalDataSource : DataSource
    {
        public RelationalDataSource() { }

        public RelationalDataSource(string name, string provider, string connectionString)
        {
            Name = name;
            Provider = provider;
            ConnectionString = connectionString;
        }

        public RelationalDataSource Clone() => new RelationalDataSource(Name, Provider, ConnectionString);
    }
}

namespace QuaveRen.DataModel.RelationalProvider
{
    public class RelationalDataSourceViewProvider : QuaveRen.DataModel.SemanticModeling.Extensibility.IDataSourceViewProvider
    {
        public IDataSourceViewGenerator CreateDataSourceViewGenerator(string providerName) => new DataSourceViewGenerator();

        public ISemanticModelGenerator CreateSemanticModelGenerator() => new SemanticModelGenerator();

        /// <summary>A table's binding: "schema.name", or the name alone.</summary>
        public Binding CreateTableBinding(string name, string schema) => new TableBinding(new DbTableName(schema, name).ToString());

        public Binding CreateBinding(Table table) => CreateTableBinding(table.DbTableName, table.DbSchemaName);

        /// <summary>A column's binding: its name in the view.</summary>
        public Binding CreateBinding(Column column) => new ColumnBinding(column.Name);
    }

    /// <summary>Reads a whole view from a data source, and a table's data.</summary>
    public static class DataSourceViewManager
    {
        /// <summary>A view of all the data source's tables (and, with the flag, their relations' tools run).</summary>
        public static DataSourceView GenerateDataSourceView(DataSource dataSource, int? commandTimeout, bool findRelations, bool gatherStatistics, IEnumerable<IDataSourceViewUnitDescription> units)
        {
            var view = new RelationalDataSourceView();
            view.DataSources.Add(dataSource);
            try
            {
                if (units == null)
                    using (var connection = dataSource.CreateConnection())
                    {
                        connection.Open();
                        units = connection.GetDataSourceSchema(QuaveRen.DataModel.SemanticModeling.Data.SchemaType.Tables)
                            .OfType<QuaveRen.DataModel.SemanticModeling.Data.TableItem>()
                            .Select(t => new QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools.TableDescription(dataSource.Name, t.Name, t.Schema)).ToArray();
                    }
                return new DataSourceViewGenerator { CommandTimeout = commandTimeout }.GenerateUnits(view, units);
            }
            catch (System.Data.Common.DbException e)
            {
                // The database's own failure travels as the inner exception.
                throw new QuaveRen.DataModel.SemanticModeling.Extensibility.Generation.GenerationException("The data source view could not be generated.", e);
            }
        }

        /// <summary>The rows of a table of the view (or only its columns).</summary>
        public static QuaveRen.DataModel.SemanticModeling.Data.IDataReader GetTableData(DataSourceView view, Table table, IEnumerable<Column> columns, GetDataBehavior behavior, int? commandTimeout) =>
            QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools.ViewData.Execute(view,
                table.Query != null ? table.Query : QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools.ViewData.SelectFrom(view, table.DbTableName, table.DbSchemaName, behavior),
                QuaveRen.DataModel.SemanticModeling.Data.CommandType.Text, null, commandTimeout);
    }

    /// <summary>Runs its tools over a model.</summary>
    public class SemanticModelGenerator : ISemanticModelGenerator
    {
        public IList<ISemanticModelGeneratorTool> Tools { get; } = new List<ISemanticModelGeneratorTool>();

        public SemanticModel GenerateUnits(SemanticModel model, IEnumerable<ISemanticModelUnitDescription> units)
        {
            foreach (var unit in units)
                unit.Apply(model);
            foreach (var tool in Tools)
                tool.Run(model);
            return model;
        }
    }
}
