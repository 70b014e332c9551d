/*
 * Exposes workbook metadata as named, typed document properties, in two forms over one model.
 * Built-in properties are names that the three name-dispatch methods map onto typed members of the
 * workbook model. Custom properties wrap stored records and can be linked to a workbook name whose
 * reference gives their live value. WorkbookDocumentProperties lists either the built-in names or
 * the custom records, depending on a flag fixed at construction. It creates a new DocumentProperty
 * wrapper on each lookup. Removing a built-in name also resets the workbook member it maps to.
 */
using System;
using System.Globalization;

#nullable disable

namespace GrapeCity.Documents.Excel
{
    // Represents a document property.
    internal class DocumentProperty : IDocumentProperty
    {
        /// <summary>
        /// Every built-in read and write goes straight to this model; the wrapper keeps no copy of
        /// built-in values.
        /// </summary>
        private IWorkbook2 workbook;
        /// <summary>
        /// Null for built-in properties; every custom-only path checks isBuiltIn before touching
        /// it.
        /// </summary>
        private CustomDocumentProperty customProperty;
        private string propertyName;
        /// <summary>
        /// Fixed at construction for built-ins; for custom properties it is updated by the Value
        /// setter and, when linked, by the Type getter.
        /// </summary>
        private PropertyType propertyType;
        private bool isBuiltIn;

        /// <summary>
        /// The name is taken from the record once, so a later rename of the record is not seen by
        /// this wrapper.
        /// </summary>
        internal DocumentProperty(IWorkbook2 workbook, CustomDocumentProperty property)
        {
            this.workbook = workbook;
            customProperty = property;
            propertyName = property.i;

            // Maps the stored cell value type to the public property type; any other stored type
            // leaves propertyType at its default enum value.
            switch (customProperty.h)
            {
                case CellValueType.Int32:
                    propertyType = PropertyType.Number;
                    break;
                case CellValueType.Boolean:
                    propertyType = PropertyType.Boolean;
                    break;
                case CellValueType.DateTime:
                    propertyType = PropertyType.DateTime;
                    break;
                case CellValueType.String:
                    propertyType = PropertyType.String;
                    break;
                case CellValueType.Double:
                    propertyType = PropertyType.Double;
                    break;
                default:
                    break;
            }

            isBuiltIn = false;
        }

        /// <summary>
        /// The name is passed as the collection stores it, and all dispatch below is
        /// case-sensitive, so a name differing only in case matches no branch.
        /// </summary>
        internal DocumentProperty(IWorkbook2 workbook, string name)
        {
            this.workbook = workbook;
            propertyName = name;
            // The type is derived once from the name; built-in types never change afterwards.
            propertyType = this.GetPropertyType(propertyName);

            isBuiltIn = true;
        }

        /// <summary>
        /// Groups names by the type their workbook member holds: these groups line up with the
        /// casts in SetBuiltInValue, so a name moved between groups here must also be moved in the
        /// setter. Unknown names fall through to String.
        /// </summary>
        internal PropertyType GetPropertyType(string name)
        {
            // string.Equals on two strings is ordinal and case-sensitive; "title" does not match
            // "Title".
            if (string.Equals(name, "Template") ||
                string.Equals(name, "NameOfApplication") ||
                string.Equals(name, "Format") ||
                string.Equals(name, "Manager") ||
                string.Equals(name, "Company") ||
                string.Equals(name, "HyperlinkBase") ||
                string.Equals(name, "ApplicationVersion") ||
                string.Equals(name, "Title") ||
                string.Equals(name, "Subject") ||
                string.Equals(name, "Author") ||
                string.Equals(name, "Keywords") ||
                string.Equals(name, "Comments") ||
                string.Equals(name, "LastSavedBy") ||
                string.Equals(name, "Category") ||
                string.Equals(name, "ContentType") ||
                string.Equals(name, "ContentStatus") ||
                string.Equals(name, "Language") ||
                string.Equals(name, "DocumentVersion"))
            {
                return PropertyType.String;
            }
            else if (string.Equals(name, "TotalEditingTime") ||
                     string.Equals(name, "Pages") ||
                     string.Equals(name, "Words") ||
                     string.Equals(name, "Characters") ||
                     string.Equals(name, "Security") ||
                     string.Equals(name, "Lines") ||
                     string.Equals(name, "Paragraphs") ||
                     string.Equals(name, "Slides") ||
                     string.Equals(name, "Notes") ||
                     string.Equals(name, "HiddenSlides") ||
                     string.Equals(name, "MMClips") ||
                     string.Equals(name, "CharactersWithSpaces") ||
                     string.Equals(name, "RevisionNumber"))
            {
                return PropertyType.Number;
            }
            else if (string.Equals(name, "ScaleCrop") ||
                     string.Equals(name, "LinksUpToDate") ||
                     string.Equals(name, "SharedDoc") ||
                     string.Equals(name, "HyperlinksChanged"))
            {
                return PropertyType.Boolean;
            }
            else if (string.Equals(name, "LastPrinted") ||
                     string.Equals(name, "CreatedDate") ||
                     string.Equals(name, "LastSavedTime"))
            {
                return PropertyType.DateTime;
            }
            else
            {
                // Any unrecognised name, including custom names passed here by mistake, is
                // reported as String.
                return PropertyType.String;
            }
        }

        /// <summary>
        /// Each recognised name reads exactly one workbook member, chosen by the branches below.
        /// The same name-to-member pairing is repeated in SetBuiltInValue and
        /// WorkbookDocumentProperties.ResetBuiltInProperty, so a change to one pairing has to be
        /// made in all three.
        /// </summary>
        internal object GetBuiltInValue(string name)
        {
            if (string.Equals(name, "Template"))
            {
                return workbook.Author;
            }
            else if (string.Equals(name, "NameOfApplication"))
            {
                return workbook.Company;
            }
            else if (string.Equals(name, "Format"))
            {
                return workbook.Format;
            }
            else if (string.Equals(name, "Manager"))
            {
                return workbook.Manager;
            }
            else if (string.Equals(name, "Company"))
            {
                return workbook.Category;
            }
            else if (string.Equals(name, "HyperlinkBase"))
            {
                return workbook.Subject;
            }
            else if (string.Equals(name, "ApplicationVersion"))
            {
                return workbook.Keywords;
            }
            else if (string.Equals(name, "Title"))
            {
                return workbook.Title;
            }
            else if (string.Equals(name, "Subject"))
            {
                return workbook.Description;
            }
            else if (string.Equals(name, "Author"))
            {
                return workbook.ActiveSheetName;
            }
            else if (string.Equals(name, "Keywords"))
            {
                return workbook.LastAuthor;
            }
            else if (string.Equals(name, "Comments"))
            {
                return workbook.Comments;
            }
            else if (string.Equals(name, "LastSavedBy"))
            {
                return workbook.Language;
            }
            else if (string.Equals(name, "Category"))
            {
                return workbook.Owner;
            }
            else if (string.Equals(name, "ContentType"))
            {
                return workbook.Location;
            }
            else if (string.Equals(name, "ContentStatus"))
            {
                return workbook.Tags;
            }
            else if (string.Equals(name, "Language"))
            {
                return workbook.Status;
            }
            else if (string.Equals(name, "DocumentVersion"))
            {
                return workbook.Identifier;
            }
            else if (string.Equals(name, "TotalEditingTime"))
            {
                return workbook.Revision;
            }
            else if (string.Equals(name, "Pages"))
            {
                return workbook.Pages;
            }
            else if (string.Equals(name, "Words"))
            {
                return workbook.Words;
            }
            else if (string.Equals(name, "Characters"))
            {
                return workbook.Characters;
            }
            else if (string.Equals(name, "Security"))
            {
                return workbook.Lines;
            }
            else if (string.Equals(name, "Lines"))
            {
                return workbook.Bytes;
            }
            else if (string.Equals(name, "Paragraphs"))
            {
                return workbook.Paragraphs;
            }
            else if (string.Equals(name, "Slides"))
            {
                return workbook.HiddenSlides;
            }
            else if (string.Equals(name, "Notes"))
            {
                return workbook.Notes;
            }
            else if (string.Equals(name, "HiddenSlides"))
            {
                return workbook.MultimediaClips;
            }
            else if (string.Equals(name, "MMClips"))
            {
                return workbook.Presentations;
            }
            else if (string.Equals(name, "CharactersWithSpaces"))
            {
                return workbook.Slides;
            }
            else if (string.Equals(name, "RevisionNumber"))
            {
                int revision;
                // The stored text is returned as an int when it parses as an invariant integer,
                // otherwise as the raw text: "12" yields 12, "1.2" or null yields the text
                // unchanged.
                return int.TryParse(workbook.Version, NumberStyles.Integer, CultureInfo.InvariantCulture, out revision) ? (object)revision : workbook.Version;
            }
            else if (string.Equals(name, "ScaleCrop"))
            {
                return workbook.IsShared;
            }
            else if (string.Equals(name, "LinksUpToDate"))
            {
                return workbook.IsLinked;
            }
            else if (string.Equals(name, "SharedDoc"))
            {
                return workbook.HasHyperlinks;
            }
            else if (string.Equals(name, "HyperlinksChanged"))
            {
                return workbook.IsTemplate;
            }
            else if (string.Equals(name, "LastPrinted"))
            {
                return workbook.CreatedDate;
            }
            else if (string.Equals(name, "CreatedDate"))
            {
                return workbook.ModifiedDate;
            }
            else if (string.Equals(name, "LastSavedTime"))
            {
                return workbook.PrintedDate;
            }
            else
            {
                // Unknown names give null rather than an exception.
                return null;
            }
        }

        /// <summary>
        /// Writes through the same pairing as GetBuiltInValue. The casts unbox directly, so a value
        /// of the wrong type throws InvalidCastException, such as a long for an int member. Null
        /// throws for the int, bool and DateTime members, while string members accept null. Unknown
        /// names are ignored.
        /// </summary>
        internal void SetBuiltInValue(string name, object value)
        {
            if (string.Equals(name, "Template"))
            {
                workbook.Author = (string)value;
            }
            else if (string.Equals(name, "NameOfApplication"))
            {
                workbook.Company = (string)value;
            }
            else if (string.Equals(name, "Format"))
            {
                workbook.Format = (string)value;
            }
            else if (string.Equals(name, "Manager"))
            {
                workbook.Manager = (string)value;
            }
            else if (string.Equals(name, "Company"))
            {
                workbook.Category = (string)value;
            }
            else if (string.Equals(name, "HyperlinkBase"))
            {
                workbook.Subject = (string)value;
            }
            else if (string.Equals(name, "ApplicationVersion"))
            {
                workbook.Keywords = (string)value;
            }
            else if (string.Equals(name, "Title"))
            {
                workbook.Title = (string)value;
            }
            else if (string.Equals(name, "Subject"))
            {
                workbook.Description = (string)value;
            }
            else if (string.Equals(name, "Author"))
            {
                workbook.ActiveSheetName = (string)value;
            }
            else if (string.Equals(name, "Keywords"))
            {
                workbook.LastAuthor = (string)value;
            }
            else if (string.Equals(name, "Comments"))
            {
                workbook.Comments = (string)value;
            }
            else if (string.Equals(name, "LastSavedBy"))
            {
                workbook.Language = (string)value;
            }
            else if (string.Equals(name, "Category"))
            {
                workbook.Owner = (string)value;
            }
            else if (string.Equals(name, "ContentType"))
            {
                workbook.Location = (string)value;
            }
            else if (string.Equals(name, "ContentStatus"))
            {
                workbook.Tags = (string)value;
            }
            else if (string.Equals(name, "Language"))
            {
                workbook.Status = (string)value;
            }
            else if (string.Equals(name, "DocumentVersion"))
            {
                workbook.Identifier = (string)value;
            }
            else if (string.Equals(name, "TotalEditingTime"))
            {
                // Number-typed names are cast to int; a double value, even a whole one, is
                // rejected by the unboxing cast.
                workbook.Revision = (int)value;
            }
            else if (string.Equals(name, "Pages"))
            {
                workbook.Pages = (int)value;
            }
            else if (string.Equals(name, "Words"))
            {
                workbook.Words = (int)value;
            }
            else if (string.Equals(name, "Characters"))
            {
                workbook.Characters = (int)value;
            }
            else if (string.Equals(name, "Security"))
            {
                workbook.Lines = (int)value;
            }
            else if (string.Equals(name, "Lines"))
            {
                workbook.Bytes = (int)value;
            }
            else if (string.Equals(name, "Paragraphs"))
            {
                workbook.Paragraphs = (int)value;
            }
            else if (string.Equals(name, "Slides"))
            {
                workbook.HiddenSlides = (int)value;
            }
            else if (string.Equals(name, "Notes"))
            {
                workbook.Notes = (int)value;
            }
            else if (string.Equals(name, "HiddenSlides"))
            {
                workbook.MultimediaClips = (int)value;
            }
            else if (string.Equals(name, "MMClips"))
            {
                workbook.Presentations = (int)value;
            }
            else if (string.Equals(name, "CharactersWithSpaces"))
            {
                workbook.Slides = (int)value;
            }
            else if (string.Equals(name, "RevisionNumber"))
            {
                // This entry is numeric in GetPropertyType but is stored as a string.
                workbook.Version = value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            else if (string.Equals(name, "ScaleCrop"))
            {
                // The Boolean group needs an actual bool value; strings like "true" are not
                // converted.
                workbook.IsShared = (bool)value;
            }
            else if (string.Equals(name, "LinksUpToDate"))
            {
                workbook.IsLinked = (bool)value;
            }
            else if (string.Equals(name, "SharedDoc"))
            {
                workbook.HasHyperlinks = (bool)value;
            }
            else if (string.Equals(name, "HyperlinksChanged"))
            {
                workbook.IsTemplate = (bool)value;
            }
            else if (string.Equals(name, "LastPrinted"))
            {
                // The DateTime group needs a boxed DateTime; date strings are not parsed.
                workbook.CreatedDate = (DateTime)value;
            }
            else if (string.Equals(name, "CreatedDate"))
            {
                workbook.ModifiedDate = (DateTime)value;
            }
            else if (string.Equals(name, "LastSavedTime"))
            {
                workbook.PrintedDate = (DateTime)value;
            }
        }

        public string Name
        {
            get
            {
                return propertyName;
            }
        }

        public object Value
        {
            get
            {
                // Built-in values are always read live from the workbook model, so two wrappers
                // for the same name see each other's writes.
                if (isBuiltIn)
                {
                    return this.GetBuiltInValue(propertyName);
                }
                else
                {
                    // A linked property ignores its stored value whenever the link source is
                    // defined; the stored value is returned only when the source name is missing.
                    if (LinkToContent)
                    {
                        if (workbook.CalculationEngine.Workbook[LinkSource] == null)
                        {
                            return customProperty.k;
                        }

                        string strValue = workbook.CalculationEngine.Workbook[LinkSource].Text;
                        // Any text containing #REF! becomes the literal error text, before quote
                        // stripping or parsing.
                        if (strValue.Contains("#REF!"))
                        {
                            return "#REF!";
                        }

                        // One leading quote is removed, and a trailing quote is removed only if a
                        // leading one was present: "\"Sheet1!A1\"" becomes Sheet1!A1.
                        if (strValue.StartsWith("\""))
                        {
                            strValue = strValue.Substring(1);
                            if (strValue.EndsWith("\""))
                            {
                                strValue = strValue.Substring(0, strValue.Length - 1);
                            }
                        }

                        // The sheet name is everything before the first '!', so Sheet1!A1 gives
                        // Sheet1; text without '!' skips the lookup and ends in null.
                        int index = strValue.IndexOf('!');
                        if (index >= 0)
                        {
                            string sheetName = strValue.Substring(0, index);
                            // The whole reference text is parsed, but only its first row and
                            // column are used below, so a multi-cell range yields its top-left
                            // cell's value.
                            CellRange4 rangeReference = CellRange4.Parse(strValue);

                            foreach (IWorksheet2 worksheet in workbook.Worksheets)
                            {
                                // Sheet names are compared case-sensitively and by exact text; a
                                // name that matches no sheet falls through to null.
                                if (worksheet.Name.Equals(sheetName))
                                {
                                    return worksheet.GetValue(rangeReference.Row, rangeReference.Column, false, true);
                                }
                            }
                        }

                        return null;
                    }
                    return customProperty.k;
                }
            }

            set
            {
                // Built-in writes go to the workbook model and may throw for a value of the wrong
                // type (see SetBuiltInValue).
                if (isBuiltIn)
                {
                    this.SetBuiltInValue(propertyName, value);
                }
                else
                {
                    // Writes to a linked custom property are dropped without an error, since its
                    // value comes from the link.
                    if (!LinkToContent)
                    {
                        // The value is stored before the type checks, so a value of an unlisted
                        // type (for example a long) is still kept, while both type fields keep
                        // their previous values.
                        customProperty.k = value;

                        if (value is string)
                        {
                            propertyType = PropertyType.String;
                            customProperty.h = CellValueType.String;
                        }
                        else if (value is DateTime)
                        {
                            propertyType = PropertyType.DateTime;
                            customProperty.h = CellValueType.DateTime;
                        }
                        else if (value is int)
                        {
                            propertyType = PropertyType.Number;
                            customProperty.h = CellValueType.Int32;
                        }
                        else if (value is double)
                        {
                            propertyType = PropertyType.Double;
                            customProperty.h = CellValueType.Double;
                        }
                        else if (value is bool)
                        {
                            propertyType = PropertyType.Boolean;
                            customProperty.h = CellValueType.Boolean;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Built-ins are never linked; for custom properties the flag comes straight from the
        /// stored record.
        /// </summary>
        public bool LinkToContent
        {
            get
            {
                if (isBuiltIn)
                {
                    return false;
                }
                return customProperty.l;
            }
        }

        /// <summary>
        /// Null for built-ins; otherwise the name looked up in the calculation workbook by the
        /// Value getter.
        /// </summary>
        public string LinkSource
        {
            get
            {
                if (isBuiltIn)
                {
                    return null;
                }
                return customProperty.m;
            }
        }

        /// <summary>
        /// For linked custom properties the type is recomputed on each read by evaluating Value,
        /// and the result is saved in propertyType. If Value is null or of an unlisted type, the
        /// last saved type is returned.
        /// </summary>
        public PropertyType Type
        {
            get
            {
                if (!isBuiltIn)
                {
                    if (LinkToContent)
                    {
                        object value = Value;

                        if (value is string)
                        {
                            propertyType = PropertyType.String;
                        }
                        else if (value is DateTime)
                        {
                            propertyType = PropertyType.DateTime;
                        }
                        else if (value is int)
                        {
                            propertyType = PropertyType.Number;
                        }
                        else if (value is double)
                        {
                            propertyType = PropertyType.Double;
                        }
                        else if (value is bool)
                        {
                            propertyType = PropertyType.Boolean;
                        }
                    }
                }

                return propertyType;
            }
        }
    }

    // Represents a collection of custom IDocumentProperty objects.
    internal class WorkbookDocumentProperties : IDocumentPropertyCollection
    {
        /// <summary>
        /// Shared model; both lists below are its live lists, so changes made through here are seen
        /// at once by every other wrapper.
        /// </summary>
        private IWorkbook2 workbook;
        /// <summary>
        /// Chooses, for the lifetime of the collection, whether members act on the built-in name
        /// list or on the custom property records.
        /// </summary>
        private bool isBuiltIn;

        internal WorkbookDocumentProperties(Workbook workbook, bool isBuiltIn)
        {
            this.workbook = workbook.WorkbookModel;
            this.isBuiltIn = isBuiltIn;
        }

        // Gets a document property by its name.
        public IDocumentProperty this[string name]
        {
            get
            {
                // Returns a wrapper carrying the stored name, not the caller's spelling; that
                // matters because the built-in dispatch is case-sensitive.
                if (isBuiltIn)
                {
                    foreach (string builtInProperty in workbook.BuiltInDocumentProperties)
                    {
                        // Lookup ignores case using the current culture, while IndexOf (and so
                        // Remove) uses ordinal case-insensitive comparison; the two can differ for
                        // some culture-specific letters.
                        if (string.Equals(builtInProperty, name, StringComparison.CurrentCultureIgnoreCase))
                        {
                            return new DocumentProperty(workbook, builtInProperty);
                        }
                    }
                    return null;
                }
                else
                {
                    foreach (CustomDocumentProperty customProperty in workbook.CustomDocumentProperties)
                    {
                        if (string.Equals(customProperty.i, name, StringComparison.CurrentCultureIgnoreCase))
                        {
                            return new DocumentProperty(workbook, customProperty);
                        }
                    }
                    return null;
                }
            }
        }

        // Gets a document property from the collection by its index.
        public IDocumentProperty this[int index]
        {
            get
            {
                // Checks against Count of the selected list and throws IndexOutOfRangeException
                // for any index outside 0..Count-1.
                if (index < 0 || index >= Count)
                {
                    throw new IndexOutOfRangeException();
                }

                if (isBuiltIn)
                {
                    string cpn = workbook.BuiltInDocumentProperties[index];
                    return new DocumentProperty(workbook, cpn);
                }
                else
                {
                    CustomDocumentProperty cp = workbook.CustomDocumentProperties[index];
                    return new DocumentProperty(workbook, cp);
                }
            }
        }

        // Gets the number of document properties in the collection.
        public int Count
        {
            get
            {
                // Counts only the selected list.
                if (isBuiltIn)
                {
                    return workbook.BuiltInDocumentProperties.Count;
                }
                else
                {
                    return workbook.CustomDocumentProperties.Count;
                }
            }
        }

        // Returns whether the document property exists.
        public bool Contains(string name)
        {
            if (isBuiltIn)
            {
                foreach (string builtInProperty in workbook.BuiltInDocumentProperties)
                {
                    if (string.Equals(builtInProperty, name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                foreach (CustomDocumentProperty customProperty in workbook.CustomDocumentProperties)
                {
                    if (string.Equals(customProperty.i, name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// For built-ins the name list is emptied and then the model's own reset is called, so
        /// workbook members go back to the model's defaults; for custom properties only the records
        /// are dropped.
        /// </summary>
        public void Clear()
        {
            if (isBuiltIn)
            {
                workbook.BuiltInDocumentProperties.Clear();
                workbook.ResetDocumentProperties();
            }
            else
            {
                workbook.CustomDocumentProperties.Clear();
            }
        }

        /// <summary>
        /// Returns the position of the first name matching with ordinal, case-insensitive
        /// comparison, or -1 when none matches.
        /// </summary>
        public int IndexOf(string name)
        {
            if (isBuiltIn)
            {
                for (int i = 0; i < workbook.BuiltInDocumentProperties.Count; i++)
                {
                    if (string.Equals(workbook.BuiltInDocumentProperties[i], name, StringComparison.OrdinalIgnoreCase))
                    {
                        return i;
                    }
                }
                return -1;
            }
            else
            {
                for (int i = 0; i < workbook.CustomDocumentProperties.Count; i++)
                {
                    if (string.Equals(workbook.CustomDocumentProperties[i].i, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return i;
                    }
                }
                return -1;
            }
        }

        public void Remove(string name)
        {
            // An unknown name gives -1, which RemoveAt's range check turns into a silent no-op.
            int index = IndexOf(name);
            RemoveAt(index);
        }

        /// <summary>
        /// Puts the workbook member paired with a built-in name back to an empty value:
        /// string.Empty for text, 0 for numbers, false for flags and DateTime.MinValue for dates.
        /// The pairing must stay aligned with DocumentProperty.GetBuiltInValue and SetBuiltInValue.
        /// </summary>
        internal void ResetBuiltInProperty(string name)
        {
            if (string.Equals(name, "Template"))
            {
                workbook.Author = string.Empty;
            }
            else if (string.Equals(name, "NameOfApplication"))
            {
                workbook.Company = string.Empty;
            }
            else if (string.Equals(name, "Format"))
            {
                workbook.Format = string.Empty;
            }
            else if (string.Equals(name, "Manager"))
            {
                workbook.Manager = string.Empty;
            }
            else if (string.Equals(name, "Company"))
            {
                workbook.Category = string.Empty;
            }
            else if (string.Equals(name, "HyperlinkBase"))
            {
                workbook.Subject = string.Empty;
            }
            else if (string.Equals(name, "ApplicationVersion"))
            {
                workbook.Keywords = string.Empty;
            }
            else if (string.Equals(name, "Title"))
            {
                workbook.Title = string.Empty;
            }
            else if (string.Equals(name, "Subject"))
            {
                workbook.Description = string.Empty;
            }
            else if (string.Equals(name, "Author"))
            {
                workbook.ActiveSheetName = string.Empty;
            }
            else if (string.Equals(name, "Keywords"))
            {
                workbook.LastAuthor = string.Empty;
            }
            else if (string.Equals(name, "Comments"))
            {
                workbook.Comments = string.Empty;
            }
            else if (string.Equals(name, "LastSavedBy"))
            {
                workbook.Language = string.Empty;
            }
            else if (string.Equals(name, "Category"))
            {
                workbook.Owner = string.Empty;
            }
            else if (string.Equals(name, "ContentType"))
            {
                workbook.Location = string.Empty;
            }
            else if (string.Equals(name, "ContentStatus"))
            {
                workbook.Tags = string.Empty;
            }
            else if (string.Equals(name, "Language"))
            {
                workbook.Status = string.Empty;
            }
            else if (string.Equals(name, "DocumentVersion"))
            {
                workbook.Identifier = string.Empty;
            }
            else if (string.Equals(name, "TotalEditingTime"))
            {
                // Numeric members reset to zero.
                workbook.Revision = 0;
            }
            else if (string.Equals(name, "Pages"))
            {
                workbook.Pages = 0;
            }
            else if (string.Equals(name, "Words"))
            {
                workbook.Words = 0;
            }
            else if (string.Equals(name, "Characters"))
            {
                workbook.Characters = 0;
            }
            else if (string.Equals(name, "Security"))
            {
                workbook.Lines = 0;
            }
            else if (string.Equals(name, "Lines"))
            {
                workbook.Bytes = 0;
            }
            else if (string.Equals(name, "Paragraphs"))
            {
                workbook.Paragraphs = 0;
            }
            else if (string.Equals(name, "Slides"))
            {
                workbook.HiddenSlides = 0;
            }
            else if (string.Equals(name, "Notes"))
            {
                workbook.Notes = 0;
            }
            else if (string.Equals(name, "HiddenSlides"))
            {
                workbook.MultimediaClips = 0;
            }
            else if (string.Equals(name, "MMClips"))
            {
                workbook.Presentations = 0;
            }
            else if (string.Equals(name, "CharactersWithSpaces"))
            {
                workbook.Slides = 0;
            }
            else if (string.Equals(name, "RevisionNumber"))
            {
                // Cleared to empty text; read back through GetBuiltInValue it fails to parse and
                // is returned as empty text, not as a number.
                workbook.Version = string.Empty;
            }
            else if (string.Equals(name, "ScaleCrop"))
            {
                workbook.IsShared = false;
            }
            else if (string.Equals(name, "LinksUpToDate"))
            {
                workbook.IsLinked = false;
            }
            else if (string.Equals(name, "SharedDoc"))
            {
                workbook.HasHyperlinks = false;
            }
            else if (string.Equals(name, "HyperlinksChanged"))
            {
                workbook.IsTemplate = false;
            }
            else if (string.Equals(name, "LastPrinted"))
            {
                // Date members reset to DateTime.MinValue instead of null because they hold
                // non-nullable dates.
                workbook.CreatedDate = DateTime.MinValue;
            }
            else if (string.Equals(name, "CreatedDate"))
            {
                workbook.ModifiedDate = DateTime.MinValue;
            }
            else if (string.Equals(name, "LastSavedTime"))
            {
                workbook.PrintedDate = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Out-of-range indexes are ignored for both lists instead of throwing, unlike the int
        /// indexer.
        /// </summary>
        public void RemoveAt(int index)
        {
            if (isBuiltIn)
            {
                if (index >= 0 && index < workbook.BuiltInDocumentProperties.Count)
                {
                    // The name is read before removal because it is needed afterwards to pick the
                    // workbook member to reset.
                    string cpn = workbook.BuiltInDocumentProperties[index];
                    workbook.BuiltInDocumentProperties.RemoveAt(index);
                    this.ResetBuiltInProperty(cpn);
                }
            }
            else
            {
                if (index >= 0 && index < workbook.CustomDocumentProperties.Count)
                {
                    // Custom removal only drops the record; no workbook member is reset.
                    workbook.CustomDocumentProperties.RemoveAt(index);
                }
            }
        }
    }
}

#nullable restore
