/*
 * Looks up the relation a role is bound to by name in its model's relational data source view.
 */
using System.Linq;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.SemanticModeling.Definition;

namespace QuaveRen.Server.RestApi
{
  internal static class RoleExtensions
  {
    public static Relation GetRelation(this Role role)
    {
      if (role == null)
      {
        return null;
      }
      var relationBinding = role.Binding as RelationBinding;
      if (relationBinding == null)
      {
        // Roles with any other binding kind yield null, as does a binding name with no matching
        // relation.
        return null;
      }
      var relationalDataSourceView = (RelationalDataSourceView)role.SemanticModel.DataSourceView;
      return relationalDataSourceView.Relations.FirstOrDefault(x => x.Name == relationBinding.Name);
    }
  }
}
