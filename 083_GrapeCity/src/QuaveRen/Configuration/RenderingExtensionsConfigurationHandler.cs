/*
 * Reads Extension elements from a configuration section into a RenderingExtensionInfoCollection,
 * with one entry per element whose non-empty Type attribute resolves via Type.GetType. Settings
 * children of each element that carry non-empty Name, Value and Type attributes become
 * PropertyElement objects. Types that cannot be resolved, and exceptions, are traced and the
 * element skipped. There is no default table and no merging by name, so duplicate names all end up
 * in the collection.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using GrapeCity.QuaveRen.Diagnostics;

namespace GrapeCity.QuaveRen.Configuration
{
    internal sealed class RenderingExtensionsConfigurationHandler : IConfigurationSectionHandler
    {
        #region ConfigFile XML Elementss and Attribute Names
        private const string ExtensionNodeName = "Extension";
        private const string SettingsNodeName = "Settings";
        private const string NameAttributeName = "Name";
        private const string TypeAttributeName = "Type";
        #endregion ConfigFile XML Elementss and Attribute Names
        public object Create(object parent, object configContext, XmlNode section)
        {
            var collection = new RenderingExtensionInfoCollection();
            foreach (XmlNode extension in section.ChildNodes)
            {
                // Comments, whitespace and other elements are skipped; the comparison is ordinal
                // and case-sensitive.
                if (extension.Name != ExtensionNodeName)
                    continue;
                var nameNode = extension.Attributes[NameAttributeName];
                var typeNode = extension.Attributes[TypeAttributeName];

                // Elements without a non-empty Name and Type are dropped without any trace
                // message.
                if (IsValidAttribute(nameNode) && IsValidAttribute(typeNode))
                {
                    var typeName = typeNode.Value;
                    var name = nameNode.Value;
                    try
                    {
                        if (!string.IsNullOrEmpty(typeName))
                        {
                            // throwOnError is false and ignoreCase is true; a null result is
                            // traced below, while a malformed name may throw into the catch.
                            Type type = Type.GetType(typeName, false, true);
                            if (type != null)
                            {
                                // Only element children have non-null Attributes, so text and
                                // comment nodes drop out. Entries lacking any of the three
                                // attributes, or with an empty one such as Value="", are
                                // discarded. The query is deferred and runs when settings is
                                // enumerated, not here.
                                var settings =
                                    extension.ChildNodes.Cast<XmlNode>().Where(y => y.Name == SettingsNodeName).SelectMany(
                                        y => y.ChildNodes.Cast<XmlNode>().Where(z => z.Attributes != null)).Select(
                                            y =>
                                                new
                                                    {
                                                        Name = y.Attributes[NameAttributeName],
                                                        Value = y.Attributes["Value"],
                                                        Type = y.Attributes[TypeAttributeName]
                                                    }).Where(y => HasValue(y.Name) && HasValue(y.Value) && HasValue(y.Type)).
                                        Select(y => new PropertyElement(y.Name.Value, y.Value.Value, y.Type.Value)); ;

                                // The assembly full name and the type full name are stored
                                // separately rather than as one assembly-qualified string.
                                var info = new RenderingExtensionInfo(type.Assembly.FullName, type.FullName, name, settings);
                                collection.Add(info);
                            }
                            else
                            {
                                DiagContext.Designer.TraceError("Could not load type for extension '{0}'.", name);
                            }
                        }
                        else
                        {
                            DiagContext.Designer.TraceError("Empty extension name.", name);
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception for this element is logged with its type name and the loop
                        // moves on to the next element.
                        DiagContext.Designer.TraceError("Could not load {0} extension type ", typeName);
                    }
                }
            }
            return collection;
        }

        private static bool IsValidAttribute(XmlAttribute attribute)
        {
            return attribute != null && !string.IsNullOrEmpty(attribute.Value);
        }

        /// <summary>
        /// Takes XmlNode so it can check XmlAttribute values; a null node or empty value counts as
        /// missing.
        /// </summary>
        private static bool HasValue(XmlNode node)
        {
            return node != null && !string.IsNullOrEmpty(node.Value);
        }
    }
}
