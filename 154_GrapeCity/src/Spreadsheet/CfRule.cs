/*
 * Base for conditional formatting rules, storing values in an array grown on demand up to
 * MaxValuesCount and plugging into the generic conditional object machinery. Apply runs after a
 * match: a stylish rule writes its format into the result, data bar and icon set rules claim the
 * result's single slot for their kind, and other rules add themselves to the result's list.
 * Priority, delete and replace calls forward to the owning FormatConditions, so the rule must be
 * attached to a conditional object. Calc engine hooks read values through GetValue and create one
 * expression view per value that needs the engine.
 */
using System;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Represents base for conditional formatting rule.
    /// </summary>
    public abstract class CfRule : ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.ConditionalItem
    {
        /// <summary>
        /// _stylish selects the Apply path; _valueLength bounds GetValue and is copied from
        /// MaxValuesCount at construction.
        /// </summary>
        internal bool _stylish;
        internal BaseFormatConditionType _ruleType;
        internal CfValue[] _values;
        internal int _valueLength;
        internal bool _stopIfTrue;

        protected abstract int MaxValuesCount { get; }

        #region Constructors/Initialization
        /// <summary>
        /// MaxValuesCount is read here, before any subclass constructor has run, so an override
        /// must return its value without relying on fields set there.
        /// </summary>
        public CfRule(bool stylish)
        {
            _values = EmptyArray<CfValue>.Instance;
            _stylish = stylish;
            _conditionalObj = null;
            _ruleType = BaseFormatConditionType.Custom;
            _valueLength = this.MaxValuesCount;
        }
        #endregion

        #region Other
        /// <summary>
        /// Copies settings and values but leaves the rule unattached; _conditionalObj stays null
        /// until it is added somewhere.
        /// </summary>
        protected internal CfRule(CfRule originRule, FormulaEngine originEngine, FormulaEngine targetEngine)
        {
            _conditionalObj = null;
            _priority = originRule._priority;
            _stopIfTrue = originRule._stopIfTrue;
            _stylish = originRule._stylish;
            _ruleType = originRule._ruleType;
            _valueLength = originRule._valueLength;
            var array = originRule._values;
            if (array.Length > 0)
            {
                // Across engines only the first _valueLength values are cloned, or fewer if the
                // source array holds fewer.
                if (originEngine != targetEngine)
                {
                    var length = Math.Min(this._valueLength, array.Length);
                    CfValue[] targetArray = new CfValue[length];
                    for (int i = 0; i < length; i++)
                    {
                        targetArray[i] = array[i].Clone(originEngine, targetEngine);
                    }
                    this._values = targetArray;
                }
                else
                {
                    this._values = ArrayHelper.Clone(array, 0, Math.Min(this._valueLength, array.Length));
                }
            }
            else
            {
                this._values = EmptyArray<CfValue>.Instance;
            }
        }

        #endregion Other

        protected internal sealed override bool Apply(ref MatchData matchingData, ref CfExecutedResult result)
        {
            if (_stylish)
            {
                ApplyFormat(ref matchingData, ref result.Format);
                result._isMatchedStylishRule = true;
            }
            else
            {
                switch (_ruleType)
                {
                    case BaseFormatConditionType.Databar:
                        // Only the first data bar rule to match claims the slot. If its computed
                        // length is infinite or NaN the claim is undone, leaving the slot open for
                        // a later data bar rule.
                        if (result._databarResult.Rule == null)
                        {
                            result._databarResult.Rule = this;
                            result._databarResult.RangeIndex = matchingData._rangeIndex;
                            result._databarResult.Cf = (ConditionalFormatting)matchingData._splitableObj;
                            result._matchData._databarItemIndex = matchingData._databarItemIndex = matchingData._itemIndex;
                            result.LoadDatabarLength(ref matchingData);
                            if (CoreRT.IsInfinityOrNaN(result.DataBarLength))
                            {
                                result._databarResult.Rule = null;
                            }
                        }
                        break;
                    case BaseFormatConditionType.IconSet:
                        // Icon sets likewise keep only the first matching rule.
                        if (result._iconSetResult.Rule == null)
                        {
                            result._iconSetResult.Rule = this;
                            result._iconSetResult.RangeIndex = matchingData._rangeIndex;
                            result._iconSetResult.Cf = (ConditionalFormatting)matchingData._splitableObj;
                            result._matchData._iconItemIndex = matchingData._itemIndex;
                        }
                        break;
                    default:
                        var details = default(ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.ConditionalItemDetails);
                        details.Item = this;
                        details.RangeIndex = matchingData._rangeIndex;
                        details.SplitableObject = (ConditionalFormatting)matchingData._splitableObj;
                        result.Add(ref details);
                        break;
                }
            }
            // The stopIfTrue flag is returned whichever path ran.
            return _stopIfTrue;
        }

        internal ConditionalFormatting ConditionalFormatting
        {
            get { return (ConditionalFormatting)_conditionalObj; }
        }

        internal FormatConditions FormatConditions
        {
            get { return (FormatConditions)_conditionalObj._rangeItems; }
        }

        /// <summary>
        /// These forward to FormatConditions through _conditionalObj, so they need the rule to be
        /// attached first.
        /// </summary>
        public void SetFirstPriority()
        {
            this.FormatConditions.SetFirstPriority(this);
        }
        public void SetLastPriority()
        {
            this.FormatConditions.SetLastPriority(this);
        }
        public void IncreasePriority()
        {
            this.FormatConditions.IncreasePriority(this);
        }
        public void DecreasePriority()
        {
            this.FormatConditions.DecreasePriority(this);
        }

        public void Delete()
        {
            this.FormatConditions.RemoveItem(this, false);
        }

        public void ReplaceWith(CfRule rule)
        {
            this.FormatConditions.ReplaceItem(this, rule);
        }

        public virtual void AutoGenerateValues()
        {
            return;
        }

        /// <summary>
        /// Applies the format.
        /// </summary>
        /// <param name="result">The result.</param>
        protected internal virtual void ApplyFormat(ref MatchData matchData, ref StyleFormat result)
        {
            return;
        }

        protected internal virtual bool CanProcessEmptyValue()
        {
            return true;
        }

        /// <summary>
        /// Indexes outside 0 to _valueLength-1 give Undefined; indexes inside that range but past
        /// the stored array give Default. With _valueLength 2 and one stored value, index 1 returns
        /// Default and index 2 returns Undefined.
        /// </summary>
        public virtual CfValue GetValue(int index)
        {
            if (index < 0 || index >= this._valueLength)
            {
                return CfValue.Undefined;
            }
            else if (index < _values.Length)
            {
                return _values[index];
            }
            else
            {
                return CfValue.Default;
            }
        }

        /// <summary>
        /// Accepts indexes below MaxValuesCount and returns false without change for others,
        /// negatives included. Slots opened by growth are filled with Default.
        /// </summary>
        public virtual bool SetValue(int index, CfValue value)
        {
            var length = this.MaxValuesCount;
            if (index >= 0 && index < length)
            {
                if (_values.Length <= index)
                {
                    // expand values
                    int old = this._values.Length;
                    // The array grows by doubling, to at least index + 1 and capped at MaxValuesCount. For
                    // example, with a maximum of 3 and index 2 the size goes from 2 to 3.
                    Array.Resize(ref _values, Math.Min(length, Math.Max(index + 1, this._values.Length << 1)));
                    while (old < this._values.Length)
                    {
                        this._values[old++] = CfValue.Default;
                    }
                }
                _values[index] = value;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets a flag which indicates whether the rule will be applied to the cell which matches the rule is.
        /// </summary>
        public bool StopIfTrue
        {
            get { return this._stopIfTrue; }
            set { this.SetStopIfTrue(value); }
        }

        internal virtual void SetStopIfTrue(bool stopIfTrue)
        {
            this._stopIfTrue = stopIfTrue;
        }

        /// <summary>
        /// Determines whether the rule is [BuiltInCfRule].
        /// </summary>
        /// <returns>If the specified object is [BuiltInCfRule], returns true; otherwise, returns false.</returns>
        internal bool IsBuiltInRule()
        {
            // Any type other than Custom counts as built-in; the base constructor starts every
            // rule at Custom.
            return !(_ruleType == BaseFormatConditionType.Custom);
        }

        #region ConditionalItem
        internal sealed override int GetValuesCount()
        {
            return this.ValuesCount;
        }

        internal override bool IsMatchedInternal(ref MatchData data)
        {
            return IsMatched(data);
        }

        protected internal abstract bool IsMatched(MatchData data);

        internal override bool RequiresUsingCalcEngine()
        {
            for (int valueIndex = 0, valueLength = this.ValuesCount; valueIndex < valueLength; valueIndex++)
            {
                if (GetValue(valueIndex).RequiresUsingCalcEngine())
                {
                    return true;
                }
            }
            return false;
        }

        internal override bool RequiresUsingCalcEngine(int valueIndex)
        {
            return this.GetValue(valueIndex).RequiresUsingCalcEngine();
        }

        internal override Expression GetCalcEngineExpression(ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.ConditionalObject cf, int valueIndex)
        {
            return GetValue(valueIndex).GetCalcEngineExpression(this.ConditionalFormatting);
        }

        internal override Expression GetExpression(int valueIndex)
        {
            return this.GetValue(valueIndex)._expression;
        }

        internal sealed override void SetExpression(int valueIndex, Expression expression)
        {
            // Reads the value, sets its expression and writes it back through SetValue, so an
            // override of SetValue also sees this change.
            CfValue value = this.GetValue(valueIndex);
            value._expression = expression;
            this.SetValue(valueIndex, value);
        }

        internal override bool ContainFormula(int valueIndex)
        {
            return this.GetValue(valueIndex).ContainFormula();
        }

        /// <summary>
        /// The base count is the stored array length; the internal setter resizes to the given
        /// count, filling new slots with Default and dropping trailing values when it shrinks.
        /// </summary>
        public virtual int ValuesCount
        {
            get { return _values.Length; }
            internal set
            {
                var old = this._values.Length;
                if (old != value)
                {
                    Array.Resize(ref _values, value);
                    while (old < value)
                    {
                        this._values[old++] = CfValue.Default;
                    }
                }
            }
        }

        internal override void CleanupDataAfterRemoved()
        {
            base.CleanupDataAfterRemoved();
            _priority = 0;
        }

        internal override bool GetStopIfTrue()
        {
            return _stopIfTrue;
        }
        #endregion

        #region Calcengine
        internal override void AttachFormulas(ref ConditionalExpressionViewArray expressionViewArray)
        {
            // One view per value needing the calc engine, placed at the slot equal to the value's
            // index, so views line up with GetValue indexes.
            for (int valueIndex = 0, valueLength = this.ValuesCount; valueIndex < valueLength; valueIndex++)
            {
                CfValue value = this.GetValue(valueIndex);
                if (value.RequiresUsingCalcEngine())
                {
                    expressionViewArray.CreateExpressionView(valueIndex, value.GetCalcEngineExpression(this.ConditionalFormatting), value.IsDuplicatedResult());
                }
            }
        }
        #endregion
    }
}
