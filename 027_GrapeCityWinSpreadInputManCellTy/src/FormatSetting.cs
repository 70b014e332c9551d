/*
 * Parses an XML format-settings document into FormatSetting objects and composes sample display
 * text from them. The root formatSettings element holds a definitions section and a samples
 * section, each containing elements named after a setting. Elements with the same name, in either
 * section, merge into one FormatSetting keyed by that name, holding its FormatDefinition and its
 * FormatSample list. Pattern definitions flatten their item and group elements into one item list,
 * and each PatternItemGroup records the inclusive index range of the items it covers. Unexpected
 * elements or attributes raise XmlSchemaException.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.IO;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class FormatSetting
    {
        /// <summary>
        /// Element and attribute names the parser recognizes; comparisons use ordinal,
        /// case-sensitive string equality.
        /// </summary>
        private const string FORMATSETTINGS = "formatSettings";
        private const string DEFINITIONS = "definitions";
        private const string SAMPLES = "samples";
        private const string DESCRIPTION = "description";
        private const string ITEM = "item";
        private const string GROUP = "group";
        private const string KEYWORDS = "keywords";
        private const string HOLDER = "holder";
        private const string REPLACEALL = "replaceAll";
        /// <summary>
        /// Holder given to an item whose element has no holder attribute.
        /// </summary>
        public const string DEFAULT_HOLDER = "*";

        public List<FormatSample> Samples;
        public FormatDefinition Definition;

        /// <summary>
        /// Clearing XmlResolver keeps external resources referenced by the document from being
        /// resolved.
        /// </summary>
        public static FormatSetting[] Parse(string xmlFormatSetting)
        {
            StringReader sr = new StringReader(xmlFormatSetting);
            XmlTextReader reader = new XmlTextReader(sr);
            reader.XmlResolver = null;

            try
            {
                return Parse(reader);
            }
            finally
            {
                reader.Close();
            }
        }

        public static FormatSetting[] Parse(Stream xmlFormatSetting)
        {
            XmlReader reader = XmlReader.Create(xmlFormatSetting);

            try
            {
                return Parse(reader);
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>
        /// Each nested loop reads until the EndElement that closes its own element, so nesting is
        /// tracked by the loop and call structure rather than by reader.Depth.
        /// </summary>
        public static FormatSetting[] Parse(XmlReader reader)
        {
            // Keyed by the child element name, so a definition and samples that share a name end
            // up in the same FormatSetting.
            Dictionary<string, FormatSetting> settings = new Dictionary<string, FormatSetting>();

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == FORMATSETTINGS)
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                break;
                            }

                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                if (reader.Name == DEFINITIONS)
                                {
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType == XmlNodeType.EndElement)
                                        {
                                            break;
                                        }

                                        if (reader.NodeType == XmlNodeType.Element)
                                        {
                                            if (!settings.ContainsKey(reader.Name))
                                            {
                                                settings.Add(reader.Name, new FormatSetting());
                                            }

                                            FormatSetting formatSetting = settings[reader.Name];

                                            // A repeated definition element with a known name
                                            // reuses the existing FormatDefinition, so its pattern
                                            // definitions merge with those read earlier.
                                            if (formatSetting.Definition == null)
                                            {
                                                formatSetting.Definition = new FormatDefinition();
                                            }

                                            // The callee reads through this element's end tag, so
                                            // the loop resumes at the next sibling.
                                            ReadFormatDefinition(reader, formatSetting.Definition);

                                            continue;
                                        }
                                    }

                                    continue;
                                }

                                if (reader.Name == SAMPLES)
                                {
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType == XmlNodeType.EndElement)
                                        {
                                            break;
                                        }

                                        if (reader.NodeType == XmlNodeType.Element)
                                        {
                                            if (!settings.ContainsKey(reader.Name))
                                            {
                                                settings.Add(reader.Name, new FormatSetting());
                                            }

                                            FormatSetting formatSetting = settings[reader.Name];

                                            if (formatSetting.Samples == null)
                                            {
                                                formatSetting.Samples = new List<FormatSample>();
                                            }

                                            // Each sample element becomes a new FormatSample
                                            // linked to its setting and appended in document
                                            // order.
                                            FormatSample formatSample = new FormatSample(formatSetting);

                                            ReadFormatSample(reader, formatSample);

                                            formatSetting.Samples.Add(formatSample);

                                            continue;
                                        }
                                    }

                                    continue;
                                }

                                // Only definitions and samples are allowed as children of
                                // formatSettings.
                                throw new XmlSchemaException();
                            }
                        }

                        continue;
                    }

                    // Any top-level element other than formatSettings is rejected.
                    throw new XmlSchemaException();
                }
            }

            // The results follow the Dictionary's enumeration order, which is not guaranteed to
            // match document order.
            FormatSetting[] results = new FormatSetting[settings.Count];
            settings.Values.CopyTo(results, 0);
            return results;
        }

        /// <summary>
        /// Only a description attribute is allowed. MoveToElement moves the reader from the
        /// attributes back to the element, so the next Read enters its children, each of which is a
        /// pattern definition.
        /// </summary>
        private static void ReadFormatDefinition(XmlReader reader, FormatDefinition formatDefinition)
        {
            formatDefinition.Name = reader.Name;

            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    if (reader.Name == DESCRIPTION)
                    {
                        formatDefinition.Description = reader.Value;
                    }
                    else
                    {
                        throw new XmlSchemaException();
                    }
                } while (reader.MoveToNextAttribute());

                reader.MoveToElement();
            }

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (formatDefinition.PatternDefinitions == null)
                    {
                        formatDefinition.PatternDefinitions = new List<PatternDefinition>();
                    }

                    ReadPatternDefinitions(reader, formatDefinition.PatternDefinitions);
                }
            }
        }

        /// <summary>
        /// Finds an existing pattern definition with the current element name; a repeat is merged
        /// into it by appending its items and groups, otherwise a new one is added at the end.
        /// </summary>
        private static void ReadPatternDefinitions(XmlReader reader, List<PatternDefinition> patternDefinitions)
        {
            int idx = -1;
            if (patternDefinitions != null)
            {
                for (int i = 0; i < patternDefinitions.Count; i++)
                {
                    if (patternDefinitions[i].Name == reader.Name)
                    {
                        idx = i;
                        break;
                    }
                }
            }

            if (idx == -1)
            {
                idx = patternDefinitions.Count;
                patternDefinitions.Add(new PatternDefinition());
                patternDefinitions[idx].Name = reader.Name;
            }

            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    if (reader.Name == DESCRIPTION)
                    {
                        patternDefinitions[idx].Description = reader.Value;
                    }
                    else
                    {
                        throw new XmlSchemaException();
                    }
                } while (reader.MoveToNextAttribute());

                reader.MoveToElement();
            }

            // Creates the lists only when missing, so a merged repeat keeps earlier items and
            // group indexes stay valid.
            if (patternDefinitions[idx].Groups == null)
            {
                patternDefinitions[idx].Groups = new List<PatternItemGroup>();
            }

            if (patternDefinitions[idx].Items == null)
            {
                patternDefinitions[idx].Items = new List<PatternItem>();
            }

            ReadPatternGroupDefinition(reader, patternDefinitions[idx].Items, patternDefinitions[idx].Groups);
        }

        /// <summary>
        /// Recurses for nested group elements. Items at every depth go into one flat list while the
        /// groups form a tree. Example:
        /// &lt;p&gt;&lt;item/&gt;&lt;group&gt;&lt;item/&gt;&lt;item/&gt;&lt;/group&gt;&lt;item/&gt;&lt;/p&gt;
        /// gives items 0..3 and one group with StartItemIndex 1 and EndItemIndex 2.
        /// </summary>
        private static void ReadPatternGroupDefinition(XmlReader reader, List<PatternItem> items, List<PatternItemGroup> groups)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == ITEM)
                    {
                        items.Add(ReadItemDefinition(reader));
                        continue;
                    }

                    if (reader.Name == GROUP)
                    {
                        PatternItemGroup subGroup = new PatternItemGroup();

                        // The group is added before its children are read, so a parent precedes
                        // its subgroups.
                        groups.Add(subGroup);

                        if (reader.MoveToFirstAttribute())
                        {
                            do
                            {
                                if (reader.Name == DESCRIPTION)
                                {
                                    subGroup.Description = reader.Value;
                                }
                                else
                                {
                                    throw new XmlSchemaException();
                                }
                            } while (reader.MoveToNextAttribute());

                            reader.MoveToElement();
                        }

                        // StartItemIndex is the index the group's first nested item will get.
                        // EndItemIndex is set after the recursion to the last item added, so the
                        // range also covers items in nested subgroups.
                        subGroup.StartItemIndex = items.Count;
                        subGroup.SubGroups = new List<PatternItemGroup>();

                        ReadPatternGroupDefinition(reader, items, subGroup.SubGroups);

                        subGroup.EndItemIndex = (items.Count - 1);
                        continue;
                    }

                    throw new XmlSchemaException();
                }
            }
        }

        /// <summary>
        /// Defaults are set before the attributes are read, so a missing holder or replaceAll keeps
        /// DEFAULT_HOLDER or false; keywords and description are required.
        /// </summary>
        private static PatternItem ReadItemDefinition(XmlReader reader)
        {
            PatternItem result = new PatternItem();

            result.Holder = DEFAULT_HOLDER;
            result.ReplaceAll = false;

            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    if (reader.Name == DESCRIPTION)
                    {
                        result.Description = reader.Value;
                    }
                    else if (reader.Name == KEYWORDS)
                    {
                        result.Keywords = reader.Value;
                    }
                    else if (reader.Name == HOLDER)
                    {
                        result.Holder = reader.Value;
                    }
                    else if (reader.Name == REPLACEALL)
                    {
                        // ReadContentAsBoolean parses the value as xs:boolean, so "true", "false",
                        // "1" and "0" are accepted and other text throws.
                        result.ReplaceAll = reader.ReadContentAsBoolean();
                    }
                    else
                    {
                        throw new XmlSchemaException();
                    }
                } while (reader.MoveToNextAttribute());

                reader.MoveToElement();
            }

            if (result.Keywords == null || result.Description == null)
            {
                throw new XmlSchemaException();
            }

            // An item may contain text but no child elements. An empty element has no end tag, so
            // the read loop is skipped to avoid consuming the next sibling.
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        break;
                    }

                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        throw new XmlSchemaException();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Each child element names a pattern and its text is that pattern's value. A later child
        /// with the same name replaces the value but keeps its first position. Only a description
        /// attribute is allowed.
        /// </summary>
        private static void ReadFormatSample(XmlReader reader, FormatSample formatSample)
        {
            formatSample.PatternNames = new List<string>();
            formatSample.PatternValues = new List<string>();
            
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    if (reader.Name == DESCRIPTION)
                    {
                        formatSample.Description = reader.Value;
                        // In a do-while, continue jumps to the MoveToNextAttribute condition, so
                        // the throw below is reached only for other attribute names.
                        continue;
                    }

                    throw new XmlSchemaException();

                } while (reader.MoveToNextAttribute());

                reader.MoveToElement();
            }

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element)
                {
                    string name = reader.Name;

                    // Empty child elements carry no value and are skipped without further reads.
                    if (!reader.IsEmptyElement)
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                break;
                            }

                            if (reader.NodeType == XmlNodeType.Text)
                            {
                                // PatternNames and PatternValues stay parallel: a new name appends
                                // to both lists, while a known name overwrites its value at the
                                // same index.
                                int idx = formatSample.PatternNames.IndexOf(name);

                                if (idx == -1)
                                {
                                    formatSample.PatternNames.Add(name);
                                    formatSample.PatternValues.Add(reader.Value);
                                }
                                else
                                {
                                    formatSample.PatternValues[idx] = reader.Value;
                                }
                            }

                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                throw new XmlSchemaException();
                            }
                        }
                    }
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// Holds one sample as parallel lists of pattern names and values, plus the owning setting
    /// whose pattern definitions set the order of the output.
    /// </summary>
    internal class FormatSample
    {
        private FormatSetting _owner;
        public List<string> PatternNames;
        public List<string> PatternValues;
        public string Description;

        public FormatSetting Owner
        {
            get
            {
                return this._owner;
            }
        }

        public FormatSample(FormatSetting owner)
        {
            this._owner = owner;
        }

        /// <summary>
        /// Without owner pattern definitions, joins name=value pairs in stored order using the
        /// current culture's list separator; e.g. with separator "," and pairs b:2, a:1 the result
        /// is "b=2,a=1". Otherwise only values are emitted, in the order of the owner's pattern
        /// definitions.
        /// </summary>
        public string GetText()
        {
            string textSeparator = System.Windows.Forms.Application.CurrentCulture.TextInfo.ListSeparator;
            string result = string.Empty;

            if (PatternNames == null || PatternValues == null)
            {
                return result;
            }

            if (Owner == null || 
                Owner.Definition == null || 
                Owner.Definition.PatternDefinitions == null)
            {
                // Stops at the shorter of the two lists.
                for (int i = 0; i < PatternNames.Count && i < PatternValues.Count; i++)
                {
                    if (result != string.Empty)
                    {
                        result += textSeparator;
                    }

                    result += PatternNames[i] + "=" + PatternValues[i];
                }
            }
            else
            {
                // textSparatorCount counts the definitions passed since the last value written, so
                // a missing pattern still keeps its separator slot. Example: definitions A, B, C
                // with values only for A=1 and C=3, separator ",": A gives "1" and a count of 1, B
                // raises it to 2, and C writes two separators then "3", giving "1,,3". Missing
                // patterns before the first value add leading separators; missing trailing ones
                // add nothing.
                int textSparatorCount = 0;
                for (int i = 0; i < Owner.Definition.PatternDefinitions.Count; i++)
                {
                    int index = PatternNames.IndexOf(Owner.Definition.PatternDefinitions[i].Name);

                    if (index != -1)
                    {
                        for (; textSparatorCount > 0; textSparatorCount--)
                        {
                            result += textSeparator;
                        }

                        result += PatternValues[index];
                    }

                    textSparatorCount++;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Named after its element under definitions; PatternDefinitions stays null until a child
    /// element is read.
    /// </summary>
    internal class FormatDefinition
    {
        public List<PatternDefinition> PatternDefinitions;
        public string Name;
        public string Description;
    }

    /// <summary>
    /// Items is this pattern's flattened item list, and Groups holds the top-level groups whose
    /// index ranges point into it.
    /// </summary>
    internal class PatternDefinition
    {
        public string Name;
        public List<PatternItem> Items;
        public List<PatternItemGroup> Groups;
        public string Description;
    }

    /// <summary>
    /// Keywords is the inserted text, Holder marks where the current text or selection is
    /// substituted, and ReplaceAll chooses the whole text over the selection.
    /// </summary>
    internal class PatternItem
    {
        public string Keywords;
        public string Holder;
        public bool ReplaceAll;
        public string Description;
    }

    /// <summary>
    /// Inclusive index range into the owning PatternDefinition.Items; the menu builder accepts the
    /// two indexes in either order.
    /// </summary>
    internal class PatternItemGroup
    {
        public int StartItemIndex;
        public int EndItemIndex;
        public List<PatternItemGroup> SubGroups;
        public string Description;
    }
}
