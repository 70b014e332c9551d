/*
 * Maps built-in pivot, slicer and table style names to factory methods that each assemble a
 * TableStyleDefinition when asked. The constructor keeps the context's NumberFormatTable as a
 * shared store of differential formats, keeps the context itself for building elements, and
 * registers the name-to-factory pairs. GetStyle looks a name up and runs its factory. The four
 * table factories here each build one CellFormat3 per table region, append it to the shared store
 * with AddDefaultStyle, and then point a new element at it by reading DefaultStyleCount minus one.
 * Because every call appends fresh formats, repeated lookups keep growing the shared store.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    // built-in style info
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// The store that the DxfIndex values built here point into. The factories append to it and
        /// never remove from it, so it is state shared by all lookups and grows with each style
        /// built.
        /// </summary>
        private readonly StyleSheet differentialFormats;
        /// <summary>
        /// Passed unchanged as the first argument of each TableStyleElement2 the factories create.
        /// It is the same object the differential-format store was read from.
        /// </summary>
        private readonly IStyleCollection2 workbook;
        /// <summary>
        /// Lookup from style name to the method that builds that style. It is filled once in the
        /// constructor, and GetStyle only reads it. The values are delegates, so no style is built
        /// and no format is added until a lookup asks for one.
        /// </summary>
        private readonly Dictionary<string, Func<TableStyleDefinition>> styleFactories;

        /// <summary>
        /// The table is read from the context once, here. If the context later exposes a different
        /// NumberFormatTable, this builder keeps writing to the table it captured. A null context
        /// fails on the first statement with a NullReferenceException.
        /// </summary>
        public PivotStyleBuilder(IStyleCollection2 context)
        {
            differentialFormats = context.NumberFormatTable;
            workbook = context;
            // The dictionary uses the default ordinal, case-sensitive string comparison, so
            // "tablestylelight1" is not found. The collection initializer calls Add for each pair,
            // so a repeated name would throw ArgumentException and the builder would never finish
            // constructing. GetStyle matches the key, not the method name, and the method names do
            // not follow one pattern.
            styleFactories = new Dictionary<string, Func<TableStyleDefinition>>
            {
                {"PivotStyleLight1", CreatePivotStyleLight1},
                {"PivotStyleLight2", BuildPivotStyleLight2},
                {"PivotStyleLight3", BuildPivotStyleLight3},
                {"PivotStyleLight4", BuildPivotStyleLight4},
                {"PivotStyleLight5", BuildPivotStyleLight5},
                {"PivotStyleLight6", CreatePivotStyleLight6},
                {"PivotStyleLight7", CreatePivotStyleLight7},
                {"PivotStyleLight8", BuildPivotStyleLight8},
                {"PivotStyleLight9", BuildPivotStyleLight9},
                {"PivotStyleLight10", BuildPivotStyleLight10},
                {"PivotStyleLight11", BuildPivotStyleLight11},
                {"PivotStyleLight12", CreatePivotStyleLight12},
                {"PivotStyleLight13", CreatePivotStyleLight13},
                {"PivotStyleLight14", CreatePivotStyleLight14},
                {"PivotStyleLight15", CreatePivotStyleLight15},
                {"PivotStyleLight16", BuildPivotStyleLight16},
                {"PivotStyleLight17", BuildPivotStyleLight17},
                {"PivotStyleLight18", BuildPivotStyleLight18},
                {"PivotStyleLight19", BuildPivotStyleLight19},
                {"PivotStyleLight20", BuildPivotStyleLight20},
                {"PivotStyleLight21", BuildPivotStyleLight21},
                {"PivotStyleLight22", CreatePivotStyleLight22},
                {"PivotStyleLight23", CreatePivotStyleLight23},
                {"PivotStyleLight24", CreatePivotStyleLight24},
                {"PivotStyleLight25", CreatePivotStyleLight25},
                {"PivotStyleLight26", CreatePivotStyleLight26},
                {"PivotStyleLight27", CreatePivotStyleLight27},
                {"PivotStyleLight28", CreatePivotStyleLight28},
                {"PivotStyleMedium1", CreatePivotStyleMedium1},
                {"PivotStyleMedium2", CreatePivotStyleMedium2},
                {"PivotStyleMedium3", BuildPivotStyleMedium3},
                {"PivotStyleMedium4", BuildPivotStyleMedium4},
                {"PivotStyleMedium5", BuildMedium5Style2},
                {"PivotStyleMedium6", BuildMedium6Style2},
                {"PivotStyleMedium7", CreateMedium7Style},
                {"PivotStyleMedium8", CreateMedium8Style},
                {"PivotStyleMedium9", BuildPivotStyleMedium9},
                {"PivotStyleMedium10", BuildPivotStyleMedium10},
                {"PivotStyleMedium11", BuildPivotStyleMedium11},
                {"PivotStyleMedium12", BuildPivotStyleMedium12},
                {"PivotStyleMedium13", BuildPivotStyleMedium13},
                {"PivotStyleMedium14", BuildPivotStyleMedium14},
                {"PivotStyleMedium15", BuildPivotStyleMedium15},
                {"PivotStyleMedium16", BuildPivotStyleMedium16},
                {"PivotStyleMedium17", BuildPivotStyleMedium17},
                {"PivotStyleMedium18", BuildPivotStyleMedium18},
                {"PivotStyleMedium19", BuildMedium19Style},
                {"PivotStyleMedium20", BuildMedium20Style},
                {"PivotStyleMedium21", CreateMedium21Style},
                {"PivotStyleMedium22", CreateMedium22Style},
                {"PivotStyleMedium23", CreateMedium23Style},
                {"PivotStyleMedium24", CreateMedium24Style},
                {"PivotStyleMedium25", CreatePivotStyleMedium25},
                {"PivotStyleMedium26", CreatePivotStyleMedium26},
                {"PivotStyleMedium27", CreatePivotStyleMedium27},
                {"PivotStyleMedium28", CreatePivotStyleMedium28},
                {"PivotStyleDark1", CreatePivotStyleDark1},
                {"PivotStyleDark2", CreatePivotStyleDark2},
                {"PivotStyleDark3", CreatePivotStyleDark3},
                {"PivotStyleDark4", BuildPivotStyleDark4},
                {"PivotStyleDark5", BuildPivotStyleDark5},
                {"PivotStyleDark6", BuildPivotStyleDark6},
                {"PivotStyleDark7", CreatePivotStyleDark7},
                {"PivotStyleDark8", CreatePivotStyleDark8},
                {"PivotStyleDark9", BuildPivotStyleDark9},
                {"PivotStyleDark10", BuildPivotStyleDark10},
                {"PivotStyleDark11", BuildPivotStyleDark11},
                {"PivotStyleDark12", BuildPivotStyleDark12},
                {"PivotStyleDark13", BuildPivotStyleDark13},
                {"PivotStyleDark14", BuildPivotStyleDark14},
                {"PivotStyleDark15", CreatePivotStyleDark15},
                {"PivotStyleDark16", CreatePivotStyleDark16},
                {"PivotStyleDark17", CreatePivotStyleDark17},
                {"PivotStyleDark18", CreatePivotStyleDark18},
                {"PivotStyleDark19", CreatePivotStyleDark19},
                {"PivotStyleDark20", CreatePivotStyleDark20},
                {"PivotStyleDark21", CreatePivotStyleDark21},
                {"PivotStyleDark22", CreatePivotStyleDark22},
                {"PivotStyleDark23", CreatePivotStyleDark23},
                {"PivotStyleDark24", CreatePivotStyleDark24},
                {"PivotStyleDark25", BuildPivotStyleDark25},
                {"PivotStyleDark26", BuildPivotStyleDark26},
                {"PivotStyleDark27", BuildPivotStyleDark27},
                {"PivotStyleDark28", BuildPivotStyleDark28},
                {"SlicerStyleLight1", BuildStyle},
                {"SlicerStyleLight2", BuildSlicerStyle},
                {"SlicerStyleLight3", BuildSlicerStyle2},
                {"SlicerStyleLight4", BuildSlicerStyle3},
                {"SlicerStyleLight5", CreateSlicerStyleLight5},
                {"SlicerStyleLight6", CreateSlicerStyleLight6},
                {"SlicerStyleOther1", BuildSlicerStyle4},
                {"SlicerStyleOther2", BuildSlicerStyleOther2},
                {"SlicerStyleDark1", BuildSlicerStyle5},
                {"SlicerStyleDark2", BuildSlicerStyle6},
                {"SlicerStyleDark3", CreateSlicerStyle},
                {"SlicerStyleDark4", CreateTableStyle},
                {"SlicerStyleDark5", CreateSlicerStyle2},
                {"SlicerStyleDark6", CreateSlicerStyleDark6},
                {"TableStyleLight1", CreateTableStyleLight1},
                {"TableStyleLight2", CreateTableStyleLight2},
                {"TableStyleLight3", CreateTableStyleLight3},
                {"TableStyleLight4", CreateTableStyleLight4},
                {"TableStyleLight5", CreateTableStyleLight5},
                {"TableStyleLight6", CreateTableStyleLight6},
                {"TableStyleLight7", CreateTableStyleLight7},
                {"TableStyleLight8", CreateTableStyleLight8},
                {"TableStyleLight9", CreateTableStyleLight9},
                {"TableStyleLight10", BuildTableStyleLight10},
                {"TableStyleLight11", BuildTableStyleLight11},
                {"TableStyleLight12", BuildTableStyleLight12},
                {"TableStyleLight13", BuildTableStyleLight13},
                {"TableStyleLight14", CreateLight14Style},
                {"TableStyleLight15", CreateLight15Style},
                {"TableStyleLight16", CreateLight16Style},
                {"TableStyleLight17", CreateLight17Style},
                {"TableStyleLight18", CreateLight18Style},
                {"TableStyleLight19", BuildTableStyleLight19},
                {"TableStyleLight20", BuildTableStyleLight20},
                {"TableStyleLight21", BuildTableStyleLight21},
                {"TableStyleMedium1", BuildTableStyleMedium1},
                {"TableStyleMedium2", BuildTableStyleMedium2},
                {"TableStyleMedium3", BuildMedium3Style},
                {"TableStyleMedium4", BuildMedium4Style},
                {"TableStyleMedium5", BuildMedium5Style},
                {"TableStyleMedium6", BuildMedium6Style},
                {"TableStyleMedium7", BuildMedium7Style},
                {"TableStyleMedium8", CreateTableStyleMedium8},
                {"TableStyleMedium9", CreateTableStyleMedium9},
                {"TableStyleMedium10", CreateTableStyleMedium10},
                {"TableStyleMedium11", CreateTableStyleMedium11},
                {"TableStyleMedium12", BuildTableStyleMedium12},
                {"TableStyleMedium13", BuildTableStyleMedium13},
                {"TableStyleMedium14", BuildTableStyleMedium14},
                {"TableStyleMedium15", BuildTableStyleMedium15},
                {"TableStyleMedium16", BuildTableStyleMedium16},
                {"TableStyleMedium17", CreateTableStyleMedium17},
                {"TableStyleMedium18", CreateTableStyleMedium18},
                {"TableStyleMedium19", CreateTableStyleMedium19},
                {"TableStyleMedium20", CreateTableStyleMedium20},
                {"TableStyleMedium21", CreateTableStyleMedium21},
                {"TableStyleMedium22", BuildMedium22},
                {"TableStyleMedium23", BuildMedium23},
                {"TableStyleMedium24", BuildMedium24},
                {"TableStyleMedium25", BuildMedium25},
                {"TableStyleMedium26", BuildMedium26},
                {"TableStyleMedium27", CreateTableStyleMedium27},
                {"TableStyleMedium28", CreateTableStyleMedium28},
                {"TableStyleDark1", CreateTableStyleDark1},
                {"TableStyleDark2", CreateTableStyleDark2},
                {"TableStyleDark3", CreateTableStyleDark3},
                {"TableStyleDark4", BuildTableStyleDark4},
                {"TableStyleDark5", BuildTableStyleDark5},
                {"TableStyleDark6", BuildTableStyleDark6},
                {"TableStyleDark7", BuildTableStyleDark7},
                {"TableStyleDark8", BuildTableStyleDark8},
                {"TableStyleDark9", CreateTableStyleDark9},
                {"TableStyleDark10", CreateTableStyleDark10},
                {"TableStyleDark11", CreateTableStyleDark11},
            };
        }

        /// <summary>
        /// Returns a newly built definition for a registered name, or null for any other name, so
        /// callers must check the result. A null key is not treated as unknown: TryGetValue throws
        /// ArgumentNullException for it.
        /// </summary>
        public TableStyleDefinition GetStyle(string key)
        {
            Func<TableStyleDefinition> val;
            // TryGetValue lets an unknown name fall through to the null return without raising
            // KeyNotFoundException.
            if (styleFactories.TryGetValue(key, out val))
            {
                // The factory runs on every call. Asking twice for the same name gives two
                // separate definitions, and for the factories below it also appends their formats
                // twice. For example, two lookups of TableStyleLight1 add 14 entries to
                // differentialFormats, not 7.
                return val();
            }

            // An unknown name returns without running any factory, so differentialFormats is left
            // untouched.
            return null;
        }

        /// <summary>
        /// Builds TableStyleLight1 from seven regions in a fixed order: whole table, header row,
        /// total row, first column, last column, first row stripe, first column stripe. Each region
        /// is built the same way: create a format, add it to the shared store, then add an element
        /// that points at it. The colors are theme 1 at tint 0 for text and borders, and theme 0
        /// darkened for the stripes.
        /// </summary>
        private TableStyleDefinition CreateTableStyleLight1()
        {
            // Only Name is set, so ShowColumnStripes is left unset here, unlike in
            // TableStyleLight2.
            TableStyleDefinition builtin = new TableStyleDefinition
            {
                Name = "TableStyleLight1"
            };
            // Whole-table format: text and the thin top and bottom borders all use theme color 1
            // at tint 0. EdgeFlags lists exactly the two edges that are given. AppliedFlags names
            // Font and Border, the two parts this format fills in.
            CellFormat3 hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color
                },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            // This add must come before the element below is created. The element reads
            // DefaultStyleCount after the add, so count minus one names this format as long as
            // each add raises the count by one. For example, with 20 entries before the add the
            // count becomes 21 and DxfIndex is 20. Creating the element first would make it point
            // at whatever entry was added last before.
            differentialFormats.AddDefaultStyle(hbo);
            // table
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });
            // header-row
            hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Border = new CellBorders
                {
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            // Adds the header-row format: bold text, and a bottom border only. Bold appears both
            // in Bold and in Flags next to Color. Reassigning hbo above created a new object, so
            // the whole-table format that was already added is not changed by building this one.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });
            // total-row
            hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Top
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            // The total-row format mirrors the header row but puts the thin line on its top edge
            // instead of its bottom edge. EdgeFlags is changed to match that border.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });
            // first-column
            hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // The first-column format sets only a bold font in the same color, with no border or
            // fill, so AppliedFlags carries Font alone.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumn,
            });
            // last-column
            hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // The last column gets values identical to the first column's but is added as its own
            // entry. The two elements therefore end up with different DxfIndex values even though
            // their formats match.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.LastColumn
            });
            // first-row-stripe
            hbo = new CellFormat3()
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526d, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526d, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            // Row-stripe fill: a solid pattern with background and foreground both set to theme
            // color 0 at a tint of about -0.15. Under the spreadsheet tint convention, a negative
            // tint scales luminance by one plus the tint, so a luminance of 1.0 becomes about
            // 0.85. This method adds a first-row stripe element and no second-row stripe element.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowStripe
            });
            // first-column-stripe
            hbo = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526d, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526d, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            // The column stripe reuses the row-stripe fill values but is a separate format object
            // and a separate entry in the store.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe
            });
            // The returned definition holds seven elements. If each add raises the count by one,
            // their DxfIndex values are consecutive: starting from a count of 20, they are 20
            // through 26 in region order.
            return builtin;
        }

        /// <summary>
        /// Builds TableStyleLight2 with the same seven regions, order and flags as
        /// TableStyleLight1, recolored on theme color 4. Text uses tint about -0.25, borders use
        /// tint 0, and the stripes use tint about 0.8. It is the only one of the four table
        /// factories here that also sets ShowColumnStripes.
        /// </summary>
        private TableStyleDefinition CreateTableStyleLight2()
        {
            // ShowColumnStripes is set to true here, while the other three table factories leave
            // it unset even though they also define a first-column-stripe element.
            TableStyleDefinition builtin = new TableStyleDefinition
            {
                ShowColumnStripes = true,
                Name = "TableStyleLight2"
            };
            // Here the text color is not the border color. The font uses theme 4 at tint about
            // -0.25, which under the tint convention scales luminance by 0.75 (0.6 becomes 0.45).
            // Both borders use theme 4 at tint 0.
            CellFormat3 hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893d, Flags = ColorParts.All },
                    Flags = FontParts.Color
                },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            // As in each region, the element that follows takes its index from the count read
            // after this call. Reordering those two steps would attach the wrong format, possibly
            // the last one added by an earlier style.
            differentialFormats.AddDefaultStyle(hbo);
            // table
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });
            // header-row
            hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Border = new CellBorders
                {
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            // Header-row format: bold darkened theme-4 text, with a bottom border in plain theme
            // 4.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });
            // total-row
            hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Top
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            // The total-row format keeps the header font and swaps the bottom edge for a top edge.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });
            // first-column
            hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // First column: bold font only, with no border or fill.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumn,
            });
            // last-column
            hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // The last column repeats the first column's values as its own entry.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.LastColumn
            });
            // first-row-stripe
            hbo = new CellFormat3()
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314d, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314d, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            // The row stripe uses theme 4 at tint about 0.8 for both fill colors, where
            // TableStyleLight1 used a darkened theme 0. A positive tint moves luminance toward
            // white: with the tint convention, 0.5 becomes 0.5 × 0.2 + 0.8 = 0.9.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowStripe
            });
            // first-column-stripe
            hbo = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314d, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314d, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            // The column stripe repeats the row-stripe fill as a separate format and entry.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe
            });
            // Returns seven elements in the same region order as TableStyleLight1. The definition
            // also carries ShowColumnStripes set to true.
            return builtin;
        }

        /// <summary>
        /// Builds TableStyleLight3 with the same layout and tints as TableStyleLight2, but on theme
        /// color 5. Like TableStyleLight1, it leaves ShowColumnStripes unset.
        /// </summary>
        private TableStyleDefinition CreateTableStyleLight3()
        {
            // Only Name is set on the definition, so no stripe display flag is carried here.
            TableStyleDefinition builtin = new TableStyleDefinition
            {
                Name = "TableStyleLight3"
            };
            // Whole-table format in theme 5: text at tint about -0.25, with thin top and bottom
            // borders at tint 0.
            CellFormat3 hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893d, Flags = ColorParts.All },
                    Flags = FontParts.Color
                },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            // Adds the whole-table format before the element reads DefaultStyleCount, keeping
            // count minus one tied to this entry.
            differentialFormats.AddDefaultStyle(hbo);
            // table
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });
            // header-row
            hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Border = new CellBorders
                {
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            // The header-row format adds Bold and keeps only the bottom edge.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });
            // total-row
            hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Top
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            // The total-row format keeps the bold font and moves the border to the top edge.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });
            // first-column
            hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // First column: bold font only, so AppliedFlags lists just Font.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumn,
            });
            // last-column
            hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // The last column has the same values as the first column but its own entry and index.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.LastColumn
            });
            // first-row-stripe
            hbo = new CellFormat3()
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314d, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314d, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            // Row stripe: solid fill in theme 5 at tint about 0.8, used for both background and
            // foreground.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowStripe
            });
            // first-column-stripe
            hbo = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314d, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314d, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            // The column stripe copies the row-stripe fill as a separate entry.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe
            });
            // Returns seven elements. Like the other table factories here, this method has
            // appended seven formats to the shared store.
            return builtin;
        }

        /// <summary>
        /// Builds TableStyleLight4 with the same seven regions and tints as TableStyleLight3, on
        /// theme color 6. ShowColumnStripes is left unset.
        /// </summary>
        private TableStyleDefinition CreateTableStyleLight4()
        {
            // The definition is named to match its dictionary key, TableStyleLight4. The key is
            // what GetStyle matches on.
            TableStyleDefinition builtin = new TableStyleDefinition
            {
                Name = "TableStyleLight4"
            };
            // Whole-table format in theme 6: text at tint about -0.25, borders at tint 0, with top
            // and bottom edges only.
            CellFormat3 hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = -0.249977111117893d, Flags = ColorParts.All },
                    Flags = FontParts.Color
                },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            // Must run before the element below is created, so the element's DxfIndex of count
            // minus one lands on this format.
            differentialFormats.AddDefaultStyle(hbo);
            // table
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });
            // header-row
            hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = -0.249977111117893d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Border = new CellBorders
                {
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            // The header-row format adds Bold and a bottom border in plain theme 6.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });
            // total-row
            hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = -0.249977111117893d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Top
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            // The total-row format keeps the header font and has a top border only.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });
            // first-column
            hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = -0.249977111117893d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // First column: bold font only, with no border.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumn,
            });
            // last-column
            hbo = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = -0.249977111117893d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // The last column has the same values as the first column, added as its own entry.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.LastColumn
            });
            // first-row-stripe
            hbo = new CellFormat3()
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314d, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314d, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            // Row stripe: solid fill in theme 6 at tint about 0.8 for both colors.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowStripe
            });
            // first-column-stripe
            hbo = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314d, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314d, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            // The column stripe repeats the row-stripe fill. It is the seventh and last format
            // this method adds.
            differentialFormats.AddDefaultStyle(hbo);
            builtin.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe
            });
            // Returns seven elements. A call to GetStyle("TableStyleLight4") therefore grows
            // differentialFormats by seven entries each time it is made.
            return builtin;
        }
    }
}
