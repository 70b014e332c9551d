/*
 * Loads a workbook's theme from a package archive into a ThemeDefinition and hands it to the
 * provider. ReadTheme streams the theme part with one forward-only XmlReader and passes each
 * recognized element to a sub-reader. Most sub-readers note the depth of their start element and
 * read until the depth drops back to it, so they return with the shared reader on that element's
 * end tag and the caller's loop carries on from there. The format scheme and object defaults are
 * also kept as raw XML strings. After the XML pass, ReadThemeParts follows the theme's
 * relationship file and stores the bytes of each referenced part.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Collections;

namespace GrapeCity.Documents.Excel
{
    internal static class ThemePartReader
    {
        /// <summary>
        /// Fixed location of the theme part; only this one theme file is read.
        /// </summary>
        internal const string ThemePartPath = "xl/theme/theme1.xml";
        /// <summary>
        /// Relationship file for the theme part, in the _rels folder next to it, listing the parts
        /// the theme refers to.
        /// </summary>
        internal const string ThemeRelsPath = "xl/theme/_rels/theme1.xml.rels";

        /// <summary>
        /// Parses the theme part and assigns the result to provider.ThemeSettings. If the archive
        /// has no theme entry, the method returns at once and the provider is left unchanged.
        /// </summary>
        internal static void ReadTheme(IPackageArchive archive, IThemeColorProvider provider)
        {
            IPackageEntry entry = archive.OpenEntry(ThemePartPath);
            if (entry == null) return;
            var theme = new ThemeDefinition();
            // The reader is forward-only, so each branch below must leave it where the next Read
            // can resume.
            using (XmlReader xml = XmlReader.Create(entry.OpenStream()))
            {
                while (xml.Read())
                {
                    if (xml.NodeType != XmlNodeType.Element) continue;
                    // Only the name is taken from the root element; its children arrive through
                    // the following Reads of this same loop.
                    if (xml.Name == "a:theme")
                    {
                        theme.Name = xml.GetAttribute("name");
                        continue;
                    }

                    if (xml.Name == "a:themeElements")
                    {
                        // Depth of themeElements; every descendant is deeper, and its own end tag
                        // is the first node back at this depth.
                        var d = xml.Depth;
                        while (xml.Read())
                        {
                            // Stops on the themeElements end tag. That node is not an
                            // objectDefaults or extLst start, so the checks below fall through.
                            if (xml.Depth <= d) break;
                            if (xml.NodeType == XmlNodeType.Element)
                            {
                                if (xml.Name == "a:clrScheme")
                                {
                                    theme.ColorScheme = ReadColorScheme(xml);
                                }
                                else if (xml.Name == "a:fontScheme")
                                {
                                    theme.FontScheme = ReadFontScheme(xml);
                                    // Set only when both the major and the minor font sets carry
                                    // at least one supplemental script font. If only one of them
                                    // has any, the flag stays unset.
                                    if (theme.FontScheme.MajorFont.Supplements != null && theme.FontScheme.MajorFont.Supplements.Count > 0
                                        && theme.FontScheme.MinorFont.Supplements != null && theme.FontScheme.MinorFont.Supplements.Count > 0)
                                    {
                                        theme.HasScriptFonts = true;
                                    }
                                }
                                else if (xml.Name == "a:fmtScheme")
                                {
                                    theme.FormatScheme = ReadFormatScheme(xml);
                                }
                            }
                        }
                    }

                    // These checks are not chained to the themeElements branch with else, because
                    // each must run on whatever element the outer loop is currently on.
                    if (xml.Name == "a:objectDefaults")
                    {
                        // Keeps the element's content as an unparsed XML string and moves the
                        // reader past its end tag.
                        theme.ObjectDefaults = xml.ReadInnerXml();
                    }

                    if (xml.Name == "a:extLst")
                    {
                        theme.Extensions = ReadExtensionList(xml);
                    }
                }
            }

            // Runs after the XML pass, so relationships are read only when the theme part itself
            // was found.
            ReadThemeParts(entry, archive, theme);
            // The provider gets the theme only after the parts have been attached.
            provider.ThemeSettings = theme;
        }

        /// <summary>
        /// Reads each target of the theme's relationships into theme.Parts. If the relationship
        /// file yields null, Parts is never created and stays as it was.
        /// </summary>
        private static void ReadThemeParts(IPackageEntry entry, IPackageArchive archive, ThemeDefinition theme)
        {
            IList<Relationship> relationships = RelationshipReader.ReadRelationshipList(archive.OpenEntry(ThemeRelsPath));
            if (relationships == null) return;
            theme.Parts = new PartBlobMap();

            // xl/theme/theme1.xml
            string file = entry.Name;
            string ext;
            // If the returned index is the final slash, the value is 8, and Remove(8) keeps
            // "xl/theme". With no separator the parts are skipped, although Parts has already been
            // created empty.
            int fileNameStart2 = XmlHelper.FindLastSeparator(file, out ext);
            if (fileNameStart2 == -1) return;
            // xl/theme
            string dir = file.Remove(fileNameStart2);

            foreach (var relationship in relationships)
            {
                // Targets are resolved against the theme's directory. A null result, or a path
                // with no entry in the archive, is skipped without error.
                string u = XmlHelper.ResolveRelativePath(dir, relationship.Target);
                if (u != null)
                {
                    IPackageEntry part = archive.OpenEntry(u);
                    if (part != null)
                    {
                        byte[] data = ReadPartData(part, archive);
                        // Each blob is keyed by the relationship's id, target and type, so later
                        // code can find a part by the relationship that pointed to it.
                        theme.Parts.PartBlobs.Add(new PartKey { Path = relationship.Id, RelationshipType = relationship.Target, ContentType = relationship.Type }, data);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the part's whole stream into a byte array and disposes the stream before
        /// returning.
        /// </summary>
        private static byte[] ReadPartData(IPackageEntry target, IPackageArchive archive)
        {
            using (var stream = target.OpenStream())
            {
                return XmlHelper.ReadAllBytes(stream);
            }
        }


        /// <summary>
        /// Collects every a:ext child in document order and ignores any other child. An empty
        /// extLst element returns null instead of an empty list.
        /// </summary>
        private static ThemeExtensionList ReadExtensionList(XmlReader xml)
        {
            var result = new ThemeExtensionList();
            if (xml.IsEmptyElement) return null;
            var d = xml.Depth;
            while (xml.Read())
            {
                if (xml.Depth <= d) break;
                if (xml.NodeType == XmlNodeType.Element)
                {
                    if (xml.Name == "a:ext")
                    {
                        var ext = ReadExtension(xml);
                        result.Extensions.Add(ext);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Of the extension's children, only thm15:themeFamily is recognized. If more than one
        /// appears, the last one read is kept.
        /// </summary>
        private static ThemeExtension ReadExtension(XmlReader xml)
        {
            var result = new ThemeExtension();
            if (xml.IsEmptyElement) return result;
            var d = xml.Depth;
            while (xml.Read())
            {
                if (xml.Depth <= d) break;
                if (xml.NodeType == XmlNodeType.Element)
                {
                    if (xml.Name == "thm15:themeFamily")
                    {
                        var family = ReadThemeFamily(xml);
                        result.Relation = family;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads only attributes and does not move the reader, so the caller's depth loop continues
        /// from this element.
        /// </summary>
        private static ThemeReference ReadThemeFamily(XmlReader xml)
        {
            var result = new ThemeReference
            {
                RelationId = xml.GetAttribute("name"),
                ThemeName = xml.GetAttribute("id"),
                Version = xml.GetAttribute("vid")
            };
            return result;
        }

        /// <summary>
        /// ReadInnerXml captures the scheme's content as a string and leaves the reader past the
        /// fmtScheme end tag. The raw string is stored as Identifier and is also parsed into
        /// Styles.
        /// </summary>
        private static ThemeElementSet ReadFormatScheme(XmlReader xml)
        {
            var result = new ThemeElementSet
            {
                Name = xml.GetAttribute("name"),
                Identifier = xml.ReadInnerXml()
            };
            // The inner XML can hold several sibling lists, which is not a well-formed document on
            // its own, so it is wrapped in one root element before it is parsed again.
            result.Styles = ParseFormatScheme(result.Identifier.Insert(0, "<fmtScheme>") + "</fmtScheme>");
            return result;
        }

        private static FormatStyleLists ParseFormatScheme(string s)
        {
            var result = new FormatStyleLists();
            using (XmlReader xml = XmlReader.Create(new StringReader(s)))
            {
                if (xml.IsEmptyElement && !xml.HasAttributes) return result;
                // With d at -1, the depth test can never break the loop, so the whole wrapped
                // string is read until the input ends.
                var d = -1;
                while (xml.Read())
                {
                    if (xml.Depth <= d) break;
                    if (xml.NodeType == XmlNodeType.Element)
                    {
                        // Elements are matched by local name, so the prefix carried over from the
                        // theme part does not matter. Child elements with other names are passed
                        // over.
                        switch (xml.LocalName)
                        {
                            case "fillStyleLst":
                                result.FillStyles = ReadFillStyles(xml);
                                break;
                            case "lnStyleLst":
                                result.LineStyles = ReadLineStyles(xml);
                                break;
                            case "bgFillStyleLst":
                                // bgFillStyleLst is read with the same fill reader and stored in
                                // EffectStyles. No effect-style list is parsed here.
                                result.EffectStyles = ReadFillStyles(xml);
                                break;
                        }
                    }

                    if (xml.Depth <= d) break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns one entry per recognized fill element, in document order. Fill kinds not named
        /// here are skipped, so the list can be shorter than the element's child count.
        /// </summary>
        private static List<object> ReadFillStyles(XmlReader xml)
        {
            var result = new List<object>();
            // Makes sure the reader is on the element and not on one of its attributes, so that
            // IsEmptyElement and Depth describe the list element itself.
            xml.MoveToElement();
            // An empty list element has no end tag. Without this return, the loop would read on
            // into the following siblings until the depth fell.
            if (xml.IsEmptyElement) return result;
            var d = xml.Depth;
            while (xml.Read())
            {
                if (xml.Depth <= d) break;
                if (xml.NodeType == XmlNodeType.Element)
                {
                    switch (xml.LocalName)
                    {
                        case "noFill":
                            result.Add(ChartXmlReader.ReadNoFill(xml));
                            break;
                        case "solidFill":
                            result.Add(ChartXmlReader.ReadSolidFill(xml));
                            break;
                        case "gradFill":
                            result.Add(ChartXmlReader.ReadGradientFill(xml));
                            break;
                        case "blipFill":
                            result.Add(ChartXmlReader.ReadBlipFill(xml));
                            break;
                        case "pattFill":
                            result.Add(ChartXmlReader.ReadPatternFill(xml));
                            break;
                        case "grpFill":
                            result.Add(ChartXmlReader.ReadGroupFillMarker(xml));
                            break;
                    }
                }

                if (xml.Depth <= d) break;
            }

            // Leaves the reader on the element node, so the parsing loop that called this method
            // resumes from a consistent position.
            xml.MoveToElement();
            return result;
        }

        /// <summary>
        /// Gathers one entry per a:ln child, using the same start and end handling as
        /// ReadFillStyles.
        /// </summary>
        private static List<object> ReadLineStyles(XmlReader xml)
        {
            var list = new List<object>();
            xml.MoveToElement();
            if (xml.IsEmptyElement) return list;
            var d = xml.Depth;
            while (xml.Read())
            {
                if (xml.Depth <= d) break;
                if (xml.NodeType == XmlNodeType.Element && xml.LocalName == "ln")
                {
                    list.Add(ChartXmlReader.ReadLineProperties(xml));
                }

                if (xml.Depth <= d) break;
            }

            xml.MoveToElement();
            return list;
        }

        /// <summary>
        /// Fills the scheme's twelve named slots from the matching child elements. Unknown children
        /// are ignored, and a slot that does not appear in the XML is never assigned here.
        /// </summary>
        private static ColorScheme2 ReadColorScheme(XmlReader xml)
        {
            var result = new ColorScheme2
            {
                Name = xml.GetAttribute("name")
            };
            // An empty clrScheme element has no children, and it also has no end tag to stop the
            // depth loop.
            if (xml.IsEmptyElement) return result;
            var d = xml.Depth;
            while (xml.Read())
            {
                if (xml.Depth <= d) break;
                if (xml.NodeType == XmlNodeType.Element)
                {
                    if (xml.Name == "a:dk1")
                    {
                        result[ThemeColor.Dark1] = ReadColor(xml);
                    }
                    else if (xml.Name == "a:lt1")
                    {
                        result[ThemeColor.Light1] = ReadColor(xml);
                    }
                    else if (xml.Name == "a:dk2")
                    {
                        result[ThemeColor.Dark2] = ReadColor(xml);
                    }
                    else if (xml.Name == "a:lt2")
                    {
                        result[ThemeColor.Light2] = ReadColor(xml);
                    }
                    else if (xml.Name == "a:accent1")
                    {
                        result[ThemeColor.Accent1] = ReadColor(xml);
                    }
                    else if (xml.Name == "a:accent2")
                    {
                        result[ThemeColor.Accent2] = ReadColor(xml);
                    }
                    else if (xml.Name == "a:accent3")
                    {
                        result[ThemeColor.Accent3] = ReadColor(xml);
                    }
                    else if (xml.Name == "a:accent4")
                    {
                        result[ThemeColor.Accent4] = ReadColor(xml);
                    }
                    else if (xml.Name == "a:accent5")
                    {
                        result[ThemeColor.Accent5] = ReadColor(xml);
                    }
                    else if (xml.Name == "a:accent6")
                    {
                        result[ThemeColor.Accent6] = ReadColor(xml);
                    }
                    else if (xml.Name == "a:hlink")
                    {
                        result[ThemeColor.Hyperlink] = ReadColor(xml);
                    }
                    else if (xml.Name == "a:folHlink")
                    {
                        result[ThemeColor.FollowedHyperlink] = ReadColor(xml);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the scheme's name plus its major and minor font sets. Any other child is skipped.
        /// </summary>
        private static FontScheme ReadFontScheme(XmlReader xml)
        {
            var result = new FontScheme
            {
                Name = xml.GetAttribute("name")
            };
            if (xml.IsEmptyElement) return result;
            var d = xml.Depth;
            while (xml.Read())
            {
                if (xml.Depth <= d) break;
                if (xml.NodeType == XmlNodeType.Element)
                {
                    if (xml.Name == "a:majorFont")
                    {
                        result.MajorFont = ReadFontSet(xml);
                    }
                    else if (xml.Name == "a:minorFont")
                    {
                        result.MinorFont = ReadFontSet(xml);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The latin, ea and cs children each fill a single slot, where a repeat replaces the
        /// earlier value. Every a:font child is appended to Supplements.
        /// </summary>
        private static FontSet ReadFontSet(XmlReader xml)
        {
            var result = new FontSet();
            if (xml.IsEmptyElement) return result;
            var d = xml.Depth;
            while (xml.Read())
            {
                if (xml.Depth <= d) break;
                if (xml.NodeType == XmlNodeType.Element)
                {
                    if (xml.Name == "a:latin")
                    {
                        result.Latin = ReadFontEntry(xml);
                    }
                    else if (xml.Name == "a:ea")
                    {
                        result.EastAsian = ReadFontEntry(xml);
                    }
                    else if (xml.Name == "a:cs")
                    {
                        result.ComplexScript = ReadFontEntry(xml);
                    }
                    else if (xml.Name == "a:font")
                    {
                        // Supplements is created only when the first a:font appears, so a set
                        // without script fonts keeps it null. ReadTheme checks for null before it
                        // counts.
                        if (result.Supplements == null)
                        {
                            result.Supplements = new List<ScriptFont>();
                        }

                        result.Supplements.Add(ReadScriptFont(xml));
                    }
                }
            }

            return result;
        }

        private static ScriptFont ReadScriptFont(XmlReader xml)
        {
            var result = new ScriptFont();

            // Walks the attributes instead of calling GetAttribute, picking out script and
            // typeface. Any other attribute is ignored.
            if (xml.MoveToFirstAttribute())
            {
                do
                {
                    if (xml.LocalName == "script")
                    {
                        result.Script = xml.ReadContentAsString();
                    }
                    else if (xml.LocalName == "typeface")
                    {
                        result.Typeface = xml.ReadContentAsString();
                    }
                } while (xml.MoveToNextAttribute());

                // Returns the reader from the last attribute to the element, so the caller's Depth
                // and Read work from the element.
                xml.MoveToElement();
            }


            return result;
        }

        private static FontEntry ReadFontEntry(XmlReader xml)
        {
            var result = new FontEntry();
            // Takes typeface and panose in the same attribute walk as ReadScriptFont. Missing
            // attributes leave those fields unset.
            if (xml.MoveToFirstAttribute())
            {
                do
                {
                    if (xml.LocalName == "typeface")
                    {
                        result.Typeface = xml.ReadContentAsString();
                    }
                    else if (xml.LocalName == "panose")
                    {
                        result.Panose = xml.ReadContentAsString();
                    }
                } while (xml.MoveToNextAttribute());

                xml.MoveToElement();
            }

            return result;
        }

        /// <summary>
        /// An empty color element, or one with neither a sysClr nor an srgbClr child, yields
        /// default(Color2). If both children are present, the one that comes later wins.
        /// </summary>
        private static Color2 ReadColor(XmlReader xml)
        {
            var result = default(Color2);
            if (xml.IsEmptyElement) return result;
            var d = xml.Depth;
            while (xml.Read())
            {
                if (xml.Depth <= d) break;
                if (xml.NodeType == XmlNodeType.Element)
                {
                    if (xml.Name == "a:sysClr")
                    {
                        var type = xml.GetAttribute("val");
                        // The val attribute is matched against ColorIndex member names without
                        // regard to case. A name with no matching member makes Enum.Parse throw,
                        // and the exception propagates out of ReadTheme.
                        var kind = (ColorIndex)Enum.Parse(typeof(ColorIndex), type, true);
                        result = new Color2(kind);
                    }
                    else if (xml.Name == "a:srgbClr")
                    {
                        // The hex text in val is turned into a color by ExcelColor.ParseHex, and
                        // the result is wrapped as an RGB Color2.
                        result = Color2.FromRgb(ExcelColor.ParseHex(xml.GetAttribute("val")));
                    }
                }
            }

            return result;
        }
    }
}
