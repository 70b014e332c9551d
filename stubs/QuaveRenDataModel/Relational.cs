// Stand-in for the semantic-model library's relational side (QuaveRen.DataModel.RelationalProvider.*,
// QuaveRen.DataModel.SemanticModeling.RelationalModel.*): the tables, columns, constraints and
// relations of a relational data source view and the names of database objects.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;

namespace QuaveRen.DataModel.RelationalProvider.Definition
{
    /// <summary>A table's name with its schema; a binding names it as "schema.table".</summary>
    public class DbTableName : IEquatable<DbTableName>
    {
        public DbTableName(string tableName) : this(null, tableName) { }

        public DbTableName(string schemaName, string tableName)
        {
            SchemaName = schemaName;
            TableName = tableName;
        }

        public string SchemaName { get; }
        public string TableName { get; }

        public static DbTableName ParseFromBinding(string binding)
        {
            var dot = binding.LastIndexOf('.');
            return dot < 0 ? new DbTableName(null, binding) : new DbTableName(binding.Substring(0, dot), binding.Substring(dot + 1));
        }

        public bool Equals(DbTableName other) => other != null && SchemaName == other.SchemaName && TableName == other.TableName;
        public override bool Equals(object obj) => Equals(obj as DbTableName);
        public override int GetHashCode() => (SchemaName ?? "").GetHashCode() ^ (TableName ?? "").GetHashCode();
        public override string ToString() => string.IsNullOrEmpty(SchemaName) ? TableName : SchemaName + "." + TableName;
    }

    public class Column
    {
        /// <summary>The column's name in the view (its database name, or a logical column's own name).</summary>
        public string Name { get; set; }
        public string DbColumnName { get; set; }
        public string FriendlyName { get; set; }
        /// <summary>The SQL of a logical (calculated) column.</summary>
        public string Expression { get; set; }
        public Type DataType { get; set; }
        /// <summary>The column's data type (the same as DataType).</summary>
        [JsonIgnore] public Type Type => DataType;
        public ColumnType ColumnType { get; set; }
        public bool IsNullable { get; set; }
        public string Description { get; set; }
        /// <summary>The name the column goes by as a model element.</summary>
        [JsonIgnore] public string ElementName => Name;
        [JsonIgnore] public Table Table { get; internal set; }
    }

    public enum ColumnType { Data, Key, Calculated }

    /// <summary>A column calculated by an SQL expression, which the database doesn't hold.</summary>
    public class LogicalColumn : Column { }

    public class ColumnCollection : Collection<Column>
    {
        readonly Table _owner;

        public ColumnCollection(Table owner)
        {
            _owner = owner;
        }

        public Column Find(string name) => this.FirstOrDefault(c => c.Name == name);

        protected override void InsertItem(int index, Column item)
        {
            item.Table = _owner;
            base.InsertItem(index, item);
        }
    }

    public abstract class Constraint
    {
        public string DbConstraintName { get; set; }
        public List<Column> Columns { get; } = new List<Column>();
    }

    public class UniqueConstraint : Constraint
    {
        public bool IsPrimaryKey { get; set; }
    }

    public class ForeignKeyConstraint : Constraint { }

    /// <summary>A table, view, query or procedure of the view; a binding names it as "schema.table".</summary>
    public class Table
    {
        public Table()
        {
            Columns = new ColumnCollection(this);
        }

        public string DbTableName { get; set; }
        public string DbSchemaName { get; set; }
        public string FriendlyName { get; set; }
        public string Description { get; set; }
        public TableType Type { get; set; }
        /// <summary>The SQL of a query table.</summary>
        public string Query { get; set; }
        public ColumnCollection Columns { get; }
        public List<Constraint> Constraints { get; } = new List<Constraint>();
        public IEnumerable<UniqueConstraint> UniqueConstraints => Constraints.OfType<UniqueConstraint>();
        public IEnumerable<ForeignKeyConstraint> ForeignKeyConstraints => Constraints.OfType<ForeignKeyConstraint>();
        [JsonIgnore] public RelationalDataSourceView DataSourceView { get; internal set; }

        public string Name => new DbTableName(DbSchemaName, DbTableName).ToString();
    }

    /// <summary>A table made by a query, which the database doesn't hold.</summary>
    public class LogicalTable : Table
    {
        /// <summary>The SQL the table is read by (its Query).</summary>
        public string QueryText => Query;
    }

    public class StoredProcedureTable : Table
    {
        public List<FunctionParameter> Parameters { get; } = new List<FunctionParameter>();
    }

    [Flags]
    public enum ParameterModes { None = 0, In = 1, Out = 2, InOut = In | Out, ReturnValue = 4 }

    /// <summary>A parameter of a stored procedure as the database describes it.</summary>
    public class Parameter
    {
        public string Name { get; set; }
        public Type DataType { get; set; }
        /// <summary>The database's name of the parameter's type.</summary>
        public string NativeDataType { get; set; }
        public ParameterModes Mode { get; set; }
        public bool HasDefault { get; set; }
    }

    /// <summary>A parameter of a procedure table of the view.</summary>
    public class FunctionParameter : Parameter
    {
        public string NativeType { get => NativeDataType; set => NativeDataType = value; }
    }

    public class TableCollection : Collection<Table>
    {
        readonly RelationalDataSourceView _owner;

        public TableCollection(RelationalDataSourceView owner)
        {
            _owner = owner;
        }

        /// <summary>The table a binding ("schema.table") names.</summary>
        public Table Find(string binding)
        {
            var name = DbTableName.ParseFromBinding(binding);
            return Find(name.TableName, name.SchemaName);
        }

        public Table Find(string tableName, string schemaName) => this.FirstOrDefault(t => t.DbTableName == tableName && t.DbSchemaName == schemaName);

        protected override void InsertItem(int index, Table item)
        {
            item.DataSourceView = _owner;
            base.InsertItem(index, item);
        }
    }

    /// <summary>A relation between two tables of the view, by their columns.</summary>
    public class Relation
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public Table SourceTable { get; set; }
        public Table DestinationTable { get; set; }
        public List<Column> SourceColumns { get; } = new List<Column>();
        public List<Column> DestinationColumns { get; } = new List<Column>();
    }

    /// <summary>A relation made by hand, which the database's keys don't hold.</summary>
    public class LogicalRelation : Relation
    {
        /// <summary>The unique constraint of the destination table that the relation's columns point at, if any.</summary>
        public UniqueConstraint DestinationConstraint { get; set; }
    }

    public class RelationCollection : List<Relation>
    {
        public Relation Find(string name) => this.FirstOrDefault(r => r.Name == name);

        /// <summary>The relations from or to the table.</summary>
        public IEnumerable<Relation> Find(Table table) => this.Where(r => r.SourceTable == table || r.DestinationTable == table).ToArray();
    }

    /// <summary>A data source view over a relational database: its tables and the relations between them.</summary>
    public class RelationalDataSourceView : DataSourceView
    {
        public RelationalDataSourceView()
        {
            Tables = new TableCollection(this);
        }

        /// <summary>An empty view named as the data set.</summary>
        public RelationalDataSourceView(System.Data.DataSet dataSet)
            : this()
        {
            Name = dataSet.DataSetName;
        }

        public string Name { get; set; }

        public TableCollection Tables { get; }
        public RelationCollection Relations { get; } = new RelationCollection();
    }
}

namespace QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition
{
    public enum TableType { Table, View, Query, StoredProcedure, Physical, Folder }
}
