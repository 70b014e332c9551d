/*
 * Stores one conditional format rule's applied area, its place in a priority-ordered list and its
 * style index, and gives subclasses points to override for evaluation, per-cell results and
 * formulas. The applied area is kept in two forms, a range list (AppliesTo) and an interval set
 * (Bounds). Two dirty flags mark which form is stale, and reading the stale form rebuilds it from
 * the other. Priority is read from the owning list when the rule has one and otherwise from a
 * stored position. Clone4 copies a rule without an owner so it can be placed in another list.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    class ConditionalFormatRule2 : IRangeValueProvider
    {
        /// <summary>
        /// The same area is held as a range list and as an interval set; rangesDirty and
        /// rangeSetDirty say which copy is stale, so the next read of AppliesTo or Bounds rebuilds
        /// it from the other.
        /// </summary>
        protected RangeList ranges;
        protected IntervalList cachedRangeSet;

        /// <summary>
        /// Priority used while the rule has no owner list; PriorityIndex reads and writes it
        /// directly.
        /// </summary>
        private int position = -1;
        /// <summary>
        /// -1 means no differential style; callers look up a style only when the value is 0 or
        /// more.
        /// </summary>
        public int DxfId = -1;


        /// <summary>
        /// 条件格式的类型
        /// </summary>
        public ConditionalRuleType Type;

        /// <summary>
        /// 是否达到此规则停止(如果为真停止)
        /// </summary>
        public bool StopIfTrue;

        /// <summary>
        /// 是否需要重刷
        /// </summary>
        public bool rangesDirty;

        /// <summary>
        /// 是否需要整理
        /// </summary>
        public bool rangeSetDirty;
        /// <summary>
        /// 是哪个<see cref="IList{ConditionalFormatRule2}"/>的
        /// </summary>
        public IList<ConditionalFormatRule2> owner;

        /// <summary>
        /// Once set, MarkIfIntersects skips the range scan and does not call Refresh again.
        /// </summary>
        public bool invalidated;

        public bool IsSuspended;

        /// <summary>
        /// 当做<see cref="IconSetRule2"/>标识符，关联<see cref="IconSetRule2.Name"/>，用于保存和读取，以及复制
        /// </summary>
        protected string name;


        /// <summary>
        /// 条件格式在<see cref="IExcelCollection{T}"/>中的序号（1开始），0表示错误的
        /// </summary>
        public int Priority
        {
            // With an owner the value is the 1-based list index, so it follows any reordering; a
            // rule its owner does not contain reads IndexOf -1 + 1 = 0.
            get
            {
                if (this.owner != null)
                {
                    return this.owner.IndexOf(this) + 1;
                }
                return this.position;
            }
            // With an owner the rule is removed and reinserted at value - 1 in the shortened list:
            // a rule at priority 1 in a list of three, set to 3, is inserted at index 2 and then
            // reads 3.
            set
            {
                if (value != this.Priority)
                {
                    if (this.owner != null)
                    {
                        var list = this.owner;
                        list.Remove(this);
                        list.Insert(value - 1, this);
                    }
                    else
                    {
                        this.position = value;
                    }
                }
            }
        }


        /// <summary>
        /// 条件格式副在集合中的No，这个值只有在剪切，复制时有用
        /// </summary>
        public int PriorityIndex
        {
            get
            {
                return this.position;
            }
            set
            {
                this.position = value;
            }
        }

        /// <summary>
        /// 应用的范围
        /// </summary>
        public IntervalList Bounds
        {
            get
            {
                // The set is rebuilt from the range list only when a caller has flagged it stale,
                // for example after AppliesTo was changed in place.
                if (this.rangeSetDirty)
                {
                    this.cachedRangeSet = this.ranges.ToSet();
                    this.rangeSetDirty = false;
                }
                return this.cachedRangeSet;
            }
            // Writing either view replaces both at once; the dirty flags are left as they were.
            set
            {
                this.cachedRangeSet = value;
                if (this.cachedRangeSet != null)
                {
                    this.ranges = RangeList.FromSet(cachedRangeSet);
                }
                else
                {
                    this.ranges = null;
                }
            }
        }

        /// <summary>
        /// 条件格式的Locations
        /// </summary>
        public virtual RangeList AppliesTo
        {
            get
            {
                // Rebuilt from the interval set when, for example, RemoveRulesIn has cut cells out
                // of Bounds in place.
                if (this.rangesDirty)
                {
                    this.ranges = RangeList.FromSet(this.cachedRangeSet);
                    this.rangesDirty = false;
                }
                return this.ranges;
            }
            set
            {
                this.ranges = value;
                if (this.ranges != null)
                {
                    this.cachedRangeSet = this.ranges.ToSet();
                }
                else
                {
                    this.cachedRangeSet = null;
                }
            }
        }

        /// <summary>
        /// 当做<see cref="IconSetRule2"/>标识符，关联<see cref="IconSetRule2.Name"/>，用于保存和读取，以及复制
        /// </summary>
        public string Name
        {
            get
            {
                // An extended rule with no name gets a new GUID string on first read, so it always
                // exposes a non-empty identifier; a base rule returns the stored value unchanged.
                if (this.IsExtended && string.IsNullOrEmpty(this.name))
                {
                    this.name = Guid.NewGuid().ToString();
                }
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// <see cref="ConditionalFormatRule2.Name"/>
        /// </summary>
        public virtual bool IsExtended => false;

        /// <summary>
        /// 所应用的规则范围
        /// </summary>
        public IntervalList Range
        {
            get
            {
                // Never null: a rule with no bounds reports an empty interval list, so callers can
                // test containment without a null check.
                if (this.Bounds != null)
                {
                    return this.Bounds;
                }
                else
                {
                    return new IntervalList();
                }
            }
        }
        /// <summary>
        /// The base rule matches no cell; subclasses supply the test and the per-cell result.
        /// </summary>
        public virtual bool Evaluate(Worksheet4 sheet, int row, int column, object value) => false;
        public virtual ConditionalFormatRule CreateResult(int row, int column, object value, InvariantFormats formats) => new ConditionalFormatRule();

        public virtual void MarkIfIntersects(int row, int column, int rowCount, int columnCount)
        {
            // Tests each applied rectangle against the edited area; on the first overlap it
            // refreshes once and stops, and a rule that is already invalidated does nothing.
            if (!this.invalidated)
            {
                var area = new CellRange4(row, column, rowCount, columnCount);
                var applied = this.AppliesTo;
                for (var i = 0; applied != null && i < applied.Count; i++)
                {
                    if (area.Intersects(applied[i]))
                    {
                        this.Refresh();
                        this.invalidated = true;
                        break;
                    }
                }
            }
        }

        public virtual void Refresh() { }
        public virtual ConditionalFormatRule2 Clone4()
        {
            // MemberwiseClone shares every reference field, so both area views are cloned
            // separately and the copy's area can change without touching the original. owner is
            // cleared so the copy's Priority falls back to position until a list adopts it.
            var result = (ConditionalFormatRule2)this.MemberwiseClone();
            result.owner = null;
            if (this.ranges != null)
            {
                result.ranges = this.ranges.Clone();
            }
            if (this.cachedRangeSet != null)
            {
                result.cachedRangeSet = this.cachedRangeSet.Clone();
            }

            return result;
        }

        public virtual IEnumerable<object> GetFormulas(IWorksheet3 sheet)
        {
            try
            {
                // Builds a custom validation formula "=0" anchored at the top-left cell of Range
                // and returns its parsed formula as the only element; rules with real formulas
                // override this.
                var validation = new ValidationCell("=0", this.Range.Bounds.Row, this.Range.Bounds.Column, sheet.Workbook.Culture, ValidationType.Custom);

                return new List<object> { validation.GetFormula(sheet.Calculator) };
            }
            catch (InvalidFormulaException ex)
            {
                // The rethrown message names the first cell of AppliesTo, so the failing rule can
                // be found.
                throw new InvalidFormulaException($"The rule's formula in {new CellRange4(this.AppliesTo.FirstRow, this.AppliesTo.FirstColumn, 1, 1).ToString()} is invalid! [{ex.Message}]");
            }
        }

        public virtual void SetFormulas(IEnumerable<object> formulas, IFormulaValues values) { }
    }
}
