/*
 * Loads spreadsheet parts stored as JSON into the workbook model: data validation rules, table
 * part ids, a drawing id, extension lists, and defined names. The extension lists carry
 * conditional formats, sparkline groups and further validations. Each reader derives from
 * JsonPartReader, sets PartName to the part it handles, and overrides ReadChildren,
 * ReadUnknownProperty or WriteTo to consume that part's content. DataValidationsReader and
 * DefinedNamesReader walk the token stream directly and find where each array or object ends by
 * comparing nesting depths. TablePartsReader and ExtLstReader2 first call ReadObject to get a
 * JsonArray of TableJsonNode objects and then walk that tree. Parsed objects go into collections
 * reached through the Worksheet3 or Workbook objects, and ExtLstReader2 reuses the static formula
 * and highlight-style helpers of DataValidationsReader so both validation paths build the same
 * formula values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GrapeCity.Documents.Excel.Reader;
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Streams the "dataValidations" array of one worksheet token by token and turns each element
    /// object into a DataValidation3 that is appended to the sheet's rule list. It also maps three
    /// collection-level properties through ReadUnknownProperty.
    /// </summary>
    internal class DataValidationsReader : JsonPartReader
    {
        private readonly Worksheet3 sheet;
        /// <summary>
        /// The sheet's Shapes2 collection; ReadUnknownProperty writes its IsDirty, Order and
        /// Version from collection-level properties.
        /// </summary>
        private DataValidationCollection validations;
        /// <summary>
        /// Cached reference to Shapes2.Rules, taken once in the constructor, so ReadChildren
        /// appends straight into the sheet's list without going back through the sheet.
        /// </summary>
        private IList<DataValidation3> rules;

        #region ctor

        /// <summary>
        /// Binds the reader to one sheet; the collection and its rule list are fetched here, so the
        /// sheet's Shapes2 must already exist when the reader is built.
        /// </summary>
        public DataValidationsReader(Worksheet3 sheet)
        {
            this.sheet = sheet;
            this.PartName = "dataValidations";
            this.validations = this.sheet.Shapes2;
            this.rules = this.sheet.Shapes2.Rules;
            this.Index = 2;
        }

        #endregion

        #region eventImpl
        /// <summary>
        /// Expects the reader to be positioned at the start of the validations array and consumes
        /// it up to and including the matching EndArray. Nesting is tracked relative to the
        /// starting depth d: rule objects close at d+1, the "c_" formula array closes at d+2,
        /// formula entry objects close at d+3 and their value arrays close at d+4. Those fixed
        /// offsets assume exactly this nesting shape.
        /// </summary>
        public override void ReadChildren(JsonReaderBase reader)
        {
            // Depth of the array token itself; every later break test is an offset from this
            // value, so the method works wherever in the document the array sits.
            int depth = reader.GetDepth();
            while (reader.Read())
            {
                // An EndArray at the starting depth is the close of the validations array; nested
                // arrays end at deeper levels and do not stop this loop.
                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && depth == reader.GetDepth())
                    break;

                // Each object directly in the array describes one validation rule; tokens of any
                // other kind at this level are skipped.
                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
                {
                    DataValidation3 rule = new DataValidation3();
                    // The three flags are cleared before any property is read, so a rule whose
                    // object omits allowBlank, showInputMessage or showErrorMessage keeps them
                    // false and does not depend on DataValidation3's own defaults.
                    rule.IgnoreBlank = false;
                    rule.InCellDropdown = false;
                    rule.ShowErrorMessage = false;
                    while (reader.Read())
                    {
                        // Only the EndObject at depth d+1 ends the rule; closing braces of nested
                        // objects such as the lossless block sit deeper and are passed over.
                        if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && reader.GetDepth() == depth + 1)
                            break;

                        if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            // ReadRaw returns the current token's value, here the property name;
                            // the Read* calls in each case then consume the value that follows it.
                            string propertyName = reader.ReadRaw() as string;
                            switch(propertyName)
                            {
                                case "type":
                                    // Enum.Parse is called with ignoreCase true, so "list" and
                                    // "List" both map; a name that is not a member of the enum
                                    // throws ArgumentException and aborts the whole part.
                                    rule.Type = (ValidationType)Enum.Parse(typeof(ValidationType), reader.ReadString(), true);
                                    break;
                                case "operator":
                                    rule.Operator = (ValidationOperator2)Enum.Parse(typeof(ValidationOperator2), reader.ReadString(), true);
                                    break;
                                case "errorStyle":
                                    rule.ErrorStyle = (ErrorStyle)Enum.Parse(typeof(ErrorStyle), reader.ReadString(), true);
                                    break;
                                case "imeMode":
                                    rule.ImeMode = (IMEModeType)Enum.Parse(typeof(IMEModeType), reader.ReadString(), true);
                                    break;
                                case "allowBlank":
                                    // allowBlank is stored in IgnoreBlank; the next three cases
                                    // copy the JSON booleans into the properties named in their
                                    // assignments.
                                    rule.IgnoreBlank = reader.ReadBool();
                                    break;
                                case "showDropDown":
                                    rule.ShowInputMessage = reader.ReadBool();
                                    break;
                                case "showInputMessage":
                                    rule.InCellDropdown = reader.ReadBool();
                                    break;
                                case "showErrorMessage":
                                    rule.ShowErrorMessage = reader.ReadBool();
                                    break;
                                case "errorTitle":
                                    rule.ErrorTitle = reader.ReadString();
                                    break;
                                case "error":
                                    rule.ErrorMessage = reader.ReadString();
                                    break;
                                case "promptTitle":
                                    rule.InputTitle = reader.ReadString();
                                    break;
                                case "prompt":
                                    // Only the prompt text goes through DecodeUnderscoreEscapes;
                                    // the titles and error message are stored exactly as read.
                                    rule.InputMessage = XmlHelper.DecodeUnderscoreEscapes(reader.ReadString()); //解码
                                    break;
                                case "sqref":
                                    rule.RangeAddress = reader.ReadString();
                                    break;
                                // The lossless value is an object whose highlightStyle entry is
                                // itself a JSON string that ParseHighlightStyle parses a second
                                // time.
                                case "lossless": //highlightStyle
                                    // String resolution is turned off so the highlightStyle text
                                    // is returned unchanged for the second parse.
                                    reader.ResolveStrings = false;
                                    reader.Read();
                                    // If lossless is not an object, only its single value token
                                    // was consumed by the Read above and nothing else is taken
                                    // from it.
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
                                    {
                                        // Depth of the lossless object's opening brace, used to
                                        // stop exactly at its closing brace and leave the outer
                                        // loop positioned on the next rule property.
                                        int innerDepth = reader.GetDepth();
                                        while (reader.Read())
                                        {
                                            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && innerDepth == reader.GetDepth())
                                                break;

                                            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
                                            {
                                                // Other properties inside the lossless object are
                                                // skipped; only highlightStyle sets the rule's Icon.
                                                if (reader.ReadRaw() is string && reader.ReadRaw() as string == "highlightStyle")
                                                {
                                                    rule.Icon = DataValidationsReader.ParseHighlightStyle(reader.ReadString());

                                                }
                                            }
                                        }
                                    }
                                    // Resolution is set back to true unconditionally after the
                                    // block, not to whatever value it held before the block.
                                    reader.ResolveStrings = true;
                                    break;
                                // The "c_" array holds one object per formula; each names its slot
                                // with "n_" and carries its value inside a nested "c_" array.
                                case "c_": //Formula1 and Formula2:
                                    while (reader.Read())
                                    {
                                        // The formula array's EndArray sits at depth d+2, two
                                        // levels below the validations array.
                                        if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && reader.GetDepth() == depth + 2)
                                            break;

                                        if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
                                        {
                                            // Formula1 is the default slot, so an entry without an
                                            // "n_" name, or with a name other than formula1 or
                                            // formula2, writes Formula1.
                                            FormulaSlot slot = FormulaSlot.Formula1;
                                            // Stays null unless a string, integer or float token
                                            // is found in the entry's value array; a null value
                                            // means the entry sets nothing.
                                            object value = null;
                                            while (reader.Read())
                                            {
                                                // The formula entry object closes at d+3; this ends
                                                // one entry and moves on to the next entry in the
                                                // array.
                                                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && reader.GetDepth() == depth + 3)
                                                    break;

                                                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
                                                {
                                                    string name = reader.ReadRaw() as string;
                                                    switch(name)
                                                    {
                                                        // The slot name is read as a string and compared
                                                        // exactly; an unrecognized name leaves slot as it
                                                        // was.
                                                        case "n_":
                                                            string propname = reader.ReadString();
                                                            switch(propname)
                                                            {
                                                                case "formula1":
                                                                    slot = FormulaSlot.Formula1;
                                                                    break;
                                                                case "formula2":
                                                                    slot = FormulaSlot.Formula2;
                                                                    break;
                                                            }
                                                            break;
                                                        case "c_":
                                                            // Scans the value array to its close at d+4, keeping
                                                            // only scalar tokens; if several scalars appear, the
                                                            // last one wins.
                                                            while (reader.Read())
                                                            {
                                                                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && reader.GetDepth() == depth + 4)
                                                                    break;

                                                                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.String || reader.GetTokenType() == Newtonsoft.Json.JsonToken.Integer || reader.GetTokenType() == Newtonsoft.Json.JsonToken.Float)
                                                                {
                                                                    // Integer and Float tokens are boxed as numbers and
                                                                    // later passed straight to SetFormula without the
                                                                    // string handling below.
                                                                    value = reader.ReadRaw();
                                                                }
                                                            }

                                                            break;
                                                    }

                                                }
                                            }
                                            // Entries with no scalar value, and entries whose
                                            // value is an empty string, leave the rule's formula
                                            // untouched.
                                            if(value!=null)
                                            {
                                                if( value is string text)
                                                {
                                                    if(!string.IsNullOrEmpty(text))
                                                    {
                                                        // XML escapes are undone before the quote checks, so
                                                        // an escaped quote at the start counts as a leading
                                                        // quote.
                                                        text = FormulaUtil.UnescapeXml(text);
                                                        // A leading double quote marks a literal text value;
                                                        // its handling depends on the rule's Type, which
                                                        // must therefore already have been read from an
                                                        // earlier property for this branch to see it.
                                                        if(text.StartsWith("\"", StringComparison.Ordinal))
                                                        {
                                                            if(rule.Type== ValidationType.Custom)
                                                            {
                                                                // For Custom rules the quoted text stays a formula:
                                                                // "\"abc\"" becomes "=\"abc\"", a formula that
                                                                // yields the text.
                                                                text="="+text;
                                                            }
                                                            else
                                                            {
                                                                // For other types the surrounding quotes are
                                                                // stripped: "\"Yes,No\"" (8 characters) becomes
                                                                // Substring(1, 6) = "Yes,No". A lone "\"" has length
                                                                // 1 and is kept as is, as is text with no closing
                                                                // quote.
                                                                if (text.Length>1 && text.EndsWith("\"", StringComparison.Ordinal))
                                                                {
                                                                    text=text.Substring(1, text.Length - 2);
                                                                }
                                                            }
                                                            rule.SetFormula(slot, text);
                                                        }
                                                        else
                                                        {
                                                            // Unquoted text goes through FormatFormulaValue,
                                                            // which yields a double for parseable Date or Time
                                                            // values and an "="-prefixed formula otherwise.
                                                            object formula = FormatFormulaValue(rule, text);
                                                            rule.SetFormula(slot, formula);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    rule.SetFormula(slot, value);

                                                }
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    // The rule is fully parsed either way, which keeps the reader positioned
                    // correctly, but it is only kept when the open options include styles.
                    if (Workbook.OpenOptions.IncludeStyles)
                        this.rules.Add(rule);
                }
            }
        }

        /// <summary>
        /// Parses a highlight-style JSON string such as one holding position, type, color and image
        /// into a new ColorMarker. The text is wrapped in a UTF-8 stream and read with a fresh
        /// reader from ReaderFactory, so it does not disturb the caller's reader. Unknown
        /// properties are ignored, and an empty object yields a marker with only the default color.
        /// </summary>
        public static ColorMarker ParseHighlightStyle(string s)
        {
            ColorMarker marker = new ColorMarker();
            using (MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(s)))
            using (JsonReaderBase jsonReader = ReaderFactory.Create(stream))
            {
                // Taken before the first Read, so the loop stops at the EndObject whose depth
                // equals the reader's starting depth, that is the closing brace of the top-level
                // object.
                int depth = jsonReader.GetDepth();
                while (jsonReader.Read())
                {
                    if (jsonReader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && depth == jsonReader.GetDepth())
                        break;

                    if (jsonReader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
                    {
                        switch (jsonReader.ReadRaw() as string)
                        {
                            case "position":
                                // A position that cannot be read as an integer falls back to
                                // ArrowPosition.None instead of failing the whole validation rule.
                                try
                                {
                                    marker.Position = (ArrowPosition)jsonReader.ReadInt();
                                }
                                catch (Exception)
                                {
                                    // Any exception type is caught here, so a missing value, a
                                    // non-numeric string or a reader error all give None.
                                    marker.Position = ArrowPosition.None;
                                }
                                break;
                            case "type":
                                // Unlike position, type has no fallback: a non-integer value
                                // throws out of ParseHighlightStyle and out of whichever reader
                                // called it.
                                marker.Kind = (HighlightType)jsonReader.ReadInt();
                                break;
                            case "color":
                                marker.Color = jsonReader.ReadString();
                                break;
                            case "image":
                                marker.ImageUrl = jsonReader.ReadString();
                                break;
                        }
                    }
                }
            }

            // A style without a color property gets the fixed "rgb(255, 0, 0)" string, so Color is
            // never null on the returned marker.
            if (marker.Color == null)
                marker.Color = "rgb(255, 0, 0)";

            return marker;
        }

        /// <summary>
        /// Handles properties of the validations part that are not the rule array: disablePrompts,
        /// xWindow and yWindow are copied into the collection's IsDirty, Order and Version. Any
        /// other name is ignored and its value is not consumed here.
        /// </summary>
        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string propertyName = reader.ReadRaw() as string;
                switch(propertyName)
                {
                    case "disablePrompts":
                        this.validations.IsDirty = reader.ReadBool();
                        break;
                    case "xWindow":
                        this.validations.Order = reader.ReadInt();
                        break;
                    case "yWindow":
                        this.validations.Version = reader.ReadInt();
                        break;
                }
            }
        }

        /// <summary>
        /// Turns an unquoted validation formula text into the value passed to SetFormula. For Date
        /// and Time rules, text that parses as a double under InvariantFormats.e is returned as
        /// that number, for example "45000.5" becomes 45000.5. All other text, including
        /// unparseable dates and every other rule type, is returned as a formula string with a
        /// leading "=".
        /// </summary>
        public static object FormatFormulaValue(DataValidation3 rule, string s)
        {
            if (rule.Type == ValidationType.Date || rule.Type == ValidationType.Time)
            {
                double d;
                // NumberStyles.Float allows a sign, a decimal point, an exponent and surrounding
                // white space, so "1.5E3" parses to 1500 but a thousands separator such as "1,500"
                // does not.
                if(double.TryParse(s, NumberStyles.Float, InvariantFormats.e, out d))
                {
                    return d;
                }
            }

            // Example: a Whole rule with text "A1*2" returns "=A1*2"; a Date rule with text
            // "TODAY()" fails the parse and also returns "=TODAY()".
            return "=" + s;
        }

        #endregion
    }

    /// <summary>
    /// Collects the relationship ids of a sheet's table parts into a list supplied by the caller,
    /// who owns the list and resolves the ids afterwards.
    /// </summary>
    internal class TablePartsReader : JsonPartReader
    {
        #region ctor
        private readonly Worksheet3 sheet;
        /// <summary>
        /// Shared with the caller; ids are appended, never cleared, so reading the part twice into
        /// the same list yields duplicates.
        /// </summary>
        List<string> tableIds;

        public TablePartsReader(Worksheet3 sheet, List<string> tableIds)
        {
            this.sheet = sheet;
            this.tableIds = tableIds;
            this.PartName = "tableParts";
            this.Index = 2;
        }

        #endregion

        #region eventImpl
        public override void ReadChildren(JsonReaderBase reader)
        {
            // The whole part is materialized at once with ReadObject, and each element is
            // inspected as a TableJsonNode; other element kinds are skipped.
            foreach (object obj in reader.ReadObject() as JsonArray)
            {
                TableJsonNode elem = obj as TableJsonNode;
                if (elem != null)
                {
                    // Only "tablePart" nodes count, and every "r:id" property on such a node is
                    // added, so a node normally contributes one id in document order.
                    if (elem.Name == "tablePart")
                    {
                        foreach (JsonProperty atr in elem.Properties)
                        {
                            if (atr.Name == "r:id")
                            {
                                // The value is taken with as string, so a non-string id is added
                                // as null.
                                tableIds.Add(atr.Value as string);
                            }
                        }
                    }
                }
            }
        } 
        #endregion
    }

    /// <summary>
    /// Reads the drawing part of a sheet, taking its relationship id from the "r:id" property.
    /// </summary>
    internal class DrawingReader : JsonPartReader
    {

        #region ctor

        private readonly Worksheet3 sheet;
        string drawingId;

        public DrawingReader(Worksheet3 sheet, string drawingId)
        {
            this.sheet = sheet;
            this.drawingId = drawingId;
            this.PartName = "drawing";
            this.Index = 2;
        }

        #endregion

        #region eventImpl
        /// <summary>
        /// Called with the reader on a property name; the name is compared to "r:id" and, if it
        /// matches, the following string value becomes drawingId. A null property name would make
        /// the Equals call throw.
        /// </summary>
        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            if ((reader.ReadRaw() as string).Equals("r:id"))
            {
                drawingId = reader.ReadString();
            }
        } 
        #endregion
    }

    /// <summary>
    /// Reads a sheet's extension list, where each "ext" node can hold conditional formattings,
    /// sparkline groups and data validations. Each kind is parsed from the materialized node tree
    /// by its own private method, and only when the open options include styles.
    /// </summary>
    internal class ExtLstReader2 : JsonPartReader
    {
        #region ctor

        private readonly Worksheet3 sheet;
        private IFormatConditions2 conditions;
        private DataValidationCollection validations;
        /// <summary>
        /// Map from rule id to conditional format rule, supplied by the caller; the data bar and
        /// icon set rules found here are added under their Name.
        /// </summary>
        private Dictionary<string, ConditionalFormatRule2> rules;

        /// <summary>
        /// The caller's dictionary is kept by reference, so rules added while reading are visible
        /// to the caller after the part is read.
        /// </summary>
        public ExtLstReader2(Worksheet3 sheet, Dictionary<string, ConditionalFormatRule2> rules)
        {
            this.sheet = sheet;
            this.PartName = "extLst";
            this.conditions = this.sheet.Cells2;
            this.rules = rules;
            this.validations = this.sheet.Shapes2;
            this.Index = 2;
        }

        #endregion

        #region eventImpl
        /// <summary>
        /// Materializes the extension list as a JsonArray, then for each "ext" node dispatches
        /// every child node by name. Children with other names are ignored, and every branch is
        /// skipped when styles are not included.
        /// </summary>
        public override void ReadChildren(JsonReaderBase reader)
        {
            foreach (object obj in reader.ReadObject() as JsonArray)
            {
                TableJsonNode elem = obj as TableJsonNode;
                if (elem != null)
                {
                    if (elem.Name == "ext")
                    {
                        // The children of an ext node are taken from its "c_" property; an ext
                        // node without that property, or with a non-array value, contributes
                        // nothing.
                        JsonArray cs = elem.Properties["c_"] as JsonArray;
                        if (cs != null)
                        {
                            foreach (object cso in cs)
                            {
                                if (cso is TableJsonNode)
                                {
                                    TableJsonNode cs2 = (TableJsonNode)cso;
                                    if (cs2.Name == "conditionalFormattings" && Workbook.OpenOptions.IncludeStyles)
                                    {
                                        this.ReadConditionalFormattings(cs2);
                                    }
                                    else if (cs2.Name == "sparklineGroups" && Workbook.OpenOptions.IncludeStyles)
                                    {
                                        this.ReadSparklineGroups(cs2);
                                    }
                                    else if (cs2.Name == "dataValidations" && Workbook.OpenOptions.IncludeStyles)
                                    {
                                        this.ReadDataValidations(cs2);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Replaces the sheet's sparkline group list with a fresh one and fills it from the
        /// "sparklineGroup" children of the node. Each group's attributes are copied into the
        /// properties named in the assignments below, its color children set the color properties,
        /// and its "sparklines" child builds one SparklineItem per sparkline. Data ranges are
        /// resolved by evaluating the stored formulas through the workbook's calculation engine.
        /// </summary>
        private void ReadSparklineGroups(TableJsonNode elem)
        {
            // Assigned before the children are checked, so even a node with no children leaves the
            // sheet with an empty, non-null group list.
            this.sheet.Errors.Groups = new List<SparklineGroup2>();
            JsonArray cs = elem.Children;
            if(cs!=null)
            {
                foreach (object obj in cs)
                {
                    if (obj != null && obj is TableJsonNode && (obj as TableJsonNode).Name == "sparklineGroup")
                    {
                        SparklineGroup2 sparkGroup = new SparklineGroup2(this.sheet.Errors);
                        // The default blank display is Zero; displayEmptyCellsAs overrides it only
                        // for "gap" and "span", and any other value keeps Zero.
                        sparkGroup.DisplayBlanks = DisplayBlanksAs.Zero;
                        foreach (JsonProperty atr in (obj as TableJsonNode).Properties)
                        {
                            string ann = atr.Name;
                            if (ann == "manualMax")
                            {
                                // Attributes are read in document order, and each one writes the
                                // single property named in its own branch.
                                sparkGroup.ManualMin = atr.DoubleValue;
                            }
                            else if (ann == "manualMin")
                            {
                                sparkGroup.ManualMax = atr.DoubleValue;
                            }
                            else if(ann=="lineWeight")
                            {
                                sparkGroup.LineWidth = atr.DoubleValue;
                            }
                            else if(ann=="type")
                            {
                                string anno = atr.StringValue;
                                // "column" and "line" are matched exactly; any other type string,
                                // including an empty one, selects ColumnStacked100.
                                if (anno == "column")
                                    sparkGroup.SparkType = SparkType.Column;
                                else if (anno == "line")
                                    sparkGroup.SparkType = SparkType.Line;
                                else
                                    sparkGroup.SparkType = SparkType.ColumnStacked100;
                            }
                            else if(ann=="displayEmptyCellsAs")
                            {
                                string anno = atr.StringValue;
                                if (anno == "gap")
                                    sparkGroup.DisplayBlanks = DisplayBlanksAs.NotPlotted;
                                else if (anno == "span")
                                    sparkGroup.DisplayBlanks = DisplayBlanksAs.Interpolated;
                            }
                            else if (ann == "markers")
                            {
                                // Flag attributes count as set only when their integer value is
                                // exactly 1; 0, 2 or -1 all give false.
                                int anno = atr.IntValue;
                                sparkGroup.ShowFirst = (anno == 1);
                            }
                            else if (ann == "high")
                            {
                                int anno = atr.IntValue;
                                sparkGroup.ShowLast = (anno == 1);
                            }
                            else if (ann == "low")
                            {
                                int anno = atr.IntValue;
                                sparkGroup.ShowHigh = (anno == 1);
                            }
                            else if (ann == "first")
                            {
                                int anno = atr.IntValue;
                                sparkGroup.ShowLow = (anno == 1);
                            }
                            else if (ann == "last")
                            {
                                int anno = atr.IntValue;
                                sparkGroup.ShowNegative = (anno == 1);
                            }
                            else if (ann == "negative")
                            {
                                int anno = atr.IntValue;
                                sparkGroup.ShowMarkers = (anno == 1);
                            }
                            else if (ann == "displayXAxis")
                            {
                                int anno = atr.IntValue;
                                sparkGroup.ShowAxis = (anno == 1);
                            }
                            else if (ann == "displayHidden")
                            {
                                int anno = atr.IntValue;
                                sparkGroup.ShowHiddenData = (anno == 1);
                            }
                            else if (ann == "minAxisType")
                            {
                                string anno = atr.StringValue;
                                sparkGroup.AxisGroupMin = anno;
                            }
                            else if (ann == "maxAxisType")
                            {
                                string anno = atr.StringValue;
                                sparkGroup.AxisGroupMax = anno;
                            }
                            else if (ann == "rightToLeft")
                            {
                                int anno = atr.IntValue;
                                sparkGroup.Locked = (anno == 1);
                            }
                            else if(ann=="dateAxis")
                            {
                                int anno = atr.IntValue;
                                sparkGroup.RightToLeft = (anno == 1);
                            }
                        }

                        // This loop reads Children directly without a null check, so a group node
                        // is expected to have a child array.
                        JsonArray cds = (obj as TableJsonNode).Children;
                        // Group-level formula from an "f" child; it is only applied when the "f"
                        // child comes before the "sparklines" child, because it is evaluated while
                        // that child is processed.
                        string sqTemp = null;
                        foreach(object dto in cds)
                        {
                            if (dto != null && dto is TableJsonNode)
                            {
                                TableJsonNode e2 = dto as TableJsonNode;
                                if (e2.Name == "colorSeries")
                                {
                                    // ReadColorValue builds the ExcelColor from the child node;
                                    // each color child writes the single property named in its own
                                    // branch.
                                    ExcelColor ps = JsonModelHelper.ReadColorValue(e2);
                                    sparkGroup.LineColor = ps;
                                }
                                else if(e2.Name=="colorNegative")
                                {
                                    ExcelColor ps = JsonModelHelper.ReadColorValue(e2);
                                    sparkGroup.MarkerColor = ps;
                                }
                                else if (e2.Name == "colorAxis")
                                {
                                    ExcelColor ps = JsonModelHelper.ReadColorValue(e2);
                                    sparkGroup.FirstPointColor = ps;
                                }
                                else if (e2.Name == "colorMarkers")
                                {
                                    ExcelColor ps = JsonModelHelper.ReadColorValue(e2);
                                    sparkGroup.LastPointColor = ps;
                                }
                                else if (e2.Name == "colorFirst")
                                {
                                    ExcelColor ps = JsonModelHelper.ReadColorValue(e2);
                                    sparkGroup.HighPointColor = ps;
                                }
                                else if (e2.Name == "colorLast")
                                {
                                    ExcelColor ps = JsonModelHelper.ReadColorValue(e2);
                                    sparkGroup.LowPointColor = ps;
                                }
                                else if (e2.Name == "colorHigh")
                                {
                                    ExcelColor ps = JsonModelHelper.ReadColorValue(e2);
                                    sparkGroup.NegativePointColor = ps;
                                }
                                else if (e2.Name == "colorLow")
                                {
                                    ExcelColor ps = JsonModelHelper.ReadColorValue(e2);
                                    sparkGroup.MarkersColor = ps;
                                }
                                else if (e2.Name == "f")
                                {
                                    // Only the first child of the "f" node is used, and only when
                                    // it is a string.
                                    if (e2.Children != null && e2.Children.Count > 0)
                                    {
                                        object o = e2.Children[0];
                                        if (o is string)
                                        {
                                            sqTemp = o as string;
                                        }
                                    }
                                }
                                else if (e2.Name == "sparklines")
                                {
                                    // Each "sparklines" child starts a new item list, so if a
                                    // group had two such children only the items of the last one
                                    // would remain.
                                    sparkGroup.Items = new List<SparklineItem>();
                                    foreach (object o in e2.Children)
                                    {
                                        if (o != null && o is TableJsonNode)
                                        {
                                            TableJsonNode spark = (TableJsonNode)o;
                                            if (spark.Name == "sparkline")
                                            {
                                                SparklineItem sparkline = new SparklineItem(this.sheet.Errors);
                                                JsonArray items = spark.Children;
                                                // The per-sparkline formula text; empty means none
                                                // was seen yet, so "f" must precede "sqref" inside a
                                                // sparkline for its data range to be set.
                                                string f = "";
                                                foreach (object o3 in items)
                                                {
                                                    if (o3 != null && o3 is TableJsonNode)
                                                    {
                                                        TableJsonNode child = (TableJsonNode)o3;
                                                        if (child.Name == "f")
                                                        {
                                                            if (child.Children != null && child.Children.Count > 0)
                                                            {
                                                                object ot = child.Children[0];
                                                                if (ot is string)
                                                                {
                                                                    f = ot as string;
                                                                }
                                                            }
                                                        }
                                                        else if(child.Name=="sqref")
                                                        {
                                                            if(child.Children!=null && child.Children.Count>0)
                                                            {
                                                                object ot = child.Children[0];
                                                                if (ot is string)
                                                                {
                                                                    // The sparkline's cell location comes from sqref;
                                                                    // the formula is then evaluated relative to that
                                                                    // location.
                                                                    sparkline.Location = CellRange4.Parse(ot as string);
                                                                    if (f != "")
                                                                    {
                                                                        // EvaluateDefinedName resolves the formula text at
                                                                        // the given row and column; the result is cast to
                                                                        // CalcReferenceBase and its first range is taken, so
                                                                        // extra ranges are dropped and a result with no
                                                                        // ranges would throw.
                                                                        CellReference r = ((CalcReferenceBase)this.sheet.Workbook2.CalculationEngine.EvaluateDefinedName(f, sparkline.Location.Row, sparkline.Location.Column)).Ranges.ToList<CellReference>()[0];
                                                                        // A reference to the sheet being read is stored
                                                                        // without a sheet name, so it stays relative to the
                                                                        // owning sheet; references to other sheets keep
                                                                        // their name.
                                                                        if (r.SheetName == this.sheet.Name)
                                                                            r.SheetName = null;
                                                                        sparkline.DataRange = r;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                sparkGroup.Items.Add(sparkline);
                                            }
                                        }
                                    }
                                    // The group range is evaluated at the first sparkline's
                                    // location, so at least one sparkline must exist; groups
                                    // without sparklines keep no group range.
                                    if (sqTemp != null && sparkGroup.Items.Count > 0)
                                    {
                                        var sparkline2 = sparkGroup.Items[0];
                                        CalcReferenceBase groupRef = ((CalcReferenceBase)this.sheet.Workbook2.CalculationEngine.EvaluateDefinedName(sqTemp, sparkline2.Location.Row, sparkline2.Location.Column));
                                        sparkGroup.DataRange = groupRef.Ranges.ToList<CellReference>()[0];
                                        // Whether to drop the sheet name is decided from the first
                                        // sparkline's own data range, not from the group range;
                                        // that first sparkline must therefore have a data range.
                                        if (sparkline2.DataRange.SheetName == this.sheet.Name)
                                        {
                                            // DataRange is copied into a local, changed and
                                            // assigned back, which matters if CellReference is a
                                            // value type whose property returns a copy.
                                            var groupRange = sparkGroup.DataRange;
                                            groupRange.SheetName = null;
                                            sparkGroup.DataRange = groupRange;
                                        }
                                    }
                                }
                            }
                        }

                        // Every group node yields a group, even one with no recognized attributes
                        // or children.
                        this.sheet.Errors.Groups.Add(sparkGroup);
                    }
                }

                // Reverse is called once, after every group of this node has been added.
                this.sheet.Errors.Groups.Reverse();
            }
        }

        /// <summary>
        /// Builds data bar and icon set rules from "conditionalFormatting" nodes. Each such node
        /// contributes at most one rule: its last recognized cfRule, with the ranges from its sqref
        /// child and the suspended flag from its pivot attribute. The rule is added to the caller's
        /// dictionary under its id only when a sqref was found. Other rule types and other child
        /// names are ignored.
        /// </summary>
        private void ReadConditionalFormattings(TableJsonNode elem)
        {
            JsonArray cds = elem.Properties["c_"] as JsonArray;
            if (cds != null)
            {
                foreach (object cso in cds)
                {
                    TableJsonNode cs = cso as TableJsonNode;
                    if (cs != null)
                    {
                        if (cs.Name == "conditionalFormatting")
                        {
                            // Holds the rule built from this formatting node; a later dataBar or
                            // iconSet cfRule replaces an earlier one.
                            ConditionalFormatRule2 blank = null;
                            // Applies-to ranges from the sqref child; when null, the rule is built
                            // but not kept.
                            RangeList sqr = null;
                            JsonArray cds2 = cs.Properties["c_"] as JsonArray;
                            if (cds2 != null)
                            {
                                foreach (object cso2 in cds2)
                                {
                                    TableJsonNode cs2 = cso2 as TableJsonNode;
                                    if (cs2 != null)
                                    {
                                        if (cs2.Name == "cfRule")
                                        {
                                            // The rule kind is read from the cfRule's type
                                            // attribute; the id attribute becomes the Name used as
                                            // the dictionary key.
                                            if (cs2.Properties["type"] as string == "dataBar")
                                            {
                                                DataBarRule2 db = new DataBarRule2();
                                                db.Type = ConditionalRuleType.DataBar;
                                                ((ConditionalFormatRule2)db).Name = cs2.Properties["id"] as string;
                                                JsonArray cds3 = cs2.Properties["c_"] as JsonArray;
                                                if (cds3 != null)
                                                {
                                                    foreach (object o in cds3)
                                                    {
                                                        TableJsonNode e2 = o as TableJsonNode;
                                                        if (e2 != null && e2.Name == "dataBar")
                                                        {
                                                            foreach (JsonProperty atr in e2.Properties)
                                                            {
                                                                if (atr.Name == "gradient")
                                                                {
                                                                    // Any gradient value other than the string "0"
                                                                    // counts as true, including a non-string value,
                                                                    // since that makes the as-cast produce null.
                                                                    db.UseAutoRange = atr.Value as string != "0";
                                                                }
                                                                else if (atr.Name == "minLength")
                                                                {
                                                                    // Convert.ToInt32 accepts a number or a numeric
                                                                    // string; a non-numeric string throws
                                                                    // FormatException.
                                                                    db.MinPercent = Convert.ToInt32(atr.Value);
                                                                }
                                                                else if (atr.Name == "maxLength")
                                                                {
                                                                    db.MaxPercent = Convert.ToInt32(atr.Value);
                                                                }
                                                                else if (atr.Name == "border")
                                                                {
                                                                    db.SolidFill = atr.Value as string != "0";
                                                                }
                                                                else if (atr.Name == "direction")
                                                                {
                                                                    // Enum names are matched ignoring case; an unknown
                                                                    // direction or axisPosition throws.
                                                                    db.Direction = (TextDirection2)Enum.Parse(typeof(TextDirection2), atr.Value as string, true);
                                                                }
                                                                else if (atr.Name == "negativeBarBorderColorSameAsPositive")
                                                                {
                                                                    db.UseBaseBorder = (atr.Value as string != "0");
                                                                }
                                                                else if (atr.Name == "negativeBarColorSameAsPositive")
                                                                {
                                                                    db.UseNegativeFill = (atr.Value as string != "0");
                                                                }
                                                                else if (atr.Name == "axisPosition")
                                                                {
                                                                    db.AxisPosition = (AutoOrNoneMode)Enum.Parse(typeof(AutoOrNoneMode), atr.Value as string, true);
                                                                }
                                                                else if (atr.Name == "c_")
                                                                {
                                                                    // The dataBar node's nested children are reached as
                                                                    // a "c_" property value; each child is dispatched by
                                                                    // name to a color or threshold.
                                                                    JsonArray newCtk = atr.Value as JsonArray;
                                                                    if (newCtk != null)
                                                                    {
                                                                        foreach (object newObj in newCtk)
                                                                        {
                                                                            TableJsonNode newCti = newObj as TableJsonNode;
                                                                            if (newCti != null)
                                                                            {
                                                                                if (newCti.Name == "color")
                                                                                {
                                                                                    db.BarFill = JsonModelHelper.ReadColorValue(newCti);
                                                                                }
                                                                                else if (newCti.Name == "cfvo")
                                                                                {
                                                                                    // A threshold takes its kind from type and its value
                                                                                    // from val, written as "=" plus the value, so val 50
                                                                                    // becomes "=50".
                                                                                    ConditionalValue cv = new ConditionalValue();
                                                                                    object v1;
                                                                                    if ((v1=newCti.Properties["type"])!=null)
                                                                                        cv.kind = (ColorScaleValueType)Enum.Parse(typeof(ColorScaleValueType), v1 as string, true);
                                                                                    if ((v1 = newCti.Properties["val"]) != null)
                                                                                        cv.Value = "=" + v1;
                                                                                    object o4 = newCti.Properties["c_"];
                                                                                    // When the cfvo has a child node whose own "c_"
                                                                                    // array is non-empty, the first entry of that array
                                                                                    // replaces any val, e.g. "A1" gives "=A1".
                                                                                    if (o4 != null && o4 is JsonArray && (o4 as JsonArray).Count > 0
                                                                                            && (o4 as JsonArray)[0] != null
                                                                                            && (o4 as JsonArray)[0] is TableJsonNode)
                                                                                    {
                                                                                        object o5 = ((o4 as JsonArray)[0] as TableJsonNode).Properties["c_"];
                                                                                        if (o5 != null && o5 is JsonArray && (o5 as JsonArray).Count > 0)
                                                                                            cv.Value = "=" + (o5 as JsonArray)[0];
                                                                                    }

                                                                                    // Thresholds are appended in document order, so the
                                                                                    // first cfvo is the minimum and the second the
                                                                                    // maximum.
                                                                                    db.Thresholds.Add(cv);
                                                                                }
                                                                                else if (newCti.Name == "borderColor")
                                                                                {
                                                                                    db.BorderColor = JsonModelHelper.ReadColorValue(newCti);
                                                                                }
                                                                                else if (newCti.Name == "negativeFillColor")
                                                                                {
                                                                                    db.NegativeFill = JsonModelHelper.ReadColorValue(newCti);
                                                                                }
                                                                                else if (newCti.Name == "negativeBorderColor")
                                                                                {
                                                                                    db.NegativeBorderColor = JsonModelHelper.ReadColorValue(newCti);
                                                                                }
                                                                                else if (newCti.Name == "axisColor")
                                                                                {
                                                                                    db.AxisColor = JsonModelHelper.ReadColorValue(newCti);
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                blank = db;
                                            }
                                            else if (cs2.Properties["type"] as string == "iconSet")
                                            {
                                                IconSetRule2 iset = new IconSetRule2();
                                                iset.Type = ConditionalRuleType.IconSet;
                                                ((ConditionalFormatRule2)iset).Name = cs2.Properties["id"] as string;
                                                object o1 = null;
                                                // Priority is set only when present; Convert.ToInt32
                                                // accepts both numeric strings and numbers.
                                                if ((o1 = cs2.Properties["priority"]) != null)
                                                {
                                                    ((ConditionalFormatRule2)iset).Priority = Convert.ToInt32(o1);
                                                }
                                                JsonArray cds3 = cs2.Properties["c_"] as JsonArray;
                                                if (cds3 != null)
                                                {
                                                    foreach (object o in cds3)
                                                    {
                                                        TableJsonNode e2 = o as TableJsonNode;
                                                        if (e2 != null && e2.Name == "iconSet")
                                                        {
                                                            bool crs = false;

                                                            // o1 is reused for every optional attribute; each
                                                            // null check reads the newly fetched value.
                                                            if((o1=e2.Properties["iconSet"])!=null)
                                                            {
                                                                // The icon set name goes through
                                                                // IconSetTable.ParseIconSet; the result is stored in
                                                                // PriorityIndex.
                                                                iset.PriorityIndex = IconSetTable.ParseIconSet(o1 as string);
                                                            }

                                                            if((o1=e2.Properties["custom"])!=null)
                                                            {
                                                                // The custom flag is held until the thresholds and
                                                                // icons are read and is applied only then.
                                                                crs = JsonModelHelper.ToBool(o1);
                                                            }

                                                            if ((o1 = e2.Properties["showValue"]) != null)
                                                            {
                                                                // ToBool converts the showValue attribute, and the
                                                                // result is stored in HideValues.
                                                                iset.HideValues = JsonModelHelper.ToBool(o1);
                                                            }

                                                            JsonArray cds4 = e2.Properties["c_"] as JsonArray;
                                                            if (cds4 != null)
                                                            {
                                                                List<ConditionalValue> cvs = new List<ConditionalValue>();
                                                                List<IconSetSelection> alreadyIss = new List<IconSetSelection>();
                                                                foreach (object o4 in cds4)
                                                                {
                                                                    TableJsonNode e3 = o4 as TableJsonNode;
                                                                    if (e3 != null)
                                                                    {
                                                                        if (e3.Name == "cfvo")
                                                                        {
                                                                            ConditionalValue cv = new ConditionalValue();
                                                                            if((o1=e3.Properties["type"])!=null)
                                                                            {
                                                                                cv.kind = (ColorScaleValueType)Enum.Parse(typeof(ColorScaleValueType), o1 as string, true);
                                                                            }

                                                                            if((o1=e3.Properties["gte"])!=null)
                                                                            {
                                                                                // gte goes through Convert.ToInt32 and then
                                                                                // Convert.ToBoolean, so "1" gives true, "0" gives
                                                                                // false and any other nonzero number gives true.
                                                                                cv.isInclusive = Convert.ToBoolean(Convert.ToInt32((o1)));
                                                                            }

                                                                            JsonArray cds5 = e3.Properties["c_"] as JsonArray;
                                                                            if(cds5!=null)
                                                                            {
                                                                                foreach (object o5 in cds5)
                                                                                {
                                                                                    TableJsonNode e4 = o5 as TableJsonNode;
                                                                                    if (e4 != null)
                                                                                    {
                                                                                        if (e4.Name == "f")
                                                                                        {
                                                                                            JsonArray cds7 = e4.Properties["c_"] as JsonArray;
                                                                                            if (cds7 != null)
                                                                                            {
                                                                                                foreach (object o7 in cds7)
                                                                                                {
                                                                                                    // Every string in the "f" node's value array
                                                                                                    // overwrites the last, so the final string wins and
                                                                                                    // is stored with a leading "=".
                                                                                                    string infex = o7 as string;
                                                                                                    if (infex != null)
                                                                                                    {
                                                                                                        cv.Value = "=" + infex;
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }

                                                                            // Each cfvo yields a threshold even when it has no
                                                                            // value, so threshold positions match the order of
                                                                            // cfvo nodes.
                                                                            cvs.Add(cv);
                                                                        }
                                                                        else if (e3.Name == "cfIcon")
                                                                        {
                                                                            // A cfIcon overrides one icon: its set comes from
                                                                            // ParseIconSet and its index from iconId; the
                                                                            // selections are kept in document order.
                                                                            IconSetSelection bis = new IconSetSelection();
                                                                            if ((o1 = e3.Properties["iconSet"]) != null)
                                                                            {
                                                                                bis.IconSet = IconSetTable.ParseIconSet(o1 as string);
                                                                            }

                                                                            if ((o1 = e3.Properties["iconId"]) != null)
                                                                            {
                                                                                bis.IconIndex = Convert.ToInt32(o1);
                                                                            }
                                                                            alreadyIss.Add(bis);
                                                                        }
                                                                    }
                                                                }

                                                                // Both lists replace any earlier ones, but only when
                                                                // the iconSet node has a "c_" array; otherwise the
                                                                // rule keeps its defaults.
                                                                iset.Thresholds = cvs;
                                                                iset.IconStates = new CellList(alreadyIss.ToArray());

                                                                // IsCustom is only ever set to true here, never
                                                                // cleared.
                                                                if (crs)
                                                                {
                                                                    iset.IsCustom = true;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                blank = iset;

                                            }
                                        }
                                        else if(cs2.Name=="sqref")
                                        {
                                            JsonArray cds3 = cs2.Properties["c_"] as JsonArray;
                                            if (cds3 != null)
                                            {
                                                foreach (object o in cds3)
                                                {
                                                    string s = o as string;
                                                    if (s != null)
                                                    {
                                                        // Ranges are separated by spaces, so "A1:A10 C1:C10"
                                                        // gives two ranges; if several strings appear, the
                                                        // last parsed one wins.
                                                        sqr = RangeList.Parse(s, RangeSeparator.Space);
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }
                            }

                            if (blank != null)
                            {
                                // The pivot attribute, when present, becomes IsSuspended through
                                // ToBool.
                                if (cs.Properties["pivot"] != null)
                                {
                                    blank.IsSuspended = JsonModelHelper.ToBool(cs.Properties["pivot"]);
                                }
                                if (sqr != null)
                                {
                                    blank.AppliesTo = sqr;
                                    // Dictionary.Add throws ArgumentException when another rule
                                    // already used the same id and ArgumentNullException when the
                                    // id is null.
                                    this.rules.Add(blank.Name, blank);
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Builds DataValidation3 rules from the "dataValidation" nodes of an extension list and
        /// appends them to the sheet's validation rules. It mirrors
        /// DataValidationsReader.ReadChildren over a node tree: the same flag defaults, the same
        /// formula handling, and the shared FormatFormulaValue and ParseHighlightStyle helpers.
        /// </summary>
        private void ReadDataValidations(TableJsonNode elem)
        {
            JsonArray cds = elem.Properties["c_"] as JsonArray;
            if(cds!=null)
            {
                foreach(object o3 in cds)
                {
                    TableJsonNode e2 = o3 as TableJsonNode;
                    if(e2!=null)
                    {
                        if(e2.Name=="dataValidation")
                        {
                            // The flags start false, so attributes absent from the node leave them
                            // off, as in the streaming reader.
                            DataValidation3 rc = new DataValidation3();
                            rc.IgnoreBlank = false;
                            rc.InCellDropdown = false;
                            rc.ShowErrorMessage = false;
                            foreach (JsonProperty atr in e2.Properties)
                            {
                                if (atr.Name == "allowBlank")
                                {
                                    // Flag attributes are strings here; any value other than "0"
                                    // counts as true.
                                    rc.IgnoreBlank = (atr.StringValue != "0");
                                }
                                else if (atr.Name == "showErrorMessage")
                                {
                                    rc.ShowErrorMessage = (atr.StringValue != "0");
                                }
                                else if (atr.Name == "showInputMessage")
                                {
                                    rc.InCellDropdown = (atr.StringValue != "0");
                                }
                                else if (atr.Name == "sqref")
                                {
                                    rc.RangeAddress = atr.StringValue;
                                }
                                else if (atr.Name == "type")
                                {
                                    // Enum names match ignoring case; an unknown type, operator,
                                    // error style or IME mode throws and stops the extension list.
                                    rc.Type = (ValidationType)(Enum.Parse(typeof(ValidationType), atr.StringValue, true));
                                }
                                else if (atr.Name == "operator")
                                {
                                    rc.Operator = (ValidationOperator2)(Enum.Parse(typeof(ValidationOperator2), atr.StringValue, true));
                                }
                                else if (atr.Name == "errorStyle")
                                {
                                    rc.ErrorStyle = (ErrorStyle)(Enum.Parse(typeof(ErrorStyle), atr.StringValue, true));
                                }
                                else if (atr.Name == "imeMode")
                                {
                                    rc.ImeMode = (IMEModeType)(Enum.Parse(typeof(IMEModeType), atr.StringValue, true));
                                }
                                else if (atr.Name == "showDropDown")
                                {
                                    rc.ShowInputMessage = atr.StringValue != "0";
                                }
                                else if (atr.Name == "errorTitle")
                                {
                                    rc.ErrorTitle = atr.StringValue;
                                }
                                else if (atr.Name == "error")
                                {
                                    rc.ErrorMessage = atr.StringValue;
                                }
                                else if (atr.Name == "promptTitle")
                                {
                                    rc.InputTitle = atr.StringValue;
                                }
                                else if (atr.Name == "prompt")
                                {
                                    rc.InputMessage = XmlHelper.DecodeUnderscoreEscapes(atr.StringValue);
                                }
                                else if (atr.Name == "c_") //Formula1 and Formula2:
                                {
                                    JsonArray newCtk = atr.Value as JsonArray;
                                    if (newCtk != null)
                                    {
                                        foreach (object newObj in newCtk)
                                        {
                                            TableJsonNode newCti = newObj as TableJsonNode;
                                            if (newCti != null)
                                            {

                                                // Formula nodes carry their slot in the node name;
                                                // formula1 is the default and only formula2 switches
                                                // to the second slot.
                                                if (newCti.Name == "formula2" || newCti.Name == "formula1")
                                                {
                                                    FormulaSlot slot = FormulaSlot.Formula1;
                                                    object value = null;
                                                    if (newCti.Name == "formula2")
                                                    {
                                                        slot = FormulaSlot.Formula2;
                                                    }
                                                    // The formula value sits three levels down: the
                                                    // node's "c_" array holds an "f" node whose own "c_"
                                                    // array holds the value.
                                                    foreach (JsonProperty atr01 in newCti.Properties)
                                                    {
                                                        if (atr01.Name == "c_")
                                                        {
                                                            JsonArray newCtk201 = atr01.Value as JsonArray;
                                                            if (newCtk201 != null)
                                                            {
                                                                foreach (object newObj201 in newCtk201)
                                                                {
                                                                    TableJsonNode newCti201 = newObj201 as TableJsonNode;
                                                                    if (newCti201 != null && newCti201.Name == "f")
                                                                    {
                                                                        foreach (JsonProperty atr02 in newCti201.Properties)
                                                                        {
                                                                            if (atr02.Name == "c_")
                                                                            {
                                                                                JsonArray newCtk202 = atr02.Value as JsonArray;
                                                                                if (newCtk202 != null)
                                                                                {
                                                                                    foreach (object newObj205 in newCtk202)
                                                                                    {
                                                                                        // Every entry is assigned in turn, so the last entry
                                                                                        // of the innermost array becomes the value.
                                                                                        value = newObj205;
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // String values get the same quote handling as the
                                                    // streaming reader: "\"a,b\"" becomes "a,b" for
                                                    // non-Custom types and "=\"a,b\"" for Custom.
                                                    if (value is string)
                                                    {
                                                        string text = value as string;
                                                        text = FormulaUtil.UnescapeXml(text);
                                                        // Type must come before the formula child among the
                                                        // node's properties for the Custom check to see it.
                                                        if (text.StartsWith("\"", StringComparison.Ordinal))
                                                        {
                                                            if (rc.Type == ValidationType.Custom)
                                                            {
                                                                text = "=" + text;
                                                            }
                                                            else
                                                            {
                                                                if (text.Length > 1 && text.EndsWith("\"", StringComparison.Ordinal))
                                                                {
                                                                    text = text.Substring(1, text.Length - 2);
                                                                }
                                                            }
                                                            rc.SetFormula(slot, text);
                                                        }
                                                        else
                                                        {
                                                            object formula = DataValidationsReader.FormatFormulaValue(rc, text);
                                                            rc.SetFormula(slot, formula);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Non-string values go through unchanged; when no
                                                        // value was found, SetFormula is called with null
                                                        // for that slot.
                                                        rc.SetFormula(slot, value);

                                                    }
                                                }
                                                else if (newCti.Name == "sqref")
                                                {
                                                    // A range from a sqref child is used only when no
                                                    // sqref attribute set RangeAddress first; the last
                                                    // string in its array wins.
                                                    if (string.IsNullOrEmpty(rc.RangeAddress))
                                                    {
                                                        foreach (JsonProperty atr01 in newCti.Properties)
                                                        {
                                                            if (atr01.Name == "c_")
                                                            {
                                                                JsonArray newCtk201 = atr01.Value as JsonArray;
                                                                if (newCtk201 != null)
                                                                {
                                                                    foreach (object newObj201 in newCtk201)
                                                                    {
                                                                        rc.RangeAddress = newObj201 as string;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else if(atr.Name=="lossless")
                                {
                                    // The lossless value is a node here, already parsed; only its
                                    // highlightStyle text goes through ParseHighlightStyle.
                                    TableJsonNode losslessNode = (atr.Value as TableJsonNode);
                                    if(losslessNode!=null)
                                    {
                                        foreach (JsonProperty atr01 in losslessNode.Properties)
                                        {
                                            if (atr01.Name == "highlightStyle")
                                            {
                                                rc.Icon = DataValidationsReader.ParseHighlightStyle(atr01.StringValue);
                                            }
                                        }
                                    }
                                }
                            }

                            // Added unconditionally; the IncludeStyles check is made by
                            // ReadChildren before this method is called.
                            this.validations.Rules.Add(rc);
                        }
                    }
                }
            }
        }

        #endregion

    }

    /// <summary>
    /// Reads the workbook's defined names from a JSON array and groups them by sheet index in the
    /// workbook's ShapeGroups map.
    /// </summary>
    internal class DefinedNamesReader : JsonPartReader
    {
        #region ctor

        public DefinedNamesReader()
        {
            this.PartName = "definedNames";
        }
        #endregion

        #region eventImpl

        /// <summary>
        /// Consumes the array up to its matching EndArray, handing each element object to
        /// ReadDefinedName and skipping tokens of any other kind.
        /// </summary>
        public override void WriteTo(JsonReaderBase reader)
        {
            // String resolution is switched on for the whole array, and put back to its earlier
            // value when this method returns.
            var previousResolveStrings = reader.ResolveStrings;
            reader.ResolveStrings = true;
            // Depth of the array token; only an EndArray at this same depth ends the loop, so
            // arrays nested inside a name do not.
            int depth = reader.GetDepth();
            while (reader.Read())
            {
                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && depth == reader.GetDepth())
                    break;

                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
                {
                    this.ReadDefinedName(reader);
                }
            }
            reader.ResolveStrings = previousResolveStrings;
        }

        /// <summary>
        /// Reads one object into a ViewState2 and stops at the EndObject at the object's own depth.
        /// The fields are filled from the name, hidden, comment, isReadOnly and c_ properties, and
        /// unknown properties are ignored. The result is appended to the list for its sheet index,
        /// in document order.
        /// </summary>
        private void ReadDefinedName(JsonReaderBase reader)
        {
            int depth = reader.GetDepth();
            // -1 is the key for names without localSheetId; sheet-scoped names use their index.
            int tabIndex = -1;
            ViewState2 definedName = new ViewState2();
            while (reader.Read())
            {
                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && depth == reader.GetDepth())
                    break;

                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.ReadRaw() as string)
                    {
                        case "name":
                            definedName.Caption = reader.ReadString();
                            break;
                        case "localSheetId":
                            tabIndex = reader.ReadInt();
                            break;
                        case "hidden":
                            definedName.Visible = reader.ReadBool();
                            break;
                        case "comment":
                            definedName.Description = reader.ReadString();
                            break;
                        case "isReadOnly":
                            definedName.Hidden = reader.ReadBool();
                            break;
                        case "c_":
                            // ReadFirstString takes the name's text from the c_ value.
                            definedName.Text = JsonModelHelper.ReadFirstString(reader);
                            break;
                    }
                }
            }

            List<ViewState2> lst;
            // Lists are created on first use per key: two names without localSheetId and one with
            // localSheetId 0 give key -1 with two entries and key 0 with one.
            if(!this.Workbook.ShapeGroups.TryGetValue(tabIndex, out lst))
            {
                lst = new List<ViewState2>();
                this.Workbook.ShapeGroups.Add(tabIndex, lst);
            }
            lst.Add(definedName);
        }
        #endregion
    }
}
