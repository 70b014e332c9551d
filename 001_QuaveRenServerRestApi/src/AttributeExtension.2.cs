/*
 * Builds a slash-separated path from an attribute reference's role ids, ending with the attribute
 * id.
 */
namespace QuaveRen.Server.RestApi
{
  using System.Linq;
  using QuaveRen.DataModel.SemanticModeling;
  using QuaveRen.DataModel.SemanticModeling.Definition;
  using System;

  internal static class AttributeExtension
  {
    public static string CreatePath(this AttributeReference attributeReference)
    {
      var pathPart = attributeReference.Path != null ? string.Join("/", attributeReference.Path.Select(x => x.RoleId.ToString()).ToArray()) : null;
      // When the path is null or empty, only the attribute id is returned, with no leading slash.
      if (!string.IsNullOrEmpty(pathPart))
      {
        pathPart += "/";
      }
      return pathPart + attributeReference.Attribute.Id;
    }
  }
}
