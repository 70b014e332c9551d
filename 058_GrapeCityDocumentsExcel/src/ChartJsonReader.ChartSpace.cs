/*
 * Reads chart-part JSON from a Newtonsoft JsonTextReader into drawing model objects, with one
 * static method for each JSON object shape. ReadChartSpace sends each property of the chart space
 * to the reader for its value, and those readers call further ones (ReadChartStyle into
 * ReadTextFormat into ReadColorReference, ReadPrintSettings into ReadHeaderFooter, ReadPageMargins
 * and ReadPageSetup), so control walks down the JSON tree and each method returns a newly built
 * model. The methods here keep no state of their own; the reader alone is passed down, and each
 * method leaves it on the last token of the value it read, so the calling loop picks up at the
 * next sibling key. Array-valued keys are read with a do/while that hands every element object to
 * an element reader and stops at the array's own EndArray. ReadSeries is the exception to typed
 * models: it gathers values into a PropertyBag2 of name and object pairs.
 */
using GrapeCity.Documents.Excel.Drawing;
using DataLabel = GrapeCity.Documents.Excel.Drawing.OOModels.DataLabel; // two imported namespaces hold this name: the one this file means
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System.Collections.Generic;
using System;
using Series = GrapeCity.Documents.Excel.Drawing.OOModels.Series; // two imported namespaces hold this name: the one this file means
using SeriesCollection = GrapeCity.Documents.Excel.Drawing.OOModels.SeriesCollection; // two imported namespaces hold this name: the one this file means
namespace GrapeCity.Documents.Excel {
  
    internal partial class ChartJsonReader
    {
        #region ChartStyle
        /// <summary>
        /// Builds a ChartOptions from the value of a chart-space "style" key. Each recognised key
        /// fills one ChartOptions property, most of them through ReadTextFormat. Unknown keys fall
        /// to default, and the loop then walks through their value tokens one by one instead of
        /// skipping them in one step. The value may also be a bare number or string rather than an
        /// object; the else branch at the bottom of the loop handles that form.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions ReadChartStyle(Newtonsoft.Json.JsonTextReader reader)
        {
            var model = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions();
            // Depth of the token the reader is on at entry. Newtonsoft gives a property name, the
            // StartObject of its value and the matching EndObject the same depth, so the test
            // below stops on this value's closing brace whether the caller left the reader on the
            // key or on the StartObject. Example: in {"style":{"id":2}} the key "style" and both
            // braces of its value have depth 1, while "id" has depth 2.
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                // The comparison is >= rather than ==, so an EndObject shallower than the start
                // also ends the loop. An EndObject of a nested value is deeper and does not.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "id":
                            // Read moves from the key onto its value token. Newtonsoft boxes JSON
                            // integers as Int64, and Convert.ToUInt32 narrows that value: 2
                            // becomes 2u, a JSON null becomes 0, and a negative number throws
                            // OverflowException.
                            reader.Read();
                            model.Version = Convert.ToUInt32(reader.Value);
                            break;
                        case "attribute":
                            // "attribute" also writes Version, through ReadStyleId. When both "id"
                            // and "attribute" appear, whichever comes later in the object decides
                            // the stored value.
                            model.Version = ReadStyleId(reader);
                            break;
                        case "axisTitle":
                            // Every key from here to "wall", except "dataPointMarkerLayout", hands
                            // its object to ReadTextFormat, which builds a separate ShapeOptions2
                            // on each call. The pairing of JSON key to ChartOptions property comes
                            // from this switch alone.
                            model.Title = ReadTextFormat(reader);
                            break;
                        case "chartArea":
                            model.Legend = ReadTextFormat(reader);
                            break;
                        case "categoryAxis":
                            model.Subtitle = ReadTextFormat(reader);
                            break;
                        case "dataLabel":
                            model.Axis = ReadTextFormat(reader);
                            break;
                        case "dataLabelCallout":
                            model.XAxis = ReadTextFormat(reader);
                            break;
                        case "dataPoint":
                            model.YAxis = ReadTextFormat(reader);
                            break;
                        case "dataPoint3D":
                            model.ZAxis = ReadTextFormat(reader);
                            break;
                        case "dataPointLine":
                            model.Grid = ReadTextFormat(reader);
                            break;
                        case "dataPointMarker":
                            model.Series = ReadTextFormat(reader);
                            break;
                        case "dataPointMarkerLayout":
                            // The one style entry read as a ShapeLocks through ReadMarkerLayout
                            // instead of as a ShapeOptions2.
                            model.Plot = ReadMarkerLayout(reader);
                            break;
                        case "dataPointWireframe":
                            model.Labels = ReadTextFormat(reader);
                            break;
                        case "dataTable":
                            model.Ticks = ReadTextFormat(reader);
                            break;
                        case "downBar":
                            model.Markers = ReadTextFormat(reader);
                            break;
                        case "dropLine":
                            model.Lines = ReadTextFormat(reader);
                            break;
                        case "errorBar":
                            model.Areas = ReadTextFormat(reader);
                            break;
                        case "floor":
                            model.Bars = ReadTextFormat(reader);
                            break;
                        case "gridlineMajor":
                            model.Pies = ReadTextFormat(reader);
                            break;
                        case "gridlineMinor":
                            model.Rings = ReadTextFormat(reader);
                            break;
                        case "hiLoLine":
                            model.Bubbles = ReadTextFormat(reader);
                            break;
                        case "leaderLine":
                            model.Stocks = ReadTextFormat(reader);
                            break;
                        case "legend":
                            model.Ranges = ReadTextFormat(reader);
                            break;
                        case "plotArea":
                            model.Errors = ReadTextFormat(reader);
                            break;
                        case "plotArea3D":
                            model.Trends = ReadTextFormat(reader);
                            break;           
                        case "seriesAxis":
                            model.Callouts = ReadTextFormat(reader);
                            break;
                        case "seriesLine":
                            model.Notes = ReadTextFormat(reader);
                            break;
                        case "title":
                            model.Tooltips = ReadTextFormat(reader);
                            break;
                        case "trendline":
                            model.Highlights = ReadTextFormat(reader);
                            break;
                        case "trendlineLabel":
                            model.Animations = ReadTextFormat(reader);
                            break;
                        case "upBar":
                            model.Shadows = ReadTextFormat(reader);
                            break;
                        case "valueAxis":
                            model.Borders = ReadTextFormat(reader);
                            break;
                        case "wall":
                            model.Fills = ReadTextFormat(reader);
                            break;
                        // Unknown keys are ignored here. Their value tokens come back through the
                        // loop on later passes, and the depth test still finds the right closing
                        // brace.
                        default:
                            break;
                    }
                }
                else if (reader.TokenType == Newtonsoft.Json.JsonToken.Integer || reader.TokenType == Newtonsoft.Json.JsonToken.String)
                {
                    // Convert.ToByte keeps values from 0 to 255; 300 or a non-numeric string
                    // throws. The break leaves the reader on the scalar, which is the whole value,
                    // so the caller resumes at the next key.
                    model.Flags = Convert.ToByte(reader.Value);
                    break;
                }
            }

            return model;
        }

        /// <summary>
        /// Reads an "attribute" object and returns its "id" as an unsigned number. Other keys are
        /// passed over.
        /// </summary>
        private static uint ReadStyleId(Newtonsoft.Json.JsonTextReader reader)
        {
            // Returned unchanged when the object has no "id" key, including when the object is
            // empty.
            uint charId = 381;
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    if (reader.Value as string == "id")
                    {
                        reader.Read();
                        // A repeated "id" overwrites the earlier one, so the last occurrence wins.
                        charId = Convert.ToUInt32(reader.Value);
                    }
                }
            }

            return charId;
        }

        /// <summary>
        /// Reads a marker layout object into a ShapeLocks: the symbol name is parsed into Locks and
        /// the size into Priority. Keys that are absent leave those properties as the constructor
        /// set them.
        /// </summary>
        public static ShapeLocks ReadMarkerLayout(Newtonsoft.Json.JsonTextReader reader)
        {
            var model = new ShapeLocks();
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "symbol" :
                            // ReadAsString moves onto the value and returns it as text. Enum.Parse
                            // matches MarkerSymbol member names case-sensitively and also accepts
                            // a numeric string such as "2". A name that matches nothing throws
                            // ArgumentException, and a JSON null reaches Enum.Parse as null and
                            // throws ArgumentNullException.
                            model.Locks = (MarkerSymbol)Enum.Parse(typeof(MarkerSymbol), reader.ReadAsString());
                            break;
                        case "size" :
                            reader.Read();
                            // Convert.ToByte limits size to the range 0 to 255; a size of 300
                            // throws OverflowException, and null becomes 0.
                            model.Priority = Convert.ToByte(reader.Value);
                            break;
                        default:
                            break;
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Returns the text of the "mods" key in the object, or null when there is none. A repeated
        /// key keeps the last value. ReadTextFormat calls this for its own "attribute" key.
        /// </summary>
        public static string ReadModifiers(Newtonsoft.Json.JsonTextReader reader)
        {
            string charId = null;
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    if (reader.Value as string == "mods")
                    {
                        // ReadAsString moves onto the value, so the loop's next Read continues
                        // after it. A JSON null here returns null.
                        charId = reader.ReadAsString();
                    }
                }
            }
            
            return charId;
        }
        #endregion ChartStyle

        #region OOModels

        #region ShapeOptions2
        /// <summary>
        /// Builds one ShapeOptions2 from a text-format object. ReadChartStyle calls it once for
        /// each style element, so each call returns a separate instance. The line, fill and effect
        /// references all go through ReadColorReference. Font references, shape properties, run
        /// properties and body properties each have their own reader. Keys not listed leave their
        /// properties as constructed.
        /// </summary>
        public static ShapeOptions2 ReadTextFormat(Newtonsoft.Json.JsonTextReader reader)
        {
            var model = new ShapeOptions2();
            var startDepth = reader.Depth;
            
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "attribute":
                            // The nested "attribute" object contributes only its "mods" text,
                            // through ReadModifiers.
                            model.AltText = ReadModifiers(reader);
                            break;
                        case "lnRef":
                            model.Style = ReadColorReference(reader);
                            break;
                        case "fillRef":
                            model.FillSettings = ReadColorReference(reader);
                            break;
                        case "effectRef":
                            model.LineSettings = ReadColorReference(reader);
                            break;
                        case "fontRef":
                            model.TextStyle = ReadFontReference(reader);
                            break;
                        case "spPr":
                            model.Heading = ReadShapeProperties2(reader);
                            break;
                        case "defRPr" :
                            model.Body = ReadRunProperties(reader);
                            break;
                        case "bodyPr":
                            // ReadBodyProperties is called with false as its second argument here;
                            // ReadChartSpace passes false to ReadTextBody in the same way.
                            model.LegendInfo = ReadBodyProperties(reader, false);
                            break;
                        default:
                            break;
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// Reads a style reference object into a ShapeStyle2: "idx" as an unsigned index, "hslClr"
        /// through ReadColorTransforms2 and "styleClr" through ReadAutoValue. The three reference
        /// keys of ReadTextFormat (line, fill and effect) share this reader.
        /// </summary>
        public static ShapeStyle2 ReadColorReference(Newtonsoft.Json.JsonTextReader reader)
        {
            var model = new ShapeStyle2();
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        // The "mods" case stores nothing, so its value is passed over token by
                        // token, just like an unknown key's.
                        case "mods" :
                            break;
                        case "idx":
                            reader.Read();
                            // Convert.ToUInt32 on the boxed Int64 value: null gives 0, and a
                            // negative index throws OverflowException.
                            model.ZOrder = Convert.ToUInt32(reader.Value);
                            break;
                        case "hslClr":
                            model.Shadow = ReadColorTransforms2(reader);
                            break;
                        case "styleClr":
                            model.Scene = ReadAutoValue(reader);
                            break;
                        default:
                            break;
                    }
                }
            }

            return model;
        }
        #endregion ShapeOptions2
        
        #region TextModel
        /// <summary>
        /// Reads a pivot source object into a TextModel: the pivot name as text, "fmtId" through
        /// ReadUIntValue, and the "extLst" array as a list of extension lists.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.TextModel ReadPivotSource(Newtonsoft.Json.JsonTextReader reader)
        {
            var model = new GrapeCity.Documents.Excel.Drawing.OOModels.TextModel();
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "name":
                            model.Text = reader.ReadAsString();
                            break;
                        case "fmtId":
                            model.Font = ReadUIntValue(reader);
                            break;
                        case "extLst" :
                            var extLst = new List<GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList>();
                            // Read moves from the key onto the StartArray. A StartArray and its
                            // EndArray share a depth, so startDepth1 marks where the list ends.
                            reader.Read();
                            var startDepth1 = reader.Depth;
                            // Example: for "extLst":[{...},{...}], the first pass sees the
                            // StartArray and does nothing. Each StartObject is handed to
                            // ReadExtensionList2, which returns with the reader on that element's
                            // EndObject. The EndArray at startDepth1 then breaks the loop. A
                            // do/while is used so the token already under the reader is tested
                            // before the next Read.
                            do
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth)
                                    break;

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    extLst.Add(ReadExtensionList2(reader));
                                }
                            } while (reader.Read());
                            // An empty array still stores an empty list, not null, so a consumer
                            // can tell "extLst":[] apart from a missing key.
                            model.Runs = extLst;
                            break;
                        default:
                            break;
                    }
                }
            }

            return model;
        }
        #endregion TextModel

        #region ColorSet
        /// <summary>
        /// Reads a chart protection object into a ColorSet. Each of the five protection switches
        /// goes through ReadFlagValue into its own property, and any switch that is absent keeps
        /// the value the constructor gave it.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ColorSet ReadProtection(Newtonsoft.Json.JsonTextReader reader)
        {
            var model = new GrapeCity.Documents.Excel.Drawing.OOModels.ColorSet();
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "chartObject":
                            model.Primary = ReadFlagValue(reader);
                            break;
                        case "data" :
                            model.Secondary = ReadFlagValue(reader);
                            break;
                        case "formatting" :
                            model.Tertiary = ReadFlagValue(reader);
                            break;
                        case "selection" :
                            model.Quaternary = ReadFlagValue(reader);
                            break;
                        case "userInterface" :
                            model.Background = ReadFlagValue(reader);
                            break;
                        default:
                            break;
                    }
                }
            }

            return model;
        }
        #endregion ColorSet
        
        #region PrintSettings
        /// <summary>
        /// Reads header and footer settings into a PrintSettings: the six header and footer texts
        /// as strings, and the three layout switches as booleans.
        /// </summary>
        public static PrintSettings ReadHeaderFooter(Newtonsoft.Json.JsonTextReader reader)
        {
            var model = new PrintSettings();
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "oddHeader" :
                            // ReadAsString moves onto the value; a JSON null comes back as null
                            // and is stored as null.
                            model.Header = reader.ReadAsString();
                            break;
                        case "oddFooter" :
                            model.Footer = reader.ReadAsString();
                            break;
                        case "evenHeader" :
                            model.Prefix = reader.ReadAsString();
                            break;
                        case "evenFooter" :
                            model.Suffix = reader.ReadAsString();
                            break;
                        case "firstHeader" :
                            model.Label = reader.ReadAsString();
                            break;
                        case "firstFooter" :
                            model.Caption = reader.ReadAsString();
                            break;
                        case "alignWithMargins" :
                            // Read moves onto the value and Convert.ToBoolean interprets it: true
                            // and false pass through, an integer counts as true when it is
                            // non-zero, the strings "true" and "false" parse in any case, and null
                            // gives false. Any other string throws FormatException.
                            reader.Read();
                            model.ShowGridlines = Convert.ToBoolean(reader.Value);
                            break;
                        case "differentOddEven" :
                            reader.Read();
                            model.ShowHeaders = Convert.ToBoolean(reader.Value);
                            break;
                        case "differentFirst" :
                            reader.Read();
                            model.ShowFormulas = Convert.ToBoolean(reader.Value);
                            break;
                        default:
                            break;
                    }
                }
            }

            return model;
        }
        #endregion PrintSettings

        #region Margins2
        /// <summary>
        /// Reads a page margins object into a Margins2. Each of the six keys is converted to a
        /// double, and any key that is absent keeps the value the constructor set.
        /// </summary>
        public static Margins2 ReadPageMargins(Newtonsoft.Json.JsonTextReader reader)
        {
            var model = new Margins2();
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "l":
                            reader.Read();
                            model.Top = Convert.ToDouble(reader.Value);
                            break;
                        case "r" :
                            reader.Read();
                            model.Bottom = Convert.ToDouble(reader.Value);
                            break;
                        case "t" :
                            reader.Read();
                            model.Left = Convert.ToDouble(reader.Value);
                            break;
                        case "b" :
                            reader.Read();
                            model.Right = Convert.ToDouble(reader.Value);
                            break;
                        case "header" :
                            reader.Read();
                            model.HeaderMargin = Convert.ToDouble(reader.Value);
                            break;
                        case "footer" :
                            reader.Read();
                            model.FooterMargin = Convert.ToDouble(reader.Value);
                            break;
                        default:
                            break;
                    }
                }
            }

            return model;
        }
        #endregion Margins2

        #region PageSetup
        /// <summary>
        /// Consumes an object and always returns PageOrientation2.@default; the @ prefix lets C#
        /// use the keyword default as a member name. The switch has no cases, so the only effect of
        /// the loop is to move the reader to the object's EndObject.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.PageOrientation2 ReadDefaultValue(Newtonsoft.Json.JsonTextReader reader)
        {
            var model = GrapeCity.Documents.Excel.Drawing.OOModels.PageOrientation2.@default;
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Reads an external data reference into the OOModels DataLabel picked by the alias above:
        /// "autoUpdate" goes through ReadFlagValue and "id" is read as text. Other keys are passed
        /// over.
        /// </summary>
        public static DataLabel ReadExternalData(Newtonsoft.Json.JsonTextReader reader)
        {
            var model = new DataLabel();
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "autoUpdate":
                            model.Owner = ReadFlagValue(reader);
                            break;
                        case "id":
                            model.Text = reader.ReadAsString();
                            break;
                        default:
                            break;
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Reads a page setup object into a ViewSettings. Whole-number keys become uint or int and
        /// three switches become booleans, all read straight from the value token after Read moves
        /// onto it.
        /// </summary>
        public static ViewSettings ReadPageSetup(Newtonsoft.Json.JsonTextReader reader)
        {
            var model = new ViewSettings();
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "paperSize":
                            reader.Read();
                            // Convert.ToUInt32 turns a JSON null into 0 and throws
                            // OverflowException on a negative number. The same holds for
                            // firstPageNumber and copies.
                            model.Scale = Convert.ToUInt32(reader.Value);
                            break;
                        case "firstPageNumber":
                            reader.Read();
                            model.Zoom = Convert.ToUInt32(reader.Value);
                            break;
                        case "orientation":
                            reader.Read();
                            // The integer is cast directly to PageOrientation2. A C# enum cast
                            // does not check that the value is defined, so an out-of-range number
                            // such as 7 is kept as an undefined member rather than rejected.
                            model.ViewMode = (GrapeCity.Documents.Excel.Drawing.OOModels.PageOrientation2)Convert.ToInt32(reader.Value);
                            break;
                        case "blackAndWhite":
                            reader.Read();
                            model.ShowGrid = Convert.ToBoolean(reader.Value);
                            break;
                        case "draft":
                            reader.Read();
                            model.ShowRuler = Convert.ToBoolean(reader.Value);
                            break;
                        case "useFirstPageNumber":
                            reader.Read();
                            model.ShowHeadings = Convert.ToBoolean(reader.Value);
                            break;
                        case "horizontalDpi":
                            reader.Read();
                            // Signed Convert.ToInt32 for both DPI values; a value above
                            // Int32.MaxValue throws OverflowException.
                            model.PageWidth = Convert.ToInt32(reader.Value);
                            break;
                        case "verticalDpi":
                            reader.Read();
                            model.PageHeight = Convert.ToInt32(reader.Value);
                            break;
                        case "copies":
                            reader.Read();
                            model.PrintScale = Convert.ToUInt32(reader.Value);
                            break;
                        default:
                            break;
                    }
                }
            }

            return model;
        }
        #endregion PageSetup

        #region ExportOptions
        /// <summary>
        /// Assembles an ExportOptions from four print-related children: header and footer, page
        /// margins, page setup, and the "legacyDrawingHF" reference, read through ReadIdReference.
        /// Each child reader stops on its own closing token, so the loop here continues with the
        /// next sibling key.
        /// </summary>
        public static ExportOptions ReadPrintSettings(Newtonsoft.Json.JsonTextReader reader)
        {
            var model = new ExportOptions();
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "headerFooter" :
                            model.Print = ReadHeaderFooter(reader);
                            break;
                        case "pageMargins" :
                            model.Margins = ReadPageMargins(reader);
                            break;
                        case "pageSetup" :
                            model.View = ReadPageSetup(reader);
                            break;
                        case "legacyDrawingHF" :
                            model.Stroke = ReadIdReference(reader);
                            break;
                        default:
                            break;
                    }
                }
            }

            return model;
        }
        #endregion ExportOptions

        #region ChartPartModel
        /// <summary>
        /// Reads a whole chart space object into a ChartPartModel by sending each key to the reader
        /// for its value shape. In the code shown, this dispatch is what reaches ReadChartStyle,
        /// ReadPivotSource, ReadProtection, ReadColors, ReadExternalData, ReadPrintSettings and
        /// ReadUserShapes. A key missing from the JSON leaves its property as the ChartPartModel
        /// constructor set it.
        /// </summary>
        public static ChartPartModel ReadChartSpace(Newtonsoft.Json.JsonTextReader reader)
        {
            var model = new ChartPartModel();
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "date1904":
                            // "date1904" and "roundedCorners" are both flag values, read through
                            // ReadFlagValue.
                            model.TitleModel = ReadFlagValue(reader);
                            break;
                        case "lang":
                            model.Legend = ReadStringValue(reader);
                            break;
                        case "roundedCorners":
                            model.Caption = ReadFlagValue(reader);
                            break;
                        case "style":
                            // The "style" value may be an object or a bare number or string;
                            // ReadChartStyle accepts both forms.
                            model.ChartArea = ReadChartStyle(reader);
                            break;
                        case "alternatContentSet":
                            // "alternatContentSet" and "alternateContentSpecified" are booleans
                            // read directly from the value token, with null read as false.
                            // "alternateContent" between them is plain text.
                            reader.Read();
                            model.HasStyle = Convert.ToBoolean(reader.Value);
                            break;
                        case "alternateContent":
                            model.Label = reader.ReadAsString();
                            break;
                        case "alternateContentSpecified":
                            reader.Read();
                            model.IsLabelSet = Convert.ToBoolean(reader.Value);
                            break;
                        case "clrMapOvr":
                            model.AxisSet = ReadThemeColorScheme(reader);
                            break;
                        case "pivotSource":
                            model.DataTable = ReadPivotSource(reader);
                            break;
                        case "protection":
                            model.GridlineSet = ReadProtection(reader);
                            break;
                        case "chartData":
                            model.DataLabels = ParseDataSet(reader);
                            break;
                        case "chart":
                            model.Background = ParseChart(reader);
                            break;
                        case "colors":
                            model.ColorScheme = ReadColors(reader);
                            break;
                        case "spPr":
                            model.Fill = ReadShapeProperties2(reader);
                            break;
                        case "txPr":
                            model.Effects = ReadTextBody(reader, false);
                            break;
                        case "externalData" :
                            model.Layout = ReadExternalData(reader);
                            break;
                        case "printSettings" :
                            model.Theme = ReadPrintSettings(reader);
                            break;
                        case "userShapes" :
                            // "userShapes" holds an array. ReadUserShapes returns null for [], so
                            // Text stays null both for an empty array and for a missing key.
                            model.Text = ReadUserShapes(reader);
                            break;
                        case "extLst" :
                            // Here "extLst" is handed to ReadExtensionList2 as a single value,
                            // whereas ReadPivotSource reads its "extLst" as an array of them.
                            model.Transform = ReadExtensionList2(reader);
                            break;
                        default:
                            break;
                    }
                }
            }

            return model;
        }
        #endregion ChartPartModel

        #region RichText2
        /// <summary>
        /// Reads a chart colour set into a RichText2. The "schemeClr" array goes through
        /// ReadTransforms, one entry per element, and the "variation" array goes through
        /// ReadVariation. The inline "attribute" object supplies the id and method strings.
        /// </summary>
        public static RichText2 ReadColors(Newtonsoft.Json.JsonTextReader reader)
        {
            var model = new RichText2();
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "schemeClr":
                            var sc = new List<DrawingContainerLite>();
                            // Same array pattern as in ReadPivotSource: Read moves onto the
                            // StartArray, and the EndArray at that same depth ends the list. A
                            // missing key leaves Runs as constructed, while [] stores an empty
                            // list.
                            reader.Read();
                            var startDepth1 = reader.Depth;
                            do
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth)
                                    break;

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    sc.Add(ReadTransforms(reader));
                                }
                            } while (reader.Read());
                            model.Runs = sc;
                            break;
                        case "variation" :
                            var vList = new List<LineEnds>();
                            reader.Read();
                            // A separate depth variable for the second array, so the two loops do
                            // not disturb each other's end test.
                            var startDepth2 = reader.Depth;
                            do
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth2 >= reader.Depth)
                                    break;

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    vList.Add(ReadVariation(reader));
                                }
                            } while (reader.Read());
                            model.LineEnds = vList;
                            break;
                        case "attribute":
                            // This reuses startDepth. From here on, the outer loop's exit test
                            // compares against the depth of the "attribute" key, one level deeper
                            // than the colours object's own key, and no longer against the depth
                            // recorded on entry.
                            startDepth = reader.Depth;
                            // The inner loop stops on the attribute object's own EndObject. The
                            // break after it then returns to the outer loop, which continues with
                            // the next key of the colours object.
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                                    break;

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                                {
                                    switch (reader.Value as string)
                                    {
                                        case "id" :
                                            // A repeated "id" or "meth" overwrites the earlier
                                            // value, and a JSON null is stored as null.
                                            model.Text = reader.ReadAsString();
                                            break;
                                        case "meth" :
                                            model.Language = reader.ReadAsString();
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            break;    
                        default:
                            break;
                    }
                }
            }
            
            return model;
        }
        
        /// <summary>
        /// Reads one element of the "variation" array. "lumMod" and "lumOff" each go through
        /// ReadColorModifier with true, into StartArrow and EndArrow. The reader is left on the
        /// element's EndObject, which is where the do/while in ReadColors expects it.
        /// </summary>
        public static LineEnds ReadVariation(Newtonsoft.Json.JsonTextReader reader)
        {
            var model = new LineEnds();
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "lumMod" :
                            model.StartArrow = ReadColorModifier(reader, true);
                            break;
                        case "lumOff" :
                            model.EndArrow = ReadColorModifier(reader, true);
                            break;
                        default:
                            break;
                    }
                }
            }

            return model;
        }
        #endregion RichText2

        #region SeriesCollection
        /// <summary>
        /// Reads an extension list object into the OOModels SeriesCollection picked by the alias
        /// above. Each element of the "ext" array becomes a Series through ReadExtension, and
        /// "dumy" is read as a boolean.
        /// </summary>
        public static SeriesCollection ReadExtensionFlags(Newtonsoft.Json.JsonTextReader reader)
        {
            var model = new SeriesCollection();
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "ext":
                            var extList = new List<Series>();
                            // Read moves onto the StartArray. startDepth1 is the depth at which
                            // this array's EndArray closes the loop; deeper arrays inside elements
                            // are consumed by ReadExtension before this check sees them.
                            reader.Read();
                            var startDepth1 = reader.Depth;
                            do
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth)
                                    break;

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    extList.Add(ReadExtension(reader));
                                }
                            } while (reader.Read());
                            model.Series = extList;
                            break;
                        case "dumy" :
                            reader.Read();
                            // Convert.ToBoolean on the value token; null gives false and a
                            // non-zero integer gives true.
                            model.IsStacked = Convert.ToBoolean(reader.Value);
                            break;
                        default:
                            break;
                    }
                }
            }

            return model;
        }
        
        /// <summary>
        /// Reads one element of the "ext" array into the OOModels Series. "layout" goes through
        /// ReadPlotLayout, "dlblFieldTable" through ReadDataLabelFieldSet and "showDataLabelsRange"
        /// through ReadFlagValue, and "uri" is read as text. Other keys are passed over.
        /// </summary>
        public static Series ReadExtension(Newtonsoft.Json.JsonTextReader reader)
        {
            var model = new Series();
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "layout" :
                            model.Identity = ReadPlotLayout(reader);
                            break;
                        case "dlblFieldTable" :
                            model.Points = ReadDataLabelFieldSet(reader);
                            break;
                        case "showDataLabelsRange" :
                            model.Format = ReadFlagValue(reader);
                            break;
                        case "uri" :
                            model.Name = reader.ReadAsString();
                            break;
                        default:
                            break;
                    }
                }
            }

            return model;
        }
        #endregion SeriesCollection
        
        #region ExtensionList2
        /// <summary>
        /// Reads a leader-line extension list into an ExtensionList2. The layout matches
        /// ReadExtensionFlags: an "ext" array of elements, each read here by
        /// ReadLeaderLineExtension, plus a "dumy" boolean.
        /// </summary>
        public static ExtensionList2 ReadLeaderLineExtensions(Newtonsoft.Json.JsonTextReader reader)
        {
            var model = new ExtensionList2();
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "ext":
                            var extList = new List<ExtensionItem>();
                            reader.Read();
                            var startDepth1 = reader.Depth;
                            do
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth)
                                    break;

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    // ReadLeaderLineExtension returns with the reader on the
                                    // element's EndObject, so the next Read in the do/while moves
                                    // on to the following element or to the EndArray.
                                    extList.Add(ReadLeaderLineExtension(reader));
                                }
                            } while (reader.Read());
                            // An empty "ext" array stores an empty list, not null.
                            model.Extensions = extList;
                            break;
                        case "dumy" :
                            reader.Read();
                            model.IsLoaded = Convert.ToBoolean(reader.Value);
                            break;
                        default:
                            break;
                    }
                }
            }

            return model;
        }
        
        /// <summary>
        /// Reads one leader-line extension into an ExtensionItem. Layout, the two flags, the leader
        /// lines (read through ReadDropLines), shape properties and the uri each go to their own
        /// reader or are read as text, and other keys are passed over.
        /// </summary>
        public static ExtensionItem ReadLeaderLineExtension(Newtonsoft.Json.JsonTextReader reader)
        {
            var model = new ExtensionItem();
            var startDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "layout" :
                            model.Reference = ReadPlotLayout(reader);
                            break;
                        case "showDataLabelsRange" :
                            model.Body = ReadFlagValue(reader);
                            break;
                        case "showLeaderLines" :
                            model.Content = ReadFlagValue(reader);
                            break;
                        case "leaderLines" :
                            model.Options = ReadDropLines(reader);
                            break;
                        case "spPr" :
                            model.ItemFill = ReadShapeProperties2(reader);
                            break;
                        case "uri" :
                            model.Uri = reader.ReadAsString();
                            break;
                        default:
                            break;
                    }
                }
            }

            return model;
        }
        #endregion ExtensionList2

        #region RichText
        /// <summary>
        /// Unlike the object readers, this expects an array and ends on EndArray instead of
        /// EndObject. Starting from the key, the first Read lands on the StartArray, which has the
        /// key's depth. Each element's StartObject is handed to ReadChartShape, and the EndArray at
        /// that same depth ends the loop. Example: "userShapes":[{...},{...}] gives a RichText
        /// whose Runs hold two RangeSegments, while [] gives null.
        /// </summary>
        public static RichText ReadUserShapes(Newtonsoft.Json.JsonTextReader reader)
        {
            // The SegmentCollection is created up front and dropped when the method returns null.
            var model = new SegmentCollection();

            var cfList = new List<RangeSegment>();
            
            var startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth >= reader.Depth)
                    break;

                // Only objects become segments; other tokens inside the array are passed over by
                // the loop.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    cfList.Add(ReadChartShape(reader));
                }
            }

            // An empty list returns null rather than an empty RichText, so a caller sees "no user
            // shapes" as null.
            if (cfList.Count > 0)
            {
                model.RangeSegments = cfList;
                
                return new RichText()
                {
                    Runs = model
                };
            }

            return null;
        }
        #endregion RichText

        #endregion OOModels

        #region Charting

        /// <summary>
        /// Reads a chart series object into a PropertyBag2 rather than a typed model. Each
        /// recognised key adds one Tuple of the key name and its parsed value to Properties.
        /// Consumers look values up by these key strings and cast the object back to the type its
        /// reader returns, or to the List built for dPt, trendline and errBars. Keys not listed add
        /// nothing.
        /// </summary>
        public static PropertyBag2 ReadSeries(Newtonsoft.Json.JsonTextReader reader)
        {
            PropertyBag2 attributes = new PropertyBag2();
            
            var startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth >= reader.Depth)
                    break;

                // Tokens that are not keys are passed over with continue. The value of each
                // recognised key is consumed inside its case, so the loop's next Read lands on the
                // following key.
                if (reader.TokenType != Newtonsoft.Json.JsonToken.PropertyName)
                    continue;

                switch (reader.Value as string)
                {
                    case "xVal":
                        // "xVal" and "cat" share ReadCategorySource, while "yVal", "val" and
                        // "bubbleSize" share ReadNumericDataSource, so entries under these names
                        // hold the same types as their partners.
                        attributes.Properties.Add(new Tuple<string, object>("xVal", ReadCategorySource(reader)));
                        break;
                    case "yVal":
                        attributes.Properties.Add(new Tuple<string, object>("yVal", ReadNumericDataSource(reader)));
                        break;
                    case "idx":
                        // "idx", "order" and "explosion" go through ReadUIntValue; "smooth",
                        // "invertIfNegative" and "bubble3D" go through ReadFlagValue.
                        attributes.Properties.Add(new Tuple<string, object>("idx", ReadUIntValue(reader)));
                        break;
                    case "order":
                        attributes.Properties.Add(new Tuple<string, object>("order", ReadUIntValue(reader)));
                        break;
                    case "tx":
                        attributes.Properties.Add(new Tuple<string, object>("tx", ReadTextValueSource(reader)));
                        break;
                    case "spPr":
                        attributes.Properties.Add(new Tuple<string, object>("spPr", ReadShapeProperties2(reader)));
                        break;
                    case "marker":
                        attributes.Properties.Add(new Tuple<string, object>("marker", ReadMarker(reader)));
                        break;
                    case "dPt":
                        var dPtList = new List<ComplexShape>();
                        // "dPt", "trendline" and "errBars" are arrays read with the same do/while.
                        // Read moves onto the StartArray, every element object is handed to its
                        // element reader, and the loop stops at the EndArray at the array's depth.
                        reader.Read();
                        var startDepth1 = reader.Depth;
                        do
                        {
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth1 >= reader.Depth)
                                break;

                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                            {
                                dPtList.Add(ReadDataPoint(reader));
                            }
                        } while (reader.Read());
                        // The stored object is the List<ComplexShape> itself, even when the array
                        // was empty, so "dPt":[] adds an entry holding an empty list.
                        attributes.Properties.Add(new Tuple<string, object>("dPt", dPtList));
                        break;
                    case "dLbls":
                        attributes.Properties.Add(new Tuple<string, object>("dLbls", ReadDataLabels(reader)));
                        break;
                    case "trendline":
                        var trendlineList = new List<SeriesFrame>();
                        reader.Read();
                        var startDepth2 = reader.Depth;
                        do
                        {
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth2 >= reader.Depth)
                                break;

                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                            {
                                trendlineList.Add(ReadTrendline(reader));
                            }
                        } while (reader.Read());
                        // Stored as a List<SeriesFrame>; consumers cast the object to that type.
                        attributes.Properties.Add(new Tuple<string, object>("trendline", trendlineList));
                        break;
                    case "errBars":
                        var errorBarList = new List<SeriesRoot>();
                        reader.Read();
                        var startDepth3 = reader.Depth;
                        do
                        {
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && startDepth3 >= reader.Depth)
                                break;

                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                            {
                                errorBarList.Add(ReadErrorBars(reader));
                            }
                        } while (reader.Read());
                        // Stored as a List<SeriesRoot> built from ReadErrorBars, one entry per
                        // error-bar object.
                        attributes.Properties.Add(new Tuple<string, object>("errBars", errorBarList));
                        break;
                    case "cat":
                        attributes.Properties.Add(new Tuple<string, object>("cat", ReadCategorySource(reader)));
                        break;
                    case "val":
                        attributes.Properties.Add(new Tuple<string, object>("val", ReadNumericDataSource(reader)));
                        break;
                    case "smooth":
                        attributes.Properties.Add(new Tuple<string, object>("smooth", ReadFlagValue(reader)));
                        break;
                    case "explosion":
                        attributes.Properties.Add(new Tuple<string, object>("explosion", ReadUIntValue(reader)));
                        break;
                    case "invertIfNegative":
                        attributes.Properties.Add(new Tuple<string, object>("invertIfNegative", ReadFlagValue(reader)));
                        break;
                    case "bubbleSize":
                        attributes.Properties.Add(new Tuple<string, object>("bubbleSize", ReadNumericDataSource(reader)));
                        break;
                    case "bubble3D":
                        attributes.Properties.Add(new Tuple<string, object>("bubble3D", ReadFlagValue(reader)));
                        break;
                    case "pictureOptions":
                        attributes.Properties.Add(new Tuple<string, object>("pictureOptions", ReadPictureOptions(reader)));
                        break;
                    case "shape":
                        // "shape" is read through ReadFanValue and stored under the JSON key name,
                        // like the other cases.
                        attributes.Properties.Add(new Tuple<string, object>("shape", ReadFanValue(reader)));
                        break;        
                    case "extLst":
                        // "extLst" is handed to ReadExtensionList2 as one value, in the same way
                        // as in ReadChartSpace.
                        attributes.Properties.Add(new Tuple<string, object>("extLst", ReadExtensionList2(reader)));
                        break;      
                    default:
                        break;
                }
            }

            // The bag is returned even when no key matched, in which case this call has added no
            // entries to Properties.
            return attributes;
        }

        #endregion Charting
    }
}
