/*
 * Holds the settings of one chart data label: size, hidden state, position, separator and which
 * parts of the text to show. Each setter hands its value to SetProperty with a numeric ID.
 * GetChangeInfo turns that ID into a descriptor: IDs below HeightID go to the base class, and the
 * rest come from a static table built once. Tri-state Show options left at Default, along with the
 * fill, border and font, are resolved against the series-level labels. Those are found by walking
 * the owner chain from DataPoint through DataPointCollection to Series.
 */
using System;
using System.ComponentModel;
using Infragistics.Documents.Excel.ConditionalFormatting;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.Excel.FormulaUtilities.Formulas;
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Base class for chart data labels
    /// </summary>
	public class DataLabel
		: ChartLabelBase
	{
		#region Fields
		/// <summary>
		/// Shared by all instances and indexed by ID minus HeightID, so slot 0 is Height and slot
		/// 11 is Width.
		/// </summary>
		static readonly ChangeInfo[] _ChangeInfos;

		/// <summary>
		/// IDs start at 17 because GetChangeInfo sends every smaller index to the base class; these
		/// values must stay contiguous up to WidthID for the table lookup to work.
		/// </summary>
		const int HeightID = 17;
		const int IsDeletedID = 18;
		const int LabelPositionID = 19;
		const int SeparatorID = 20;
		const int ShowBubbleSizeID = 21;
		const int ShowCategoryNameID = 22;
		const int ShowLegendKeyID = 23;
		const int ShowPercentageID = 24;
		const int ShowRangeID = 25;
		const int ShowSeriesNameID = 26;
		const int ShowValueID = 27;
		const int WidthID = 28;

		/// <summary>
		/// First ID free for subclasses, which number their own properties from here. It also sizes
		/// the table: 29 - 17 = 12 entries.
		/// </summary>
		internal const int NextDataLabelID = 29;

		double _height;
		bool _isDeleted;
		private DataLabelPosition _labelPosition;
		string _separator;
		ExcelDefaultableBoolean _showBubbleSize;
		private ExcelDefaultableBoolean _showCategoryName;
		ExcelDefaultableBoolean _showLegendKey;
		ExcelDefaultableBoolean _showPercentage;
		ExcelDefaultableBoolean _showRange;
		ExcelDefaultableBoolean _showSeriesName;
		ExcelDefaultableBoolean _showValue;
		double _width;

		#endregion //Fields

		#region Constructor

        static DataLabel()
        {
            // Runs once before any instance is used, so GetChangeInfo can always index a filled
            // table.
            _ChangeInfos = CreateChangeInfos();
        }

		/// <summary>
		/// Initializes a new <see cref="DataLabel"/>
		/// </summary>
		public DataLabel()
            : base(null)
		{
		}

        /// <summary>
        /// The owner matters for resolution: DataLabels only finds series defaults when this owner
        /// is a DataPoint inside a DataPointCollection of a Series.
        /// </summary>
        internal DataLabel(IChartObject owner)
            : base(owner)
        {
        }

        #endregion //Constructor

        #region Private/Internal Methods


        /// <summary>
        /// For example, index 20 (SeparatorID) returns _ChangeInfos[3], and index 5 goes to the
        /// base. Indices from NextDataLabelID up fall outside this table, so a subclass must handle
        /// its own IDs before calling down, as SeriesDataLabels does.
        /// </summary>
        internal override ChangeInfo GetChangeInfo(int index)
        {
            if (index < HeightID)
                return base.GetChangeInfo(index);

            return _ChangeInfos[index - HeightID];
        }

		#endregion //Private/Internal Methods

		#region Base class overrides

		/// <summary>
		/// Returns the text from the <see cref="IChartObject.LabelLayout"/>. Returns <b>null</b> otherwise.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override Formula Formula
		{
			get
			{
				// Always null for data labels, whatever formula the base class may hold.
				return null;
			}
		}

        #endregion //Base class overrides

        #region Properties

        #region Public Properties

		/// <summary>
		/// Gets or sets the height of the data label
		/// </summary>
		public virtual double Height
		{
			get
			{
				return this._height;
			}
			set
			{
				// Equal values never reach SetProperty, so reassigning the current height records
				// no change and skips validation.
				if (value != _height)
				{
					// The validator is passed along with the value; it throws for negative
					// heights.
					this.SetProperty(
						this,
						HeightID,
						ref this._height,
						value,
						PerformChartObjectHeightValidation);
				}
			}
		}

        /// <summary>
        /// Zero is accepted and -1 throws ArgumentOutOfRangeException. NaN passes, because the
        /// comparison with 0 is false.
        /// </summary>
        private static void PerformChartObjectHeightValidation(double value)
        {
            var w = value;
            if (w < 0)
                throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Gets or sets whether the data label is hidden
        /// </summary>
        public virtual bool IsDeleted
        {
            get { return this._isDeleted; }
            set
            {
                // Skipping equal values keeps repeated assignments from recording changes.
                if (value != _isDeleted)
                {
                    this.SetProperty(this, IsDeletedID, ref this._isDeleted, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the label position
        /// </summary>
        public DataLabelPosition LabelPosition
        {
            get { return this._labelPosition; }
            set
            {
                if (value != _labelPosition)
                {
                    this.SetProperty(this, LabelPositionID, ref this._labelPosition, value);
                }
            }
        }

		/// <summary>
		/// Gets or sets the position of the element whose text is formatted by this object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override ElementPosition Position
		{
			get
			{
                // Position is fixed at Automatic for data labels, and the setter discards whatever
                // is assigned.
                return ElementPosition.Automatic; 
			}
			set
			{
				// no-op
			}
		}

        /// <summary>
		/// Gets or sets the data label separator
		/// </summary>
		public string Separator
		{
			get { return this._separator; }
			set
			{
				// Unlike Height, there is no equality check here, so every assignment, including
				// null or an unchanged string, goes through SetProperty.
				this.SetProperty(this, SeparatorID, ref this._separator, value);
			}
		}

		/// <summary>
		/// Displays the bubble size for the DataLabel
		/// </summary>
		public ExcelDefaultableBoolean ShowBubbleSize
		{
			get { return this._showBubbleSize; }
			set
			{
				this.SetProperty(this, ShowBubbleSizeID, ref this._showBubbleSize, value);
			}
		}

        /// <summary>
        /// An explicit True or False on this label wins. Default defers to the series labels, where
        /// only an explicit True counts. Example: point Default with series True gives true; with
        /// series Default or False it gives false. With no series labels the result is false.
        /// </summary>
        internal virtual bool ShowBubbleSizeResolved
        {
            get
            {
                if (ShowBubbleSize != ExcelDefaultableBoolean.Default)
                    return ShowBubbleSize == ExcelDefaultableBoolean.True;

                SeriesDataLabels dl = this.DataLabels;
                if (dl == null)
                    return false;

                return dl.ShowBubbleSize == ExcelDefaultableBoolean.True;
            }
        }

        /// <summary>
        /// Displays the category name for the DataLabel
        /// </summary>
		public ExcelDefaultableBoolean ShowCategoryName
		{
			get { return this._showCategoryName; }
			set
			{
				this.SetProperty(this, ShowCategoryNameID, ref this._showCategoryName, value);
			}
		}

        /// <summary>
        /// Same resolution rule as ShowBubbleSizeResolved: own explicit value, else series True,
        /// else false.
        /// </summary>
        internal bool ShowCategoryNameResolved
        {
            get
            {
                if (ShowCategoryName != ExcelDefaultableBoolean.Default)
                    return ShowCategoryName == ExcelDefaultableBoolean.True;

                SeriesDataLabels dl = this.DataLabels;
                if (dl == null)
                    return false;

                return dl.ShowCategoryName == ExcelDefaultableBoolean.True;
            }
        }

        /// <summary>
        /// Show or hide the DataLabel legend key
        /// </summary>
		public ExcelDefaultableBoolean ShowLegendKey
		{
			get { return this._showLegendKey; }
			set
			{
				this.SetProperty(this, ShowLegendKeyID, ref this._showLegendKey, value);
			}
		}

        /// <summary>
        /// Same rule again: own explicit value, else series True, else false.
        /// </summary>
        internal bool ShowLegendKeyResolved
        {
            get
            {
                if (ShowLegendKey != ExcelDefaultableBoolean.Default)
                    return ShowLegendKey == ExcelDefaultableBoolean.True;

                SeriesDataLabels dl = this.DataLabels;
                if (dl == null)
                    return false;

                return dl.ShowLegendKey == ExcelDefaultableBoolean.True;
            }
        }

        /// <summary>
		/// Show or hide the percentage for this DataLabel (mainly used with PieCharts)
		/// </summary>
		public ExcelDefaultableBoolean ShowPercentage
		{
			get { return this._showPercentage; }
			set
			{
				this.SetProperty(this, ShowPercentageID, ref this._showPercentage, value);
			}
		}

        /// <summary>
        /// Same rule: own explicit value, else series True, else false.
        /// </summary>
        internal bool ShowPercentageResolved
        {
            get
            {
                if (ShowPercentage != ExcelDefaultableBoolean.Default)
                    return ShowPercentage == ExcelDefaultableBoolean.True;

                SeriesDataLabels dl = this.DataLabels;
                if (dl == null)
                    return false;

                return dl.ShowPercentage == ExcelDefaultableBoolean.True;
            }
        }

        /// <summary>
		/// Show or hide the series name for this DataLabel
		/// </summary>
		public ExcelDefaultableBoolean ShowSeriesName
		{
			get { return this._showSeriesName; }
			set
			{
				this.SetProperty(this, ShowSeriesNameID, ref this._showSeriesName, value);
			}
		}

        /// <summary>
        /// Same rule: own explicit value, else series True, else false.
        /// </summary>
        internal bool ShowSeriesNameResolved
        {
            get
            {
                if (ShowSeriesName != ExcelDefaultableBoolean.Default)
                    return ShowSeriesName == ExcelDefaultableBoolean.True;

                SeriesDataLabels dl = this.DataLabels;
                if (dl == null)
                    return false;

                return dl.ShowSeriesName == ExcelDefaultableBoolean.True;
            }
        }

        /// <summary>
        /// Show or hide the DataLabel range
        /// </summary>
        public ExcelDefaultableBoolean ShowRange
        {
            get { return this._showRange; }
            set
            {
                this.SetProperty(this, ShowRangeID, ref this._showRange, value);
            }
        }

        /// <summary>
        /// Same rule: own explicit value, else series True, else false.
        /// </summary>
        internal bool ShowRangeResolved
        {
            get
            {
                if (ShowRange != ExcelDefaultableBoolean.Default)
                    return ShowRange == ExcelDefaultableBoolean.True;

                SeriesDataLabels dl = this.DataLabels;
                if (dl == null)
                    return false;

                return dl.ShowRange == ExcelDefaultableBoolean.True;
            }
        }

        /// <summary>
        /// Show or hide a value for this DataLabel
        /// </summary>
		public ExcelDefaultableBoolean ShowValue
		{
			get { return this._showValue; }
			set
			{
				this.SetProperty(this, ShowValueID, ref this._showValue, value);
			}
		}

        /// <summary>
        /// Unlike the other Show flags, a Default label with no series labels resolves to true. For
        /// example, a SeriesDataLabels left at Default shows values, because its DataLabels is
        /// null. A point under series labels, however, still needs the series to say True
        /// explicitly.
        /// </summary>
        internal bool ShowValueResolved
        {
            get
            {
                if (ShowValue != ExcelDefaultableBoolean.Default)
                    return ShowValue == ExcelDefaultableBoolean.True;

                SeriesDataLabels dl = this.DataLabels;
                if (dl == null)
                    return true;

                return dl.ShowValue == ExcelDefaultableBoolean.True;
            }
        }

		/// <summary>
		/// Gets or sets the width of the label
		/// </summary>
		public virtual double Width
		{
			get
			{
				return this._width;
			}
			set
			{
				// As with Height, equal values skip SetProperty and validation.
				if (value != _width)
				{
					this.SetProperty(
						this,
						WidthID,
						ref this._width,
						value,
						PerformChartObjectWidthValidation);
				}
			}

		}

        /// <summary>
        /// Same bounds as the height check: zero is allowed and negatives throw.
        /// </summary>
        private static void PerformChartObjectWidthValidation(double value)
        {
            var w = value;
            if (w < 0)
                throw new ArgumentOutOfRangeException();
        }

        #endregion //Public Properties

        #region Internal Properties

        /// <summary>
        /// Falls back from this label's own Fill to the series' resolved fill, and then to a fresh
        /// ChartEmptyFill created on each call, so the result is never null.
        /// </summary>
        internal override ChartFillBase FillResolved
        {
            get
            {
                if (Fill != null)
                    return Fill;

                SeriesDataLabels dl = this.DataLabels;
                if (dl != null)
                    return dl.FillResolved;

                return new ChartEmptyFill();
            }
        }

        /// <summary>
        /// Unlike FillResolved, this reads the series' own Border rather than a resolved one, and
        /// it can return null when neither side has a border.
        /// </summary>
        internal ChartBorder BorderResolved
        {
            get
            {
                if (Border != null)
                    return Border;

                SeriesDataLabels dl = this.DataLabels;
                if (dl != null)
                    return dl.Border;

                return null;
            }
        }

        /// <summary>
        /// A standalone label gets its own DefaultFont unchanged. Otherwise the merge receives this
        /// label's font first and the series font second, with the workbook as context.
        /// </summary>
        internal IWorkbookFont DefaultFontResolved
		{
			get
			{
				SeriesDataLabels dl = this.DataLabels;
				if (dl == null)
					return this.DefaultFont;

				return Utilities.MergeWorkbookFont(new IWorkbookFont[] { this.DefaultFont, dl.DefaultFont }, this.Workbook);
			}
		}

        /// <summary>
        /// Any link of the wrong type, such as an owner that is not a DataPoint or a collection not
        /// owned by a Series, yields null. SeriesDataLabels overrides this to null so the series
        /// object never defers to itself.
        /// </summary>
        internal virtual SeriesDataLabels DataLabels
        {
            get
            {
                DataPoint pt = this.Owner as DataPoint;
                DataPointCollection pts = pt != null ? pt.Owner as DataPointCollection : null;
                Series ser = pts != null ? pts.Owner as Series : null;

                return ser != null ? ser.DataLabels : null;
            }
        }

        #endregion //Internal Properties

        #endregion //Properties

        #region Methods

        #region Public Methods

		/// <summary>
		/// <see cref="IChartObject.SetFormula(string, Nullable&lt; CellReferenceMode &gt;)"/>. Does nothing.
		/// </summary>
		/// <param name="formula">The formula to set.</param>
		/// <param name="cellReferenceMode">The <see cref="CellReferenceMode"/> to use for the comparison.  If null the DefaultCellReferenceMode of the Workbook is used.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override void SetFormula(string formula, Nullable<CellReferenceMode> cellReferenceMode = null )
		{
			// Only forwards to the base implementation with both arguments unchanged.
			base.SetFormula(formula, cellReferenceMode);
		}


        #endregion //Public Methods

        #region Internal Methods

        /// <summary>
        /// Assigns all seven flags the same value, False unless told otherwise. Each assignment
        /// goes through its public setter and SetProperty. Once set to True or False, the resolved
        /// properties stop consulting the series labels.
        /// </summary>
        internal void InitializeAllShowProperties( ExcelDefaultableBoolean value  = ExcelDefaultableBoolean.False )
        {
            this.ShowBubbleSize = value;
            this.ShowCategoryName = value;
            this.ShowLegendKey = value;
            this.ShowPercentage = value;
            this.ShowRange = value;
            this.ShowSeriesName = value;
            this.ShowValue = value;
        }


        #endregion // Internal Methods

        #region Static Methods

		/// <summary>
		/// Binds a name, change action and typed accessors into a descriptor for DataLabel. The
		/// final constructor argument is always false here.
		/// </summary>
		static ChangeInfo CreateChangeInfo<TValue>(
			string name,
			ExcelChangeAction changeType,
			Func<DataLabel, TValue> getter,
            Action<DataLabel, TValue> setter,
			Action<DataLabel, TValue> setterCore = null,
			bool isUndoable = true,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells
			)
		{
			return new ChangeInfo<DataLabel, TValue>(name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired, false);
		}

        static ChangeInfo[] CreateChangeInfos()
        {
            // Offsets are taken from HeightID, so each descriptor lands at its ID minus 17.
            int i = DataLabel.HeightID;
            // Length 12, one slot for each ID from HeightID to WidthID.
            ChangeInfo[] result = new ChangeInfo[NextDataLabelID - i];

            // The slot comes from the ID, not from call order, so IsDeleted lands in slot 1 even
            // though it is listed before Height. The setter lambdas use the public properties, so
            // a change replayed through a descriptor passes the same equality checks and
            // validators.
            ChangeInfo.PopulateArray(result, DataLabel.IsDeletedID - i, CreateChangeInfo<bool>("IsDeleted", ExcelChangeAction.ObjVisualFormat, d => d.IsDeleted, (d, v) => d.IsDeleted = v));
            ChangeInfo.PopulateArray(result, DataLabel.HeightID - i, CreateChangeInfo<double>("Height", ExcelChangeAction.ObjVisualFormat, d => d.Height, (d, v) => d.Height = v));
            ChangeInfo.PopulateArray(result, DataLabel.LabelPositionID - i, CreateChangeInfo<DataLabelPosition>("LabelPosition", ExcelChangeAction.ObjVisualFormat, d => d.LabelPosition, (d, v) => d.LabelPosition = v));
            ChangeInfo.PopulateArray(result, DataLabel.SeparatorID - i, CreateChangeInfo<string>("Separator", ExcelChangeAction.ObjVisualFormat, d => d.Separator, (d, v) => d.Separator = v));
            ChangeInfo.PopulateArray(result, DataLabel.ShowBubbleSizeID - i, CreateChangeInfo<ExcelDefaultableBoolean>("ShowBubbleSize", ExcelChangeAction.ObjVisualFormat, d => d.ShowBubbleSize, (d, v) => d.ShowBubbleSize = v));
            ChangeInfo.PopulateArray(result, DataLabel.ShowCategoryNameID - i, CreateChangeInfo<ExcelDefaultableBoolean>("ShowCategoryName", ExcelChangeAction.ObjVisualFormat, d => d.ShowCategoryName, (d, v) => d.ShowCategoryName = v));
            ChangeInfo.PopulateArray(result, DataLabel.ShowLegendKeyID - i, CreateChangeInfo<ExcelDefaultableBoolean>("ShowLegendKey", ExcelChangeAction.ObjVisualFormat, d => d.ShowLegendKey, (d, v) => d.ShowLegendKey = v));
            ChangeInfo.PopulateArray(result, DataLabel.ShowPercentageID - i, CreateChangeInfo<ExcelDefaultableBoolean>("ShowPercentage", ExcelChangeAction.ObjVisualFormat, d => d.ShowPercentage, (d, v) => d.ShowPercentage = v));
            ChangeInfo.PopulateArray(result, DataLabel.ShowRangeID - i, CreateChangeInfo<ExcelDefaultableBoolean>("ShowRange", ExcelChangeAction.ObjVisualFormat, d => d.ShowRange, (d, v) => d.ShowRange = v));
            ChangeInfo.PopulateArray(result, DataLabel.ShowSeriesNameID - i, CreateChangeInfo<ExcelDefaultableBoolean>("ShowSeriesName", ExcelChangeAction.ObjVisualFormat, d => d.ShowSeriesName, (d, v) => d.ShowSeriesName = v));
            ChangeInfo.PopulateArray(result, DataLabel.ShowValueID - i, CreateChangeInfo<ExcelDefaultableBoolean>("ShowValue", ExcelChangeAction.ObjVisualFormat, d => d.ShowValue, (d, v) => d.ShowValue = v));
            ChangeInfo.PopulateArray(result, DataLabel.WidthID - i, CreateChangeInfo<double>("Width", ExcelChangeAction.ObjVisualFormat, d => d.Width, (d, v) => d.Width = v));

            // Every slot from 0 to 11 is filled, matching the IDs that GetChangeInfo serves from
            // this table.
            return result;
        }

        #endregion // Static Methods
	#endregion //Methods
    } // DataLabel
}
