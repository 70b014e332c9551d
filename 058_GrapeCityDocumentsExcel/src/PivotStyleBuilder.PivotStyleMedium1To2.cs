/*
 * Builds two pivot table styles, PivotStyleMedium1 and PivotStyleMedium2, for the
 * PivotStyleBuilder class. Each method creates a TableStyleDefinition, then for thirteen pivot
 * areas in a fixed sequence builds a CellFormat3 of font, fill and border settings and passes it
 * to a local AddEntry helper. AddEntry registers each format in the class's shared
 * differentialFormats collection and appends a TableStyleElement2 that points back to it by index,
 * so each call of either method adds thirteen formats and thirteen elements. The two methods use
 * the same areas, part flags and edge layout, and differ in name and in several fill and border
 * colors.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {

        /// <summary>
        /// Returns a new pivot style whose elements are appended in this order: WholeTable,
        /// HeaderRow, TotalRow, FirstRowStripe, FirstColumnStripe, FirstHeaderCell,
        /// FirstSubtotalRow, SecondSubtotalRow, FirstColumnSubheading, FirstRowSubheading,
        /// SecondRowSubheading, PageFieldLabels, PageFieldValues. Every call registers thirteen
        /// more formats in differentialFormats, so calling it twice yields two separate sets of
        /// entries rather than sharing one.
        /// </summary>
        TableStyleDefinition CreatePivotStyleMedium1()
        {
            // Local helper that links one format to one pivot area. It stamps the part mask on the
            // format, adds the format to differentialFormats, then appends an element whose
            // DxfIndex is the new last index. Example: if DefaultStyleCount is 7 before the call,
            // it becomes 8 after AddDefaultStyle and the element gets DxfIndex 7.
            void AddEntry(TableStyleDefinition target, CellFormat3 format, TableStyleElementType elementType, StyleParts applied)
            {
                // AppliedFlags decides which parts of the format belong to the element. The format
                // must carry these flags before it is registered on the next line, not after.
                format.AppliedFlags = applied;
                // This call must come before the DxfIndex calculation below; reading
                // DefaultStyleCount first would point the element at the previously added format,
                // one slot too low.
                differentialFormats.AddDefaultStyle(format);
                // DxfIndex is taken as the current count minus one, so it is correct only while
                // the format just added ends up as the last default style.
                target.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = elementType,
                });
            }

            // Row stripes are switched off and the definition is flagged as a pivot style; the
            // name is the key by which this built-in style is identified.
            TableStyleDefinition style = new TableStyleDefinition()
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleMedium1",
            };

            #region WholeTable
            // WholeTable sets only the font color, a theme color with zero tint. FontParts.Color
            // marks color as the only font field that is set.
            var fp1 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
            };
            // Only the inner horizontal edge is defined for the whole table, so rows are separated
            // by thin lines and no outer frame is drawn at this level.
            var border1 = new CellBorders();
            border1.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            // EdgeFlags lists the edges that were actually assigned; here that is just
            // HorizontalBorder, so the flag set is Horizontal alone.
            border1.EdgeFlags = BorderEdges.Horizontal;
            fp1.Border = border1;

            // The mask names Font and Border; this format has no Fill, so Fill is left out.
            AddEntry(style, fp1, TableStyleElementType.WholeTable, StyleParts.Font | StyleParts.Border);
            #endregion

            #region HeaderRow
            // The header row gets its own format with a solid fill. Background and Foreground
            // carry the same theme color and tint, so the solid fill looks the same whichever of
            // the two colors is read.
            fp1 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            // A fresh CellBorders is created rather than editing border1 in place, because the
            // WholeTable format passed to AddEntry above still holds a reference to the earlier
            // border object.
            border1 = new CellBorders();
            border1.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.EdgeFlags = BorderEdges.Horizontal;
            fp1.Border = border1;

            // All three parts are applied here: font color, solid fill and the horizontal border.
            AddEntry(style, fp1, TableStyleElementType.HeaderRow, StyleParts.Font | StyleParts.Fill | StyleParts.Border);
            #endregion

            // fp2 is built ahead of the TotalRow region. It holds bold text in theme color 1, and
            // both FontParts.Color and FontParts.Bold are flagged so that both fields count.
            var fp2 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
            };
            // The total row is marked off by a double line on its top edge, in contrast to the
            // thin lines used elsewhere in the style.
            var border2 = new CellBorders();
            border2.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Double,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border2.EdgeFlags = BorderEdges.Top;
            fp2.Border = border2;

            #region TotalRow
            // The mask is Font and Border; fp2 has no fill, so Fill is not applied.
            AddEntry(style, fp2, TableStyleElementType.TotalRow, StyleParts.Font | StyleParts.Border);
            #endregion

            // An empty format is started so that only a border is carried; any font or fill from
            // earlier formats does not leak into the row stripe.
            fp1 = new CellFormat3();

            border1 = new CellBorders();
            border1.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            // Top, bottom and inner horizontal edges are all set, so each row inside the stripe is
            // boxed above and below with the same thin line.
            border1.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal;
            fp1.Border = border1;

            #region FirstRowStripe
            // Only Border is applied, matching the single part that was filled in on fp1.
            AddEntry(style, fp1, TableStyleElementType.FirstRowStripe, StyleParts.Border);
            #endregion

            // Another empty format, this time for the column stripe, which needs only side edges.
            fp1 = new CellFormat3();

            border1 = new CellBorders();
            border1.LeftBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.RightBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            // Left and right are the only edges assigned, so the column stripe draws vertical
            // lines and leaves the horizontal edges to other elements.
            border1.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
            fp1.Border = border1;

            #region FirstColumnStripe
            AddEntry(style, fp1, TableStyleElementType.FirstColumnStripe, StyleParts.Border);
            #endregion

            // fp2 is reassigned to a new object instead of being edited, because the previous fp2
            // is already attached to the TotalRow entry.
            fp2 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
            };

            #region FirstHeaderCell
            // Only the font is applied to the first header cell: bold, in theme color 0, with no
            // fill or border of its own.
            AddEntry(style, fp2, TableStyleElementType.FirstHeaderCell, StyleParts.Font);
            #endregion

            // The first subtotal row combines bold text with a solid fill. Its tint of -0.35 on
            // theme color 0 is more negative than the -0.15 used for the second subtotal row. In
            // SpreadsheetML a more negative tint darkens the base color further, so first-level
            // subtotals are shaded more strongly.
            fp1 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };

            #region FirstSubtotalRow
            // Font and Fill are applied; this format defines no border.
            AddEntry(style, fp1, TableStyleElementType.FirstSubtotalRow, StyleParts.Font | StyleParts.Fill);
            #endregion

            // The second subtotal row uses bold text in theme color 1 over the lighter -0.15 tint
            // of theme color 0.
            fp1 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };


            #region SecondSubtotalRow
            // Font and Fill are applied, the same mask as the first subtotal row.
            AddEntry(style, fp1, TableStyleElementType.SecondSubtotalRow, StyleParts.Font | StyleParts.Fill);
            #endregion

            // The first column subheading carries only a thin bottom edge.
            fp1 = new CellFormat3();
            border1 = new CellBorders();
            border1.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            // Bottom is the only edge flagged, matching the single edge set on border1.
            border1.EdgeFlags = BorderEdges.Bottom;
            fp1.Border = border1;

            #region FirstColumnSubheading
            AddEntry(style, fp1, TableStyleElementType.FirstColumnSubheading, StyleParts.Border);
            #endregion

            // The first row subheading is the only subheading that uses all three parts: font
            // color, the darker -0.35 fill, and a border.
            fp1 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            border1 = new CellBorders();
            border1.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            // Bottom and inner horizontal edges are flagged, so every row inside the subheading
            // block gets a line beneath it.
            border1.EdgeFlags = BorderEdges.Bottom | BorderEdges.Horizontal;
            fp1.Border = border1;

            #region FirstRowSubheading
            // All three parts are named in the mask, because fp1 holds a font, a fill and a
            // border.
            AddEntry(style, fp1, TableStyleElementType.FirstRowSubheading, StyleParts.Font | StyleParts.Fill | StyleParts.Border);
            #endregion

            // The second row subheading has no font. Its fill uses the lighter -0.15 tint, so it
            // reads as a lighter level than the first row subheading.
            fp1 = new CellFormat3()
            {
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            border1 = new CellBorders();
            border1.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.EdgeFlags = BorderEdges.Bottom;
            fp1.Border = border1;

            #region SecondRowSubheading
            // Font is left out of the mask, since fp1 defines only a fill and a border here.
            AddEntry(style, fp1, TableStyleElementType.SecondRowSubheading, StyleParts.Fill | StyleParts.Border);
            #endregion

            // The page field labels get an empty format with top and bottom edges only.
            fp1 = new CellFormat3();
            border1 = new CellBorders();
            border1.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
            fp1.Border = border1;

            #region PageFieldLabels
            // Only Border is applied to the page field labels.
            AddEntry(style, fp1, TableStyleElementType.PageFieldLabels, StyleParts.Border);
            #endregion

            // The border for the page field values is built in border1 but never assigned to fp1.
            // It goes into the new format created inline on the AddEntry call, so the labels
            // format keeps its own border object.
            border1 = new CellBorders();
            border1.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;

            #region PageFieldValues
            // The last element, PageFieldValues, uses the same top and bottom edges as the labels,
            // in its own format and under its own DxfIndex.
            AddEntry(style, new CellFormat3() { Border = border1 }, TableStyleElementType.PageFieldValues, StyleParts.Border);
            #endregion

            // The style is only returned; this method does not register the definition anywhere.
            // Only its formats have been added to differentialFormats.
            return style;
        }

        /// <summary>
        /// Builds PivotStyleMedium2 with the same thirteen areas, in the same order, with the same
        /// part masks and edges as Medium1. Many fill and border colors here use theme index 4 at
        /// various tints where Medium1 uses theme indexes 0 or 1.
        /// </summary>
        TableStyleDefinition CreatePivotStyleMedium2()
        {
            // Same helper as in CreatePivotStyleMedium1. The two copies must keep the same
            // add-then-index order, or DxfIndex will point at the wrong format.
            void AddEntry(TableStyleDefinition target, CellFormat3 format, TableStyleElementType elementType, StyleParts applied)
            {
                format.AppliedFlags = applied;
                differentialFormats.AddDefaultStyle(format);
                target.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = elementType,
                });
            }

            // Same flags as Medium1; only the name differs in the definition itself.
            TableStyleDefinition style = new TableStyleDefinition()
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleMedium2",
            };
            #region WholeTable
            // The whole-table font matches Medium1. The horizontal border below switches to theme
            // color 4 with a 0.8 tint.
            var fp1 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
            };
            // A positive tint lightens the theme color in SpreadsheetML, so the 0.8 tint gives a
            // pale inner row line.
            var border1 = new CellBorders();
            border1.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.EdgeFlags = BorderEdges.Horizontal;
            fp1.Border = border1;

            AddEntry(style, fp1, TableStyleElementType.WholeTable, StyleParts.Font | StyleParts.Border);
            #endregion

            #region HeaderRow
            // Header text uses theme color 0 over a solid fill of theme color 4 with a -0.25 tint.
            // Background and foreground are given the same value, as in Medium1.
            fp1 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            // A new CellBorders keeps the header's horizontal line separate from the WholeTable
            // border registered above. The line uses the same color as the header fill.
            border1 = new CellBorders();
            border1.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.EdgeFlags = BorderEdges.Horizontal;
            fp1.Border = border1;

            AddEntry(style, fp1, TableStyleElementType.HeaderRow, StyleParts.Font | StyleParts.Fill | StyleParts.Border);
            #endregion

            // The total-row font is unchanged from Medium1: bold text in theme color 1, with both
            // color and bold flagged.
            var fp2 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
            };
            var border2 = new CellBorders();
            // The total row's double top line takes the header's darkened theme color 4 in place
            // of Medium1's lightened theme color 1.
            border2.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Double,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border2.EdgeFlags = BorderEdges.Top;
            fp2.Border = border2;

            #region TotalRow
            AddEntry(style, fp2, TableStyleElementType.TotalRow, StyleParts.Font | StyleParts.Border);
            #endregion

            // An empty format for the row stripe, so only the border part is present.
            fp1 = new CellFormat3();

            border1 = new CellBorders();
            border1.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            // All three edges share the -0.25 tint of theme color 4, so the stripe lines match the
            // header fill.
            border1.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal;
            fp1.Border = border1;

            #region FirstRowStripe
            AddEntry(style, fp1, TableStyleElementType.FirstRowStripe, StyleParts.Border);
            #endregion

            // The column-stripe format again starts empty and takes only left and right edges.
            fp1 = new CellFormat3();

            border1 = new CellBorders();
            border1.LeftBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.RightBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
            fp1.Border = border1;

            #region FirstColumnStripe
            AddEntry(style, fp1, TableStyleElementType.FirstColumnStripe, StyleParts.Border);
            #endregion

            // New fp2 for the first header cell; the previous fp2 stays attached to TotalRow.
            fp2 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
            };

            #region FirstHeaderCell
            AddEntry(style, fp2, TableStyleElementType.FirstHeaderCell, StyleParts.Font);
            #endregion

            // The first subtotal row's fill is theme color 4 lightened by a 0.4 tint, where
            // Medium1 uses a darkened neutral. The second subtotal row below keeps Medium1's -0.15
            // tint of theme color 0 unchanged.
            fp1 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };

            #region FirstSubtotalRow
            AddEntry(style, fp1, TableStyleElementType.FirstSubtotalRow, StyleParts.Font | StyleParts.Fill);
            #endregion

            // The second subtotal row uses the same font and fill as in Medium1.
            fp1 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };

            #region SecondSubtotalRow
            AddEntry(style, fp1, TableStyleElementType.SecondSubtotalRow, StyleParts.Font | StyleParts.Fill);
            #endregion

            // The first column subheading has a bottom line in theme color 4 at a 0.6 tint. That
            // is lighter than the 0.4 subtotal fill and darker than the 0.8 row lines.
            fp1 = new CellFormat3();
            border1 = new CellBorders();
            border1.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.EdgeFlags = BorderEdges.Bottom;
            fp1.Border = border1;

            #region FirstColumnSubheading
            AddEntry(style, fp1, TableStyleElementType.FirstColumnSubheading, StyleParts.Border);
            #endregion

            // The first row subheading fill reuses the 0.4 tint of theme color 4 from the first
            // subtotal row.
            fp1 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            border1 = new CellBorders();
            // Unlike Medium1, the bottom and inner horizontal edges here have different tints: 0.8
            // for the bottom and 0.4 for the horizontal, matching the fill.
            border1.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.EdgeFlags = BorderEdges.Bottom | BorderEdges.Horizontal;
            fp1.Border = border1;

            #region FirstRowSubheading
            AddEntry(style, fp1, TableStyleElementType.FirstRowSubheading, StyleParts.Font | StyleParts.Fill | StyleParts.Border);
            #endregion

            // The second row subheading fill uses the pale 0.8 tint of theme color 4. No font is
            // set, so Font stays out of the mask below.
            fp1 = new CellFormat3()
            {
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            border1 = new CellBorders();
            // This bottom edge uses theme color 4 with zero tint, the untinted base color, so it
            // is the strongest line in this style.
            border1.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.EdgeFlags = BorderEdges.Bottom;
            fp1.Border = border1;

            #region SecondRowSubheading
            AddEntry(style, fp1, TableStyleElementType.SecondRowSubheading, StyleParts.Fill | StyleParts.Border);
            #endregion

            // The page field labels use top and bottom edges in the pale 0.8 tint.
            fp1 = new CellFormat3();
            border1 = new CellBorders();
            border1.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
            fp1.Border = border1;

            #region PageFieldLabels
            AddEntry(style, fp1, TableStyleElementType.PageFieldLabels, StyleParts.Border);
            #endregion

            // As in Medium1, the page field values border is built separately and goes into a new
            // format inline, so it does not share fp1 with the labels entry.
            border1 = new CellBorders();
            border1.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
                PartFlags = BorderParts.All,
            };
            border1.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;

            #region PageFieldValues
            // PageFieldValues is again the thirteenth and last element, keeping the same element
            // order as Medium1.
            AddEntry(style, new CellFormat3() { Border = border1 }, TableStyleElementType.PageFieldValues, StyleParts.Border);
            #endregion

            // Returns the finished definition. Its thirteen elements refer by index to the formats
            // appended to differentialFormats during this call.
            return style;
        }
    }
}
