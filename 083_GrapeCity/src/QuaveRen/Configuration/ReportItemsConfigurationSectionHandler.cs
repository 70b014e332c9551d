/*
 * Turns a section's ReportItem child elements into a dictionary that pairs each Name attribute
 * with the Type it resolves to. Elements that lack either attribute, or have an empty one, are
 * skipped without any report. Elements whose type name does not resolve are reported through
 * DiagContext.Data.Fail and also left out, so the names and types lists stay index-aligned when
 * handed to the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Xml;

using GrapeCity.QuaveRen.Diagnostics;

namespace GrapeCity.QuaveRen.Configuration
{
    internal sealed class ReportItemsConfigurationSectionHandler : IConfigurationSectionHandler
    {
        #region IConfigurationSectionHandler Members
        object IConfigurationSectionHandler.Create(object parent, object configContext, XmlNode section)
        {
            List<string> names = new List<string>();
            List<Type> types = new List<Type>();
            XmlNodeList extensions = section.SelectNodes("ReportItem");
            foreach (XmlNode extension in extensions)
            {
                XmlAttribute name = extension.Attributes["Name"];
                XmlAttribute type = extension.Attributes["Type"];
                if (IsValidAttribute(name) && IsValidAttribute(type))
                {
                    // With throwOnError set to false, a type that is not found yields null instead
                    // of an exception, which is what the else branch below relies on.
                    Type t = Type.GetType(type.Value, false);
                    if (t != null)
                    {
                        names.Add(name.Value);
                        types.Add(t);
                    }
                    else
                    {
                        DiagContext.Data.Fail("The Custom ReportItem Type '{0}' could not be loaded.", type.Value);
                    }
                }
            }

            return new ReportItemsConfigurationDictionary(names.ToArray(), types.ToArray());
        }
        #endregion

        #region Private Helper Methods.
        private static bool IsValidAttribute(XmlAttribute attribute)
        {
            if (attribute != null)
            {
                return !String.IsNullOrEmpty(attribute.Value);
            }

            return false;
        }
        #endregion
    }
}
