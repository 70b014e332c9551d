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
        int? CommandTimeout { get; set; }
        /// <summary>The view with the units added and the tools run over it.</summary>
        DataSourceView GenerateUnits(DataSourceView view, IEnumerable<IDataSourceViewUnitDescription> units);
    }

    public interface ISemanticModelGeneratorTool
    {
        void Run(SemanticModel model);
    }

    /// <summary>Something to add to a model.</summary>
    public interface ISemanticModelUnitDescription
    {
        void Apply(SemanticModel model);
    }

    public interface ISemanticModelGenerator
    {
        IList<ISemanticModelGeneratorTool> Tools { get; }
        /// <summary>The model with the units added and the tools run over it.</summary>
        SemanticModel GenerateUnits(SemanticModel model, IEnumerable<ISemanticModelUnitDescription> units);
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
        public int? CommandTimeout { get; set; }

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

    /// <summary>Runs a command on a view's first data source.</summary>
    public static class ViewData
    {
        /// <summary>The reader of the command; disposing it closes its command and connection.</summary>
        public static IDataReader Execute(DataSourceView view, string commandText, CommandType commandType, IEnumerable<ProcedureParameterDescription> parameters, int? commandTimeout)
        {
            var connection = view.DataSources[0].CreateConnection();
            connection.Open();
            var command = connection.CreateCommand();
            command.CommandType = commandType;
            command.CommandText = commandText;
            command.CommandTimeout = commandTimeout;
            foreach (var parameter in parameters ?? Enumerable.Empty<ProcedureParameterDescription>())
            {
                var dataParameter = command.CreateParameter();
                dataParameter.Name = parameter.Name;
                dataParameter.Value = parameter.Value;
                command.Parameters.Add(dataParameter);
            }
            return new OwningReader(command.ExecuteReader(), command, connection);
        }

        /// <summary>The name quoted as the view's database writes names.</summary>
        public static string Quote(DataSourceView view, string name) =>
            string.Format(DataProviderRegistry.GetFactory(view.DataSources[0].Provider)?.CreateSyntaxProvider().DelimitedIdentifierFormat ?? "{0}", name);

        /// <summary>The SQL that reads a table ("schema"."name"), or only its columns.</summary>
        public static string SelectFrom(DataSourceView view, string name, string schema, GetDataBehavior behavior) =>
            "SELECT * FROM " + (string.IsNullOrEmpty(schema) ? "" : Quote(view, schema) + ".") + Quote(view, name) + (behavior == GetDataBehavior.SchemaOnly ? " WHERE 1 = 0" : "");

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
            public int GetOrdinal(string name) => _reader.GetOrdinal(name);
            public Type GetFieldType(int ordinal) => _reader.GetFieldType(ordinal);
            public object GetValue(int ordinal) => _reader.GetValue(ordinal);
            public IDataReader GetData(int ordinal) => _reader.GetData(ordinal);

            public void Dispose()
            {
                _reader.Dispose();
                foreach (var owned in _owned)
                    owned.Dispose();
            }
        }
    }

    /// <summary>A table or view of the database to add to the view.</summary>
    public class TableDescription : UnitDescription
    {
        public TableDescription(string dataSourceName, string tableName, string schemaName = null, string description = null) : base(dataSourceName)
        {
            TableName = tableName;
            SchemaName = schemaName;
            Description = description;
        }

        public string TableName { get; }
        public string SchemaName { get; }
        public string Description { get; }

        public override void Apply(RelationalDataSourceView view)
        {
            if (view.Tables.Find(TableName, SchemaName) != null)
                return;
            var table = new Table { DbTableName = TableName, DbSchemaName = SchemaName, Description = Description, Type = TableType.Table };
            using (var reader = GetData(view, GetDataBehavior.SchemaOnly, null))
                foreach (var column in reader.GetSchema().OfType<QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition.Column>())
                    table.Columns.Add(new Column { Name = column.Name, DbColumnName = column.Name, DataType = column.DataType });
            view.Tables.Add(table);
        }

        public IDataReader GetData(DataSourceView view, GetDataBehavior behavior, int? commandTimeout) =>
            ViewData.Execute(view, ViewData.SelectFrom(view, TableName, SchemaName, behavior), CommandType.Text, null, commandTimeout);
    }

    /// <summary>A view of the database to add to the view.</summary>
    public class ViewDescription : TableDescription
    {
        public ViewDescription(string dataSourceName, string tableName, string schemaName = null, string description = null) : base(dataSourceName, tableName, schemaName, description) { }

        public override void Apply(RelationalDataSourceView view)
        {
            base.Apply(view);
            view.Tables.Find(TableName, SchemaName).Type = TableType.View;
        }
    }

    /// <summary>A column of a procedure's result (called with the values given) to add to the view's procedure table.</summary>
    public class ProcedureColumnDescription : UnitDescription
    {
        public ProcedureColumnDescription(string dataSourceName, StoredProcedureTable procedure, string columnName, IEnumerable<ProcedureParameterDescription> parameters) : base(dataSourceName)
        {
            Procedure = procedure;
            ColumnName = columnName;
            Parameters = parameters?.ToArray() ?? new ProcedureParameterDescription[0];
        }

        public StoredProcedureTable Procedure { get; }
        public string ColumnName { get; }
        public ProcedureParameterDescription[] Parameters { get; }

        public override void Apply(RelationalDataSourceView view)
        {
            var procedure = view.Tables.Find(Procedure.DbTableName, Procedure.DbSchemaName);
            if (procedure == null || procedure.Columns.Find(ColumnName) != null)
                return;
            using (var reader = new ProcedureDescription(DataSourceName, Procedure.DbTableName, Procedure.DbSchemaName, Parameters).GetData(view, GetDataBehavior.SchemaOnly, null))
            {
                var column = reader.GetSchema().OfType<QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition.Column>().FirstOrDefault(c => c.Name == ColumnName);
                if (column != null)
                    procedure.Columns.Add(new Column { Name = column.Name, DbColumnName = column.Name, DataType = column.DataType });
            }
        }
    }

    /// <summary>A relation by the database's key columns to add to the view.</summary>
    public class RelationDescription : UnitDescription
    {
        public RelationDescription(string dataSourceName, IEnumerable<Column> sourceColumns, IEnumerable<Column> targetColumns, string name, string description) : base(dataSourceName)
        {
            SourceColumns = sourceColumns.ToList();
            TargetColumns = targetColumns.ToList();
            Name = name;
            Description = description;
        }

        public List<Column> SourceColumns { get; }
        public List<Column> TargetColumns { get; }
        public string Name { get; }
        public string Description { get; }

        protected virtual Relation CreateRelation() => new Relation();

        public override void Apply(RelationalDataSourceView view)
        {
            var relation = CreateRelation();
            relation.Name = Name;
            relation.Description = Description;
            relation.SourceTable = SourceColumns[0].Table;
            relation.DestinationTable = TargetColumns[0].Table;
            relation.SourceColumns.AddRange(SourceColumns);
            relation.DestinationColumns.AddRange(TargetColumns);
            view.Relations.Add(relation);
        }
    }

    /// <summary>A query (SQL) to add to the view as a table.</summary>
    public class LogicalTableDescription : UnitDescription
    {
        public LogicalTableDescription(string dataSourceName, string name, string schemaName, string query, string description) : base(dataSourceName)
        {
            Name = name;
            SchemaName = schemaName;
            Query = query;
            Description = description;
        }

        public string Name { get; }
        public string SchemaName { get; }
        public string Query { get; }
        public string Description { get; }

        public override void Apply(RelationalDataSourceView view)
        {
            var table = new LogicalTable { DbTableName = Name, DbSchemaName = string.IsNullOrEmpty(SchemaName) ? null : SchemaName, Description = Description, Query = Query, Type = TableType.Query };
            using (var reader = GetData(view, GetDataBehavior.SchemaOnly, null))
                foreach (var column in reader.GetSchema().OfType<QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition.Column>())
                    table.Columns.Add(new Column { Name = column.Name, DbColumnName = column.Name, DataType = column.DataType });
            view.Tables.Add(table);
        }

        public IDataReader GetData(DataSourceView view, GetDataBehavior behavior, int? commandTimeout) =>
            ViewData.Execute(view, behavior == GetDataBehavior.SchemaOnly ? "SELECT * FROM (" + Query + ") q WHERE 1 = 0" : Query, CommandType.Text, null, commandTimeout);
    }

    /// <summary>A relation made by hand (by columns of two tables of the view) to add to the view.</summary>
    public class LogicalRelationDescription : RelationDescription
    {
        public LogicalRelationDescription(string dataSourceName, string nameSpace, IEnumerable<Column> sourceColumns, IEnumerable<Column> targetColumns, string name, string description)
            : base(dataSourceName, sourceColumns, targetColumns, name, description) { }

        protected override Relation CreateRelation() => new LogicalRelation();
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
            view.Tables.Find(Table.DbTableName, Table.DbSchemaName)?.Columns.Add(new LogicalColumn { Name = ColumnName, Expression = Expression, ColumnType = ColumnType.Calculated });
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
        public string TableName => Name;
        public string SchemaName => Schema;
        public ProcedureParameterDescription[] Parameters { get; }

        public override void Apply(RelationalDataSourceView view)
        {
            if (view.Tables.Find(Name, Schema) == null)
                view.Tables.Add(new StoredProcedureTable { DbTableName = Name, DbSchemaName = Schema, Type = TableType.StoredProcedure });
        }

        /// <summary>Calls the procedure on the view's first data source; disposing the reader closes its connection.</summary>
        public IDataReader GetData(DataSourceView view, GetDataBehavior behavior, int? commandTimeout) =>
            ViewData.Execute(view, string.IsNullOrEmpty(Schema) ? Name : Schema + "." + Name, CommandType.StoredProcedure, Parameters, commandTimeout);
    }
}

namespace QuaveRen.DataModel.SemanticModeling.Extensibility.Generation
{
    /// <summary>A view or model could not be generated (e.g. the database failed).</summary>
    [Serializable]
    public class GenerationException : Exception
    {
        public GenerationException(string message, Exception innerException) : base(message, innerException) { }
    }
}
