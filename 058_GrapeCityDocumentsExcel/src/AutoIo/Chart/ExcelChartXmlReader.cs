/*
 * Defines plain data holders for chart parts. Each class keeps a few private fields and exposes
 * each one through a get/set property with no checks, conversion or events, so every member starts
 * at null or its type's default until a caller assigns it. Classes nest by holding one another:
 * ChartFormatSet groups the five one-value Info wrappers with two other parts, SeriesListHolder
 * leads to SeriesCollection, and ChartModelList holds ChartModel2 instances. The only logic is in
 * ChartModel2. Its flat properties forward to four inner holder objects, which are created on the
 * first write and left null by reads, so no call order is needed beyond assigning a value before
 * reading it.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
	/// <summary>
	/// Holds three unrelated values side by side. Setting one leaves the other two untouched, and
	/// none has to be set before another.
	/// </summary>
	internal class ChartPartSet
	{
		private ShapeAnchor2 primary;

		private LegendEntry secondary;

		private ShapeProperties3 tertiary;
		public ShapeAnchor2 Primary
		{
			get
			{
				return this.primary;
			}
			set
			{
				this.primary = value;
			}
		}

		public LegendEntry Secondary
		{
			get
			{
				return this.secondary;
			}
			set
			{
				this.secondary = value;
			}
		}

		public ShapeProperties3 Tertiary
		{
			get
			{
				return this.tertiary;
			}
			set
			{
				this.tertiary = value;
			}
		}
	}

	/// <summary>
	/// Title, Subtitle and Caption are separate string slots with no fallback between them. An
	/// unset one reads as null rather than as an empty string, so each must be null-checked before
	/// use. LeadingBounds and TrailingBounds share a type but are distinct fields, so the compiler
	/// will not catch a value stored in the wrong one.
	/// </summary>
	internal class ChartSeriesData
	{
		private IntegerValue source;

		private string title;

		private string subtitle;

		private string caption;

		private TextStyle3 leadingBounds;

		private TextStyle3 trailingBounds;
		public IntegerValue Source
		{
			get
			{
				return this.source;
			}
			set
			{
				this.source = value;
			}
		}

		public string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}

		public string Subtitle
		{
			get
			{
				return this.subtitle;
			}
			set
			{
				this.subtitle = value;
			}
		}

		public string Caption
		{
			get
			{
				return this.caption;
			}
			set
			{
				this.caption = value;
			}
		}

		public TextStyle3 LeadingBounds
		{
			get
			{
				return leadingBounds;
			}
			set
			{
				leadingBounds = value;
			}
		}

		public TextStyle3 TrailingBounds
		{
			get
			{
				return trailingBounds;
			}
			set
			{
				trailingBounds = value;
			}
		}
	}

	/// <summary>
	/// The three PercentValue slots are independent. Nothing here checks their range or how they
	/// relate to each other; each property returns exactly what was last assigned.
	/// </summary>
	internal class AxisGroup3
	{
		private PercentValue majorAxis;

		private PercentValue minorAxis;

		private PercentValue seriesAxis;
		public PercentValue MajorAxis
		{
			get
			{
				return this.majorAxis;
			}
			set
			{
				this.majorAxis = value;
			}
		}

		public PercentValue MinorAxis
		{
			get
			{
				return this.minorAxis;
			}
			set
			{
				this.minorAxis = value;
			}
		}

		public PercentValue SeriesAxis
		{
			get
			{
				return this.seriesAxis;
			}
			set
			{
				this.seriesAxis = value;
			}
		}
	}

	internal class LabelText
	{
		private string text;
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}
	}

	/// <summary>
	/// MinValue and MaxValue are stored as given. The setters do not check that the minimum lies
	/// below the maximum, so any such rule has to be kept by the code that assigns them.
	/// </summary>
	internal class ChartAxisInfo
	{
		private IntegerValue reference;

		private PercentValue minValue;

		private PercentValue maxValue;
		public IntegerValue Reference
		{
			get
			{
				return this.reference;
			}
			set
			{
				this.reference = value;
			}
		}

		public PercentValue MinValue
		{
			get
			{
				return this.minValue;
			}
			set
			{
				this.minValue = value;
			}
		}

		public PercentValue MaxValue
		{
			get
			{
				return this.maxValue;
			}
			set
			{
				this.maxValue = value;
			}
		}
	}

	/// <summary>
	/// Header and Footer are independent strings, and both are null until they are set.
	/// </summary>
	internal class ChartTitlePair
	{
		private string header;

		private string footer;
		public string Header
		{
			get
			{
				return this.header;
			}
			set
			{
				this.header = value;
			}
		}

		public string Footer
		{
			get
			{
				return this.footer;
			}
			set
			{
				this.footer = value;
			}
		}
	}

	internal class NoteText
	{
		private string content;
		public string Content
		{
			get
			{
				return this.content;
			}
			set
			{
				this.content = value;
			}
		}
	}

	/// <summary>
	/// Wraps a single string whose backing field shares its name with the setter's implicit
	/// parameter.
	/// </summary>
	internal class TagText
	{
		private string value;
		public string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				// The this. prefix is required here. Without it, the parameter named value would
				// be assigned to itself and the field would stay null forever.
				this.value = value;
			}
		}
	}

	/// <summary>
	/// Groups seven optional parts. A new instance has all seven at their defaults, so readers
	/// should treat an unset part as absent rather than as a default setting. Outline and Options
	/// use RefText and ExtensionList, unlike the five one-value Info wrappers beside them.
	/// </summary>
	internal class ChartFormatSet
	{
		private LayoutInfo layout;

		private BorderInfo border;

		private FillInfo fill;

		private ShadowInfo shadow;

		private RefText outline;

		private EffectInfo effects;

		private ExtensionList options;
		public LayoutInfo Layout
		{
			get
			{
				return this.layout;
			}
			set
			{
				this.layout = value;
			}
		}

		public BorderInfo Border
		{
			get
			{
				return this.border;
			}
			set
			{
				this.border = value;
			}
		}

		public FillInfo Fill
		{
			get
			{
				return this.fill;
			}
			set
			{
				this.fill = value;
			}
		}

		public ShadowInfo Shadow
		{
			get
			{
				return this.shadow;
			}
			set
			{
				this.shadow = value;
			}
		}

		public RefText Outline
		{
			get
			{
				return outline;
			}
			set
			{
				outline = value;
			}
		}

		public EffectInfo Effects
		{
			get
			{
				return effects;
			}
			set
			{
				effects = value;
			}
		}

		public ExtensionList Options
		{
			get
			{
				return options;
			}
			set
			{
				options = value;
			}
		}
	}

	/// <summary>
	/// LayoutInfo, BorderInfo, FillInfo, ShadowInfo and EffectInfo each wrap one IntegerValue under
	/// a different property name. The five types are distinct, so a value held in one cannot be
	/// passed where another is expected; it has to be read out and assigned to the other.
	/// </summary>
	internal class LayoutInfo
	{
		private IntegerValue anchor;
		public IntegerValue Anchor
		{
			get
			{
				return this.anchor;
			}
			set
			{
				this.anchor = value;
			}
		}
	}

	internal class BorderInfo
	{
		private IntegerValue line;
		public IntegerValue Line
		{
			get
			{
				return this.line;
			}
			set
			{
				this.line = value;
			}
		}
	}

	internal class FillInfo
	{
		private IntegerValue brush;
		public IntegerValue Brush
		{
			get
			{
				return this.brush;
			}
			set
			{
				this.brush = value;
			}
		}
	}

	internal class ShadowInfo
	{
		private IntegerValue offset;
		public IntegerValue Offset
		{
			get
			{
				return this.offset;
			}
			set
			{
				this.offset = value;
			}
		}
	}

	internal class EffectInfo
	{
		private IntegerValue glow;
		public IntegerValue Glow
		{
			get
			{
				return this.glow;
			}
			set
			{
				this.glow = value;
			}
		}
	}

	/// <summary>
	/// Marker, Symbol and Style are set independently. Symbol shares the ShapeStyleSet type with
	/// LineSet.Pattern and ChartStyleSet.SymbolStyle, so the same value may legally be assigned to
	/// more than one of them.
	/// </summary>
	internal class MarkerSet
	{
		private MarkerInfo marker;

		private ShapeStyleSet symbol;

		private ExtensionList style;
		public MarkerInfo Marker
		{
			get
			{
				return this.marker;
			}
			set
			{
				this.marker = value;
			}
		}

		public ShapeStyleSet Symbol
		{
			get
			{
				return this.symbol;
			}
			set
			{
				this.symbol = value;
			}
		}

		public ExtensionList Style
		{
			get
			{
				return this.style;
			}
			set
			{
				this.style = value;
			}
		}
	}

	internal class MarkerInfo
	{
		private IntegerValue size;
		public IntegerValue Size
		{
			get
			{
				return this.size;
			}
			set
			{
				this.size = value;
			}
		}
	}

	/// <summary>
	/// Mirrors MarkerSet's shape, with a TrendLineGroup in place of MarkerInfo. The three slots
	/// carry no relation to each other.
	/// </summary>
	internal class LineSet
	{
		private TrendLineGroup connector;

		private ShapeStyleSet pattern;

		private ExtensionList lineStyle;
		public TrendLineGroup Connector
		{
			get
			{
				return this.connector;
			}
			set
			{
				this.connector = value;
			}
		}

		public ShapeStyleSet Pattern
		{
			get
			{
				return this.pattern;
			}
			set
			{
				this.pattern = value;
			}
		}

		public ExtensionList LineStyle
		{
			get
			{
				return this.lineStyle;
			}
			set
			{
				this.lineStyle = value;
			}
		}
	}

	/// <summary>
	/// Holds a single value and adds no behaviour. Like the other one-property wrappers below, its
	/// Item stays at its type's default until assigned.
	/// </summary>
	internal class ItemInfo
	{
		private ChartWrapperData item;
		public ChartWrapperData Item
		{
			get
			{
				return this.item;
			}
			set
			{
				this.item = value;
			}
		}
	}

	/// <summary>
	/// Unlike its neighbours, this holds two values of different types. Point and Series are set
	/// separately, and either may be left unset while the other is filled.
	/// </summary>
	internal class DataPointInfo
	{
		private ChartGroupContainer point;

		private AreaChartCollection series;
		public ChartGroupContainer Point
		{
			get
			{
				return this.point;
			}
			set
			{
				this.point = value;
			}
		}

		public AreaChartCollection Series
		{
			get
			{
				return this.series;
			}
			set
			{
				this.series = value;
			}
		}
	}

	internal class AreaInfo
	{
		private ChartPlotView region;
		public ChartPlotView Region
		{
			get
			{
				return this.region;
			}
			set
			{
				this.region = value;
			}
		}
	}

	internal class GridInfo
	{
		private ChartSeriesView grid;
		public ChartSeriesView Grid
		{
			get
			{
				return this.grid;
			}
			set
			{
				this.grid = value;
			}
		}
	}

	internal class ScaleInfo
	{
		private ChartAreaData scale;
		public ChartAreaData Scale
		{
			get
			{
				return this.scale;
			}
			set
			{
				this.scale = value;
			}
		}
	}

	internal class LegendInfo2
	{
		private ChartGroupData2 legend;
		public ChartGroupData2 Legend
		{
			get
			{
				return this.legend;
			}
			set
			{
				this.legend = value;
			}
		}
	}

	internal class PlotInfo
	{
		private ChartLayoutData plot;
		public ChartLayoutData Plot
		{
			get
			{
				return this.plot;
			}
			set
			{
				this.plot = value;
			}
		}
	}

	internal class CalloutInfo
	{
		private AxisModelAccessor callout;
		public AxisModelAccessor Callout
		{
			get
			{
				return this.callout;
			}
			set
			{
				this.callout = value;
			}
		}
	}

	internal class TrendlineInfo
	{
		private LegendAccessor trendline;
		public LegendAccessor Trendline
		{
			get
			{
				return this.trendline;
			}
			set
			{
				this.trendline = value;
			}
		}
	}

	internal class ErrorBarInfo
	{
		private PlotAreaAccessor errorBar;
		public PlotAreaAccessor ErrorBar
		{
			get
			{
				return this.errorBar;
			}
			set
			{
				this.errorBar = value;
			}
		}
	}

	/// <summary>
	/// Adds one level of nesting around SeriesCollection. Reaching a series therefore goes through
	/// SeriesList, then Items, and either step may still be null.
	/// </summary>
	internal class SeriesListHolder
	{
		private SeriesCollection seriesList;
		public SeriesCollection SeriesList
		{
			get
			{
				return this.seriesList;
			}
			set
			{
				this.seriesList = value;
			}
		}
	}

	/// <summary>
	/// Items and Head are stored independently. Head is not derived from Items, assigning Items
	/// does not update Head, and nothing requires Head to be an element of Items. For example,
	/// after Items = [a, b] Head still holds its previous value, and Head = c is accepted even
	/// though c is not in the list.
	/// </summary>
	internal class SeriesCollection
	{
		/// <summary>
		/// Typed as IReadOnlyList, so code using this property cannot add or remove entries through
		/// it; changing the series means assigning a new list. Null until set, which is a different
		/// state from an empty list.
		/// </summary>
		private System.Collections.Generic.IReadOnlyList<SeriesGroupAccessor> items;

		private SeriesGroupAccessor head;
		public System.Collections.Generic.IReadOnlyList<SeriesGroupAccessor> Items
		{
			get
			{
				return this.items;
			}
			set
			{
				this.items = value;
			}
		}

		public SeriesGroupAccessor Head
		{
			get
			{
				return this.head;
			}
			set
			{
				this.head = value;
			}
		}
	}

	internal class DataLabelInfo
	{
		private MarkerAccessor dataLabel;
		public MarkerAccessor DataLabel
		{
			get
			{
				return this.dataLabel;
			}
			set
			{
				this.dataLabel = value;
			}
		}
	}

	internal class TickInfo
	{
		private DataAccessor tick;
		public DataAccessor Tick
		{
			get
			{
				return this.tick;
			}
			set
			{
				this.tick = value;
			}
		}
	}

	/// <summary>
	/// ChartSheetInfo, TextBlockInfo and PictureInfo below are further one-value wrappers with no
	/// logic of their own.
	/// </summary>
	internal class ChartSheetInfo
	{
		private ChartSeriesSettings sheet;
		public ChartSeriesSettings Sheet
		{
			get
			{
				return this.sheet;
			}
			set
			{
				this.sheet = value;
			}
		}
	}

	internal class TextBlockInfo
	{
		private ChartSeriesOptions2 textBlock;
		public ChartSeriesOptions2 TextBlock
		{
			get
			{
				return this.textBlock;
			}
			set
			{
				this.textBlock = value;
			}
		}
	}

	internal class PictureInfo
	{
		private ChartExtendedSettings picture;
		public ChartExtendedSettings Picture
		{
			get
			{
				return this.picture;
			}
			set
			{
				this.picture = value;
			}
		}
	}

	/// <summary>
	/// Stores the five values that ChartModel2 exposes as LayoutFrame, LeftOptions, RightOptions,
	/// SpacingOptions and SettingsOptions. Left and Right share ChartGradientHolder but are
	/// separate fields, so each must be assigned to its own slot.
	/// </summary>
	internal class ChartOptionsSet
	{
		private ChartDisplayText frame;

		private ChartGradientHolder left;

		private ChartGradientHolder right;

		private ChartMarkerOptions spacing;

		private ExtensionList settings;
		public ChartDisplayText Frame
		{
			get
			{
				return this.frame;
			}
			set
			{
				this.frame = value;
			}
		}

		public ChartGradientHolder Left
		{
			get
			{
				return this.left;
			}
			set
			{
				this.left = value;
			}
		}

		public ChartGradientHolder Right
		{
			get
			{
				return this.right;
			}
			set
			{
				this.right = value;
			}
		}

		public ChartMarkerOptions Spacing
		{
			get
			{
				return this.spacing;
			}
			set
			{
				this.spacing = value;
			}
		}

		public ExtensionList Settings
		{
			get
			{
				return settings;
			}
			set
			{
				settings = value;
			}
		}
	}

	/// <summary>
	/// Backs the fourteen style properties of ChartModel2, from ThemeStyle through ExtraFormat.
	/// Three pairs share a type (Theme and Extra, HeaderStyle and FooterStyle, AxisStyle and
	/// SecondaryAxisStyle), so storing a value in the wrong member of a pair compiles without
	/// complaint.
	/// </summary>
	internal class ChartStyleSet
	{
		private SeriesValues theme;

		private ChartShapeStyle palette;

		private RefText stroke;

		private ChartSeriesNameHolder gradient;

		private ChartReference headerStyle;

		private ChartReference footerStyle;

		private AxisGroup2 format;

		private TextValue textStyle;

		private ChartAxisLabel axisStyle;

		private ChartAxisLabel secondaryAxisStyle;

		private ChartFormatCodeHolder gridStyle;

		private ShapeStyleSet symbolStyle;

		private DocumentStyles background;

		private SeriesValues extra;
		public SeriesValues Theme
		{
			get
			{
				return this.theme;
			}
			set
			{
				this.theme = value;
			}
		}

		public ChartShapeStyle Palette
		{
			get
			{
				return this.palette;
			}
			set
			{
				this.palette = value;
			}
		}

		public RefText Stroke
		{
			get
			{
				return this.stroke;
			}
			set
			{
				this.stroke = value;
			}
		}

		public ChartSeriesNameHolder Gradient
		{
			get
			{
				return this.gradient;
			}
			set
			{
				this.gradient = value;
			}
		}

		public ChartReference HeaderStyle
		{
			get
			{
				return headerStyle;
			}
			set
			{
				headerStyle = value;
			}
		}

		public ChartReference FooterStyle
		{
			get
			{
				return footerStyle;
			}
			set
			{
				footerStyle = value;
			}
		}

		public AxisGroup2 Format
		{
			get
			{
				return format;
			}
			set
			{
				format = value;
			}
		}

		public TextValue TextStyle
		{
			get
			{
				return textStyle;
			}
			set
			{
				textStyle = value;
			}
		}

		public ChartAxisLabel AxisStyle
		{
			get
			{
				return axisStyle;
			}
			set
			{
				axisStyle = value;
			}
		}

		public ChartAxisLabel SecondaryAxisStyle
		{
			get
			{
				return secondaryAxisStyle;
			}
			set
			{
				secondaryAxisStyle = value;
			}
		}

		public ChartFormatCodeHolder GridStyle
		{
			get
			{
				return gridStyle;
			}
			set
			{
				gridStyle = value;
			}
		}

		public ShapeStyleSet SymbolStyle
		{
			get
			{
				return symbolStyle;
			}
			set
			{
				symbolStyle = value;
			}
		}

		public DocumentStyles Background
		{
			get
			{
				return background;
			}
			set
			{
				background = value;
			}
		}

		public SeriesValues Extra
		{
			get
			{
				return extra;
			}
			set
			{
				extra = value;
			}
		}
	}

	/// <summary>
	/// Inner holder that ChartModel2 creates on the first write to AnnotationData.
	/// </summary>
	internal class ChartAnnotationHolder
	{
		private ChartPlotAreaName annotation;
		public ChartPlotAreaName Annotation
		{
			get
			{
				return this.annotation;
			}
			set
			{
				this.annotation = value;
			}
		}
	}

	/// <summary>
	/// Inner holder that ChartModel2 creates on the first write to NoteData.
	/// </summary>
	internal class ChartNoteHolder
	{
		private MarkerHolder note;
		public MarkerHolder Note
		{
			get
			{
				return this.note;
			}
			set
			{
				this.note = value;
			}
		}
	}

	/// <summary>
	/// Presents four inner holders as one flat set of properties. Each getter uses ?., so reading
	/// from a model whose holder was never created returns null instead of throwing. Because that
	/// expression compiles against each property's declared type, every exposed type here must
	/// accept null. Each setter creates its holder before storing the value.
	/// </summary>
	internal class ChartModel2
	{
		/// <summary>
		/// Shared by the five options properties. It stays null until the first write through any
		/// of them, and reads never create it.
		/// </summary>
		private ChartOptionsSet options;

		/// <summary>
		/// Shared by the fourteen style properties and created lazily in the same way as options.
		/// The two holders are independent, so writing a style leaves options null.
		/// </summary>
		private ChartStyleSet styles;

		private ChartAnnotationHolder annotation;

		private ChartNoteHolder note;
		public ChartDisplayText LayoutFrame
		{
			get
			{
				return this.options?.Frame;
			}
			set
			{
				// Traced on a new model: LayoutFrame reads null and options stays null. After
				// LeftOptions = x, options exists, LeftOptions returns x and LayoutFrame still
				// returns null, because the new holder's other slots start empty.
				if (this.options == null) this.options = new ChartOptionsSet();
				this.options.Frame = value;
			}
		}

		public ChartGradientHolder LeftOptions
		{
			get
			{
				return this.options?.Left;
			}
			set
			{
				if (this.options == null) this.options = new ChartOptionsSet();
				this.options.Left = value;
			}
		}

		public ChartGradientHolder RightOptions
		{
			get
			{
				return this.options?.Right;
			}
			set
			{
				if (this.options == null) this.options = new ChartOptionsSet();
				this.options.Right = value;
			}
		}

		public ChartMarkerOptions SpacingOptions
		{
			get
			{
				return this.options?.Spacing;
			}
			set
			{
				if (this.options == null) this.options = new ChartOptionsSet();
				this.options.Spacing = value;
			}
		}

		public ExtensionList SettingsOptions
		{
			get
			{
				return this.options?.Settings;
			}
			set
			{
				if (this.options == null) this.options = new ChartOptionsSet();
				this.options.Settings = value;
			}
		}

        public SeriesValues ThemeStyle
        {
            get
            {
                return this.styles?.Theme;
            }
            set
            {
                // Assigning null still allocates the holder. A non-null styles field therefore
                // does not prove that any style value was actually set.
                if (this.styles == null) this.styles = new ChartStyleSet();
                this.styles.Theme = value;
            }
        }

		public ChartShapeStyle PaletteStyle
		{
			get
			{
				return this.styles?.Palette;
			}
			set
			{
				if (this.styles == null) this.styles = new ChartStyleSet();
				this.styles.Palette = value;
			}
		}

		public RefText StrokeStyle
		{
			get
			{
				return this.styles?.Stroke;
			}
			set
			{
				if (this.styles == null) this.styles = new ChartStyleSet();
				this.styles.Stroke = value;
			}
		}

		public ChartSeriesNameHolder GradientStyle
		{
			get
			{
				return this.styles?.Gradient;
			}
			set
			{
				if (this.styles == null) this.styles = new ChartStyleSet();
				this.styles.Gradient = value;
			}
		}

		public ChartReference HeaderFormat
		{
			get
			{
				return this.styles?.HeaderStyle;
			}
			set
			{
				if (this.styles == null) this.styles = new ChartStyleSet();
				this.styles.HeaderStyle = value;
			}
		}

		public ChartReference FooterFormat
		{
			get
			{
				return this.styles?.FooterStyle;
			}
			set
			{
				if (this.styles == null) this.styles = new ChartStyleSet();
				this.styles.FooterStyle = value;
			}
		}

		public AxisGroup2 FormatStyle
		{
			get
			{
				return this.styles?.Format;
			}
			set
			{
				if (this.styles == null) this.styles = new ChartStyleSet();
				this.styles.Format = value;
			}
		}

		public TextValue TextFormat
		{
			get
			{
				return this.styles?.TextStyle;
			}
			set
			{
				if (this.styles == null) this.styles = new ChartStyleSet();
				this.styles.TextStyle = value;
			}
		}

		public ChartAxisLabel AxisFormat
		{
			get
			{
				return this.styles?.AxisStyle;
			}
			set
			{
				if (this.styles == null) this.styles = new ChartStyleSet();
				this.styles.AxisStyle = value;
			}
		}

		public ChartAxisLabel SecondaryAxisFormat
		{
			get
			{
				return this.styles?.SecondaryAxisStyle;
			}
			set
			{
				if (this.styles == null) this.styles = new ChartStyleSet();
				this.styles.SecondaryAxisStyle = value;
			}
		}

		public ChartFormatCodeHolder GridFormat
		{
			get
			{
				return this.styles?.GridStyle;
			}
			set
			{
				if (this.styles == null) this.styles = new ChartStyleSet();
				this.styles.GridStyle = value;
			}
		}

		public ShapeStyleSet SymbolFormat
		{
			get
			{
				return this.styles?.SymbolStyle;
			}
			set
			{
				if (this.styles == null) this.styles = new ChartStyleSet();
				this.styles.SymbolStyle = value;
			}
		}

		public DocumentStyles BackgroundFormat
		{
			get
			{
				return this.styles?.Background;
			}
			set
			{
				if (this.styles == null) this.styles = new ChartStyleSet();
				this.styles.Background = value;
			}
		}

		public SeriesValues ExtraFormat
		{
			get
			{
				return this.styles?.Extra;
			}
			set
			{
				if (this.styles == null) this.styles = new ChartStyleSet();
				this.styles.Extra = value;
			}
		}

		public ChartPlotAreaName AnnotationData
		{
			get
			{
				return this.annotation?.Annotation;
			}
			set
			{
				// Only the annotation holder is created here. The note holder stays null until
				// NoteData is written, so each holder reflects only writes to its own properties.
				if (this.annotation == null) this.annotation = new ChartAnnotationHolder();
				this.annotation.Annotation = value;
			}
		}

		public MarkerHolder NoteData
		{
			get
			{
				return this.note?.Note;
			}
			set
			{
				if (this.note == null) this.note = new ChartNoteHolder();
				this.note.Note = value;
			}
		}
	}

	/// <summary>
	/// Holds the list of ChartModel2 instances. Models is null until assigned, which differs from
	/// an empty list, and its read-only type means the list can only be changed by assigning a new
	/// one.
	/// </summary>
	internal class ChartModelList
	{
		private System.Collections.Generic.IReadOnlyList<ChartModel2> models;
		public System.Collections.Generic.IReadOnlyList<ChartModel2> Models
		{
			get
			{
				return this.models;
			}
			set
			{
				this.models = value;
			}
		}
	}
}
