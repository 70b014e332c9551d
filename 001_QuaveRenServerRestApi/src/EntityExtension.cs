/*
 * Keeps an entity's "CollapseInRoles" flag as a custom property whose presence means true. Setting
 * true adds the property with value true, or resets an existing one to true. Setting false removes
 * the property.
 */
using QuaveRen.DataModel.SemanticModeling.Definition;

namespace QuaveRen.Server.RestApi
{
    internal static class EntityExtension
    {
        private const string CollapseInRolesPropertyName = "CollapseInRoles";

        public static void SetCollapseInRelations(this Entity entity, bool value)
        {
            var collapseProperty = entity.CustomProperties.Find(CollapseInRolesPropertyName);
            if (!value && collapseProperty != null)
            {
                entity.CustomProperties.Remove(collapseProperty);
            }
            else if (value && collapseProperty == null)
            {
                collapseProperty = new CustomProperty(CollapseInRolesPropertyName, true);
                entity.CustomProperties.Add(collapseProperty);
            }
            else if (collapseProperty != null)
            {
                collapseProperty.Value = true;
            }
        }
    }
}
