/*
 * Turns a relation into one flat record holding the source and target table names, schemas, tables
 * and columns, so that logical relations and database foreign keys can be returned in the same
 * shape. CreateFromRelation fills the record from a Relation object and sets IsLogicalRelation
 * from the object's runtime type. RelationsDataSource fills the same record directly for foreign
 * keys that it reads from the schema.
 */
using System.Collections.Generic;
using System.Linq;
using QuaveRen.DataModel.RelationalProvider.Definition;

namespace QuaveRen.Server.RestApi.Data
{
    /// <summary>
    /// Represents a common model for database and logical relations
    /// </summary>
    public sealed class RelationInfo
    {
        #region Props

        public string Name { get; set; }
        public string SourceTableName { get; set; }
        public string SourceTableSchema { get; set; }
        public Table SourceTable { get; set; }
        public string TargetTableName { get; set; }
        public string TargetTableSchema { get; set; }
        public Table TargetTable { get; set; }
        public string Description { get; set; }
        public bool IsLogicalRelation { get; set; }
        public IEnumerable<Column> SourceColumns { get; set; }
        public IEnumerable<string> SourceColumnNames { get; set; }
        public IEnumerable<Column> TargetColumns { get; set; }
        public IEnumerable<string> TargetColumnNames { get; set; }

        #endregion

        /// <summary>
        /// The column objects are copied into lists once. The name sequences are deferred Select
        /// projections over relation.SourceColumns and DestinationColumns, so they are evaluated
        /// again on every enumeration. The relation's Destination side maps to the Target
        /// properties.
        /// </summary>
        public static RelationInfo CreateFromRelation(Relation relation)
        {
            return new RelationInfo
            {
                Name = relation.Name,
                Description = relation.Description,
                IsLogicalRelation = relation is LogicalRelation,
                SourceTableName = relation.SourceTable.DbTableName,
                SourceTableSchema = relation.SourceTable.DbSchemaName,
                SourceTable = relation.SourceTable,
                TargetTableName = relation.DestinationTable.DbTableName,
                TargetTableSchema = relation.DestinationTable.DbSchemaName,
                TargetTable = relation.DestinationTable,
                SourceColumns = relation.SourceColumns.ToList(),
                SourceColumnNames = relation.SourceColumns.Select(x => x.DbColumnName),
                TargetColumns = relation.DestinationColumns.ToList(),
                TargetColumnNames = relation.DestinationColumns.Select(x => x.DbColumnName)
            };
        }
    }
}
