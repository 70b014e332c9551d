/*
 * Holds the state shared by every chart axis kind and the math that turns that state into a
 * drawable axis. Import fills the fields from a chart XML axis element after setting
 * version-dependent defaults, Export writes them back in a fixed element order, and Clone or
 * CopyFrom duplicate them. For layout, RefineMinMax and CalculateAutomaticLimits turn data extents
 * into a ChartAxisLayout; GetMajorPaintMax, GetMajorScaleValue and their minor counterparts then
 * walk that layout tick by tick, with logarithmic scaling handled on its own branch in each. Paint
 * uses those ticks to build label shapes, and the crossing methods place this axis against the
 * axis whose id is CrossAx. Derived axes supply the XML element name, the style element, the
 * linked number format and new instances, and can override most steps through virtual hooks.
 */
namespace GrapeCity.Spreadsheet.Charts
{
	using System;
	using System.Xml;
	using GrapeCity.CalcEngine;
    using GrapeCity.Drawing;
    using GrapeCity.Spreadsheet.IO.OpenXml;
    using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
	using GrapeCity.Spreadsheet.Charts.Drawing;
	using GrapeCity.Spreadsheet.Drawing;

	/// <summary>
	/// Abstract base of the axis kinds; it acts as its own format owner with no parent, so style
	/// lookups for an axis stop here.
	/// </summary>
	internal abstract class Axis : IChartFormatOwner, ICloneable<Axis>
	{
		/// <summary>
		/// Marks CrossAx as unset; the constructor starts with it, and IsLabelOverlayPlotAreaAxis
		/// skips its crossing checks while it holds.
		/// </summary>
		internal const int INVALID_AXIS_ID = Int32.MinValue;
		/// <summary>
		/// Negative label-level sentinels, so they cannot collide with the level indexes that Paint
		/// counts down to zero.
		/// </summary>
		internal const int LABEL_LEVEL_ALL = -1;
		internal const int LABEL_LEVEL_INLINE = -2;
		/// <summary>
		/// Position.None stands for automatic placement; GetDefaultRotation, GetLimitSize and
		/// GetDefaultPen all fall to their default branches for it.
		/// </summary>
		internal const Position AUTO_POSITION = Position.None;

		#region Fields

		/// <summary>
		/// Fallback pens used by GetPen when there are no shape properties: left and right axes
		/// take the window-text brush, every other position the chart-border brush, both 1 unit
		/// wide.
		/// </summary>
		private static readonly Pen DefaultHorizontalPen = new Pen( Brushes.ChartBorder, 1.0 );
		private static readonly Pen DefaultVerticalPen = new Pen( Brushes.WindowText, 1.0 );

		// ECMA-376, 21.2.2.2 axId (Axis ID)
		// Specifies a unique identifier for this axis. A refence to an axis is made using this identifier, and it is always positive size.
		private protected int _axId;

		/// <summary>
		/// Side of the plot area; written as axPos on export and used to pick the default pen and
		/// the rotation of left or right label shapes in Paint.
		/// </summary>
		private protected Position _axPos;

		// ECMA-376, 21.2.2.37 crossAx (Crossing Axis)
		// This element specifies the axis crossing ID.
		private protected int _crossAx;

		/// <summary>
		/// Named crossing rule; it only applies while _crossesAt is NaN, which Export,
		/// GetCrossPosition and GetCrossValue all check first.
		/// </summary>
		private protected Crosses _crosses;
		/// <summary>
		/// Explicit crossing value on the other axis; NaN means unset, and the constructor starts
		/// it there.
		/// </summary>
		private protected double _crossesAt;

		/// <summary>
		/// True means the axis is deleted; Visible is its negation and Export writes it as 1 or 0.
		/// </summary>
		private protected bool _delete;

		/// <summary>
		/// Null means no major gridlines; a ShapeProperties with nothing in it still means
		/// gridlines are present with default formatting, as Import and ExportShareItems treat it.
		/// </summary>
		private protected ShapeProperties _majorGridlines;

		private protected TickMark _majorTickMark;

		private protected ShapeProperties _minorGridlines;

		private protected TickMark _minorTickMark;

		/// <summary>
		/// When SourceLinked, GetLabelFormat takes the format from the value or from
		/// GetLinkedNumberFormat; otherwise it formats with this value directly.
		/// </summary>
		private protected LinkedNumberFormat _numFmt;

		/// <summary>
		/// Holds min, max, orientation and log base; ReverseOrder, LogarithmicScale and ScaleType
		/// all read and write through it.
		/// </summary>
		private protected Scaling _scaling;

		private protected ShapeProperties _spPr;

		private protected TickLabelPosition _tickLblPos;

		/// <summary>
		/// -1 means no explicit label skip; GetMajorPaintStep lifts anything below 1 up to 1.
		/// </summary>
		private protected int _tickLblSkip;

		private protected int _tickMarkSkip;

		private protected Title _title;

		/// <summary>
		/// Text properties as read from or written to the file; TextFormat and TextDocument both
		/// expose this same field.
		/// </summary>
		private protected TextDocument _txPr;

		/// <summary>
		/// Cache of the effective label text format that GetTextFormat builds from _txPr;
		/// OnUpdatedText and ClearToMatchStyle set it back to null so the next paint rebuilds it.
		/// </summary>
		private protected TextDocument _displayedTxPr;

		private protected TextDocument _displayedNegativeRedTxPr;

		#endregion Fields

		#region Constructor

		/// <summary>
		/// Sets the defaults that are not zero: NaN scaling limits and crossesAt mean unset, -1
		/// skips mean automatic, labels sit next to the axis, there is no crossing axis, the
		/// position is automatic, and the axis counts as deleted until Import or Initialize says
		/// otherwise.
		/// </summary>
		protected Axis()
		{
			_scaling._min = _scaling._max = double.NaN; // #63737
			_tickLblSkip = -1;
			_tickMarkSkip = -1;
			_crossesAt = double.NaN; // 16330
			_tickLblPos = TickLabelPosition.NextTo; // 18853
			_numFmt = LinkedNumberFormat.Default;
			_crossAx = INVALID_AXIS_ID; // 16171
			_axPos = AUTO_POSITION; // #27859
			_delete = true; // 21084
		}
		#endregion // Constructor

		#region Properties

		#region Abstract

		/// <summary>
		/// Local name of the XML element that Export writes for this axis kind.
		/// </summary>
		private protected abstract string Name { get; }

		/// <summary>
		/// Style element used when resolving this axis's shape and text formatting in Paint,
		/// GetTextFormat and ReplaceChartStyleColor.
		/// </summary>
		private protected abstract ChartElement ChartElement { get; }

		/// <summary>
		/// Supplies the format used when the number format is linked to source and the value being
		/// labelled carries no format of its own.
		/// </summary>
		private protected abstract NumberFormat GetLinkedNumberFormat( ChartObject chartObject, Chart chart );

		/// <summary>
		/// Returns a fresh instance of the concrete type, which Clone then fills field by field.
		/// </summary>
		private protected abstract Axis CreateInstance();

		public abstract TextDocument GetAutoTextDocument( ChartObject chartObject );

		#endregion Abstract

		#region ECMA


		// ECMA-376, 21.2.2.2 axId (Axis ID)
		// Specifies a unique identifier for this axis. A refence to an axis is made using this identifier, and it is always positive size.
		public int Id
		{
			get => _axId;
			set => _axId = value;
		}

		#endregion ECMA

		#region IChartFormatOwner Members

        /// <summary>
        /// Axes have no format parent, so owner lookups stop at the axis.
        /// </summary>
        public IChartFormatOwner Parent => null;

        public ShapeProperties GetAutoFormat( GrapeCity.Core.Theme theme, ChartObject chartObject )
		{
			// Resolves the style's category-axis shape properties for the given theme, with the
			// automatic flag set.
			return chartObject.Style.GetChartElementSpPr( ChartElement.CategoryAxis, theme, true );
		}
		GrapeCity.Core.SchemeColor IChartFormatOwner.GetAutoColor( ChartObject chartObject )
		{
			return GrapeCity.Core.SchemeColor.Default;
		}
        #endregion IChartFormatOwner Members

        #endregion Properties

        #region ECMA

        #region Title

		internal Title Title
		{
			get => _title;
			set => _title = value;
		}
		#endregion // Title

		#region NumberFormat

		internal LinkedNumberFormat LinkedNumberFormat
		{
			get => _numFmt;
			set
			{
				_numFmt = value;
			}
		}

		/// <summary>
		/// Virtual hook so derived axes can react to a new number format; the base only stores it.
		/// </summary>
		internal virtual void SetLinkedNumberFormat( LinkedNumberFormat numberFormat )
		{
			LinkedNumberFormat = numberFormat;
		}

		#endregion // NumberFormat

		#region TextFormat

		public TextDocument TextFormat
		{
			get => _txPr;
			set
			{
				_txPr = value;
				// Any document assigned here has EditInPlace turned off; the TextDocument setter
				// below stores without doing this.
				if ( value != null )
				{
					value.EditInPlace = false;
				}
			}
		}
		#endregion TextFormat

		#region Scaling

		public virtual bool ReverseOrder
		{
			// MaxMin orientation means values run in reverse; setting false writes MinMax.
			get => _scaling._orientation == Orientation.MaxMin;
			set => _scaling._orientation = value ? Orientation.MaxMin : Orientation.MinMax;
		}
		#endregion // Scaling

		#region Cross

		public int CrossAx // 16171
		{
			get => _crossAx;
			set => _crossAx = value;
		}

		internal Crosses Crosses
		{
			get => _crosses;
			set => _crosses = value;
		}
		internal double CrossesAt
		{
			get => _crossesAt;
			set => _crossesAt = value;
		}
		internal Crosses GetCrosses()
		{
			// An explicit crossesAt overrides the named rule and is reported as (Crosses)(-1),
			// which matches neither Maximum nor AutoZero in callers such as GetDisplayPosition and
			// GetAxes3DAnchorPoints.
			return ! double.IsNaN( _crossesAt ) ? (Crosses)( -1 ) : _crosses;
		}

		/// <summary>
		/// Decides whether labels placed next to the axis land inside the plot area, which happens
		/// when this axis crosses the other axis above that axis's minimum. With a crossing axis
		/// from -5 to 20, AutoZero crosses at 0, above -5, so this returns true; an explicit
		/// crossesAt of 3 over a 0 to 10 axis also returns true. Other label positions always
		/// return false.
		/// </summary>
		internal virtual bool IsLabelOverlayPlotAreaAxis( ChartPaintingContext context )
		{
			TickLabelPosition tickLabelPosition = TickLabelPosition;
			if ( tickLabelPosition == TickLabelPosition.NextTo ||	// 默认值。标签位于绘图区的一边，通常是轴旁边
				 tickLabelPosition == TickLabelPosition.None )	// 没有轴标签
			{
				if ( CrossAx != INVALID_AXIS_ID )	// 以value轴在下方为例，如果cat轴crosses "max"或者   crosses>0，则显示重叠绘图区
				{
					// Without a layout for the crossing axis no overlap is reported.
					ChartAxisLayout axisLayout = context.GetAxisLayout( CrossAx );
					if ( axisLayout != null )	// <14266，[柱形图]显示标签
					{
						double crossesAt = CrossesAt;
						if ( !double.IsNaN( crossesAt ) )
						{
							if ( crossesAt > axisLayout.Min )
							{
								return true;
							}
						}
						else
						{
							if ( Crosses == Crosses.AutoZero &&
								 axisLayout.Min < 0 )
							{
								return true;
							}
						}
					}
				}
				return false;
			}
			return false;
		}

		#endregion Cross

		#region TickMark

		internal TickMark MajorTickMark
		{
			get => _majorTickMark;
			set => _majorTickMark = value;
		}
		internal TickMark MinorTickMark
		{
			get => _minorTickMark;
			set => _minorTickMark = value;
		}
		#endregion // TickMark

		#region Position

		internal Position Position
		{
			get => _axPos;
			set => _axPos = value;
		}
		#endregion // Position

		#region Scaling

		internal Scaling Scaling
		{
			get => _scaling;
			set => _scaling = value;
		}
		public bool Deleted
		{
			get => _delete;
			internal set => _delete = value;
		}

		public int TickLabelSkip
		{
			get => _tickLblSkip;
			set => _tickLblSkip = value;
		}

		internal int TickMarkSkip
		{
			get => _tickMarkSkip;
			set => _tickMarkSkip = value;
		}

		public TickLabelPosition TickLabelPosition
		{
			get => _tickLblPos;
			set => _tickLblPos = value;
		}

		/// <summary>
		/// Labels are hidden only by TickLabelPosition.None; Paint skips label building entirely in
		/// that case.
		/// </summary>
		internal bool ShowLabels // 23283
		{
			get => _tickLblPos != TickLabelPosition.None;
		}

		internal bool Visible // 23216
		{
			get => ! _delete;
		}
		#endregion // Scaling

		// ECMA-376, 21.2.3.6 txPr (Text Properties)
		#region txPr

		internal virtual bool AutoLabelRotation
		{
			get
			{
				// True only when a text body exists and its rotation was never set; with no text
				// properties this is false.
				TextBodyProperties bodyProperties = _txPr?.BodyProperties;
				return bodyProperties != null && bodyProperties.IsRotationUnset;
			}
		}

		internal double LabelRotation
		{
			get
			{
				if ( _txPr != null )
				{
					TextBodyProperties bodyProperties = _txPr.BodyProperties;
					if ( bodyProperties != null )
					{
						return bodyProperties.Rotation;
					}
				}
				// No text properties means an unrotated, horizontal label.
				return 0;
			}
		}
		internal TextOrientation VerticalText
		{
			get
			{
				if ( _txPr != null )
				{
					TextBodyProperties bodyProperties = _txPr.BodyProperties;
					if ( bodyProperties != null )
					{
						return bodyProperties.VerticalText;
					}
				}
				return TextOrientation.Horizontal;
			}
		}
		#endregion // txPr

		#region spPr

		public ShapeProperties ShapeProperties
		{
			get => _spPr;
			set => _spPr = value;
		}

		internal ShapeProperties MajorGridlinesSpPr
		{
			get => _majorGridlines;
			set => _majorGridlines = value;
		}

		internal ShapeProperties MinorGridlinesSpPr
		{
			get => _minorGridlines;
			set => _minorGridlines = value;
		}

		/// <summary>
		/// With no major gridlines the minor ones are drawn at every step; derived axes may refine
		/// this.
		/// </summary>
		internal virtual bool MinorOverlapsMajorGridline => _majorGridlines == null;

		internal bool CanShowAtOrigin { get; private set; }

		// ECMA-376, 21.2.2.99 logBase(Logarithmic Scale)
		// This element declares that the present axis is having a logarithmic-based scaling. A logarithmic scaling is effectively a log( x ) operation where the base is specified by the system. When this element is omitted, then the axis values are linear.
		internal virtual double LogarithmicScale
		{
			// Log base stored in the scaling; 0 means a linear axis.
			get => _scaling._logBase;
			set => _scaling._logBase = value;
		}
		internal bool IsLogarithmicScale
		{
			// Any base of 2 or more counts as logarithmic; 0, which ScaleType writes for linear,
			// and 1 do not.
			get => LogarithmicScale >= 2;
		}

		// ECMA-376 21.2.2.29 scaling (Scaling)
		// If the scaling element is omitted, then the application shall use its default scaling selection.
		public virtual ScaleType ScaleType
		{
			get => IsLogarithmicScale ? ScaleType.Logarithmic : ScaleType.Linear;
			// Choosing Logarithmic always sets base 10; choosing Linear clears the base to 0.
			set => LogarithmicScale = value == ScaleType.Linear ? 0 : 10;
		}

		#endregion // spPr

		#endregion // ECMA

		#region Methods

		/// <summary>
		/// Returns whether anything changed or was cleared: showing creates a default title through
		/// the owning chart only when none exists and returns false if one already does; hiding
		/// always drops the title and returns true, even when there was none.
		/// </summary>
		internal bool ShowTitle( ChartObject chartObject, bool visible )
		{
			if ( visible )
			{
				if ( _title == null )
				{
					Chart chart = chartObject.PlotArea.GetChartFromAxis( this );
					_title = chart.CreateDefaultAxisTitle( chartObject, this );
				}
				else
				{
					return false;
				}
			}
			else
			{
				DeleteTitle();
			}
			return true;
		}

		internal bool HasGridlines()
		{
			return _majorGridlines != null || _minorGridlines != null;
		}

		public bool HasMajorGridlines => _majorGridlines != null;
		public bool HasMinorGridlines => _minorGridlines != null;

		/// <summary>
		/// Returns false when the requested state already holds. Showing fills the gridlines from
		/// the chart style's major-gridline properties; hiding sets them to null, which is exactly
		/// what HasMajorGridlines tests.
		/// </summary>
		internal bool ShowMajorGridlines( ChartObject chartObject, bool visible )
		{
			if ( visible == HasMajorGridlines )
			{
				return false;
			}

			if ( visible )
			{
				if ( _majorGridlines == null )
				{
					_majorGridlines = chartObject.GetChartElementSpPr( ChartElement.GridlineMajor, null, null );
				}
			}
			else
			{
				_majorGridlines = null;
			}
			return true;
		}

		/// <summary>
		/// Same flow as ShowMajorGridlines, for the minor gridlines and the style's minor-gridline
		/// properties.
		/// </summary>
		internal bool ShowMinorGridlines( ChartObject chartObject, bool visible )
		{
			if ( visible == HasMinorGridlines )
			{
				return false;
			}

			if ( visible )
			{
				if ( _minorGridlines == null )
				{
					_minorGridlines = chartObject.GetChartElementSpPr( ChartElement.GridlineMinor, null, null );
				}
			}
			else
			{
				_minorGridlines = null;
			}
			return true;
		}

		/// <summary>
		/// Empty, text-less document as the starting point for axis text; derived axes can supply
		/// another.
		/// </summary>
		internal virtual TextDocument CreateDefaultText()
		{
			return new TextDocument( (string)null, false );
		}

		internal void DeleteTitle()
		{
			_title = null;
		}

		#region DisplayUnit

		/// <summary>
		/// The base axis has no display units: getters report none, NaN or false and the setters
		/// ignore their input; derived axes can override the whole group.
		/// </summary>
		internal virtual DisplayUnit GetDisplayUnit()
		{
			return DisplayUnit.None;
		}
		internal virtual void SetDisplayUnit(ChartObject chartObject, DisplayUnit value )
		{
		}

		internal virtual double GetDisplayUnitCustom()
		{
			return double.NaN;
		}

		internal virtual void SetDisplayUnitCustom(ChartObject chartObject, double value )
		{
		}
		internal virtual bool HasDisplayUnitLabel()
		{
			return false;
		}

		internal virtual void ShowDisplayUnitLabel(ChartObject chartObject, bool value, double rotation )
		{
		}
		#endregion // DisplayUnit

		#region IChartFormatOwner

		/// <summary>
		/// Same field as TextFormat, but this setter stores the document as given without touching
		/// EditInPlace.
		/// </summary>
		public TextDocument TextDocument // 在图表菜单编辑时，这个值不为空
		{
			get => _txPr;
			set => _txPr = value;
		}

		public bool CanChangeShapeType => false;
		void IChartFormatOwner.ChangeShapeType( AutoShapeType type )
		{
		}

		/// <summary>
		/// Requires TextDocument to be non-null, since the text is written into it directly.
		/// </summary>
		public void SetText( string text, ChartObject chartObject )
		{
			TextDocument.Text = text;
		}
		#endregion // IChartFormatOwner

		#region Title

		/// <summary>
		/// Left and right axes get -90 degree titles; top, bottom and automatic positions get 0.
		/// </summary>
		internal double GetDefaultRotation( ChartObject chartObject )
		{
			Position pos = chartObject.PlotArea.GetAxisPosition( this );

			switch ( pos )
			{
				case Position.Top:
				case Position.Bottom:
					return 0;
				case Position.Left:
				case Position.Right:
					return -90;
			}
			return 0;
		}
		internal virtual Size GetTitleLimitSize( ChartPaintingContext context )
		{
			return GetLimitSize( context.ChartSize, context.ChartObject );
		}

		/// <summary>
		/// Titles may take 80% of the chart along the axis and one fifth across it: for a 500 by
		/// 300 chart a bottom axis gets 400 by 60 and a left axis 100 by 240. Positions other than
		/// the four sides use the horizontal shape.
		/// </summary>
		internal virtual Size GetLimitSize(Size chartSize, ChartObject chartObject)
        {
			Position pos = chartObject.PlotArea.GetAxisPosition( this );

			switch ( pos )
			{
				case Position.Top:
				case Position.Bottom:
				    return GetLimitSize(chartSize, true);
				case Position.Left:
				case Position.Right:
				    return GetLimitSize(chartSize, false);
			}

		    return GetLimitSize(chartSize, true);
		}
		private protected Size GetLimitSize(Size chartSize, bool isTopOrBottomAxis)
		{
			return isTopOrBottomAxis ? new Size(chartSize.Width * 0.8, chartSize.Height / 5) : new Size(chartSize.Width / 5, chartSize.Height * 0.8);
		}
		#endregion // Title

		/// <summary>
		/// Labels are painted every TickLabelSkip ticks; the -1 default and 0 both give 1, so every
		/// tick is labelled.
		/// </summary>
		internal virtual int GetMajorPaintStep( ChartAxisLayout axisLayout )
		{
			return Math.Max( 1, TickLabelSkip );
		}

		/// <summary>
		/// On a log axis the major unit acts as a multiplier and cannot be below the base: with
		/// base 10 a requested unit of 2 becomes 10.
		/// </summary>
		internal double GetMajorUnit( double majorUnit )
		{
			if ( !IsLogarithmicScale )
			{
				return majorUnit;
			}
			return Math.Max( LogarithmicScale, majorUnit );
		}

		/// <summary>
		/// Converts a value to its position on a log scale; non-positive values give NaN. Math.Log
		/// followed by Math.Pow can land just below the input, so the rounded exponent is preferred
		/// when base raised to it still lies between that result and the value: 1000 in base 10
		/// yields exactly 3 rather than 2.9999999999999996.
		/// </summary>
		internal double GetScaleValue( double value )
		{
			// Linear axes, and infinite or NaN input, pass the value through unchanged.
			if ( !IsLogarithmicScale || CoreRT.IsInfinityOrNaN( value ) )
			{
				return value;
			}
			if ( value > 0 )		// 与log( 0 )保持一致
			{
				double log = Math.Log( value, LogarithmicScale );
				double powValue = Math.Pow( LogarithmicScale, log );
				if ( powValue < value )// 21357三级对数轴存在精度问题；三级对数轴，注释上层表格格式，坐标轴不应当显示浮点间误差
				{
					double round = Math.Round( log, MidpointRounding.AwayFromZero );
					double x = Math.Pow( LogarithmicScale, round );
					if ( x <= value && x >= powValue )
					{
						return round;
					}
				}
				return log;
			}
			return double.NaN;
		}

		/// <summary>
		/// In-place variant that reports whether the axis is logarithmic; non-positive values
		/// become invalidValue, NaN unless given, and linear axes leave the value untouched.
		/// </summary>
		internal bool GetScaleValue( ref double value, double invalidValue = double.NaN )
		{
			if ( IsLogarithmicScale )
			{
				value = value > 0 ? Math.Log( value, LogarithmicScale ) : invalidValue;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the index of the last major tick. Linear example: min 0, max 100, unit 20 gives
		/// 5, and painting between tick marks adds one more slot. On a log axis the limits and unit
		/// are taken in log space first, so 1 to 1000 in base 10 with unit 10 counts one step per
		/// decade, and betweenTickMarks is ignored.
		/// </summary>
		internal virtual int GetMajorPaintMax( Workbook workbook, ChartAxisLayout axisLayout, bool betweenTickMarks = false )
		{
			double min = axisLayout.Min;
			double max = axisLayout.Max;
			double majorUnit = axisLayout.MajorUnit;
			if ( IsLogarithmicScale )
			{
				double logBase = LogarithmicScale;
				majorUnit = Math.Max( majorUnit, logBase );
				min = Math.Log( min, logBase );
				max = Math.Log( max, logBase );
				majorUnit = Math.Log( majorUnit, logBase );
				return GetMaxUnitStep( max, min, majorUnit, axisLayout.MajorDecimalDigits );
			}

			int result = GetMaxUnitStep( max, min, majorUnit, axisLayout.MajorDecimalDigits );
			return betweenTickMarks ? result + 1 : result;
		}

		/// <summary>
		/// Counts unit steps from min to max rounding half away from zero, then steps back once if
		/// the last tick would pass max after both are rounded to decimalDigit places. Example: min
		/// 0, max 9, unit 2 rounds 4.5 up to 5, but 0 + 5 * 2 = 10 exceeds 9, so 4 is returned.
		/// </summary>
		private protected int GetMaxUnitStep( double max, double min, double unit, int decimalDigit )
		{
			int result = (int)Math.Round( ( max - min ) / unit, MidpointRounding.AwayFromZero );
			if ( Math.Round( min + result * unit, decimalDigit ) > Math.Round( max, decimalDigit ) ) // 21340，21350
			{
				result--;
			}

			return result;
		}

		// ECMA-376, 21.2.2.95 majorUnit(Major Unit)
		// Specifies the increment of the axis labels and the gridlines in the plot area along this axis.
		internal virtual int GetMinorPaintMax( Workbook workbook, ChartAxisLayout axisLayout, bool betweenTickMarks = false )
		{
			if ( IsLogarithmicScale )
			{
				double logBase = LogarithmicScale;
				double minorUnit = axisLayout.MinorUnit;

				int ds = 1;
				double axisMin = axisLayout.Min; // < 1 时呈现多出的从1到1的刻度线
				double axisMax = axisLayout.Max;
				int step = (int)logBase - 1;
				int result = 0;
				double unitMax, tempMax;

				while ( true )
				{
					// Start of decade ds; when the minor unit equals the base this is min times
					// base^(ds - 1), so min 1 in base 10 gives 1, 10, 100.
					unitMax = axisMin / logBase * Math.Pow( minorUnit, ds );
					if ( unitMax > axisMax )
					{
						return result;
					}

					// Top tick of the decade; once it passes max the decade is only partly drawn
					// and the binary search takes over.
					tempMax = unitMax * step;
					if ( tempMax > axisMax )
					{
						break;
					}

					result += step;
					ds++;
				}

				// 后半个循环，二分法；注意unitMax、tempMax反向变化
				int left = 1;
				// Counts multipliers m from 1 to base - 1 with unitMax * m within max. Min 1, max
				// 50, base 10 leaves the loop at unitMax 10 after 9 ticks, then adds m = 1 to 5,
				// giving 14 ticks: 1 to 9 and 10 to 50.
				int right = step;
				while ( left <= right )
				{
					int middle = ( left + right ) / 2;
					tempMax = unitMax * middle;
					if ( tempMax <= axisMax )
					{
						result += middle - left + 1;
						left = middle + 1;
					}
					else
					{
						right = middle - 1;
					}
				}
				return result;
			}

			// Linear minor ticks use the same count and rounding rule as major ones, with the
			// major decimal digits.
			int maxPaintStep = GetMaxUnitStep( axisLayout.Max, axisLayout.Min, axisLayout.MinorUnit, axisLayout.MajorDecimalDigits );
			return betweenTickMarks ? maxPaintStep + 1 : maxPaintStep;
		}

		/// <summary>
		/// Value of major tick index. Log: min times unit^index, so min 1 and unit 10 give 1, 10,
		/// 100. Linear: min plus index units, rounded to MajorDecimalDigits so accumulated float
		/// error such as 0.1 * 3 = 0.30000000000000004 becomes 0.3.
		/// </summary>
		internal virtual double GetMajorScaleValue( Workbook workbook, ChartAxisLayout axisLayout, int index )
		{
			if ( IsLogarithmicScale )
			{
				return axisLayout.Min * Math.Pow( GetMajorUnit( axisLayout.MajorUnit ), index );
			}

			int digits = axisLayout.MajorDecimalDigits;
			double result = axisLayout.Min + ( index * axisLayout.MajorUnit );
			return Math.Round( result, digits, MidpointRounding.AwayFromZero );
		}

		// MinorGridlines
		internal virtual double GetMinorScaleValue( Workbook workbook, ChartAxisLayout axisLayout, int index )
		{
			if ( IsLogarithmicScale )
			{
				double logBase = LogarithmicScale;
				int step = (int)logBase - 1;
				int floorDivisor;
				// Math.DivRem returns the quotient and puts the remainder in the out argument, so
				// mod is the decade number from 1 and floorDivisor the multiplier from 1 to base -
				// 1. With min 1, base 10 and minor unit 10, indexes 0 to 8 give 1 to 9, index 9
				// gives 10 and index 10 gives 20, matching the count from GetMinorPaintMax.
				int mod = Math.DivRem( index, step, out floorDivisor ) + 1;
				floorDivisor++;
				return axisLayout.Min * floorDivisor / logBase * Math.Pow( axisLayout.MinorUnit, mod );
			}

			// Linear minor ticks are not rounded, unlike major ones.
			return axisLayout.Min + ( index * axisLayout.MinorUnit );
		}

		/// <summary>
		/// Repairs data extents before automatic limits are computed. The auto flags tell which
		/// ends may move; on the linear path a flag is cleared once an end is fixed here, so
		/// CalculateAutomaticLimits leaves that end alone.
		/// </summary>
		internal void RefineMinMax( ref double min, ref double max, ref bool autoMin, ref bool autoMax, bool showFromZero, bool percentChart )
		{
			if ( IsLogarithmicScale )
			{
				double logBase = LogarithmicScale;
				// A zero minimum cannot be logged, so the range becomes 1 to base and nothing else
				// is adjusted.
				if ( min == 0 )
				{
					min = 1;
					max = logBase;
					return;
				}

				// Collapsed or inverted log range. With an automatic min, a max below 1 drops min
				// to the power of the base at or below it (0.05 in base 10 gives 0.01), otherwise
				// min is 1; then max is one power above min if both were automatic and equal, or
				// min steps down one power if they still coincide. A fixed min raises an automatic
				// max to the next power, one further if they coincide.
				if ( min >= max )
				{
					if ( autoMin )
					{
						bool flag = min == max;
						min = max < 1 ? Math.Pow( logBase, Math.Floor( Math.Log( max, logBase ) ) ) : 1;	// #35169 Min < 1 ? 1: E
						if ( flag && autoMax )	// 保留不同min下的max
						{
							max = min * logBase;
						}
						else if ( min == max )
						{
							min = min / logBase;
						}
					}
					else if ( autoMax )
					{
						max = Math.Pow( logBase, Math.Ceiling( Math.Log( min, logBase ) ) );
						if ( min == max )
						{
							max = max * logBase;
						}
					}
				}

				// Automatic log limits always span 1: an automatic min never exceeds 1 and an
				// automatic max never stays below 1.
				if ( autoMin && min > 1 )
				{
					min = 1;
				}
				if ( autoMax && max < 1 )
				{
					max = 1;
					return;
				}
				return;
			}
			else
			{
				// An empty or inverted linear range is widened and both ends are then fixed: both
				// automatic at 0 gives 0 to 1, both at 5 gives 0 to 5, both at -3 gives -3 to 0;
				// with only max fixed at 4 min becomes 0; with min fixed at 3 max becomes 6.
				if ( min >= max )
				{
					if ( autoMin )
					{
						if ( autoMax )
						{
							if ( min == 0 )
							{
								min = 0;
								max = 1;
								autoMin = autoMax = false;
							}
							else if ( min > 0 )
							{
								min = 0;
								autoMin = false;
							}
							else
							{
								max = 0;
								autoMax = false;
							}
						}
						else
						{
							if ( max > 0 )
							{
								min = 0;
							}
							else if ( max == 0 )
							{
								min = -1;
							}
							else
							{
								min = max * 2;
							}
							autoMax = autoMin = false;
						}
					}
					else
					{
						if ( min > 0 )
						{
							max = min * 2;
						}
						else if ( min == 0 )
						{
							max = 1;
						}
						else
						{
							max = 0;
						}
						autoMax = autoMin = false;
					}
				}

				// 18757
				if ( showFromZero )
				{
					if ( autoMax && max < 0 )
					{
						autoMax = false;
						max = 0;
					}
					if ( autoMin && min > 0 )
					{
						autoMin = false;
						min = 0;
					}
				}

				// For percent charts an automatic end already at exactly 1 or -1 is marked fixed
				// so the rounding that follows does not push it outward.
				if ( percentChart )
				{
					if ( max == 1 && autoMax )
					{
						autoMax = false;
					}
					if ( min == -1 && autoMin )
					{
						autoMin = false;
					}
				}
			}
		}

		/// <summary>
		/// Turns refined extents into a ChartAxisLayout; a unit of 0 means automatic. Log axes use
		/// the base as the major unit, round automatic ends out to whole powers, and raise the unit
		/// to a power when there would be more ticks than preferredTickCount. Linear axes loop:
		/// pick a round unit from the range's leading digits, snap the automatic ends to it with a
		/// one-twentieth margin, and start over when the min anchoring or the tick-count limit
		/// changes the inputs.
		/// </summary>
		internal ChartAxisLayout CalculateAutomaticLimits( Axis axis, double min, double max, double majorUnit, double minorUnit, bool axisAutoMin, bool axisAutoMax, int preferredTickCount, Chart.CompactAxis preferCompact = Chart.CompactAxis.None )
		{
			bool isMajorUnitAutomatic = majorUnit == 0;
			bool isMinorUnitAutomatic = minorUnit == 0;

			if ( IsLogarithmicScale )
			{
				double logBase = LogarithmicScale;

				if ( isMajorUnitAutomatic )
				{
					majorUnit = logBase;
				}

				if ( isMinorUnitAutomatic )
				{
					minorUnit = Math.Max( majorUnit, logBase );
				}

				if ( axisAutoMax )
				{
					max = Math.Log( max, LogarithmicScale );
					// A NaN log, from a negative max, falls back to 1; otherwise max rises to the
					// next whole power, so 350 in base 10 becomes 1000.
					max = double.IsNaN( max ) ? 1.0 : Math.Pow( LogarithmicScale, Math.Ceiling( max ) );
				}

				if ( axisAutoMin )
				{
					min = Math.Log( min, LogarithmicScale );
					// Min drops to the previous whole power, so 0.03 becomes 0.01; a zero or
					// negative min gives an infinite or NaN log and falls back to 1.
					min = CoreRT.IsInfinityOrNaN( min ) ? 1.0 : Math.Pow( LogarithmicScale, Math.Floor( min ) );
				}

				if ( preferredTickCount > 0 )
				{
					double startLog = Math.Log( min, LogarithmicScale );
					double endLog = Math.Log( max, LogarithmicScale );
					double majorLog = Math.Log( majorUnit, LogarithmicScale );
					double range = endLog - startLog;
					// Decades from min 1 to max 10^12 with unit 10 give 12; with
					// preferredTickCount 5 the factor is ceil(12 / 5) = 3 and the unit becomes
					// 10^3, with the minor unit raised to match.
					int tickCount = (int)( range / majorLog );
					if ( tickCount > preferredTickCount )
					{
						double factor = Math.Ceiling( (double)tickCount / preferredTickCount );
						majorUnit = Math.Pow( majorUnit, factor );
						minorUnit = Math.Max( majorUnit, minorUnit );
					}
				}
			}
			else
			{
				// Units are recomputed on every pass only while at least one of them is still
				// automatic.
				bool axisAutoScale = isMajorUnitAutomatic || isMinorUnitAutomatic;
				while ( true ) // 190
				{
					if ( axisAutoScale )
					{
						double log10 = Math.Log10( max - min );
						double floorLog = Math.Floor( log10 );
						// Scale is the range's mantissa in [1, 10): a range of 37 has log10 1.568,
						// floor 1 and scale 3.7, which picks 0.5 and 0.1, so with power 10 the
						// major unit is 5 and the minor 1.
						double scale = Math.Pow( 10, log10 - floorLog );
						double minorScale;

						if ( scale < 1.85 )
						{
							scale = 0.2;
							minorScale = 0.04;
						}
						else if ( scale < 2.5 )
						{
							scale = 0.2;
							minorScale = 0.05;
						}
						else if ( scale < 5 )
						{
							scale = 0.5;
							minorScale = 0.1;
						}
						else if ( scale <= 7.5 )
						{
							scale = 1;
							minorScale = 0.2;
						}
						else
						{
							scale = 2;
							minorScale = 0.5;
						}

						if ( isMajorUnitAutomatic )
						{
							double power = Math.Pow( 10, floorLog );
							// A fixed minor unit larger than the computed major unit lifts the
							// major unit to it.
							majorUnit = Math.Max( minorUnit, scale * power );
							if ( isMinorUnitAutomatic )
							{
								minorUnit = ( minorScale * power );
							}
						}
						else if ( isMinorUnitAutomatic )	// 如果相反的话，majorUnit/2可能会变为非10的n次整数倍，导致majorUnit/2>minorUnit成立，autoUnits无法成为true
						{
							// With a fixed major unit the minor keeps the same ratio: major 5 with
							// scale 0.5 and minor scale 0.1 gives a minor unit of 1.
							minorUnit = minorScale * majorUnit / scale;
						}
					}

					if ( axisAutoMin )		// 自动化有区分最大最小值的地方（但有一个为自动化）
					{
						if ( min >= 0 )
						{
							// Non-negative data starting below five sixths of max is anchored at
							// zero when max is automatic, or at the whole number of units below a
							// fixed max; data from 20 to 100 gets min 0. With compact minimum
							// requested this happens only if min is already below one unit.
							if ( min < max * ( 5.0 / 6 ) )
							{
								if ( ( preferCompact & Chart.CompactAxis.Min ) == 0 || min < majorUnit ) // 17229
								{
									min = axisAutoMax ? 0 : Math.Round( max - Math.Ceiling( max / majorUnit ) * majorUnit, 14, MidpointRounding.AwayFromZero ); // 14保留小数后14位，#18087
									if ( axisAutoScale ) // 修改majorUnit后重算一遍，之前被majorUnit影响了 21391
									{
										// The units were chosen from the old range, so the loop
										// runs again once with min now fixed to choose units for
										// the widened range.
										axisAutoMin = false;
										continue;
									}
								}
							}
							else
							{
								// Data bunched near the top keeps its own floor with a
								// one-twentieth margin: min 90, max 100 gives scaledMin 89.5, and
								// with unit 2 the min truncates to 88.
								double scaledMin = min - ( max - min ) / 20;
								min = axisAutoMax ? Math.Round( Math.Truncate( scaledMin / majorUnit ) * majorUnit, 14, MidpointRounding.AwayFromZero ) :
													Math.Round( max - Math.Truncate( ( max - scaledMin ) / majorUnit ) * majorUnit, 14, MidpointRounding.AwayFromZero );
							}
						}
						else
						{
							double scaledMin, newMin;
							if ( axisAutoMax )
							{
								// Negative data goes one unit below the margin: min -13, max 7,
								// unit 5 gives scaledMin -14, truncated to -2 units and one step
								// lower, -15. With a fixed max the min is instead the whole number
								// of units below max that covers the data.
								scaledMin = min - ( max - min ) / 20;
								newMin = Math.Round( ( Math.Truncate( scaledMin / majorUnit ) - 1 ) * majorUnit, 14, MidpointRounding.AwayFromZero );
							}
							else
							{
								newMin = Math.Round( max - Math.Floor( ( max - min ) / majorUnit + 1 ) * majorUnit, 14, MidpointRounding.AwayFromZero );
							}

							// With compact minimum requested, the new min is kept only if it lies
							// less than one unit below the data.
							if ( ( preferCompact & Chart.CompactAxis.Min ) == 0 || min - newMin < majorUnit )  // 17221
							{
								min = newMin;
							}

						}
					}

					if ( axisAutoMax )
					{
						// Max gets the same one-twentieth margin and then moves to the next whole
						// unit above it: data 0 to 97 with unit 20 gives 101.85, truncated to 5
						// units, plus one, so 120.
						double scaledMax = max + ( max - min ) / 20;
						double newMax = Math.Round( ( Math.Truncate( scaledMax / majorUnit ) + 1 ) * majorUnit, 14, MidpointRounding.AwayFromZero );

						if ( !axisAutoMin )
						{
							// With a fixed min, max is re-snapped to a whole number of units from
							// min: min 3, newMax 120, unit 20 gives 3 + ceil(5.85) * 20 = 123.
							newMax = min + ( Math.Ceiling( ( newMax - min ) / majorUnit ) * majorUnit ); // 16194
						}

						// Extreme data that overflows to infinity is clamped to the finite double
						// limits.
						if ( double.IsPositiveInfinity( newMax ) )
						{
							newMax = double.MaxValue;
						}
						else if ( double.IsNegativeInfinity( newMax ) )
						{
							newMax = double.MinValue;
						}

						// A max of exactly zero is left unchanged, so all-negative data whose max
						// was pulled to zero keeps that end.
						if ( max != 0 )
						{
							// With compact maximum requested, one unit is dropped when the
							// rounding added a whole unit of empty space.
							if ( ( preferCompact & Chart.CompactAxis.Max ) != 0 && ( newMax - max >= majorUnit ) ) // 17221
							{
								newMax -= majorUnit;
							}

							max = newMax;
						}
					}

					#region preferredTickCount

					// When the current unit yields more ticks than preferredTickCount, a coarser
					// unit is sought by stepping down from the power of ten above the range,
					// keeping the last candidate whose tick count still fits; the loop then
					// restarts with that fixed major unit so the limits are snapped again.
					if ( preferredTickCount > 0 )
					{
						double range = max - min;
						var currTickCount = (int)( range / majorUnit );
						if ( preferredTickCount < currTickCount )
						{
							double idealMajorUnit = range / ( preferredTickCount - 1 );
							var magnitude = (int)Math.Log10( range );
							
							double maybiestMajorUnit = Math.Pow( 10, magnitude + 1 );
							double idealErrorUnit = maybiestMajorUnit;

							while ( idealMajorUnit <= idealErrorUnit )
							{
								// n counts the ticks including both ends, which painting needs; a
								// candidate giving more than the preferred count ends the search.
								var n = (int)( range / idealErrorUnit ) + 1; // 23754，paint时需要
								if ( n > preferredTickCount )
								{
									break;
								}
								maybiestMajorUnit = idealErrorUnit;
								double powerTen = Math.Pow( 10, Math.Floor( Math.Log10( idealErrorUnit ) ) );
								double scale = idealErrorUnit / powerTen;
								if ( scale == 1 )
								{
									scale = 10;
									powerTen /= 10;
								}
								// Candidates run 10^(m+1), 5·10^m, 2·10^m, 10^m, 5·10^(m-1): a
								// mantissa of 1 is treated as 10 so halving gives 5, and the
								// integer cast turns 2.5 into 2. For a range of 100 with 5
								// preferred ticks the ideal is 25; 1000, 500, 200, 100 and 50 all
								// fit and 20 falls below the ideal, so the unit becomes 50.
								idealErrorUnit = (int)( scale / 2 ) * powerTen;
							}

							majorUnit = maybiestMajorUnit;
							// The major unit is now fixed, so the next pass keeps it and only a
							// still-automatic minor unit is recomputed.
							isMajorUnitAutomatic = false;
							axisAutoScale = isMinorUnitAutomatic;
							continue;
						}
					}

					#endregion

					// Reached only when no step above asked for another pass.
					break;
				}
			}

			return new ChartAxisLayout( axis )
			{
				Max = max,
				Min = min,
				MajorUnit = majorUnit,
				MinorUnit = minorUnit
			};
		}

		#region Paint

		/// <summary>
		/// Derived axes return true so that one empty label text is painted as a real label instead
		/// of a placeholder; see the empty-text handling in Paint.
		/// </summary>
		private protected virtual bool IsCustomEmptyLabelAllowed( ChartObject chartObject )
		{
			return false;
		}

		/// <summary>
		/// Builds label shapes for the major ticks, one pass per label level when multi-level
		/// labels are possible, then adds the shape from PaintExtra and the tick-mark shape to
		/// axisShape. Each tick at or below the layout's Max adds one child to rootLabelShape at
		/// truePaintIndex, either a label or LabelShape.Empty, so child positions follow tick
		/// indexes, and the rotated background layer, when present, gets a child for the same
		/// slots.
		/// </summary>
		public void Paint( ChartPaintingContext context, IDrawingContext drawingContext, AxisShape axisShape )
		{
			var chartObject = context.ChartObject;
			var chart = chartObject.PlotArea.GetChartFromAxis( this );

			#region labelShape
			if ( ShowLabels )
			{
				var axisLayout = context.GetAxisLayout( Id );
				var workbook = context.Worksheet._workbook;
				var spPr = chartObject.GetChartElementSpPr( ChartElement, chart, _spPr );
				TextDocument tempDoc = null;
				var prevColor = FormatColorEnum.None;
				// mainDoc is the cached effective label format; turnDoc is whichever document the
				// current label uses, switched when a number format supplies a color.
				TextDocument mainDoc = GetTextFormat( context );
				TextDocument turnDoc = mainDoc;

				bool hasMultiLevel = axisShape.CanPaintMultiLevel;
				// At least one level is painted even if the layout reports none.
				int level = hasMultiLevel ? Math.Max( 1, axisLayout.LabelLevelCount ) : 1;
				int paintStep = GetMajorPaintStep( axisLayout );
				bool betweenTickMarks = !axisShape.OnTickMark;
				int paintMax = GetMajorPaintMax( workbook, axisLayout, betweenTickMarks );
				// Between tick marks, paintMax already counts one extra slot, so the last index is
				// paintMax - 1; on tick marks at least indexes 0 and 1 are visited.
				int maxPaintStep = betweenTickMarks ? paintMax - 1 : Math.Max( 1, paintMax );

				int indexOffset = 0;
				LabelShape rootLabelShape = new LabelShape( null, null, ChartElement.Label ) { Selectable = true, Owner = axisShape };

				var bodyProperties = turnDoc.BodyProperties;
				// Only a rotation that is set and non-zero uses the separate background layer;
				// unset or zero rotation paints labels directly.
				bool tempRotation = bodyProperties != null && bodyProperties.Rotation != 0 && !bodyProperties.IsRotationUnset; // ADT #20276
				ChartElementShape rotatedBackgroundShape = tempRotation ? axisShape.CreateBackgroundLabelLayer() : null; // 与labelShape.RotatedLabelShape生成顺序应保持一致

				bool hasCustomEmptyText = IsCustomEmptyLabelAllowed( chartObject );
				bool isEmptyCustomFontInserted = false;
				// Sorted tick indexes where upper-level labels start, seeded with one index past
				// the last tick as an end marker; lower levels look up the next start after i to
				// know where the current group ends.
				DynamicArray<int> unitSkipCtrl = new DynamicArray<int>( new int[] { maxPaintStep + paintStep } );
				var axisSpPr = spPr;

				// axisSpPr与LabelShape.spPr通过Position区分
				if ( Position == Position.Left || Position == Position.Right )
				{
					if ( axisSpPr != null )
					{
						axisSpPr = axisSpPr.Clone( true );
						axisSpPr._transform2D.Rotation = -90;
					}
				}

				// Single-level axes skip by TickLabelSkip in the loop itself; multi-level axes
				// visit every index and filter with i % paintStep below.
				int levelUnitStep = level == 1 ? paintStep : 1;

				for ( int l = level - 1; l >= 0; l-- ) // 根据ECMA中level描述，可知层数依次减少。
				{
					bool isLastLevel = l == 0;
					int truePaintIndex = 0;
					// Upper end of the current group on this level, starting at the end marker.
					int delyIndex = unitSkipCtrl._innerArray[unitSkipCtrl._size - 1];
					LabelShape labelShape = null;
					for ( int i = 0; i <= maxPaintStep; i += levelUnitStep )
					{
						double unitValue = GetMajorScaleValue( workbook, axisLayout, i );

						if ( unitValue > axisLayout.Max )	// 这里必须是26.71%	26.72%	26.73%，不能是26.72%	26.73%	26.74%，否则会出现越界情况
						{
							continue;
						}

						// Multi-level axes ask for level l, others for the shape's preferred level
						// text; the tick index serves as both axis and data point index.
						var labelFormat = GetLabelFormat( workbook, context, drawingContext, chartObject, chart, hasMultiLevel ? l : axisShape.PreferredLabelLevelText, i, i, new NumberValue( unitValue, i ) );

						// Formatting failures still take a slot so later labels keep their
						// positions.
						if ( !labelFormat.Success )
						{
							rootLabelShape.AddChild( LabelShape.Empty, truePaintIndex );
							rotatedBackgroundShape?.AddChild( LabelShape.Empty, truePaintIndex );
							truePaintIndex++;
							continue;
						}

						// An empty label normally takes a placeholder slot and its skip width is
						// carried in indexOffset to the next real label; an open label from this
						// level grows its ExtendCount over it, unless this index is where the next
						// group starts. When custom empty labels are allowed, the first empty one
						// is painted as a real label and later ones become placeholders.
						if ( string.IsNullOrEmpty( labelFormat.Text ) && ( !hasCustomEmptyText || isEmptyCustomFontInserted ) ) // #24110
						{
							indexOffset += paintStep;
							rootLabelShape.AddChild( LabelShape.Empty, truePaintIndex );
							rotatedBackgroundShape?.AddChild( LabelShape.Empty, truePaintIndex );
							truePaintIndex++;
							if ( labelShape != null )
							{
								if ( i == delyIndex )
								{
									labelShape = null;
								}
								else
								{
									labelShape.ExtendCount++;
								}
							}
							continue;
						}
						else if ( hasCustomEmptyText && string.IsNullOrEmpty( labelFormat.Text ) )
						{
							isEmptyCustomFontInserted = true;
						}

						// Labels whose number format carries a color use a cloned document with
						// that fill; the clone is rebuilt only when the color differs from the
						// previous label's, and colorless labels return to mainDoc.
						if ( labelFormat.Color != FormatColorEnum.None )
						{
							if ( prevColor != labelFormat.Color )
							{
								TextFormat textFormat = new TextFormat();
								textFormat.Fill = new SolidColorBrush( GrapeCity.Core.SchemeColor.ToColor( prevColor = labelFormat.Color ) );
								tempDoc = turnDoc.CloneDocument( true, true ); // 只修改影响Stroke的属性
								tempDoc.ApplyFormat( textFormat );
							}

							turnDoc = tempDoc;
						}
						else if ( turnDoc != mainDoc )
						{
							turnDoc = mainDoc;
						}

						if ( !isLastLevel )
						{
							// Upper levels record where each of their labels starts so lower
							// levels can find group ends; BinarySearch gives the complement of the
							// insertion point for a missing key, and ~ turns it back into an
							// index.
							delyIndex = unitSkipCtrl.BinarySearch( i + 1 );
							delyIndex = unitSkipCtrl._innerArray[delyIndex < 0 ? ~delyIndex : delyIndex];
							int key = unitSkipCtrl.BinarySearch( i );
							if ( key < 0 )
							{
								key = ~key;
								unitSkipCtrl.Insert( key, i );
							}
						}

						// Off-step indexes on multi-level axes get an empty slot and close any
						// open label.
						if ( i % paintStep == 0 ) // 按刻度修正
						{
							// Last-level labels use spPr; upper levels use the possibly rotated
							// axisSpPr. The accumulated indexOffset moves onto this label and is
							// reset.
							labelShape = new LabelShape( ref labelFormat, isLastLevel ? spPr : axisSpPr, turnDoc, l, true, ChartElement.Label );
							labelShape.Owner = axisShape;
							SetTextAlignment( labelShape );
							labelShape.IndexOffset = indexOffset;
							indexOffset = 0;
						}
						else
						{
							rootLabelShape.AddChild( LabelShape.Empty, truePaintIndex );
							rotatedBackgroundShape?.AddChild( LabelShape.Empty, truePaintIndex );
							labelShape = null;
							truePaintIndex++;
							continue;
						}

						// With rotation, the background layer takes the label and the root takes
						// its rotated counterpart, or an empty slot if none was made.
						if ( tempRotation )
						{
							rotatedBackgroundShape?.AddChild( labelShape, truePaintIndex );
							rootLabelShape.AddChild( labelShape.RotatedLabelShape ?? LabelShape.Empty, truePaintIndex );
						}
						else
						{
							rootLabelShape.AddChild( labelShape, truePaintIndex );
						}
						truePaintIndex++;
					}
				}

				if ( axisShape != null )
				{
					// Records the level count so the axis shape can lay out that many label rows.
					axisShape.LabelLevelCount = level;
					axisShape.AddLabel( rootLabelShape, rotatedBackgroundShape );
				}
				else
				{
					if ( rotatedBackgroundShape != null )
					{
						axisShape.AddChild( rotatedBackgroundShape, -1 );
					}
					axisShape.AddChild( rootLabelShape, -1 );
				}
			}
			#endregion

			var extraShape = PaintExtra(context, drawingContext);
			if (extraShape != null)
			{
				if (axisShape != null)
				{
					axisShape.AddExtra(extraShape);
				}
				else
				{
					axisShape.AddChild(extraShape, -1);
				}
			}
			// Tick marks are painted by the axis shape itself and given unit-square bounds.
			var tickShape = axisShape.PaintTickMarks( context );
			if ( tickShape != null )
			{
				axisShape.AddChild( tickShape, -1 );
				tickShape.BoundsCore = GrapeCity.Drawing.Rectangle.UnitSquare;
			}
		}

		/// <summary>
		/// Returns null without a title or when the plot area does not paint axis titles; the
		/// title's line width is scaled by zoomScale before painting.
		/// </summary>
		internal AxisTitleShape PaintTitle( ChartObject chartObject, double zoomScale )
		{
			if ( _title != null && chartObject.PlotArea.CanPaintAxisTitle() )
			{
				// 使用装饰线宽度，不用于边框的线宽
				ShapeProperties spPr = _title.GetShapeProperties( chartObject, ChartElement.AxisTitle );

				// 41268 根据Scale放大装饰线
				spPr = ShapeProperties.GetLineAdjustedSpPr( spPr, zoomScale );
				AxisTitleShape tShape = new AxisTitleShape( this, _title, spPr );
				_title.Paint( tShape, chartObject, true, zoomScale );
				return tShape;
			}
			return null;
		}

		/// <summary>
		/// Resets formatting to the chart style. The title also gets the chart's default rotation
		/// unless only custom settings are kept. Label rotation is read before _txPr is cleared and
		/// written back afterwards so it survives; the display cache is dropped, and gridlines are
		/// only touched when present.
		/// </summary>
		internal virtual void ClearToMatchStyle( ChartObject chartObject, ChartElement element, bool keepCustomSettingsOnly )
		{
			if ( _title != null && chartObject.PlotArea.CanPaintAxisTitle() )
			{
				int? rotation = null;
				if ( !keepCustomSettingsOnly )
				{
					var chart = chartObject.PlotArea.GetChartFromAxis( this );
					rotation = chart.GetDefaultAxisTitleRotation( chartObject, this );
				}
				_title.ClearToMatchStyle( chartObject, ChartElement.AxisTitle, keepCustomSettingsOnly, rotation );
			}
			_spPr = chartObject.ClearToMatchStyle( _spPr, element, keepCustomSettingsOnly, true, null, true );
			var rot = _txPr?.BodyProperties?.Rotation;
			_txPr = chartObject.ClearToMatchStyle( _txPr, element, keepCustomSettingsOnly );
			if ( _txPr != null && _txPr.BodyProperties != null && rot.HasValue )
			{
				_txPr.BodyProperties.Rotation = rot.Value;
			}
			_displayedTxPr = null;

			if ( HasMajorGridlines )
				_majorGridlines = chartObject.ClearToMatchStyle( _majorGridlines, ChartElement.GridlineMajor, keepCustomSettingsOnly, false, null, false );

			if ( HasMinorGridlines )
				_minorGridlines = chartObject.ClearToMatchStyle( _minorGridlines, ChartElement.GridlineMinor, keepCustomSettingsOnly, false, null, false );
		}

		/// <summary>
		/// Hooks that let derived axes change how the style is resolved for the line and the text
		/// during ApplyChartStyle.
		/// </summary>
		private protected virtual ShapeProperties GetAppliedChartStyleSpPr(ChartObject chartObject, ChartElement element)
		{
			return chartObject.ApplyChartStyle( _spPr, element );
		}

		private protected virtual TextDocument GetAppliedChartStyleTextDocument(ChartObject chartObject, ChartElement element)
		{
			return chartObject.GetChartElementTextDocument( element, null, _txPr, false );
		}

		/// <summary>
		/// Re-applies the chart style to the title, axis line, text and any existing gridlines;
		/// gridlines are never created here.
		/// </summary>
		internal virtual void ApplyChartStyle( ChartObject chartObject, ChartElement element )
		{
			if ( _title != null && chartObject.PlotArea.CanPaintAxisTitle() )
			{
				_title.ApplyChartStyle( chartObject, ChartElement.AxisTitle );
			}
			_spPr = GetAppliedChartStyleSpPr( chartObject, element );
			_txPr = GetAppliedChartStyleTextDocument( chartObject, element);

			if ( HasMajorGridlines ) // 26867
				MajorGridlinesSpPr = chartObject.ApplyChartStyle( MajorGridlinesSpPr, ChartElement.GridlineMajor );

			if ( HasMinorGridlines ) // 26867
				MinorGridlinesSpPr = chartObject.ApplyChartStyle( MinorGridlinesSpPr, ChartElement.GridlineMinor );
		}

		/// <summary>
		/// Style element for this axis kind; derived axes may map to a different one.
		/// </summary>
		internal virtual ChartElement GetDefaultStyleAxisElement()
		{
			return ChartElement; // 21584
		}
		/// <summary>
		/// Recolors the axis line and any existing gridlines against the style's defaults for each
		/// element, using the chart's color style.
		/// </summary>
		internal virtual void ReplaceChartStyleColor( ChartObject chartObject ) // 18494
		{
			if ( _spPr != null )
			{
				ChartHelper.ReplaceChartStyleColor( _spPr, chartObject.GetChartElementSpPr( ChartElement, null, null ), chartObject.ColorStyle );
			}
			if ( HasMajorGridlines )
			{
				ChartHelper.ReplaceChartStyleColor( _majorGridlines, chartObject.GetChartElementSpPr( ChartElement.GridlineMajor, null, null ), chartObject.ColorStyle );
			}
			if ( HasMinorGridlines )
			{
				ChartHelper.ReplaceChartStyleColor( _minorGridlines, chartObject.GetChartElementSpPr( ChartElement.GridlineMinor, null, null ), chartObject.ColorStyle );
			}
		}

		/// <summary>
		/// Derived axes can return one more shape, which Paint adds after the labels and before the
		/// tick marks.
		/// </summary>
		private protected virtual ChartElementShape PaintExtra( ChartPaintingContext context, IDrawingContext drawingContext )
		{
			return null;
		}
		#endregion // Paint

		/// <summary>
		/// Hook for derived axes to align a new label; the base leaves it as built.
		/// </summary>
		private protected virtual void SetTextAlignment( LabelShape labelShape )
		{
		}

		public virtual TextDocument GetTextFormat( ChartPaintingContext context )
		{
			if ( _displayedTxPr == null ) // 16813 当数据生成系列和标签分离形态作为标签的数据预览格式，当修改格式刷新图表后需要重新绘制新格式
			{
				// Built once per cache lifetime; OnUpdatedText and ClearToMatchStyle clear it so
				// format edits show on the next paint.
				_displayedTxPr = context.GetDisplayTextFormat( this.ChartElement, _txPr );
			}
			return _displayedTxPr;
		}

		#region DisplayValue

		/// <summary>
		/// Base axes show raw values; derived axes can convert them.
		/// </summary>
		public virtual double GetDisplayValue( double value )
		{
			return value;
		}

		/// <summary>
		/// Values on an axis whose plot area contains a 100% stacked chart skip the display
		/// conversion.
		/// </summary>
		public double GetDisplayValue( ChartObject chartObject, double number )
		{
			if ( chartObject.PlotArea.ContainStack100Chart(this) ) // 堆积图或百分比-20150737
			{
				return number;
			}
			return GetDisplayValue( number );
		}
		#endregion // DisplayValue

		/// <summary>
		/// Normalizes the value and formats it. Null or NaN become the 1-based position axisIndex +
		/// 1, so index 2 shows as 3. A NumberValue supplies both a number and its own format, with
		/// display conversion except for category names. A source-linked format falls back to
		/// GetLinkedNumberFormat when the value has none; unlinked formats use General for category
		/// names and _numFmt otherwise.
		/// </summary>
		internal virtual FormatResult GetLabelFormat( Workbook workbook, ChartPaintingContext context, IDrawingContext drawingContext, ChartObject chartObject, Chart chart, int levelIndex, int axisIndex, int dataPointIndex, object value, bool isCategoryName = false )
		{
			NumberFormat numberFormat = NumberFormat.Empty;
			double valueAsNumber = double.NaN;

			switch ( value )
			{
				case null:
					value = axisIndex + 1;
					break;

				case double d:
					double d2 = d;
					value = double.IsNaN( d2 ) ? axisIndex + 1 : d2;
					break;

				case NumberValue n:
					double nv = n._value;
					double v;
					if ( !double.IsNaN( nv ) )
					{
						v = isCategoryName ? nv : GetDisplayValue( chartObject, nv );
						valueAsNumber = v;
					}
					else
					{
						v = axisIndex + 1;
					}
					value = v;
					numberFormat = n._numFmt;
					break;
			}

			if ( _numFmt.SourceLinked )
			{
				if ( numberFormat.IsEmpty() ) // 16867
				{
					numberFormat = GetLinkedNumberFormat( chartObject, chart );
				}

				// ECMA-376 No. 5.7.8.31. Display Units, 此外，Data Label也使用默认可显示的最大显示精度
				// DataLabelsShape中取自定义数据标签文本
				var culture = workbook._workbookSet.Culture;
				IFormatter formatter = numberFormat.GetFormatter( workbook, culture );
				// A General format with drawing contexts available uses the drawing context's
				// automatic text, which is given the chart width; when that yields nothing,
				// numbers from a NumberValue are rounded to the axis's MajorDecimalDigits and
				// other values use ToString.
				if ( context != null && drawingContext != null && formatter.IsGeneral() )
				{
					var mainDoc = GetTextFormat( context );
					var autoText = drawingContext.GetAutoNumberFormatText( value, context.ChartSize.Width, mainDoc[0].DefaultFormat );
					if ( autoText == null )
					{
						if ( double.IsNaN( valueAsNumber ) )
						{
							autoText = value.ToString();
						}
						else
						{
							ChartAxisLayout axisLayout = context.GetAxisLayout( Id );
							if ( axisLayout != null )
							{
								valueAsNumber = Math.Round( valueAsNumber, axisLayout.MajorDecimalDigits, MidpointRounding.AwayFromZero );
							}
							autoText = valueAsNumber.ToString(); // #18107,15116
						}
					}
					return FormatResult.Create( autoText, DisplayValueStyle.Text, FormatColorEnum.None );
				}

				return formatter.Format( value, workbook.FormatOptions );
			}

			if ( ShouldFormatLabelAsGeneral( chart, isCategoryName ) )
			{
				return LinkedNumberFormat.Format( workbook, value, ref NumberFormat.GeneralInternal );
			}

			return _numFmt.Format( workbook, value );
		}

		protected virtual bool ShouldFormatLabelAsGeneral( Chart chart, bool isCategoryName )
		{
			return isCategoryName;
		}

		internal virtual double GetAxisPadding( IDrawingContext context )
		{
			return 10.0;
		}

		internal double GetAxisLabelSpacing( IDrawingContext context )
		{
			return 10.0;
		}

		/// <summary>
		/// Uses the major or minor gridline properties, then the axis line properties, then the
		/// default pen. An outline with the empty brush keeps its width but takes the default pen's
		/// brush. Widths are multiplied by the zoom and DPI factor, so 0.75 at factor 2 gives 1.5;
		/// the final default-pen fallback is not scaled.
		/// </summary>
		internal Pen GetPen( IDrawingContext context, GrapeCity.Core.Theme theme, bool major )
		{
			var ds = Spreadsheet.Utils.ZoomScaleIncludeDpi( context );
			var spPr = major ? _majorGridlines : _minorGridlines;
			if ( spPr == null )
			{
				spPr = _spPr;
			}

			if ( spPr != null )
			{
				var pen = spPr.GetOutlinePen( null, theme );
				if ( ReferenceEquals( pen.Brush, Brush.Empty ) ) // 不画线使用默认的线宽
				{
					var defaultPen = GetDefaultPen();
					return new Pen( defaultPen.Brush, pen.Width * ds ); // 画GridLine用的线宽与Axis的lineProperity线宽一致
				}
				return ds == 1 ? pen : new Pen( pen.Brush, pen.Width * ds );
			}

			return GetDefaultPen();
		}

		// #13582
		private Pen GetDefaultPen()
		{
			// Left and right axes get the vertical default pen; every other position, automatic
			// included, gets the horizontal one.
			switch (_axPos)
			{
				case Position.Left:
				case Position.Right:
					return DefaultVerticalPen;
			}

			return DefaultHorizontalPen;
		}

		#region ReadWrite

		/// <summary>
		/// Files whose import context reports version 0 or a version above 12 count as modern and
		/// get different import defaults from older ones.
		/// </summary>
		private protected bool CheckIsModernXlsx( ImportContext context )
		{
			return context._AppVersion == 0 || context._AppVersion > 12;
		}

		/// <summary>
		/// Deleted defaults to true for modern files and false for older ones when the delete
		/// element is absent.
		/// </summary>
		private protected virtual bool GetDeletedImportDefaultValue( ImportContext context )
		{
			return CheckIsModernXlsx( context );
		}

		/// <summary>
		/// Default when majorTickMark is absent: Cross for modern files, Outside for older ones.
		/// </summary>
		private protected virtual TickMark GetMajorTickMarkDefaultValue(ImportContext context)
		{
			if ( CheckIsModernXlsx( context ) )
			{
				return TickMark.Cross; // Ecma-376 垂直轴(excel2007往后的majorTickMark)tickMark属性的默认值为“Cross”文档8.2.2抓的图，但实际值为“Out”
			}
			return TickMark.Outside; // ECMA-376 垂直轴(excel2007往后的majorTickMark)tickMark属性的默认值为“Cross”文档8.2.2抓的图，但实际值为“Out”
		}

		/// <summary>
		/// Default when minorTickMark is absent: Cross for modern files, None for older ones.
		/// </summary>
		private protected virtual TickMark GetMinorTickMarkDefaultValue(ImportContext context)
		{
			if (CheckIsModernXlsx(context))
			{
				return TickMark.Cross; // Ecma-376 垂直轴(excel2007往后的 minorTickMark)tickMark属性的默认值为“Cross”文档8.2.2抓的图，但实际值为“None”
			}
			return TickMark.None; // Ecma-376 垂直轴(excel2007往后的 minorTickMark)tickMark属性的默认值为“Cross”文档8.2.2抓的图，但实际值为“None”
		}

		/// <summary>
		/// Reads the axis element's children until the first end tag reached at this level.
		/// Version-dependent defaults are set first so that elements present in the file override
		/// them. Children not named here go to ImportNode, which derived axes override for their
		/// own elements.
		/// </summary>
		internal void Import( XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context )
		{
			_delete = GetDeletedImportDefaultValue( context );
			_majorTickMark = GetMajorTickMarkDefaultValue( context );
			_minorTickMark = GetMinorTickMarkDefaultValue( context );

			while ( reader.Read() )
			{
				switch ( reader.NodeType )
				{
					case XmlNodeType.Element:
						switch ( reader.LocalName )
						{
							case "axId":
								_axId = reader.GetValAttributeAsInt();
								break;

							case "axPos":
								_axPos = reader.ReadPosition();
								break;

							case "crossAx":
								_crossAx = reader.GetValAttributeAsInt();
								break;

							case "crosses":
								_crosses = reader.ReadCrosses();
								break;

							case "crossesAt":
								_crossesAt = reader.GetValAttributeAsDouble();
								break;

							case "delete":
								_delete = reader.GetValAttributeAsBoolean( true );
								break;

							case "majorGridlines":
								_majorGridlines = reader.ReadShapePropertiesFromSpPrChild( packagePart, context );
								if ( _majorGridlines == null )
								{
									_majorGridlines = new ShapeProperties( false ); // ECMA-376 2.8.1 < majorGridlines/> 可以存在，为空时用于表示
								}
								break;

							case "majorTickMark":
								_majorTickMark = reader.ReadTickMark();
								break;

							case "minorGridlines":
								_minorGridlines = reader.ReadShapePropertiesFromSpPrChild( packagePart, context );
								if ( _minorGridlines == null )
								{
									_minorGridlines = new ShapeProperties( false );
								}
								break;

							case "minorTickMark":
								_minorTickMark = reader.ReadTickMark();
								break;

							case "numFmt":
								_numFmt = reader.ReadNumberFormat( context );
								break;

							case "scaling":
								_scaling.Import( reader );
								break;

							case "spPr":
								// Each spPr element replaces the line properties with a fresh
								// ShapeProperties.
								_spPr = new ShapeProperties( false );
								_spPr.Import( reader, packagePart, context, null );
								break;

							case "tickLblPos":
								_tickLblPos = reader.ReadTickLabelPosition();
								break;

							case "tickLblSkip":
								_tickLblSkip = reader.GetValAttributeAsInt();
								break;

							case "tickMarkSkip":
								_tickMarkSkip = reader.GetValAttributeAsInt();
								break;

							case "title":
								_title = new Title();
								_title.Import( reader, packagePart, context );
								break;

							case "txPr":
								_txPr = new TextDocument( true );
								_txPr.ReadBody( reader, packagePart, context, context.Worksheet, false );
								break;

							default:
								ImportNode( reader, packagePart, context );
								break;
						}
						break;

					case XmlNodeType.EndElement:
						return;
				}
			}
		}

		/// <summary>
		/// Writes the element named by Name: attributes first through ExportAttributes, then
		/// children through ExportCore; derived axes extend either hook.
		/// </summary>
		internal void Export( XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix )
		{
			writer.WriteStartElement( prefix, Name, null );
			ExportAttributes( writer, packagePart, context, parent, ref rImageId, prefix );
			ExportCore( writer, packagePart, context, parent, ref rImageId, prefix );
			writer.WriteEndElement();
		}

		internal virtual void ExportAttributes( XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId
	, string prefix )
		{
		}

		/// <summary>
		/// Children are written in this order: id, scaling, delete, position, gridlines, title,
		/// number format, tick marks, label position, spPr, txPr, crossAx, then either crosses or
		/// crossesAt.
		/// </summary>
		private protected virtual void ExportCore( XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId
			, string prefix )
		{
			writer.WritePropertyWithVal( "axId", _axId, prefix );
			_scaling.Export( writer, packagePart, context, parent, "scaling", prefix );
			writer.WritePropertyWithVal( "delete", _delete ? "1" : "0", prefix );
			writer.WritePropertyWithVal( "axPos", _axPos.GetPosition(), prefix );
			ExportShareItems( writer, packagePart, context, parent, ref rImageId, prefix );
			writer.ExportTickMark( _majorTickMark, "majorTickMark", prefix );
			writer.ExportTickMark( _minorTickMark, "minorTickMark", prefix );
			writer.ExportTickLabelPosition( _tickLblPos, prefix );

			if ( _spPr != null )
			{
				_spPr.Export( writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix );
			}

			if ( _txPr != null )
			{
				_txPr.WriteBody( writer, packagePart, context, false, ref rImageId, "txPr", prefix, false );
			}
			writer.WritePropertyWithVal( "crossAx", _crossAx, prefix ); // #23158 optional

			// An explicit crossesAt is written in place of crosses.
			if ( double.IsNaN( _crossesAt ) )
			switch ( _crosses )
			{
				case Crosses.Maximum:
					writer.WritePropertyWithVal( "crosses", "max", prefix );
					break;
				case Crosses.Minimum:
					writer.WritePropertyWithVal( "crosses", "min", prefix );
					break;
				default:
					writer.WritePropertyWithVal( "crosses", "autoZero", prefix );
					break;
			}

			if ( !double.IsNaN( _crossesAt ) ) // 16330
			{
				writer.WritePropertyWithVal( "crossesAt", _crossesAt, prefix );
			}
		}

		/// <summary>
		/// Gridlines with empty properties export as an empty element, so the presence of gridlines
		/// survives a round trip.
		/// </summary>
		private protected void ExportShareItems( XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId
			, string prefix = "c" )
		{
			if ( _majorGridlines != null )
			{
				writer.WriteStartElement( prefix, "majorGridlines", null );
				if ( !_majorGridlines.IsEmpty() )
				{
					_majorGridlines.Export( writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix );
				}
				writer.WriteEndElement();
			}

			if ( _minorGridlines != null )
			{
				writer.WriteStartElement( prefix, "minorGridlines", null );
				if ( !_minorGridlines.IsEmpty() )
				{
					_minorGridlines.Export( writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix );
				}
				writer.WriteEndElement();
			}

			if ( _title != null ) // #23158
			{
				_title.Export( writer, packagePart, context, parent, ref rImageId, prefix, "title" );
			}
			_numFmt.Export( writer, prefix );
		}

		/// <summary>
		/// Skips unknown child elements; an empty element has nothing inside to skip.
		/// </summary>
		private protected virtual void ImportNode( XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context )
		{
			if ( !reader.IsEmptyElement )
			{
				reader.IgnoreReadingElement();
			}
		}
		#endregion // ReadWrite

		#region CrossWith
		private protected virtual ChartAxisLayout GetCrossAxisLayout( ChartPaintingContext context )
		{
			return context.GetAxisLayout( CrossAx );
		}

		/// <summary>
		/// Returns where this axis crosses as a 0 to 1 fraction along the crossing axis, or NaN
		/// without that axis's layout. For a left or right axis the fraction runs from the crossing
		/// axis's minimum; other positions use 1 minus it, and reverse order on the crossing axis
		/// mirrors the result again.
		/// </summary>
		internal double GetCrossPosition( ChartPaintingContext context )
		{
			ChartAxisLayout crossAxLayout = GetCrossAxisLayout( context );
			if ( crossAxLayout == null )
			{
				return double.NaN;
			}

			bool reverse = crossAxLayout.ReverseOrder;
			double result;
			var axis = crossAxLayout.Axis;
			double crossesAt = _crossesAt;
			Position position = context.GetAxisPosition( this );
			if ( double.IsNaN( crossesAt ) )
			{
				switch ( _crosses )
				{
					case Crosses.Maximum:
						if ( position == Position.Left || position == Position.Right )
						{
							return reverse ? 0 : 1;
						}
						return reverse ? 1 : 0;

					case Crosses.Minimum:
						if ( position == Position.Left || position == Position.Right )
						{
							return reverse ? 1 : 0;
						}
						return reverse ? 0 : 1;

					case Crosses.AutoZero:
						double min = crossAxLayout.Min;
						double max = crossAxLayout.Max;
						// Log crossing axes compare exponents, so 0 means the value 1; a NaN log
						// from a non-positive limit becomes 1.
						if ( axis.IsLogarithmicScale )
						{
							double logBase = axis.LogarithmicScale;
							min = Math.Log( min, logBase );
							if ( double.IsNaN( min ) )
							{
								min = 1; // Range 为像Y轴，Min<=0已不存在
							}

							max = Math.Log( max, logBase );
							if ( double.IsNaN( max ) )
							{
								max = 1; // Range 为像Y轴，Min<=0已不存在
							}
						}
						// AutoZero crosses at zero when zero lies inside the range: min -20, max
						// 80 gives 0.2. An all-positive range crosses at its start and an
						// all-negative one at its end.
						if ( min >= 0 )
						{
							result = 0;
						}
						else if ( max <= 0 )
						{
							result = 1;
						}
						else
						{
							result = -min / ( max - min );
						}

						if ( position == Position.Left || position == Position.Right )
						{
							if ( reverse )
							{
								return 1 - result;
							}
							return result;
						}

						if ( reverse )
						{
							return result;
						}
						return 1 - result;

					// Any other crossing rule puts left axes at 0 and every other position at 1.
					default:
						if ( position == Position.Left )
						{
							return 0;
						}
						return 1;
				}
			}

			double max1 = crossAxLayout.Max;
			double min1 = crossAxLayout.Min;
			// Crossing not at midpoint adds one unit to the span so values are measured across
			// category slots: min 1, max 4, unit 1, crossesAt 3 gives (3 - 1) / (5 - 1) = 0.5.
			bool forCategory = context.ChartObject.GetCrossBetween( crossAxLayout.Axis ) != CrossBetween.Midpoint;
			result = forCategory ? MathHelper.Clamp( min1, max1 + crossAxLayout.MajorUnit, crossesAt ) : MathHelper.Clamp( min1, max1, crossesAt );
			double delt;
			if ( axis.IsLogarithmicScale ) // #34765
			{
				double logBase = axis.LogarithmicScale;

				min1 = Math.Log( min1, logBase );
				max1 = Math.Log( max1, logBase );
				result = Math.Log( result, logBase );
			}
			delt = max1 - min1;
			if ( forCategory )
			{
				delt = max1 + crossAxLayout.MajorUnit - min1;
			}
			result = ( ( result - min1 ) / delt );

			if ( position == Position.Left || position == Position.Right )
			{
				if ( reverse )
				{
					return 1 - result;
				}
				return result;
			}

			if ( reverse )
			{
				return result;
			}
			return 1 - result;
		}

		/// <summary>
		/// Returns the value on crossAxis where this axis meets it. An explicit crossesAt is
		/// clamped between the first and last major tick values; Maximum and Minimum pick those
		/// ticks; automatic linear crossing picks zero, or the nearer data bound when zero lies
		/// outside min to max; automatic log crossing uses 1, capped at max, when min is below 1.
		/// </summary>
		internal double GetCrossValue( ChartPaintingContext context, double min, double max, Axis crossAxis )
		{
			bool forCategory = context.ChartObject.GetCrossBetween( crossAxis ) == CrossBetween.Between;
			ChartAxisLayout axLayout = context.GetAxisLayout( crossAxis.Id );
			var workbook = context.ChartObject.Worksheet.Workbook;
			if ( !double.IsNaN( _crossesAt ) )
			{
				double crossAxMax = crossAxis.GetMajorScaleValue( workbook, axLayout, crossAxis.GetMajorPaintMax( workbook, axLayout, forCategory ) );
				double crossAxMin = crossAxis.GetMajorScaleValue( workbook, axLayout, 0 );
				return MathHelper.Clamp( crossAxMin, crossAxMax, _crossesAt ); // crossesAt甚至可为负，见图表范例
			}

			switch ( _crosses )
			{
				case Crosses.Maximum:
					return crossAxis.GetMajorScaleValue( workbook, axLayout, crossAxis.GetMajorPaintMax( workbook, axLayout, forCategory ) );

				case Crosses.Minimum:
					return crossAxis.GetMajorScaleValue( workbook, axLayout, 0 );
				default:
					if ( !crossAxis.IsLogarithmicScale ) // #30369
					{
						if ( min > 0 )
						{
							return min;
						}
						if ( max < 0 )
						{
							return max;
						}
						return 0;
					}
					// #46322 22.1&23.1中对数轴将0刻度线显示在1刻度，下述代码维持该表现
					if ( min < 1 )
					{
						return Math.Min( 1, max );
					}
					return min;
			}
		}
        #endregion // CrossWith

        #region PreventMemoryLeak
        /// <summary>
        /// Releases the title's formula link from the calc engine.
        /// </summary>
        internal virtual void DetachFromCalcEngine()
        {
            _title?.DetachFormula();
        }
        /// <summary>
        /// Re-creates the title's formula bindings for the given workbook and chart.
        /// </summary>
        internal virtual void LoadFormulaBindings( Workbook workbook, ChartObject chartObj )
        {
            _title?.LoadFormulaBindings( workbook, chartObj );
        }
        #endregion
        /// <summary>
        /// Looks up the crossing axis and reports whether its line is drawn, whether it is
        /// reversed, and the value on this axis where it crosses; with no crossing axis there is no
        /// line and the value is NaN.
        /// </summary>
        internal virtual void GetCrossAxisSettings( ChartPaintingContext context, double min, double max, out bool hasCrossAxLine, out bool reverseOrder, out double crossValue )
		{
			Axis caAxis = context.ChartObject.GetAxis( CrossAx );
			if ( caAxis == null )
			{
				hasCrossAxLine = false;
				reverseOrder = false;
				crossValue = double.NaN;
				return;
			}

			var line = caAxis.ShapeProperties?._lineProperties;
			// The line counts as drawn only if the axis is not deleted and its outline has a brush
			// other than Brush.Empty.
			hasCrossAxLine = ! caAxis.Deleted && line != null && !ReferenceEquals( line.Brush, Brush.Empty );
			reverseOrder = caAxis.ReverseOrder;
			crossValue = caAxis.GetCrossValue( context, min, max, this );
		}

		/// <summary>
		/// Picks the side the labels appear on. NextTo and Low follow the crossing: Maximum
		/// crossing with NextTo puts labels on the far side, right or top, otherwise left or
		/// bottom; High always uses the far side; a reversed crossing axis swaps the sides. Without
		/// a crossing axis, or for None, the given position is kept.
		/// </summary>
		internal virtual Position GetDisplayPosition( Axis crossAxis, Position axisPosition )
		{
			switch ( TickLabelPosition )
			{
				case TickLabelPosition.NextTo:
				case TickLabelPosition.Low:
					if ( crossAxis != null )
					{
						Crosses crosses = GetCrosses();
						if ( axisPosition == Position.Left || axisPosition == Position.Right )
						{
							if ( crosses == Crosses.Maximum && TickLabelPosition != TickLabelPosition.Low )
							{
								return crossAxis.ReverseOrder ? Position.Left : Position.Right;
							}
							return crossAxis.ReverseOrder ? Position.Right : Position.Left;
						}

						if ( crosses == Crosses.Maximum && TickLabelPosition != TickLabelPosition.Low )
						{
							return crossAxis.ReverseOrder ? Position.Bottom : Position.Top;
						}
						return crossAxis.ReverseOrder ? Position.Top : Position.Bottom;
					}
					break;

				case TickLabelPosition.High:
					if ( crossAxis != null )
					{
						if ( axisPosition == Position.Left || axisPosition == Position.Right )
						{
							return crossAxis.ReverseOrder ? Position.Left : Position.Right;
						}
						return crossAxis.ReverseOrder ? Position.Bottom : Position.Top;
					}
					break;
			}
			return axisPosition;
		}
		#endregion // Methods

		#region CalculateAutomaticAxis
		/// <summary>
		/// Default layout that counts data points: values run from 1 to the plot area's data point
		/// count with major unit 1 and minor 0.5, carrying this axis's order and label skip.
		/// </summary>
		internal virtual ChartAxisLayout CalculateAutomaticAxis( ChartObject chartObject )
		{
			PlotArea plotArea = chartObject.PlotArea;
			var notCateAxis = new ChartAxisLayout(this, true)
			{
				Min = 1,
				Max = plotArea.GetDataPointCount(plotArea,this), // 包括有效系列中无效值
				MajorUnit = 1,
				MinorUnit = .5,
				ReverseOrder = ReverseOrder,
				LabelInterval = TickLabelSkip
			};
			return notCateAxis;

		}
		internal virtual int GetDateSortedIndex( Chart chart, int index )
		{
			return index;
		}

		/// <summary>
		/// Returns the axis line's ends in plot-area coordinates. Top and bottom axes run left to
		/// right and swap when reversed; left and right axes swap unless reversed, so by default
		/// they start at the bottom, where y is largest.
		/// </summary>
		internal (Point start, Point end) GetAxesAnchorPoints( Rectangle plotAreaRect, Position axPosition )
		{
			Point start, end;
			bool reverse;
			switch ( axPosition )
			{
				case Position.Left:
					reverse = !ReverseOrder;
					start = new Point( 0, 0 );
					end = new Point( 0, plotAreaRect.Height );
					break;

				case Position.Right:
					reverse = !ReverseOrder;
					start = new Point( plotAreaRect.Width, 0 );
					end = new Point( plotAreaRect.Width, plotAreaRect.Height );
					break;

				case Position.Top:
					reverse = ReverseOrder;
					start = new Point( 0, 0 );
					end = new Point( plotAreaRect.Width, 0 );
					break;

				default:
					reverse = ReverseOrder;
					start = new Point( 0, plotAreaRect.Height );
					end = new Point( plotAreaRect.Width, plotAreaRect.Height );
					break;
			}

			if ( reverse )
			{
				GrapeCity.CalcEngine.Utils.Swap( ref end, ref start );
			}

			return (start, end);
		}

		/// <summary>
		/// Places the axis line in 3D: with no 3D view no points are returned, otherwise the two 2D
		/// anchor ends at depth 0 or at the full depth. Full depth is used when the crossing axis
		/// is reversed without Maximum crossing, not reversed with Maximum crossing (for left and
		/// right axes only when the right side wall is not painted), or when the right side wall or
		/// front wall is painted and right-angle axes are off.
		/// </summary>
		internal virtual Point3D[] GetAxes3DAnchorPoints( ChartPaintingContext context, Rectangle plotAreaRect )
		{
			ChartObject chartObject = context.ChartObject;
			View3D view3D = chartObject.View3D;
			if ( view3D == null )
			{
				return new Point3D[ 0 ];
			}

			// Determine depth 根据轴线决定是哪一个面的点
			Axis crossAxis = context.ChartObject.PlotArea.GetAxis( CrossAx );
			bool reverse = crossAxis != null && crossAxis.ReverseOrder;
			Crosses crosses = GetCrosses();
			bool beRightSideWall = Chart3DHelper.ShouldPaintRightSideWall( view3D, true );
			bool beFrontWall = Chart3DHelper.ShouldPaintFrontWall( view3D );

			Position position = context.GetAxisPosition( this );
			double depthModifier = 0;
			if ( position == Position.Left || position == Position.Right )
			{
				if ( ( reverse && crosses != Crosses.Maximum ) ||
					 ( !reverse && crosses == Crosses.Maximum && !beRightSideWall ) ||
					 ( ( beRightSideWall || beFrontWall ) && !view3D._rAngAx ) )
				{
					depthModifier = 1;
				}
			}
			else
			{
				if ( ( reverse && crosses != Crosses.Maximum ) ||
					 ( !reverse && crosses == Crosses.Maximum ) ||
					 ( ( beRightSideWall || beFrontWall ) && !view3D._rAngAx ) )
				{
					depthModifier = 1;
				}
			}

			// Calculate Axes anchor points
			Position axesPosition = _axPos;
			// Without right-angle axes, a right axis is drawn on the left once the Y rotation
			// reaches 90 degrees.
			if ( !view3D._rAngAx && axesPosition == Position.Right && view3D._rotY >= 90 ) // 24355
			{
				axesPosition = Position.Left;
			}
			var pointsTuple = GetAxesAnchorPoints( plotAreaRect, axesPosition );
			var startPoint = pointsTuple.start;
			var endPoint = pointsTuple.end;

			// Instantiate anchor points
			double depth = chartObject.GetDepthValue( context, plotAreaRect );
			return new Point3D[ 2 ]
			{
				new Point3D( startPoint.X, startPoint.Y, depth * depthModifier ),
				new Point3D( endPoint.X, endPoint.Y, depth * depthModifier )
			};
		}
		#endregion // GetAxes3DAnchorPoints

		#region Get

		/// <summary>
		/// Asks the owning chart for the title side, which can depend on the crossing axis; without
		/// a chart the stored Position is used.
		/// </summary>
		internal virtual Position GetAxisTitlePosition( ChartPaintingContext context )
		{
			var chart = context.ChartObject.PlotArea.GetChartFromAxis( this );
			if ( chart != null )
			{
				var crossAxis = context.ChartObject.PlotArea.GetAxis( CrossAx );
				return chart.GetAxisPosition( this, crossAxis );
			}
			return Position;
		}
		#endregion // Get

		#region Insert

		/// <summary>
		/// Sets up a newly inserted axis as visible with no line. A secondary axis goes on the
		/// right with labels next to it, no tick marks, crossing at maximum, and a General format
		/// linked to source.
		/// </summary>
		internal virtual void Initialize( bool secondary ) // 手动初始化
		{
			Deleted = false;
			ShapeProperties = new ShapeProperties(false) { _lineProperties = Pen.NoPen };
			if (secondary)
			{
				Position = Position.Right;
				TickLabelPosition = TickLabelPosition.NextTo;
				MajorTickMark = TickMark.None;
				MinorTickMark = TickMark.None;
				Crosses = Crosses.Maximum;
				_numFmt = new LinkedNumberFormat("General", true);
			}
		}
		#endregion // Insert

		#region Clone
		/// <summary>
		/// Copies formatting and crossing settings from another axis by direct assignment; id,
		/// crossing axis id, position and deleted flag are left alone, and unlike Clone no Clone
		/// call is made on gridlines, spPr, title or text.
		/// </summary>
		internal void CopyFrom( Axis other )
		{
			_crosses = other._crosses;
			_crossesAt = other._crossesAt;
			_majorGridlines = other._majorGridlines;
			_majorTickMark = other._majorTickMark;
			_minorGridlines = other._minorGridlines;
			_minorTickMark = other._minorTickMark;
			_numFmt = other._numFmt;
			_scaling = other._scaling;
			_spPr = other._spPr;
			_tickLblPos = other._tickLblPos;
			_tickLblSkip = other._tickLblSkip;
			_tickMarkSkip = other._tickMarkSkip;
			_title = other._title;
			_txPr = other._txPr;
		}

		/// <summary>
		/// Creates the concrete type through CreateInstance and copies every stored setting,
		/// calling Clone on gridlines, spPr, title and text properties; the display cache is not
		/// copied and is rebuilt on demand.
		/// </summary>
		public virtual Axis Clone()
		{
			var other = CreateInstance();
			other._axId = _axId;
			other._crossAx = _crossAx;
			other._crosses = _crosses;
			other._crossesAt = _crossesAt;
			other._majorGridlines = _majorGridlines?.Clone(_majorGridlines.Mutable);
			other._majorTickMark = _majorTickMark;
			other._minorGridlines = _minorGridlines?.Clone(_minorGridlines.Mutable);
			other._minorTickMark = _minorTickMark;
			other._numFmt = _numFmt;
			other._scaling = _scaling;
			other._spPr = _spPr?.Clone(_spPr.Mutable);
			other._tickLblPos = _tickLblPos;
			other._tickLblSkip = _tickLblSkip;
			other._tickMarkSkip = _tickMarkSkip;
			other._title = _title?.Clone();
			other._txPr = _txPr?.Clone();
			other._axPos = _axPos;
			other._delete = _delete;
			return other;
		}
		#endregion // Copy
		/// <summary>
		/// Drops the cached display format so the next GetTextFormat rebuilds it from _txPr.
		/// </summary>
		public void OnUpdatedText()
		{
			_displayedTxPr = null;
		}

		/// <summary>
		/// Merges the area's default text format into the title's text, then drops the label format
		/// cache.
		/// </summary>
		internal virtual void UpdateAreaTextFormat( ChartObject chartObject, TextFormat defaultFormat )
		{
			if ( _title != null )
			{
				_title.TextDocument = chartObject.MergeAreaTextFormat( _title.TextDocument, defaultFormat, ChartElement.AxisTitle );
			}
			OnUpdatedText();
		}

		/// <summary>
		/// Passes the other axis's title to this title's DumpData; without a title here nothing
		/// happens.
		/// </summary>
		internal virtual void DumpData( Axis axis )
		{
			if ( _title != null )
			{
				_title.DumpData( 
					axis._title);
			}
		}
	}
}
