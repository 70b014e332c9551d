/*
 * Maps a semantic attribute to its relational column: the entity's binding names the table in the
 * model's view, and the attribute's binding names the column.
 */
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.SemanticModeling.Definition;
using Attribute = QuaveRen.DataModel.SemanticModeling.Definition.Attribute;

namespace QuaveRen.Server.RestApi.Data
{
    internal static class AttributeExtensions
    {
        public static Column GetAttributeColumn(this Attribute attribute)
        {
            // Any missing link yields null, and so does a table that cannot be found.
            if (attribute?.Entity == null || attribute.SemanticModel == null || attribute.Binding == null)
                return null;

            var view = (RelationalDataSourceView)attribute.SemanticModel.DataSourceView;
            var table = view.Tables.Find(attribute.Entity.Binding.Name);
            return table?.Columns.Find(attribute.Binding.Name);
        }
    }
}
