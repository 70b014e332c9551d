/*
 * Declares a tree of mutable holder classes for chart content, each a set of get/set properties
 * over private fields with no checks, defaults or copying. The root ChartPackage reaches a
 * ChartWorkbook, whose ChartSheet lists ChartDocument entries. Each ChartDocument carries a
 * SeriesBody, a ChartContainer, text containers and value items, and most levels also hang a
 * TextItemList on an Extensions slot. Only ChartContainer has logic of its own: it forwards its
 * seven properties to three inner holders and creates each holder on its first write. Every
 * property marked nullable starts as null until a caller assigns it, so readers must test each
 * level before going deeper.
 */
#nullable enable
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
    /// <summary>
    /// Wraps one IntegerValue and is the element type of ChartTextItemCollection.Items.
    /// </summary>
    internal class ChartTextItem
    {
        private IntegerValue text;

        public IntegerValue Text
        {
            get { return this.text; }
            set { this.text = value; }
        }
    }
    /// <summary>
    /// Holds the ChartTextItem list as a read-only view, and ChartContainer.Items exposes it. The
    /// setter stores the list reference as given, so changes made through whoever owns the
    /// underlying list show up here. To change the contents through this class, assign a new list.
    /// </summary>
    internal class ChartTextItemCollection
    {
        /// <summary>
        /// Null means no list was assigned, and an empty list means one was assigned with no items.
        /// Both states are kept as they are and never merged.
        /// </summary>
        private System.Collections.Generic.IReadOnlyList<ChartTextItem>? items;

        public System.Collections.Generic.IReadOnlyList<ChartTextItem>? Items
        {
            get { return this.items; }
            set { this.items = value; }
        }
    }
    /// <summary>
    /// Groups the five values that ChartContainer forwards by name: Format, Layout, Data, Items and
    /// Extensions. The instance that ChartContainer creates stays in a private field and is never
    /// handed out.
    /// </summary>
    internal class ChartSeriesData
    {
        private ValueHolder? format;
        private TextStyleSet? layout;
        private LabelHolder? data;
        private ChartTextItemCollection? items;
        private TextItemList? extensions;

        public ValueHolder? Format
        {
            get { return this.format; }
            set { this.format = value; }
        }

        public TextStyleSet? Layout
        {
            get { return this.layout; }
            set { this.layout = value; }
        }

        public LabelHolder? Data
        {
            get { return this.data; }
            set { this.data = value; }
        }

        public ChartTextItemCollection? Items
        {
            get { return this.items; }
            set { this.items = value; }
        }

        public TextItemList? Extensions
        {
            get { return this.extensions; }
            set { this.extensions = value; }
        }
    }
    /// <summary>
    /// Single-slot holder for the PlaceholderModel that ChartContainer.Axis reads and writes.
    /// </summary>
    internal class AxisContainer
    {
        private PlaceholderModel? axis;

        public PlaceholderModel? Axis
        {
            get { return this.axis; }
            set { this.axis = value; }
        }
    }
    /// <summary>
    /// Single-slot holder for the LineStyleFacade that ChartContainer.Legend reads and writes.
    /// </summary>
    internal class LegendContainer
    {
        private LineStyleFacade? legend;

        public LineStyleFacade? Legend
        {
            get { return this.legend; }
            set { this.legend = value; }
        }
    }
    /// <summary>
    /// Presents one flat set of properties but stores them in three separate holders. Format,
    /// Layout, Data, Items and Extensions share a ChartSeriesData, Axis lives in an AxisContainer
    /// and Legend in a LegendContainer. Each holder is created on first write and never removed, so
    /// these fields only ever change from null to an instance.
    /// </summary>
    internal class ChartContainer
    {
        /// <summary>
        /// Shared by five properties. Once the first of them is written, later writes to any of the
        /// five land in this same instance.
        /// </summary>
        private ChartSeriesData? seriesData;
        private AxisContainer? axisContainer;
        private LegendContainer? legendContainer;

        public ValueHolder? Format
        {
            // The getter never allocates. With no holder yet, the null-conditional yields null,
            // which callers cannot tell apart from a holder whose Format is null.
            get { return this.seriesData?.Format; }
            set
            {
                // Creates the holder on write. Example: on a fresh container, setting Format to x
                // creates the holder and stores x. Layout, Data, Items and Extensions still read
                // null afterwards, because the new holder's fields are unset. Assigning null also
                // creates the holder, and reads return the same null as before.
                if (this.seriesData == null)
                    this.seriesData = new ChartSeriesData();
                this.seriesData.Format = value;
            }
        }

        public TextStyleSet? Layout
        {
            get { return this.seriesData?.Layout; }
            set
            {
                // Same pattern as Format: whichever of the five setters runs first creates the
                // shared holder, and the others reuse it.
                if (this.seriesData == null)
                    this.seriesData = new ChartSeriesData();
                this.seriesData.Layout = value;
            }
        }

        public LabelHolder? Data
        {
            get { return this.seriesData?.Data; }
            set
            {
                // Reuses the holder if Format, Layout, Items or Extensions already created it, so
                // their values are kept.
                if (this.seriesData == null)
                    this.seriesData = new ChartSeriesData();
                this.seriesData.Data = value;
            }
        }

        public ChartTextItemCollection? Items
        {
            get { return this.seriesData?.Items; }
            set
            {
                if (this.seriesData == null)
                    this.seriesData = new ChartSeriesData();
                this.seriesData.Items = value;
            }
        }

        public TextItemList? Extensions
        {
            get { return this.seriesData?.Extensions; }
            set
            {
                // Writing Extensions here goes into the series-data holder. It does not touch the
                // Extensions slots of ChartDocument or other levels of the tree.
                if (this.seriesData == null)
                    this.seriesData = new ChartSeriesData();
                this.seriesData.Extensions = value;
            }
        }

        public PlaceholderModel? Axis
        {
            // Reads through a holder separate from the series data, so setting Axis never creates
            // a ChartSeriesData, and writing the series-data properties never creates an
            // AxisContainer.
            get { return this.axisContainer?.Axis; }
            set
            {
                // The AxisContainer is created only here, and Axis is the only way in or out of
                // it.
                if (this.axisContainer == null)
                    this.axisContainer = new AxisContainer();
                this.axisContainer.Axis = value;
            }
        }

        public LineStyleFacade? Legend
        {
            get { return this.legendContainer?.Legend; }
            set
            {
                // Legend gets its own holder too, and setting it leaves the other two holders
                // unchanged.
                if (this.legendContainer == null)
                    this.legendContainer = new LegendContainer();
                this.legendContainer.Legend = value;
            }
        }
    }
    /// <summary>
    /// Holds a text value, a drawing style set and extensions for one entry of
    /// ChartDocument.Elements.
    /// </summary>
    internal class ChartTextContainer
    {
        private IntegerValue? text;
        private GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet? drawing;
        private TextItemList? extensions;

        public IntegerValue? Text
        {
            get { return this.text; }
            set { this.text = value; }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet? Drawing
        {
            get { return this.drawing; }
            set { this.drawing = value; }
        }

        public TextItemList? Extensions
        {
            get { return this.extensions; }
            set { this.extensions = value; }
        }
    }
    /// <summary>
    /// Holds name, title and description strings and is used by SeriesInfo2.Info and
    /// SeriesBody.Info. Null and empty strings are stored exactly as given, with no trimming or
    /// validation.
    /// </summary>
    internal class ChartNameInfo
    {
        private string? name;
        private string? title;
        private string? description;

        public string? Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string? Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        public string? Description
        {
            get { return this.description; }
            set { this.description = value; }
        }
    }
    /// <summary>
    /// Element type of SeriesBody.Items. It has the same Name, Label, Drawing, Line, Info, Effect
    /// and Extensions slots as SeriesBody, plus a Text value. The two classes share no base type,
    /// so code that moves data between them must copy each property by hand.
    /// </summary>
    internal class SeriesInfo2
    {
        private IntegerValue? text;
        private string? name;
        private SeriesReference? label;
        private GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet? drawing;
        private GrapeCity.Documents.Excel.AutoIo.Drawing.DocumentStyles? line;
        private ChartNameInfo? info;
        private GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2? effect;
        private TextItemList? extensions;

        public IntegerValue? Text
        {
            get { return this.text; }
            set { this.text = value; }
        }

        public string? Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public SeriesReference? Label
        {
            get { return this.label; }
            set { this.label = value; }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet? Drawing
        {
            get { return this.drawing; }
            set { this.drawing = value; }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.DocumentStyles? Line
        {
            get { return this.line; }
            set { this.line = value; }
        }

        public ChartNameInfo? Info
        {
            get { return this.info; }
            set { this.info = value; }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2? Effect
        {
            get { return this.effect; }
            set { this.effect = value; }
        }

        public TextItemList? Extensions
        {
            get { return this.extensions; }
            set { this.extensions = value; }
        }
    }
    /// <summary>
    /// Single Text value and element type of SeriesBody.Categories. It has the same shape as
    /// ValueTextItem and ChartTextItem, but the three are distinct types and cannot be assigned to
    /// one another.
    /// </summary>
    internal class CategoryTextItem
    {
        private IntegerValue? text;

        public IntegerValue? Text
        {
            get { return this.text; }
            set { this.text = value; }
        }
    }
    /// <summary>
    /// Series content of a ChartDocument. It keeps naming and style slots at this level, plus two
    /// lists: Items of SeriesInfo2 and Categories of CategoryTextItem.
    /// </summary>
    internal class SeriesBody
    {
        private string? name;
        /// <summary>
        /// Label is a SeriesReference, kept apart from the Name string. Setting one never fills in
        /// the other.
        /// </summary>
        private SeriesReference? label;
        private GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet? drawing;
        private GrapeCity.Documents.Excel.AutoIo.Drawing.DocumentStyles? line;
        private ChartNameInfo? info;
        private GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2? effect;
        /// <summary>
        /// Items and Categories are independent lists. Nothing here keeps their lengths or order
        /// matched, so code that pairs them by index must check both counts itself.
        /// </summary>
        private System.Collections.Generic.IReadOnlyList<SeriesInfo2>? items;
        private System.Collections.Generic.IReadOnlyList<CategoryTextItem>? categories;
        private TextItemList? extensions;

        public string? Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public SeriesReference? Label
        {
            get { return this.label; }
            set { this.label = value; }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet? Drawing
        {
            get { return this.drawing; }
            set { this.drawing = value; }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.DocumentStyles? Line
        {
            get { return this.line; }
            set { this.line = value; }
        }

        public ChartNameInfo? Info
        {
            get { return this.info; }
            set { this.info = value; }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2? Effect
        {
            get { return this.effect; }
            set { this.effect = value; }
        }

        public System.Collections.Generic.IReadOnlyList<SeriesInfo2>? Items
        {
            get { return this.items; }
            set { this.items = value; }
        }

        public System.Collections.Generic.IReadOnlyList<CategoryTextItem>? Categories
        {
            get { return this.categories; }
            set { this.categories = value; }
        }

        public TextItemList? Extensions
        {
            get { return this.extensions; }
            set { this.extensions = value; }
        }
    }
    internal class ValueTextItem
    {
        private IntegerValue? text;

        public IntegerValue? Text
        {
            get { return this.text; }
            set { this.text = value; }
        }
    }
    /// <summary>
    /// One entry of ChartSheet.Charts and the widest holder in the tree. It mixes plain strings
    /// (Name, Title, Description), IntegerValue slots (Text, Subtitle), style objects, the
    /// SeriesBody and ChartContainer subtrees and two lists. All thirteen properties are
    /// independent, so setting one has no effect on any other.
    /// </summary>
    internal class ChartDocument
    {
        private string? name;
        private string? title;
        private IntegerValue? text;
        private string? description;
        private IntegerValue? subtitle;
        private DataFormatPair? colors;
        private GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet? drawing;
        /// <summary>
        /// Stored by reference as given, like every list property here. A null list and an empty
        /// list are separate states and are kept that way.
        /// </summary>
        private System.Collections.Generic.IReadOnlyList<ChartTextContainer>? elements;
        private SeriesBody? series;
        private CellReference? style;
        /// <summary>
        /// Unlike ChartContainer's own inner holders, this field is not created on demand. A fresh
        /// ChartDocument returns null for Chart until one is assigned.
        /// </summary>
        private ChartContainer? chart;
        private System.Collections.Generic.IReadOnlyList<ValueTextItem>? values;
        private TextItemList? extensions;

        public string? Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string? Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        public IntegerValue? Text
        {
            get { return this.text; }
            set { this.text = value; }
        }

        public string? Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        public IntegerValue? Subtitle
        {
            get { return this.subtitle; }
            set { this.subtitle = value; }
        }

        public DataFormatPair? Colors
        {
            get { return this.colors; }
            set { this.colors = value; }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet? Drawing
        {
            get { return this.drawing; }
            set { this.drawing = value; }
        }

        public System.Collections.Generic.IReadOnlyList<ChartTextContainer>? Elements
        {
            get { return this.elements; }
            set { this.elements = value; }
        }

        public SeriesBody? Series
        {
            get { return this.series; }
            set { this.series = value; }
        }

        public CellReference? Style
        {
            get { return this.style; }
            set { this.style = value; }
        }

        public ChartContainer? Chart
        {
            get { return this.chart; }
            set { this.chart = value; }
        }

        public System.Collections.Generic.IReadOnlyList<ValueTextItem>? Values
        {
            get { return this.values; }
            set { this.values = value; }
        }

        public TextItemList? Extensions
        {
            get { return this.extensions; }
            set { this.extensions = value; }
        }
    }
    /// <summary>
    /// Reached from ChartPackage.Series. It repeats the name, title and description strings of
    /// ChartNameInfo inline instead of holding a ChartNameInfo, and adds drawing, line and
    /// extensions slots.
    /// </summary>
    internal class ChartSeriesInfo
    {
        private string? name;
        private string? title;
        private string? description;
        private GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet? drawing;
        private GrapeCity.Documents.Excel.AutoIo.Drawing.DocumentStyles? line;
        private TextItemList? extensions;

        public string? Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string? Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        public string? Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet? Drawing
        {
            get { return this.drawing; }
            set { this.drawing = value; }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.DocumentStyles? Line
        {
            get { return this.line; }
            set { this.line = value; }
        }

        public TextItemList? Extensions
        {
            get { return this.extensions; }
            set { this.extensions = value; }
        }
    }
    /// <summary>
    /// Pairs a ShapeStyleSet with extensions, and ChartSheet.Drawing holds one. Reading the style
    /// set from a sheet therefore takes two null checks: one for the holder and one for its
    /// Drawing.
    /// </summary>
    internal class DrawingHolder
    {
        private GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet? drawing;
        private TextItemList? extensions;

        public GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet? Drawing
        {
            get { return this.drawing; }
            set { this.drawing = value; }
        }

        public TextItemList? Extensions
        {
            get { return this.extensions; }
            set { this.extensions = value; }
        }
    }
    /// <summary>
    /// Holds the charts list of one sheet plus its DrawingHolder. ChartWorkbook.Sheet reaches it
    /// and holds a single ChartSheet, not a list.
    /// </summary>
    internal class ChartSheet
    {
        private DrawingHolder? drawing;
        private System.Collections.Generic.IReadOnlyList<ChartDocument>? charts;
        private TextItemList? extensions;

        public DrawingHolder? Drawing
        {
            get { return this.drawing; }
            set { this.drawing = value; }
        }

        public System.Collections.Generic.IReadOnlyList<ChartDocument>? Charts
        {
            get { return this.charts; }
            set { this.charts = value; }
        }

        public TextItemList? Extensions
        {
            get { return this.extensions; }
            set { this.extensions = value; }
        }
    }
    /// <summary>
    /// Second level of the tree under ChartPackage. Besides the single Sheet, it keeps two lists,
    /// Labels of ChartPartFacade and Tables of ChartExPropertyBag, plus its own Drawing, Extensions
    /// and Name.
    /// </summary>
    internal class ChartWorkbook
    {
        private ChartSheet? sheet;
        private System.Collections.Generic.IReadOnlyList<ChartPartFacade>? labels;
        private GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet? drawing;
        private TextItemList? extensions;
        private string? name;
        private System.Collections.Generic.IReadOnlyList<ChartExPropertyBag>? tables;

        public ChartSheet? Sheet
        {
            get { return this.sheet; }
            set { this.sheet = value; }
        }

        public System.Collections.Generic.IReadOnlyList<ChartPartFacade>? Labels
        {
            get { return this.labels; }
            set { this.labels = value; }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet? Drawing
        {
            get { return this.drawing; }
            set { this.drawing = value; }
        }

        public TextItemList? Extensions
        {
            get { return this.extensions; }
            set { this.extensions = value; }
        }

        /// <summary>
        /// Name and Tables access their fields without the this qualifier, which behaves the same
        /// as the other properties.
        /// </summary>
        public string? Name
        {
            get { return name; }
            set { name = value; }
        }

        public System.Collections.Generic.IReadOnlyList<ChartExPropertyBag>? Tables
        {
            get { return tables; }
            set { tables = value; }
        }
    }
    /// <summary>
    /// Root of the tree: Workbook leads to the sheet, its charts and their series, while Title and
    /// Series hang directly off this level. Nothing is created for the caller, so a fresh package
    /// has all four slots null, and each must be assigned before its subtree can be filled.
    /// </summary>
    internal class ChartPackage
    {
        /// <summary>
        /// Title is a SeriesEntry, not a string, unlike the Title properties on ChartDocument,
        /// ChartNameInfo and ChartSeriesInfo.
        /// </summary>
        private SeriesEntry? title;
        private ChartWorkbook? workbook;
        private ChartSeriesInfo? series;
        private TextItemList? extensions;

        public SeriesEntry? Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        public ChartWorkbook? Workbook
        {
            get { return this.workbook; }
            set { this.workbook = value; }
        }

        public ChartSeriesInfo? Series
        {
            get { return this.series; }
            set { this.series = value; }
        }

        public TextItemList? Extensions
        {
            get { return this.extensions; }
            set { this.extensions = value; }
        }
    }
    /// <summary>
    /// Holds name, title and description strings plus six TextRun2 slots, one per named effect.
    /// Each slot is independent, so any subset may be set while the rest stay null.
    /// </summary>
    internal class EffectStyles
    {
        private string? name;
        private string? title;
        private string? description;
        private GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2? shadow;
        private GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2? glow;
        private GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2? softEdge;
        private GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2? reflection;
        private GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2? bevel;
        private GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2? outline;

        public string? Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string? Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        public string? Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2? Shadow
        {
            get { return this.shadow; }
            set { this.shadow = value; }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2? Glow
        {
            get { return this.glow; }
            set { this.glow = value; }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2? SoftEdge
        {
            get { return this.softEdge; }
            set { this.softEdge = value; }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2? Reflection
        {
            get { return this.reflection; }
            set { this.reflection = value; }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2? Bevel
        {
            get { return this.bevel; }
            set { this.bevel = value; }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2? Outline
        {
            get { return this.outline; }
            set { this.outline = value; }
        }
    }
    /// <summary>
    /// Six DoubleOrTextValue slots, one per border edge or diagonal. Unlike most holders here, it
    /// has no Extensions slot. No slot is derived from another, so setting Top does not fill
    /// Bottom, and the two diagonals are stored separately.
    /// </summary>
    internal class BorderStyles
    {
        private DoubleOrTextValue? top;
        private DoubleOrTextValue? bottom;
        private DoubleOrTextValue? left;
        private DoubleOrTextValue? right;
        private DoubleOrTextValue? diagonalDown;
        private DoubleOrTextValue? diagonalUp;

        public DoubleOrTextValue? Top
        {
            get { return this.top; }
            set { this.top = value; }
        }

        public DoubleOrTextValue? Bottom
        {
            get { return this.bottom; }
            set { this.bottom = value; }
        }

        public DoubleOrTextValue? Left
        {
            get { return this.left; }
            set { this.left = value; }
        }

        public DoubleOrTextValue? Right
        {
            get { return this.right; }
            set { this.right = value; }
        }

        public DoubleOrTextValue? DiagonalDown
        {
            get { return diagonalDown; }
            set { diagonalDown = value; }
        }

        public DoubleOrTextValue? DiagonalUp
        {
            get { return diagonalUp; }
            set { diagonalUp = value; }
        }
    }
}
