/*
 * Holds the outcome of evaluating conditional formatting rules against one cell: the matched
 * rules, the format and font to apply, and deferred icon-set and data-bar results. Icon and
 * data-bar values are not computed when a rule is recorded. Instead, the entry keeps its range
 * index, and the first read of Icon, DataBarLength or DatabarAxisPosition evaluates the rule
 * against the stored MatchData. That read then sets the range index to -1, so later reads return
 * the cached number. Because the type is a struct, that cache lives only in the instance whose
 * getter ran.
 */
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.Spreadsheet
{
    using Conditional;
    using GrapeCity.CalcEngine;

    [StructLayout(LayoutKind.Auto)]
    public struct CfExecutedResult
    {
        /// <summary>
        /// A range index of -1 marks no pending icon or data-bar work, so the lazy getters return
        /// the stored NaN values and the no-icon value directly.
        /// </summary>
        internal static CfExecutedResult EmptyInternal = new CfExecutedResult()
        {
            _matchedRules = GrapeCity.CalcEngine.EmptyArray<MatchedRuleEntry>.Instance,
            _icon = CfIcon.NoIconInternal,
            _iconSetResult = { RangeIndex = -1 },
            _databarResult = { RangeIndex = -1 },
            _databarLength = double.NaN,
            _databarAxisPosition = double.NaN,
            Format = StyleFormat.EmptyInternal,
            OverrideFont = Font.EmptyInternal,
        };

        /// <summary>
        /// Static field initializers run in textual order, so EmptyInternal is already built when
        /// this public copy is taken.
        /// </summary>
        public static readonly CfExecutedResult Empty = EmptyInternal;

        /// <summary>
        /// Grows by doubling in Add; only the first RuleCount entries are filled.
        /// </summary>
        private MatchedRuleEntry[] _matchedRules;
        /// <summary>
        /// A RangeIndex other than -1 together with a non-null Rule means the icon has not been
        /// computed yet.
        /// </summary>
        internal MatchedRuleEntry _iconSetResult;

        internal bool _isMatchedStylishRule;

        /// <summary>
        /// Gets a value indicating whether this instance is success.
        /// </summary>
        /// <value><c>true</c> if this instance is success; otherwise, <c>false</c>.</value>
        internal bool Success;

        public StyleFormat Format;
        public Font OverrideFont;

        private CfIcon _icon;
        internal MatchedRuleEntry _databarResult;
        private double _databarLength, _databarAxisPosition;
        internal MatchData _matchData;

        public IFunctionVisualizer FunctionVisualizer
        {
            readonly get { return _functionVisualizer; } 
            internal set { _functionVisualizer = value; }
        }
        private IFunctionVisualizer _functionVisualizer;

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <value>The icon.</value>
        public CfIcon Icon
        {
            get
            {
                if (_iconSetResult.RangeIndex != -1 && _iconSetResult.Rule != null)
                {
                    // The cell value is refreshed first because MatchIcon compares against its
                    // number. Item, splitable object and range index are pointed at the icon-set
                    // entry so threshold lookups inside MatchIcon read that rule's values.
                    _matchData.RefreshCellValue();
                    _matchData._itemIndex = _matchData._iconItemIndex;
                    _matchData._splitableObj = _iconSetResult.Cf;
                    _matchData._rangeIndex = _iconSetResult.RangeIndex;
                    _icon = ((IconSetCfRule)_iconSetResult.Rule).MatchIcon(ref _matchData, _matchData._cellValue._number);
                    // Clearing the range index makes later reads return _icon without evaluating
                    // again.
                    _iconSetResult.RangeIndex = -1;
                }
                return _icon;
            }
        }

        /// <summary>
        /// Stores an icon directly and cancels any pending lazy computation, so a later Icon read
        /// does not overwrite it.
        /// </summary>
        internal void SetIconInternal(CfIcon icon)
        {
            _icon = icon;
            _iconSetResult.RangeIndex = -1;
        }

        /// <summary>
        /// Gets the icon set rule.
        /// </summary>
        /// <value>The icon set rule.</value>
        public IconSetCfRule IconSetRule
        {
            get { return _iconSetResult.Rule == null ? null : (IconSetCfRule)_iconSetResult.Rule; }
        }

        /// <summary>
        /// Loads the bar length.
        /// </summary>
        internal void LoadDatabarLength(ref MatchData matchData)
        {
            // Only numeric cells get a bar; for other values length and axis position keep what
            // they held, NaN in a result copied from Empty.
            matchData.RefreshCellValue();
            if (matchData._cellValue._valueType == ValueType.Number)
            {
                matchData._itemIndex = matchData._databarItemIndex;
                matchData._splitableObj = _databarResult.Cf;
                matchData._rangeIndex = _databarResult.RangeIndex;
                var dataBarRule = ((DatabarCfRule)_databarResult.Rule);
                _databarLength = dataBarRule.MatchBarLength(ref matchData, matchData._cellValue._number, out _databarAxisPosition);
            }
            // Reset in both cases so the computation runs at most once.
            _databarResult.RangeIndex = -1;
        }

        /// <summary>
        /// Gets the length of the bar.
        /// </summary>
        /// <value>The length of the bar.</value>
        public double DataBarLength
        {
            get
            {
                // Both bar getters share one computation: whichever is read first fills length and
                // axis position together.
                if (_databarResult.RangeIndex != -1 && _databarResult.Rule != null)
                    LoadDatabarLength(ref _matchData);
                return _databarLength;
            }
        }

        /// <summary>
        /// Gets the length of the databar axis.
        /// </summary>
        /// <value>The length of the databar axis.</value>
        public double DatabarAxisPosition
        {
            get
            {
                if (_databarResult.RangeIndex != -1 && _databarResult.Rule != null)
                    LoadDatabarLength(ref _matchData);
                return _databarAxisPosition;
            }
        }

        /// <summary>
        /// Gets the databar rule.
        /// </summary>
        /// <value>The databar rule.</value>
        public DatabarCfRule DatabarRule
        {
            get { return _databarResult.Rule == null ? null : (DatabarCfRule)_databarResult.Rule; }
        }

        public MatchData MatchData
        {
            get { return _matchData; }
        }

        /// <summary>
        /// Gets the number of rules.
        /// </summary>
        /// <value>The number of rules.</value>
        public int RuleCount { get { return _ruleCount; } }
        private int _ruleCount;

        /// <summary>
        /// Gets the matched rule.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>CfRule.</returns>
        public CfRule GetMatchedRule(int index, out int rangeIndex)
        {
            // index should be below RuleCount; the array can be longer, with unused default
            // entries past it.
            rangeIndex = _matchedRules[index].RangeIndex;
            return _matchedRules[index].Rule;
        }

        internal void Add(ref ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.ConditionalItemDetails matchedItem)
        {
            // Capacity doubles, and Math.Max covers the empty starting array, so capacities go 0,
            // 1, 2, 4, 8.
            if (_ruleCount == _matchedRules.Length)
            {
                Array.Resize(ref _matchedRules, Math.Max(1, _ruleCount << 1));
            }
            _matchedRules[_ruleCount++] = new MatchedRuleEntry(matchedItem.SplitableObject, matchedItem.Item, matchedItem.RangeIndex);
        }

        [StructLayout(LayoutKind.Auto)]
        internal struct MatchedRuleEntry
        {
            public ConditionalFormatting Cf;
            public CfRule Rule;
            public int RangeIndex;

            public MatchedRuleEntry(ConditionalFormatting cf, CfRule rule, int rangeIndex)
            {
                Cf = cf;
                Rule = rule;
                RangeIndex = rangeIndex;
            }
        }

        /// <summary>
        /// Clear all the printing conditional formatting rule.
        /// </summary>
        /// <returns></returns>
        public bool ClearPrintingCFs()
        {
            // Returns true when a cleared data bar hides the cell value or a cleared icon set
            // shows the icon only. Nulling the rules also makes IconSetRule and DatabarRule return
            // null and stops the lazy getters from evaluating.
            var hasContent = false;
            var cfRule = _databarResult.Rule;
            if (cfRule != null)
            {
                _databarResult.Rule = null;
                if (!((DatabarCfRule)cfRule).ShowValue)
                {
                    hasContent = true;
                }
            }

            cfRule = _iconSetResult.Rule;
            if (cfRule != null)
            {
                _iconSetResult.Rule = null;
                if (((IconSetCfRule)cfRule).ShowIconOnly)
                {
                    hasContent = true;
                }
            }
            return hasContent;
        }
    }
}
