/*
 * Builds two built-in pivot table styles as TableStyleDefinition objects, one method per style,
 * each assembling eleven table style elements in the same fixed order. For every element a
 * CellFormat3 is filled in and registered through differentialFormats.AddDefaultStyle. A
 * TableStyleElement2 then points at it through DxfIndex = DefaultStyleCount - 1, so each element
 * refers to the format added just before it. Both methods share the class fields
 * differentialFormats and workbook, and each call appends eleven more formats to
 * differentialFormats. The two styles differ only in name, in the theme index used for accents (4
 * versus 5), and in whether the second subtotal and second subheading fonts are bold.
 */
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns the definition named "PivotStyleLight2". Its accent borders, stripe fills and
        /// second-level text use theme color index 4. As a side effect it appends eleven entries to
        /// differentialFormats. The returned definition stores only their positions, so the
        /// DxfIndex values stay correct only while those entries keep their place and order.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleLight2()
        {
            // IsPivot is set and ShowRowStripes starts false, even though FirstRowStripe and
            // FirstColumnStripe formats are defined further down. The definition carries those
            // stripe formats either way.
            var ts = new TableStyleDefinition() { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleLight2" };
            // Whole-table format with theme 1 text at zero tint. Flags is FontParts.Color alone,
            // so only the color counts as set; bold and the other font attributes are left
            // unspecified for this element.
            var wt = new CellFormat3() { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color } };
            // Only the inner horizontal border is set, in theme 4 with a tint of about 0.8.
            // EdgeFlags names the edges that were assigned, here just Horizontal, and has to
            // change together with any border added or removed.
            var b100 = new CellBorders(); b100.HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All }; b100.EdgeFlags = BorderEdges.Horizontal; wt.Border = b100;
            // AppliedFlags lists the parts of the format that are in use. Font and Border are set
            // here and no fill is assigned, so Fill is left out.
            wt.AppliedFlags = StyleParts.Font | StyleParts.Border;
            // The format has to be added before the element is created, because the next statement
            // reads DefaultStyleCount - 1 as the new format's index. Assume each AddDefaultStyle
            // call raises DefaultStyleCount by one and the count is 20 when this method starts.
            // WholeTable then gets DxfIndex 20, HeaderRow 21, TotalRow 22, and so on up to
            // PageFieldValues at 30.
            differentialFormats.AddDefaultStyle(wt);
            ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            // Header row uses bold theme 1 text. Flags includes both Color and Bold, so both
            // attributes are applied, unlike the whole-table font above.
            var hr = new CellFormat3() { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold } };
            // Lines above and below the header, in theme 4 at tint 0 (the full accent, not the
            // lightened one), with no side or inner edges.
            var hr0 = new CellBorders(); hr0.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }; hr0.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }; hr0.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom; hr.Border = hr0;
            hr.AppliedFlags = StyleParts.Font | StyleParts.Border; differentialFormats.AddDefaultStyle(hr);

            // No other AddDefaultStyle call may come between adding hr and creating this element.
            // Otherwise DefaultStyleCount - 1 would point at the wrong format.
            ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            // Total row repeats the header's bold theme 1 font and its top and bottom borders, and
            // adds a fill. Its AppliedFlags therefore carries Font, Fill and Border together.
            var tr = new CellFormat3()
            { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold } };
            // Solid fill with Background and Foreground both set to theme 0 at tint 0.
            // FillParts.All marks the pattern type and both colors as set.
            var tr1 = new PatternFillStyle(); tr1.PatternType = FillPattern.Solid; tr1.Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }; tr1.Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }; tr1.Flags = FillParts.All; tr.Fill = tr1;
            var tr0 = new CellBorders(); tr0.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }; tr0.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }; tr0.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom; tr.Border = tr0;
            tr.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border; differentialFormats.AddDefaultStyle(tr);
            // TotalRow gets the index of the format just added, one past HeaderRow's.
            ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // First row stripe sets no font, only a solid theme 4 fill at tint about 0.8 with top
            // and bottom borders at the smaller tint of about 0.6. AppliedFlags is Fill and Border
            // to match.
            var fr = new CellFormat3(); var fr1 = new PatternFillStyle(); fr1.PatternType = FillPattern.Solid; fr1.Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All }; fr1.Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All }; fr1.Flags = FillParts.All; fr.Fill = fr1; var fr0 = new CellBorders(); fr0.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }; fr0.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }; fr0.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom; fr.Border = fr0; fr.AppliedFlags = StyleParts.Fill | StyleParts.Border; differentialFormats.AddDefaultStyle(fr);

            // FirstRowStripe is indexed after TotalRow. Its index follows purely from the order of
            // the AddDefaultStyle calls, so reordering these blocks shifts every later DxfIndex.
            ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            // First column stripe has the same fill as the row stripe but borders on all six
            // edges: four outer plus the inner horizontal and vertical ones, all theme 4 at tint
            // about 0.6. EdgeFlags lists all six so each assigned edge is marked.
            var fc = new CellFormat3(); var fc1 = new PatternFillStyle(); fc1.PatternType = FillPattern.Solid; fc1.Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All }; fc1.Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All }; fc1.Flags = FillParts.All; fc.Fill = fc1; var fc0 = new CellBorders(); fc0.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }; fc0.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }; fc0.LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }; fc0.RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }; fc0.HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }; fc0.VerticalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }; fc0.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal | BorderEdges.Vertical; fc.Border = fc0; fc.AppliedFlags = StyleParts.Fill | StyleParts.Border; differentialFormats.AddDefaultStyle(fc);
            // The element is created after the format is registered, as in every block here.
            ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            // First subtotal row uses a font-only format with bold theme 1 text. AppliedFlags is
            // set inside the initializer because nothing but the font is assigned.
            var fsh = new CellFormat3() { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            // Adding the format and creating its element sit on one line, keeping the pair
            // adjacent so the DxfIndex lookup stays right.
            differentialFormats.AddDefaultStyle(fsh); ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });
            // Second subtotal row uses theme 4 text with only FontParts.Color set, so it is not
            // bold. In PivotStyleLight3 this level is bold.
            var ssh = new CellFormat3() { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color }, AppliedFlags = StyleParts.Font };
            differentialFormats.AddDefaultStyle(ssh); ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });
            // First row subheading gets its own copy of the bold theme 1 font rather than reusing
            // fsh's entry. Each element therefore owns a separate index.
            var frsh = new CellFormat3() { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            differentialFormats.AddDefaultStyle(frsh); ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });
            // Second row subheading matches the second subtotal row: theme 4 text, not bold.
            var srsh = new CellFormat3() { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color }, AppliedFlags = StyleParts.Font };
            differentialFormats.AddDefaultStyle(srsh); ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading });
            // Page field labels carry only top and bottom borders in theme 4 at tint 0. No font or
            // fill is set, so AppliedFlags is just Border.
            var pfl = new CellFormat3(); var pfl0 = new CellBorders(); pfl0.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }; pfl0.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }; pfl0.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom; pfl.Border = pfl0;
            pfl.AppliedFlags = StyleParts.Border; differentialFormats.AddDefaultStyle(pfl); ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });
            // Page field values get an identical but separately registered border-only format, the
            // eleventh and last one this method adds.
            var pfv = new CellFormat3(); var pfv0 = new CellBorders(); pfv0.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }; pfv0.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }; pfv0.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom; pfv.Border = pfv0;
            pfv.AppliedFlags = StyleParts.Border; differentialFormats.AddDefaultStyle(pfv); ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldValues });


            // The definition now holds eleven elements, one per element type, with consecutive
            // DxfIndex values in the order the formats were added.
            return ts;
        }
        /// <summary>
        /// Builds "PivotStyleLight3" with the same steps and element order as
        /// BuildPivotStyleLight2, using theme index 5 wherever that method uses 4. It also appends
        /// eleven formats per call, so its indices start wherever DefaultStyleCount stands when it
        /// is called.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleLight3()
        {
            // Same flags as Light2: a pivot style with ShowRowStripes off, though stripe formats
            // are still defined below.
            var ts = new TableStyleDefinition() { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleLight3" };
            var wt = new CellFormat3() { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color } };
            // Inner horizontal border only, in theme 5 with a tint of about 0.8; only Horizontal
            // is in EdgeFlags.
            var b100 = new CellBorders(); b100.HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All }; b100.EdgeFlags = BorderEdges.Horizontal; wt.Border = b100;
            wt.AppliedFlags = StyleParts.Font | StyleParts.Border;
            // Registering before the element is built keeps DefaultStyleCount - 1 pointing at this
            // format.
            differentialFormats.AddDefaultStyle(wt);
            ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            var hr = new CellFormat3() { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold } };
            // Full-accent theme 5 lines above and below the header.
            var hr0 = new CellBorders(); hr0.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }; hr0.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }; hr0.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom; hr.Border = hr0;
            hr.AppliedFlags = StyleParts.Font | StyleParts.Border; differentialFormats.AddDefaultStyle(hr);

            ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            var tr = new CellFormat3()
            { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold } };
            // Same theme 0 solid fill as the Light2 total row; this fill does not follow the
            // accent index.
            var tr1 = new PatternFillStyle(); tr1.PatternType = FillPattern.Solid; tr1.Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }; tr1.Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }; tr1.Flags = FillParts.All; tr.Fill = tr1;
            var tr0 = new CellBorders(); tr0.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }; tr0.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }; tr0.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom; tr.Border = tr0;
            tr.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border; differentialFormats.AddDefaultStyle(tr);
            ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // Row stripe fill in theme 5 at tint about 0.8, with top and bottom borders at about
            // 0.6.
            var fr = new CellFormat3(); var fr1 = new PatternFillStyle(); fr1.PatternType = FillPattern.Solid; fr1.Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }; fr1.Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }; fr1.Flags = FillParts.All; fr.Fill = fr1; var fr0 = new CellBorders(); fr0.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }; fr0.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }; fr0.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom; fr.Border = fr0; fr.AppliedFlags = StyleParts.Fill | StyleParts.Border; differentialFormats.AddDefaultStyle(fr);

            ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            // Column stripe with all six edges bordered in theme 5 at tint about 0.6, on top of
            // the same fill as the row stripe.
            var fc = new CellFormat3(); var fc1 = new PatternFillStyle(); fc1.PatternType = FillPattern.Solid; fc1.Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }; fc1.Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }; fc1.Flags = FillParts.All; fc.Fill = fc1; var fc0 = new CellBorders(); fc0.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }; fc0.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }; fc0.LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }; fc0.RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }; fc0.HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }; fc0.VerticalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }; fc0.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal | BorderEdges.Vertical; fc.Border = fc0; fc.AppliedFlags = StyleParts.Fill | StyleParts.Border; differentialFormats.AddDefaultStyle(fc);
            ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            var fsh = new CellFormat3() { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            differentialFormats.AddDefaultStyle(fsh); ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });
            // Second subtotal row is bold as well as theme 5 here, so Flags includes Bold. This
            // and the second row subheading below are the only font differences from Light2.
            var ssh = new CellFormat3() { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            differentialFormats.AddDefaultStyle(ssh); ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });
            var frsh = new CellFormat3() { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            differentialFormats.AddDefaultStyle(frsh); ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });
            // Second row subheading also bold theme 5, matching the second subtotal row above.
            var srsh = new CellFormat3() { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            differentialFormats.AddDefaultStyle(srsh); ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading });
            // Page field labels carry border-only top and bottom lines in theme 5.
            var pfl = new CellFormat3(); var pfl0 = new CellBorders(); pfl0.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }; pfl0.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }; pfl0.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom; pfl.Border = pfl0;
            pfl.AppliedFlags = StyleParts.Border; differentialFormats.AddDefaultStyle(pfl); ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });
            // Page field values get the same borders as the labels, registered as a separate
            // format with its own index.
            var pfv = new CellFormat3(); var pfv0 = new CellBorders(); pfv0.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }; pfv0.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }; pfv0.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom; pfv.Border = pfv0;
            pfv.AppliedFlags = StyleParts.Border; differentialFormats.AddDefaultStyle(pfv); ts.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldValues });


            // Returns the eleven-element definition; its DxfIndex values run one past those of any
            // builder called before it.
            return ts;
        }
    }
}
