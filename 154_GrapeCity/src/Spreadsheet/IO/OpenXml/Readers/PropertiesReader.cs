/*
 * Reads a document-properties part from the package into a CustomDocumentProperties object. The
 * public Load fills extended properties such as Application, Company and DocSecurity, and creates
 * a DocumentProperties when none is given. The internal Load also has a custom-properties mode, in
 * which only typed property elements are read. Both walk the part's elements with one forward-only
 * XmlReader. They set values on the object passed in and hand elements they do not use to a skip
 * helper.
 */
using GrapeCity.Core;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using System;
using System.Globalization;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
    internal sealed class PropertiesReader : PackagePartReader<CustomDocumentProperties>
    {
        /// <summary>
        /// Always reads in extended mode (customProperties false) and returns the object it filled,
        /// so a supplied instance is updated in place rather than replaced.
        /// </summary>
        public override CustomDocumentProperties Load(PackagePart packagePart, ImportContext context, CustomDocumentProperties defaultInstance = null)
        {
            if (defaultInstance == null)
            {
                defaultInstance = new DocumentProperties();
            }
            this.Load(packagePart, defaultInstance, false);
            return defaultInstance;
        }

        /// <summary>
        /// When customProperties is false, the listed extended elements are copied onto properties,
        /// which is cast to DocumentProperties for them. When it is true, only property elements
        /// carry data, and they are stored through SetPropertyValue under their name attribute.
        /// </summary>
        internal void Load(PackagePart packagePart, CustomDocumentProperties properties, bool customProperties)
        {
            using (XmlReader reader = GetReader(packagePart, true, false))
            {
                // The loop ends at the first node read that is not an element, such as the root's
                // closing tag or a text node between elements.
                while (reader.Read() && (reader.NodeType == XmlNodeType.Element))
                {
                    string localName = reader.LocalName;
                    switch (localName)
                    {
                        // Each handled case ends with continue, so the skip call at the bottom of
                        // the loop does not run for it.
                        case "Application":
                            if (customProperties)
                            {
                                continue;
                            }
                            ((DocumentProperties) properties).Application = OpenXmlHelper.ReadContentText(reader);
                            continue;
                        case "DocSecurity":
                        {
                            int security;
                            // A DocSecurity value that is not an integer, e.g. "abc", sets nothing
                            // and leaves Security as it was.
                            if (customProperties || !int.TryParse(OpenXmlHelper.ReadContentText(reader), out security))
                            {
                                continue;
                            }
                            ((DocumentProperties) properties).Security = security;
                            continue;
                        }
                        case "AppVersion":
                            if (customProperties)
                            {
                                continue;
                            }
                            ((DocumentProperties) properties).ApplicationVersion = OpenXmlHelper.ReadContentText(reader);
                            continue;
                        case "Company":
                            if (customProperties)
                            {
                                continue;
                            }
                            ((DocumentProperties) properties).Company = OpenXmlHelper.ReadContentText(reader);
                            continue;
                        case "Manager":
                            if (customProperties)
                            {
                                continue;
                            }
                            ((DocumentProperties) properties).Manager = OpenXmlHelper.ReadContentText(reader);
                            continue;
                        case "HyperlinkBase":
                            if (customProperties)
                            {
                                continue;
                            }
                            ((DocumentProperties) properties).HyperlinkBase = OpenXmlHelper.ReadContentText(reader);
                            continue;
                        case "property":
                            if (customProperties)
                            {
                                bool isStandardFormat = false;
                                bool isEmpty = reader.IsEmptyElement;
                                // Without a name attribute, the value is stored under the key
                                // "property", the element's own local name.
                                string name = localName;
                                if (reader.MoveToFirstAttribute())
                                {
                                    do
                                    {
                                        switch (reader.LocalName)
                                        {
                                            case "fmtid":
                                                // The fmtid match is an exact, case-sensitive string
                                                // comparison, so the same id written in lower case
                                                // counts as non-standard.
                                                isStandardFormat = reader.Value == "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";
                                                break;
                                            case "name":
                                                name = reader.Value;
                                                break;
                                        }
                                    }
                                    while (reader.MoveToNextAttribute());
                                }
                                // Empty property elements and ones with a non-matching fmtid store
                                // no value.
                                if (!isStandardFormat || isEmpty)
                                {
                                    continue;
                                }
                                // Each child element holds one typed value, and its local name
                                // picks the DocumentPropertyType. The loop stops at the first
                                // non-element node, normally the property's closing tag.
                                while (reader.Read() && (reader.NodeType == XmlNodeType.Element))
                                {
                                    switch (reader.LocalName)
                                    {
                                        case "filetime":
                                        {
                                            DateTime time;
                                            // DateTime.TryParse here uses the current culture,
                                            // unlike the r8 case below. A filetime that fails to
                                            // parse is dropped rather than stored as text.
                                            if (DateTime.TryParse(OpenXmlHelper.ReadContentText(reader), out time))
                                            {
                                                properties.SetPropertyValue(name, GrapeCity.Core.DocumentPropertyType.Date, time);
                                            }
                                            break;
                                        }
                                        case "bool":
                                        {
                                            bool flag;
                                            // bool.TryParse accepts "true" or "false" in any
                                            // letter case; other text, including "1", sets
                                            // nothing.
                                            if (bool.TryParse(OpenXmlHelper.ReadContentText(reader), out flag))
                                            {
                                                properties.SetPropertyValue(name, GrapeCity.Core.DocumentPropertyType.Boolean, flag);
                                            }
                                            break;
                                        }
                                        case "i4":
                                        {
                                            int number;
                                            // i4 text outside the Int32 range, or not an integer,
                                            // fails TryParse and is dropped.
                                            if (int.TryParse(OpenXmlHelper.ReadContentText(reader), out number))
                                            {
                                                properties.SetPropertyValue(name, GrapeCity.Core.DocumentPropertyType.Number, number);
                                            }
                                            break;
                                        }
                                        case "r8":
                                        {
                                            double value;
                                            // Parsed with the invariant culture and thousands
                                            // separators allowed, so "1,234.5" becomes 1234.5
                                            // whatever the machine's locale.
                                            if (double.TryParse(OpenXmlHelper.ReadContentText(reader), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
                                            {
                                                properties.SetPropertyValue(name, GrapeCity.Core.DocumentPropertyType.Float, value);
                                            }
                                            break;
                                        }
                                        default:
                                            // Any other child element name is stored as a string
                                            // taken from its text content.
                                            properties.SetPropertyValue(name, GrapeCity.Core.DocumentPropertyType.String, OpenXmlHelper.ReadContentText(reader));
                                            break;
                                    }
                                }
                                continue;
                            }
                            // A property element outside custom mode falls through to the skip
                            // below.
                            break;
                    }
                    // Unrecognized elements, and property elements in extended mode, go to
                    // IgnoreReadingElement so their content is not read as properties.
                    OpenXmlHelper.IgnoreReadingElement(reader);
                }
            }
        }
    }
}
