/*
 * Builds two pivot table style definitions, PivotStyleDark11 and PivotStyleDark12, as part of the
 * PivotStyleBuilder class. Each method creates a TableStyleDefinition marked as a pivot style and
 * then works through thirteen pivot areas in a fixed order. For each area it builds a CellFormat3
 * holding font, fill and border settings, registers it in the builder's shared differentialFormats
 * collection, and adds a TableStyleElement2 that refers to that format by index. The index is read
 * from differentialFormats.DefaultStyleCount right after each registration, so every registration
 * must be followed directly by its own element. The two methods build the same layout and differ
 * only in the style name and in using theme index 6 or 7 for the tinted parts.
 */
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns a new definition named PivotStyleDark11 with thirteen elements and, as a side
        /// effect, registers thirteen new formats in differentialFormats, one per element. Nothing
        /// here looks for formats registered by an earlier call, so calling the method twice adds a
        /// second set. Colors are given as ColorKind.Theme values, that is, a theme index plus a
        /// tint, and this method uses theme indexes 0, 1 and 6 with fixed tint values.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleDark11()
        {
            // ShowRowStripes is false on the definition even though a SecondRowStripe element is
            // registered further down, so the stripe element is stored alongside a definition that
            // has row stripes switched off.
            TableStyleDefinition style = new TableStyleDefinition()
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleDark11"
            };
            // Whole-table format: text in theme index 1 with tint 0, over a solid fill in theme
            // index 6 at tint 0.799981688894314. Font.Flags lists Color alone, so no bold setting
            // is marked here; the header, total, subtotal and subheading formats below add
            // FontParts.Bold where their text is bold.
            var wholeTableFormat = new CellFormat3()
            {

                Font = new FontStyle2()
                {
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags =  ColorParts.All
                    },
                    Flags = FontParts.Color
                },

                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                }
            };
            // wholeTableTarget is a second name for wholeTableFormat. The Border is attached
            // through this name while AppliedFlags and the registration use wholeTableFormat, so
            // both names must refer to the same format for the registered entry to carry its
            // frame.
            var wholeTableTarget = wholeTableFormat;

            // One CellBorders instance collects all four outer edges of the whole table; the four
            // side variables declared below are each assigned from it rather than from a new
            // object.
            var wholeTableBorders = new CellBorders();

            // format is the handle passed to AddDefaultStyle for every element in turn. It is
            // reassigned to a newly built format before each registration, so no settings carry
            // over from one element to the next through it.
            CellFormat3 format;

            CellBorders wholeTableTop, wholeTableBottom, wholeTableLeft, wholeTableRight;
            // Top, bottom, left and right are all taken from wholeTableBorders, and the Border
            // assignment further down hands over wholeTableBorders itself, so the edges set
            // through these four names must land on that same instance.
            wholeTableTop = wholeTableBorders;
            {
                // Each side gets its own BorderEdge object even though all four outer edges use
                // the same medium line in theme index 1 at tint 0.499984740745262; none of the
                // edges share an object.
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                // Every border edge in this class sets PartFlags to BorderParts.All, in the same
                // way every color sets ColorParts.All and every fill sets FillParts.All.
                edge.PartFlags = BorderParts.All;
                wholeTableTop.TopBorder = edge;
            }
            // Bottom edge: same medium line and color as the top edge, stored in BottomBorder of
            // the same borders instance.
            wholeTableBottom = wholeTableBorders;
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                wholeTableBottom.BottomBorder = edge;
            }
            // Left and right edges repeat the top and bottom settings, giving the whole table four
            // outer edges of one style and color.
            wholeTableLeft = wholeTableBorders;
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                wholeTableLeft.LeftBorder = edge;
            }
            wholeTableRight = wholeTableBorders;
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                wholeTableRight.RightBorder = edge;
            }
            // EdgeFlags lists which edges of this borders instance are in use; it names all four
            // here, one for each BorderEdge assigned above. Each block in this method keeps the
            // flags matched to the edges it assigns, and adding or removing an edge means changing
            // this mask too.
            wholeTableBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom;
            wholeTableTarget.Border = wholeTableBorders;

            // AppliedFlags names the style parts this format contributes: font, fill and border
            // for the whole table. The masks further down are narrower, such as Border alone for
            // the stripes and Font alone for the second row subheading, and in each case the mask
            // names exactly the parts that were filled in.
            wholeTableFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            format = wholeTableFormat;
            // Registers the whole-table format in the builder's shared differentialFormats
            // collection. The next line derives the element's index from DefaultStyleCount, so no
            // other registration may come between these two statements.
            differentialFormats.AddDefaultStyle(format);
            // Links the WholeTable element to the format just registered through DxfIndex =
            // DefaultStyleCount - 1. Worked example: if DefaultStyleCount was 40 before this
            // method ran and each registration adds one entry, WholeTable gets 40, HeaderRow 41,
            // TotalRow 42, and the indexes keep rising by one until PageFieldValues gets 52.
            // Elements are added in the same order as their formats, so list position and index
            // rise together.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
            // Header row: bold text in theme index 0 with tint 0, on a solid fill in theme index 1
            // at tint 0.249977111117893. FontParts.Bold is flagged next to Color so the Bold value
            // is marked as set, and AppliedFlags leaves out Border, so this element adds no edges
            // of its own.
            format = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.249977111117893,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.249977111117893,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // Registered right before its element, like every format in this method, so the
            // DxfIndex on the next line refers to it.
            differentialFormats.AddDefaultStyle(format);
            // The HeaderRow element gets its own index even though the total row below uses
            // identical settings; in this method every element refers to a separate registration.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
            // Total row: the same bold theme index 0 text on a theme index 1 fill as the header
            // row, built as a fresh CellFormat3 so the two elements do not share one format
            // object.
            format = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.249977111117893,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.249977111117893,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // The total row is registered after the header row, so with one entry added per
            // registration its index is one higher than the header's.
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            // Row stripe format: border only, with thin top and bottom edges in theme index 6 at
            // tint 0.599993896298105 and no font or fill set.
            CellFormat3 rowStripeFormat, rowStripeTarget;
            CellBorders rowStripeBorders, rowStripeTop, rowStripeBottom;
            // rowStripeTarget is another name for rowStripeFormat and the side variables are other
            // names for rowStripeBorders, the same pattern used for the whole table.
            rowStripeFormat = new CellFormat3();
            rowStripeTarget = rowStripeFormat;
            // A new CellBorders for the stripe, so none of the whole-table edges are carried into
            // this format.
            rowStripeBorders = new CellBorders();
            {
                // Here the side variable is assigned inside the brace block after the edge is
                // created, unlike the whole-table block; the placement does not change anything
                // because rowStripeTop is used only to set TopBorder.
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Thin;
                rowStripeTop = rowStripeBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 6,
                    Tint = 0.599993896298105,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                rowStripeTop.TopBorder = edge;
            }
            {
                // Bottom edge: same thin line and color as the top edge, set through
                // rowStripeBottom on the same borders instance.
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Thin;
                rowStripeBottom = rowStripeBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 6,
                    Tint = 0.599993896298105,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                rowStripeBottom.BottomBorder = edge;
            }
            // Top and Bottom are flagged to match the two edges assigned; left and right are not
            // set in this format.
            rowStripeBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
            rowStripeTarget.Border = rowStripeBorders;
            // AppliedFlags is Border alone because this format sets no font or fill.
            rowStripeFormat.AppliedFlags = StyleParts.Border;
            format = rowStripeFormat;
            differentialFormats.AddDefaultStyle(format);
            // Only the second row stripe gets an element; this method adds no FirstRowStripe
            // element.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowStripe });
            // First column stripe: thin left and right edges in theme index 6 at tint
            // 0.399975585192419, a different tint from the row stripe's 0.599993896298105, and no
            // font or fill.
            CellFormat3 firstColumnStripeFormat, firstColumnStripeTarget;
            CellBorders firstColumnStripeBorders, firstColumnStripeLeft, firstColumnStripeRight;
            firstColumnStripeFormat = new CellFormat3();
            firstColumnStripeTarget = firstColumnStripeFormat;
            firstColumnStripeBorders = new CellBorders();
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Thin;
                firstColumnStripeLeft = firstColumnStripeBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 6,
                    Tint = 0.399975585192419,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                firstColumnStripeLeft.LeftBorder = edge;
            }
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Thin;
                firstColumnStripeRight = firstColumnStripeBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 6,
                    Tint = 0.399975585192419,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                firstColumnStripeRight.RightBorder = edge;
            }
            // Left and Right are flagged to match the two vertical edges; top and bottom are not
            // set in this format.
            firstColumnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
            firstColumnStripeTarget.Border = firstColumnStripeBorders;
            firstColumnStripeFormat.AppliedFlags = StyleParts.Border;
            format = firstColumnStripeFormat;
            differentialFormats.AddDefaultStyle(format);
            // FirstColumnStripe follows SecondRowStripe in the element list, one index higher
            // under the same one-entry-per-registration pattern.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            // Second column stripe: the same edges, line style and color as the first column
            // stripe, built as a separate format so the SecondColumnStripe element has its own
            // index.
            CellFormat3 secondColumnStripeFormat, secondColumnStripeTarget;
            CellBorders secondColumnStripeBorders, secondColumnStripeLeft, secondColumnStripeRight;
            secondColumnStripeFormat = new CellFormat3();
            secondColumnStripeTarget = secondColumnStripeFormat;
            secondColumnStripeBorders = new CellBorders();
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Thin;
                secondColumnStripeLeft = secondColumnStripeBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 6,
                    Tint = 0.399975585192419,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                secondColumnStripeLeft.LeftBorder = edge;
            }
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Thin;
                secondColumnStripeRight = secondColumnStripeBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 6,
                    Tint = 0.399975585192419,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                secondColumnStripeRight.RightBorder = edge;
            }
            // As with the first column stripe, only the two vertical edges are flagged.
            secondColumnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
            secondColumnStripeTarget.Border = secondColumnStripeBorders;
            secondColumnStripeFormat.AppliedFlags = StyleParts.Border;
            format = secondColumnStripeFormat;
            differentialFormats.AddDefaultStyle(format);
            // SecondColumnStripe is the sixth element added by this method.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnStripe });
            // First subtotal row: bold theme index 1 text on a solid theme index 6 fill at tint
            // 0.599993896298105, the same tint the row stripe edges use. It sets no borders, so
            // AppliedFlags stops at Font and Fill.
            format = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // The subtotal format is built inline and registered directly, like the header and
            // total rows, because it needs no border objects.
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });
            // Second column subheading: a single medium top edge in theme index 6 at tint
            // 0.799981688894314, the same tint as the whole-table fill, and no font or fill.
            CellFormat3 secondSubheadingFormat, secondSubheadingTarget;
            CellBorders secondSubheadingBorders, secondSubheadingTop;
            secondSubheadingFormat = new CellFormat3();
            secondSubheadingTarget = secondSubheadingFormat;
            secondSubheadingBorders = new CellBorders();
            {
                BorderEdge edge = new BorderEdge();
                // Medium rather than thin, matching the outer frame's line style while using the
                // theme index 6 color.
                edge.LineStyle = BorderLineStyle.Medium;
                secondSubheadingTop = secondSubheadingBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 6,
                    Tint = 0.799981688894314,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                secondSubheadingTop.TopBorder = edge;
            }
            // Top alone is flagged, matching the single edge assigned.
            secondSubheadingBorders.EdgeFlags = BorderEdges.Top;
            secondSubheadingTarget.Border = secondSubheadingBorders;
            secondSubheadingFormat.AppliedFlags = StyleParts.Border;
            format = secondSubheadingFormat;
            differentialFormats.AddDefaultStyle(format);
            // SecondColumnSubheading is registered before ThirdColumnSubheading, so its index is
            // one lower.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnSubheading });
            // Third column subheading: the same medium top edge as the second column subheading,
            // registered as a separate format for its own element.
            CellFormat3 thirdSubheadingFormat, thirdSubheadingTarget;
            CellBorders thirdSubheadingBorders, thirdSubheadingTop;
            thirdSubheadingFormat = new CellFormat3();
            thirdSubheadingTarget = thirdSubheadingFormat;
            thirdSubheadingBorders = new CellBorders();
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                thirdSubheadingTop = thirdSubheadingBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 6,
                    Tint = 0.799981688894314,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                thirdSubheadingTop.TopBorder = edge;
            }
            thirdSubheadingBorders.EdgeFlags = BorderEdges.Top;
            thirdSubheadingTarget.Border = thirdSubheadingBorders;
            thirdSubheadingFormat.AppliedFlags = StyleParts.Border;
            format = thirdSubheadingFormat;
            differentialFormats.AddDefaultStyle(format);
            // The first column subheading gets no element in this method; the column subheading
            // elements are the second and third only.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.ThirdColumnSubheading });
            // First row subheading: combines the subtotal row's bold text and fill with a medium
            // bottom edge, so it starts from an initializer holding Font and Fill and receives its
            // border afterwards.
            CellFormat3 rowSubheadingFormat, rowSubheadingTarget;
            CellBorders rowSubheadingBorders, rowSubheadingBottom;
            // The font and fill match the first subtotal row exactly: bold theme index 1 text on
            // theme index 6 at tint 0.599993896298105.
            rowSubheadingFormat = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                }
            };
            // As in the whole-table block, the border is attached through a second name for the
            // same format after the object initializer has run.
            rowSubheadingTarget = rowSubheadingFormat;
            rowSubheadingBorders = new CellBorders();
            {
                // The bottom edge is medium in theme index 6 at tint 0.799981688894314, the same
                // line and color as the column subheadings' top edges.
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                rowSubheadingBottom = rowSubheadingBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 6,
                    Tint = 0.799981688894314,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                rowSubheadingBottom.BottomBorder = edge;
            }
            // Bottom alone is flagged, matching the one edge assigned.
            rowSubheadingBorders.EdgeFlags = BorderEdges.Bottom;
            rowSubheadingTarget.Border = rowSubheadingBorders;
            // AppliedFlags is set after the initializer rather than inside it, and includes Border
            // as well as Font and Fill because all three parts are filled in for this format.
            rowSubheadingFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            format = rowSubheadingFormat;
            differentialFormats.AddDefaultStyle(format);
            // FirstRowSubheading is the tenth element; three more follow.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });
            // Second row subheading: bold theme index 1 text only, with no fill and no border, so
            // AppliedFlags is Font alone.
            format = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // This format has no border objects, so it is registered straight after its
            // initializer.
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading });
            // Page field labels: medium edges on the left, top and bottom in theme index 1 at tint
            // 0.499984740745262, the same line and color as the whole-table frame, with the right
            // side left open.
            CellFormat3 pageLabelsFormat, pageLabelsTarget;
            CellBorders pageLabelsBorders, pageLabelsTop, pageLabelsBottom, pageLabelsLeft;
            pageLabelsFormat = new CellFormat3();
            pageLabelsTarget = pageLabelsFormat;
            pageLabelsBorders = new CellBorders();
            {
                BorderEdge edge = new BorderEdge();
                // Each of the three page-label edges is built in its own block with a new
                // BorderEdge, as elsewhere in this method.
                edge.LineStyle = BorderLineStyle.Medium;
                pageLabelsTop = pageLabelsBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                pageLabelsTop.TopBorder = edge;
            }
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                pageLabelsBottom = pageLabelsBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                pageLabelsBottom.BottomBorder = edge;
            }
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                pageLabelsLeft = pageLabelsBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                pageLabelsLeft.LeftBorder = edge;
            }
            // The flags list Left, Top and Bottom to match the three edges assigned; Right is not
            // included.
            pageLabelsBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Top | BorderEdges.Bottom;
            pageLabelsTarget.Border = pageLabelsBorders;
            pageLabelsFormat.AppliedFlags = StyleParts.Border;
            format = pageLabelsFormat;
            // Registered with AppliedFlags of Border alone, since no font or fill was set for the
            // labels.
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });
            // Page field values mirror the labels: top, bottom and right edges in the same medium
            // theme index 1 line, with the left side open where the labels leave the right side
            // open.
            CellFormat3 pageValuesFormat, pageValuesTarget;
            CellBorders pageValuesBorders, pageValuesTop, pageValuesBottom, pageValuesRight;
            pageValuesFormat = new CellFormat3();
            pageValuesTarget = pageValuesFormat;
            pageValuesBorders = new CellBorders();
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                pageValuesTop = pageValuesBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                pageValuesTop.TopBorder = edge;
            }
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                pageValuesBottom = pageValuesBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                pageValuesBottom.BottomBorder = edge;
            }
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                pageValuesRight = pageValuesBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                pageValuesRight.RightBorder = edge;
            }
            // Right, Top and Bottom are flagged to match the three edges; Left is not included.
            pageValuesBorders.EdgeFlags = BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom;
            pageValuesTarget.Border = pageValuesBorders;
            pageValuesFormat.AppliedFlags = StyleParts.Border;
            format = pageValuesFormat;
            differentialFormats.AddDefaultStyle(format);
            // PageFieldValues is the last element; it is the thirteenth added by this method and
            // its format the thirteenth one registered here.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldValues });

            // The returned definition holds indexes into differentialFormats rather than the
            // formats themselves, so reading an element's format needs that same collection.
            return style;
        }

        /// <summary>
        /// Builds PivotStyleDark12 with the same thirteen elements, element order, line styles,
        /// tints and flags as BuildPivotStyleDark11. The differences are the name and theme index 7
        /// in place of 6 for every tinted fill and for the stripe and subheading edges. Parts that
        /// use theme indexes 0 and 1, such as the header and total rows, the outer frame and the
        /// page field borders, are identical, so a layout change in one method needs the same
        /// change in the other to keep the pair aligned.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleDark12()
        {
            // As in Dark11, row stripes are switched off on the definition while a SecondRowStripe
            // element is still registered below.
            TableStyleDefinition style = new TableStyleDefinition()
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleDark12"
            };
            // Whole-table format: theme index 1 text with tint 0 on a solid theme index 7 fill at
            // tint 0.799981688894314; its four medium outer edges use theme index 1 at tint
            // 0.499984740745262, unchanged from Dark11.
            var wholeTableFormat = new CellFormat3()
            {


                Font = new FontStyle2()
                {
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                }
            };
            // wholeTableTarget and the side variables below are further names for wholeTableFormat
            // and wholeTableBorders; the edges and the Border assignment must reach those same
            // instances for the registered format to carry its frame.
            var wholeTableTarget = wholeTableFormat;

            var wholeTableBorders = new CellBorders();

            // Reused for each of the thirteen registrations and reassigned to a new format before
            // each one.
            CellFormat3 format;

            CellBorders wholeTableTop, wholeTableBottom, wholeTableLeft, wholeTableRight;
            wholeTableTop = wholeTableBorders;
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                // Top edge of the frame; the bottom, left and right blocks that follow build their
                // own identical edges.
                wholeTableTop.TopBorder = edge;
            }
            wholeTableBottom = wholeTableBorders;
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                wholeTableBottom.BottomBorder = edge;
            }
            wholeTableLeft = wholeTableBorders;
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                wholeTableLeft.LeftBorder = edge;
            }
            wholeTableRight = wholeTableBorders;
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                wholeTableRight.RightBorder = edge;
            }
            // All four edges are flagged, matching the four assignments above.
            wholeTableBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom;
            wholeTableTarget.Border = wholeTableBorders;

            // AppliedFlags covers font, fill and border, the three parts built for this format.
            wholeTableFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            format = wholeTableFormat;
            // Registration and the element on the next line stay paired: DxfIndex is
            // DefaultStyleCount - 1 read right after this add, so placing another AddDefaultStyle
            // between them would point the element at a different format.
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
            // Header row: identical to Dark11's because it uses theme indexes 0 and 1 only, with
            // bold index 0 text on an index 1 fill at tint 0.249977111117893.
            format = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.249977111117893,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.249977111117893,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // The header format gets the second registration of this method, right after the
            // whole-table format.
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
            // Total row: a separate copy of the header format, registered on its own so the
            // TotalRow element has its own index.
            format = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.249977111117893,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.249977111117893,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // Registered third, so under the one-entry-per-registration pattern TotalRow's index
            // is two above WholeTable's.
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            // Row stripe: thin top and bottom edges in theme index 7 at tint 0.599993896298105,
            // border only, with no font or fill.
            CellFormat3 rowStripeFormat, rowStripeTarget;
            CellBorders rowStripeBorders, rowStripeTop, rowStripeBottom;
            rowStripeFormat = new CellFormat3();
            rowStripeTarget = rowStripeFormat;
            rowStripeBorders = new CellBorders();
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Thin;
                rowStripeTop = rowStripeBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 7,
                    Tint = 0.599993896298105,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                rowStripeTop.TopBorder = edge;
            }
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Thin;
                rowStripeBottom = rowStripeBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 7,
                    Tint = 0.599993896298105,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                rowStripeBottom.BottomBorder = edge;
            }
            // Top and Bottom are flagged to match the two stripe edges.
            rowStripeBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
            rowStripeTarget.Border = rowStripeBorders;
            // Border alone, since this format sets neither font nor fill.
            rowStripeFormat.AppliedFlags = StyleParts.Border;
            format = rowStripeFormat;
            differentialFormats.AddDefaultStyle(format);
            // As in Dark11, the second row stripe is the only row stripe element added.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowStripe });
            // First column stripe: thin left and right edges in theme index 7 at tint
            // 0.399975585192419, with no font or fill.
            CellFormat3 firstColumnStripeFormat, firstColumnStripeTarget;
            CellBorders firstColumnStripeBorders, firstColumnStripeLeft, firstColumnStripeRight;
            firstColumnStripeFormat = new CellFormat3();
            firstColumnStripeTarget = firstColumnStripeFormat;
            firstColumnStripeBorders = new CellBorders();
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Thin;
                firstColumnStripeLeft = firstColumnStripeBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 7,
                    Tint = 0.399975585192419,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                firstColumnStripeLeft.LeftBorder = edge;
            }
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Thin;
                firstColumnStripeRight = firstColumnStripeBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 7,
                    Tint = 0.399975585192419,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                firstColumnStripeRight.RightBorder = edge;
            }
            // Left and Right are flagged to match the two vertical edges.
            firstColumnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
            firstColumnStripeTarget.Border = firstColumnStripeBorders;
            firstColumnStripeFormat.AppliedFlags = StyleParts.Border;
            format = firstColumnStripeFormat;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            // Second column stripe: the same edges as the first column stripe, in a new format
            // with its own index.
            CellFormat3 secondColumnStripeFormat, secondColumnStripeTarget;
            CellBorders secondColumnStripeBorders, secondColumnStripeLeft, secondColumnStripeRight;
            secondColumnStripeFormat = new CellFormat3();
            secondColumnStripeTarget = secondColumnStripeFormat;
            secondColumnStripeBorders = new CellBorders();
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Thin;
                secondColumnStripeLeft = secondColumnStripeBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 7,
                    Tint = 0.399975585192419,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                secondColumnStripeLeft.LeftBorder = edge;
            }
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Thin;
                secondColumnStripeRight = secondColumnStripeBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 7,
                    Tint = 0.399975585192419,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                secondColumnStripeRight.RightBorder = edge;
            }
            // Again only the two vertical edges are flagged.
            secondColumnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
            secondColumnStripeTarget.Border = secondColumnStripeBorders;
            secondColumnStripeFormat.AppliedFlags = StyleParts.Border;
            format = secondColumnStripeFormat;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnStripe });
            // First subtotal row: bold theme index 1 text on a solid theme index 7 fill at tint
            // 0.599993896298105, with no borders, so AppliedFlags stops at Font and Fill.
            format = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            // FirstSubtotalRow is the seventh element, after the three row and column stripes.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });
            // Second and third column subheadings each get one medium top edge in theme index 7 at
            // tint 0.799981688894314, built as two separate formats.
            CellFormat3 secondSubheadingFormat, secondSubheadingTarget;
            CellBorders secondSubheadingBorders, secondSubheadingTop;
            secondSubheadingFormat = new CellFormat3();
            secondSubheadingTarget = secondSubheadingFormat;
            secondSubheadingBorders = new CellBorders();
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                secondSubheadingTop = secondSubheadingBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 7,
                    Tint = 0.799981688894314,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                secondSubheadingTop.TopBorder = edge;
            }
            // Top alone is flagged for the single edge.
            secondSubheadingBorders.EdgeFlags = BorderEdges.Top;
            secondSubheadingTarget.Border = secondSubheadingBorders;
            secondSubheadingFormat.AppliedFlags = StyleParts.Border;
            format = secondSubheadingFormat;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnSubheading });
            // Third column subheading: a repeat of the second column subheading's top edge,
            // registered for its own element.
            CellFormat3 thirdSubheadingFormat, thirdSubheadingTarget;
            CellBorders thirdSubheadingBorders, thirdSubheadingTop;
            thirdSubheadingFormat = new CellFormat3();
            thirdSubheadingTarget = thirdSubheadingFormat;
            thirdSubheadingBorders = new CellBorders();
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                thirdSubheadingTop = thirdSubheadingBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 7,
                    Tint = 0.799981688894314,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                thirdSubheadingTop.TopBorder = edge;
            }
            // Top alone is flagged, as for the second column subheading.
            thirdSubheadingBorders.EdgeFlags = BorderEdges.Top;
            thirdSubheadingTarget.Border = thirdSubheadingBorders;
            thirdSubheadingFormat.AppliedFlags = StyleParts.Border;
            format = thirdSubheadingFormat;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.ThirdColumnSubheading });
            // First row subheading: the subtotal row's text and fill plus a medium bottom edge in
            // theme index 7 at tint 0.799981688894314.
            CellFormat3 rowSubheadingFormat, rowSubheadingTarget;
            CellBorders rowSubheadingBorders, rowSubheadingBottom;
            rowSubheadingFormat = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                }
            };
            // The border is attached through a second name for the format after the initializer,
            // following the whole-table pattern.
            rowSubheadingTarget = rowSubheadingFormat;
            rowSubheadingBorders = new CellBorders();
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                rowSubheadingBottom = rowSubheadingBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 7,
                    Tint = 0.799981688894314,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                rowSubheadingBottom.BottomBorder = edge;
            }
            // Bottom alone is flagged, matching the one edge assigned.
            rowSubheadingBorders.EdgeFlags = BorderEdges.Bottom;
            rowSubheadingTarget.Border = rowSubheadingBorders;
            // AppliedFlags, set after the border is attached, includes Border along with Font and
            // Fill.
            rowSubheadingFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            format = rowSubheadingFormat;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });
            // Second row subheading: bold theme index 1 text with no fill or border, unchanged
            // from Dark11, so AppliedFlags is Font alone.
            format = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            // SecondRowSubheading is the eleventh element; the two page field elements follow.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading });
            // Page field labels: medium left, top and bottom edges in theme index 1 at tint
            // 0.499984740745262, matching the outer frame, with Right left out of EdgeFlags.
            CellFormat3 pageLabelsFormat, pageLabelsTarget;
            CellBorders pageLabelsBorders, pageLabelsTop, pageLabelsBottom, pageLabelsLeft;
            pageLabelsFormat = new CellFormat3();
            pageLabelsTarget = pageLabelsFormat;
            pageLabelsBorders = new CellBorders();
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                pageLabelsTop = pageLabelsBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                pageLabelsTop.TopBorder = edge;
            }
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                pageLabelsBottom = pageLabelsBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                pageLabelsBottom.BottomBorder = edge;
            }
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                pageLabelsLeft = pageLabelsBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                pageLabelsLeft.LeftBorder = edge;
            }
            // Left, Top and Bottom are flagged for the three edges assigned.
            pageLabelsBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Top | BorderEdges.Bottom;
            pageLabelsTarget.Border = pageLabelsBorders;
            pageLabelsFormat.AppliedFlags = StyleParts.Border;
            format = pageLabelsFormat;
            differentialFormats.AddDefaultStyle(format);
            // PageFieldLabels is registered just before PageFieldValues, so their indexes are
            // adjacent.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });
            // Page field values: medium top, bottom and right edges in the same color, with Left
            // absent from EdgeFlags, mirroring the labels.
            CellFormat3 pageValuesFormat, pageValuesTarget;
            CellBorders pageValuesBorders, pageValuesTop, pageValuesBottom, pageValuesRight;
            pageValuesFormat = new CellFormat3();
            pageValuesTarget = pageValuesFormat;
            pageValuesBorders = new CellBorders();
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                pageValuesTop = pageValuesBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                pageValuesTop.TopBorder = edge;
            }
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                pageValuesBottom = pageValuesBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                pageValuesBottom.BottomBorder = edge;
            }
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Medium;
                pageValuesRight = pageValuesBorders;
                edge.Color = new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Tint = 0.499984740745262,
                    Flags = ColorParts.All
                };
                edge.PartFlags = BorderParts.All;
                pageValuesRight.RightBorder = edge;
            }
            // Right, Top and Bottom are flagged; Left is not included.
            pageValuesBorders.EdgeFlags = BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom;
            pageValuesTarget.Border = pageValuesBorders;
            pageValuesFormat.AppliedFlags = StyleParts.Border;
            format = pageValuesFormat;
            differentialFormats.AddDefaultStyle(format);
            // With a starting DefaultStyleCount of N and one entry added per registration, this
            // last element gets DxfIndex N + 12.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldValues });

            // Returns the definition; as with Dark11, each call registers a fresh set of thirteen
            // formats in differentialFormats.
            return style;
        }
    }
}
