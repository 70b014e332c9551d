using System.Collections.Generic;
using QuaveRen.DataModel.SemanticModeling;
using QuaveRen.DataModel.SemanticModeling.Definition;

namespace QuaveRen.Server.RestApi
{
  internal static class EntityExtension
  {
    /// <summary>
    /// Represents the custom property name "CollapseInRoles".
    /// </summary>
    private const string CollapseInRolesPropertyName = "CollapseInRoles";

    /// <summary>
    /// Sets isCollapse boolean value of the target entity. 
    /// </summary>
    /// <param name="entity">The user defined entity item.</param>
    /// <param name="value">The value.</param>
    public static void SetCollapseInRelations(this Entity entity, bool value)
    {
      // The property is only ever present with value true; false is stored as its absence.
      var property = entity.CustomProperties.Find(CollapseInRolesPropertyName);
      if (!value && property != null)
      {
        entity.CustomProperties.Remove(property);
        return;
      }
      if (value && property == null)
      {
        property = new CustomProperty(CollapseInRolesPropertyName, true);
        entity.CustomProperties.Add(property);
        return;
      }
      // Reached only when value is true and the property already exists, so this just keeps it
      // true.
      if(property != null)
      {
        property.Value = true;
      }
    }
  }
}
