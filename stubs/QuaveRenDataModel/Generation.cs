// Stand-in for the semantic-model library's generation (QuaveRen.DataModel.SemanticModeling
// .Extensibility.Generation, QuaveRen.DataModel.RelationalProvider.Generation.*): the descriptions of
// what to add to a data source view (tables, columns, procedures, relations), the generator that
// adds them, and the tools a model generator runs over the model it builds.
using System;
using System.Collections.Generic;
using System.Linq;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.SemanticModeling.Data;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;
using Column = QuaveRen.DataModel.RelationalProvider.Definition.Column;

namespace QuaveRen.DataModel.SemanticModeling.Extensibility.Generation
{
    public enum GetDataBehavior { None, SchemaOnly }

    /// <summary>Something to add to a data source view.</summary>
    public interface IDataSourceViewUnitDescription
    {
        string DataSourceName { get; }
        void Apply(RelationalDataSourceView view);
    }

    /// <summary>Works over a view after its units are added (finds relations, gathers statistics).</summary>
    public interface IDataSourceViewGeneratorTool
    {
        void Run(RelationalDataSourceView view);
    }

    public interface IDataSourceViewGenerator
    {
        IList<IDataSourceViewGeneratorTool> Tools { get; }
        /// <summary>The view with the units added and the tools run over it.</summary>
        DataSourceView GenerateUnits(DataSourceView view, IEnumerable<IDataSourceViewUnitDescription> units);
    }

    public interface ISemanticModelGeneratorTool
    {
        void Run(SemanticModel model);
    }

    public interface ISemanticModelGenerator
    {
        IList<ISemanticModelGeneratorTool> Tools { get; }
    }

    /// <summary>Names the bindings of a view's items.</summary>
    public interface IBindingFactory
    {
        Binding CreateTableBinding(string name, string schema);
        Binding CreateBinding(Table table);
    }

    public interface IDbConnectionFactory
    {
        IDbConnection Create(string connectionString, int? commandTimeout);
    }

    /// <summary>Which items a generator tool may work on.</summary>
    public abstract class Restriction<T>
    {
        public abstract bool Matches(T target);
    }

    /// <summary>Adds the units to the view, then runs its tools over it.</summary>
    public class DataSourceViewGenerator : IDataSourceViewGenerator
    {
        public IList<IDataSourceViewGeneratorTool> Tools { get; } = new List<IDataSourceViewGeneratorTool>();

        public DataSourceView GenerateUnits(DataSourceView view, IEnumerable<IDataSourceViewUnitDescription> units)
        {
            var relational = (RelationalDataSourceView)view;
            foreach (var unit in units)
                unit.Apply(relational);
            foreach (var tool in Tools)
                tool.Run(relational);
            return relational;
        }
    }
}

namespace QuaveRen.DataModel.RelationalProvider.Generation.SemanticModelTools
{
    /// <summary>A model generator tool that works on the entities its restrictions let through.</summary>
    public abstract class EntityTool : ISemanticModelGeneratorTool
    {
        public List<Restriction<Entity>> Entities { get; } = new List<Restriction<Entity>>();
        protected bool Allows(Entity entity) => Entities.All(r => r.Matches(entity));
        public abstract void Run(SemanticModel model);
    }

    public abstract class RoleTool : ISemanticModelGeneratorTool
    {
        public List<Restriction<Role>> Roles { get; } = new List<Restriction<Role>>();
        protected bool Allows(Role role) => Roles.All(r => r.Matches(role));
        public abstract void Run(SemanticModel model);
    }

    public abstract class AttributeTool : ISemanticModelGeneratorTool
    {
        public List<Restriction<QuaveRen.DataModel.SemanticModeling.Definition.Attribute>> Attributes { get; } = new List<Restriction<QuaveRen.DataModel.SemanticModeling.Definition.Attribute>>();
        protected bool Allows(QuaveRen.DataModel.SemanticModeling.Definition.Attribute attribute) => Attributes.All(r => r.Matches(attribute));
        public abstract void Run(SemanticModel model);
    }
}

namespace QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools
{
    public abstract class UnitDescription : IDataSourceViewUnitDescription
    {
        protected UnitDescription(string dataSourceName)
        {
            DataSourceName = dataSourceName;
        }

        public string DataSourceName { get; }
        public abstract void Apply(RelationalDataSourceView view);
    }

    /// <summary>A column of the database table to add to the view's table.</summary>
    public class ColumnDescription : UnitDescription
    {
        public ColumnDescription(string dataSourceName, Table table, string columnName, string description) : base(dataSourceName)
        {
            Table = table;
            ColumnName = columnName;
            Description = description;
        }

        public Table Table { get; }
        public string ColumnName { get; }
        public string Description { get; }

        public override void Apply(RelationalDataSourceView view) =>
            view.Tables.Find(Table.DbTableName, Table.DbSchemaName)?.Columns.Add(new Column { Name = ColumnName, DbColumnName = ColumnName });
    }

    /// <summary>A calculated column (an SQL expression) to add to the view's table.</summary>
    public class LogicalColumnDescription : UnitDescription
    {
        public LogicalColumnDescription(string dataSourceName, Table table, string columnName, string expression, string description) : base(dataSourceName)
        {
            Table = table;
            ColumnName = columnName;
            Expression = expression;
            Description = description;
        }

        public Table Table { get; }
        public string ColumnName { get; }
        public string Expression { get; }
        public string Description { get; }

        public override void Apply(RelationalDataSourceView view) =>
            view.Tables.Find(Table.DbTableName, Table.DbSchemaName)?.Columns.Add(new Column { Name = ColumnName, Expression = Expression });
    }

    public class ProcedureParameterDescription
    {
        public ProcedureParameterDescription(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }
    }

    /// <summary>A stored procedure (called with the values given) to add to the view as a table.</summary>
    public class ProcedureDescription : UnitDescription
    {
        public ProcedureDescription(string dataSourceName, string name, string schema, IEnumerable<ProcedureParameterDescription> parameters) : base(dataSourceName)
        {
            Name = name;
            Schema = schema;
            Parameters = parameters.ToArray();
        }

        public string Name { get; }
        public string Schema { get; }
        public ProcedureParameterDescription[] Parameters { get; }

        public override void Apply(RelationalDataSourceView view)
        {
            if (view.Tables.Find(Name, Schema) == null)
                view.Tables.Add(new StoredProcedureTable { DbTableName = Name, DbSchemaName = Schema, Type = TableType.StoredProcedure });
        }

        /// <summary>Calls the procedure on the view's first data source; disposing the reader closes its connection.</summary>
        public IDataReader GetData(DataSourceView view, GetDataBehavior behavior, int? commandTimeout)
        {
            var connection = view.DataSources[0].CreateConnection();
            connection.Open();
            var command = connection.CreateCommand();
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = string.IsNullOrEmpty(Schema) ? Name : Schema + "." + Name;
            command.CommandTimeout = commandTimeout;
            foreach (var parameter in Parameters)
            {
                var dataParameter = command.CreateParameter();
                dataParameter.Name = parameter.Name;
                dataParameter.Value = parameter.Value;
                command.Parameters.Add(dataParameter);
            }
            return new OwningReader(command.ExecuteReader(), command, connection);
        }

        sealed class OwningReader : IDataReader
        {
            readonly IDataReader _reader;
            readonly IDisposable[] _owned;

            public OwningReader(IDataReader reader, params IDisposable[] owned)
            {
                _reader = reader;
                _owned = owned;
            }

            public bool Read() => _reader.Read();
            public bool NextResult() => _reader.NextResult();
            public object this[int ordinal] => _reader[ordinal];
            public int FieldCount => _reader.FieldCount;
            public IEnumerable<object> GetSchema() => _reader.GetSchema();

            public void Dispose()
            {
                _reader.Dispose();
                foreach (var owned in _owned)
                    owned.Dispose();
            }
        }
    }
}
