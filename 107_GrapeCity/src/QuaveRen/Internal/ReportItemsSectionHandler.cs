/*
 * Builds a ReportItemsConfigurationDictionary from the section's ReportItem children, pairing each
 * Name with the Type resolved from its Type attribute. An item is dropped if either attribute is
 * missing or empty, or if the type cannot be resolved. Because of this, the names and types arrays
 * keep the same length and line up by index.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Xml;
using GrapeCity.QuaveRen.Configuration;

namespace GrapeCity.QuaveRen.Internal
{
    /// <summary>
    /// A class to read the &lt;ReportItems&gt; configuration section.
    /// </summary>
    internal sealed class ReportItemsSectionHandler : IConfigurationSectionHandler
    {
        object IConfigurationSectionHandler.Create(object parent, object configContext, XmlNode section)
        {
            var names = new List<string>();
            var types = new List<Type>();

            // "ReportItem" as an XPath matches direct children of the section only.
            foreach (XmlNode itemNode in section.SelectNodes("ReportItem"))
            {
                XmlAttribute nameAttr = itemNode.Attributes["Name"];
                if (!IsValidAttribute(nameAttr))
                    continue;

                XmlAttribute typeAttr = itemNode.Attributes["Type"];
                if (!IsValidAttribute(typeAttr))
                    continue;

                // This overload returns null instead of throwing when the type is not found. A
                // name that is not assembly-qualified is looked up only in the calling assembly
                // and mscorlib.
                Type type = Type.GetType(typeAttr.Value);

                if (type == null)
                    continue;

                // The name is added only after its type resolves, which keeps names[i] paired with
                // types[i]. Duplicate names are not filtered here.
                names.Add(nameAttr.Value);

                types.Add(type);
            }
            return new ReportItemsConfigurationDictionary(names.ToArray(), types.ToArray());
        }

        private static bool IsValidAttribute(XmlAttribute attribute)
        {
            return attribute != null && !string.IsNullOrEmpty(attribute.Value);
        }
    }
}
