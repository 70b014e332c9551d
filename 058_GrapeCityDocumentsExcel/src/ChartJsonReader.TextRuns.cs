/*
 * Rebuilds chart text objects (run properties, paragraph properties, tab lists, spacing, text runs
 * and text fields) from a JSON token stream read with Newtonsoft's JsonTextReader. Each reader
 * method records the reader's depth on entry and reads forward. It stops at the first EndObject
 * whose depth is at or below that mark, so it consumes the object it was called on and leaves the
 * reader on that object's closing brace for the caller's loop to resume. Inside the loop only
 * property-name tokens are inspected. A recognized name either advances one token and converts the
 * scalar value, or hands the same reader to another reader method that consumes the nested object.
 * Higher-level readers such as ReadTextRun and ReadParagraphProperties compose the lower ones over
 * one shared reader instance, so every call moves the same stream forward in order, and
 * HexStringToBytes is a standalone helper that turns a hex string into bytes.
 */
namespace GrapeCity.Documents.Excel
{
    using System;
    using System.Collections.Generic;
    using System.Web;
    using Newtonsoft.Json;
    using Microsoft.Extensions.Logging;
    using Newtonsoft.Json.Linq;
    using GrapeCity.Documents.Excel.Drawing.OOModels;

    internal partial class ChartJsonReader
    {
        /// <summary>
        /// One logger for the class, created once when the type is initialized.
        /// </summary>
        private static readonly ILogger logger = LogHelper.GetLogger<ChartJsonReader>();

        /// <summary>
        /// Works whether the reader sits on the property name or on the object's StartObject. For
        /// example, with "rPr" at depth 3, the following StartObject is also at depth 3, its
        /// properties are at depth 4, and its closing EndObject at depth 3 meets the 3 &gt;= 3 test
        /// and ends the loop.
        /// </summary>
        public static DrawingObjectOptions ReadRunProperties(Newtonsoft.Json.JsonTextReader a)
        {
            // Properties absent from the JSON keep whatever defaults the new options object starts
            // with.
            DrawingObjectOptions @do = new DrawingObjectOptions();

            // Depth mark taken before any read; every loop below uses the same test against its
            // own mark.
            int @if = a.Depth;
            while (a.Read())
            {
                // EndObject tokens of nested objects sit deeper than the mark, so they do not end
                // this loop; only the enclosing object's close does.
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && @if >= a.Depth)
                {
                    break;
                }

                // Values, array brackets and nested-object tokens pass through here, including the
                // value tokens of property names not listed below.
                if (a.TokenType != Newtonsoft.Json.JsonToken.PropertyName || (string)a.Value is string ccx == false)
                {
                    continue;
                }


                // Nested objects are handed to reader methods that consume them up to their own
                // closing brace, so the next Read here lands on the following sibling. Note that
                // "ln" and "uLn" both go through ReadLineStyle, and the four font slots below all
                // use ReadTextFont but fill distinct fields.
                if (ccx == "ln")
                {
                    @do.ParentLink = ChartJsonReader.ReadLineStyle(a);
                }
                else if (ccx == "noFill")
                {
                    @do.FillFormat = ChartJsonReader.ReadOptionalFlag(a);
                }
                else if (ccx == "solidFill")
                {
                    @do.LineFormat = ChartJsonReader.ReadLineColor(a);
                }
                else if (ccx == "gradFill")
                {
                    @do.EffectFormat = ChartJsonReader.ReadGradientFill(a);
                }
                else if (ccx == "blipFill")
                {
                    @do.Format = ChartJsonReader.ReadBlipFill(a);
                }
                else if (ccx == "pattFill")
                {
                    @do.TextFormat = ChartJsonReader.ReadPatternFill(a);
                }
                else if (ccx == "grpFill")
                {
                    @do.TextBodyFormat = ChartJsonReader.ReadColorChoice3(a);
                }
                else if (ccx == "effectLst")
                {
                    @do.HyperlinkInfo = ChartJsonReader.ReadEffectList(a);
                }
                else if (ccx == "effectDag")
                {
                    @do.AlternativeInfo = ChartJsonReader.ReadEffectNode(a);
                }
                else if (ccx == "highlight")
                {
                    @do.Size = ChartJsonReader.ReadFillColor(a);
                }
                else if (ccx == "uLnTx")
                {
                    @do.GlowInfo = ChartJsonReader.ReadLineProperties(a);
                }
                else if (ccx == "uLn")
                {
                    @do.SourceLink = ChartJsonReader.ReadLineStyle(a);
                }
                else if (ccx == "uFillTx")
                {
                    @do.ReflectionInfo = ChartJsonReader.ReadEffectList2(a);
                }
                else if (ccx == "uFill")
                {
                    @do.RunFormatting = ChartJsonReader.ReadFillProperties(a);
                }
                else if (ccx == "latin")
                {
                    @do.PrimaryImage = ChartJsonReader.ReadTextFont(a);
                }
                else if (ccx == "ea")
                {
                    @do.SecondaryImage = ChartJsonReader.ReadTextFont(a);
                }
                else if (ccx == "cs")
                {
                    @do.TertiaryImage = ChartJsonReader.ReadTextFont(a);
                }
                else if (ccx == "sym")
                {
                    @do.QuaternaryImage = ChartJsonReader.ReadTextFont(a);
                }
                else if (ccx == "hlinkClick")
                {
                    @do.LeftAnchor = ChartJsonReader.ReadHyperlink(a);
                }
                else if (ccx == "hlinkMouseOver")
                {
                    @do.RightAnchor = ChartJsonReader.ReadHyperlink(a);
                }
                else if (ccx == "extLst")
                {
                    @do.Placement = ChartJsonReader.ReadExtensionList(a);
                }
                else if (ccx == "kumimoji")
                {
                    // Scalar pattern: Read moves from the property name to its value token, which
                    // is then converted. Convert.ToBoolean on a JSON null value yields false.
                    a.Read();
                    @do.Visible = Convert.ToBoolean(a.Value);
                }
                else if (ccx == "lang")
                {
                    @do.Title = a.ReadAsString();
                }
                else if (ccx == "altLang")
                {
                    @do.Description = a.ReadAsString();
                }
                else if (ccx == "sz")
                {
                    a.Read();
                    // The point size is multiplied by 100 before conversion, so "sz": 10.5 passes
                    // 1050 to PointsToPixels, and the int cast truncates any fractional result.
                    @do.ZOrder = (int)FormulaUtil.PointsToPixels(Convert.ToDouble(a.Value) * 100d, -1);
                }
                else if (ccx == "szSpecified")
                {
                    a.Read();
                    // Each *Specified flag is stored in its own field beside the value it
                    // accompanies; the value fields are set independently of them.
                    @do.ZOrderSet = Convert.ToBoolean(a.Value);
                }
                else if (ccx == "b")
                {
                    a.Read();
                    @do.Locked = Convert.ToBoolean(a.Value);
                }
                else if (ccx == "bSpecified")
                {
                    a.Read();
                    @do.LockedSet = Convert.ToBoolean(a.Value);
                }
                else if (ccx == "i")
                {
                    a.Read();
                    @do.Hidden = Convert.ToBoolean(a.Value);
                }
                else if (ccx == "iSpecified")
                {
                    a.Read();
                    @do.HiddenSet = Convert.ToBoolean(a.Value);
                }
                else if (ccx == "u")
                {
                    a.Read();
                    // A plain cast from int to an enum does not check that the number is a defined
                    // member, so any integer in the JSON is stored as is.
                    @do.Transform = (UnderlineStyle)System.Convert.ToInt32(a.Value);
                }
                else if (ccx == "uSpecified")
                {
                    a.Read();
                    @do.TransformSet = Convert.ToBoolean(a.Value);
                }
                else if (ccx == "strike")
                {
                    a.Read();
                    @do.Crop = (StrikeStyle)Convert.ToInt32(a.Value);
                }
                else if (ccx == "strikeSpecified")
                {
                    a.Read();
                    @do.CropSet = Convert.ToBoolean(a.Value);
                }
                else if (ccx == "kern")
                {
                    a.Read();
                    @do.Rotation = Convert.ToInt32(a.Value);
                }
                else if (ccx == "cap")
                {
                    a.Read();
                    @do.Alignment = (CapsStyle)Convert.ToInt32(a.Value);
                }
                else if (ccx == "spc")
                {
                    a.Read();
                    @do.Margin = Convert.ToInt32(a.Value);
                }
                else if (ccx == "spcSpecified")
                {
                    a.Read();
                    @do.Wrapped = Convert.ToBoolean(a.Value);
                }
                else if (ccx == "normalizeH")
                {
                    a.Read();
                    @do.Bordered = Convert.ToBoolean(a.Value);
                }
                else if (ccx == "baseline")
                {
                    // Unlike its siblings, baseline is handed to ReadIntegerValue with the reader
                    // still on the property name, without a preceding Read.
                    @do.Data = ReadIntegerValue(a, true);
                }
                else if (ccx == "baselineSpecified")
                {
                    a.Read();
                    @do.DataSet = Convert.ToBoolean(a.Value);
                }
                else if (ccx == "noProof")
                {
                    a.Read();
                    @do.Selected = Convert.ToBoolean(a.Value);
                }
                else if (ccx == "dirty")
                {
                    a.Read();
                    @do.Enabled = Convert.ToBoolean(a.Value);
                }
                else if (ccx == "err")
                {
                    a.Read();
                    @do.Printable = Convert.ToBoolean(a.Value);
                }
                else if (ccx == "smtClean")
                {
                    a.Read();
                    @do.Resizable = Convert.ToBoolean(a.Value);
                }
                else if (ccx == "smtId")
                {
                    a.Read();
                    // Convert.ToUInt32 throws OverflowException for a negative value or one above
                    // uint.MaxValue.
                    @do.Version = Convert.ToUInt32(a.Value);
                }
                else if (ccx == "bmk")
                {
                    @do.Tag = a.ReadAsString();
                }
            }
            // Returned with the reader on the run-properties object's closing brace.
            return @do;
        }


        /// <summary>
        /// Called with the reader on the "spcPct" property name. It advances once to the value and
        /// then calls ReadIntegerValue with false, in contrast to the baseline call above.
        /// </summary>
        public static ShapeDataHolder ReadSpacingPercent(Newtonsoft.Json.JsonTextReader a)
        {
            ShapeDataHolder @do =
                    new ShapeDataHolder();

            a.Read();
            @do.Payload = ReadIntegerValue(a, false);

            return @do;
        }


        /// <summary>
        /// Called with the reader on the "spcPts" property name. One Read reaches the value, and
        /// Convert.ToInt32 throws OverflowException if the number does not fit in an int.
        /// </summary>
        public static ShapeIndex2 ReadSpacingPoints(Newtonsoft.Json.JsonTextReader a)
        {
            ShapeIndex2 @do =
                    new ShapeIndex2();

            a.Read();
            @do.Index = Convert.ToInt32(a.Value);

            return @do;
        }


        /// <summary>
        /// Consumes the object up to its closing brace without acting on any property, so the
        /// result is always TabAlignment.l whatever the object contains.
        /// </summary>
        public static TabAlignment ReadTabAlignment(Newtonsoft.Json.JsonTextReader a)
        {
            TabAlignment @do =
                    TabAlignment.l;

            int @if = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && @if >= a.Depth)
                {
                    break;
                }

                if (a.TokenType != Newtonsoft.Json.JsonToken.PropertyName || (string)a.Value is string ccx == false)
                {
                    continue;
                }
            }
            return @do;
        }


        /// <summary>
        /// Called from ReadTabList with the reader on each array element's StartObject, whose
        /// matching EndObject has the same depth and ends the loop.
        /// </summary>
        public static ListLevelItem ReadTab(Newtonsoft.Json.JsonTextReader a)
        {
            ListLevelItem @do =
                    new ListLevelItem();

            int @if = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && @if >= a.Depth)
                {
                    break;
                }

                if (a.TokenType != Newtonsoft.Json.JsonToken.PropertyName || (string)a.Value is string ccx == false)
                {
                    continue;
                }

                if (ccx == "pos")
                {
                    a.Read();
                    @do.Level = Convert.ToInt32(a.Value);
                }
                else if (ccx == "posSpecified")
                {
                    a.Read();
                    @do.IsBulleted = Convert.ToBoolean(a.Value);
                }
                else if (ccx == "algn")
                {
                    a.Read();
                    // The numeric alignment is cast straight to TabAlignment with no range check.
                    @do.Format = (TabAlignment)System.Convert.ToInt32(a.Value);
                }
                else if (ccx == "algnSpecified")
                {
                    a.Read();
                    @do.IsNumbered = Convert.ToBoolean(a.Value);
                }
            }
            return @do;
        }


        /// <summary>
        /// Builds the tab list. Each "tab" property replaces Levels with a fresh list, so if the
        /// key appears twice the later array wins.
        /// </summary>
        public static ListLevelCollection ReadTabList(Newtonsoft.Json.JsonTextReader a)
        {
            ListLevelCollection @do =
                        new ListLevelCollection();

            int @if = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && @if >= a.Depth)
                {
                    break;
                }

                if (a.TokenType != Newtonsoft.Json.JsonToken.PropertyName || (string)a.Value is string ccx == false)
                {
                    continue;
                }

                if (ccx == "tab")
                {
                    List<ListLevelItem> list0 =
                                    new List<ListLevelItem>();

                    // Moves from the "tab" property name onto StartArray; that token's depth is
                    // the mark for the array loop below.
                    a.Read();

                    int @if1 = a.Depth;

                    while (a.Read())
                    {
                        // Stops at the array's own close. An empty array ends here on the first
                        // Read and leaves an empty list.
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && @if1 >= a.Depth)
                        {
                            break;
                        }

                        // Only object elements become tabs; scalars in the array are skipped.
                        // ReadTab returns on the element's closing brace, so the next Read reaches
                        // the following element.
                        if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                        {
                            list0.Add(ChartJsonReader.ReadTab(a));
                        }
                    }

                    @do.Levels = list0;
                }
                else if (ccx == "dumy")
                {
                    a.Read();
                    @do.IsSet = Convert.ToBoolean(a.Value);
                }
            }
            return @do;
        }


        /// <summary>
        /// Only the run properties are read; any other key in the line-break object is passed over.
        /// </summary>
        public static ShapeTextBody ReadLineBreak(Newtonsoft.Json.JsonTextReader a)
        {
            ShapeTextBody @do =
                        new ShapeTextBody();

            int @if = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && @if >= a.Depth)
                {
                    break;
                }

                if (a.TokenType != Newtonsoft.Json.JsonToken.PropertyName || (string)a.Value is string ccx == false)
                {
                    continue;
                }

                if (ccx == "rPr")
                {
                    @do.Options = ReadRunProperties(a);
                }
            }
            return @do;
        }


        /// <summary>
        /// "spcPct" and "spcPts" fill different fields, so if both keys appear, both are stored.
        /// </summary>
        public static ShapeGeometryInfo ReadSpacing(Newtonsoft.Json.JsonTextReader a)
        {
            ShapeGeometryInfo @do =
                        new ShapeGeometryInfo();

            int @if = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && @if >= a.Depth)
                {
                    break;
                }

                if (a.TokenType != Newtonsoft.Json.JsonToken.PropertyName || (string)a.Value is string ccx == false)
                {
                    continue;
                }


                if (ccx == "spcPct")
                {
                    @do.Geometry = ChartJsonReader.ReadSpacingPercent(a);
                }
                else if (ccx == "spcPts")
                {
                    @do.Index = ChartJsonReader.ReadSpacingPoints(a);
                }
            }
            return @do;
        }


        /// <summary>
        /// Like ReadTabAlignment, this reads the whole object but ignores every property and always
        /// returns ParagraphAlignment2.Left2.
        /// </summary>
        public static ParagraphAlignment2 ReadParagraphAlignment(Newtonsoft.Json.JsonTextReader a)
        {
            ParagraphAlignment2 @do =
                                        ParagraphAlignment2.Left2;

            int @if = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && @if >= a.Depth)
                {
                    break;
                }

                if (a.TokenType != Newtonsoft.Json.JsonToken.PropertyName || (string)a.Value is string ccx == false)
                {
                    continue;
                }
            }
            return @do;
        }


        /// <summary>
        /// Reads the whole object without using any property, so the result is always
        /// FontBaseline.auto.
        /// </summary>
        public static FontBaseline ReadFontAlignment(Newtonsoft.Json.JsonTextReader a)
        {
            FontBaseline @do =
                                                    FontBaseline.auto;

            int @if = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && @if >= a.Depth)
                {
                    break;
                }

                if (a.TokenType != Newtonsoft.Json.JsonToken.PropertyName || (string)a.Value is string ccx == false)
                {
                    continue;
                }
            }
            return @do;
        }


        /// <summary>
        /// Line spacing, space before and space after share ReadSpacing and differ only in the
        /// field they fill. Default run properties reuse the run-properties reader.
        /// </summary>
        public static ChartElementOptions ReadParagraphProperties(Newtonsoft.Json.JsonTextReader a)
        {
            ChartElementOptions @do =
                        new ChartElementOptions();

            int @if = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && @if >= a.Depth)
                {
                    break;
                }

                if (a.TokenType != Newtonsoft.Json.JsonToken.PropertyName || (string)a.Value is string ccx == false)
                {
                    continue;
                }

                if (ccx == "lnSpc")
                {
                    @do.Primary = ChartJsonReader.ReadSpacing(a);
                }
                else if (ccx == "spcBef")
                {
                    @do.Secondary = ChartJsonReader.ReadSpacing(a);
                }
                else if (ccx == "spcAft")
                {
                    @do.Tertiary = ChartJsonReader.ReadSpacing(a);
                }
                else if (ccx == "buClrTx")
                {
                    @do.Cap = ChartJsonReader.ReadBulletFontProperties(a);
                }
                else if (ccx == "buClr")
                {
                    @do.Size = ChartJsonReader.ReadFillColor(a);
                }
                else if (ccx == "buSzTx")
                {
                    @do.Effects = ChartJsonReader.ReadBulletColorProperties(a);
                }
                else if (ccx == "buSzPct")
                {
                    @do.Paint = ChartJsonReader.ReadTextSpacingPoints(a);
                }
                else if (ccx == "buSzPts")
                {
                    @do.Stroke = ChartJsonReader.ReadTextSpacingValue(a);
                }
                else if (ccx == "buFontTx")
                {
                    @do.Fill = ChartJsonReader.ReadBulletTypeface(a);
                }
                else if (ccx == "buFont")
                {
                    @do.Symbol = ChartJsonReader.ReadTextFont(a);
                }
                else if (ccx == "buNone")
                {
                    @do.Marker = ChartJsonReader.ReadPictureLocks(a);
                }
                else if (ccx == "buAutoNum")
                {
                    @do.LineSettings = ChartJsonReader.ReadAutoNumbering(a);
                }
                else if (ccx == "buChar")
                {
                    @do.Label = ChartJsonReader.ReadBulletCharacter(a);
                }
                else if (ccx == "buBlip")
                {
                    @do.Caption = ChartJsonReader.ReadBlipBullet(a);
                }
                else if (ccx == "tabLst")
                {
                    @do.Options = ChartJsonReader.ReadTabList(a);
                }
                else if (ccx == "defRPr")
                {
                    @do.Target = ChartJsonReader.ReadRunProperties(a);
                }
                else if (ccx == "extLst")
                {
                    @do.Source = ChartJsonReader.ReadExtensionList(a);
                }
                else if (ccx == "marL")
                {
                    a.Read();
                    @do.Count = Convert.ToInt32(a.Value);
                }
                else if (ccx == "marR")
                {
                    a.Read();
                    @do.Width = Convert.ToInt32(a.Value);
                }
                else if (ccx == "lvl")
                {
                    a.Read();
                    @do.Height = Convert.ToInt32(a.Value);
                }
                else if (ccx == "indent")
                {
                    a.Read();
                    @do.Offset = Convert.ToInt32(a.Value);
                }
                else if (ccx == "algn")
                {
                    a.Read();
                    // Alignment arrives as an integer and is cast to ParagraphAlignment2
                    // unchecked, as fontAlgn is below.
                    @do.Kind = (ParagraphAlignment2)Convert.ToInt32(a.Value);
                }
                else if (ccx == "defTabSz")
                {
                    a.Read();
                    @do.Depth = Convert.ToInt32(a.Value);
                }
                else if (ccx == "rtl")
                {
                    a.Read();
                    @do.Visible = Convert.ToBoolean(a.Value);
                }
                else if (ccx == "eaLnBrk")
                {
                    a.Read();
                    @do.Enabled = Convert.ToBoolean(a.Value);
                }
                else if (ccx == "fontAlgn")
                {
                    a.Read();
                    @do.Mode = (FontBaseline)Convert.ToInt32(a.Value);
                }
                else if (ccx == "latinLnBrk")
                {
                    a.Read();
                    @do.Locked = Convert.ToBoolean(a.Value);
                }
                else if (ccx == "hangingPunct")
                {
                    a.Read();
                    @do.IsDefault = Convert.ToBoolean(a.Value);
                }
            }
            return @do;
        }


        /// <summary>
        /// Reads a text run: the text under "t", "id" and "type" as strings, plus optional
        /// paragraph and run properties, each nested object consumed by its own reader.
        /// </summary>
        public static ChartSeriesData ReadTextRun(Newtonsoft.Json.JsonTextReader a)
        {
            ChartSeriesData @do = new ChartSeriesData();

            int @if = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && @if >= a.Depth)
                {
                    break;
                }

                if (a.TokenType != Newtonsoft.Json.JsonToken.PropertyName || (string)a.Value is string ccx == false)
                {
                    continue;
                }


                if (ccx == "pPr")
                {
                    @do.ChartOptions = ChartJsonReader.ReadParagraphProperties(a);
                }
                else if (ccx == "t")
                {
                    @do.Name = a.ReadAsString();
                }
                else if (ccx == "id")
                {
                    @do.Label = a.ReadAsString();
                }
                else if (ccx == "type")
                {
                    @do.Description = a.ReadAsString();
                }
                else if (ccx == "rPr")
                {
                    @do.Options = ReadRunProperties(a);
                }
            }

            return @do;
        }


        /// <summary>
        /// Reads a generic run element and decides its concrete type from "elementType" once the
        /// whole object has been consumed. Keys can therefore arrive in any order: type 0 becomes a
        /// named field-like object, type 1 a line-break-like object, and type 2 a text run carrying
        /// id and type, matching the shapes that ReadTextField, ReadLineBreak and ReadTextRun
        /// build.
        /// </summary>
        public static DrawingBaseOptions ReadRunElement(Newtonsoft.Json.JsonTextReader a)
        {
            DrawingObjectOptions @do =
                                new DrawingObjectOptions();

            int @if = a.Depth;
            // -1 matches none of the element types, so an object without "elementType" produces
            // null.
            int im1 = -1;
            // Null marks text as absent. An empty JSON string comes back from ReadAsString as "",
            // which counts as present.
            string ccx = null;
            // Id and type default to empty strings, so a type-2 result never carries null for
            // them.
            string ccy = "";
            string ccz = "";
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && @if >= a.Depth)
                {
                    break;
                }

                if (a.TokenType != Newtonsoft.Json.JsonToken.PropertyName || (string)a.Value is string cda == false)
                {
                    continue;
                }

                if (cda == "rPr")
                {
                    // Replaces the default. Without "rPr" the result still gets a fresh, empty
                    // options object rather than null.
                    @do = ReadRunProperties(a);
                }
                else if (cda == "elementType")
                {
                    a.Read();
                    im1 = Convert.ToInt32(a.Value);
                }
                else if (cda == "t")
                {
                    ccx = a.ReadAsString();
                }
                else if (cda == "id")
                {
                    ccy = a.ReadAsString();
                }
                else if (cda == "type")
                {
                    ccz = a.ReadAsString();
                }
            }

            // Type and text presence must agree. For example, elementType 0 with "t": "x" yields a
            // named object, while elementType 1 with "t" present falls through every branch.
            if (im1 == 0 && ccx != null)
            {
                return new DrawingNamedOptions()
                {
                    Name = ccx,
                    Options = @do
                };
            }

            if (im1 == 1 && ccx == null)
            {
                return new ShapeTextBody()
                {
                    Options = @do
                };
            }

            // Example: elementType 2, "t": "Q1", "id": "a" gives a ChartSeriesData with Name "Q1",
            // Label "a" and Description "". Type 2 without text, or any other type value, returns
            // null.
            return im1 == 2 && ccx != null ? (DrawingBaseOptions)new ChartSeriesData()
            {
                Name = ccx,
                Options = @do,
                Label = ccy,
                Description = ccz
            } : (DrawingBaseOptions)null;
        }


        /// <summary>
        /// Reads a text field with only its text and run properties; other keys in the object are
        /// passed over.
        /// </summary>
        public static DrawingNamedOptions ReadTextField(Newtonsoft.Json.JsonTextReader a)
        {
            DrawingNamedOptions @do =
                        new DrawingNamedOptions();

            int @if = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && @if >= a.Depth)
                {
                    break;
                }

                if (a.TokenType != Newtonsoft.Json.JsonToken.PropertyName || (string)a.Value is string ccx == false)
                {
                    continue;
                }

                if (ccx == "t")
                {
                    @do.Name = a.ReadAsString();
                }
                else if (ccx == "rPr")
                {
                    @do.Options = ReadRunProperties(a);
                }
            }
            return @do;
        }


        /// <summary>
        /// Null or empty input returns null instead of an empty array.
        /// </summary>
        public static byte[] HexStringToBytes(string a)
        {
            if (string.IsNullOrEmpty(a))
            {
                return (byte[])null;
            }

            int @do;
            // Each output byte takes two characters, so a string of length n yields n / 2 bytes.
            // With an odd length, the last Substring call runs past the end and throws
            // ArgumentOutOfRangeException.
            byte[] @if = new byte[(@do = a.Length) / 2];
            for (int index = 0; index < @do; index += 2)
            {
                // Each pair is parsed in base 16, so "0AFF" yields the bytes 0x0A and 0xFF. Upper
                // and lower case digits both work, and any non-hex character makes Convert.ToByte
                // throw FormatException.
                @if[index / 2] = Convert.ToByte(a.Substring(index, 2), 16);
            }

            return @if;
        }
    }
}
