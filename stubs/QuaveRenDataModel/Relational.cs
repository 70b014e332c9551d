// Stand-in for the semantic-model library's relational side (QuaveRen.DataModel.RelationalProvider.*,
// QuaveRen.DataModel.SemanticModeling.RelationalModel.*): the tables, columns and relations of a
// relational data source view and the names of database objects.
using System;
using System.Collections.Generic;
using System.Linq;
using QuaveRen.DataModel.SemanticModeling.Definition;

namespace QuaveRen.DataModel.RelationalProvider.Definition
{
    /// <summary>A table's name with its schema; a binding names it as "schema.table".</summary>
    public class DbTableName
    {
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

        public override string ToString() => string.IsNullOrEmpty(SchemaName) ? TableName : SchemaName + "." + TableName;
    }

    /// <summary>A relation between two tables of the view, by their columns.</summary>
    public class Relation
    {
        public string Name { get; set; }
    }
}

namespace QuaveRen.DataModel.SemanticModeling.Definition
{
    using QuaveRen.DataModel.RelationalProvider.Definition;

    /// <summary>A data source view over a relational database: its tables and the relations between them.</summary>
    public class RelationalDataSourceView : DataSourceView
    {
        public List<Relation> Relations { get; } = new List<Relation>();
    }
}

namespace QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition
{

    public enum TableType { Table, View, Query, StoredProcedure, Physical, Folder }
}
