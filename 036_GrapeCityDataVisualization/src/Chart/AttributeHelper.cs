using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Whether the object's property or field of the given name carries the attribute.
    /// </summary>
    public static class AttributeHelper
    {
        public static bool HasMemberAttribute(object obj, string memberName, System.Type attributeType)
        {
            if (obj == null)
            {
                return false;
            }
            foreach (var member in obj.GetType().GetMember(memberName))
            {
                if (System.Attribute.IsDefined(member, attributeType))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
