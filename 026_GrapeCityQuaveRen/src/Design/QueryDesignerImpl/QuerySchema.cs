/*
 * Pairs the full data schema with the schema tables that the query's table references resolve to;
 * unresolved references are dropped, so Tables may be shorter than the query's table list and not
 * index-aligned with it.
 */
using System;
using System.Linq;

using GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    struct QuerySchema
    {
        public readonly DataSchema Schema;
        public readonly Table[] Tables;

        public QuerySchema(DataSchema schema, Query query)
        {
            if (schema == null)
                throw new ArgumentNullException("schema");
            if (query == null)
                throw new ArgumentNullException("query");
            this.Schema = schema;
            Tables = query.Tables().Select(t => schema.FindTableByQName(t.QualifiedName)).Where(t => t != null).ToArray();
        }
    }
}
