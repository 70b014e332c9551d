/*
 * Holds chart description data as plain property bags. Leaf classes keep one or a few fields.
 * Facade classes such as ChartOptions, ChartLayout, ChartPlotOptions, ChartPlotLinks,
 * AxisContainer and ChartGroupContainer expose flat properties that forward to members of holder
 * objects. Each facade getter uses a null-conditional read, so it yields null until some setter
 * has created the holder; each facade setter allocates the holder on first use and then assigns
 * through it. Several properties share one holder, so writing any one of them makes that holder
 * exist for its siblings, which still read whatever the holder holds for them.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
    /// <summary>
    /// Splits its state over four lazily created holders: Series and Extensions go to _axisContext,
    /// PrimaryShape to _connectedChartFormat, SecondaryShape and Plot to _dataLabels, and every
    /// property from Layout to TextStyle goes to _optionsSet.
    /// </summary>
    internal class ChartOptions
    {
        private SeriesListHolder2 _axisContext;
        private BorderHolder _connectedChartFormat;
        private OutlineHolder _dataLabels;
        /// <summary>
        /// Backs eleven properties, with this member mapping: Layout to Options, Position to
        /// FontFormat, AxisRef to DataTable, Caption to ErrorStyle, Border to FillFormat, Fill to
        /// OutlineFormat, Outline to ShadowFormat, Shadow to GlowFormat, Glow to SoftEdgeFormat,
        /// Bevel to ReflectionFormat, and TextStyle to ShapeFormat.
        /// </summary>
        private ChartSeriesOptions _optionsSet;
        /// <summary>
        /// Returns null while _axisContext is absent, and only a write to Series or Extensions
        /// creates it. The list reference is handed to the holder as given.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<ChartSeriesWrapper> Series { get => _axisContext?.SeriesItems; set { if (_axisContext == null) { _axisContext = new SeriesListHolder2(); } _axisContext.SeriesItems = value; } }

        /// <summary>
        /// Shares _axisContext with Series, so assigning Extensions first also creates the holder
        /// that Series later reads from.
        /// </summary>
        public ExtensionList Extensions { get => _axisContext?.ChartLayout; set { if (_axisContext == null) { _axisContext = new SeriesListHolder2(); } _axisContext.ChartLayout = value; } }

        /// <summary>
        /// PrimaryShape is the only property on _connectedChartFormat, so that holder exists
        /// exactly when PrimaryShape has been assigned at least once, even if the value was null.
        /// </summary>
        public RefText PrimaryShape { get => _connectedChartFormat?.Border; set { if (_connectedChartFormat == null) { _connectedChartFormat = new BorderHolder(); } _connectedChartFormat.Border = value; } }

        public RefText SecondaryShape { get => _dataLabels?.SeriesFormat; set { if (_dataLabels == null) { _dataLabels = new OutlineHolder(); } _dataLabels.SeriesFormat = value; } }

        /// <summary>
        /// Shares _dataLabels with SecondaryShape. Whichever of the two is written first allocates
        /// the OutlineHolder, and later writes to either reuse it.
        /// </summary>
        public ChartReference Plot { get => _dataLabels?.TrendStyle; set { if (_dataLabels == null) { _dataLabels = new OutlineHolder(); } _dataLabels.TrendStyle = value; } }

        public TextValue Layout { get => _optionsSet?.Options; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.Options = value; } }

        public ShapeStyleSet Position { get => _optionsSet?.FontFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.FontFormat = value; } }

        public DocumentStyles AxisRef { get => _optionsSet?.DataTable; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.DataTable = value; } }

        /// <summary>
        /// Returns null until a NameValue object is assigned, so a writer must create one before it
        /// can set its Name string.
        /// </summary>
        public NameValue Caption { get => _optionsSet?.ErrorStyle; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.ErrorStyle = value; } }

        public RefText Border { get => _optionsSet?.FillFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.FillFormat = value; } }

        public RefText Fill { get => _optionsSet?.OutlineFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.OutlineFormat = value; } }

        public RefText Outline { get => _optionsSet?.ShadowFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.ShadowFormat = value; } }

        public RefText Shadow { get => _optionsSet?.GlowFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.GlowFormat = value; } }

        public RefText Glow { get => _optionsSet?.SoftEdgeFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.SoftEdgeFormat = value; } }

        public RefText Bevel { get => _optionsSet?.ReflectionFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.ReflectionFormat = value; } }

        public TextRun2 TextStyle { get => _optionsSet?.ShapeFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.ShapeFormat = value; } }
    }

    /// <summary>
    /// Uses the same forwarding scheme as ChartOptions but with two holders. TitleLayout and
    /// DataSource live in _axisInfoHolder as GridLines and AxisInfo. Text through TextStyle live in
    /// _optionsSet with ChartOptions' mapping, where Text takes the Options slot and Name takes the
    /// ErrorStyle slot.
    /// </summary>
    internal class ChartLayout
    {
        private AxisInfoHolder _axisInfoHolder;
        /// <summary>
        /// Each ChartLayout allocates its own ChartSeriesOptions on first write, separate from the
        /// one any ChartOptions instance creates.
        /// </summary>
        private ChartSeriesOptions _optionsSet;
        public TrendLineGroup TitleLayout { get => _axisInfoHolder?.GridLines; set { if (_axisInfoHolder == null) { _axisInfoHolder = new AxisInfoHolder(); } _axisInfoHolder.GridLines = value; } }

        /// <summary>
        /// Shares _axisInfoHolder with TitleLayout, so writing either one allocates the holder both
        /// read from.
        /// </summary>
        public SeriesLinkSet DataSource { get => _axisInfoHolder?.AxisInfo; set { if (_axisInfoHolder == null) { _axisInfoHolder = new AxisInfoHolder(); } _axisInfoHolder.AxisInfo = value; } }

        public TextValue Text { get => _optionsSet?.Options; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.Options = value; } }

        public ShapeStyleSet Position { get => _optionsSet?.FontFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.FontFormat = value; } }

        public DocumentStyles AxisRef { get => _optionsSet?.DataTable; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.DataTable = value; } }

        /// <summary>
        /// Returns null until a NameValue is assigned. Replacing the NameValue swaps the whole
        /// object, whereas setting Name.Name edits the existing one in place.
        /// </summary>
        public NameValue Name { get => _optionsSet?.ErrorStyle; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.ErrorStyle = value; } }

        public RefText Border { get => _optionsSet?.FillFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.FillFormat = value; } }

        public RefText Fill { get => _optionsSet?.OutlineFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.OutlineFormat = value; } }

        public RefText Outline { get => _optionsSet?.ShadowFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.ShadowFormat = value; } }

        public RefText Shadow { get => _optionsSet?.GlowFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.GlowFormat = value; } }

        public RefText Glow { get => _optionsSet?.SoftEdgeFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.SoftEdgeFormat = value; } }

        public RefText Bevel { get => _optionsSet?.ReflectionFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.ReflectionFormat = value; } }

        /// <summary>
        /// Uses the TextRun2 alias from the top of the namespace and is stored in the holder's
        /// ShapeFormat member.
        /// </summary>
        public TextRun2 TextStyle { get => _optionsSet?.ShapeFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.ShapeFormat = value; } }
    }

    /// <summary>
    /// Carries a pair of strings with no validation, so either one may be null independently of the
    /// other.
    /// </summary>
    internal class TextValue
    {
        private string _primary;
        private string _secondary;
        public string Primary { get => _primary; set => _primary = value; }

        public string Secondary { get => _secondary; set => _secondary = value; }
    }

    /// <summary>
    /// Wraps a single string. It fills the ErrorStyle slot of the options holder through
    /// ChartOptions.Caption and through the Name property of ChartLayout and ChartPlotOptions.
    /// </summary>
    internal class NameValue
    {
        private string _name;
        public string Name { get => _name; set => _name = value; }
    }

    /// <summary>
    /// Works like ChartOptions without the series, extension and primary-shape holders. Shape and
    /// Anchor share _dataLabels as SeriesFormat and TrendStyle, and Text through TextStyle go to
    /// _optionsSet with ChartLayout's member mapping.
    /// </summary>
    internal class ChartPlotOptions
    {
        private OutlineHolder _dataLabels;
        private ChartSeriesOptions _optionsSet;
        public RefText Shape { get => _dataLabels?.SeriesFormat; set { if (_dataLabels == null) { _dataLabels = new OutlineHolder(); } _dataLabels.SeriesFormat = value; } }

        /// <summary>
        /// Writing Anchor creates _dataLabels, which also makes Shape readable through the same
        /// holder.
        /// </summary>
        public ChartReference Anchor { get => _dataLabels?.TrendStyle; set { if (_dataLabels == null) { _dataLabels = new OutlineHolder(); } _dataLabels.TrendStyle = value; } }

        public TextValue Text { get => _optionsSet?.Options; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.Options = value; } }

        public ShapeStyleSet Position { get => _optionsSet?.FontFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.FontFormat = value; } }

        public DocumentStyles AxisRef { get => _optionsSet?.DataTable; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.DataTable = value; } }

        public NameValue Name { get => _optionsSet?.ErrorStyle; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.ErrorStyle = value; } }

        public RefText Border { get => _optionsSet?.FillFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.FillFormat = value; } }

        public RefText Fill { get => _optionsSet?.OutlineFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.OutlineFormat = value; } }

        public RefText Outline { get => _optionsSet?.ShadowFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.ShadowFormat = value; } }

        public RefText Shadow { get => _optionsSet?.GlowFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.GlowFormat = value; } }

        public RefText Glow { get => _optionsSet?.SoftEdgeFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.SoftEdgeFormat = value; } }

        public RefText Bevel { get => _optionsSet?.ReflectionFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.ReflectionFormat = value; } }

        public TextRun2 TextStyle { get => _optionsSet?.ShapeFormat; set { if (_optionsSet == null) { _optionsSet = new ChartSeriesOptions(); } _optionsSet.ShapeFormat = value; } }
    }

    /// <summary>
    /// Wraps one ShapeStyleSet. ChartOptions.Plot, ChartPlotOptions.Anchor,
    /// ChartGroupContainer.Anchor and LegendOptions.Anchor all return this type, so reaching a
    /// position from them takes one extra step through Position.
    /// </summary>
    internal class ChartReference
    {
        private ShapeStyleSet _position;
        public ShapeStyleSet Position { get => _position; set => _position = value; }
    }

    /// <summary>
    /// Holds one string with no checks, and null is allowed.
    /// </summary>
    internal class SheetName
    {
        private string _name;
        public string Name { get => _name; set => _name = value; }
    }

    /// <summary>
    /// Holds one IntegerValue under Formula. ChartFormulaPair has the same shape but is a distinct
    /// type, so moving data between them means copying Formula across.
    /// </summary>
    internal class ChartFormulaHolder
    {
        private IntegerValue _formula;
        public IntegerValue Formula { get => _formula; set => _formula = value; }
    }

    internal class ChartFormulaPair
    {
        private IntegerValue _formula;
        public IntegerValue Formula { get => _formula; set => _formula = value; }
    }

    /// <summary>
    /// Stores the same kinds of values as ChartLayout's TitleLayout, DataSource, Text, Position and
    /// AxisRef, plus Extensions, but in direct fields. No property here allocates anything, and
    /// each one reads back exactly what was last written, or null.
    /// </summary>
    internal class ChartDataOptions
    {
        private TrendLineGroup _titleLayout;
        private SeriesLinkSet _dataSource;
        private TextValue _text;
        private ShapeStyleSet _position;
        private DocumentStyles _axisRef;
        private ExtensionList _extensions;
        public TrendLineGroup TitleLayout { get => _titleLayout; set => _titleLayout = value; }

        public SeriesLinkSet DataSource { get => _dataSource; set => _dataSource = value; }

        public TextValue Text { get => _text; set => _text = value; }

        public ShapeStyleSet Position { get => _position; set => _position = value; }

        public DocumentStyles AxisRef { get => _axisRef; set => _axisRef = value; }

        public ExtensionList Extensions { get => _extensions; set => _extensions = value; }
    }

    /// <summary>
    /// ChartTitleText, ChartLabelText and ChartCaptionText each carry one nullable string and
    /// differ only in type and member name.
    /// </summary>
    internal class ChartTitleText
    {
        private string _title;
        public string Title { get => _title; set => _title = value; }
    }

    internal class ChartLabelText
    {
        private string _label;
        public string Label { get => _label; set => _label = value; }
    }

    internal class ChartCaptionText
    {
        private string _caption;
        public string Caption { get => _caption; set => _caption = value; }
    }

    /// <summary>
    /// ChartPlotLinks and AxisContainer create this holder lazily to keep a SeriesLayout.
    /// </summary>
    internal class PlotAreaRef
    {
        private SeriesLayout _layout;
        public SeriesLayout Layout { get => _layout; set => _layout = value; }
    }

    /// <summary>
    /// ChartPlotLinks and AxisContainer create this holder lazily to keep a SeriesDefinition.
    /// </summary>
    internal class LegendRef
    {
        private SeriesDefinition _definition;
        public SeriesDefinition Definition { get => _definition; set => _definition = value; }
    }

    /// <summary>
    /// Layout and Definition each have their own holder, so setting one does not allocate the
    /// other. AxisContainer exposes the same pair as PlotArea and Legend through its own holder
    /// instances.
    /// </summary>
    internal class ChartPlotLinks
    {
        private PlotAreaRef _chartDataContext;
        private LegendRef _dataGridContext;
        public SeriesLayout Layout { get => _chartDataContext?.Layout; set { if (_chartDataContext == null) { _chartDataContext = new PlotAreaRef(); } _chartDataContext.Layout = value; } }

        public SeriesDefinition Definition { get => _dataGridContext?.Definition; set { if (_dataGridContext == null) { _dataGridContext = new LegendRef(); } _dataGridContext.Definition = value; } }
    }

    /// <summary>
    /// Forms the layout level of a series tree. Definition leads to a SeriesDefinition, whose Items
    /// list holds the SeriesItem entries.
    /// </summary>
    internal class SeriesLayout
    {
        private TextRun2 _textStyle;
        private SeriesDefinition _definition;
        private ExtensionList _extensions;
        public TextRun2 TextStyle { get => _textStyle; set => _textStyle = value; }

        public SeriesDefinition Definition { get => _definition; set => _definition = value; }

        public ExtensionList Extensions { get => _extensions; set => _extensions = value; }
    }

    /// <summary>
    /// Represents one entry of SeriesDefinition.Items, pairing an IntegerValue formula with two
    /// independently settable TextRun2 styles.
    /// </summary>
    internal class SeriesItem
    {
        private IntegerValue _formula;
        private TextRun2 _textStyle;
        private TextRun2 _labelStyle;
        public IntegerValue Formula { get => _formula; set => _formula = value; }

        public TextRun2 TextStyle { get => _textStyle; set => _textStyle = value; }

        public TextRun2 LabelStyle { get => _labelStyle; set => _labelStyle = value; }
    }

    internal class SeriesDefinition
    {
        private TextRun2 _textStyle;
        private SeriesValues _valueSource;
        /// <summary>
        /// Keeps the list reference exactly as assigned, so a null list and an empty list remain
        /// distinguishable to readers.
        /// </summary>
        private System.Collections.Generic.IReadOnlyList<SeriesItem> _items;
        private ExtensionList _extensions;
        public TextRun2 TextStyle { get => _textStyle; set => _textStyle = value; }

        public SeriesValues ValueSource { get => _valueSource; set => _valueSource = value; }

        public System.Collections.Generic.IReadOnlyList<SeriesItem> Items { get => _items; set => _items = value; }

        public ExtensionList Extensions { get => _extensions; set => _extensions = value; }
    }

    /// <summary>
    /// AxisContainer allocates this holder on the first write to its AxisLayout property.
    /// </summary>
    internal class AxisHolder2
    {
        private AxisLayout _layout;
        public AxisLayout Layout { get => _layout; set => _layout = value; }
    }

    /// <summary>
    /// AxisContainer allocates this holder on the first write to its Binding property.
    /// </summary>
    internal class AxisDefinitionHolder
    {
        private SeriesDataModel _binding;
        public SeriesDataModel Binding { get => _binding; set => _binding = value; }
    }

    /// <summary>
    /// Keeps five independent holders, one per property, so each holder exists only after its own
    /// property has been assigned.
    /// </summary>
    internal class AxisContainer
    {
        /// <summary>
        /// _seriesContext backs AxisLayout, _chartDataContext backs PlotArea, _dataGridContext
        /// backs Legend, _chartPropertiesValue3D backs Drawing, and _dataPointModelsContext backs
        /// Binding.
        /// </summary>
        private AxisHolder2 _seriesContext;
        private PlotAreaRef _chartDataContext;
        private LegendRef _dataGridContext;
        private TickHolder _chartPropertiesValue3D;
        private AxisDefinitionHolder _dataPointModelsContext;
        public AxisLayout AxisLayout { get => _seriesContext?.Layout; set { if (_seriesContext == null) { _seriesContext = new AxisHolder2(); } _seriesContext.Layout = value; } }

        public SeriesLayout PlotArea { get => _chartDataContext?.Layout; set { if (_chartDataContext == null) { _chartDataContext = new PlotAreaRef(); } _chartDataContext.Layout = value; } }

        public SeriesDefinition Legend { get => _dataGridContext?.Definition; set { if (_dataGridContext == null) { _dataGridContext = new LegendRef(); } _dataGridContext.Definition = value; } }

        /// <summary>
        /// Reads and writes the TickHolder's TickLabels member, whose type is Series.
        /// </summary>
        public Series Drawing { get => _chartPropertiesValue3D?.TickLabels; set { if (_chartPropertiesValue3D == null) { _chartPropertiesValue3D = new TickHolder(); } _chartPropertiesValue3D.TickLabels = value; } }

        public SeriesDataModel Binding { get => _dataPointModelsContext?.Binding; set { if (_dataPointModelsContext == null) { _dataPointModelsContext = new AxisDefinitionHolder(); } _dataPointModelsContext.Binding = value; } }
    }

    /// <summary>
    /// Acts as the axis counterpart of SeriesLayout. Definition leads to an AxisSeriesLayout whose
    /// Values list holds AxisValues, and each AxisValues has its own Categories list of DataPoint,
    /// giving two nested list levels.
    /// </summary>
    internal class AxisLayout
    {
        private TextRun2 _textStyle;
        private AxisSeriesLayout _definition;
        private ExtensionList _extensions;
        public TextRun2 TextStyle { get => _textStyle; set => _textStyle = value; }

        public AxisSeriesLayout Definition { get => _definition; set => _definition = value; }

        public ExtensionList Extensions { get => _extensions; set => _extensions = value; }
    }

    internal class AxisValues
    {
        /// <summary>
        /// Keeps the list as assigned, and may be null or empty.
        /// </summary>
        private System.Collections.Generic.IReadOnlyList<DataPoint> _categories;
        public System.Collections.Generic.IReadOnlyList<DataPoint> Categories { get => _categories; set => _categories = value; }
    }

    internal class AxisSeriesLayout
    {
        private SeriesValues _valueSource;
        private System.Collections.Generic.IReadOnlyList<AxisValues> _values;
        private ExtensionList _extensions;
        /// <summary>
        /// Has the same type as SeriesDefinition.ValueSource, so one SeriesValues shape serves both
        /// the series tree and the axis tree.
        /// </summary>
        public SeriesValues ValueSource { get => _valueSource; set => _valueSource = value; }

        public System.Collections.Generic.IReadOnlyList<AxisValues> Values { get => _values; set => _values = value; }

        public ExtensionList Extensions { get => _extensions; set => _extensions = value; }
    }

    /// <summary>
    /// Serves as the backing store for ChartGroupContainer's Title, ValueSources and Extensions,
    /// which it holds as plain fields.
    /// </summary>
    internal class AxisGroupLayout
    {
        private TitleHolder _title;
        private System.Collections.Generic.IReadOnlyList<SeriesValues> _valueSources;
        private ExtensionList _extensions;
        public TitleHolder Title { get => _title; set => _title = value; }

        public System.Collections.Generic.IReadOnlyList<SeriesValues> ValueSources { get => _valueSources; set => _valueSources = value; }

        public ExtensionList Extensions { get => _extensions; set => _extensions = value; }
    }

    /// <summary>
    /// Uses two holders. Title, ValueSources and Extensions go to an AxisGroupLayout, while
    /// GroupFlags, Shape, Items, Plot and Anchor go to a ChartLinkData as ChartName, LinkFormat,
    /// LinkedItems, LinkStyle and LinkTrend. Plot yields a ChartOptions that builds its own holders
    /// lazily in turn, so a fully populated group is a chain of at least three levels.
    /// </summary>
    internal class ChartGroupContainer
    {
        private AxisGroupLayout _pieChartProperties;
        private ChartLinkData _pieChartPropertySet;
        public TitleHolder Title { get => _pieChartProperties?.Title; set { if (_pieChartProperties == null) { _pieChartProperties = new AxisGroupLayout(); } _pieChartProperties.Title = value; } }

        public System.Collections.Generic.IReadOnlyList<SeriesValues> ValueSources { get => _pieChartProperties?.ValueSources; set { if (_pieChartProperties == null) { _pieChartProperties = new AxisGroupLayout(); } _pieChartProperties.ValueSources = value; } }

        public ExtensionList Extensions { get => _pieChartProperties?.Extensions; set { if (_pieChartProperties == null) { _pieChartProperties = new AxisGroupLayout(); } _pieChartProperties.Extensions = value; } }

        /// <summary>
        /// Has type ChartNameHolder and is stored as ChartName in the link holder.
        /// </summary>
        public ChartNameHolder GroupFlags { get => _pieChartPropertySet?.ChartName; set { if (_pieChartPropertySet == null) { _pieChartPropertySet = new ChartLinkData(); } _pieChartPropertySet.ChartName = value; } }

        public RefText Shape { get => _pieChartPropertySet?.LinkFormat; set { if (_pieChartPropertySet == null) { _pieChartPropertySet = new ChartLinkData(); } _pieChartPropertySet.LinkFormat = value; } }

        /// <summary>
        /// Like every ChartLinkData-backed property, writing Items allocates that holder even when
        /// the value is null.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<ChartDataWrapper> Items { get => _pieChartPropertySet?.LinkedItems; set { if (_pieChartPropertySet == null) { _pieChartPropertySet = new ChartLinkData(); } _pieChartPropertySet.LinkedItems = value; } }

        public ChartOptions Plot { get => _pieChartPropertySet?.LinkStyle; set { if (_pieChartPropertySet == null) { _pieChartPropertySet = new ChartLinkData(); } _pieChartPropertySet.LinkStyle = value; } }

        public ChartReference Anchor { get => _pieChartPropertySet?.LinkTrend; set { if (_pieChartPropertySet == null) { _pieChartPropertySet = new ChartLinkData(); } _pieChartPropertySet.LinkTrend = value; } }
    }

    /// <summary>
    /// Text holds an IntegerValue rather than a string.
    /// </summary>
    internal class TitleHolder
    {
        private IntegerValue _text;
        public IntegerValue Text { get => _text; set => _text = value; }
    }

    /// <summary>
    /// Acts as a plain field-backed bag. Unlike ChartGroupContainer it keeps Anchor, Layout, Shape,
    /// Outline, ValueSources and Extensions directly, so reads never pass through a holder, and a
    /// property that was never set reads null.
    /// </summary>
    internal class LegendOptions
    {
        private ChartReference _anchor;
        private ChartLabelData _layout;
        private RefText _shape;
        private RefText _outline;
        private System.Collections.Generic.IReadOnlyList<SeriesValues> _valueSources;
        private ExtensionList _extensions;
        public ChartReference Anchor { get => _anchor; set => _anchor = value; }

        public ChartLabelData Layout { get => _layout; set => _layout = value; }

        public RefText Shape { get => _shape; set => _shape = value; }

        public RefText Outline { get => _outline; set => _outline = value; }

        /// <summary>
        /// Has the same type as ChartGroupContainer.ValueSources, but here it is stored directly
        /// instead of inside an AxisGroupLayout.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<SeriesValues> ValueSources { get => _valueSources; set => _valueSources = value; }

        public ExtensionList Extensions { get => _extensions; set => _extensions = value; }
    }
}
