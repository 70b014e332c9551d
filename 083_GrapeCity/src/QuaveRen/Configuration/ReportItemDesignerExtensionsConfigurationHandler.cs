/*
 * Builds a CustomDesignerConfigurationDictionary that maps report item names to designer types.
 * The built-in designers from ReportingConfiguration.AddReportsCustomDesigners are added first,
 * then each ReportItem child with non-empty Name and Type attributes whose type resolves through
 * ReportingConfiguration.TryGetType is added with its optional BitmapResource. A type that does
 * not resolve is traced and skipped. Any exception stops reading the remaining entries, but the
 * dictionary is still returned with what was added before it.
 */
using System;
using System.Configuration;
using System.Xml;
using GrapeCity.QuaveRen.Diagnostics;

namespace GrapeCity.QuaveRen.Configuration
{
    #region Section Handler
    internal sealed class ReportItemDesignerExtensionsConfigurationHandler : IConfigurationSectionHandler
    {
        /// <summary>
        /// Expected name of the section element, checked only by the assertion in Create.
        /// </summary>
        private const string SectionName = "ReportItemDesigner";
        private const string NodeName = "ReportItem"; // Caution; do not change this value!
        private const string NameKey = "Name";        // Caution; do not change this value!
        private const string TypeKey = "Type";        // Caution; do not change this value!
        /// <summary>
        /// Optional attribute; when absent, an empty string is stored for the designer's bitmap
        /// resource.
        /// </summary>
        private const string BitmapResourceKey = "BitmapResource";

        #region IConfigurationSectionHandler Members
        /// <summary>
        /// Explicit interface implementation, so Create can be called only through an
        /// IConfigurationSectionHandler reference.
        /// </summary>
        object IConfigurationSectionHandler.Create(object parent, object configContext, XmlNode section)
        {
            CustomDesignerConfigurationDictionary dictionary = new CustomDesignerConfigurationDictionary();
            // add default designers; user config can override this
            ReportingConfiguration.AddReportsCustomDesigners(dictionary);

            DiagContext.Designer.Assert(section != null && 0 == string.CompareOrdinal(section.Name, SectionName), "Unexpected configuration section name");

            try
            {
                // Selects only direct children named ReportItem; other child elements are ignored.
                XmlNodeList reportItems = section.SelectNodes(NodeName);
                foreach (XmlNode node in reportItems)
                {
                    if (IsValidAttribute(node.Attributes[NameKey]) && IsValidAttribute(node.Attributes[TypeKey]))
                    {
                        string name = IsValidAttribute(node.Attributes[NameKey]) ? node.Attributes[NameKey].Value : "";
                        string ctype = IsValidAttribute(node.Attributes[TypeKey]) ? node.Attributes[TypeKey].Value : "";
                        string bitmaprsrc = IsValidAttribute(node.Attributes[BitmapResourceKey]) ? node.Attributes[BitmapResourceKey].Value : "";

                        // A null result means the type could not be loaded, and only this entry is
                        // skipped.
                        Type desType = ReportingConfiguration.TryGetType(ctype);
                        if (desType == null)
                        {
                            DiagContext.Designer.TraceError("Custom Designer '{0}' could not be loaded. Please verify the assembly is available and the version is correct.", ctype);
                        }
                        else
                        {
                            dictionary.AddDesigner(name, desType, bitmaprsrc);
                            // A successful registration is traced with both the type and the item
                            // name, which helps confirm which designer took effect.
                            DiagContext.Designer.TraceInformation("Custom report item designer '{0}' configured for ReportItem '{1}'.", ctype, name);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text is logged; designers added before the failure, including
                // the defaults, stay in the returned dictionary.
                DiagContext.Designer.TraceError("Failure while reading ReportItemDesigner configuration section: {0}", ex.ToString());
            }
            return dictionary;
        }
        #endregion IConfigurationSectionHandler Members

        /// <summary>
        /// A present attribute with an empty value is treated the same as a missing one.
        /// </summary>
        private static bool IsValidAttribute(XmlAttribute attribute)
        {
            return attribute != null && !string.IsNullOrEmpty(attribute.Value);
        }
    }
    #endregion Section Handler
}
