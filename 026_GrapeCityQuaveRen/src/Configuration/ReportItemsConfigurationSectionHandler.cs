/*
 * Turns the report items section into a ReportItemsConfigurationDictionary built from two parallel
 * arrays, where the name at each index belongs to the type at the same index.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Xml;

namespace GrapeCity.QuaveRen.Configuration
{
    internal sealed class ReportItemsConfigurationSectionHandler : IConfigurationSectionHandler
    {
        object IConfigurationSectionHandler.Create(object parent, object configContext, XmlNode section)
        {
            var names = new List<string>();
            var types = new List<Type>();

            // The relative path selects only direct ReportItem children of the section.
            var nodeList = section.SelectNodes("ReportItem");
            foreach (XmlNode node in nodeList)
            {
                XmlAttribute nameAttribute = node.Attributes["Name"];
                XmlAttribute typeAttribute = node.Attributes["Type"];
                if (IsValidAttribute(nameAttribute) && IsValidAttribute(typeAttribute))
                {
                    // Lookup is case-sensitive and returns null rather than throwing. Unresolved
                    // entries are skipped entirely, and adding the name and type together keeps
                    // both lists the same length.
                    var type = Type.GetType(typeAttribute.Value, false);
                    if (type != null)
                    {
                        names.Add(nameAttribute.Value);
                        types.Add(type);
                    }
                }
            }

            return new ReportItemsConfigurationDictionary(names.ToArray(), types.ToArray());
        }

        private static bool IsValidAttribute(XmlAttribute attribute)
        {
            return (attribute != null) && !string.IsNullOrEmpty(attribute.Value);
        }
    }
}
