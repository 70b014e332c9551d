using System;
using System.Linq;
using System.Text;

namespace Infragistics.Documents.Excel.Charts
{
	/// <summary>
	/// An <see cref="Infragistics.Documents.Excel.Charts.ChartObject"/> that represents a single data point in
	/// a <see cref="Infragistics.Documents.Excel.Charts.Series"/> object and defines the formatting and tooltip
	/// information for that point.
	/// </summary>
	/// <remarks>
	/// <p class="body"><see cref="Infragistics.Documents.Excel.ExcelLibrary.CreateChart"/></p>
	/// </remarks>
    public class DataPoint : ChartObject
    {
        #region Member Variables

        // IMPORTANT : These must stay sequential to match the ChangeInfo
        // indices set in the CreateChangeInfo method.
        private const int ApplyPicToEndID		= 0;
        /// <summary>
        /// These IDs index _ChangeInfos. Keep them contiguous and keep NextID one past the last,
        /// because NextID sets the array size.
        /// </summary>
        private const int ApplyPicToFrontID		= 1;
        private const int ApplyPicToSidesID		= 2;
        private const int BorderID				= 3;
        private const int DataLabelID			= 4;
        private const int ExplosionID			= 5;
        private const int FillID				= 6;
        private const int InvertIfNegativeID	= 7;
        private const int MarkerBorderID		= 8;
        private const int MarkerFillID			= 9;
        private const int MarkerSizeID			= 10;
        private const int MarkerStyleID			= 11;
        private const int SetAsTotalID			= 12;
        private const int NextID				= 13;

        private ExcelDefaultableBoolean _applyPicToEnd;
        private ExcelDefaultableBoolean _applyPicToFront;
        private ExcelDefaultableBoolean _applyPicToSides;
		private ChartBorder				_border;
		private DataLabel				_dataLabel;
		/// <summary>
		/// null means inherit from the series. See ExplosionResolved.
		/// </summary>
		private int?					_explosion;
		private ChartFillBase			_fill;
		private ExcelDefaultableBoolean _invertIfNegative;
		private ChartBorder				_markerBorder;
        private ChartFillBase			_markerFill;
        private int?					_markerSize;
        private MarkerStyle?			_markerStyle;
		/// <summary>
		/// Plain bool with no inherit state, so it is not part of ShouldSerialize.
		/// </summary>
		private bool					_setAsTotal;

        #endregion Member Variables

        #region Constructor

        internal DataPoint(IChartObject owner)
            : base(owner)
        {
        }

        #endregion Constructor

        #region Methods

        #region GetChangeInfo

        internal override ChangeInfo GetChangeInfo(int index)
        {
            return _ChangeInfos[index];
        }

        #region CreateChangeInfo

        private static ChangeInfo CreateChangeInfo<TValue>(
            string name,
            ExcelChangeAction changeType,
            Func<DataPoint, TValue> getter,
            Action<DataPoint, TValue> setter,
            Action<DataPoint, TValue> setterCore = null,
            bool isUndoable = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<DataPoint, TValue>(
                name,
                changeType,
                getter,
                setter,
                setterCore,
                isUndoable,
                permissionsRequired);
        }

        #endregion CreateChangeInfo

        #region CreateChangeInfos

        /// <summary>
        /// Each entry is stored at its ID so copy/paste and Export can reach every property by
        /// index. A new property needs an ID, a slot here, and a higher NextID.
        /// </summary>
        private static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] changeInfos = new ChangeInfo[NextID];

            // NOTE : Set each of the items in the array to the information about that item. This
            // will enable the item to be copied and pasted and support operations that read/write
            // properties like Export().

            ChangeInfo.PopulateArray(changeInfos, ApplyPicToEndID, CreateChangeInfo<ExcelDefaultableBoolean>(
                "ApplyPicToEnd",
                ExcelChangeAction.CumulativeStyle,
                delegate(DataPoint d) { return d.ApplyPicToEnd; },
                delegate(DataPoint d, ExcelDefaultableBoolean v) { d.ApplyPicToEnd = v; }));

            ChangeInfo.PopulateArray(changeInfos, ApplyPicToFrontID, CreateChangeInfo<ExcelDefaultableBoolean>(
                "ApplyPicToFront",
                ExcelChangeAction.CumulativeStyle,
                delegate(DataPoint d) { return d.ApplyPicToFront; },
                delegate(DataPoint d, ExcelDefaultableBoolean v) { d.ApplyPicToFront = v; }));

            ChangeInfo.PopulateArray(changeInfos, ApplyPicToSidesID, CreateChangeInfo<ExcelDefaultableBoolean>(
                "ApplyPicToSides",
                ExcelChangeAction.CumulativeStyle,
                delegate(DataPoint d) { return d.ApplyPicToSides; },
                delegate(DataPoint d, ExcelDefaultableBoolean v) { d.ApplyPicToSides = v; }));

            ChangeInfo.PopulateArray(changeInfos, BorderID, CreateChangeInfo<ChartBorder>(
                "Border",
                ExcelChangeAction.CumulativeStyle,
                delegate(DataPoint d) { return d.Border; },
                delegate(DataPoint d, ChartBorder v) { d.Border = v; }));

            ChangeInfo.PopulateArray(changeInfos, DataLabelID, CreateChangeInfo<DataLabel>(
                "DataLabel",
                ExcelChangeAction.CumulativeStyle,
                delegate(DataPoint d) { return d.DataLabel; },
                delegate(DataPoint d, DataLabel v) { d.DataLabel = v; }));

            ChangeInfo.PopulateArray(changeInfos, ExplosionID, CreateChangeInfo<int?>(
                "Explosion",
                ExcelChangeAction.CumulativeStyle,
                delegate(DataPoint d) { return d.Explosion; },
                delegate(DataPoint d, int? v) { d.Explosion = v; }));

            ChangeInfo.PopulateArray(changeInfos, FillID, CreateChangeInfo<ChartFillBase>(
                "Fill",
                ExcelChangeAction.CumulativeStyle,
                delegate(DataPoint d) { return d.Fill; },
                delegate(DataPoint d, ChartFillBase v) { d.Fill = v; }));

            ChangeInfo.PopulateArray(changeInfos, InvertIfNegativeID, CreateChangeInfo<ExcelDefaultableBoolean>(
                "InvertIfNegative",
                ExcelChangeAction.CumulativeStyle,
                delegate(DataPoint d) { return d.InvertIfNegative; },
                delegate(DataPoint d, ExcelDefaultableBoolean v) { d.InvertIfNegative = v; }));

            ChangeInfo.PopulateArray(changeInfos, MarkerBorderID, CreateChangeInfo<ChartBorder>(
                "MarkerBorder",
                ExcelChangeAction.CumulativeStyle,
                delegate(DataPoint d) { return d.MarkerBorder; },
                delegate(DataPoint d, ChartBorder v) { d.MarkerBorder = v; }));

            ChangeInfo.PopulateArray(changeInfos, MarkerFillID, CreateChangeInfo<ChartFillBase>(
                "MarkerFill",
                ExcelChangeAction.CumulativeStyle,
                delegate(DataPoint d) { return d.MarkerFill; },
                delegate(DataPoint d, ChartFillBase v) { d.MarkerFill = v; }));

            ChangeInfo.PopulateArray(changeInfos, MarkerSizeID, CreateChangeInfo<int?>(
                "MarkerSize",
                ExcelChangeAction.CumulativeStyle,
                delegate(DataPoint d) { return d.MarkerSize; },
                delegate(DataPoint d, int? v) { d.MarkerSize = v; }));

            ChangeInfo.PopulateArray(changeInfos, MarkerStyleID, CreateChangeInfo<MarkerStyle?>(
                "MarkerStyle",
                ExcelChangeAction.CumulativeStyle,
                delegate(DataPoint d) { return d.MarkerStyle; },
                delegate(DataPoint d, MarkerStyle? v) { d.MarkerStyle = v; }));

            ChangeInfo.PopulateArray(changeInfos, SetAsTotalID, CreateChangeInfo<bool>(
                "SetAsTotal",
                ExcelChangeAction.CumulativeStyle,
                delegate(DataPoint d) { return d.SetAsTotal; },
                delegate(DataPoint d, bool v) { d.SetAsTotal = v; }));

            return changeInfos;
        }

        #endregion CreateChangeInfos

        #region Member Variables

        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        #endregion Member Variables

        #endregion GetChangeInfo

        #region IsReferencingAnythingInRegionImpl

        /// <summary>
        /// Only the data label can hold cell references, so all formula-related overrides just
        /// forward to it when one is present.
        /// </summary>
        internal override bool IsReferencingAnythingInRegionImpl(Worksheet ws, WorksheetRegionAddress region)
        {
			if (this._dataLabel != null)
			{
				if (this._dataLabel.IsReferencingAnythingInRegionImpl(ws, region))
					return true;
			}

            return false;
        }

        #endregion IsReferencingAnythingInRegionImpl

        #region IterateFormulasImpl

        internal override void IterateFormulasImpl(System.Action<Sheet, Formula> callback)
        {
			if (this._dataLabel != null)
				this._dataLabel.IterateFormulasImpl(callback);
        }

        #endregion IterateFormulasImpl

        #region OnShiftRegionImpl

        internal override void OnShiftRegionImpl(System.Action<IChartObject, object> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
        {
			if (this._dataLabel != null)
				this._dataLabel.OnShiftRegionImpl(callback, shiftOperation, operationOverride);
        }

        #endregion OnShiftRegionImpl

        #region VerifyFormulasImpl

        internal override void VerifyFormulasImpl(Worksheet removedWorksheet)
        {
			if (this._dataLabel != null)
				this._dataLabel.VerifyFormulasImpl(removedWorksheet);
        }

        #endregion VerifyFormulasImpl

        #endregion Methods

        #region Properties

        #region ApplyPicToEnd

        /// <summary>
        /// Gets or sets <see cref="ExcelDefaultableBoolean"/> indicating whether the picture should be stretched
		/// on one end and stacked on the other end.
        /// </summary>
        public ExcelDefaultableBoolean ApplyPicToEnd
        {
            get { return this._applyPicToEnd; }
            set
            {
                if (value != this._applyPicToEnd)
					this.SetProperty(ApplyPicToEndID, ref this._applyPicToEnd, value);
            }
        }

        #endregion ApplyPicToEnd

        #region ApplyPicToEndResolved

        /// <summary>
        /// Default means inherit: the series value is used, or false with no series. The same
        /// pattern applies to the other ApplyPic* and InvertIfNegative resolvers.
        /// </summary>
        internal bool ApplyPicToEndResolved
        {
            get 
			{
				bool? applyPicToEnd = Utilities.ToBoolean(this._applyPicToEnd);

				if (applyPicToEnd != null)
					return applyPicToEnd.Value;

				Series series = this.Series;

				return series != null ? series.ApplyPicToEnd : false;
			}
        }

        #endregion ApplyPicToEndResolved

        #region ApplyPicToFront

        /// <summary>
        /// Gets or sets <see cref="ExcelDefaultableBoolean"/> indicating whether the picture should be stretched
		/// in the front.
        /// </summary>
        public ExcelDefaultableBoolean ApplyPicToFront
        {
            get { return this._applyPicToFront; }
            set
            {
                if (value != this._applyPicToFront)
					this.SetProperty(ApplyPicToFrontID, ref this._applyPicToFront, value);
            }
        }

        #endregion ApplyPicToFront

        #region ApplyPicToFrontResolved

        internal bool ApplyPicToFrontResolved
        {
            get 
			{
				bool? applyPicToFront = Utilities.ToBoolean(this._applyPicToFront);

				if (applyPicToFront != null)
					return applyPicToFront.Value;

				Series series = this.Series;

				return series != null ? series.ApplyPicToFront : false;
			}
        }

        #endregion ApplyPicToFrontResolved

        #region ApplyPicToSides

        /// <summary>
        /// Gets or sets <see cref="ExcelDefaultableBoolean"/> indicating whether the picture should be stretched
		/// on the sides
        /// </summary>
        public ExcelDefaultableBoolean ApplyPicToSides
        {
            get { return this._applyPicToSides; }
            set
            {
                if (value != this._applyPicToSides)
					this.SetProperty(ApplyPicToSidesID, ref this._applyPicToSides, value);
            }
        }

        #endregion ApplyPicToSides

        #region ApplyPicToSidesResolved

        internal bool ApplyPicToSidesResolved
        {
            get 
			{
				bool? applyPicToSides = Utilities.ToBoolean(this._applyPicToSides);

				if (applyPicToSides != null)
					return applyPicToSides.Value;

				Series series = this.Series;

				return series != null ? series.ApplyPicToSides : false;
			}
        }

        #endregion ApplyPicToSidesResolved

        #region Border

		/// <summary>
		/// Gets or sets the <see cref="ChartBorder"/> that defines the border formatting for this <see cref="DataPoint"/>.
		/// </summary>
		public ChartBorder Border
		{
			get { return this._border; }
			set
			{
				// Ownership swap: VerifyOwner blocks a border that belongs to a different owner,
				// the new border is parented to this point, the old one is detached, and then the
				// change is recorded for undo. The same sequence is used for DataLabel, Fill,
				// MarkerBorder and MarkerFill.
				if (value != this._border)
				{
                    if (value != null)
                    {
                        ChartObject.VerifyOwner(value.Owner, this.Owner);
                        value.Initialize(this);
                    }

					if (this._border != null)
						this._border.Initialize(null);

					this.SetProperty(BorderID, ref this._border, value);
				}
			}
		}

        #endregion Border

        #region BorderResolved

        /// <summary>
        /// Can return null when neither the point nor its series has a border. LegendEntryProxy
        /// then falls back to the empty fill.
        /// </summary>
        internal ChartBorder BorderResolved
        {
            get 
			{
				if (this._border != null)
					return this._border;

				Series series = this.Series;

				return series != null ? series.Border : null;
			}
        }

        #endregion BorderResolved

        #region DataLabel

		/// <summary>
		/// Gets or sets the <see cref="DataLabel"/> that defines this <see cref="DataPoint"/>s data label.
		/// </summary>
		public DataLabel DataLabel
		{
			get { return this._dataLabel; }
			set
			{
				if (value != this._dataLabel)
				{
                    if (value != null)
                    {
                        ChartObject.VerifyOwner(value.Owner, this.Owner);
                        value.Initialize(this);
                    }

					if (this._dataLabel != null)
						this._dataLabel.Initialize(null);

					this.SetProperty(DataLabelID, ref this._dataLabel, value);
				}
			}
		}

		#endregion DataLabel

        #region Explosion

		/// <summary>
		/// Gets or sets the percentage value indicating how the <see cref="DataPoint"/> should be exploded
		/// when a <see cref="Series"/> is a member of a <em>pie-type</em> chart where the value can range from
		/// 0 to 400. If null, then the value of Explosion from the <see cref="Series"/> owner is used.
		/// </summary>
        public int? Explosion
        {
            get { return _explosion; }
            set
            {
				if (value != this._explosion)
				{
					// The validator runs inside SetProperty, so a value such as 401 or -1 throws.
					// null skips the check, because a lifted comparison with null is false.
					this.SetProperty(ExplosionID, ref this._explosion, value, delegate(int? v)
						{
							if (v < 0 || v > 400)
								throw new ArgumentOutOfRangeException("value", Utilities.GetString("LE_Series_Explosion_OutOfRange"));
						});
				}
            }
        }

        #endregion Explosion

        #region ExplosionResolved

        /// <summary>
        /// Falls back to the series explosion, or to 0 when the point is detached.
        /// </summary>
        internal int ExplosionResolved
        {
            get 
			{
				if (this._explosion != null)
					return this._explosion.Value;

				Series series = this.Series;

				return series != null ? series.Explosion : 0;
			}
        }

        #endregion ExplosionResolved

        #region Fill

		/// <summary>
		/// Gets or sets the <see cref="ChartFillBase"/> that defines the fill formatting for this <see cref="DataPoint"/>.
		/// If differs from the <see cref="ChartFillBase"/> used by the series to which this data point belongs, the data
		/// point is highlighted.
		/// </summary>
		public ChartFillBase Fill
		{
			get { return this._fill; }
			set
			{
				if (value != this._fill)
				{
                    if (value != null)
                    {
                        ChartObject.VerifyOwner(value.Owner, this.Owner);
                        value.Initialize(this);
                    }

					if (this._fill != null)
						this._fill.Initialize(null);

					this.SetProperty(FillID, ref this._fill, value);
				}
			}
		}

		#endregion Fill

        #region FillResolved

        /// <summary>
        /// Unlike GetResolvedFill, this has no pie-chart or contrasting-color logic, and it returns
        /// null when nothing is set.
        /// </summary>
        internal ChartFillBase FillResolved
        {
            get 
			{
				if (this._fill != null)
					return this._fill;

				Series series = this.Series;

				return series != null ? series.Fill : null;
			}
        }

        #endregion FillResolved

		#region InvertIfNegative

		/// <summary>
		/// Gets or sets a <see cref="ExcelDefaultableBoolean "/> value indicating whether the data point should
		/// be flipped along the category axis if its value is negative; otherwise, false.
		/// </summary>
		public ExcelDefaultableBoolean InvertIfNegative
		{
			get { return this._invertIfNegative; }
			set	
			{
				if (value != this._invertIfNegative)
					this.SetProperty(InvertIfNegativeID, ref this._invertIfNegative, value);
			}
		}

		#endregion InvertIfNegative

        #region InvertIfNegativeResolved

        internal bool InvertIfNegativeResolved
        {
            get 
			{
				bool? invert = Utilities.ToBoolean(this._invertIfNegative);

				if (invert != null)
					return invert.Value;

				Series series = this.Series;

				return series != null ? series.InvertIfNegative : false;
			}
        }

        #endregion InvertIfNegativeResolved

        #region MarkerBorder

		/// <summary>
		/// Gets or sets the <see cref="ChartBorder"/> used to outline the marker.
		/// </summary>
        public ChartBorder MarkerBorder
        {
            get { return this._markerBorder; }
            set
            {
                if (value != this._markerBorder)
                {
                    if (value != null)
                    {
                        ChartObject.VerifyOwner(value.Owner, this.Owner);
                        value.Initialize(this);
                    }

                    if (this._markerBorder != null)
                        this._markerBorder.Initialize(null);

                    this.SetProperty(MarkerBorderID, ref this._markerBorder, value);
                }
            }
        }

        #endregion MarkerBorder

        #region MarkerBorderResolved

        internal ChartBorder MarkerBorderResolved
        {
            get
            {
                if (this._markerBorder != null)
                    return this._markerBorder;

                Series series = this.Series;

                return series != null ? series.MarkerBorder : null;
            }
        }

        #endregion MarkerBorderResolved

        #region MarkerFill

		/// <summary>
		/// Gets or sets the <see cref="ChartFillBase"/> that defines the fill formatting for this <see cref="DataPoint"/>
		/// marker.
		/// </summary>
		public ChartFillBase MarkerFill
		{
			get { return this._markerFill; }
			set
			{
				if (value != this._markerFill)
				{
                    if (value != null)
                    {
                        ChartObject.VerifyOwner(value.Owner, this.Owner);
                        value.Initialize(this);
                    }

					if (this._markerFill != null)
						this._markerFill.Initialize(null);

					this.SetProperty(MarkerFillID, ref this._markerFill, value);
				}
			}
		}

        #endregion MarkerFill

        #region MarkerFillResolved

        internal ChartFillBase MarkerFillResolved
        {
            get 
			{
				if (this._markerFill != null)
					return this._markerFill;

				Series series = this.Series;

				return series != null ? series.MarkerFill : null;
			}
        }

        #endregion MarkerFillResolved

        #region MarkerSize

		/// <summary>
		/// Gets or sets the int value indicating how large the marker is in a range from 2 to 72.
		/// </summary>
        public int? MarkerSize
        {
            get { return this._markerSize; }
            set
            {
				// The 2 to 72 range in the doc comment is not enforced in this setter.
				if (value != this._markerSize)
					this.SetProperty(MarkerSizeID, ref this._markerSize, value);
            }
        }

        #endregion MarkerSize

        #region MarkerSizeResolved

        internal int MarkerSizeResolved
        {
            get 
			{
				if (this._markerSize != null)
					return this._markerSize.Value;

				Series series = this.Series;

				// 5 is the marker size used when the point has no series.
				return series != null ? series.MarkerSize : 5;
			}
        }

        #endregion MarkerSizeResolved

		#region MarkerStyle

		/// <summary>
		/// Gets or sets a <see cref="MarkerStyle"/> value indicating the shape of the marker.
		/// </summary>
        public MarkerStyle? MarkerStyle
        {
            get { return this._markerStyle; }
            set
            {
				if (value != this._markerStyle)
					this.SetProperty(MarkerStyleID, ref this._markerStyle, value);
            }
        }

		#endregion MarkerStyle

		#region MarkerStyleResolved

        internal MarkerStyle MarkerStyleResolved
        {
            get 
			{
				if (this._markerStyle != null)
					return this._markerStyle.Value;

				Series series = this.Series;

				return series != null ? series.MarkerStyle : Infragistics.Documents.Excel.Charts.MarkerStyle.Automatic;
			}
		}

        #endregion MarkerStyleResolved

		#region SetAsTotal

		/// <summary>
		/// Return a value indicating whether the <see cref="IWaterfallChart.IncrementValue"/> of this data
		/// point is cumulative or is considered to the total; if true, the setting is ignored and the value is
		/// considered total, so it can't be hidden if <see cref="IWaterfallChartEx.ConnectorLineFormat"/> is set.
		/// </summary>
		public bool SetAsTotal
		{
			get { return this._setAsTotal; }
			set
			{
				if (value != this._setAsTotal)
					this.SetProperty(SetAsTotalID, ref this._setAsTotal, value);
			}
		}

		#endregion SetAsTotal

        #region Series

        /// <summary>
        /// Null unless the owner is a DataPointCollection. The *Resolved properties then use their
        /// built-in defaults.
        /// </summary>
        internal Series Series
        {
            get 
			{ 
				DataPointCollection data = this.Owner as DataPointCollection; 

				return data != null ? data.Series : null;
			}
        }

        #endregion Series

        #endregion Properties

        #region Methods

        #region ShouldSerialize

        /// <summary>
        /// True when anything differs from inherit or default. Data labels count only when
        /// includeDataLabel is set, so callers can write labels separately.
        /// </summary>
        internal bool ShouldSerialize(bool includeDataLabel)
        {
            ExcelDefaultableBoolean[] booleans = new ExcelDefaultableBoolean[] { this._applyPicToEnd, this._applyPicToFront, this._applyPicToSides, this._invertIfNegative };

            foreach (ExcelDefaultableBoolean value in booleans)
            {
                if (value != ExcelDefaultableBoolean.Default)
                    return true;
            }

			if (this._markerBorder != null || this._markerFill != null || this._markerSize != null || this._markerStyle != null)
				return true;

            if (this._border != null || this._fill != null)
                return true;

            if (this._explosion != null)
                return true;

			if (includeDataLabel && this._dataLabel != null)
				return true;

            return false;
        }

        #endregion ShouldSerialize

		#region GetResolvedFill

        /// <summary>
        /// Lookup order: the point's own fill, then the series fill for pie or doughnut charts with
        /// VaryColors off, then a contrasting color chosen by index. Apart from that case, series
        /// and chart fills are skipped.
        /// </summary>
        internal ChartFillBase GetResolvedFill(int index)
        {
            // NOTE : If the data point has a Fill specified, then return that
            if (this._fill != null)
                return this._fill;

            Series series = this.Series;
            WorksheetChart chart = this.Chart;

            if (series != null && chart != null)
            {
                // NOTE : For pie-type charts that have the vary colors setting off, we want to use the
                // series fill for all the data points.
                bool isPieChart         = WorksheetChart.IsPieOrDoughnutChart(series.ChartType);

                // With VaryColors on, each slice takes its own color from GetContrastingFill.
                if (isPieChart && !chart.VaryColors)
                    return series.GetResolvedFill(index);
            }

            return Utilities.GetContrastingFill(this, index);
        }

        #endregion GetResolvedFill

        #endregion Methods
    }
}
