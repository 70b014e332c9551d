/*
 * Links semantic-model entities to relational tables by comparing the schema and table name parsed
 * from an entity's binding with a table's database names. FindRelation returns the first relation
 * whose source and destination tables belong to the given entities and whose column names match,
 * or null when none does. FindEntityByTable does the reverse lookup, from a table to the first
 * matching entity.
 */
using System.Collections.Generic;
using System.Linq;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.SemanticModeling.Definition;

namespace QuaveRen.Server.RestApi.ModelEditor
{
    static internal class RelationEditorExtensions
    {
	    public static Relation FindRelation(this RelationalDataSourceView dataSourceView, Entity sourceEntity, string[] sourceColumns, Entity targetEntity, string[] targetColumns)
	    {
		    return dataSourceView.Relations.FirstOrDefault(x => IsEntityTable(sourceEntity, x.SourceTable) && IsEntityTable(targetEntity, x.DestinationTable) && IsRelationColumns(x, sourceColumns, targetColumns));
	    }

		private static bool IsEntityTable(Entity entity, Table table)
		{
			var dbTableName = DbTableName.ParseFromBinding(entity.Binding.Name);
			return table.DbTableName == dbTableName.TableName && table.DbSchemaName == dbTableName.SchemaName;
		}

	    public static Entity FindEntityByTable(this SemanticModel model, Table table)
	    {
		    return model.Entities.FirstOrDefault(x => IsEntityTable(x, table));
	    }

		private static bool IsRelationColumns(Relation relation, IEnumerable<string> sourceColumns, IEnumerable<string> targetColumns)
		{
			// Column order matters, because SequenceEqual compares position by position: source
			// columns A,B do not match a relation that lists B,A.
			return sourceColumns.SequenceEqual(relation.SourceColumns.Select(c => c.DbColumnName)) &&
			       targetColumns.SequenceEqual(relation.DestinationColumns.Select(c => c.DbColumnName));
		}
    }
}
