/*
 * Reads and writes the extra per-cell options stored on a StyleOverride, including its cell-button
 * list. ReadCellButtons turns an array of button objects into CellStyleData entries, storing each
 * JSON key in the field its switch assigns. WriteOptions emits only the options that differ from
 * their defaults. It hands lists to private writers that frame a JSON array by hand and insert raw
 * commas between elements, whose JSON is built by JsonHelper.WriteObject. A decoration or mask
 * list with one element is written as a bare object rather than an array.
 */
namespace GrapeCity.Documents.Excel
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Text;
    using GrapeCity.Documents.Imaging;
    using System.Drawing;
    using GrapeCity.Documents.Excel.Drawing;

    internal class CellOptionsSerializer
    {
        #region cell extened styles

        static readonly string showEllipsisPropname = "showEllipsis";
        static readonly string showTipPropname = "showTip";
        static readonly string tabStopPropname = "tabStop";
        static readonly string imeModePropname = "imeMode";
        static readonly string cellButtonsPropname = "cellButtons";
        static readonly string dropDownsPropname = "dropDowns";

        /// <summary>
        /// b receives one CellStyleData per button object, in JSON order. The depth captured at
        /// entry ends the outer loop at the array's EndArray.
        /// </summary>
        internal static void ReadCellButtons(Newtonsoft.Json.JsonTextReader a, List<AutoIo.Styles.CellStyleData> b)
        {
            int sd = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && sd == a.Depth)
                {
                    break;
                }

                if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    AutoIo.Styles.CellStyleData ea = new AutoIo.Styles.CellStyleData();
                    while (a.Read())
                    {
                        // Any EndObject ends the button, with no depth check. The nested imageSize
                        // object is consumed by its own loop below, so its EndObject never reaches
                        // this test.
                        if(a.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                        {
                            break;
                        }
                        if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            var name = a.Value as string;

                            switch (name)
                            {
                                // The id is not kept: the name is skipped here, and the value
                                // token that follows is passed over by the loop's next Read.
                                case "id":
                                    break;
                                case "imageType":
                                    // A plain Read followed by Convert.ToInt32 of Value accepts
                                    // integer or float tokens. Convert rounds a float (2.5 gives
                                    // 2), and a null value gives 0.
                                    a.Read();
                                    ea.IndentLevel = Convert.ToInt32(a.Value);
                                    break;
                                case "visibility":
                                    a.Read();
                                    ea.BorderWeight = Convert.ToInt32(a.Value);
                                    break;
                                case "position":
                                    a.Read();
                                    ea.Rotation = Convert.ToInt32(a.Value);
                                    break;
                                case "command":
                                    // ReadAsString advances and returns the string, or null for a
                                    // JSON null.
                                    ea.FontFamily = a.ReadAsString();
                                    break;
                                case "useButtonStyle":
                                    ea.WrapText = a.ReadAsBoolean();
                                    break;
                                case "width":
                                    a.Read();
                                    if (a.Value != null)
                                    {
                                        // A numeric width is passed through
                                        // FormulaUtil.PointsToPixels before being stored in
                                        // Opacity.
                                        ea.Opacity = FormulaUtil.PointsToPixels(Convert.ToDouble(a.Value), -1);
                                    }
                                    else
                                    {
                                        ea.Opacity = null;
                                    }

                                    break;
                                case "caption":
                                    ea.FontColor = a.ReadAsString();
                                    break;
                                case "imageSrc":
                                    ea.NumberFormat = a.ReadAsString();
                                    break;
                                case "enabled":
                                    ea.IsBold = a.ReadAsBoolean();
                                    break;
                                case "imageSize":
                                    // The first Read moves onto the imageSize StartObject. The
                                    // loop then reads its width and height until that object's own
                                    // EndObject.
                                    a.Read();
                                    while (a.Read())
                                    {
                                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                                        {
                                            break;
                                        }

                                        switch (a.Value as string)
                                        {
                                            case "width":
                                                a.Read();
                                                if (a.Value != null)
                                                {
                                                    // Whichever of width or height comes first creates
                                                    // Fill. A size with neither leaves Fill null, and a
                                                    // size with only width leaves Vertical at its
                                                    // default.
                                                    if (ea.Fill == null)
                                                    {
                                                        ea.Fill = new AutoIo.Styles.PointPair();
                                                    }
                                                    ea.Fill.Horizontal = FormulaUtil.PointsToPixels(Convert.ToDouble(a.Value), -1);
                                                }

                                                break;
                                            case "height":
                                                a.Read();
                                                if (a.Value != null)
                                                {
                                                    if (ea.Fill == null)
                                                    {
                                                        ea.Fill = new AutoIo.Styles.PointPair();
                                                    }
                                                    ea.Fill.Vertical = FormulaUtil.PointsToPixels(Convert.ToDouble(a.Value), -1);
                                                }

                                                break;

                                        }
                                    }
                                    break;
                                case "captionAlign":
                                    // ReadAsInt32 yields int?, so a JSON null stores null in
                                    // FontSize.
                                    ea.FontSize = a.ReadAsInt32();
                                    break;
                                case "hoverBackColor":
                                    ea.Pattern = a.ReadAsString();
                                    break;
                                case "buttonBackColor":
                                    ea.FontName = a.ReadAsString();
                                    break;
                            }
                        }
                    }
                    b.Add(ea);
                }
            }
        }

        internal static void ReadDropDowns(Newtonsoft.Json.JsonTextReader a, List<AutoIo.Styles.StyleEntry2> b)
        {
        }

        /// <summary>
        /// Writes option properties into the object already open on a; a null override writes
        /// nothing. Each option is emitted only when it is not at its default, so a reader must
        /// treat missing keys as defaults.
        /// </summary>
        internal static void WriteOptions(JsonStreamWriter2 a, StyleOverride b)
        {
            if (b == null)
            {
                return;
            }

            // IsEnabled is written under the showEllipsis key, and only when it is true.
            if (b.IsEnabled)
            {
                a.WriteProperty(showEllipsisPropname, b.IsEnabled);
            }

            if (b.ShowTip)
            {
                a.WriteProperty(showTipPropname, b.ShowTip);
            }

            // TabStop works the other way round: only false is written, so a missing key means
            // true.
            if (!b.TabStop)
            {
                a.WriteProperty(tabStopPropname, b.TabStop);
            }

            if (b.CellButtons != null && b.CellButtons.Count > 0)
            {
                a.WritePropertyName(cellButtonsPropname);
                // The helper frames the array itself, and EndProperty then closes the property
                // around it.
                WriteCellButtons(a, b);
                a.EndProperty();
            }

            if (b.DropDowns != null && b.DropDowns.Count > 0)
            {
                a.WritePropertyName(dropDownsPropname);
                WriteDropDowns(a, b);
                a.EndProperty();
            }

            if (!string.IsNullOrEmpty(b.CellPadding))
            {
                // CellPadding is not written as stored. It is parsed by PaddingValues.Parse and
                // written back out with ToString.
                a.WriteProperty("cellPadding", PaddingValues.Parse(b.CellPadding).ToString());
            }

            if (!string.IsNullOrEmpty(b.WaterMark))
            {
                a.WriteProperty("watermark", b.WaterMark);
            }

            if (b.LabelData != null)
            {
                a.WritePropertyName("labelOptions");
                // JsonHelper.WriteObject runs StyleJsonWriter.WriteLabelOptions into a buffer and
                // inserts the result as one raw value.
                JsonHelper.WriteObject(a, b.LabelData, AutoIo.StyleJsonWriter.WriteLabelOptions);
                a.EndProperty();
            }

            if (b.BackgroundImage != null && b.BackgroundImage.Source != null)
            {
                a.WriteProperty("backgroundImage", b.BackgroundImage.Source);
                // The layout is written only together with a non-null image source.
                a.WriteProperty("backgroundImageLayout", (int)b.ImageLayout);
            }

            if (b.Decorations != null && b.Decorations.Count > 0)
            {
                a.WritePropertyName("decoration");
                WriteDecorations(a, b.Decorations);
                a.EndProperty();
            }
            if (b.Masks != null && b.Masks.Count > 0)
            {
                a.WritePropertyName("mask");
                WriteMasks(a, b.Masks);
                a.EndProperty();
            }
        }

        /// <summary>
        /// Frames the array itself and writes a raw comma before every element after the first,
        /// because each element goes in as a raw value. A null override or list writes a JSON null
        /// instead.
        /// </summary>
        private static void WriteCellButtons(JsonStreamWriter2 a, StyleOverride b)
        {
            if (b == null || b.CellButtons == null)
            {
                a.WriteNull();
                return;
            }
            // gk stays true until the first element has been written; after that each element is
            // preceded by a comma.
            bool gk = true;
            a.StartArray();
            foreach (AutoIo.Styles.CellStyleData ea in b.CellButtons)
            {
                if (!gk)
                {
                    a.WriteRawContent(",");
                }
                JsonHelper.WriteObject(a, ea, AutoIo.StyleJsonWriter.WriteButtonOptions);
                gk = false;
            }
            a.EndArray();
        }

        private static void WriteDecorations(JsonStreamWriter2 a, List<AutoIo.Styles.StyleRule> b)
        {
            // A single decoration is written as a bare object, not as a one-element array, so a
            // reader has to accept both shapes.
            if (b.Count == 1)
            {
                JsonHelper.WriteObject(a, b[0], AutoIo.StyleJsonWriter.WriteIconOptions);
                return;
            }
            // As with buttons and masks, commas are written between decoration elements here.
            bool gk = true;
            a.StartArray();
            foreach (AutoIo.Styles.StyleRule ea in b)
            {
                if (!gk)
                {
                    a.WriteRawContent(",");
                }
                JsonHelper.WriteObject(a, ea, AutoIo.StyleJsonWriter.WriteIconOptions);
                gk = false;
            }
            a.EndArray();
        }

        private static void WriteMasks(JsonStreamWriter2 a, List<AutoIo.Styles.StyleFlags> b)
        {
            // Same shapes as for decorations: one mask gives a bare object, and two give an array
            // such as [m1,m2].
            if (b.Count == 1)
            {
                JsonHelper.WriteObject(a, b[0], AutoIo.StyleJsonWriter.WriteMaskOptions);
                return;
            }
            bool gk = true;
            a.StartArray();
            foreach (AutoIo.Styles.StyleFlags ea in b)
            {
                if (!gk)
                {
                    a.WriteRawContent(",");
                }
                JsonHelper.WriteObject(a, ea, AutoIo.StyleJsonWriter.WriteMaskOptions);
                gk = false;
            }
            a.EndArray();
        }

        /// <summary>
        /// Uses the same comma framing as WriteCellButtons. Its only caller checks that DropDowns
        /// is non-null and non-empty first, so it has no null check of its own.
        /// </summary>
        private static void WriteDropDowns(JsonStreamWriter2 a, StyleOverride b)
        {
            bool gk = true;
            a.StartArray();
            foreach (AutoIo.Styles.StyleEntry2 ea in b.DropDowns)
            {
                if (!gk)
                {
                    a.WriteRawContent(",");
                }
                JsonHelper.WriteObject(a, ea, AutoIo.StyleJsonWriter.WriteCommandOptions);
                gk = false;
            }
            a.EndArray();
        }

        public static void SetCellPadding(StyleOverride a, PaddingValues b)
        {
            if (a == null) {
                a = new StyleOverride() {CellPadding = b.ToString()};
                return;
            }
            // Padding is stored in its string form, which WriteOptions parses again when writing.
            a.CellPadding = b.ToString();
        }
        public static void SetWatermark(StyleOverride a,string b)
        {
            if (a == null) {
                a = new StyleOverride() { WaterMark = b };
                return;
            }
            // The value is stored as given; WriteOptions skips it when it is null or empty.
            a.WaterMark = b;
        }

        #endregion
    }
}
