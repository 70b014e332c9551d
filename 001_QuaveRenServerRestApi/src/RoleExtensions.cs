/*
 * Finds the relation that backs a role. It returns null for a null role, for a binding that is not
 * a RelationBinding, or when no relation in the model's data source view has the binding's name.
 * The data source view is cast to RelationalDataSourceView, so a non-relational view throws
 * InvalidCastException.
 */
using System.Linq;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.SemanticModeling.Definition;
using Binding = QuaveRen.DataModel.SemanticModeling.Definition.Binding;

namespace QuaveRen.Server.RestApi
{
    internal static class RoleExtensions
    {
        public static Relation GetRelation(this Role role)
        {
            if (role == null)
                return null;
            var binding = role.Binding as RelationBinding;
            if (binding == null)
                return null;
            return ((RelationalDataSourceView)role.SemanticModel.DataSourceView).Relations.FirstOrDefault(x => x.Name == binding.Name);
        }
    }
}
