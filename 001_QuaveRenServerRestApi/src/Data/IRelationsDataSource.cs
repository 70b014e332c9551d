/*
 * Declares relation storage: adding a logical relation that joins column lists of two entities in
 * a model and returns a string, listing RelationInfo for one table of a DataSourceView, and adding
 * a table relation from a binding string.
 */
using System.Collections.Generic;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.SemanticModeling.Definition;

namespace QuaveRen.Server.RestApi.Data
{
    internal interface IRelationsDataSource
    {
        string InsertLogicalRelation(
            SemanticModel model,
            Entity sourceEntity, IEnumerable<string> sourceColumns,
            Entity targetEntity, IEnumerable<string> targetColumns,
            string description);

        IEnumerable<RelationInfo> SelectRelations(DataSourceView dsv, Table table);

        void InsertRelation(SemanticModel model, Table table, string binding, string description);
    }
}
