/*
 * Holds the state and region handling shared by every conditional format rule on a worksheet: the
 * condition type, the StopIfTrue flag and the rectangles the rule covers. The rectangles live in a
 * private observable collection that the public Regions property exposes through a read-only
 * wrapper built once. SetRegions, ExpandRegion and ProcessMergedCellAdd go through ReplaceRegions,
 * which snapshots the old regions as an A1 string for undo, reports the change through a static
 * ChangeInfo table, re-anchors formulas when the upper-left cell moves and then notifies the
 * workbook for each region. ShiftRegions and OnConvertToExcel97To2003Format rewrite the regions in
 * place when cells are shifted or the sheet's limits shrink. The formula helpers parse and
 * evaluate single-target formulas relative to the upper-left cell of the regions, turning errors,
 * nulls and non-numeric results into NaN for numeric comparison.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime;
using System.Text;

using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// The base implementation for conditional format rules.
    /// </summary>
    /// <remarks>
    /// <para class="body">This class provides the base for conditional format rules. Conditional format rules are added to a specified collection, and each<br />
    /// rule tests a condition against the contents of a specified region. This class provides the base implementation for this type of behavior.</para>
    /// <para class="body"><see cref="ConditionBase"/> also supports a <see cref="StopIfTrue"/> property which if true indicates that rule processing should stop if<br />
    /// this rule's condition is met, and only formatting rules pertaining to this condition will be applied.</para>
    /// </remarks>
    /// <seealso cref="WorksheetConditionalFormatCollection"/>
    /// 
    public abstract class ConditionBase : ISupportFormulaShifts, IChangeInfoContext, IWorkbookProvider, ISheetProvider, INotifyPropertyChanged, IRaisePropChangeEvent
    {
        #region Member Variables

        internal const string PriorityPropertyName = "Priority";

        /// <summary>
        /// Indices into the static _ChangeInfos table. CreateChangeInfos fills the slots at
        /// RegionsID and StopIfTrueID in an array of length two.
        /// </summary>
        private const int RegionsID = 0;
        private const int StopIfTrueID = 1;
        private const int NextID = 2;

        /// <summary>
        /// Set by the internal constructor and copied by Clone. The protected constructor leaves it
        /// at its default value.
        /// </summary>
        private FormatConditionType _conditionType;
        private bool _stopIfTrue;
        /// <summary>
        /// True between Remove and UndoRemove. While it is set, the Priority setter,
        /// SetFirstPriority and SetLastPriority do nothing.
        /// </summary>
        private bool _isRemovedFromCollection;
        /// <summary>
        /// The live region list that every internal operation edits in place. Once created it stays
        /// the same instance, because _regions wraps it: ReadOnlyCollection is a view over the
        /// list, so edits here show through Regions without rebuilding the wrapper.
        /// </summary>
        private ObservableCollection<WorksheetRegion> _regionsinternal;
        /// <summary>
        /// Read-only view handed out by Regions. It is created once, on the first run of
        /// InitializeRegions.
        /// </summary>
        private ReadOnlyCollection<WorksheetRegion> _regions;
        /// <summary>
        /// Taken from the first region the first time InitializeRegions runs. Later calls require
        /// every region to belong to this same worksheet.
        /// </summary>
        private Worksheet _worksheet;
        private bool _isPivotTable;
        /// <summary>
        /// True only while Clone runs InitializeFrom, so that
        /// NotifyWorkbookOnConditonalFormatChanged stays silent while the copy is being filled in.
        /// </summary>
        private bool _isInInitializeFrom;

        #endregion // Member Variables

        #region Constructor

        /// <summary>
        /// Built once for the type by CreateChangeInfos. The StopIfTrue setter and ReplaceRegions
        /// look up their entries by the ID constants above.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        /// <summary>
        /// Default constructor which can be used by derived classes for any purpose.
        /// </summary>
        protected ConditionBase()
        {
        }

        /// <summary>
        /// Internal constructor for creating a new instance of a conditional format rule which applies to the<br />
        /// specified region.
        /// </summary>
        /// <param name="regions">The region being tested.</param>
        /// <param name="conditionType">The condition type property value that the condition should implement.</param>
        internal ConditionBase(IList<WorksheetRegion> regions, FormatConditionType conditionType)
        {
            // Validates the regions and sets _worksheet from them. It throws when regions is null,
            // is empty, contains a region without a worksheet, or spans more than one worksheet,
            // so a rule cannot be built without a sheet.
            InitializeRegions(regions);
            this._conditionType = conditionType;

            // By default new rules have this flag off and this is the value in Excel
            this._stopIfTrue = false;
        }
        #endregion Constructor

        #region Properties

        #region Worksheet
        /// <summary>
        /// Gets the worksheet.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// The worksheet is the worksheet associated with the  <see cref="ConditionBase"/>.
        /// </para>
        /// </remarks>
        /// <seealso cref="ConditionBase"/>
        public Worksheet Worksheet
        {
            get { return _worksheet; }
        }
        #endregion Worksheet

        #region Workbook
        /// <summary>
        /// Gets the workbook.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// The workbook is the workbook of the worksheet associated with the <see cref="ConditionBase"/>.
        /// </para>
        /// </remarks>
        /// <seealso cref="ConditionBase"/>
        public Workbook Workbook
        {
            get
            {
                // Null until InitializeRegions has assigned a worksheet, which is the case for an
                // instance made through the protected constructor.
                if (_worksheet == null)
                    return null;
                return _worksheet.Workbook;
            }
        }
        #endregion Workbook

        #region Regions

        /// <summary>
        /// Gets the regions that this conditional formatting rule applies to.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// This property returns a collection of regions to which this rule applies. These regions collectively make up<br />
        /// the total area to which this rule will be applied. This rule will not be applied outside of the region.
        /// </para>
        /// </remarks>
        public ReadOnlyCollection<WorksheetRegion> Regions
        {
            get
            {
                // Shows the same data as _regionsinternal. It is null until InitializeRegions
                // first runs.
                return _regions;
            }
        }

        /// <summary>
        /// Base value is false; derived conditions may override it.
        /// </summary>
        internal virtual bool CanMatchOnBlanks
        {
            get { return false; }
        }

        #endregion // Regions

        #region ConditionType

        /// <summary>
        /// A constant which identfies the condition type that this reference implements.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// This property returns a constant which identifies the type of condition that this instance implements.<br />
        /// </para>
        /// </remarks>
        /// <seealso cref="FormatConditionType"/>
        public FormatConditionType ConditionType
        {
            get { return this._conditionType; }
        }

        #endregion // ConditionType

        #region IsRemovedFromCollection
        internal bool IsRemovedFromCollection
        {
            get { return _isRemovedFromCollection; }
        }
        #endregion //IsRemovedFromCollection

        #region NotificationType

        /// <summary>
        /// Base value is NoneRquired; derived conditions may override it.
        /// </summary>
        internal virtual FormatConditionNotificationType NotificationType
        {
            get { return FormatConditionNotificationType.NoneRquired; }
        }

        #endregion // NotificationType

        #region Priority

        /// <summary>
        /// Gets or sets the priority of this condition (in relation to other conditional format rules).
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// In order to apply formatting using conditional formatting, more than one rule may need to be specified. When<br />
        /// this occurs, rules are processed in order of priority from lowest to highest. Changing the processing order<br />
        /// will likely result in different formatting results.
        /// </para>
        /// <para class="note">
        /// <label>Note:</label> Priorities of rule indexes in a collection start at 1 and not 0.
        /// </para>
        /// </remarks>
        public int Priority
        {
            // Converts the rule's zero-based position in the worksheet's ConditionalFormats
            // collection to a one-based priority, so the first rule has priority 1.
            get { return this.Worksheet.ConditionalFormats.IndexOf(this) + 1; }
            set
            {
                // The setter forwards to the collection only when the value differs, the rule has
                // a worksheet and it has not been removed. Otherwise the assignment is ignored
                // without error.
                if (value != this.Priority && this.Worksheet != null && !this.IsRemovedFromCollection)
                    this.Worksheet.ConditionalFormats.SetPriority(value, this);
            }
        }

        #endregion Priority

        #region RequiresCellReference

        /// <summary>
        /// Base value is false; derived conditions may override it.
        /// </summary>
        internal virtual bool RequiresCellReference
        {
            get { return false; }
        }

        #endregion // RequiresCellReference

        #region RequiresWorksheetRow

        /// <summary>
        /// Base value is false; derived conditions may override it.
        /// </summary>
        internal virtual bool RequiresWorksheetRow
        {
            get { return false; }
        }

        #endregion // RequiresWorksheetRow

        #region StopIfTrue

        internal const string StopIfTruePropertyName = "StopIfTrue";

        /// <summary>
        /// A value indicating whether or not to stop processing of format conditions, if this condition is satisfied.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// This property serves as a flag indicating the processing characteristics of this instance after this condition<br />
        /// has been satisfied. If the value of this property is true, the processing of conditions to determine the applied<br />
        /// formatting to the regions in question should cease, even if further condtions exist within the format rule set<br />
        /// which are also satisfied. If the value is false, processing continues in the normal fashion.
        /// </para>
        /// <para class="body">
        /// By default, this property has a value of false, indicating that processing will continue to occur in the normal<br />
        /// fashion.
        /// </para>
        /// </remarks>
        public bool StopIfTrue
        {
            get { return this._stopIfTrue; }
            set
            {
                // Equal values are skipped. A different value goes through the StopIfTrue change
                // info, whose registered setter assigns this property, instead of writing the
                // field directly.
                if (value != this._stopIfTrue)
                    _ChangeInfos[StopIfTrueID].UpdateField(this, ref this._stopIfTrue, value, false);
            }
        }

        #endregion StopIfTrue

        #region TestsNumbers

        /// <summary>
        /// Base value is true, while TestsStrings below defaults to false; derived conditions may
        /// override either.
        /// </summary>
        internal virtual bool TestsNumbers
        {
            get { return true; }
        }

        #endregion

        #region TestsStrings

        internal virtual bool TestsStrings
        {
            get { return false; }
        }

        #endregion

        #region IsPivotTable
        internal bool IsPivotTable
        {
            get { return this._isPivotTable; }
            set { this._isPivotTable = value; }
        }
        #endregion

        #region HasCrossSheetReference
        /// <summary>
        /// Base value is false. Derived conditions that hold formulas can compute it with
        /// HasCrossSheetReferenceHelper.
        /// </summary>
        internal virtual bool HasCrossSheetReference
        {
            get { return false; }
        } 
        #endregion // HasCrossSheetReference

        #region RegionUnionOperatorResolved

        internal char RegionUnionOperatorResolved
        {
            // Uses the worksheet's culture when the rule has one, and otherwise the current
            // culture.
            get { return GetRegionUnionOperatorResolved(this.Worksheet); }
        }

        /// <summary>
        /// Static so that RegionsToStringHelper can resolve the operator for a worksheet that may
        /// be null. The operator comes from the culture, not from the rule.
        /// </summary>
        internal static char GetRegionUnionOperatorResolved(Worksheet ws)
        {
            CultureInfo culture = ws != null ? ws.Culture : CultureInfo.CurrentCulture;
            return FormulaParser.GetUnionOperatorResolved(culture);
        }

        #endregion // RegionUnionOperatorResolved

        #endregion Properties

        #region Methods

        #region Public Methods

        #region SetFirstPriority
        /// <summary>
        /// Sets the priority of this <see cref="ConditionBase"/> instance to be the first priority.
        /// </summary>
        /// <remarks>
        /// <p class="body">This method sets the priority of the current <see cref="ConditionBase"/> instance to be the first<br />
        /// priority, moving it to the very beginning of the conditional format rules Collection.</p>
        /// </remarks>
        /// <seealso cref="ConditionBase.Priority"/>
        /// <seealso cref="ConditionBase.SetLastPriority"/>
        /// <seealso cref="WorksheetConditionalFormatCollection.SetPriority(int,ConditionBase)"/>
        public void SetFirstPriority()
        {
            // Passes 0, one below the lowest one-based priority, and leaves the handling of that
            // value to SetPriority.
            if (!this.IsRemovedFromCollection)
                this.Worksheet.ConditionalFormats.SetPriority(0, this);
        }
        #endregion // SetFirstPriority

        #region SetLastPriority
        /// <summary>
        /// Sets the priority of this <see cref="ConditionBase"/> instance to be the last priority.
        /// </summary>
        /// <remarks>
        /// <p class="body">This method sets the priority of the current <see cref="ConditionBase"/> instance to be the last<br />
        /// priority, moving it to the very end of the conditional format rules Collection.</p>
        /// </remarks>
        /// <seealso cref="ConditionBase.Priority"/>
        /// <seealso cref="ConditionBase.SetFirstPriority"/>
        /// <seealso cref="WorksheetConditionalFormatCollection.SetPriority(int,ConditionBase)"/>
        public void SetLastPriority()
        {
            // Passes Count + 1, one past the highest one-based priority, and leaves the handling
            // of that value to SetPriority.
            if (!this.IsRemovedFromCollection)
                this.Worksheet.ConditionalFormats.SetPriority(this.Worksheet.ConditionalFormats.Count + 1, this);
        }
        #endregion // SetLastPriority

        #region SetRegions
        /// <summary>
        /// Method used to set a new set of region values for the instance.
        /// </summary>
        /// <param name="regionAddress">A valid region address string.</param>
        /// <param name="cellReferenceMode">A value indicating which notation to use when parsing the notation string.</param>
        public void SetRegions(string regionAddress, CellReferenceMode? cellReferenceMode)
        {
            // The whole address is parsed and checked before anything is replaced, so any
            // exception leaves the current regions as they were.
            List<WorksheetRegion> list = new List<WorksheetRegion>();

            // A null cellReferenceMode falls back to the worksheet's own mode. Any region that
            // GetRegions returns for another worksheet is rejected below.
            foreach (WorksheetRegion r in _worksheet.GetRegions(regionAddress, 
                                    (cellReferenceMode.HasValue ? cellReferenceMode.Value : _worksheet.CellReferenceMode)))
            {
                if (r.Worksheet != _worksheet)
                    throw new ArgumentException("regionAddress");

                // Each region is copied onto this worksheet rather than kept as returned.
                list.Add(new WorksheetRegion(_worksheet, r.FirstRow, r.FirstColumn, r.LastRow, r.LastColumn, false));
            }

            // An address that yields no regions is rejected, so this method never leaves the rule
            // covering nothing.
            if (list.Count == 0)
                throw new ArgumentException("regionAddress");

            // Goes through ReplaceRegions with redo support. That records the change, re-anchors
            // formulas if the upper-left cell moved, and notifies the workbook.
            this.ReplaceRegions(list, true);
        }
        #endregion // SetRegions
        #endregion // Public Methods

        #region Internal Methods

        #region Abstract Methods

        /// <summary>
        /// Returns a fresh instance of the derived type. Clone then fills in its regions and shared
        /// state and calls InitializeFrom.
        /// </summary>
        internal abstract ConditionBase CreateInstance();

        /// <summary>
        /// Called by OnPropertyChanged and by NotifyWorkbookOnConditonalFormatChanged, so that
        /// derived conditions can reset whatever they cache.
        /// </summary>
        internal abstract void DirtyCachedValues();

        internal abstract ConditionMatchResult MeetsCriteria(object cellValue, int rowIndex, int columnIndex, RefBase cellRef);

        #endregion // Abstract Methods

        #region Clone

        /// <summary>
        /// Order matters. CreateInstance gives an instance whose region list and worksheet are
        /// still null, so InitializeRegions takes its first-time path and adopts the worksheet of
        /// the given regions, which may differ from the source's. The flag around InitializeFrom
        /// keeps the derived copy step from notifying the workbook about a rule that is not yet
        /// complete.
        /// </summary>
        internal ConditionBase Clone(IEnumerable<WorksheetRegion> regions, bool keepSourceFormatting = false)
        {
            ConditionBase clone = this.CreateInstance();
            clone.InitializeRegions(regions);
            clone._conditionType = this._conditionType;
            clone._stopIfTrue = this._stopIfTrue;
            clone._isInInitializeFrom = true;
            clone.InitializeFrom(this, keepSourceFormatting);
            clone._isInInitializeFrom = false;
            return clone;
        }

        #endregion // Clone

        #region CreateChangeInfo<TValue>

        /// <summary>
        /// Wraps a getter and setter on the condition itself as a ConditionalFormat change. By
        /// default the change is undoable and requires the FormatCells worksheet permission.
        /// </summary>
        private static ChangeInfo CreateChangeInfo<TValue>(string name, Func<ConditionBase, TValue> getter, Action<ConditionBase, TValue> setter, Action<ConditionBase, TValue> setterCore = null, bool isUndoable = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<ConditionBase, TValue>(name, ExcelChangeAction.ConditionalFormat, getter, setter, setterCore, isUndoable, permissionsRequired);
        }

        #endregion CreateChangeInfo<TValue>

        #region CreateRegionChangeInfo<TValue>

        /// <summary>
        /// Same as CreateChangeInfo, but keyed on a RegionChangeContext and with a caller-chosen
        /// change action and transactional flag, so the region snapshot travels with the change.
        /// </summary>
        private static ChangeInfo CreateRegionChangeInfo<TValue>(string name, ExcelChangeAction changeType, Func<RegionChangeContext, TValue> getter, Action<RegionChangeContext, TValue> setter, Action<RegionChangeContext, TValue> setterCore = null, bool isUndoable = true, bool isTransactional = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<RegionChangeContext, TValue>(name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional);
        }

        #endregion CreateRegionChangeInfo<TValue>

        #region CreateShiftChangeInfo<TValue>

        /// <summary>
        /// Builds change infos keyed on ShiftChangeContext, with the same defaults as the region
        /// variant.
        /// </summary>
        private static ChangeInfo CreateShiftChangeInfo<TValue>(string name, ExcelChangeAction changeType, Func<ShiftChangeContext, TValue> getter, Action<ShiftChangeContext, TValue> setter, Action<ShiftChangeContext, TValue> setterCore = null, bool isUndoable = true, bool isTransactional = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<ShiftChangeContext, TValue>(name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional);
        }
        #endregion CreateShiftChangeInfo<TValue>

        #region CreateChangeInfos

        private static ChangeInfo[] CreateChangeInfos()
        {
            var changeInfos = new ChangeInfo[2];

            // The region entry's getter returns the condition held by the context. Its setter
            // ignores that value and calls UndoRegions, which rebuilds the regions from the A1
            // string the context captured.
            ChangeInfo.PopulateArray(changeInfos, RegionsID,
                CreateRegionChangeInfo(
                    "Regions",
                    ExcelChangeAction.FormatConditionRegions,
                    d => d._condition,
                    (d, v) => UndoRegions(d, v)));

            // StopIfTrue uses a plain condition-keyed entry whose setter assigns the public
            // property.
            ChangeInfo.PopulateArray(changeInfos, StopIfTrueID,
                CreateChangeInfo<bool>(
                    StopIfTruePropertyName,
                    d => d.StopIfTrue,
                    (d, v) => d.StopIfTrue = v));

            return changeInfos;
        }

        #endregion

        #region ExpandRegion

        /// <summary>
        /// Adds one cell to the rule's area. The first region that spans the cell's column
        /// (vertical) or row (horizontal) and is more than two cells long in that direction decides
        /// the outcome; later regions are not examined. A single-column region ending just above
        /// the cell is lengthened to include it; otherwise a new one-cell region is appended.
        /// Returns false, changing nothing, when no region qualifies.
        /// </summary>
        internal bool ExpandRegion(int rowToInclude, short columnToInlcude, bool adjustVertically)
        {
            for (int i = 0; i < _regionsinternal.Count; i++)
            {
                WorksheetRegion region = _regionsinternal[i];
                bool isdirectlyBelow = false;
                bool adjustableRegion = false;

                // If region width is 1 we might want to adjust this region
                if (adjustVertically)
                {
                    if (region.FirstColumn <= columnToInlcude && region.LastColumn >= columnToInlcude &&
                         region.Height > 2)
                    {
                        adjustableRegion = true;
                        // Example: region A1:A5 (rows 0 to 4, column 0) with rowToInclude 5 in
                        // column 0 is five rows tall, one column wide and ends on row 4, so it is
                        // stretched to rows 0 to 5.
                        if (rowToInclude == region.LastRow + 1 && region.FirstColumn == region.LastColumn)
                            isdirectlyBelow = true;
                    }
                }
                else
                {
                    if (region.FirstRow <= rowToInclude && region.LastRow >= rowToInclude &&
                        region.Width > 2)
                    {
                        adjustableRegion = true;
                        // Horizontal counterpart: a single-row region whose last column is one
                        // less than columnToInlcude.
                        if (columnToInlcude == region.LastColumn + 1 && region.FirstRow == region.LastRow)
                            isdirectlyBelow = true;
                    }
                }

                // Includes the item to add, so return
                if (adjustableRegion)
                {
                    //Expand the regions
                    List<WorksheetRegion> newRegions = new List<WorksheetRegion>();
                    // Rebuilds the whole list, so the order of the other regions is kept and only
                    // region i is swapped for its stretched copy.
                    for (int j = 0; j < _regionsinternal.Count; j++)
                    {
                        if (isdirectlyBelow && j == i)
                        {
                            WorksheetRegionAddress rgnAdd = _regionsinternal[j].Address;
                            if (adjustVertically)
                                rgnAdd = rgnAdd.WithLastRowIndex(rowToInclude);
                            else
                                rgnAdd = rgnAdd.WithLastColumnIndex(columnToInlcude);
                            newRegions.Add(this.Worksheet.GetCachedRegion(rgnAdd));
                        }
                        else
                            newRegions.Add(this._regionsinternal[j]);
                    }
                    // When the qualifying region cannot simply be stretched, the cell is appended
                    // as its own region. For example, a two-column region B1:C5 with the cell at
                    // row 5, column 1 qualifies but is not single-column, so a one-cell region is
                    // added.
                    if (!isdirectlyBelow)
                        newRegions.Add(this.Worksheet.GetCachedRegion(rowToInclude, columnToInlcude, rowToInclude, columnToInlcude));

                    // Redo-capable replacement, so the expansion is recorded and the workbook is
                    // notified.
                    ReplaceRegions(newRegions, true);
                    return true;
                }
            }

            return false;
        }

        #endregion // ExpandRegion

        #region FixupAddresses

        /// <summary>
        /// Rebuilds the regions from plain addresses on this worksheet through InitializeRegions,
        /// which refills the existing collection in place. Nothing goes through the change info and
        /// no notification is sent here. UndoRemove uses it to put back the regions that Remove
        /// cleared.
        /// </summary>
        internal void FixupAddresses(IEnumerable<WorksheetRegionAddress> regionAddresses)
        {
            List<WorksheetRegion> list = new List<WorksheetRegion>();

            foreach (WorksheetRegionAddress addy in regionAddresses)
                list.Add(_worksheet.GetCachedRegion(addy));

            this.InitializeRegions(list);
        }

        #endregion //FixupAddresses

        #region GetComparableCellValue

        /// <summary>
        /// Turns a cell value into a number for comparisons. Strings, and values that do not
        /// implement IConvertible (null included), give NaN, and NaN compares false against every
        /// number. Other values go through Utilities.TryGetNumericValue; its success flag is not
        /// checked, and whatever it wrote to the out value is returned.
        /// </summary>
        internal static double GetComparableCellValue(Workbook workbook, object cellValue)
        {
            if (cellValue is string)
                return Double.NaN;

            IConvertible cellVal = cellValue as IConvertible;

            if (cellVal == null)
                return Double.NaN;

            double value;
            Utilities.TryGetNumericValue(workbook, cellValue, out value);
            return value; // can be NaN
        }

        #endregion //GetComparableCellValue

        #region GetCellValueForComparision

        /// <summary>
        /// Chooses the value to compare. When a formula is given it is evaluated and the cell value
        /// is ignored; otherwise the cell value goes through GetComparableCellValue. With neither,
        /// the result is NaN.
        /// </summary>
        internal static double GetCellValueForComparision(Workbook workbook, object cellValue, RefBase cellRef, SingleTargetFormula formula)
        {
            if (cellValue == null && formula == null)
            {
                return double.NaN;
            }

            if (formula != null)
            {
                if (cellRef != null)
                {
                    // Retargets the formula at this cell when a reference is given. With a null
                    // cellRef the formula keeps whatever target it already had.
                    formula.SetTargetReference(cellRef, workbook, false);
                }

                // Get the string value since it matters when it is a text.
                ExcelCalcValue evaluatedValue = formula.Evaluate(workbook);

                if (evaluatedValue.IsError || evaluatedValue.IsNull)
                {
                    return double.NaN;
                }

                double valueD;
                if (evaluatedValue.ToDouble(out valueD))
                {
                    return valueD;
                }
                else
                {
                    return double.NaN;
                }
            }

            return ConditionBase.GetComparableCellValue(workbook, cellValue);
        }

        /// <summary>
        /// Evaluates a formula to a number for the cell at rowIndex, columnIndex. The cell
        /// reference is created at most once and handed back through ref, so a caller that passes
        /// the same variable again reuses it. Error, null and non-numeric results give NaN, and so
        /// does a null formula.
        /// </summary>
        internal double GetScalarFromFormula(SingleTargetFormula formula,
            int rowIndex, int columnIndex, ref RefBase cellRef)
        {
            if (formula != null)
            {
                if (cellRef == null)
                {
                    // columnIndex is narrowed with unchecked, so a value outside the short range
                    // wraps instead of throwing; 40000, for example, becomes -25536.
                    cellRef = new TempCellCalcReference(true, this.Worksheet,
                        new WorksheetCellAddress(rowIndex, unchecked((short)columnIndex)));
                }

                // Conditional-format formulas are not retargeted here: they keep the target they
                // already have, and the cell reference reaches them through EvaluateHelper
                // instead. Other formula types are pointed at this cell first.
                if (formula.Type != FormulaType.ConditionalFormatFormula)
                {
                    formula.SetTargetReference(cellRef, this.Workbook, false);
                }

                var evalValue = formula.EvaluateHelper(this.Workbook, cellRef, false);
                double dnum;
                if (!evalValue.IsError && !evalValue.IsNull && evalValue.ToDouble(out dnum))
                    return dnum;
            }

            return double.NaN;
        }

        #endregion // GetScalarFromFormula

        #region GetUpperLeftCell

        /// <summary>
        /// Takes the smallest first row and the smallest first column across all regions
        /// separately, so the result can be a cell outside every region. Example: C1:C3 (row 0,
        /// column 2) and A5:A6 (row 4, column 0) give row 0, column 0, which is A1. With no regions
        /// the result is InvalidReference.
        /// </summary>
        internal WorksheetCellAddress GetUpperLeftCell()
        {
            if (_regionsinternal.Count == 0)
            {
                return WorksheetCellAddress.InvalidReference;
            }
            else
            {
                int firstRow = Regions[0].FirstRow;
                short firstCol = Regions[0].FirstColumnInternal;

                for (int i = 1; i < Regions.Count; i++)
                {
                    WorksheetRegion current = Regions[i];

                    if (firstRow > current.FirstRow)
                        firstRow = current.FirstRow;

                    if (firstCol > current.FirstColumnInternal)
                        firstCol = current.FirstColumnInternal;
                }

                return new WorksheetCellAddress(firstRow, firstCol);
            }
        }

        #endregion // GetUpperLeftCell

        #region GetWorkbook

        internal Workbook GetWorkbook()
        {
            return Workbook;
        }

        #endregion GetWorkbook

        #region HasCrossSheetReferenceHelper
        /// <summary>
        /// Scans the parsed postfix tokens for reference tokens that point at another sheet: either
        /// a local reference to a different Worksheet object, or an unconnected single-sheet
        /// reference whose name differs from worksheet.Name. The names are compared with string
        /// inequality, which is ordinal and case-sensitive. Other tokens and reference kinds are
        /// ignored, and a null formula or worksheet gives false.
        /// </summary>
        internal static bool HasCrossSheetReferenceHelper(Formula formula, Worksheet worksheet)
        {
            if (formula == null || worksheet == null)
                return false;

            foreach (FormulaToken token in formula.PostfixTokenList)
            {
                ReferenceToken toke = token as ReferenceToken;
                if (toke != null)
                {
                    WorksheetReferenceLocal local = toke.WorksheetReference as WorksheetReferenceLocal;
                    if (local != null && local.Worksheet != worksheet)
                        return true;

                    WorksheetReferenceSingleUnconnected u = toke.WorksheetReference as WorksheetReferenceSingleUnconnected;
                    if (u != null && u.Name != worksheet.Name)
                        return true;

                }
            }

            return false;
        }
        #endregion //HasCrossSheetReferenceHelper

        #region InitializeFrom

        /// <summary>
        /// Hook for derived types to copy their own settings from source during Clone. The base
        /// class adds nothing beyond the fields Clone already copies.
        /// </summary>
        internal virtual void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
        {
        }

        #endregion InitializeFrom

        #region InitializeRegions

        /// <summary>
        /// Two paths share this method. On the first call _regionsinternal is null, so the first
        /// loop only validates and picks the worksheet; the collection and its read-only wrapper
        /// are then created and filled. On later calls the existing collection is cleared and
        /// refilled inside the first loop, keeping the instance that _regions wraps. Every stored
        /// region is a new WorksheetRegion on _worksheet.
        /// </summary>
        private void InitializeRegions(IEnumerable<WorksheetRegion> regions)
        {
            // assign the regions and make sure they are from the same
            // worksheet

            if (regions == null)
            {
                throw new ArgumentNullException("regions");
            }

            if (this._regionsinternal != null)
            {
                this._regionsinternal.Clear();
            }

            foreach (WorksheetRegion each in regions)
            {
                // The first region fixes the worksheet, and a region without a worksheet is
                // rejected.
                if (this._worksheet == null)
                {
                    this._worksheet = each.Worksheet;

                    if (this._worksheet == null)
                    {
                        throw new ArgumentException("regions");
                    }
                }
                else if (each.Worksheet != this._worksheet)
                {
                    // A region from any other worksheet throws ArgumentException.
                    throw new ArgumentException("regions");
                }

                if (this._regionsinternal != null)
                {
                    this._regionsinternal.Add(new WorksheetRegion(this._worksheet, each.FirstRow, each.FirstColumn, each.LastRow, each.LastColumn, false));
                }
            }

            // The worksheet is still null here only on a first call with an empty sequence, so a
            // new rule needs at least one region. On later calls an empty sequence simply leaves
            // the collection empty.
            if (this._worksheet == null)
            {
                throw new ArgumentException("regions");
            }

            // Later calls end here. The read-only wrapper already exists and shows the refilled
            // list.
            if (this._regionsinternal != null)
            {
                return;
            }

            this._regionsinternal = new ObservableCollection<WorksheetRegion>();

            // Second pass over regions on the first call, now that the worksheet is known.
            foreach (WorksheetRegion each in regions)
            {
                this._regionsinternal.Add(new WorksheetRegion(this._worksheet, each.FirstRow, each.FirstColumn, each.LastRow, each.LastColumn, false));
            }

            // Created once and never reassigned afterwards, which is why the collection it wraps
            // must not be replaced.
            this._regions = new ReadOnlyCollection<WorksheetRegion>(this._regionsinternal);
        }

        #endregion

        #region IntersectsWith

        /// <summary>
        /// True when any region overlaps the address. False when there are no regions yet.
        /// </summary>
        internal bool IntersectsWith(WorksheetRegionAddress address)
        {
            if (this._regionsinternal != null)
            {

                for (int i = 0, count = this._regionsinternal.Count; i < count; i++)
                {
                    WorksheetRegion current = this._regionsinternal[i];

                    if (current.IntersectsWith(address.FirstRowIndex, address.FirstColumnIndex, address.LastRowIndex, address.LastColumnIndex))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when any of the addresses overlaps any region. A null array gives false.
        /// </summary>
        internal bool IntersectsWith(WorksheetRegionAddress[] addresses)
        {
            if (addresses != null && this._regionsinternal != null)
            {
                for (int j = 0; j < addresses.Length; j++)
                {
                    if (this.IntersectsWith(addresses[j]))
                        return true;
                }
            }

            return false;
        }

        #endregion //IntersectsWith

        #region IsCellInRegion

        /// <summary>
        /// Linear scan over the regions; the cell only has to lie in one of them.
        /// </summary>
        internal bool IsCellInRegion(int rowIndex, short columnIndex)
        {
            for (int i = 0; i < this._regionsinternal.Count; i++)
            {
                WorksheetRegion current = this._regionsinternal[i];

                if (current.Contains(rowIndex, columnIndex))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion IsCellInRegion

        #region IsPercentageOrPercentileValueInRange

        /// <summary>
        /// Inclusive at both ends: 0 and 100 pass, while 100.5 and -1 fail. NaN also fails, because
        /// both comparisons are false.
        /// </summary>
        internal static bool IsPercentageOrPercentileValueInRange(double value)
        {
            return (0 <= value) && (value <= 100);
        }

        #endregion //IsPercentageOrPercentileValueInRange

        #region IterateFormulas

        /// <summary>
        /// The base class holds no formulas, so the callback is never invoked here. Derived
        /// conditions override it to pass each formula with its worksheet.
        /// </summary>
        internal virtual void IterateFormulas(Action<Worksheet, Formula> callback)
        {
        } 
        #endregion //IterateFormulas

        #region NotifyWorkbookOnConditonalFormatChanged

        internal void NotifyWorkbookOnConditonalFormatChanged()
        {
            // Skipped while the worksheet is loading and while Clone is running InitializeFrom.
            // Otherwise the steps run in order: the derived OnCellInRegionChanged hook, then
            // DirtyCachedValues, then workbook.OnConditonalFormatChanged once for each current
            // region.
            if (this._worksheet != null && !this._worksheet.IsLoading && !this._isInInitializeFrom)
            {
                this.OnCellInRegionChanged();
                this.DirtyCachedValues();
                var workbook = this.Workbook;
                // for each region, call into workbook to update the caches
                //
                foreach (var region in Regions)
                {
                    workbook.OnConditonalFormatChanged(region);
                }
            }
        }

        #endregion NotifyWorkbookOnConditonalFormatChanged

        #region OnCellInRegionChanged

        /// <summary>
        /// Hook that derived conditions override. It is called from
        /// NotifyWorkbookOnConditonalFormatChanged and by ShiftRegions after the regions change.
        /// </summary>
        internal virtual void OnCellInRegionChanged() { }

        #endregion //OnCellInRegionChanged
        #region OnConvertToExcel97To2003Format

        /// <summary>
        /// Fits the regions inside the worksheet's current row and column limits. Regions that
        /// start past either limit are removed, and regions that only run past one are cut back to
        /// the last valid index. Example with Rows.MaxCount 100: rows 90 to 150 become rows 90 to
        /// 99, and a region starting at row 120 is dropped. The collection is edited directly, so
        /// nothing is recorded and the workbook is not notified.
        /// </summary>
        internal void OnConvertToExcel97To2003Format()
        {
            int rowCount = this._worksheet.Rows.MaxCount;
            int colCount = this._worksheet.Columns.MaxCount;

            for (int i = 0; i < this._regionsinternal.Count; i++)
            {
                WorksheetRegion region = this._regionsinternal[i];

                if (region.FirstRow >= rowCount || region.FirstColumn >= colCount)
                {
                    // i-- makes the loop look at the region that moved into this slot.
                    this._regionsinternal.RemoveAt(i--);
                }
                else if (region.LastRow >= rowCount || region.LastColumn >= colCount)
                {
                    WorksheetRegionAddress rgnAddy = region.Address;
                    if (region.LastRow >= rowCount)
                        rgnAddy = rgnAddy.WithLastRowIndex(rowCount - 1);
                    if (region.LastColumn >= colCount)
                        rgnAddy = rgnAddy.WithLastColumnIndex((short)(colCount - 1));

                    this._regionsinternal[i] = this._worksheet.GetCachedRegion(rgnAddy);
                }
            }
        }

        #endregion // OnConvertToExcel97To2003Format

        #region OnPropertyChanged

        /// <summary>
        /// Does nothing while there is no worksheet or it is loading. DirtyCachedValues runs here
        /// and again inside NotifyWorkbookOnConditonalFormatChanged, unless Clone's flag suppresses
        /// that second call.
        /// </summary>
        internal virtual void OnPropertyChanged(string propname)
        {
            if (this._worksheet != null && !this._worksheet.IsLoading)
            {
                this.DirtyCachedValues();
                this.NotifyWorkbookOnConditonalFormatChanged();
            }
        }

        #endregion OnPropertyChanged

        #region OnRemoved
        /// <summary>
        /// Hook called by Remove after the removed flag is set and before the regions are cleared,
        /// so an override still sees the old regions.
        /// </summary>
        internal virtual void OnRemoved()
        {
        }
        #endregion //OnRemoved

        #region OnUndoRemove
        /// <summary>
        /// Hook called by UndoRemove after the flag is cleared and the regions are restored.
        /// </summary>
        internal virtual void OnUndoRemove()
        {
        } 
        #endregion //OnUndoRemove

        #region ParseSingleTargetFormula
        /// <summary>
        /// Parses a conditional-format formula relative to the upper-left cell of the regions, then
        /// anchors it at that same cell through InitializeTargetReference.
        /// </summary>
        internal SingleTargetFormula ParseSingleTargetFormula(string formula,
            CellReferenceMode? cellReferenceMode)
        {
            WorksheetCellAddress upperLeft = this.GetUpperLeftCell();

            SingleTargetFormula f = ConditionBase.ParseSingleTargetFormula(
                formula, this.Workbook, cellReferenceMode,
                FormulaType.ConditionalFormatFormula, upperLeft.RowIndex,
                upperLeft.ColumnIndex, null);

            return InitializeTargetReference(f);
        }
        #endregion // ParseSingleTargetFormula

        #region InitializeTargetReference

        /// <summary>
        /// Points the formula at a temporary reference to the current upper-left cell. A null
        /// formula passes through unchanged.
        /// </summary>
        internal SingleTargetFormula InitializeTargetReference(SingleTargetFormula f)
        {
            if (f != null)
            {
                WorksheetCellAddress upperLeft = this.GetUpperLeftCell();
                var tempRef = new TempCellCalcReference(true, this.Worksheet, upperLeft);
                f.SetTargetReference(tempRef, this.Workbook, false);
            }
            return f;
        } 
        #endregion // InitializeTargetReference

        #region ParseSingleTargetFormula (static)
        // Builds a Formula and returns a SingleTargetFormula.
        // This should only be used if you know the target formula only has a single target.
        // 
        // The formulaType should be specified to set the formula context (such as DVFormulaR1
        // or CondFormula). SourceArgument can be specified if the formula needs to be parsed with the 
        // context of the cell the formula should apply to.  This is the case for ConditionalFormatting formulas, 
        // as they a relative to each specific cell they apply to. 
        // 
        // This method will perform validation on the generated formula, and throw an exception
        // if it fails.
        //        
        // Returns null if formula is null.
        // 
        // Throws FormulaParseException if the formula was not valid
        // 
        // Throws NotSingleTargetFormulaException if the formula was parsed correctly as a formula but does not
        // have a single target.
        internal static SingleTargetFormula ParseSingleTargetFormula(string formula,
            Workbook workbook, CellReferenceMode? cellReferenceMode,
            FormulaType formulaType = FormulaType.Formula,
            int sourceRowIndex = 0, short sourceColumnIndex = 0,
            List<WorkbookReferenceBase> indexedReferencesDuringLoad = null)
        {
            if (formula == null)
                return null;

            // ResolveCellReferenceMode returns the workbook's mode if the value is null.
            cellReferenceMode = ResolveCellReferenceMode(cellReferenceMode, workbook);

            FormulaParseException parseException = null;
            // While the workbook is loading, formulas are parsed with the invariant culture;
            // otherwise they are parsed with the workbook's resolved culture.
            CultureInfo culture = workbook.IsLoading ?
                CultureInfo.InvariantCulture : workbook.CultureResolved;

            Formula f;
            //Assuming that Name formula shoud be parsed as Regular formula
            if (formulaType != FormulaType.Formula)
            {
                // Formula types other than the plain one go through FormulaParser with the source
                // row and column, and report failures through parseException. Plain formulas use
                // Formula.Parse, which takes no source cell, and parseException stays null on that
                // path.
                f = FormulaParser.ParseFormula(formula,
                    cellReferenceMode.Value, formulaType,
                    workbook.CurrentFormat, culture, indexedReferencesDuringLoad,
                    sourceRowIndex, sourceColumnIndex, out parseException);
            }
            else
                f = Formula.Parse(formula, cellReferenceMode.Value, formulaType, workbook.CurrentFormat, culture, indexedReferencesDuringLoad);

            if (parseException != null)
            {
                throw parseException;
            }

            // A parse that yields some other kind of Formula is rejected. A null parse result
            // passes through as null.
            SingleTargetFormula singleFormula = f as SingleTargetFormula;
            if (f != null && singleFormula == null)
                throw new FormulaParseException(Utilities.GetString("LE_NotSingleTargetFormula"));
            return singleFormula;
        }
        #endregion

        #region ProcessMergedCellAdd

        /// <summary>
        /// Removes from each region the cells of a newly merged area other than its top-left cell.
        /// Regions that overlap none of those cells are kept as they are. The new list is created
        /// lazily on the first overlap and back-filled with the regions already passed, so when
        /// nothing overlaps no list is built and the regions are not touched.
        /// </summary>
        internal void ProcessMergedCellAdd(WorksheetCellAddress topLeft, WorksheetReferenceCollection nonTopLeft)
        {
            List<WorksheetRegion> newRgns = null;
            for (int i = 0; i < this._regionsinternal.Count; i++)
            {
                WorksheetRegion region = this._regions[i];
                bool intersectsWith = false;
                for (int j = 0; j < nonTopLeft.Regions.Count; j++)
                {
                    intersectsWith = nonTopLeft.Regions[j].IntersectsWith(region.Address);
                    if (intersectsWith)
                        break;
                }

                if (intersectsWith)
                {
                    // create new regions list
                    if (newRgns == null)
                    {
                        newRgns = new List<WorksheetRegion>();

                        // Since the list has not been initialized yet, add the items
                        // that have already been iterated over.
                        if (i > 0)
                        {
                            for (int j = 0; j < i; j++)
                            {
                                newRgns.Add(this._regionsinternal[j]);
                            }
                        }
                    }

                    // Subtracts every non-top-left piece from this region. The remaining cells may
                    // form several rectangles, and each one is added as its own region.
                    WorksheetReferenceCollection worksheetRefCol = new WorksheetReferenceCollection(region);
                    for (int k = 0; k < nonTopLeft.Regions.Count; k++)
                        worksheetRefCol.Remove(nonTopLeft.Regions[k]);

                    // Determine region to now exclude.
                    Worksheet ws = worksheetRefCol.Worksheet;

                    foreach (WorksheetRegionAddress rgn in worksheetRefCol.Regions)
                    {
                        newRgns.Add(new WorksheetRegion(ws, rgn.FirstRowIndex, rgn.FirstColumnIndex,
                            rgn.LastRowIndex, rgn.LastColumnIndex, false));
                    }
                }
                else if (newRgns != null)
                    newRgns.Add(region);
            }

            // Replaced without redo support. The change is still reported through the change info,
            // and the workbook is notified.
            if (newRgns != null)
                ReplaceRegions(newRgns, false);
        }

        #endregion // ProcessMergedCellAdd

        #region RaisePropertyChangedNotification

        internal void RaisePropertyChangedNotification(string propname)
        {
            // The internal hook runs before PropertyChanged subscribers, so derived bookkeeping
            // and the workbook notification happen before handlers are told.
            this.OnPropertyChanged(propname);

            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propname));
        }

        #endregion // RaisePropertyChangedNotification

        #region Remove

        /// <summary>
        /// Marks the rule removed first and lets the derived hook run. It then empties the regions
        /// in place, without recording a change or notifying the workbook. UndoRemove later
        /// restores them from addresses.
        /// </summary>
        internal void Remove()
        {
            this._isRemovedFromCollection = true;
            this.OnRemoved();
            _regionsinternal.Clear();
        }

        #endregion Remove

        #region UndoRemove

        internal void UndoRemove(IEnumerable<WorksheetRegionAddress> regionAddresses)
        {
            // The reverse of Remove, in the opposite order: clear the flag, refill the regions,
            // then run the derived hook with the regions already in place.
            this._isRemovedFromCollection = false;
            this.FixupAddresses(regionAddresses);
            this.OnUndoRemove();
        }

        #endregion // UndoRemove

        #region ReplaceAddresses

        /// <summary>
        /// Overwrites the regions with the given addresses on worksheet ws by editing the
        /// collection directly, so nothing is recorded, no hook runs and the workbook is not
        /// notified. An empty array leaves the rule with no regions.
        /// </summary>
        internal void ReplaceAddresses(Worksheet ws, WorksheetRegionAddress[] newAddresses)
        {
            this._regionsinternal.Clear();

            for (int i = 0; i < newAddresses.Length; i++)
            {
                WorksheetRegionAddress newAddy = newAddresses[i];
                this._regionsinternal.Add(new WorksheetRegion(ws, newAddy.FirstRowIndex, newAddy.FirstColumnIndex,
                    newAddy.LastRowIndex, newAddy.LastColumnIndex, false));
            }
        }

        #endregion //ReplaceAddresses
        #region ReplaceRegions

        private void ReplaceRegions(List<WorksheetRegion> newRgns, bool supportsRedo)
        {
            var changeInfo = _ChangeInfos[RegionsID];

            // The context must be built before the list is cleared. Its constructor saves the
            // current regions as an A1 string, which UndoRegions later parses back.
            var context = new RegionChangeContext(this, supportsRedo);
            // Whatever OnBeforeChange returns is handed to OnAfterChange below, and only when it
            // is not null.
            object data = changeInfo.OnBeforeChange(_worksheet.Workbook, _worksheet, changeInfo.Name);

            var oldUpperLeft = GetUpperLeftCell();

            _regionsinternal.Clear();

            for (int i = 0; i < newRgns.Count; i++)
                _regionsinternal.Add(newRgns[i]);

            var newUpperLeft = GetUpperLeftCell();
            // Derived conditions are told to re-anchor only when the new list has an upper-left
            // cell and either it differs from the old one or there was no old one. Example:
            // replacing B2:C3 with A1:C3 moves the corner from row 1, column 1 to row 0, column 0,
            // so the hook runs. An empty new list never triggers it.
            if (newUpperLeft.IsValid && (!oldUpperLeft.IsValid || oldUpperLeft != newUpperLeft))
                this.OnFormulaTargetReferenceChanged();

            changeInfo.OnChangeProcessed<RegionChangeContext, ConditionBase>(
                context,
                this,
                null);

            if (data != null)
                changeInfo.OnAfterChange(_worksheet.Workbook, data);

            // Runs last, after the change is reported, so the workbook sees the final regions.
            this.NotifyWorkbookOnConditonalFormatChanged();
        }

        /// <summary>
        /// Hook for derived conditions whose formulas are anchored at the upper-left cell.
        /// ReplaceRegions calls it when that cell changes.
        /// </summary>
        internal virtual void OnFormulaTargetReferenceChanged() { }

        /// <summary>
        /// Change context for region edits. It carries the condition, the regions as they were when
        /// the context was made, and whether an undo through it should itself be recordable.
        /// </summary>
        private struct RegionChangeContext : IChangeInfoContext
        {
            internal readonly ConditionBase _condition;
            internal readonly string _oldRegions;
            internal readonly bool _supportsRedo;

            internal RegionChangeContext(ConditionBase condition, bool supportsRedo)
            {
                _condition = condition;
                _supportsRedo = supportsRedo;
                // Snapshot taken at construction, in A1 form without sheet names, so it holds the
                // regions as they were before ReplaceRegions clears them.
                _oldRegions = condition.RegionsToString(CellReferenceMode.A1, false);
            }

            #region IWorkbookProvider Members
            public Workbook Workbook
            {
                get { return _condition.Workbook; }
            }
            #endregion //IWorkbookProvider Members

            #region ISheetProvider Members
            public Sheet Sheet
            {
                get { return _condition.Worksheet; }
            }
            #endregion //ISheetProvider Members

            public object Source
            {
                get { return this._condition; }
            }
        }

        /// <summary>
        /// Undo step for region changes, which parses the saved A1 string on the context's
        /// worksheet. With redo support the result goes through ReplaceRegions, which snapshots the
        /// regions being undone into a fresh context so the step can be redone. Without redo
        /// support the collection is refilled directly, with no record, hook or notification.
        /// </summary>
        private static void UndoRegions(RegionChangeContext context, ConditionBase oldCondition)
        {
            var condition = context._condition;

            // Pass in Sheet since we also need to resolve named regions
            //
            var cachedRegions = ((Worksheet)context.Sheet).GetRegions(context._oldRegions, CellReferenceMode.A1);

            if (context._supportsRedo)
            {
                var newRegions = new List<WorksheetRegion>();
                newRegions.AddRange(cachedRegions);
                condition.ReplaceRegions(
                    newRegions,
                    true);
            }
            else
            {
                condition._regionsinternal.Clear();
                foreach (var region in cachedRegions)
                    condition._regionsinternal.Add(region);
            }
        }
        #endregion //ReplaceRegions

        #region ResolveCellReferenceMode

        internal static CellReferenceMode ResolveCellReferenceMode(CellReferenceMode? value, Workbook wb)
        {
            // A null value resolves to the workbook's mode, or to A1 when there is no workbook.
            if (value == null)
            {
                return wb != null ? wb.CellReferenceMode : CellReferenceMode.A1;
            }

            return value.Value;
        } 
        #endregion //ResolveCellReferenceMode

        #region ShiftRegions

        /// <summary>
        /// This gets called by an implementing subclass as or right before cell 
        /// updates to existing cells are occurring, and right after the formula has been notified.
        /// </summary>
        internal bool ShiftRegions(bool isInCellInsertDelete,
            CellShiftOperation shiftOperation, 
            ICellShiftOperationOverride operationOverride,
            List<WorksheetRegionAddress> originalAddresses)
        {
            // Works in two passes. The first pass shifts every region through the shift operation
            // and drops those it reports deleted. The second runs only for cell insertion or
            // deletion: it splits each region into up to three pieces around the shifted area and
            // moves and resizes the middle piece. The pieces are gathered in the operation's work
            // list and then loaded through InitializeRegions.
            bool madeChanges = false;

            for (int i = 0; i < this._regionsinternal.Count; i++)
            {
                WorksheetRegionAddress oldAddy = this._regionsinternal[i].Address;
                WorksheetRegionAddress newAddy = oldAddy.Clone();

                // newAddy is a clone, so the stored address is untouched until the region is
                // replaced below.
                ShiftAddressResult sar = shiftOperation.ShiftRegionAddress(ref newAddy, false);
                if (sar.DidShift)
                {
                    madeChanges = true;

                    // Remove invalid refs
                    if (sar.IsDeleted)
                    {
                        // i-- revisits the slot that the next region moved into.
                        this._regionsinternal.RemoveAt(i--);
                    }
                    else
                    {
                        this._regionsinternal[i] = new WorksheetRegion(this.Worksheet, newAddy.FirstRowIndex, newAddy.FirstColumnIndex,
                            newAddy.LastRowIndex, newAddy.LastColumnIndex, false);
                    }
                }
            }

            if (madeChanges)
                this.OnCellInRegionChanged();

            // Outside insert/delete, or once every region is gone, the first pass is the whole
            // result.
            if (this._regionsinternal.Count == 0 || !isInCellInsertDelete)
                return madeChanges;

            int shiftAmount = shiftOperation.ShiftAmount;
            bool isVertical = shiftOperation.IsVertical;
            bool isShiftNegative = shiftAmount < 0;

            var deletedRegion = shiftOperation.RegionAddressBeforeShift;
            var newDeletedRegion = shiftOperation.RegionAddressAfterShift;

            int maxColumnCount = this.Worksheet.Columns.MaxCount;
            int maxRowCount = this.Worksheet.Rows.MaxCount;

            int newRegionCountDiff = 0;

            // Scratch list owned by the shift operation. It is cleared before returning so the
            // next use starts empty, and InitializeRegions copies its entries, so the regions do
            // not keep referring to it.
            List<WorksheetRegion> newRegionsWorkList = shiftOperation.TempRegionWorkList;

            for (int i = 0; i < this._regionsinternal.Count; i++)
            {
                WorksheetRegion effectedRegion = this._regionsinternal[i];

                // When originalAddresses is given, it supplies the address for index i and must
                // line up with the current regions. Otherwise the address left by the first pass
                // is used.
                WorksheetRegionAddress originalAddress = originalAddresses != null ? originalAddresses[i] : this._regionsinternal[i].Address;

                WorksheetRegionAddress? newAddress1 = null;
                WorksheetRegionAddress? newAddress2_1 = null;
                WorksheetRegionAddress? newAddress2_2 = null;

                bool addyModified = true;

                #region Vertical

                // For a vertical shift the region is left unmodified when the shifted area starts
                // below it or lies wholly to its left or right. Otherwise newAddress1 is the
                // columns shared with the shifted area, newAddress2_1 the columns to its left and
                // newAddress2_2 the columns to its right; only newAddress1 has its rows moved.
                if (isVertical)
                {
                    // If the undone region does not even intersect with the original region then we can do nothing.
                    if ( deletedRegion.FirstRowIndex > effectedRegion.LastRow
                        || deletedRegion.LastColumnIndex < effectedRegion.FirstColumn
                        || deletedRegion.FirstColumnIndex > effectedRegion.LastColumn)
                    {
                        addyModified = false;
                    }

                    if (addyModified)
                    {
                        // Example: region columns 2 to 6 with the shifted area on columns 4 to 5
                        // takes the three-piece branch. Columns 2 to 3 stay, columns 4 to 5 move,
                        // and column 6 stays.
                        if (deletedRegion.FirstColumnIndex <= effectedRegion.FirstColumn)
                        {
                            if (deletedRegion.LastColumnIndex >= effectedRegion.LastColumn)
                            {
                                // The deleted region totally covers the entire region. So we have no
                                // addresses left to leave behind.
                                newAddress1 = originalAddress;
                            }
                            else
                            {
                                // The region address left to extend. Also we need one extra addy to add.

                                newAddress1 = originalAddress.WithLastColumnIndex(deletedRegion.LastColumnIndex);
                                newAddress2_2 = originalAddress.WithFirstColumnIndex((short)(deletedRegion.LastColumnIndex + 1));
                            }
                        }
                        else
                        {
                            if (deletedRegion.LastColumnIndex >= effectedRegion.LastColumn)
                            {
                                // The region address left to extend. Also we need one extra addy to add.
                                newAddress2_1 = originalAddress.WithLastColumnIndex((short)(deletedRegion.FirstColumnIndex - 1));
                                newAddress1 = originalAddress.WithFirstColumnIndex(deletedRegion.FirstColumnIndex);
                            }
                            else
                            {
                                // 3 regions total
                                newAddress2_1 = originalAddress.WithLastColumnIndex((short)(deletedRegion.FirstColumnIndex - 1));

                                WorksheetRegionAddress temp2 = originalAddress.WithFirstColumnIndex(deletedRegion.FirstColumnIndex);
                                newAddress1 = temp2.WithLastColumnIndex(deletedRegion.LastColumnIndex);

                                newAddress2_2 = originalAddress.WithFirstColumnIndex((short)(deletedRegion.LastColumnIndex + 1));
                            }
                        }

                        // Make sure region top doesn't go negative.
                        int firstRow = originalAddress.FirstRowIndex;

                        if (isShiftNegative)
                        {
                            // Trace with deletedRegion.FirstRowIndex 13 and shiftAmount -3. A
                            // region from row 8 gives test 2 and keeps row 8. A region from row 11
                            // gives test -1 and starts at row 10. A region from row 15 gives test
                            // -5, which is not above -3, so it starts at row 12.
                            int test = deletedRegion.FirstRowIndex + shiftAmount - originalAddress.FirstRowIndex;
                            if (test > shiftAmount) // if diff is greater than shiftamount
                            {
                                if (test < 0)
                                    firstRow += test;
                            }
                            else
                            {
                                firstRow = originalAddress.FirstRowIndex + shiftAmount;
                            }
                        }
                        else if (deletedRegion.FirstRowIndex <= originalAddress.FirstRowIndex)
                        {
                            firstRow = originalAddress.FirstRowIndex + shiftAmount;
                        }

                        // Duplicate away extra rows in newRegionAddy because of excelRule. We want the region defined
                        // by the rule here (aka the newRegionAddy).
                        //
                        WorksheetRegionAddress dupAway = newAddress1.Value;
                        // The middle piece's bottom always moves by shiftAmount, whichever branch
                        // set its top.
                        dupAway = dupAway.WithLastRowIndex(originalAddress.LastRowIndex + shiftAmount);
                        dupAway = dupAway.WithFirstRowIndex(firstRow);

                        newAddress1 = dupAway;
                    } // if (dontChange)
                }
                
                #endregion Vertical

                #region Horizontal
                else
                {
                    // If the undone region does not even intersect with the original region then we can do nothing.
                    if ( deletedRegion.FirstColumnIndex > effectedRegion.LastColumn
                        || deletedRegion.LastRowIndex < effectedRegion.FirstRow
                        || deletedRegion.FirstRowIndex > effectedRegion.LastRow)
                    {
                        addyModified = false;
                    }

                    // Horizontal counterpart: the same split and the same top computation with
                    // rows and columns exchanged, so newAddress1 is the rows shared with the
                    // shifted area and its columns move.
                    if (addyModified)
                    {
                        if (deletedRegion.FirstRowIndex <= effectedRegion.FirstRow)
                        {
                            if (deletedRegion.LastRowIndex >= effectedRegion.LastRow)
                            {
                                // The deleted region totally covers the entire region. So we have no
                                // addresses left to leave behind.
                                newAddress1 = originalAddress;

                            }
                            else
                            {
                                // The region address left to extend. Also we need one extra addy to add
                                newAddress1 = originalAddress.WithLastRowIndex(deletedRegion.LastRowIndex);
                                newAddress2_2 = originalAddress.WithFirstRowIndex(deletedRegion.LastRowIndex + 1);
                            }
                        }
                        else
                        {
                            if (deletedRegion.LastRowIndex >= effectedRegion.LastRow)
                            {
                                // The region address left to extend. Also we need one extra addy to add.
                                newAddress2_1 = originalAddress.WithLastRowIndex(deletedRegion.FirstRowIndex - 1);
                                newAddress1 = originalAddress.WithFirstRowIndex(deletedRegion.FirstRowIndex);
                            }
                            else
                            {
                                // 3 regions total
                                newAddress2_1 = originalAddress.WithLastRowIndex(deletedRegion.FirstRowIndex - 1);

                                WorksheetRegionAddress temp2 = originalAddress.WithFirstRowIndex(deletedRegion.FirstRowIndex);
                                newAddress1 = temp2.WithLastRowIndex(deletedRegion.LastRowIndex);

                                newAddress2_2 = originalAddress.WithFirstRowIndex(deletedRegion.LastRowIndex + 1);
                            }
                        }

                        // Make sure region top doesn't go negative.
                        int firstCol = originalAddress.FirstColumnIndex;

                        if (isShiftNegative)
                        {
                            // Same trace as in the vertical case, applied to column indices.
                            int test = deletedRegion.FirstColumnIndex + shiftAmount - originalAddress.FirstColumnIndex;
                            if (test > shiftAmount) // if diff is greater than shiftamount
                            {
                                if (test < 0)
                                    firstCol += test;
                            }
                            else
                            {
                                firstCol = originalAddress.FirstColumnIndex + shiftAmount;
                            }
                        }
                        else if (deletedRegion.FirstColumnIndex <= originalAddress.FirstColumnIndex)
                        {
                            firstCol = originalAddress.FirstColumnIndex + shiftAmount;
                        }

                        // Duplicate away extra rows in newRegionAddy because of excelRule. We want the region defined
                        // by the rule here (aka the newRegionAddy).
                        //
                        WorksheetRegionAddress dupAway = newAddress1.Value;
                        dupAway = dupAway.WithLastColumnIndex((short)(originalAddress.LastColumnIndex + shiftAmount));
                        dupAway = dupAway.WithFirstColumnIndex((short)firstCol);

                        newAddress1 = dupAway;
                    } // if (dontChange)
                }

                #endregion Horizontal
                // Second chance for deletions. A region that the shifted area did not touch may
                // still overlap the deleted cells themselves. It is split the same way around the
                // deletion, and the middle piece is cut to end just before the deleted rows
                // (vertical) or columns (horizontal), while the outer pieces keep the original
                // extent.
                if (!newAddress1.HasValue && isShiftNegative)
                {
                    if (shiftOperation.DeletedRegionAddress != null)
                    {
                        if (shiftOperation.DeletedRegionAddress.Value.IntersectsWith(originalAddress))
                        {
                            var deletion = shiftOperation.DeletedRegionAddress.Value;
                            if (isVertical)
                            {
                                if (deletion.FirstColumnIndex <= effectedRegion.FirstColumn)
                                {
                                    newAddress1 = originalAddress.WithLastColumnIndex(deletion.LastColumnIndex);
                                    newAddress2_2 = originalAddress.WithFirstColumnIndex((short)(deletion.LastColumnIndex + 1));
                                }
                                else if (deletion.FirstColumnIndex > effectedRegion.FirstColumn && deletion.LastColumnIndex >= effectedRegion.LastColumn)
                                {
                                    newAddress2_1 = originalAddress.WithLastColumnIndex((short)(deletion.FirstColumnIndex - 1));
                                    newAddress1 = originalAddress.WithFirstColumnIndex(deletion.FirstColumnIndex);
                                }
                                else // 3 regions
                                {
                                    newAddress2_1 = originalAddress.WithLastColumnIndex((short)(deletion.FirstColumnIndex - 1));

                                    WorksheetRegionAddress temp2 = originalAddress.WithFirstColumnIndex(deletion.FirstColumnIndex);
                                    newAddress1 = temp2.WithLastColumnIndex(deletion.LastColumnIndex);

                                    newAddress2_2 = originalAddress.WithFirstColumnIndex((short)(deletion.LastColumnIndex + 1));
                                }
                                // Duplicate away extra rows in newRegionAddy because of excelRule. We want the region defined
                                // by the rule here (aka the newRegionAddy).
                                //
                                WorksheetRegionAddress dupAway = newAddress1.Value;
                                // Example: a region on rows 5 to 11 with deleted rows 10 to 12
                                // keeps rows 5 to 9 in the columns it shares with the deletion. A
                                // region lying wholly inside the deleted rows ends up with its
                                // last row above its first row and is dropped below.
                                newAddress1 = dupAway.WithLastRowIndex(deletion.FirstRowIndex - 1);
                            }
                            else
                            {
                                if (deletion.FirstRowIndex <= effectedRegion.FirstRow)
                                {
                                    newAddress1 = originalAddress.WithLastRowIndex(deletion.LastRowIndex);
                                    newAddress2_2 = originalAddress.WithFirstRowIndex(deletion.LastRowIndex + 1);
                                }
                                else if (deletion.FirstRowIndex > effectedRegion.FirstRow && deletion.LastRowIndex >= effectedRegion.LastRow)
                                {
                                    newAddress2_1 = originalAddress.WithLastRowIndex(deletion.FirstRowIndex - 1);
                                    newAddress1 = originalAddress.WithFirstRowIndex(deletion.FirstRowIndex);
                                }
                                else // 3 regions
                                {
                                    newAddress2_1 = originalAddress.WithLastRowIndex(deletion.FirstRowIndex - 1);

                                    WorksheetRegionAddress temp2 = originalAddress.WithFirstRowIndex(deletion.FirstRowIndex);
                                    newAddress1 = temp2.WithLastRowIndex(deletion.LastRowIndex);

                                    newAddress2_2 = originalAddress.WithFirstRowIndex(deletion.LastRowIndex + 1);
                                }
                                // Duplicate away extra rows in newRegionAddy because of excelRule. We want the region defined
                                // by the rule here (aka the newRegionAddy).
                                //
                                WorksheetRegionAddress dupAway = newAddress1.Value;
                                newAddress1 = dupAway.WithLastColumnIndex((short)(deletion.FirstColumnIndex - 1));
                            }
                        }
                    }
                }
                
                // If we didn't make changes to the region, then just add the region to the temp regions list
                if (!newAddress1.HasValue)
                {
                    // Regions left unmodified keep their existing object.
                    newRegionsWorkList.Add(effectedRegion);
                }
                else
                {
                    // Any piece whose last index is below its first is empty and is skipped, so a
                    // split that leaves nothing on one side adds nothing there.
                    madeChanges = true;
                    // Try to get region and if not it, create the regions and add the region to the temp regions list
                    if (newAddress2_1.HasValue && newAddress2_1.Value.LastColumnIndex >= newAddress2_1.Value.FirstColumnIndex 
                        && newAddress2_1.Value.LastRowIndex >= newAddress2_1.Value.FirstRowIndex)
                    {
                        newRegionsWorkList.Add(this.Worksheet.GetCachedRegion(newAddress2_1.Value));
                        ++newRegionCountDiff;
                    }

                    if (newAddress1.HasValue && newAddress1.Value.LastColumnIndex >= newAddress1.Value.FirstColumnIndex 
                        && newAddress1.Value.LastRowIndex >= newAddress1.Value.FirstRowIndex)
                    {
                        // Only the moved middle piece is clamped, and only along the shift
                        // direction. Its first row is kept within 0 to maxRowCount - 1 and its
                        // last row is capped at maxRowCount - 1; with 100 rows, for example, a
                        // piece moved to rows 98 to 103 becomes rows 98 to 99.
                        if (isVertical)
                        {
                            if (newAddress1.Value.LastRowIndex < 0)
                                newAddress1 = newAddress1.Value.WithFirstRowIndex((int)0);

                            if (newAddress1.Value.FirstRowIndex < 0)
                                newAddress1 = newAddress1.Value.WithFirstRowIndex((int)0); 
                            else if (newAddress1.Value.FirstRowIndex >= maxRowCount)
                                newAddress1 = newAddress1.Value.WithFirstRowIndex(maxRowCount - 1);

                            if (newAddress1.Value.LastRowIndex >= maxRowCount)
                                newAddress1 = newAddress1.Value.WithLastRowIndex(maxRowCount - 1);
                        }
                        else
                        {
                            if (newAddress1.Value.LastColumnIndex < 0)
                                newAddress1 = newAddress1.Value.WithFirstColumnIndex((short)0);

                            if (newAddress1.Value.FirstColumnIndex < 0)
                                newAddress1 = newAddress1.Value.WithFirstColumnIndex((short)0); 
                            else if (newAddress1.Value.FirstColumnIndex >= maxColumnCount)
                                newAddress1 = newAddress1.Value.WithFirstColumnIndex((short)(maxColumnCount - 1));

                            if (newAddress1.Value.LastColumnIndex >= maxColumnCount)
                                newAddress1 = newAddress1.Value.WithLastColumnIndex((short)(maxColumnCount - 1));
                        }

                        newRegionsWorkList.Add(this.Worksheet.GetCachedRegion(newAddress1.Value));
                    }

                    if (newAddress2_2.HasValue && newAddress2_2.Value.LastColumnIndex >= newAddress2_2.Value.FirstColumnIndex 
                        && newAddress2_2.Value.LastRowIndex >= newAddress2_2.Value.FirstRowIndex)
                    {
                        newRegionsWorkList.Add(this.Worksheet.GetCachedRegion(newAddress2_2.Value));
                        ++newRegionCountDiff;
                    }
                }
            }

            if (madeChanges)
            {
                // Loaded through InitializeRegions rather than ReplaceRegions, so nothing is
                // recorded and the workbook is not notified here. The hook runs a second time when
                // the first pass also changed something.
                this.InitializeRegions(newRegionsWorkList);
                this.OnCellInRegionChanged();
            }

            newRegionsWorkList.Clear();
            return madeChanges;
        } 
        #endregion ShiftRegions

        #region ShiftFormulasImpl

        /// <summary>
        /// The base class has no formulas to shift. Derived conditions override this, and
        /// ShiftFormulaHelper handles a single formula.
        /// </summary>
        internal virtual void ShiftFormulasImpl(Action<ISupportFormulaShifts, object, string> callback,
            CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
        {

        } 
        #endregion ShiftFormulasImpl

        #region ShiftFormulaHelper

        /// <summary>
        /// Shifts one formula for a cell shift. Its target reference is taken off for the duration
        /// and put back afterwards, and its A1 text is captured before the shift. When
        /// OnCellsShifted reports a change, the callback receives that pre-shift text with the
        /// context, the same pair that UndoFormulaShift accepts.
        /// </summary>
        internal void ShiftFormulaHelper(Action<ISupportFormulaShifts, object, string> callback, object context, ref SingleTargetFormula formula,
            CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
        {
            if (formula == null)
                return;

            RefBase oldRef = formula.TargetReference;

            if (oldRef != null)
                formula.SetTargetReference(null, this.Workbook, false);

            var originalFormula = formula.ToString(CellReferenceMode.A1);

            if (formula.OnCellsShifted(this.Worksheet, shiftOperation, ReferenceShiftType.MaintainReference))
                callback(this, context, originalFormula);

            if (oldRef != null)
                formula.SetTargetReference(oldRef, this.Workbook, false);
        }
        #endregion // ShiftFormulaHelper

        #region RegionsToString

        internal string RegionsToString(CellReferenceMode crm = CellReferenceMode.A1, bool includeWorksheetName = false)
        {
            return RegionsToStringHelper(this.Worksheet, Regions, crm, includeWorksheetName);
        }

        /// <summary>
        /// Joins region addresses into one string. A null or empty list gives an empty string, and
        /// a single region is written alone. More regions are separated by the union operator: the
        /// one passed in, or else the one resolved from the worksheet's culture. useRelative is
        /// passed for both the row and the column flag, and list, when given, receives each
        /// region's text in order.
        /// </summary>
        internal static string RegionsToStringHelper(Worksheet ws, IList<WorksheetRegion> regions, CellReferenceMode crm = CellReferenceMode.A1, 
            bool includeWorksheetName = false, bool useRelative = false, IList<string> list = null, char? unionOperator = null)
        {
            if (regions == null)
                return string.Empty;
            
            string addressString = null;
            if (regions.Count == 1)
            {
                // The single-region path never resolves the union operator.
                addressString = regions[0].ToString(crm, includeWorksheetName, useRelative, useRelative);
                if (list != null)
                    list.Add(addressString);
                return addressString;
            }

            char unionOp = unionOperator != null ? unionOperator.Value : GetRegionUnionOperatorResolved(ws);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < regions.Count; i++)
            {
                WorksheetRegion addressToWorkWith = regions[i];
                if (i > 0)
                {
                    sb.Append(unionOp);
                }

                addressString = addressToWorkWith.ToString(crm, includeWorksheetName, useRelative, useRelative);
                sb.Append(addressString);
                if (list != null)
                    list.Add(addressString);

            }

            return sb.ToString();
        }

        #endregion // RegionsToString

        #region UndoFormulaShift

        void ISupportFormulaShifts.ShiftFormulas(Action<ISupportFormulaShifts, object, string> callback,
            CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
        {
            // The explicit interface members forward to virtual implementations, so derived
            // conditions can override them without re-implementing the interface.
            ShiftFormulasImpl(callback, shiftOperation, operationOverride);
        }

        string ISupportFormulaShifts.UndoFormulaShift(object context, string originalFormula)
        {
            return UndoFormulaShiftImpl(context, originalFormula);
        }

        internal virtual string UndoFormulaShiftImpl(object context, string originalFormula)
        {
            // The base class returns null, as it has no formula to restore.
            return null;
        }

        /// <summary>
        /// Undo step for one formula. The current text is captured first, in A1 form with the
        /// workbook culture, and is returned. formula is then replaced through ref by a fresh parse
        /// of originalFormula anchored at the current upper-left cell. A null originalFormula
        /// leaves formula null.
        /// </summary>
        internal string UndoFormulaShiftHelper(string originalFormula, ref SingleTargetFormula formula)
        {
            var currentFormula = (formula != null) ? formula.ToString(CellReferenceMode.A1, this.Workbook.CultureResolved) : null;

            formula = this.ParseSingleTargetFormula(originalFormula, CellReferenceMode.A1);

            // The instance parser already sets a target, so this only fills one in if the parsed
            // formula still lacks it.
            if (formula != null && formula.TargetReference == null)
                this.InitializeTargetReference(formula);

            return currentFormula;
        }
        #endregion // UndoFormulaShift

        #endregion Internal Methods

        #endregion Methods

        #region IChangeInfoContext Members

        object IChangeInfoContext.Source
        {
            // The condition is its own change source.
            get { return this; }
        }

        #endregion

        #region ISheetProvider Members

        Sheet ISheetProvider.Sheet
        {
            get { return this._worksheet; }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IRaisePropChangeEvent Members

        void IRaisePropChangeEvent.RaisePropertyChanged(string property)
        {
            // Routes through RaisePropertyChangedNotification, so OnPropertyChanged runs before
            // the PropertyChanged event.
            this.RaisePropertyChangedNotification(property);
        }

        #endregion

        /// <summary>
        /// Change context that pairs a condition with an array of (int, int,
        /// WorksheetRegionAddress) entries. Like RegionChangeContext, it exposes the condition's
        /// workbook and worksheet, and the condition itself as Source.
        /// </summary>
        private struct ShiftChangeContext : IChangeInfoContext
        {
            internal readonly ConditionBase _condition;
            internal readonly Tuple<int, int, WorksheetRegionAddress>[] _changeInfo;

            internal ShiftChangeContext(ConditionBase condition, Tuple<int, int, WorksheetRegionAddress>[] changeInfo)
            {
                this._condition = condition;
                this._changeInfo = changeInfo;
            }

            #region IWorkbookProvider Members
            public Workbook Workbook
            {
                get { return this._condition.Workbook; }
            }
            #endregion //IWorkbookProvider Members

            #region ISheetProvider Members
            public Sheet Sheet
            {
                get { return this._condition.Worksheet; }
            }
            #endregion //ISheetProvider Members

            public object Source
            {
                get { return this._condition; }
            }
        }
    }
}
