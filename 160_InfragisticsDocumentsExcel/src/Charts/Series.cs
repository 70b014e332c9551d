using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel.Charts
{
	/// <summary>
	/// Defines the points that make up a single series in a chart.
	/// </summary>

	public class Series : ChartObject
	{
		#region Member Variables

		private CategoryAxisBinning _axisBinning;
		private BarShape? _barShape;
		private ChartBorder _border;
		private BoxAndWhiskerSettings _boxAndWhiskerSettings;
		private SeriesValues _bubbleSizes;
		private SeriesDataLabels _dataLabels;
		private DataPointCollection _dataPointCollection;
		private ErrorBars _errorBars;
		private ChartFillBase _fill;
		private GeographicMapSettings _geographicMapSettings;
		private LeaderLines _leaderLines;
		private ChartLine _line;
		private ChartBorder _markerBorder;
		private ChartFillBase _markerFill;
		private int? _markerSize;
		private SeriesName _name;
		private Series _owningSeries;
		private int _plotOrder;
		private TrendlineCollection _trendlineCollection;
		private SeriesValues _values;
		private XValues _xValues;

		private AxisGroup _axisGroup = Infragistics.Documents.Excel.Charts.AxisGroup.Primary;
		private BitValues _bits = Series.DefaultBitValues;
		private ChartType _chartType = Infragistics.Documents.Excel.Charts.ChartType.Area;
		/// <summary>
		/// -1 means "not set": Explosion reports it as 0, and ExplosionResolved falls back to
		/// DefaultPieExplosion for exploded pie and doughnut types.
		/// </summary>
		private int _explosion = -1;
		private MarkerStyle _markerStyle = Infragistics.Documents.Excel.Charts.MarkerStyle.None;
		private PictureType _pictureType = Infragistics.Documents.Excel.Charts.PictureType.Scale;
		private double _pictureUnit = 1;
		private SeriesType _type = SeriesType.Bar;

		#endregion // Member Variables

		#region ChangeInfo Infrastructure

		internal override ChangeInfo GetChangeInfo(int index) { return _ChangeInfos[index]; }

		#region BitValues

		/// <summary>
		/// Each flag is one bit of the short _bits field; new flags need a free power of two.
		/// </summary>
		[Flags]
		private enum BitValues : short
		{
			ApplyPicToEnd = 1,
			ApplyPicToFront = 2,
			ApplyPicToSides = 4,
			InvertIfNegative = 8,
			Smooth = 16,
			ShowDataLabels = 32,
			ShowWaterfallConnectorLines = 64
		}

		#endregion // BitValues

		#region Static Constructor

		static Series()
		{
			_ChangeInfos = CreateChangeInfos();

			// All flags start cleared; the constructor then turns on ShowWaterfallConnectorLines.
			DefaultBitValues = (Series.BitValues)0;
		} // Series

		#endregion // Static Constructor

		#region CreateChangeInfos

		private static ChangeInfo[] CreateChangeInfos()
		{
			// The array is sized by NextID, so every ID constant must stay below it and be unique.
			ChangeInfo[] infos = new ChangeInfo[Series.NextID];

			// NOTE: make sure names passed into the 'createChangeInfo' method match the property name

			ChangeInfo.PopulateArray( infos, ApplyPicToEndID          , CreateChangeInfo<bool                 >("ApplyPicToEnd",            ExcelChangeAction.ChartModify, (d) => d.ApplyPicToEnd,             (d, v) => d.ApplyPicToEnd = v,             null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, ApplyPicToFrontID        , CreateChangeInfo<bool                 >("ApplyPicToFront",          ExcelChangeAction.ChartModify, (d) => d.ApplyPicToFront,           (d, v) => d.ApplyPicToFront = v,           null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, ApplyPicToSidesID        , CreateChangeInfo<bool                 >("ApplyPicToSides",          ExcelChangeAction.ChartModify, (d) => d.ApplyPicToSides,           (d, v) => d.ApplyPicToSides = v,           null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, AxisBinningID            , CreateChangeInfo<CategoryAxisBinning  >("AxisBinning",              ExcelChangeAction.ChartModify, (d) => d.AxisBinning,               (d, v) => d.AxisBinning = v,               null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, AxisGroupID              , CreateChangeInfo<AxisGroup            >("AxisGroup",                ExcelChangeAction.ChartModify, (d) => d.AxisGroup,                 (d, v) => d.AxisGroup = v,                 null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, BarShapeID               , CreateChangeInfo<BarShape?            >("BarShape",                 ExcelChangeAction.ChartModify, (d) => d.BarShape,                  (d, v) => d.BarShape = v,                  null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, BorderID                 , CreateChangeInfo<ChartBorder          >("Border",                   ExcelChangeAction.ChartModify, (d) => d.Border,                    (d, v) => d.Border = v,                    null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, BoxAndWhiskerSettingsID  , CreateChangeInfo<BoxAndWhiskerSettings>("BoxAndWhiskerSettings",    ExcelChangeAction.ChartModify, (d) => d.BoxAndWhiskerSettings,     (d, v) => d.BoxAndWhiskerSettings = v,     null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, BubbleSizesID            , CreateChangeInfo<SeriesValues         >("BubbleSizes",              ExcelChangeAction.ChartModify, (d) => d.BubbleSizes,               (d, v) => d.BubbleSizes = v,               null, true, WorksheetPermissions.FormatCells                ) );
			// ChartType is set through SetEnumProperty directly, so undo and redo bypass
			// SetChartType and its combo validation.
			ChangeInfo.PopulateArray( infos, ChartTypeID              , CreateChangeInfo<ChartType            >("ChartType",                ExcelChangeAction.ChartModify, (d) => d.ChartType,                 (d, v) => d.SetEnumProperty<Series, ChartType>( d, ChartTypeID, ref d._chartType, v ), null, true, WorksheetPermissions.FormatCells ) );
			ChangeInfo.PopulateArray( infos, ErrorBarsID              , CreateChangeInfo<ErrorBars            >("ErrorBars",                ExcelChangeAction.ChartModify, (d) => d.ErrorBars,                 (d, v) => d.ErrorBars = v,                 null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, ExplosionID              , CreateChangeInfo<int                  >("Explosion",                ExcelChangeAction.ChartModify, (d) => d.Explosion,                 (d, v) => d.Explosion = v,                 null, true, WorksheetPermissions.FormatCells                ) ); 
			ChangeInfo.PopulateArray( infos, FillID                   , CreateChangeInfo<ChartFillBase        >("Fill",                     ExcelChangeAction.ChartModify, (d) => d.Fill,                      (d, v) => d.Fill = v,                      null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, GeographicMapSettingsID  , CreateChangeInfo<GeographicMapSettings>("GeographicMapSettings",    ExcelChangeAction.ChartModify, (d) => d.GeographicMapSettings,     (d, v) => d.GeographicMapSettings = v,     null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, InvertIfNegativeID       , CreateChangeInfo<bool                 >("InvertIfNegative",         ExcelChangeAction.ChartModify, (d) => d.InvertIfNegative,          (d, v) => d.InvertIfNegative = v,          null, true, WorksheetPermissions.FormatCells                ) );
         ChangeInfo.PopulateArray(infos, LeaderLinesID, CreateChangeInfo<LeaderLines>("LeaderLines", ExcelChangeAction.ChartModify, (d) => d.LeaderLines, (d, v) => d.LeaderLines = v, null, true, WorksheetPermissions.FormatCells) );
			ChangeInfo.PopulateArray( infos, LineID                   , CreateChangeInfo<ChartLine            >("Line",                     ExcelChangeAction.ChartModify, (d) => d.Line,                      (d, v) => d.Line = v,                      null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, MarkerBorderID           , CreateChangeInfo<ChartBorder          >("MarkerBorder",             ExcelChangeAction.ChartModify, (d) => d.MarkerBorder,              (d, v) => d.MarkerBorder = v,              null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, MarkerFillID             , CreateChangeInfo<ChartFillBase        >("MarkerFill",               ExcelChangeAction.ChartModify, (d) => d.MarkerFill,                (d, v) => d.MarkerFill = v,                null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, MarkerSizeID             , CreateChangeInfo<int                  >("MarkerSize",               ExcelChangeAction.ChartModify, (d) => d.MarkerSize,                (d, v) => d.MarkerSize = v,                null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, MarkerStyleID            , CreateChangeInfo<MarkerStyle          >("MarkerStyle",              ExcelChangeAction.ChartModify, (d) => d.MarkerStyle,               (d, v) => d.MarkerStyle = v,               null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, NameID                   , CreateChangeInfo<SeriesName           >("Name",                     ExcelChangeAction.ChartModify, (d) => d.Name,                      (d, v) => d.Name = v,                      null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, OwningSeriesID           , CreateChangeInfo<Series               >("OwningSeries",             ExcelChangeAction.ChartModify, (d) => d.OwningSeries,              (d, v) => d.OwningSeries = v,              null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, PictureTypeID            , CreateChangeInfo<PictureType          >("PictureType",              ExcelChangeAction.ChartModify, (d) => d.PictureType,               (d, v) => d.PictureType = v,               null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, PictureUnitID            , CreateChangeInfo<double               >("PictureUnit",              ExcelChangeAction.ChartModify, (d) => d.PictureUnit,               (d, v) => d.PictureUnit = v,               null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, PlotOrderID              , CreateChangeInfo<int                  >("PlotOrder",                ExcelChangeAction.ChartModify, (d) => d.PlotOrder,                 (d, v) => d.PlotOrder = v,                 null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, ShowDataLabelsID         , CreateChangeInfo<bool                 >("ShowDataLabels",           ExcelChangeAction.ChartModify, (d) => d.ShowDataLabels,            (d, v) => d.ShowDataLabels = v,            null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, ShowWaterfallConnectorLinesID, CreateChangeInfo<bool             >("ShowWaterfallConnectorLines", ExcelChangeAction.ChartModify, (d) => d.ShowWaterfallConnectorLines, (d, v) => d.ShowWaterfallConnectorLines = v, null, true, WorksheetPermissions.FormatCells             ) );
			ChangeInfo.PopulateArray( infos, SmoothID                 , CreateChangeInfo<bool                 >("Smooth",                   ExcelChangeAction.ChartModify, (d) => d.Smooth,                    (d, v) => d.Smooth = v,                    null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, TypeID                   , CreateChangeInfo<SeriesType           >("Type",                     ExcelChangeAction.ChartModify, (d) => d.Type,                      (d, v) => d.Type = v,                      null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, XValuesID                , CreateChangeInfo<XValues              >("XValues",                  ExcelChangeAction.ChartModify, (d) => d.XValues,                   (d, v) => d.XValues = v,                   null, true, WorksheetPermissions.FormatCells                ) );
			ChangeInfo.PopulateArray( infos, ValuesID                 , CreateChangeInfo<SeriesValues         >("Values",                   ExcelChangeAction.ChartModify, (d) => d.Values,                    (d, v) => d.Values = v,                    null, true, WorksheetPermissions.FormatCells                ) );

			return infos;
		}

		#endregion // CreateChangeInfos

		#region CreateChangeInfo

		private static ChangeInfo CreateChangeInfo<TValue>( string name, ExcelChangeAction changeType, Func<Series, TValue> getter, Action<Series, TValue> setter, Action<Series, TValue> setterCore = null, bool isUndoable = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells )
		{
			return new ChangeInfo<Series, TValue>( name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired, false, null, null );
		}

		#endregion // CreateChangeInfo

		#endregion // ChangeInfo Infrastructure

		#region Constructor

		/// <summary>
		/// Starts from the chart's type so a new series matches the chart; with no chart it keeps
		/// the Area and Bar field defaults. Waterfall connector lines default to on.
		/// </summary>
		internal Series( IChartObject owner ) : base( owner )
		{
			this.SetBit( BitValues.ShowWaterfallConnectorLines, true );

			WorksheetChart chart = owner.Chart;
			if ( chart != null )
			{
				this._chartType = chart.ChartType;
				// Type is derived from the chart type rather than set independently, keeping the
				// two consistent at creation.
				this._type = Utilities.ToSeriesType( this._chartType );
			}

			ChartType chartType = this._chartType;
			if ( chartType == ChartType.PieExploded ||
				chartType == ChartType.Pie3DExploded ||
				chartType == ChartType.DoughnutExploded )
			{
				// Matches DefaultPieExplosion, but it is written to the field, so the series
				// stores an explicit explosion rather than relying on ExplosionResolved.
				const int explosion = 10;
				this._explosion = explosion;
			}
		} 

		#endregion // Constructor

		#region Base Class Overrides

		#region ·NormalReferenceImpl

		/// <summary>
		/// Stops at the first part that references the region; the order only affects speed.
		/// </summary>
		internal override bool IsReferencingAnythingInRegionImpl( Worksheet ws, WorksheetRegionAddress region )
		{
			if ( this._name != null && this._name.IsReferencingAnythingInRegionImpl( ws, region ) )
				return true;

			if ( this._values != null && this._values.IsReferencingAnythingInRegionImpl( ws, region ) )
				return true;

			if ( this._xValues != null && this._xValues.IsReferencingAnythingInRegionImpl( ws, region ) )
				return true;

			if ( this._bubbleSizes != null && this._bubbleSizes.IsReferencingAnythingInRegionImpl( ws, region ) )
				return true;

			if ( this._trendlineCollection != null && this._trendlineCollection.IsReferencingAnythingInRegionImpl( ws, region ) )
				return true;

			if ( this._dataLabels != null && this._dataLabels.IsReferencingAnythingInRegionImpl( ws, region ) )
				return true;

			if ( this._dataPointCollection != null && this._dataPointCollection.IsReferencingAnythingInRegionImpl( ws, region ) )
				return true;

			return false;
		}
		#endregion // ·NormalReferenceImpl

		#region ·IterateFormulasImpl

		/// <summary>
		/// All formulas are reported against this series' sheet, including those of child
		/// collections through their own iterators.
		/// </summary>
		internal override void IterateFormulasImpl( System.Action<Sheet, Formula> callback )
		{
			Sheet sheet = this.Sheet;

			if ( this._name != null && this._name._formula != null )
				callback( sheet, (Formula)this._name._formula );

			if ( this._values != null && this._values._formula != null )
				callback( sheet, (Formula)this._values._formula );

			if ( this._xValues != null && this._xValues._formula != null )
				callback( sheet, (Formula)this._xValues._formula );

			if ( this._bubbleSizes != null && this._bubbleSizes._formula != null )
				callback( sheet, (Formula)this._bubbleSizes._formula );

			if ( this._trendlineCollection != null )
				this._trendlineCollection.IterateFormulasImpl(callback);

			if ( this._dataLabels != null )
				this._dataLabels.IterateFormulasImpl(callback);

			if ( this._dataPointCollection != null )
				this._dataPointCollection.IterateFormulasImpl(callback);
		}

		#endregion // ·IterateFormulasImpl

		#region ·OnShiftRegionImpl

		/// <summary>
		/// Each property passes its own ID so the recorded change can be undone for that property
		/// in UndoShiftImpl.
		/// </summary>
		internal override void OnShiftRegionImpl( Action<IChartObject, object> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride )
		{
			if ( this._name != null && this._name._formula != null )
				this._name.OnShift( this, Series.NameID, callback, shiftOperation, operationOverride );

			if ( this._values != null && this._values._formula != null )
				this._values.OnShift( this, Series.ValuesID, callback, shiftOperation, operationOverride );

			if ( this._xValues != null && this._xValues._formula != null )
				this._xValues.OnShift( this, Series.XValuesID, callback, shiftOperation, operationOverride );

			if ( this._bubbleSizes != null && this._bubbleSizes._formula != null )
				this._bubbleSizes.OnShift( this, Series.BubbleSizesID, callback, shiftOperation, operationOverride );

			if ( this._trendlineCollection != null )
				this._trendlineCollection.OnShiftRegionImpl( callback, shiftOperation, operationOverride );

			if ( this._dataLabels != null )
				this._dataLabels.OnShiftRegionImpl( callback, shiftOperation, operationOverride );

			if ( this._dataPointCollection != null )
				this._dataPointCollection.OnShiftRegionImpl( callback, shiftOperation, operationOverride );
		}

		#endregion // ·OnShiftRegionImpl

		#region ·UndoShiftImpl

		/// <summary>
		/// context is expected to be a Tuple of property ID and a string, as produced when a
		/// shifted reference was recorded; any other shape, or an ID whose property is now null,
		/// yields null.
		/// </summary>
		internal override object UndoShiftImpl( object context )
		{
			Tuple<int, string> propContext = context as Tuple<int, string>;

			if ( propContext != null )
			{
				switch ( propContext.Item1 )
				{
					case Series.BubbleSizesID:
						if ( this._bubbleSizes != null )
							return this._bubbleSizes.UndoShift( propContext.Item1, propContext.Item2 );

						break;

					case Series.NameID:
						if ( this._name != null )
							return this._name.UndoShift( propContext.Item1, propContext.Item2 );

						break;

					case Series.ValuesID:
						if ( this._values != null )
							return this._values.UndoShift( propContext.Item1, propContext.Item2 );

						break;

					case Series.XValuesID:
						if ( this._xValues != null )
							return this._xValues.UndoShift( propContext.Item1, propContext.Item2 );

						break;
				}
			}

			return null;
		}

		#endregion // ·UndoShiftImpl

		#region ·VerifyFormulasImpl

		/// <summary>
		/// The shown checks clear a reference only when its formula's sheet is the removed
		/// worksheet; child collections verify their own references.
		/// </summary>
		internal override void VerifyFormulasImpl( Worksheet removedWorksheet )
		{
			// if a reference for a property was a formula that references cells on the removed
			// worksheet, the ChartObject that contained that property (and any of its sub objects)
			// would also have been removed. So we just have to verify each property reference
			// and remove it if its worksheet reference references the removed sheet.

			if ( this._name != null && this._name._formula != null && this._name._formula.Sheet == removedWorksheet )
				this._name = null;

			if ( this._xValues != null && this._xValues._formula != null && this._xValues._formula.Sheet == removedWorksheet )
				this._xValues = null;

			if ( this._bubbleSizes != null && this._bubbleSizes._formula != null && this._bubbleSizes._formula.Sheet == removedWorksheet )
				this._bubbleSizes = null;

			if ( this._trendlineCollection != null)
				this._trendlineCollection.VerifyFormulasImpl(removedWorksheet);

			if ( this._dataLabels != null)
				this._dataLabels.VerifyFormulasImpl(removedWorksheet);

			if ( this._dataPointCollection != null)
				this._dataPointCollection.VerifyFormulasImpl(removedWorksheet);
		} 
		#endregion // ·VerifyFormulasImpl

		#endregion // Base Class Overrides

		#region Public Properties

		#region ApplyPicToEnd

		/// <summary>
		/// Gets or sets a value which determines whether pictures are applied to the end
		/// of the bar or column when invert if negative is set to false.
		/// </summary>
		public bool ApplyPicToEnd
		{
			get { return this.GetBit( BitValues.ApplyPicToEnd ); }
			set { this.SetBooleanProperty( ApplyPicToEndID, BitValues.ApplyPicToEnd, value ); }
		} 
		#endregion // ApplyPicToEnd

		#region ApplyPicToFront

		/// <summary>
		/// Gets or sets a value which determines whether pictures are applied to the front
		/// of the bar or column when invert if negative is set to false.
		/// </summary>
		public bool ApplyPicToFront
		{
			get { return this.GetBit( BitValues.ApplyPicToFront ); }
			set { this.SetBooleanProperty( ApplyPicToFrontID, BitValues.ApplyPicToFront, value ); }
		} 
		#endregion // ApplyPicToFront

		#region ApplyPicToSides

		/// <summary>
		/// Gets or sets a value which determines whether pictures are applied to the sides
		/// of the bar or column when invert if negative is set to false.
		/// </summary>
		public bool ApplyPicToSides
		{
			get { return this.GetBit( BitValues.ApplyPicToSides ); }
			set { this.SetBooleanProperty( ApplyPicToSidesID, BitValues.ApplyPicToSides, value ); }
		} 
		#endregion // ApplyPicToSides

		#region AxisBinning Property

		/// <summary>
		/// Gets or sets the <see cref="CategoryAxisBinning"/> object that defines the properties
		/// for binning the series into categories. This property applies in histogram, pareto and 
		/// box and whisker charts.
		/// </summary>
		public CategoryAxisBinning AxisBinning
		{
			get { return this._axisBinning; }
			set
			{
				if ( this._axisBinning != value )
					this.SetProperty( this, AxisBinningID, ref this._axisBinning, value );
			}
		}
		#endregion // AxisBinning  

		#region AxisGroup

		/// <summary>
		/// Gets or sets the <see cref="AxisGroup">value axis group</see> to which the series is charted.
		/// </summary>
		public AxisGroup AxisGroup
		{
			get { return this._axisGroup; }
			set
			{
				if ( this._axisGroup != value )
				{
					Utilities.VerifyEnumValue( value );

					WorksheetChart chart = this.Chart;

					// Combo rules are skipped while the chart is initializing, so loaded files are
					// accepted as they are.
					if ( chart != null && !this.IsInitializing )
					{
						var result = ComboChartGroupValidator.ValidateAxisGroup( this, chart.SeriesCollection, value );
						
						if ( !result.IsValid )
							throw result.Exception;
					}

					// A transaction is opened only when moving to the secondary group on a chart,
					// so the property change and the secondary axes that EnsureSecondaryAxes may
					// create form one undoable unit.
					object transaction = chart != null && value == AxisGroup.Secondary ? this.OnTransactionalChangeBegin( ExcelChangeAction.ChartModify ) : null;

					this.SetEnumProperty<Series, AxisGroup>( this, AxisGroupID, ref this._axisGroup, value );

					// The stored value is tested rather than the argument, so secondary axes are
					// created only if SetEnumProperty actually stored Secondary.
					if ( this._axisGroup == Infragistics.Documents.Excel.Charts.AxisGroup.Secondary && chart != null )
						chart.EnsureSecondaryAxes();

					// Called even when no transaction was begun; the argument is then null.
					this.OnTransactionalChangeEnd( transaction );
				}
			}
		} 
		#endregion // AxisGroup

		#region BarShape

		/// <summary>
		/// Gets or sets the <see cref="Charts.BarShape"/> value that determines the shape of the bar or column in a bar or column chart.  Set to null to use the default value of the chart.
		/// </summary>
		public BarShape? BarShape
		{
			get { return this._barShape; }
			set
			{
				if ( this._barShape != value )
					this.SetProperty( this, BarShapeID, ref this._barShape, value );
			}
		} 
		#endregion // BarShape

		#region BarShapeResolved

		/// <summary>
		/// Gets the bar shape used for the series, falling back to the chart's default when <see cref="BarShape"/> is not set.
		/// </summary>
		public BarShape BarShapeResolved
		{
			// Without a chart there is no chart default, so Box is used.
			get { return this._barShape == null ? 
				( this.Chart == null ? Infragistics.Documents.Excel.Charts.BarShape.Box : this.Chart.DefaultBarShape ) : 
				this._barShape.Value; }
		}

		#endregion // BarShapeResolved

		#region Border

		/// <summary>
		/// Gets or sets the <see cref="ChartBorder"/> that defines the border of a chart series.
		/// </summary>
		public ChartBorder Border
		{
			get { return this._border; }
			set
			{
				if ( this._border != value )
				{
					// The new object is verified and attached before the old one is detached, so a
					// foreign object throws in VerifyOwner while the current border stays
					// attached.
					if ( value != null )
					{
						VerifyOwner( value.Owner, this.Owner );
						value.Initialize( this );
					}

					if (this._border != null)
						this._border.Initialize(null);

					this.SetProperty( this, BorderID, ref this._border, value );
				}
			}
		} 
		#endregion // Border

		#region BoxAndWhiskerSettings Property

		/// <summary>
		/// Gets or sets the <see cref="Documents.Excel.Charts.BoxAndWhiskerSettings"/> object that defines the properties
		/// for a box-and-whisker series.
		/// </summary>
		public BoxAndWhiskerSettings BoxAndWhiskerSettings
		{
			get { return this._boxAndWhiskerSettings; }
			set
			{
				if ( this._boxAndWhiskerSettings != value )
					this.SetProperty( this, BoxAndWhiskerSettingsID, ref this._boxAndWhiskerSettings, value );
			}
		}
		#endregion // BoxAndWhiskerSettings 

		#region BubbleSizes

		/// <summary>
		/// Gets or sets the <see cref="SeriesValues"/> containing the numeric data that determines the size of each bubble in a bubble chart.
		/// </summary>
		public SeriesValues BubbleSizes
		{
			get { return this._bubbleSizes; }
			set
			{
				// The owner is attached only for a new, non-null value, but SetProperty is called
				// even when the value is unchanged.
				if ( this._bubbleSizes != value && value != null )
					value.InitializeOwner( this );

				this.SetProperty( this, BubbleSizesID, ref this._bubbleSizes, value );
			}
		} 
		#endregion // BubbleSizes

		#region ChartType
		/// <summary>
		/// Specifies the type of chart to be used when the associated series is not a component within a combination chart and is therefore not
		/// controlled by a <see cref="ComboChartGroup"/> object - such as the <see cref="ComboChartGroup.PrimaryGroup"/> or <see cref="ComboChartGroup.SecondaryGroup"/>.
		/// </summary>
		/// <seealso cref="WorksheetChart.ChartType"/>
		public ChartType ChartType
		{
			get
			{
				return this._chartType;
			}
			set
			{
				this.SetChartType(value, true);
			}
		}

		internal void SetChartType(ChartType value, bool validate)
		{
			if (this._chartType != value)
			{
				WorksheetChart chart = this.Chart;
				Charts.ChartTypeValidationResult chartTypeValidationResult = null;

				// A true result from ValidateChartType_ChartEx means the chart is a special
				// (chart-ex) type and this series value is already accepted, so the combo and
				// non-combo checks below are skipped; a value it rejects throws inside it.
				if (validate && chart != null && false == chart.IsInitializing && 
						false == ValidateChartType_ChartEx(value, chart.ChartType))
				{
					bool isComboChart = chart.ChartType == ChartType.Combo;
					// Outside a combo chart a series may only carry the chart's own type.
					if (value != chart.ChartType && false == isComboChart)
						throw new Exception(Utilities.GetString("LE_Series_ChartType_NonCombo", chart.ChartType, value));

					if (isComboChart && false == WorksheetChart.IsValidForComboChart(value))
						throw new Exception(Utilities.GetString("LE_Series_ChartType_InvalidForComboChart", value));

					if (isComboChart)
					{
						chartTypeValidationResult = ComboChartGroupValidator.ValidateChartType(this, chart.SeriesCollection, value, this.AxisGroup);

						if (chartTypeValidationResult.Exception != null)
							throw chartTypeValidationResult.Exception;
					}
				}

				// The chart type is stored before Type is set, so Type's own combo checks see the
				// new chart type and, finding it compatible, do not call back into SetChartType.
				this.SetEnumProperty<Series, ChartType>(this, ChartTypeID, ref this._chartType, value);
				this.Type = Utilities.ToSeriesType(value);

				// The result exists only for a validated combo change. Either the other affected
				// series are switched too, without renvozoation to avoid repeated checks and
				// recursion, or this series is moved to the axis group the validator picked.
				if (chartTypeValidationResult != null)
				{
					if (chartTypeValidationResult.Affected != null)
					{
						foreach (Series seriesEx in chartTypeValidationResult.Affected)
							seriesEx.SetChartType(value, false);
					}
					else if (chartTypeValidationResult.AdjustedAxisGroup != null)
						this.AxisGroup = chartTypeValidationResult.AdjustedAxisGroup.Value;
				}
			}
		}

		/// <summary>
		/// Returns true when the chart is a special type and the series value fits it, false when
		/// the chart type is not listed here, and throws when the chart is special but the value is
		/// not allowed. For example, a Histogram chart accepts only ColumnClustered, while Pareto
		/// accepts ColumnClustered or Pareto.
		/// </summary>
		private bool ValidateChartType_ChartEx(ChartType seriesValue, ChartType chartValue)
		{
			bool handled = true;
			bool result = false;

			switch (chartValue)
			{
				case ChartType.Histogram:
					result = true;
					handled = seriesValue == ChartType.ColumnClustered;
					break;

				case ChartType.Pareto:
					result = true;
					handled = ( seriesValue == ChartType.ColumnClustered ) || ( seriesValue == ChartType.Pareto );
					break;

				case ChartType.BoxAndWhisker:
				case ChartType.Sunburst:
				case ChartType.Treemap:
				case ChartType.Waterfall:
				case ChartType.Funnel:
				case ChartType.RegionMap:
					result = true;
					handled = seriesValue == chartValue;
					break;
			}

			if (false == handled)
				throw new Exception(Utilities.GetString("LE_Series_ChartType_ChartEx", seriesValue, chartValue));

			return result;
		}
		#endregion //ChartType

		#region DataLabels

		/// <summary>
		/// Gets an instance of the <see cref="SeriesDataLabels"/> object that contains the formatting
		/// options for the series. Accessing this property for the first time will create a new label.
		/// </summary>
		public SeriesDataLabels DataLabels
		{
			get
			{
				// Created on first read with its Show flags written explicitly, so reading this
				// property alone changes what gets saved.
				if ( this._dataLabels == null )
				{
					this._dataLabels = new SeriesDataLabels(this);
					this.InitializeDefaultLabelProps(this._dataLabels);
				}

				return this._dataLabels;
			}
		}

		/// <summary>
		/// Each flag still at Default is fixed to a concrete value: everything False except
		/// ShowValue, which becomes True. Flags already set are left alone.
		/// </summary>
		private void InitializeDefaultLabelProps(DataLabel label)
		{
			// Persist the default properties, since we are persisting the label itself.
			if (label.ShowBubbleSize == ExcelDefaultableBoolean.Default)
				label.ShowBubbleSize = ExcelDefaultableBoolean.False;

			if (label.ShowCategoryName == ExcelDefaultableBoolean.Default)
				label.ShowCategoryName = ExcelDefaultableBoolean.False;

			if (label.ShowLegendKey == ExcelDefaultableBoolean.Default)
				label.ShowLegendKey = ExcelDefaultableBoolean.False;

			if (label.ShowPercentage == ExcelDefaultableBoolean.Default)
				label.ShowPercentage = ExcelDefaultableBoolean.False;

			if (label.ShowRange == ExcelDefaultableBoolean.Default)
				label.ShowRange = ExcelDefaultableBoolean.False;

			if (label.ShowSeriesName == ExcelDefaultableBoolean.Default)
				label.ShowSeriesName = ExcelDefaultableBoolean.False;

			if (label.ShowValue == ExcelDefaultableBoolean.Default)
				label.ShowValue = ExcelDefaultableBoolean.True;
		}

		#endregion // DataLabels

		#region DataPointCollection

		/// <summary>
		/// Gets an instance of the <see cref="DataPointCollection"/> object that contains a collection of <see cref="DataPoint"/> objects for the series.
		/// </summary>
		public DataPointCollection DataPointCollection
		{
			get
			{
				// Created lazily, and never cleared here once created.
				if ( this._dataPointCollection == null )
					this._dataPointCollection = new DataPointCollection(this);

				return this._dataPointCollection;
			}
		} 
		#endregion // DataPointCollection

		#region ErrorBars

		/// <summary>
		/// Gets or sets an instance of the <see cref="Infragistics.Documents.Excel.Charts.ErrorBars"/> object that represents error bar in a chart.
		/// </summary>
		public ErrorBars ErrorBars
		{
			get { return this._errorBars; }
			set
			{
				ErrorBars oldValue = this._errorBars;

				if ( value != oldValue )
				{
					if ( value != null )
					{
						VerifyOwner( value.Owner, this.Owner );
						value.Initialize( this );
					}

					if ( oldValue != null )
						oldValue.Initialize( null );

					this.SetProperty( this, ErrorBarsID, ref this._errorBars, value );
				}
			}
		} 
		#endregion // ErrorBars

		#region Explosion

		/// <summary>
		/// Gets or sets a value indicating how much the point is exploded out from the pie or doughnut chart. 
		/// </summary>
		/// <remarks>
		/// <p>Explosion does not apply to pie of pie and bar of pie types.</p>
		/// <p>The default value of 0 means that explosion is not set. As such, it will fall back to the 
		/// <see cref="Series.ChartType"/> property which if set to <see cref="ChartType.PieExploded"/> will
		/// have an explosion of 10 if the value of this property is 0, meaning not set. Setting this property
		/// will override this default behavior. For example, if the <see cref="Series.ChartType"/> is set to
		/// PieExploded and you would like to not explode the points, you can set the Explosion property to 0.
		/// This will persist in Excel correctly.</p>
		/// </remarks>
		public int Explosion
		{
			get
			{
				if (this._explosion < 0)
					return 0;

				return this._explosion;
			}
			set
			{
				if (this._explosion != value)
				{
					this.SetProperty(this, ExplosionID, ref this._explosion, value, v =>
					{
						// -1 is accepted so the "not set" state can be restored, for example by
						// undo; anything below -1 or above MaxPieExplosion (400) is rejected.
						if (v < -1 || v > Series.MaxPieExplosion)
							throw new ArgumentOutOfRangeException("value", Utilities.GetString("LE_Series_Explosion_OutOfRange"));
					});
				}
			}
		}

		// This is required in some places to correctly determine whether an exploded pie chart is valid and should be saved in the file.
		internal int? ExplosionResolved
		{
			get
			{
				// When the explosion is negative, it indicates that it has not been explicitly set and should use the default value.
				if (this._explosion >= 0)
					return this._explosion;

				ChartType chartType = this.ChartType;
				if (chartType == ChartType.PieExploded ||
					chartType == ChartType.Pie3DExploded ||
					chartType == ChartType.DoughnutExploded)
				{
					return Series.DefaultPieExplosion;
				}

				// Null tells callers that no explosion applies at all, which differs from an
				// explicit 0.
				return null;
			}
		}
		#endregion // Explosion

		#region Fill

		/// <summary>
		/// Gets or sets the <see cref="ChartFillBase"/> that defines the fill of a chart series.
		/// </summary>
		public ChartFillBase Fill
		{
			get { return this._fill; }
			set
			{
				if ( this._fill != value )
				{
					if ( value != null )
					{
						VerifyOwner( value.Owner, this.Owner );
						value.Initialize( this );
					}

					if (this._fill != null)
						this._fill.Initialize(null);

					this.SetProperty( this, FillID, ref this._fill, value );
				}
			}
		} 
		#endregion // Fill

		#region GeographicMapSettings

		/// <summary>
		/// Gets or sets the <see cref="Documents.Excel.Charts.GeographicMapSettings"/> object that defines the properties
		/// for a series in a geographic map.
		/// </summary>
		public GeographicMapSettings GeographicMapSettings
		{
			get { return this._geographicMapSettings;}
			set
			{
				if ( this._geographicMapSettings != value )
					this.SetProperty( this, GeographicMapSettingsID, ref this._geographicMapSettings, value );
			}
		} 
		#endregion // GeographicMapSettings

		#region InvertIfNegative

		/// <summary>
		/// Gets or sets a value which determines whether the bar or column will use a 
		/// different fill if it represents a negative value. This only applies to bar and column charts.
		/// </summary>
		public bool InvertIfNegative
		{
			get { return this.GetBit( BitValues.InvertIfNegative ); }
			set { this.SetBooleanProperty( InvertIfNegativeID, BitValues.InvertIfNegative, value ); }
		} 
		#endregion // InvertIfNegative

		#region LeaderLines

		/// <summary>
		/// Gets or sets the <see cref="LeaderLines"/> that define leader lines for <see cref="DataLabel"/>.
		/// </summary>
		public LeaderLines LeaderLines
		{
			get { return this._leaderLines; }
			set
			{
				LeaderLines oldValue = this._leaderLines;
				if (value != oldValue)
				{
					if (value != null)
					{
						// Leader lines must be unowned or already owned by this series, not just
						// share the same owner as other formatting objects; any other owner
						// throws.
						if (value.Owner != null && value.Owner != this)
							throw new ArgumentException();

						value.Initialize(this);
					}

                    if (oldValue != null)
						oldValue.Initialize(null);

					this.SetProperty(this, LeaderLinesID, ref this._leaderLines, value);
				}
			}
		} 
		#endregion // LeaderLines

		#region Line

		/// <summary>
		/// Gets or sets the <see cref="ChartLine"/> that defines the line of a chart series.
		/// </summary>
		public ChartLine Line
		{
			get { return this._line; }
			set
			{
				if ( this._line != value )
				{
					if ( value != null )
					{
						VerifyOwner( value.Owner, this.Owner );
						value.Initialize( this );
					}

					if (this._line != null)
						this._line.Initialize(null);

					this.SetProperty( this, LineID, ref this._line, value );
				}
			}
		} 
		#endregion // Line

		#region MarkerBorder

		/// <summary>
		/// Gets or sets the <see cref="ChartBorder"/> that defines the border of markers on a chart series.
		/// </summary>
		public ChartBorder MarkerBorder
		{
			get { return this._markerBorder; }
			set
			{
				if ( this._markerBorder != value )
				{
					if ( value != null )
					{
						VerifyOwner( value.Owner, this.Owner );
						value.Initialize( this );
					}

					if (this._markerBorder != null)
						this._markerBorder.Initialize(null);

					this.SetProperty( this, MarkerBorderID, ref this._markerBorder, value );
				}
			}
		} 
		#endregion // MarkerBorder

		#region MarkerFill

		/// <summary>
		/// Gets or sets the <see cref="ChartFill"/> that defines the fill for markers of a chart series.
		/// </summary>
		public ChartFillBase MarkerFill
		{
			get { return this._markerFill; }
			set
			{
				if ( this._markerFill != value )
				{
					if ( value != null )
					{
						VerifyOwner( value.Owner, this.Owner );
						value.Initialize( this );
					}

					if (this._markerFill != null)
						this._markerFill.Initialize(null);

					this.SetProperty( this, MarkerFillID, ref this._markerFill, value );
				}
			}
		} 
		#endregion // MarkerFill

		#region MarkerSize

		/// <summary>
		/// Gets or sets a value that determines the size for markers displayed in the series.
		/// </summary>
		public int MarkerSize
		{
			get
			{
				if ( !this._markerSize.HasValue )
					return DefaultMarkerSize;

				return this._markerSize.Value;
			}
			set
			{
				// An unset size always passes this check, so assigning 5 to a fresh series still
				// records a change and makes the size explicit in MarkerSizeResolved.
				if ( !this._markerSize.HasValue || value != this._markerSize.Value )
				{
					// The undo record needs a plain int, so the resolved value (DefaultMarkerSize,
					// 5, when never set) stands in as the old value; the nullable field is
					// assigned only after SetProperty succeeds, so once set it stays explicit even
					// if set to 5.
					int currentValue = this.MarkerSize;
					this.SetProperty( this, MarkerSizeID, ref currentValue, value );
					this._markerSize = currentValue;
				}
			}
		} 

		internal int? MarkerSizeResolved { get { return this._markerSize; } }
		#endregion // MarkerSize

		#region MarkerStyle

		/// <summary>
		/// Gets or sets a value that determines the appearance of markers for the series.
		/// </summary>
		public MarkerStyle MarkerStyle
		{
			get { return this._markerStyle; }
			set
			{
				if ( value != this._markerStyle )
					this.SetEnumProperty<Series, MarkerStyle>( this, MarkerStyleID, ref this._markerStyle, value );
			}
		} 

		/// <summary>
		/// Automatic becomes Circle for chart types that show markers and None for the rest;
		/// explicit styles are returned unchanged.
		/// </summary>
		internal MarkerStyle MarkerStyleResolved
		{
			get
			{
				if ( this._markerStyle == Infragistics.Documents.Excel.Charts.MarkerStyle.Automatic )
				{
					if ( WorksheetChart.HasMarkers( this.ChartType ) )
						return Infragistics.Documents.Excel.Charts.MarkerStyle.Circle;

					return Infragistics.Documents.Excel.Charts.MarkerStyle.None;
				}

				return this._markerStyle;
			}
		}

		#endregion // MarkerStyles

		#region Name

		/// <summary>
		/// Gets or sets the name reference for the series.
		/// </summary>
		public SeriesName Name
		{
			get { return this._name; }
			set
			{
				if ( this._name != value )
					this.SetProperty( this, NameID, ref this._name, value );
			}
		} 
		#endregion // Name

		#region OwningSeries

		/// <summary>
		/// Gets or sets a reference to a ColumnClustered <see cref="Series"/> object for this Pareto chart line.
		/// </summary>
		/// <remarks>
		/// NOTE:
		/// WorksheetChart.Series collection still holds both the bar and line
		/// series, so this reference is needed when changing chart type to
		/// Pareto.
		/// </remarks>
		public Series OwningSeries
		{
			get { return this._owningSeries; }
			set
			{
				// A series can never own itself. Outside initialization, the owner may only be set
				// on a Pareto line series in a Pareto chart, and must be a ColumnClustered series;
				// null passes the second check so the link can be cleared.
				if ( this._owningSeries != value )
				{
					string message = null;
					if ( object.ReferenceEquals( value, this ) )
					{
						message = Utilities.GetString( "LE_Series_OwningSeries_Same" );
					}
					else
					{
						WorksheetChart chart = this.Chart;

						// Not checked during load, because chart and series types may not all be
						// assigned yet.
						if ( chart != null && !chart.IsInitializing )
						{
							if ( !( chart.ChartType == ChartType.Pareto && this.ChartType == ChartType.Pareto ) )
							{
								message = Utilities.GetString( "LE_Series_OwningSeries_NotParetoLine" );
							}
							else if ( value != null && value.ChartType != ChartType.ColumnClustered )
							{
								message = Utilities.GetString( "LE_Series_OwningSeries_NotClusteredColumn" );
							}
						}
					}

					if ( !String.IsNullOrEmpty( message ) )
					{
						Exception ex = new Exception( message );
						throw ex;
					}

					this.SetProperty( this, OwningSeriesID, ref this._owningSeries, value );
				}
			}
		} 
		#endregion // OwningSeries

		#region PictureType

		/// <summary>
		/// Gets or sets a value that defines how pictures are added to your chart.
		/// </summary>
		public PictureType PictureType
		{
			get { return this._pictureType; }
			set
			{
				if ( value != this._pictureType )
					this.SetEnumProperty<Series, PictureType>( this, PictureTypeID, ref this._pictureType, value );
			}
		} 
		#endregion // PictureType

		#region PictureUnit

		/// <summary>
		/// Gets or sets a value that defines the number of pictures used to fill each data point in a bar or column chart.
		/// </summary>
		/// <remarks>
		/// <p>PictureUnit specifies the number of pictures added to the chart. For example, if PictureUnit is set to 5, each picture
		/// is used to represent 20% of the data point value. If the picture is set to Stack and fewer than (i.e. 4) pictures are
		/// required to fill the data point, Excel adds portions of another picture. If you are unsure of how many pictures
		/// will be needed, you can set PictureUnit to zero or less. Excel then reduces or increases the size of the last 
		/// picture which otherwise would have looked distorted.</p>
		/// <p>If PictureUnit is set to zero or less, the corresponding XML node is removed because Excel ignores anyway
		/// the negative or zero values. The minimum negative value that can be stored for PictureUnit is -255 because this
		/// is what's supported in Excel as well.</p>
		/// </remarks>
		/// <seealso cref="PictureType"/>
		public double PictureUnit
		{
			get { return this._pictureUnit; }
			set
			{
				if ( value != this._pictureUnit )
					this.SetProperty( this, PictureUnitID, ref this._pictureUnit, value );
			}
		} 
		#endregion // PictureUnit

		#region PlotOrder

		/// <summary>
		/// Returns or sets the plot order for the series. This property is relevant only for surface, pie and doughnut charts.
		/// </summary>
		/// <remarks>
		/// <p>Keep in mind that Microsoft Excel differentiates this property for surface charts and pie charts. For pie charts,
		/// the first pie or doughnut slice is the one which is at the left or at the top, if it's a doughnut. Going clockwise, each
		/// slice's plot order is 2, 3, etc.</p>
		/// <p>For surface charts, the first surface is the bottom one and the next one's plot order is 2, 3, etc.</p>
		/// </remarks>
		public int PlotOrder
		{
			get { return this._plotOrder; }
			set
			{
				if ( value != this._plotOrder )
				{
					// Negative plot orders are rejected inside SetProperty's validator.
					this.SetProperty( this, PlotOrderID, ref this._plotOrder, value, v =>
					{
						if ( v < 0 )
							throw new ArgumentOutOfRangeException();
					} );
				}
			}
		} 
		#endregion // PlotOrder

		#region ShowDataLabels

		/// <summary>
		/// Gets or sets a value that determines whether data labels are shown.
		/// </summary>
		/// <remarks>
		/// If ShowDataLabels property is set to true, the DataLabels property gets
		/// read automatically which causes the creation of the DataLabel object.
		/// For more information <see cref="Series.DataLabels"/> property.
		/// </remarks>
		public bool ShowDataLabels
		{
			get { return this.GetBit( BitValues.ShowDataLabels ); }
			set { this.SetBooleanProperty( ShowDataLabelsID, BitValues.ShowDataLabels, value ); }
		} 
		#endregion // ShowDataLabels

		#region ShowWaterfallConnectorLines

		/// <summary>
		/// Gets or sets a value that determines whether Connector Line is shown in a waterfall chart.
		/// </summary>
		public bool ShowWaterfallConnectorLines
		{
			get { return this.GetBit( BitValues.ShowWaterfallConnectorLines ); }
			set { this.SetBooleanProperty( ShowWaterfallConnectorLinesID, BitValues.ShowWaterfallConnectorLines, value ); }
		} 
		#endregion // ShowWaterfallConnectorLines

		#region Smooth

		/// <summary>
		/// Gets or sets a value that determines whether line series is plotted as smooth.
		/// </summary>
		public bool Smooth
		{
			get { return this.GetBit( BitValues.Smooth ); }
			set { this.SetBooleanProperty( SmoothID, BitValues.Smooth, value ); }
		}

		/// <summary>
		/// Smooth scatter types are always smooth, whatever the Smooth bit says.
		/// </summary>
		internal bool SmoothResolved
		{
			get
			{
				ChartType chartType = this.ChartType;
				if (chartType == ChartType.XYScatterSmooth || 
						chartType == ChartType.XYScatterSmoothNoMarkers)
					return true;

				return this.Smooth;
			}
		}

		#endregion // Smooth

		#region TrendlineCollection

		/// <summary>
		/// Gets an instance of the <see cref="TrendlineCollection"/> object that contains a 
		/// collection of <see cref="Trendline"/> objects for the series. Accessing this property 
		/// for the first time will create a new <see cref="TrendlineCollection"/> object.
		/// </summary>
		public TrendlineCollection TrendlineCollection
		{
			get
			{
				// Reading this always creates a collection; HasTrendlines checks for trendlines
				// without creating one.
				if ( this._trendlineCollection == null )
					this._trendlineCollection = new TrendlineCollection(this);

				return this._trendlineCollection;
			}
		} 

		internal bool HasTrendlines
		{
			get { return this._trendlineCollection != null && this._trendlineCollection.Count > 0; }
		}
		#endregion // TrendlineCollection

		#region Type

		/// <summary>
		/// Specifies the type of chart to be used when the associated series is a component within a combination chart, and 
		/// is therefore controlled by a <see cref="ComboChartGroup"/> object - such as the <see cref="ComboChartGroup.PrimaryGroup"/> 
		/// or <see cref="ComboChartGroup.SecondaryGroup"/>.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// Setting this property will set the <see cref="ChartType"/> property to a type that corresponds to this value:
		/// </p>
		/// <p class="body">
		/// SeriesType.Pie - <see cref="ChartType.Pie2D"/><br/>
		/// SeriesType.Bar - <see cref="ChartType.ColumnClustered"/><br/>
		/// SeriesType.Area - <see cref="ChartType.AreaStacked"/><br/>
		/// SeriesType.Bubble - <see cref="ChartType.Bubble"/><br/>
		/// SeriesType.Doughnut - <see cref="ChartType.Doughnut"/><br/>
		/// SeriesType.Line - <see cref="ChartType.Line"/><br/>
		/// SeriesType.Scatter - <see cref="ChartType.XYScatterNoSmooth"/><br/>
		/// SeriesType.Surface - <see cref="ChartType.Surface"/>
		/// </p>
		/// <p class="body">
		/// For the remaining series types there is not a unique corresponding value for the <see cref="ChartType"/> property, 
		/// so selecting one of them as the series type occurs along with some other changes to the <see cref="WorksheetChart"/>
		/// properties:
		/// </p>
		/// <p class="body">
		/// SeriesType.Contour - <see cref="ChartType.SurfaceContour"/><br/>
		/// SeriesType.OpenHighLowClose - <see cref="ChartType.StockHLC"/><br/>
		/// SeriesType.HighLowClose - <see cref="ChartType.StockHLC"/><br/>
		/// SeriesType.OpenCloseVolume - <see cref="ChartType.StockOHLC"/><br/>
		/// SeriesType.OpenHighLowCloseVolume - <see cref="ChartType.StockOHLC"/><br/>
		/// SeriesType.HighLowCloseVolume - <see cref="ChartType.StockHLC"/><br/>
		/// </p>
		/// <p class="body">
		/// Now for the volume types there are also changes to the <see cref="Series"/> properties. For example
		/// if the series type is HighLowCloseVolume the series will be <see cref="AxisGroup.Secondary"/> and
		/// will render as a bar.
		/// </p> 
		/// </remarks>
		/// <seealso cref="WorksheetChart.ChartType"/>
		/// <seealso cref="WorksheetChart.HasVolume"/>
		public SeriesType Type
		{
			get
			{
				return this._type;
			}
			set
			{
				// Skipping an unchanged value also avoids the validation below, which could
				// otherwise throw for a value the series already has.
				if (value == this._type) return; 
				System.Nullable<ChartType> chartType = null;
				WorksheetChart chart = this.Chart;
				if (chart != null && false == chart.IsInitializing)
				{
					bool isComboChart = chart.ChartType == ChartType.Combo;
					if (isComboChart)
					{
						// first validate the series type.
						if (false == Series.IsSeriesTypeValidForComboChart(value))
							throw new Exception(Utilities.GetString("LE_Series_InvalidSeriesTypeForComboChart", value));

						// check to see if the new type requires a chart type change
						ChartType newChartType;
						// When the current chart type does not fit the new series type, the first
						// valid combo chart type for that series type is applied after the type is
						// stored.
						if (false == Series.IsChartTypeCompatible(value, this.ChartType, out newChartType))
							chartType = newChartType;
					}
					else
					{
						if (false == this.ValidateSeriesType_ChartEx(value, chart.ChartType))
						{
							// If the value of Series.Type we will set is the same as the value we would
							// get from the WorksheetChart.ChartType property, we are OK.
							SeriesType seriesType = Utilities.ToSeriesType(chart.ChartType);
							if (value != seriesType)
								throw new Exception(Utilities.GetString("LE_Series_SeriesType_NonCombo", chart.ChartType));
						}
					}
				}

				// Stored before SetChartType, whose own Type assignment then sees an equal value
				// and returns early.
				this.SetEnumProperty(this, TypeID, ref this._type, value);
				if (chartType != null)
					this.SetChartType(chartType.Value, false);
			}
		}

		/// <summary>
		/// Same three outcomes as ValidateChartType_ChartEx, keyed by SeriesType: most special
		/// charts require Bar, Pareto allows Bar or Line, and Sunburst requires Pie.
		/// </summary>
		private bool ValidateSeriesType_ChartEx(SeriesType value, ChartType chartValue)
		{
			bool handled = true;
			bool result = false;

			switch (chartValue)
			{
				case ChartType.BoxAndWhisker:
				case ChartType.Funnel:
				case ChartType.Histogram:
				case ChartType.Treemap:
				case ChartType.Waterfall:
				case ChartType.RegionMap:
					result = true;
					handled = value == SeriesType.Bar;
					break;

				case ChartType.Pareto:
					result = true;
					handled = ( value == SeriesType.Bar ) || ( value == SeriesType.Line );
					break;

				case ChartType.Sunburst:
					result = true;
					handled = value == SeriesType.Pie;
					break;
			}

			if (false == handled)
				throw new Exception(Utilities.GetString("LE_Series_SeriesType_ChartEx", value, chartValue));

			return result;
		}
		#endregion // Type

		#region XValues

		/// <summary>
		/// Gets or sets the <see cref="XValues"/> object that defines the data
		/// reference for the point X values.
		/// </summary>
		public XValues XValues
		{
			get
			{
				// A Pareto line series without its own data reads the X values of its owning
				// column series. IsXValuesExplicitlySet reports only this series' own field.
				Series owningSeries = this.OwningSeries;

				if ( this._xValues == null && owningSeries != null )
					return owningSeries.XValues;

				return this._xValues;
			}
			set { this.SetXValues( value, false ); }
		}

		internal void SetXValues( XValues value, bool createdInternally )
		{
			if ( this._xValues != value )
			{
				// The owner is set before SetProperty so the stored object already points at this
				// series when change notifications run.
				if ( value != null )
					value.InitializeOwner( this );

				this.SetProperty( this, XValuesID, ref this._xValues, value );

				// Checked after SetProperty because the stored field, not the argument, decides
				// whether the refresh runs; setting null skips it.
				if ( this._xValues != null )
				{
					this._xValues.RefreshAreaWidth();
					this._xValues.CreatedInternally = createdInternally;
				}
			}
		}

		internal bool IsXValuesExplicitlySet
		{
			get { return this._xValues != null; }
		}
		#endregion // XValues

		#region Values

		/// <summary>
		/// Gets or sets the <see cref="SeriesValues"/> object that defines the data
		/// reference for the point Y values.
		/// </summary>
		public SeriesValues Values
		{
			get
			{
				// Falls back to the owning series' values in the same way; IsValuesExplicitlySet
				// ignores that fallback.
				Series owningSeries = this.OwningSeries;

				if ( this._values == null && owningSeries != null )
					return owningSeries.Values;

				return this._values;
			}
			set
			{
				if ( this._values != value )
				{
					if ( value != null )
						value.InitializeOwner( this );

					this.SetProperty( this, ValuesID, ref this._values, value );
					// The area width depends on the values, so it is recomputed whenever new
					// values come in alongside existing X values.
					if ( this._values != null && this._xValues != null )
					{
						this._xValues.RefreshAreaWidth();
					}
					// Reading DataPointCollection creates it when absent, so assigning values,
					// even null, always leaves a data point collection in place.
					this.SynchronizeDataPoints();
				}
			}
		}

		internal bool IsValuesExplicitlySet
		{
			get { return this._values != null; }
		}

		#endregion // Values  

		#endregion // Public Properties

		#region Internal Properties 

		#region Axis

		internal Axis Axis
		{
			get
			{
				WorksheetChart chart = this.Chart;

				if ( chart != null )
					return chart.AxisCollection[ AxisType.Value, this.AxisGroup ];

				return null;
			}
		} 
		#endregion // Axis

		#region ShouldSkipHiddenCells

		internal bool ShouldSkipHiddenCells
		{
			get { return WorksheetChart.GetShouldSkipHiddenCells( this ); }
		} 
		#endregion // ShouldSkipHiddenCells

		#endregion // Internal Properties

		#region Private Methods

		#region GetBit

		private bool GetBit( BitValues val )
		{
			// All bits of val must be set; with single-bit flags this is an ordinary test.
			return ( this._bits & val ) == val;
		}
		#endregion // GetBit

		#region SetBit

		private void SetBit( BitValues bit, bool val )
		{
			if ( val )
				this._bits |= bit;
			else
				this._bits = this._bits & ~bit;
		} 
		#endregion // SetBit

		#region SetBooleanProperty

		private void SetBooleanProperty( int propId, BitValues propBit, bool value )
		{
			// Checked first so a read-only series throws even when the value would not change.
			this.VerifyIsMutable();

			bool oldValue = this.GetBit( propBit );

			if ( oldValue == value )
				return;

			// Records the change for undo before the bit flips; the bits field is not set through
			// ChangeInfo because several properties share it.
			Series._ChangeInfos[ propId ].UpdateField( this, ref oldValue, value, this.IsInitializing );

			this.SetBit( propBit, value );

			( (IChartObject)this ).OnPropertyChanged();
		}
		#endregion // SetBooleanProperty

		#region GetResolvedFillHelper
        
		internal ChartFillBase GetResolvedFill(int index)
		{
			return GetResolvedFillHelper(this, this.Fill, index);
		}

		/// <summary>
		/// A null fill means automatic, so a contrasting fill is derived from the point or series
		/// index.
		/// </summary>
		private static ChartFillBase GetResolvedFillHelper(IChartObject owner, ChartFillBase fill, int index)
		{
			if (null == fill)
				return Utilities.GetContrastingFill(owner, index);

			return fill;
		}
		#endregion // GetResolvedFillHelper
        
		#region GetResolvedLineFill

		internal ChartFillBase GetResolvedLineFill(int index)
		{
			ChartFillBase lineFill = this._line != null ? this._line.Fill : null;
			return GetResolvedFillHelper(this, lineFill, index);
		}
		#endregion // GetResolvedLineFill

		#region GetResolvedMarkerFill

		/// <summary>
		/// Fallback order: marker fill, then line fill for line charts or series fill for others,
		/// then a contrasting fill chosen by index.
		/// </summary>
		internal ChartFillBase GetResolvedMarkerFill(int index)
		{
			if (null != this._markerFill)
				return this._markerFill;

			bool isLineChart = WorksheetChart.IsLineChart(this.ChartType, ChartTypeContext.Series);

			ChartFillBase lineFill = this._line != null ? this._line.Fill : null;

			// For line chart series, explicit line fill takes precedence in the 
			// fallback sequence. For other chart types, explicit series fill takes
			// precedence.
			ChartFillBase fallBackFill = isLineChart ? lineFill : this._fill;

			if ( fallBackFill != null )
				return fallBackFill;

			return GetResolvedFillHelper(this, null, index);
		}
		#endregion // GetResolvedMarkerFill

		#region HasNegativeValues

		/// <summary>
		/// Uses the owning series' values when this one has none. Values that are not numeric are
		/// skipped, so only real negative numbers count.
		/// </summary>
		internal bool HasNegativeValues(Workbook wb)
		{
			SeriesValues values = this.Values;
			object[] rawValues = values != null ? values.GetValues() : null;

			if (rawValues == null || rawValues.Length == 0)
				return false;

			foreach (object value in rawValues)
			{
				double doubleValue;
				if (Utilities.TryGetNumericValue(wb, value, out doubleValue) && doubleValue < 0)
				{
					return true;
				}
			}

			return false;
		} 
		#endregion // HasNegativeValues 

		#endregion // Private Methods

		#region Internal Methods

		#region GetValues

		/// <summary>
		/// Always returns arrays, never null. The X values are padded or truncated to the length of
		/// the values. For example, 5 values with 3 X values give X values x0, x1, x2, null, null;
		/// 5 values with 7 X values keep the first 5.
		/// </summary>
		internal void GetValues( out object[] values, out object[] xValues )
		{
			values = xValues = null;

			XValues xValuesRef = this.XValues;
			SeriesValues valuesRef = this.Values;
			object[] rawXValues = xValuesRef != null ? xValuesRef.GetValues() : null;
			object[] rawValues = valuesRef != null ? valuesRef.GetValues() : null;

			int count = rawValues != null ? rawValues.Length : 0;

			if ( count == 0 )
			{
				xValues = new object[0];
				values = new object[0];
				return;
			}

			values = rawValues;

			// Without X values, an all-null array of the same length keeps the two arrays
			// index-aligned.
			if ( rawXValues == null )
			{
				xValues = new object[count];
				return;
			}

			if ( rawXValues.Length == count )
			{
				xValues = rawXValues;
				return;
			}

			// Pad or truncate the x values so they line up with the values.
			object[] alignedXValues = new object[count];
			for ( int i = 0; i < count; i++ )
				alignedXValues[i] = i < rawXValues.Length ? rawXValues[i] : null;

			xValues = alignedXValues;
		}

		#endregion // GetValues

		#region IsSeriesTypeValidForComboChart

		internal static bool IsSeriesTypeValidForComboChart(SeriesType seriesType)
		{
			switch (seriesType)
			{
				case SeriesType.Surface:
				case SeriesType.Bubble:
					return false;
				default:
					return true;
			}
		}
		#endregion

		#region IsChartTypeCompatible

		/// <summary>
		/// Returns true only when chartType is already valid for seriesType. Otherwise substitute
		/// holds the first valid type, or Unknown when there is none or the series type cannot
		/// appear in a combo chart.
		/// </summary>
		internal static bool IsChartTypeCompatible(SeriesType seriesType, ChartType chartType, out ChartType substitute)
		{
			substitute = ChartType.Unknown;
			if (false == Series.IsSeriesTypeValidForComboChart(seriesType))
				return false;

			var availableChartTypes = WorksheetChart.GetValidComboChartTypes(seriesType);

			if (availableChartTypes.Contains(chartType))
			{
				substitute = chartType;
				return true;
			}

			// Takes only the first element; the loop is just a way to read the first item of the
			// enumerable.
			foreach (var type in availableChartTypes)
			{
				substitute = type;
				break;
			}
			return false;
		}

		#endregion

		#region OnWorkbookLoaded

		internal void OnWorkbookLoaded()
		{
			if (this._dataPointCollection != null)
				this._dataPointCollection.OnWorkbookLoaded();
		}

		#endregion

		#region SynchronizeDataPoints

		internal void SynchronizeDataPoints()
		{
			DataPointCollection dataPoints = this.DataPointCollection;
			dataPoints.SynchronizeFromSeriesValues();
		}

		#endregion // SynchronizeDataPoints

		#endregion // Internal Methods

		#region Constants

		/// <summary>
		/// These IDs index _ChangeInfos and the undo context tuples; a new property needs the next
		/// ID and NextID must be raised past it.
		/// </summary>
		private const int ApplyPicToEndID = 0;
		private const int ApplyPicToFrontID = 1;
		private const int ApplyPicToSidesID = 2;
		private const int AxisBinningID = 3;
		private const int AxisGroupID = 4;
		private const int BarShapeID = 5;
		private const int BorderID = 6;
		private const int BoxAndWhiskerSettingsID = 7;
		private const int BubbleSizesID = 8;
		private const int ChartTypeID = 9;
		private const int ErrorBarsID = 10;
		private const int ExplosionID = 11;
		private const int FillID = 12;
		private const int GeographicMapSettingsID = 13;
		private const int InvertIfNegativeID = 14;
		private const int LeaderLinesID = 15;
		private const int LineID = 16;
		private const int MarkerBorderID = 17;
		private const int MarkerFillID = 18;
		private const int MarkerSizeID = 19;
		private const int MarkerStyleID = 20;
		private const int NameID = 21;
		private const int OwningSeriesID = 22;
		private const int PictureTypeID = 23;
		private const int PictureUnitID = 24;
		private const int PlotOrderID = 25;
		private const int ShowDataLabelsID = 26;
		private const int ShowWaterfallConnectorLinesID = 27;
		private const int SmoothID = 28;
		private const int TypeID = 29;
		private const int XValuesID = 30;
		/// <summary>
		/// Internal, unlike the other IDs, so code outside this class can refer to the Values
		/// property.
		/// </summary>
		internal const int ValuesID = 31;
		private const int NextID = 32;

		internal const int DefaultMarkerSize = 5;
		internal const int DefaultPieExplosion = 10;
		/// <summary>
		/// PictureUnit starts at 1, matching this value.
		/// </summary>
		internal const int DefaultPictureUnit = 1;
		/// <summary>
		/// Upper bound for Explosion, checked in its setter.
		/// </summary>
		internal const int MaxPieExplosion = 400;

		#endregion // Constants

		#region Fields

		private static readonly ChangeInfo[] _ChangeInfos;

		private static readonly BitValues DefaultBitValues;

		#endregion // Fields
	}
}
