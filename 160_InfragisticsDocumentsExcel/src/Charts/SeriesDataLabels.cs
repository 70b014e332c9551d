using System;
using System.ComponentModel;
using System.Globalization;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.Excel.FormulaUtilities.Formulas;
using Infragistics.Documents.Excel.ConditionalFormatting;
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel.Charts
{
	/// <summary>
	/// A <see cref="DataLabel"/> for a <see cref="Series"/>.
	/// </summary>
	/// <remarks>
	/// <para class="body">
	/// This class represents a DataLabel for a <b>Series</b>. It is accessible 
	/// from the <see cref="Series.DataLabels"/> property.
	/// </para>
	/// <para class="body">
	/// A <b>SeriesDataLabels</b> object is used as the specification of the DataLabels for every point
	/// on the Series. When no setting is explicitly set on a point in the Series, then the setting
	/// is inherited from the <b>SeriesDataLabels</b> object.
	/// </para>
	/// </remarks>
	public class SeriesDataLabels
		: DataLabel
	{
		#region Fields

		/// <summary>
		/// Continues directly from DataLabel.NextDataLabelID (29). GetChangeInfo depends on these
		/// three IDs being contiguous.
		/// </summary>
		const int DataLabelsRangeID = 29;
        const int ParentLabelLayoutID = 30;
        const int ShowLeaderLinesID = 31;

		internal const int NextSeriesDataLabelsID = 32;

		static readonly ChangeInfo[] _ChangeInfos;

		/// <summary>
		/// A new series starts with overlapping layout and with leader lines shown.
		/// </summary>
		private ParentLabelLayout _parentLabelLayout = ParentLabelLayout.Overlapping;
		private bool _showLeaderLines = true;

		#endregion //Fields

        #region Static Fields Classid

        /// <summary>
        /// Tags the undo context produced by OnShiftRegionImpl, so UndoShiftImpl can recognize its
        /// own tuples and pass every other context on to the base.
        /// </summary>
        const int DataLabelClassID = 200;

        #endregion Static Fields Classid

        #region Constructor

		static SeriesDataLabels()
		{
			_ChangeInfos = CreateChangeInfos();
		}

		internal SeriesDataLabels(Series series)
			: base(series)
		{
		}

		#endregion //Constructor

		#region Base Class Overrides

		/// <summary>
		/// <b>SeriesLabel</b> objects do not have a <b>Left</b> property because they are inherited
		/// by every point on the Series.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override double Left
		{
			get
			{
				return base.Left;
			}
			set
			{
				base.Left = value;
			}
		}

        /// <summary>
		/// <b>SeriesLabel</b> objects do not have a <b>Top</b> property because they are inherited
		/// by every point on the Series.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override double Top
		{
			get
			{
				return base.Top;
			}
			set
			{
				base.Top = value;
			}
		}

        /// <summary>
		/// <b>SeriesLabel</b> objects do not have a <b>Text</b> property because they are inherited
		/// by every point on the Series.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override FormattedString Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the element is hidden. For <b>SeriesDataLabels</b> this applies
		/// to all Points in the Series.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override bool IsDeleted
		{
			get
			{
				return base.IsDeleted;
			}
			set
			{
				base.IsDeleted = value;
			}
		}

        /// <summary>
        /// The label range counts as a reference, so region checks see labels that point into the
        /// region.
        /// </summary>
        internal override bool IsReferencingAnythingInRegionImpl(Worksheet ws, WorksheetRegionAddress region)
		{
            if (_dataLabelsRange != null && _dataLabelsRange.IsReferencingAnythingInRegion(ws.Workbook, ws, region))
				return true;

			return base.IsReferencingAnythingInRegionImpl(ws, region);
		}

        internal override void IterateFormulasImpl(Action<Sheet, Formula> callback)
        {
            // The label range is reported against the label's own sheet.
            if (_dataLabelsRange != null)
                callback(this.Sheet, _dataLabelsRange);

            base.IterateFormulasImpl(callback);
        }

		/// <summary>
		/// Gets or sets the height of the data label
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override double Height
		{
			get
			{
				return base.Height;
			}
			set
			{
				base.Height = value;
			}
		}

        internal override void OnShiftRegionImpl(Action<IChartObject, object> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
        {
            if (_dataLabelsRange != null)
            {
                Sheet sheet = this.Sheet;

                if (sheet != null)
                {
                    // The A1 text is captured before the shift. If the shift changes the range,
                    // that text becomes the undo context to restore from.
                    string previous = this._dataLabelsRange.ToString(CellReferenceMode.A1, sheet.Workbook.CultureResolved);

                    if (_dataLabelsRange.OnCellsShifted(sheet, shiftOperation, ReferenceShiftType.MaintainReference))
                        callback(this, Tuple.Create(DataLabelClassID, previous));
                }
            }

            base.OnShiftRegionImpl(callback, shiftOperation, operationOverride);
        }

        internal override object UndoShiftImpl(object context)
        {
            // Undo is symmetric: the current range text is recorded before the previous one is
            // reapplied. The returned tuple therefore lets a redo swap the two back. A null
            // current range round-trips as null.
            if (context is Tuple<int, string>)
            {
                Tuple<int, string> tuple = (Tuple<int, string>)context;

                if (tuple.Item1 == DataLabelClassID)
                {
                    Workbook wb = this.Workbook;
                    CultureInfo cultureInfo = wb != null ? wb.CultureResolved : CultureInfo.InvariantCulture;

                    string current = _dataLabelsRange != null ? _dataLabelsRange.ToString(CellReferenceMode.A1, cultureInfo) : null;

                    this.SetDataLabelsRange(tuple.Item2, CellReferenceMode.A1);

                    return Tuple.Create(DataLabelClassID, current);
                }
            }

            return base.UndoShiftImpl(context);
        }

        internal override void VerifyFormulasImpl(Worksheet removedWorksheet)
        {
            // A range on a removed worksheet is dropped directly, without SetProperty, so this
            // change records no undo entry. The comparison is by reference.
            if (_dataLabelsRange != null && (object)_dataLabelsRange.Sheet == (object)removedWorksheet)
                _dataLabelsRange = null;

            base.VerifyFormulasImpl(removedWorksheet);
        }

		/// <summary>
		/// Gets or sets the width of the label
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override double Width
		{
			get
			{
				return base.Width;
			}
			set
			{
				base.Width = value;
			}
		}

		#endregion //Base Class Overrides

		#region Properties

		#region Public

        /// <summary>
        /// Gets a <see cref="Formula"/> object with the setting of the <see cref="Sheet"/> and a collection of <b>Ranges</b> on that
        /// <b>Sheet</b> with the data labels for the Series.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// When the PivotChart is created based on the contents of a <b>PivotTable</b> then you can only read this
        /// information; it cannot be set via the <see cref="SetDataLabelsRange(string, Nullable&lt;CellReferenceMode&gt;)"/> method.
        /// </para>
        /// </remarks>
		public Formula DataLabelsRange
		{
			get { return this._dataLabelsRange; }
		}

        SingleTargetFormula _dataLabelsRange;
        internal SingleTargetFormula DataLabelsRangeInternal
		{
			get { return this._dataLabelsRange; }
            set
            { 
                // Compared by reference, so an equal but distinct formula still counts as a
                // change. A formula with no target yet gets one on this series' sheet before it is
                // stored.
                if ((object)value != (object)_dataLabelsRange)
                { 
                    if (value != null && value.TargetReference == null)
                        InitializeTargetReference(this.Sheet, value);

                    this.SetProperty(this, DataLabelsRangeID, ref this._dataLabelsRange, value);
                }
            }
		}

        internal string DataLabelsRangeString
		{
			get
			{
				if (this._dataLabelsRange == null)
					return null;

				return this._dataLabelsRange.ToString();
			}
		}

        /// <summary>
        /// Gets or sets the parent label layout
        /// </summary>
        public ParentLabelLayout ParentLabelLayout
        {
            get { return this._parentLabelLayout; }
            set
            {
                if (value != _parentLabelLayout)
                {
                    this.SetEnumProperty(this, ParentLabelLayoutID, ref this._parentLabelLayout, value);
                }
            }
        }

        /// <summary>
        /// Indicates whether to show the leader lines
        /// </summary>
        public bool ShowLeaderLines
        {
            get { return this._showLeaderLines; }
            set
            {
                if (value != _showLeaderLines)
                {
                    this.SetProperty(this, ShowLeaderLinesID, ref this._showLeaderLines, value);
                }
            }
        }

        #endregion //Public

        #region Internal Properties

        /// <summary>
        /// A series-level label is itself the source of inherited settings. Returning null stops
        /// the resolved properties from looking to a further parent.
        /// </summary>
        internal override SeriesDataLabels DataLabels
        {
            get
            {
                return null;
            }
        }

        #endregion //Internal Properties

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Sets the source of data for the data labels. Required. The default is <b>null</b>.
        /// </summary>
        /// <param name="formula">The formula to set.</param>
        /// <param name="cellReferenceMode">The <see cref="CellReferenceMode"/> to use for interpreting the formula. If <b>null</b> the <see cref="Workbook.CellReferenceMode"/> setting of the <b>Workbook</b> is used.</param>
        public void SetDataLabelsRange(string formula, Nullable<CellReferenceMode> cellReferenceMode = null)
        {
            // The leading '=' is added only when missing, so "A1:A5" and "=A1:A5" parse the same
            // way. Null and empty strings pass through unchanged to the parser.
            if (formula != null && formula.Length > 0 && formula[0] != '=')
            {
                formula = "=" + formula;
            }

            this.DataLabelsRangeInternal = ConditionBase.ParseSingleTargetFormula(
                   formula,
                   this.Workbook,
                   cellReferenceMode,
                   FormulaType.StandardNamed,
                   0,
                   0,
                   null);
        }

        #endregion //Methods

        #region Internal Methods

        /// <summary>
        /// Assigns the field directly, bypassing SetProperty, so nothing is recorded for undo. The
        /// target reference is set even if one already exists.
        /// </summary>
        internal void SetDataLabelsRange(Sheet sheet, SingleTargetFormula formula)
        {
            this._dataLabelsRange = formula;
            InitializeTargetReference(sheet, formula);
        }

        /// <summary>
        /// Anchors the formula at cell (0, 0) of the given sheet. The sheet must be non-null
        /// whenever f is non-null.
        /// </summary>
        static SingleTargetFormula InitializeTargetReference(Sheet sheet, SingleTargetFormula f)
        {
            if (f != null)
            {
                Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.TempCellCalcReference target = new Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.TempCellCalcReference(true, sheet, new WorksheetCellAddress(0, 0));

                f.SetTargetReference(target, sheet.Workbook, false);
            }

            return f;
        }

        #endregion //Internal Methods

		#region Private/Internal Methods

        /// <summary>
        /// IDs 29 to 31 map to local slots 0 to 2; lower IDs are passed to DataLabel.
        /// </summary>
        internal override ChangeInfo GetChangeInfo(int index)
        {
            if (index < DataLabelsRangeID)
                return base.GetChangeInfo(index);

            return _ChangeInfos[index - DataLabelsRangeID];
        }
		#endregion //Private/Internal Methods

        #region Static Methods

        static ChangeInfo CreateChangeInfo<TValue>(
            string name,
            ExcelChangeAction changeType,
            Func<SeriesDataLabels, TValue> getter,
            Action<SeriesDataLabels, TValue> setter,
            Action<SeriesDataLabels, TValue> setterCore = null,
            bool isUndoable = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells
            )
        {
            return new ChangeInfo<SeriesDataLabels, TValue>(name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired, false);
        }

        static ChangeInfo[] CreateChangeInfos()
        {
            int i = DataLabelsRangeID;
            // Sized 32 - 29 = 3.
            ChangeInfo[] result = new ChangeInfo[NextSeriesDataLabelsID - i];

            ChangeInfo.PopulateArray(result, DataLabelsRangeID - i, CreateChangeInfo<SingleTargetFormula>("DataLabelsRangeInternal", ExcelChangeAction.ObjVisualFormat, d => d.DataLabelsRangeInternal, (d, v) => d.DataLabelsRangeInternal = v));
            ChangeInfo.PopulateArray(result, ParentLabelLayoutID - i, CreateChangeInfo<ParentLabelLayout>("ParentLabelLayout", ExcelChangeAction.ObjVisualFormat, d => d.ParentLabelLayout, (d, v) => d.ParentLabelLayout = v));
            ChangeInfo.PopulateArray(result, ShowLeaderLinesID - i, CreateChangeInfo<bool>("ShowLeaderLines", ExcelChangeAction.ObjVisualFormat, d => d.ShowLeaderLines, (d, v) => d.ShowLeaderLines = v));

            return result;
        }

        #endregion // Static Methods

    }
}
