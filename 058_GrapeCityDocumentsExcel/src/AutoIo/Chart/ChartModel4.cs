/*
 * Holds chart parts as plain data objects and exposes them through accessor classes that join two
 * such objects behind one flat set of properties. Each model class only stores references in
 * private fields, with no checks, defaults or copying. Each accessor keeps two private model
 * references that start null. A getter reads through them with the null-conditional operator and
 * yields null until its model exists, while a setter creates the model on first write and then
 * stores the value in it. Some models hold read-only lists of accessors, such as
 * SeriesModel2.Items and SeriesGroupModel.Areas, so the parts nest into trees built from these
 * same pieces.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Stores six chart parts by reference and creates none of them, so every property reads null
    /// until assigned; ChartModelAccessor builds one lazily and keeps it private.
    /// </summary>
    internal class ChartModel4
    {
        private SeriesValues _source;
        /// <summary>
        /// The list reference is kept as passed. IReadOnlyList offers no add or remove methods, but
        /// whoever holds the original list can still change it if its concrete type allows.
        /// </summary>
        private System.Collections.Generic.IReadOnlyList<ChartBackdropModel> _series;
        private ChartOptions _layout;
        private AxisContainer _style;
        private ChartPlotLinks _options;
        private ExtensionList _frame;

        public SeriesValues Source
        {
            get => _source;
            set => _source = value;
        }

        public System.Collections.Generic.IReadOnlyList<ChartBackdropModel> Series
        {
            get => _series;
            set => _series = value;
        }

        public ChartOptions Layout
        {
            get => _layout;
            set => _layout = value;
        }

        public AxisContainer Style
        {
            get => _style;
            set => _style = value;
        }

        public ChartPlotLinks Options
        {
            get => _options;
            set => _options = value;
        }

        public ExtensionList Frame
        {
            get => _frame;
            set => _frame = value;
        }
    }

    /// <summary>
    /// Presents the six ChartModel4 parts and four ChartAxisData parts as one object. The two
    /// backing objects are created separately, each on the first write to one of its own
    /// properties, so writing Tag creates only _axisData and leaves _model null, and Source still
    /// reads null.
    /// </summary>
    internal class ChartModelAccessor
    {
        /// <summary>
        /// Both fields are private and are only ever assigned a fresh instance, so each accessor
        /// owns its backing objects and never shares them with another accessor.
        /// </summary>
        private ChartModel4 _model;
        private ChartAxisData _axisData;

        public SeriesValues Source
        {
            // Reads null both when _model was never created and when it exists but Source was
            // never set; callers cannot tell the two cases apart.
            get => _model?.Source;
            set
            {
                // The check is on _model, not on value, so assigning null to a fresh accessor
                // still creates an empty ChartModel4. For example, on a new accessor, Source =
                // null makes _model non-null, yet Source still reads null.
                if (_model == null)
                    _model = new ChartModel4();
                // A null value is stored as given; a later read then returns null, just as if
                // nothing had been set.
                _model.Source = value;
            }
        }

        public System.Collections.Generic.IReadOnlyList<ChartBackdropModel> Series
        {
            get => _model?.Series;
            set
            {
                if (_model == null)
                    _model = new ChartModel4();
                _model.Series = value;
            }
        }

        public ChartOptions Layout
        {
            get => _model?.Layout;
            set
            {
                if (_model == null)
                    _model = new ChartModel4();
                _model.Layout = value;
            }
        }

        public AxisContainer Style
        {
            get => _model?.Style;
            set
            {
                if (_model == null)
                    _model = new ChartModel4();
                _model.Style = value;
            }
        }

        public ChartPlotLinks Options
        {
            get => _model?.Options;
            set
            {
                if (_model == null)
                    _model = new ChartModel4();
                _model.Options = value;
            }
        }

        public ExtensionList Frame
        {
            get => _model?.Frame;
            set
            {
                if (_model == null)
                    _model = new ChartModel4();
                _model.Frame = value;
            }
        }

        /// <summary>
        /// Tag, Label, Comment and Annotation are not stored on this class; they map to
        /// ChartAxisData's PrimaryAxis, SecondaryAxis, AxisStyle and TextFormat, and
        /// ChartAreaAccessor uses the same four mappings.
        /// </summary>
        public SeriesValues Tag
        {
            // Example: on a fresh accessor, Label = x creates _axisData and sets SecondaryAxis;
            // Tag then reads null because PrimaryAxis was never written.
            get => _axisData?.PrimaryAxis;
            set
            {
                if (_axisData == null)
                    _axisData = new ChartAxisData();
                _axisData.PrimaryAxis = value;
            }
        }

        public SeriesValues Label
        {
            get => _axisData?.SecondaryAxis;
            set
            {
                if (_axisData == null)
                    _axisData = new ChartAxisData();
                _axisData.SecondaryAxis = value;
            }
        }

        public AxisHolder Comment
        {
            get => _axisData?.AxisStyle;
            set
            {
                if (_axisData == null)
                    _axisData = new ChartAxisData();
                _axisData.AxisStyle = value;
            }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet Annotation
        {
            get => _axisData?.TextFormat;
            set
            {
                if (_axisData == null)
                    _axisData = new ChartAxisData();
                _axisData.TextFormat = value;
            }
        }
    }

    /// <summary>
    /// Groups an anchor, a list of ChartModelAccessor items and a layout; AxisModelAccessor,
    /// LegendAccessor, PlotAreaAccessor and DataAccessor each embed a private instance to supply
    /// their Anchor, Items and Layout.
    /// </summary>
    internal class SeriesModel2
    {
        private GrapeCity.Documents.Excel.AutoIo.Drawing.RefText _anchor;
        /// <summary>
        /// Each element is a full ChartModelAccessor with its own lazily created backing objects,
        /// so an element that was never written to reads null on all ten of its properties.
        /// </summary>
        private System.Collections.Generic.IReadOnlyList<ChartModelAccessor> _items;
        private ChartOptions _layout;

        public GrapeCity.Documents.Excel.AutoIo.Drawing.RefText Anchor
        {
            get => _anchor;
            set => _anchor = value;
        }

        public System.Collections.Generic.IReadOnlyList<ChartModelAccessor> Items
        {
            get => _items;
            set => _items = value;
        }

        public ChartOptions Layout
        {
            get => _layout;
            set => _layout = value;
        }
    }

    /// <summary>
    /// Combines a ChartRef, which backs Title and Frame, with a SeriesModel2, which backs Anchor,
    /// Items and Layout; each is created on the first write to one of its own properties.
    /// </summary>
    internal class AxisModelAccessor
    {
        private ChartRef _chartRef;
        private SeriesModel2 _series;

        /// <summary>
        /// Title is backed by ChartRef.AnchorPoint and Frame by ChartRef.FrameShape; callers see
        /// only the names used here, not ChartRef's.
        /// </summary>
        public TitleModel Title
        {
            get => _chartRef?.AnchorPoint;
            set
            {
                if (_chartRef == null)
                    _chartRef = new ChartRef();
                _chartRef.AnchorPoint = value;
            }
        }

        public ExtensionList Frame
        {
            get => _chartRef?.FrameShape;
            set
            {
                if (_chartRef == null)
                    _chartRef = new ChartRef();
                _chartRef.FrameShape = value;
            }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.RefText Anchor
        {
            get => _series?.Anchor;
            set
            {
                if (_series == null)
                    _series = new SeriesModel2();
                _series.Anchor = value;
            }
        }

        /// <summary>
        /// Returns the stored list reference, or null when _series was never created; there is no
        /// empty-list default, so code that iterates Items must handle null.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<ChartModelAccessor> Items
        {
            get => _series?.Items;
            set
            {
                if (_series == null)
                    _series = new SeriesModel2();
                _series.Items = value;
            }
        }

        public ChartOptions Layout
        {
            get => _series?.Layout;
            set
            {
                if (_series == null)
                    _series = new SeriesModel2();
                _series.Layout = value;
            }
        }
    }

    /// <summary>
    /// Wraps one IntegerValue; the value is stored as given, with no range check.
    /// </summary>
    internal class TitleModel
    {
        private IntegerValue _text;

        public IntegerValue Text
        {
            get => _text;
            set => _text = value;
        }
    }

    /// <summary>
    /// Holds only an ExtensionList; LegendAccessor uses it to back its Frame property.
    /// </summary>
    internal class LabelModel
    {
        private ExtensionList _frame;

        public ExtensionList Frame
        {
            get => _frame;
            set => _frame = value;
        }
    }

    /// <summary>
    /// Pairs a LabelModel, which backs Frame, with a SeriesModel2, which backs Anchor, Items and
    /// Layout. The two are created independently, so writing Frame alone leaves Anchor, Items and
    /// Layout reading null.
    /// </summary>
    internal class LegendAccessor
    {
        private LabelModel _label;
        private SeriesModel2 _series;

        public ExtensionList Frame
        {
            get => _label?.Frame;
            set
            {
                if (_label == null)
                    _label = new LabelModel();
                _label.Frame = value;
            }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.RefText Anchor
        {
            get => _series?.Anchor;
            set
            {
                if (_series == null)
                    _series = new SeriesModel2();
                _series.Anchor = value;
            }
        }

        public System.Collections.Generic.IReadOnlyList<ChartModelAccessor> Items
        {
            get => _series?.Items;
            set
            {
                if (_series == null)
                    _series = new SeriesModel2();
                _series.Items = value;
            }
        }

        public ChartOptions Layout
        {
            get => _series?.Layout;
            set
            {
                if (_series == null)
                    _series = new SeriesModel2();
                _series.Layout = value;
            }
        }
    }

    /// <summary>
    /// Stores a title, a frame and an ExtensionList under the name Extent; PlotAreaAccessor creates
    /// and owns one of these.
    /// </summary>
    internal class PlotAreaModel3
    {
        private TitleModel _title;
        private FrameModel _frame;
        private ExtensionList _extent;

        public TitleModel Title
        {
            get => _title;
            set => _title = value;
        }

        public FrameModel Frame
        {
            get => _frame;
            set => _frame = value;
        }

        public ExtensionList Extent
        {
            get => _extent;
            set => _extent = value;
        }
    }

    /// <summary>
    /// Fronts a PlotAreaModel3 for Title, Frame and Extent and a SeriesModel2 for Anchor, Items and
    /// Layout, creating each lazily on the first write to one of its properties.
    /// </summary>
    internal class PlotAreaAccessor
    {
        private PlotAreaModel3 _plotArea;
        private SeriesModel2 _series;

        public TitleModel Title
        {
            get => _plotArea?.Title;
            set
            {
                if (_plotArea == null)
                    _plotArea = new PlotAreaModel3();
                _plotArea.Title = value;
            }
        }

        /// <summary>
        /// Frame here is a FrameModel, unlike the ExtensionList-typed Frame on most other classes
        /// in this namespace, so the two properties take different values.
        /// </summary>
        public FrameModel Frame
        {
            get => _plotArea?.Frame;
            set
            {
                if (_plotArea == null)
                    _plotArea = new PlotAreaModel3();
                _plotArea.Frame = value;
            }
        }

        public ExtensionList Extent
        {
            get => _plotArea?.Extent;
            set
            {
                if (_plotArea == null)
                    _plotArea = new PlotAreaModel3();
                _plotArea.Extent = value;
            }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.RefText Anchor
        {
            get => _series?.Anchor;
            set
            {
                if (_series == null)
                    _series = new SeriesModel2();
                _series.Anchor = value;
            }
        }

        public System.Collections.Generic.IReadOnlyList<ChartModelAccessor> Items
        {
            get => _series?.Items;
            set
            {
                if (_series == null)
                    _series = new SeriesModel2();
                _series.Items = value;
            }
        }

        public ChartOptions Layout
        {
            get => _series?.Layout;
            set
            {
                if (_series == null)
                    _series = new SeriesModel2();
                _series.Layout = value;
            }
        }
    }

    /// <summary>
    /// Wraps one IntegerValue named Color. It has the same shape as FillModel but is a separate
    /// type, so a FrameModel cannot be assigned where a FillModel is expected.
    /// </summary>
    internal class FrameModel
    {
        private IntegerValue _color;

        public IntegerValue Color
        {
            get => _color;
            set => _color = value;
        }
    }

    /// <summary>
    /// Stores a font holder, a fill, two read-only lists and an ExtensionList; SeriesGroupAccessor
    /// creates one lazily for its first five properties.
    /// </summary>
    internal class SheetModel
    {
        private TitleHolder _font;
        private FillModel _fill;
        private System.Collections.Generic.IReadOnlyList<ChartReference> _points;
        private System.Collections.Generic.IReadOnlyList<SeriesValues> _ranges;
        private ExtensionList _frame;

        public TitleHolder Font
        {
            get => _font;
            set => _font = value;
        }

        public FillModel Fill
        {
            get => _fill;
            set => _fill = value;
        }

        /// <summary>
        /// Points and Ranges are separate lists with different element types; setting one leaves
        /// the other untouched.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<ChartReference> Points
        {
            get => _points;
            set => _points = value;
        }

        public System.Collections.Generic.IReadOnlyList<SeriesValues> Ranges
        {
            get => _ranges;
            set => _ranges = value;
        }

        public ExtensionList Frame
        {
            get => _frame;
            set => _frame = value;
        }
    }

    /// <summary>
    /// Shares Series, Layout, Style, Options and Frame, with the same types, with ChartModel4, but
    /// has no Source; it adds Anchor, Points, Point and Caption. ChartAreaAccessor builds one on
    /// its first write.
    /// </summary>
    internal class ChartAreaModel
    {
        private GrapeCity.Documents.Excel.AutoIo.Drawing.RefText _anchor;
        private System.Collections.Generic.IReadOnlyList<ChartBackdropModel> _series;
        private ChartOptions _layout;
        /// <summary>
        /// Points is a list of ChartModel3, while Point is a single SeriesModelList; they are
        /// independent fields, and setting one does not change the other.
        /// </summary>
        private System.Collections.Generic.IReadOnlyList<ChartModel3> _points;
        private SeriesModelList _point;
        private AxisContainer _style;
        private ChartPlotLinks _options;
        private ItemTitle _caption;
        private ExtensionList _frame;

        public GrapeCity.Documents.Excel.AutoIo.Drawing.RefText Anchor
        {
            get => _anchor;
            set => _anchor = value;
        }

        public System.Collections.Generic.IReadOnlyList<ChartBackdropModel> Series
        {
            get => _series;
            set => _series = value;
        }

        public ChartOptions Layout
        {
            get => _layout;
            set => _layout = value;
        }

        public System.Collections.Generic.IReadOnlyList<ChartModel3> Points
        {
            get => _points;
            set => _points = value;
        }

        public SeriesModelList Point
        {
            get => _point;
            set => _point = value;
        }

        public AxisContainer Style
        {
            get => _style;
            set => _style = value;
        }

        public ChartPlotLinks Options
        {
            get => _options;
            set => _options = value;
        }

        public ItemTitle Caption
        {
            get => _caption;
            set => _caption = value;
        }

        public ExtensionList Frame
        {
            get => _frame;
            set => _frame = value;
        }
    }

    /// <summary>
    /// Exposes the nine ChartAreaModel parts, plus the same four ChartAxisData mappings as
    /// ChartModelAccessor. _area and _axisData are created separately, each on the first write to
    /// one of its own properties.
    /// </summary>
    internal class ChartAreaAccessor
    {
        private ChartAreaModel _area;
        private ChartAxisData _axisData;

        public GrapeCity.Documents.Excel.AutoIo.Drawing.RefText Anchor
        {
            // Example: on a fresh accessor, reading Anchor returns null without creating _area;
            // only a setter creates the backing object, so reads never allocate.
            get => _area?.Anchor;
            set
            {
                if (_area == null)
                    _area = new ChartAreaModel();
                _area.Anchor = value;
            }
        }

        public System.Collections.Generic.IReadOnlyList<ChartBackdropModel> Series
        {
            get => _area?.Series;
            set
            {
                if (_area == null)
                    _area = new ChartAreaModel();
                _area.Series = value;
            }
        }

        public ChartOptions Layout
        {
            get => _area?.Layout;
            set
            {
                if (_area == null)
                    _area = new ChartAreaModel();
                _area.Layout = value;
            }
        }

        public System.Collections.Generic.IReadOnlyList<ChartModel3> Points
        {
            get => _area?.Points;
            set
            {
                if (_area == null)
                    _area = new ChartAreaModel();
                _area.Points = value;
            }
        }

        public SeriesModelList Point
        {
            get => _area?.Point;
            set
            {
                if (_area == null)
                    _area = new ChartAreaModel();
                _area.Point = value;
            }
        }

        public AxisContainer Style
        {
            get => _area?.Style;
            set
            {
                if (_area == null)
                    _area = new ChartAreaModel();
                _area.Style = value;
            }
        }

        public ChartPlotLinks Options
        {
            get => _area?.Options;
            set
            {
                if (_area == null)
                    _area = new ChartAreaModel();
                _area.Options = value;
            }
        }

        public ItemTitle Caption
        {
            get => _area?.Caption;
            set
            {
                if (_area == null)
                    _area = new ChartAreaModel();
                _area.Caption = value;
            }
        }

        public ExtensionList Frame
        {
            get => _area?.Frame;
            set
            {
                if (_area == null)
                    _area = new ChartAreaModel();
                _area.Frame = value;
            }
        }

        /// <summary>
        /// Uses the same mapping as ChartModelAccessor.Tag: the value is stored as
        /// ChartAxisData.PrimaryAxis.
        /// </summary>
        public SeriesValues Tag
        {
            get => _axisData?.PrimaryAxis;
            set
            {
                if (_axisData == null)
                    _axisData = new ChartAxisData();
                _axisData.PrimaryAxis = value;
            }
        }

        public SeriesValues Label
        {
            get => _axisData?.SecondaryAxis;
            set
            {
                if (_axisData == null)
                    _axisData = new ChartAxisData();
                _axisData.SecondaryAxis = value;
            }
        }

        public AxisHolder Comment
        {
            get => _axisData?.AxisStyle;
            set
            {
                if (_axisData == null)
                    _axisData = new ChartAxisData();
                _axisData.AxisStyle = value;
            }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet Annotation
        {
            get => _axisData?.TextFormat;
            set
            {
                if (_axisData == null)
                    _axisData = new ChartAxisData();
                _axisData.TextFormat = value;
            }
        }
    }

    /// <summary>
    /// Stores a name, a format, an anchor, a list of ChartAreaAccessor and a layout;
    /// SeriesGroupAccessor and MarkerAccessor each embed a private instance, so their group data is
    /// never shared.
    /// </summary>
    internal class SeriesGroupModel
    {
        private ItemName _name;
        private ItemFormat _format;
        private GrapeCity.Documents.Excel.AutoIo.Drawing.RefText _anchor;
        /// <summary>
        /// Each element is a ChartAreaAccessor that owns its own lazily built ChartAreaModel and
        /// ChartAxisData, so every entry nests a full chart-area tree.
        /// </summary>
        private System.Collections.Generic.IReadOnlyList<ChartAreaAccessor> _areas;
        private ChartOptions _layout;

        public ItemName Name
        {
            get => _name;
            set => _name = value;
        }

        public ItemFormat Format
        {
            get => _format;
            set => _format = value;
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.RefText Anchor
        {
            get => _anchor;
            set => _anchor = value;
        }

        public System.Collections.Generic.IReadOnlyList<ChartAreaAccessor> Areas
        {
            get => _areas;
            set => _areas = value;
        }

        public ChartOptions Layout
        {
            get => _layout;
            set => _layout = value;
        }
    }

    /// <summary>
    /// Joins a SheetModel, which backs Font, Fill, Points, Ranges and Frame, with a
    /// SeriesGroupModel, which backs Name, Format, Anchor, Areas and Layout; writing to one half
    /// never creates the other.
    /// </summary>
    internal class SeriesGroupAccessor
    {
        private SheetModel _sheet;
        private SeriesGroupModel _group;

        public TitleHolder Font
        {
            get => _sheet?.Font;
            set
            {
                if (_sheet == null)
                    _sheet = new SheetModel();
                _sheet.Font = value;
            }
        }

        public FillModel Fill
        {
            get => _sheet?.Fill;
            set
            {
                if (_sheet == null)
                    _sheet = new SheetModel();
                _sheet.Fill = value;
            }
        }

        public System.Collections.Generic.IReadOnlyList<ChartReference> Points
        {
            get => _sheet?.Points;
            set
            {
                if (_sheet == null)
                    _sheet = new SheetModel();
                _sheet.Points = value;
            }
        }

        public System.Collections.Generic.IReadOnlyList<SeriesValues> Ranges
        {
            get => _sheet?.Ranges;
            set
            {
                if (_sheet == null)
                    _sheet = new SheetModel();
                _sheet.Ranges = value;
            }
        }

        public ExtensionList Frame
        {
            get => _sheet?.Frame;
            set
            {
                if (_sheet == null)
                    _sheet = new SheetModel();
                _sheet.Frame = value;
            }
        }

        /// <summary>
        /// Returns the ItemName wrapper, not its string, so the text is Name?.Value; both the
        /// wrapper and _group can be null.
        /// </summary>
        public ItemName Name
        {
            get => _group?.Name;
            set
            {
                if (_group == null)
                    _group = new SeriesGroupModel();
                _group.Name = value;
            }
        }

        public ItemFormat Format
        {
            get => _group?.Format;
            set
            {
                if (_group == null)
                    _group = new SeriesGroupModel();
                _group.Format = value;
            }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.RefText Anchor
        {
            get => _group?.Anchor;
            set
            {
                if (_group == null)
                    _group = new SeriesGroupModel();
                _group.Anchor = value;
            }
        }

        public System.Collections.Generic.IReadOnlyList<ChartAreaAccessor> Areas
        {
            get => _group?.Areas;
            set
            {
                if (_group == null)
                    _group = new SeriesGroupModel();
                _group.Areas = value;
            }
        }

        public ChartOptions Layout
        {
            get => _group?.Layout;
            set
            {
                if (_group == null)
                    _group = new SeriesGroupModel();
                _group.Layout = value;
            }
        }
    }

    /// <summary>
    /// Wraps a single string with no trimming or validation; any string, null included, is stored
    /// as given.
    /// </summary>
    internal class ItemName
    {
        private string _value;

        public string Value
        {
            get => _value;
            set => _value = value;
        }
    }

    /// <summary>
    /// Has the same single-string shape as ItemName but is a distinct type, so a format cannot be
    /// passed where a name or title is expected.
    /// </summary>
    internal class ItemFormat
    {
        private string _value;

        public string Value
        {
            get => _value;
            set => _value = value;
        }
    }

    /// <summary>
    /// A third single-string wrapper, kept apart from ItemName and ItemFormat by type;
    /// ChartAreaModel and MarkerModel expose it as Caption.
    /// </summary>
    internal class ItemTitle
    {
        private string _value;

        public string Value
        {
            get => _value;
            set => _value = value;
        }
    }

    /// <summary>
    /// Wraps one IntegerValue as Color; SheetModel and SeriesGroupAccessor expose it as Fill.
    /// </summary>
    internal class FillModel
    {
        private IntegerValue _color;

        public IntegerValue Color
        {
            get => _color;
            set => _color = value;
        }
    }

    /// <summary>
    /// Holds two TitleHolder references, a caption, a list of SeriesValues and an ExtensionList.
    /// PrimaryFont and SecondaryFont are separate fields and may refer to the same object or to
    /// different ones.
    /// </summary>
    internal class MarkerModel
    {
        private TitleHolder _primaryFont;
        private TitleHolder _secondaryFont;
        private ItemTitle _caption;
        private System.Collections.Generic.IReadOnlyList<SeriesValues> _ranges;
        private ExtensionList _frame;

        public TitleHolder PrimaryFont
        {
            get => _primaryFont;
            set => _primaryFont = value;
        }

        public TitleHolder SecondaryFont
        {
            get => _secondaryFont;
            set => _secondaryFont = value;
        }

        public ItemTitle Caption
        {
            get => _caption;
            set => _caption = value;
        }

        public System.Collections.Generic.IReadOnlyList<SeriesValues> Ranges
        {
            get => _ranges;
            set => _ranges = value;
        }

        public ExtensionList Frame
        {
            get => _frame;
            set => _frame = value;
        }
    }

    /// <summary>
    /// Pairs a MarkerModel with a SeriesGroupModel and exposes the same five group properties as
    /// SeriesGroupAccessor; a MarkerAccessor's group is its own, not one held by any
    /// SeriesGroupAccessor.
    /// </summary>
    internal class MarkerAccessor
    {
        private MarkerModel _marker;
        private SeriesGroupModel _group;

        public TitleHolder PrimaryFont
        {
            // Example: on a fresh MarkerAccessor, PrimaryFont = f creates _marker; SecondaryFont
            // then reads null, and Name reads null because _group is still null.
            get => _marker?.PrimaryFont;
            set
            {
                if (_marker == null)
                    _marker = new MarkerModel();
                _marker.PrimaryFont = value;
            }
        }

        public TitleHolder SecondaryFont
        {
            get => _marker?.SecondaryFont;
            set
            {
                if (_marker == null)
                    _marker = new MarkerModel();
                _marker.SecondaryFont = value;
            }
        }

        public ItemTitle Caption
        {
            get => _marker?.Caption;
            set
            {
                if (_marker == null)
                    _marker = new MarkerModel();
                _marker.Caption = value;
            }
        }

        public System.Collections.Generic.IReadOnlyList<SeriesValues> Ranges
        {
            get => _marker?.Ranges;
            set
            {
                if (_marker == null)
                    _marker = new MarkerModel();
                _marker.Ranges = value;
            }
        }

        public ExtensionList Frame
        {
            get => _marker?.Frame;
            set
            {
                if (_marker == null)
                    _marker = new MarkerModel();
                _marker.Frame = value;
            }
        }

        public ItemName Name
        {
            get => _group?.Name;
            set
            {
                if (_group == null)
                    _group = new SeriesGroupModel();
                _group.Name = value;
            }
        }

        public ItemFormat Format
        {
            get => _group?.Format;
            set
            {
                if (_group == null)
                    _group = new SeriesGroupModel();
                _group.Format = value;
            }
        }

        public GrapeCity.Documents.Excel.AutoIo.Drawing.RefText Anchor
        {
            get => _group?.Anchor;
            set
            {
                if (_group == null)
                    _group = new SeriesGroupModel();
                _group.Anchor = value;
            }
        }

        public System.Collections.Generic.IReadOnlyList<ChartAreaAccessor> Areas
        {
            get => _group?.Areas;
            set
            {
                if (_group == null)
                    _group = new SeriesGroupModel();
                _group.Areas = value;
            }
        }

        public ChartOptions Layout
        {
            get => _group?.Layout;
            set
            {
                if (_group == null)
                    _group = new SeriesGroupModel();
                _group.Layout = value;
            }
        }
    }

    /// <summary>
    /// Stores eight parts by reference, with no defaults; DataAccessor creates one lazily to back
    /// its first eight properties.
    /// </summary>
    internal class DataModel
    {
        private SourceName _source;
        private TitleHolder _font;
        private SourceFormat _sourceFormat;
        private MarkerHolder _spec;
        private ValueList _values;
        private ChartBorderHolder _labels;
        /// <summary>
        /// Has the same element type as SheetModel.Points, but the two lists are held by different
        /// models and are not linked.
        /// </summary>
        private System.Collections.Generic.IReadOnlyList<ChartReference> _points;
        private ExtensionList _frame;

        public SourceName Source
        {
            get => _source;
            set => _source = value;
        }

        public TitleHolder Font
        {
            get => _font;
            set => _font = value;
        }

        public SourceFormat SourceFormat
        {
            get => _sourceFormat;
            set => _sourceFormat = value;
        }

        public MarkerHolder Spec
        {
            get => _spec;
            set => _spec = value;
        }

        public ValueList Values
        {
            get => _values;
            set => _values = value;
        }

        public ChartBorderHolder Labels
        {
            get => _labels;
            set => _labels = value;
        }

        public System.Collections.Generic.IReadOnlyList<ChartReference> Points
        {
            get => _points;
            set => _points = value;
        }

        public ExtensionList Frame
        {
            get => _frame;
            set => _frame = value;
        }
    }

    /// <summary>
    /// Fronts a DataModel for Source through Frame and a SeriesModel2 for Anchor, Items and Layout;
    /// each half is created on the first write to one of its own properties.
    /// </summary>
    internal class DataAccessor
    {
        private DataModel _data;
        private SeriesModel2 _series;

        public SourceName Source
        {
            // Returns the SourceName wrapper, so the text is Source?.Value; the wrapper and _data
            // can each be null.
            get => _data?.Source;
            set
            {
                if (_data == null)
                    _data = new DataModel();
                _data.Source = value;
            }
        }

        public TitleHolder Font
        {
            get => _data?.Font;
            set
            {
                if (_data == null)
                    _data = new DataModel();
                _data.Font = value;
            }
        }

        public SourceFormat SourceFormat
        {
            get => _data?.SourceFormat;
            set
            {
                if (_data == null)
                    _data = new DataModel();
                _data.SourceFormat = value;
            }
        }

        public MarkerHolder Spec
        {
            get => _data?.Spec;
            set
            {
                if (_data == null)
                    _data = new DataModel();
                _data.Spec = value;
            }
        }

        /// <summary>
        /// Returns the ValueList wrapper; the list itself is Values?.Items, so a non-null Values
        /// does not mean Items is non-null.
        /// </summary>
        public ValueList Values
        {
            get => _data?.Values;
            set
            {
                if (_data == null)
                    _data = new DataModel();
                _data.Values = value;
            }
        }

        public ChartBorderHolder Labels
        {
            get => _data?.Labels;
            set
            {
                if (_data == null)
                    _data = new DataModel();
                _data.Labels = value;
            }
        }

        public System.Collections.Generic.IReadOnlyList<ChartReference> Points
        {
            get => _data?.Points;
            set
            {
                if (_data == null)
                    _data = new DataModel();
                _data.Points = value;
            }
        }

        public ExtensionList Frame
        {
            get => _data?.Frame;
            set
            {
                if (_data == null)
                    _data = new DataModel();
                _data.Frame = value;
            }
        }

        /// <summary>
        /// Anchor, Items and Layout come from the private SeriesModel2, the same three properties
        /// that AxisModelAccessor, LegendAccessor and PlotAreaAccessor expose, and each accessor
        /// has its own instance.
        /// </summary>
        public GrapeCity.Documents.Excel.AutoIo.Drawing.RefText Anchor
        {
            get => _series?.Anchor;
            set
            {
                if (_series == null)
                    _series = new SeriesModel2();
                _series.Anchor = value;
            }
        }

        public System.Collections.Generic.IReadOnlyList<ChartModelAccessor> Items
        {
            get => _series?.Items;
            set
            {
                if (_series == null)
                    _series = new SeriesModel2();
                _series.Items = value;
            }
        }

        public ChartOptions Layout
        {
            get => _series?.Layout;
            set
            {
                if (_series == null)
                    _series = new SeriesModel2();
                _series.Layout = value;
            }
        }
    }

    /// <summary>
    /// A single-string wrapper; any string, null included, is stored as given.
    /// </summary>
    internal class SourceName
    {
        private string _value;

        public string Value
        {
            get => _value;
            set => _value = value;
        }
    }

    /// <summary>
    /// A separate type from SourceName with the same shape, so DataModel cannot take one in place
    /// of the other.
    /// </summary>
    internal class SourceFormat
    {
        private string _value;

        public string Value
        {
            get => _value;
            set => _value = value;
        }
    }

    /// <summary>
    /// Wraps a read-only list of SeriesValues so that the list can be held as one object; Items
    /// reads null until it is set.
    /// </summary>
    internal class ValueList
    {
        private System.Collections.Generic.IReadOnlyList<SeriesValues> _items;

        public System.Collections.Generic.IReadOnlyList<SeriesValues> Items
        {
            get => _items;
            set => _items = value;
        }
    }
}
