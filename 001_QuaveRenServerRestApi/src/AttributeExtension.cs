/*
 * Builds a slash-separated path from the role ids of an attribute reference's path, followed by
 * its attribute id. For example, roles r1 and r2 with attribute a give "r1/r2/a", and a null or
 * empty path gives just "a".
 */
using System.Linq;
using QuaveRen.DataModel.SemanticModeling.Definition;

namespace QuaveRen.Server.RestApi
{
    internal static class AttributeExtension
    {
        public static string CreatePath(this AttributeReference attributeReference)
        {
            var path = attributeReference.Path != null
                ? string.Join("/", attributeReference.Path.Select(x => x.RoleId.ToString()).ToArray())
                : null;
            if (!string.IsNullOrEmpty(path))
            {
                path += "/";
            }
            return path + attributeReference.Attribute.Id;
        }
    }
}
