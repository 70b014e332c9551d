/*
 * Declares how relations are read and written: one method adds a logical relation between column
 * sets of two entities and returns a string, and the other two list or add relations for a table.
 */
using QuaveRen.DataModel.SemanticModeling.Definition;
using System.Collections.Generic;

namespace QuaveRen.Server.RestApi.Data
{
	internal interface IRelationsDataSource
	{
		string InsertLogicalRelation(SemanticModel model, Entity sourceEntity, IEnumerable<string> sourceColumns,
			Entity targetEntity, IEnumerable<string> targetColumns, string description);

		/// <summary>
		/// Relations for one table are read from a data source view, while InsertRelation writes
		/// into a semantic model using a binding string.
		/// </summary>
		IEnumerable<RelationInfo> SelectRelations(DataSourceView dsv, QuaveRen.DataModel.RelationalProvider.Definition.Table table);
		void InsertRelation(SemanticModel model, QuaveRen.DataModel.RelationalProvider.Definition.Table table, string binding, string description);
	}
}
