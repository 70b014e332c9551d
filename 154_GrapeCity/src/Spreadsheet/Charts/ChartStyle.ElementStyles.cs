/*
 * Holds one chart style as a fixed table of thirty style entries, one per chart element, plus a
 * separate default data-point marker layout, and turns those entries into shape and text
 * formatting. Import and Export map the chartStyle child elements to table slots in the same
 * alphabetical order. The marker layout sits outside the table and is handled between the
 * dataPointMarker and dataPointWireframe slots. GetChartElementSpPr resolves an entry against the
 * theme's fill, line and effect references. GetShapeStyle layers caller properties on that result,
 * and GetDefaultTextFormat reads its font reference, falling back to the chart area and then the
 * workbook's normal style.
 */
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
	/// Defines visual style of chart elements.
	/// </summary>
    public partial class ChartStyle
    {

		#region Fields
        /// <summary>
        /// Number of slots in the style table, indices 0 to 29; callers index it with the integer
        /// value of a ChartElement.
        /// </summary>
        const int ElementCount = 30;
		#endregion

		#region Constructors

		/// <summary>
		/// Runs the parameterless constructor first so the table and marker exist, then records the
		/// style code that Id returns and Export writes.
		/// </summary>
		internal ChartStyle(int id) : this() 
		{
			defaultStyleCode = id;
		}

        internal ChartStyle() 
        {
            // Automatic symbol with zero size is the layout that stays in effect unless Import
            // reads a dataPointMarkerLayout element.
            defaultMarker = new MarkerLayout{ _symbol = MarkerStyle.Automatic , _size = 0 };
            var entries = new StyleEntry[ElementCount];
            // ChartElement.DataLabelCallout == 4
            for (var i = 0; i <= 29; i++)
            {
                // Slot 4 stays null, so the callout entry exists only after Import meets a
                // dataLabelCallout element; Export tolerates the null only for slots 0 to 8.
                if (i == 4)
                    continue;
                entries[i] = new StyleEntry();
            }
            styleEntries = entries;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Style code set by the constructor or by the id attribute read in Import.
        /// </summary>
        internal int Id
        {
            get { return defaultStyleCode; }
        }

        /// <summary>
        /// Default marker layout, which Import updates in place when a dataPointMarkerLayout
        /// element is read.
        /// </summary>
        internal MarkerLayout MarkerLayout
        {
            get { return defaultMarker; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads a chartStyle element positioned on its start tag: first the id attribute, then
        /// each child element, dispatched by local name to its table slot. The first end tag this
        /// loop sees ends the import, so each child import must leave the reader past its own end
        /// tag.
        /// </summary>
        internal void Import(XmlReader reader,PackagePart packagePart, ImportContext context)
		{
			// attributes
			var id = reader.GetAttribute("id");
			// An empty or missing id keeps the current code; a non-numeric one makes int.Parse
			// throw.
			if (!string.IsNullOrEmpty(id))
				defaultStyleCode = int.Parse(id);

			// element properties
		    var entries = styleEntries;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
					{
					    var localName = reader.LocalName;
					    switch (localName) // sorted by name below
					    {
                            // Slot numbers here must match the elementNames order in Export, e.g.
                            // legend is slot 19 in both.
                            case "axisTitle":
                                entries[0].Import(reader,packagePart,context);
                                break;
                            case "categoryAxis":
                                entries[1].Import(reader, packagePart, context);
                                break;
                            case "chartArea":
                                entries[2].Import(reader, packagePart, context);
                                break;
                            case "dataLabel":
                                entries[3].Import(reader, packagePart, context);
                                break;
                            case "dataLabelCallout":
                                // The constructor leaves slot 4 null, so the entry is created
                                // before importing into it; a second dataLabelCallout element
                                // replaces the first instead of adding to it.
                                entries[4] = new StyleEntry();
                                entries[4].Import(reader, packagePart, context);
                                break;
                            case "dataPoint":
                                entries[5].Import(reader, packagePart, context);
                                break;
                            case "dataPoint3D":
                                entries[6].Import(reader, packagePart, context);
                                break;
                            case "dataPointLine":
                                entries[7].Import(reader, packagePart, context);
                                break;
                            case "dataPointMarker":
                                entries[8].Import(reader, packagePart, context);
                                break;
                            case "dataPointMarkerLayout":
                                // The marker layout has no table slot and is read into the
                                // separate default marker.
                                defaultMarker.Import(reader);
                                break;
                            case "dataPointWireframe":
                                entries[9].Import(reader, packagePart, context);
                                break;
                            case "dataTable":
                                entries[10].Import(reader, packagePart, context);
                                break;
                            case "downBar":
                                entries[11].Import(reader, packagePart, context);
                                break;
                            case "dropLine":
                                entries[12].Import(reader, packagePart, context);
                                break;
                            case "errorBar":
                                entries[13].Import(reader, packagePart, context);
                                break;
                            case "floor":
                                entries[14].Import(reader, packagePart, context);
                                break;
                            case "gridlineMajor":
                                entries[15].Import(reader, packagePart, context);
                                break;
                            case "gridlineMinor":
                                entries[16].Import(reader, packagePart, context);
                                break;
                            case "hiLoLine":
                                entries[17].Import(reader, packagePart, context);
                                break;
                            case "leaderLine":
                                entries[18].Import(reader, packagePart, context);
                                break;
                            case "legend":
                                entries[19].Import(reader, packagePart, context);
                                break;
                            case "plotArea":
                                entries[20].Import(reader, packagePart, context);
                                break;
                            case "plotArea3D":
                                entries[21].Import(reader, packagePart, context);
                                break;
                            case "seriesAxis":
                                entries[22].Import(reader, packagePart, context);
                                break;
                            case "seriesLine":
                                entries[23].Import(reader, packagePart, context);
                                break;
                            case "title":
                                entries[24].Import(reader, packagePart, context);
                                break;
                            case "trendline":
                                entries[25].Import(reader, packagePart, context);
                                break;
                            case "trendlineLabel":
                                entries[26].Import(reader, packagePart, context);
                                break;
                            case "upBar":
                                entries[27].Import(reader, packagePart, context);
                                break;
                            case "valueAxis":
                                entries[28].Import(reader, packagePart, context);
                                break;
                            case "wall":
                                entries[29].Import(reader, packagePart, context);
                                break;
                            default:
                                // Unknown children are skipped rather than rejected.
                                OpenXmlHelper.IgnoreReadingElement(reader);
                                break;



					    }
					}
					break;
					// Given that children consume their own end tags, this end tag closes the
					// chartStyle element itself.
					case XmlNodeType.EndElement:
						return;
				}
			}
		}

        /// <summary>
        /// Builds a one-paragraph text document for an element. The default run format is resolved
        /// in up to three stages until the DefaultFont flag is set. The first stage merges the
        /// entry's run properties with the element's themed shape style, and the second uses the
        /// chart area's text format. The last stage uses the workbook's normal style font with
        /// bold, italic and similar attributes cleared.
        /// </summary>
        internal TextDocument GetDefaultTextFormat(ChartElement element, Workbook workbook,
            ChartObject chartObject, bool excelCompatible = false,double? defaultFontSize = null)
        {
            // Records whether textFormat is already a private copy, so merges never change the
            // format stored in the entry.
            var clone = false;
            var entry = styleEntries[(int) element];
            var textFormat = entry._defRPr;
            if (textFormat == null || !textFormat.IsSet(FontAttributes.DefaultFont))
            {
                ShapeProperties spPr;
                TextFormat textFormatOfSpPr = null;
                spPr = GetChartElementSpPr(element, workbook.Theme, true);
                if (spPr != null)
                {
                    // The shape style carries the font reference GetChartElementSpPr stamped from
                    // the entry. When it yields no format, the workbook default font stands in, so
                    // textFormat is non-null after this block.
                    textFormatOfSpPr = spPr?._shapeStyle.GetTextFormat();
                    if (textFormatOfSpPr == null)
                    {
                        textFormatOfSpPr = TextFormat.CreateDefaultFont(workbook);
                    }
                    if (textFormat == null)
                    {
                        textFormat = textFormatOfSpPr;
                    }
                    else
                    {
                        clone = true;
                        textFormat = textFormat.Clone(true);
                        textFormat.Merge(textFormatOfSpPr);
                    }
                }

                if (textFormat == null || !textFormat.IsSet(FontAttributes.DefaultFont))
                {
                    // Second stage: the chart area's style supplies what the element's own style
                    // lacked.
                    spPr = GetChartElementSpPr(ChartElement.ChartArea, workbook.Theme, true);
                    if (spPr != null)
                    {
                        textFormatOfSpPr = null;
                        spPr?.GetTextFormat(workbook, ref textFormatOfSpPr);
                        if (textFormatOfSpPr != null)
                        {
                            if (textFormat == null)
                            {
                                textFormat = textFormatOfSpPr;
                            }
                            else
                            {
                                // A format still shared with the entry or with a shape style is
                                // copied before merging into it.
                                if (!clone)
                                {
                                    textFormat = textFormat.Clone(true);
                                }
                                textFormat.Merge(textFormatOfSpPr);
                            }
                        }
                    }

                    // Last stage: no source set the DefaultFont flag, so the workbook's normal
                    // style supplies the font name and, unless the caller gave one, the size.
                    if (textFormat == null || !textFormat.IsSet(FontAttributes.DefaultFont))
                    {
                        if (textFormat == null)
                        {
                            textFormat = TextFormat.CreateDefaultFont(workbook);
                        }
                        else if (!clone)
                        {
                            textFormat = textFormat.Clone(true);
                        }

                        if (!textFormat.IsSet(FontAttributes.Name))
                        {
                            textFormat.FontName = workbook.Styles.GetNormalStyleRef()._font._fontName;
                        }

                        // The size set here feeds the size check below; e.g. a normal style size
                        // of 11 and no caller size gives the text size 11 when no stage set one.
                        if (defaultFontSize == null)
                        {
                            defaultFontSize = workbook.Styles.GetNormalStyleRef()._font._fontSize;
                        }

                        // Clears emphasis so the fallback font is plain, whatever attributes
                        // earlier stages merged in.
                        textFormat.Unset(FontAttributes.Bold |
                                         FontAttributes.Italic |
                                         FontAttributes.Extend |
                                         FontAttributes.Condense |
                                         FontAttributes.Outline |
                                         FontAttributes.Shadow |
                                         FontAttributes.Strikethrough |
                                         FontAttributes.Underline);
                    }
                }
            }

            // Applies only when no stage set a size; a NaN from the caller removes the size flag
            // on the copy instead of writing a number.
            if (!textFormat.IsSet(FontAttributes.Size) && defaultFontSize != null)
            {
                textFormat = textFormat.Clone(true);
                if (double.IsNaN(defaultFontSize.Value))
                {
                    textFormat.Unset(FontAttributes.Size);
                }
                else
                {
                    textFormat.FontSize = defaultFontSize.Value;
                }
            }

            var document = new TextDocument(null, true);
            // Body properties come from the entry through Clone; a null entry value stays null.
            document.BodyProperties = entry._bodyPr?.Clone();

            var para = document.AppendParagraph(excelCompatible);
            para.DefaultFormat = textFormat;
            // The chart object derives the end-of-paragraph format from the resolved run format.
            para.EndParagraphFormat = chartObject.GetDefaultEndParagraphFormat(textFormat);

            return document;
        }

        /// <summary>
        /// Combines the element's themed shape properties with caller-supplied ones. With no style,
        /// the custom properties are returned as they are; with no custom properties, the style is
        /// returned. With neither, a new mutable ShapeProperties is returned, so this never yields
        /// null.
        /// </summary>
        internal ShapeProperties GetShapeStyle(ChartElement element, GrapeCity.Core.Theme theme, ShapeProperties customSpPr)
        {
            var spPr = GetChartElementSpPr(element, theme, true);
            if (customSpPr != null)
            {
                if (spPr == null)
                    return customSpPr;
                return spPr.Composite(customSpPr, false);
            }

            return spPr ?? new ShapeProperties(true);
        }


        /// <summary>
        /// Resolves an element's shape properties by cloning the entry's own properties with the
        /// requested mutability. Fill, line and effects are then filled in from the theme's effect
        /// scheme through the entry's style references, and the effect and font references are
        /// stamped on the result. Returns null only when nothing resolved, the effect index is not
        /// above zero and the font index is zero.
        /// </summary>
        internal ShapeProperties GetChartElementSpPr(ChartElement element, GrapeCity.Core.Theme theme, bool mutable = true)
        {
            var entry = styleEntries[(int)element];
            var spPr = entry._spPr?.Clone(mutable);

            if (theme != null)
            {
                var effectScheme = theme.EffectScheme;
                var fill = spPr?._fill;
                // The entry's reference and the current fill go by ref, so the scheme can supply
                // or replace the fill; fill stays null when neither the clone nor the scheme
                // provides one.
                effectScheme.GetFillForStyleRef(ref entry._fillRef, ref fill);

                var pen = spPr?._lineProperties;
                effectScheme.GetLineForStyleRef(ref entry._lnRef, ref pen);

                // A non-zero scale multiplies an explicit pen width, e.g. width 0.75 with scale 2
                // becomes 1.5; zero means no scaling, and a pen without a set width is left alone.
                if (entry._lineWidthScale != 0 && pen != null && pen.IsSet(Pen.Attributes.Width))
                    pen.Width *= entry._lineWidthScale;

                // An empty effect list is passed as null, so the scheme sees no existing effects.
                var effects = spPr != null && spPr._effects._size > 0 ? spPr._effects.ToArray() : null;
                effectScheme.GetEffectsForStyleRef(ref entry._effectRef, ref effects);

                if (fill != null || pen != null || effects != null)
                {
                    if (spPr == null)
                    {
                        spPr = new ShapeProperties(mutable);
                    }

                    // Fill and pen are written back even when null, since they started as the
                    // clone's own values.
                    spPr._fill = fill;
                    spPr._lineProperties = pen;

                    // Effects are replaced only when resolved, otherwise the clone's list is kept.
                    if (effects != null)
                    {
                        spPr._effects = new DynamicArray<Effect>(effects);
                    }
                }
            }

            if (spPr == null)
            {
                // With nothing resolved, a shape is still created when the entry has an effect or
                // font reference, so GetDefaultTextFormat can read the font reference from its
                // shape style.
                var hasEffect = entry._effectRef._idx > 0;
                if (hasEffect || entry._fontRef._idx != 0)
                {
                    spPr = new ShapeProperties(false);
                    if (!hasEffect)
                    {
                        // With no effect index, the effect array is dropped, leaving the shape
                        // without an effect list.
                        spPr._effects._innerArray = null;
                    }
                }
                else
                {
                    return null;
                }
            }

            // These references are copied onto every returned shape; this is how the font
            // reference reaches GetDefaultTextFormat.
            spPr._shapeStyle._effectRef = entry._effectRef;
            spPr._shapeStyle._fontRef = entry._fontRef;

            return spPr;
        }

        /// <summary>
        /// Writes the style as a cs:chartStyle element, binding the DrawingML namespace to the a
        /// prefix and writing the id in invariant culture. It then writes one child per table slot
        /// in alphabetical order.
        /// </summary>
        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent)
        {
            writer.WriteStartElement("cs","chartStyle", "http://schemas.microsoft.com/office/drawing/2012/chartStyle");
            writer.WriteAttributeString("xmlns", "a", null, "http://schemas.openxmlformats.org/drawingml/2006/main");
            writer.WriteAttributeString("id", defaultStyleCode.ToString(SpreadsheetHelper.InvariantCultureInfo));

            // Names are indexed by table slot and must stay in the same order as the Import
            // switch.
            var elementNames = new []
            {
                "axisTitle",
                "categoryAxis",
                "chartArea",
                "dataLabel",
                "dataLabelCallout",
                "dataPoint",
                "dataPoint3D",
                "dataPointLine",
                "dataPointMarker",
                "dataPointWireframe",
                "dataTable",
                "downBar",
                "dropLine",
                "errorBar",
                "floor",
                "gridlineMajor",
                "gridlineMinor",
                "hiLoLine",
                "leaderLine",
                "legend",
                "plotArea",
                "plotArea3D",
                "seriesAxis",
                "seriesLine",
                "title",
                "trendline",
                "trendlineLabel",
                "upBar",
                "valueAxis",
                "wall"
            };
            var entries = styleEntries;
            // Slots 0 to 8 get a null check, since slot 4 is null until a callout is imported. The
            // marker layout follows, so dataPointMarkerLayout lands alphabetically between
            // dataPointMarker and dataPointWireframe.
            for (var i = 0; i <= 8; i++)
            {
                entries[i]?.Export(writer,packagePart,context,parent,elementNames[i]);
            }
            defaultMarker.Export(writer,"dataPointMarkerLayout");
            // The remaining slots are written without a null check, as the constructor fills each
            // of them.
            for (var i = 9; i < entries.Length; i++)
            {
                entries[i].Export(writer,packagePart,context,parent,elementNames[i]);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Gives a shape the scheme color wherever its fill or line brush is exactly the shared
        /// Brush.Empty instance; other brushes are kept and a default color changes nothing.
        /// Immutable shapes and pens are cloned before writing, so callers must use the returned
        /// object, which may differ from the argument. When both fill and line are replaced, they
        /// share one brush.
        /// </summary>
        internal static ShapeProperties ApplyVaryColor(ShapeProperties spPr, SchemeColor schemeColor)
        {
            SolidColorBrush solidColorBrush = null;
            if (!schemeColor.IsDefault())
            {
                if (ReferenceEquals(spPr._fill, Brush.Empty))
                {
                    if (!spPr.Mutable)
                        spPr = spPr.Clone(true);
                    spPr._fill = solidColorBrush = new SolidColorBrush(schemeColor);
                }

                if (ReferenceEquals(spPr._lineProperties.Brush, Brush.Empty))
                {
                    if (!spPr.Mutable)
                        spPr = spPr.Clone(true);
                    if (!spPr._lineProperties.IsMutable)
                    {
                        spPr._lineProperties = spPr._lineProperties.Clone(false,false,true);
                    }
                    spPr._lineProperties.Brush = solidColorBrush ?? new SolidColorBrush(schemeColor);
                }
            }

            return spPr;
        }

        /// <summary>
        /// Replaces the referenced slot with a fresh entry holding the given line, fill and effect
        /// reference indices, the theme font, an optional font color and the modifiers. Any earlier
        /// contents of the slot are discarded.
        /// </summary>
        private static void SetStyleEntry(ref StyleEntry entry, int lnRefIdx, int fillRefIdx, int effectRefIdx,
            ThemeFont themeFont,
            SchemeColor? color = null, StyleEntryModifier modifiers = StyleEntryModifier.None)
        {
            entry = new StyleEntry();
            entry._lnRef._idx = lnRefIdx;
            entry._fillRef._idx = fillRefIdx;
            entry._effectRef._idx = effectRefIdx;
            entry._fontRef._idx = themeFont;
            if (color != null)
            {
                entry._fontRef._color = color.Value;
            }

            entry._modifier = modifiers;
        }

        /// <summary>
        /// Builds body properties for chart text: unrotated, horizontal, wrapping, clipped in both
        /// directions and anchored centered. The left and right insets are twice the top and bottom
        /// ones.
        /// </summary>
        private static TextBodyProperties CreateDefaultTextBody()
        {
            var bodyPr = new TextBodyProperties();
            bodyPr.Rotation = 0;
            bodyPr.SpaceFirstLastParagraph = true;
            bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            bodyPr.VerticalText = TextOrientation.Horizontal;
            bodyPr.WrapText = true;
            bodyPr.InsetLeft = 3.84;
            bodyPr.InsetTop = 1.92;
            bodyPr.InsetRight = 3.84;
            bodyPr.InsetBottom = 1.92;
            bodyPr.AnchorAlignment = VerticalAlignment.Center;
            bodyPr.AnchorCentered = true;
            return bodyPr;
        }

        /// <summary>
        /// Writes line settings onto a shape, creating the shape and a default pen when missing.
        /// Because spPr is passed by ref, the caller sees a newly created shape. Only non-null
        /// arguments change the pen, so one call can set a single attribute.
        /// </summary>
        private static void ApplyLineProperties(ref ShapeProperties spPr, 
            SchemeThemeColors? themeColor, 
            double? tint = null, 
            double? shade = null, 
            double? alpha = null, 
            double? w = null, 
            LineCap? capType = null,
            LineStyle? cmpdLnStyle = null, 
            PenAlignment? alignment = null,
            LineJoin? joinType = null,
            DashStyle? dashStyle = null,
            double? beveledJoinLimit = null,
            long? miterLimit = null,
            double? redMod = null,
            double? greenMod = null)
        {
            if (spPr == null)
            {
                spPr = CreateSpPr();
            }

            if (spPr._lineProperties == null)
            {
                spPr._lineProperties = Pen.CreateDefault();
            }

            // Width arrives in EMUs and is converted at 96 units per 914400 EMUs, e.g. 9525
            // becomes 9525 * 96 / 914400 = 1.
            if (w != null)
                spPr._lineProperties.Width = w.Value * 96d / 914400d;
            if (capType != null)
                spPr._lineProperties.LineCap = capType.Value;
            if (cmpdLnStyle != null)
                spPr._lineProperties.Style = cmpdLnStyle.Value;
            if (alignment != null)
                spPr._lineProperties.Alignment = alignment.Value;
            if (joinType != null)
                spPr._lineProperties.LineJoin = joinType.Value;
            if (dashStyle != null)
                spPr._lineProperties.DashStyle = dashStyle.Value;
            // The miter limit gets the same EMU conversion as the width.
            if (miterLimit != null)
                spPr._lineProperties.MiterLimit = miterLimit.Value * 96L / 914400d;

            // Color transforms take effect only with a theme color; without one, tint, shade and
            // the rest are ignored.
            if (themeColor != null)
                spPr._lineProperties.Brush =
                    new SolidColorBrush(CreateThemeColorWithTransforms(themeColor.Value, tint, shade, alpha, beveledJoinLimit, redMod, greenMod));
        }

        /// <summary>
        /// Creates the theme color with no transforms applied.
        /// </summary>
        private static SchemeColor CreateThemeSchemeColor(SchemeThemeColors color)
        {
            return SchemeColor.CreateThemeColor(color);
        }

        /// <summary>
        /// Creates a theme color and passes it through ApplyColorTransforms with the same optional
        /// arguments.
        /// </summary>
        private static SchemeColor CreateThemeColorWithTransforms(SchemeThemeColors color,double? tint = null,double? shade = null, double? alpha = null, double? beveledJoinLimit = null, double? redMod = null,
            double? greenMod = null)
        {
            return ApplyColorTransforms(SchemeColor.CreateThemeColor(color), tint, shade, alpha, beveledJoinLimit, redMod, greenMod);
        }

        /// <summary>
        /// Applies each non-null argument to the color in a fixed order: tint, shade and alpha.
        /// Then beveledJoinLimit is applied as a Saturation transform, redMod as Luminance and
        /// greenMod as Hue, and the color is returned.
        /// </summary>
        private static SchemeColor ApplyColorTransforms(SchemeColor schemeColor, double? tint, double? shade, double? alpha = null, double? beveledJoinLimit = null, double? redMod = null,
            double? greenMod = null)
        {
            if (tint != null)
                schemeColor.Apply(new ColorTransform(ColorTransformType.Tint, tint.Value));
            if (shade != null)
                schemeColor.Apply(new ColorTransform(ColorTransformType.Shade, shade.Value));
            if (alpha != null)
                schemeColor.Apply(new ColorTransform(ColorTransformType.Alpha, alpha.Value));
            if (beveledJoinLimit != null)
                schemeColor.Apply(new ColorTransform(ColorTransformType.Saturation, beveledJoinLimit.Value));
            if (redMod != null)
                schemeColor.Apply(new ColorTransform(ColorTransformType.Luminance, redMod.Value));
            if (greenMod != null)
                schemeColor.Apply(new ColorTransform(ColorTransformType.Hue, greenMod.Value));
            return schemeColor;
        }
        #endregion
    }
}
