/*
 * Holds chart series data as plain objects: ChartSeriesModel ties together a title, a list of
 * ChartFormatLink entries, a layout group, an outline, a border, a fill and extension text, while
 * ChartStyleSet2 groups one AxisStyle, one PlotStyle and one LegendStyle. Every property is a
 * direct get/set over a private field with no checks, conversion or defaults, so each member
 * starts as its type's default and accepts null where the type allows it. Nothing here links one
 * member to another. Callers build a model by assigning each part and must handle absent parts
 * when reading.
 */
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
    /// <summary>
    /// No member is derived from another: replacing Series leaves Title, Layout and the format
    /// members as they were.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class ChartSeriesModel
    {
        private TitleModel2 _title;
        public TitleModel2 Title { get => _title; set => _title = value; }

        /// <summary>
        /// The setter keeps the reference it is given, so later changes made to that list by
        /// whoever owns it show through Series. The read-only interface only stops changes made
        /// through this property. A null list is stored as is.
        /// </summary>
        private IReadOnlyList<ChartFormatLink> _series;
        public IReadOnlyList<ChartFormatLink> Series { get => _series; set => _series = value; }

        private TrendLineGroup _layout;
        public TrendLineGroup Layout { get => _layout; set => _layout = value; }
        
        private Drawing.RefText _outline;
        public Drawing.RefText Outline { get => _outline; set => _outline = value; }

        private Drawing.ShapeStyleSet _border;
        public Drawing.ShapeStyleSet Border { get => _border; set => _border = value; }

        private Drawing.DocumentStyles _fill;
        public Drawing.DocumentStyles Fill { get => _fill; set => _fill = value; }

        private ExtensionList _text;
        public ExtensionList Text { get => _text; set => _text = value; }
    }

    /// <summary>
    /// TitleModel2, LabelModel2 and NoteModel have the same single-string shape but are separate
    /// types, so one cannot be assigned where another is expected. Text is stored unchanged,
    /// including empty or null.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class TitleModel2
    {
        private string _text;
        public string Text { get => _text; set => _text = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class LabelModel2
    {
        private string _text;
        public string Text { get => _text; set => _text = value; }
    }

    /// <summary>
    /// Text and Format are independent, and either can be set without the other.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class ItemModel
    {
        private string _text;
        public string Text { get => _text; set => _text = value; }
        private Drawing.RefText _format;
        public Drawing.RefText Format { get => _format; set => _format = value; }
    }

    /// <summary>
    /// A new set has Axis, Plot and Legend all null, and none of them is created on demand.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class ChartStyleSet2
    {
        private AxisStyle _axis;
        public AxisStyle Axis { get => _axis; set => _axis = value; }
        private PlotStyle _plot;
        public PlotStyle Plot { get => _plot; set => _plot = value; }
        private LegendStyle _legend;
        public LegendStyle Legend { get => _legend; set => _legend = value; }
    }

    /// <summary>
    /// NumberFormat and Label are kept as raw strings with no parsing or validation here. The six
    /// line members all use Drawing.TextRun2, written with its namespace, which is the same type
    /// the TextRun2 alias above names.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class AxisStyle
    {
        private string _name;
        public string Name { get => _name; set => _name = value; }
        private string _numberFormat;
        public string NumberFormat { get => _numberFormat; set => _numberFormat = value; }
        private string _label;
        public string Label { get => _label; set => _label = value; }
        Drawing.TextRun2 _lineFormat;
        public Drawing.TextRun2 LineFormat { get => _lineFormat; set => _lineFormat = value; }
        Drawing.TextRun2 _majorLine;
        public Drawing.TextRun2 MajorLine { get => _majorLine; set => _majorLine = value; }
        Drawing.TextRun2 _minorLine;
        public Drawing.TextRun2 MinorLine { get => _minorLine; set => _minorLine = value; }
        Drawing.TextRun2 _gridLine;
        public Drawing.TextRun2 GridLine { get => _gridLine; set => _gridLine = value; }
        Drawing.TextRun2 _tickLine;
        public Drawing.TextRun2 TickLine { get => _tickLine; set => _tickLine = value; }
        Drawing.TextRun2 _axisLine;
        public Drawing.TextRun2 AxisLine { get => _axisLine; set => _axisLine = value; }
    }

    /// <summary>
    /// All six members share the DoubleOrTextValue type and are stored as given, with no
    /// conversion.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class PlotStyle
    {
        DoubleOrTextValue _area;
        public DoubleOrTextValue Area { get => _area; set => _area = value; }
        DoubleOrTextValue _wall;
        public DoubleOrTextValue Wall { get => _wall; set => _wall = value; }
        DoubleOrTextValue _floor;
        public DoubleOrTextValue Floor { get => _floor; set => _floor = value; }
        DoubleOrTextValue _series;
        public DoubleOrTextValue Series { get => _series; set => _series = value; }
        DoubleOrTextValue _pointFill;
        public DoubleOrTextValue PointFill { get => _pointFill; set => _pointFill = value; }
        DoubleOrTextValue _highlight;
        public DoubleOrTextValue Highlight { get => _highlight; set => _highlight = value; }
    }

    /// <summary>
    /// FontSize and Color are strings, so no numeric or color parsing happens when they are set.
    /// The frame, background and text-related members use IntegerValue instead.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class LegendStyle
    {
        IntegerValue _frame;
        public IntegerValue Frame { get => _frame; set => _frame = value; }
        string _title;
        public string Title { get => _title; set => _title = value; }
        string _subtitle;
        public string Subtitle { get => _subtitle; set => _subtitle = value; }
        IntegerValue _background;
        public IntegerValue Background { get => _background; set => _background = value; }
        string _font;
        public string Font { get => _font; set => _font = value; }
        string _fontName;
        public string FontName { get => _fontName; set => _fontName = value; }
        string _fontSize;
        public string FontSize { get => _fontSize; set => _fontSize = value; }
        string _color;
        public string Color { get => _color; set => _color = value; }
        IntegerValue _textFrame;
        public IntegerValue TextFrame { get => _textFrame; set => _textFrame = value; }
        IntegerValue _textBackground;
        public IntegerValue TextBackground { get => _textBackground; set => _textBackground = value; }
        IntegerValue _textOutline;
        public IntegerValue TextOutline { get => _textOutline; set => _textOutline = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class NoteModel
    {
        private string _text;
        public string Text { get => _text; set => _text = value; }
    }
}
