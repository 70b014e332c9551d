namespace Infragistics.Documents.Excel.ConditionalFormatting
{
	using System;
	using System.Collections.Generic;
	using System.Linq;


	/// <summary>
	/// The base class for a conditional formatting rule that has threshold values.
	/// </summary>
	/// <seealso cref="ColorScaleConditionalFormat"/>
	/// <seealso cref="DataBarConditionalFormat"/>
	/// <seealso cref="IconSetConditionalFormat"/>
	public abstract class ThresholdConditionBase : ConditionBase
	{
		#region Constants

		internal const string FormulaPropertyName = "Formula";

		private const int FormulaID = 0;

		private const int NextID = 1;

		#endregion Constants

		#region Memvar

		private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

		private SingleTargetFormula _formula;

		#endregion Memvar

		#region Constructor

		/// <summary>
		/// Initializes a <see cref="ThresholdConditionBase"/> instance.
		/// </summary>
		protected ThresholdConditionBase()
		{
		}

		internal ThresholdConditionBase(IList<WorksheetRegion> regions, FormatConditionType conditionType)
			: base(regions, conditionType)
		{

		}

		#endregion Constructor

		#region Base class Overrides

		#region HasCrossSheetReference

		internal override bool HasCrossSheetReference
		{
			// Only this rule's own formula is checked for references to other sheets.
			get { return ConditionBase.HasCrossSheetReferenceHelper(this._formula, this.Worksheet); }
		}
		#endregion //HasCrossSheetReference

		#region InitializeFrom

		internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
		{
			base.InitializeFrom(source, keepSourceFormatting);

			ThresholdConditionBase debc = source as ThresholdConditionBase;
			if (debc == null)
				Utilities.DebugFail("source ThresholdConditionBase is null!");

            // The formula is cloned so the copy does not share a formula with the source. The
            // clone is then tied to this condition's target reference.
            if (debc._formula != null)
                this._formula = this.InitializeTargetReference(debc._formula.Clone() as SingleTargetFormula);
		}
		#endregion //InitializeFrom

		#region IterateFormulas
		internal override void IterateFormulas(Action<Worksheet, Formula> callback)
		{
			if (this._formula != null)
			{
				// The formula is evaluated as if from the top-left cell of the first region, so
				// relative references resolve from there.
				var region = this.Regions[0];
				var cellReference = new Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.TempCellCalcReference(true, this.Worksheet, new WorksheetCellAddress(region.FirstRow, (short)region.FirstColumn));
				this._formula.SetTargetReference(cellReference, this.Workbook, false);
				callback(this.Worksheet, this._formula);
			}
		}
		#endregion IterateFormulas

		#region NotificationType
		internal override FormatConditionNotificationType NotificationType
		{
			get
			{
				// Check if we have a formula - if we do, we must raise an outside notification.
				if (this._formula == null)
					return FormatConditionNotificationType.WhenCellInRegionChanges;

				return FormatConditionNotificationType.WhenAnyCellChanges;
			}
		}
		#endregion //NotificationType

		#region OnCellInRegionChanged
		internal override void OnCellInRegionChanged()
		{
			// Thresholds depend on the region values, so a change inside a region invalidates the
			// cached results.
			this.DirtyCachedValues();
		} 
		#endregion	// OnCellInRegionChanged

		#region OnFormulaTargetReferenceChanged
		internal override void OnFormulaTargetReferenceChanged()
		{
			// This rebinds the current formula after the rule's target reference has moved.
			this.InitializeTargetReference(this.FormulaInternal);
		} 
		#endregion	// OnFormulaTargetReferenceChanged

		#region OnRemoved
		internal override void OnRemoved()
		{
			base.OnRemoved();
			this.DirtyCachedValues();
		}
		#endregion	// OnRemoved

		#region RequiresCellReference

		internal override bool RequiresCellReference
		{
			// Only a formula needs a cell to evaluate against.
			get { return this._formula != null; }
		}
		#endregion //RequiresCellReference

		#region ShiftFormulasImpl

		internal override void ShiftFormulasImpl(Action<ISupportFormulaShifts, object, string> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
		{
			if (this._formula != null)
				this.ShiftFormulaHelper(callback, (int)0, ref this._formula, shiftOperation, operationOverride);

			base.ShiftFormulasImpl(callback, shiftOperation, operationOverride);
		}
		#endregion //ShiftFormulasImpl

		#region UndoFormulaShiftImpl
		internal override string UndoFormulaShiftImpl(object context, string originalFormula)
		{
			// Contexts that are not known formula IDs yield null.
			if(context is int)
			{
				int id = (int)context;
				switch (id)
				{
					case (int)FormulaID:
						{
							return this.UndoFormulaShiftHelper(originalFormula,
								                            ref this._formula);
						}
				}
			}

            return null;
		} 
		#endregion //UndoFormulaShiftImpl
		#endregion Base class Overrides

		#region Properties

		#region Formula

		/// <summary>
		/// Returns the formula to use to get the threshold value. The <see cref="Formula.TargetReference"/> represents the active cell in the region so that relative references are relative to the top-left cell in the <see cref="ConditionalFormatBase.Regions"/>.
		/// </summary>
		public Formula Formula
		{
			get { return this._formula; }
		}
		#endregion //Formula

		#region FormulaInternal

		internal SingleTargetFormula FormulaInternal
		{
			get { return this._formula; }
			set
			{
				if (value != this._formula)
				{
					// A formula without a target is bound to this rule before it is stored, so
					// relative references are never evaluated unbound.
					if (value != null &&
						value.TargetReference == null)
					{
						this.InitializeTargetReference(value);
					}

					// Changes go through the change info so they are undoable and require
					// FormatCells permission.
					_ChangeInfos[FormulaID].UpdateField(this, ref this._formula, value);
				}
			}
		}

		#endregion //FormulaInternal

		#endregion Properties

		#region Methods

		#region CreateChangeInfo<TValue>
		private static ChangeInfo CreateChangeInfo<TValue>(string name, Func<ThresholdConditionBase, TValue> getter,
			Action<ThresholdConditionBase, TValue> setter, Action<ThresholdConditionBase, TValue> setterCore = null,
			bool isUndoable = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
		{
			return new ChangeInfo<ThresholdConditionBase, TValue>(name, ExcelChangeAction.ConditionalFormat, getter, setter, setterCore, isUndoable, permissionsRequired);
		} 
		#endregion	// CreateChangeInfo<TValue>

		#region CreateChangeInfos
		private static ChangeInfo[] CreateChangeInfos()
		{
			ChangeInfo[] retVal = new ChangeInfo[NextID];

			ChangeInfo.PopulateArray(retVal, (int)FormulaID,
				CreateChangeInfo<SingleTargetFormula>("FormulaInternal", d => d.FormulaInternal,
																	(d, v) => d.FormulaInternal = v)
				);

			return retVal;
		} 
		#endregion	// CreateChangeInfos

		#region GetResolvedConditionValue
		internal double GetResolvedConditionValue(int rowIndex, int columnIndex, ConditionValue conditionValue, Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.RefBase cellRef)
		{
			// A computed value other than NaN is cached from an earlier call, so it is returned
			// unchanged.
			if (!double.IsNaN(conditionValue.ComputedValue))
				return conditionValue.ComputedValue;

			SingleTargetFormula formula = conditionValue.Formula as SingleTargetFormula;
			IConvertible value = null;

			if (formula == null)
			{
				FormatConditionValueType valueType = conditionValue.ValueType;

				switch (valueType)
				{
					case FormatConditionValueType.Number:
						return conditionValue.Value;

					case FormatConditionValueType.Percentage:
						{
							// In Excel percentage is not equal to percentile
							// For example say there are 4 cells with the values: 0,1,1,10.
							// If there is a condition for these cells with minimum being at 0 percentage
							// thus corresponding to 0 value, and maximum being at 50 percentage - maximum
							// should correspond to value 5.5, while excel takes 1 as maximum
							// The result is clear color scaling missmatch between Excel and Excel based
							// applications

							// get the lowest and highest value
							double lowestValue = GetPercentile(conditionValue.Value, FormatConditionValueType.LowestValue);
							double highestValue = GetPercentile(conditionValue.Value, FormatConditionValueType.HighestValue);
							if (!(double.IsInfinity(lowestValue) || double.IsNaN(lowestValue) ||
								double.IsInfinity(highestValue) || double.IsNaN(highestValue)))
							{
								// For the values 0, 1, 1, 10 at 50 percent, the lowest is 0 and
								// the highest is 10, so the threshold is 0 + 10 * 0.5 = 5.
								double length = highestValue - lowestValue;
								double percentage = conditionValue.Value / 100;
								double result = lowestValue + length * percentage;
								conditionValue.ComputedValue = result;
								return result;
							}
						}
						break;
					case FormatConditionValueType.Percentile:
					case FormatConditionValueType.LowestValue:
					case FormatConditionValueType.HighestValue:
					case FormatConditionValueType.AutomaticMinimum:
					case FormatConditionValueType.AutomaticMaximum:
						{
							var percentile = this.GetPercentile(conditionValue.Value, valueType);

							// AutomaticMinimum never lies above zero. A positive lowest value is
							// replaced by 0.
							if (percentile > 0 
                                && valueType == FormatConditionValueType.AutomaticMinimum)
							{
								percentile = 0.0;
							}

							// Infinite or NaN results are not cached, so they fall through to the
							// later steps.
							if (!(double.IsInfinity(percentile) ||
                                double.IsNaN(percentile)))
							{
								conditionValue.ComputedValue = percentile;
								return percentile;
							}
						}
						break;
				}
			}

			if (formula != null)
			{
				// A formula takes priority over the stored value type. A NaN result is not cached.
				double result = this.GetScalarFromFormula(formula, rowIndex, columnIndex, ref cellRef);
				if (!double.IsNaN(result))
				{
					conditionValue.ComputedValue = result;
					return result;
				}
			}

			if (value == null)
			{
				conditionValue.ComputedValue = double.NaN;
			}
			else
			{
				double result;
				Utilities.TryGetNumericValue(this.Workbook, value, out result);
				conditionValue.ComputedValue = result;
			}

			return conditionValue.ComputedValue;
		}
		#endregion //GetResolvedConditionValue

		#region GetPercentile

		internal double GetPercentile(double cellValue, FormatConditionValueType valueType)
		{
			double percentileValue = 0.0d;

			switch (valueType)
			{
				case FormatConditionValueType.Percentile:
					// The value is clamped to 0..100 percent, so 150 becomes 1.0 and -5 becomes
					// 0.0.
					percentileValue = Math.Min(1.0d, Math.Max(0.0d, cellValue / 100));
					break;
				case FormatConditionValueType.HighestValue:
				case FormatConditionValueType.AutomaticMaximum:
					percentileValue = 1.0d;
					break;
				case FormatConditionValueType.LowestValue:
				case FormatConditionValueType.AutomaticMinimum:
					percentileValue = 0.0d;
					break;
				default:
					// Other value types have no percentile. Negative infinity signals this to
					// callers, which treat infinity as unresolved.
					return double.NegativeInfinity;
			}

			return Utilities.CalculatePercentile(this.Workbook, percentileValue, this.Regions);
		}
		#endregion //GetPercentile

		#region SetFormula

		/// <summary>
		/// Sets the cell formula to use to get the threshold value.
		/// </summary>
		/// <param name="formula">The formula that computes the threshold value.</param>
		/// <param name="cellReferenceMode">Identifies if the formula contains A1 or R1C1 style references. If not specified it is automatically determined from the formula reference if possible; otherwise the <see cref="Infragistics.Documents.Excel.Workbook.DefaultCellReferenceMode"/> is used.</param>
		/// <seealso cref="Formula"/>
		public void SetFormula(string formula, CellReferenceMode? cellReferenceMode = null)
		{
			this.FormulaInternal = this.ParseSingleTargetFormula(formula, cellReferenceMode);
		}
		#endregion //SetFormula

		#region ShouldProcessCell

		internal bool ShouldProcessCell(Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.RefBase cellRef)
		{
			// have to evaluate the formula into a value
			if (this._formula != null &&
                cellRef != null)
			{
				var cv = this._formula.EvaluateHelper(this.Workbook, cellRef, false);
				// The formula result is converted to a boolean using the workbook culture.
				return cv.IsTrue(Workbook.CultureResolved);
			}

			// if there is no cell value, then return true - meaning this scale will be used for the entire region
			return true;
		}
		#endregion //ShouldProcessCell

		#region SetFormulaInternal
		/// <summary>
		/// This assigns the field directly, without change tracking, undo or target binding.
		/// </summary>
		internal void SetFormulaInternal(SingleTargetFormula value)
		{
			this._formula = value;
		}
		#endregion //SetFormulaInternal

		#endregion Methods
	}
}
