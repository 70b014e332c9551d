/*
 * Sets or replaces one custom attribute on an SVG element, creating the element's attribute list
 * on first use.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Svg;

namespace GrapeCity.QuaveRen.Core.Export.Svg.Internal
{
    internal static class SvgElementExtensions
    {
        internal static void SetCustomAttribute(this SvgElement element, string attributeName, string attributeValue, string @namespace = null)
        {
            // A null element or a blank name or value is a silent no-op, so a null link or empty
            // text leaves the attribute unset.
            if (element == null || string.IsNullOrWhiteSpace(attributeName) || string.IsNullOrWhiteSpace(attributeValue))
                return;

            element.CustomAttributes ??= new List<SvgCustomAttribute>();
            // The loop runs to the end, so if a name appears twice the last match is overwritten;
            // on a match only Value changes, and @namespace is used only for new entries.
            int i = -1;
            for (int index = 0; index < element.CustomAttributes.Count; index++)
            {
                if (element.CustomAttributes[index].AttributeName != attributeName)
                    continue;

                i = index;
            }

            if (i != -1)
                element.CustomAttributes[i].Value = attributeValue;
            else
                element.CustomAttributes.Add(new SvgCustomAttribute(attributeName, attributeValue, @namespace));
        }
    }
}
