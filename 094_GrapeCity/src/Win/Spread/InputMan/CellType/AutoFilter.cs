using System;
using System.ComponentModel;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Narrows a list to the items matching what is typed (the combo boxes' auto filter;
    /// AutoFilterInfo is its serializable mirror). Setting Prefix filters the list's items: while
    /// the filter is active (Enabled and the prefix at least MinimumPrefixLength long) only the
    /// matching items show, at most MaxFilteredItems of them (0: no limit).
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class AutoFilter
    {
        private readonly ListData _owner;
        private bool _enabled;
        private int _minPrefixLength = 1;
        private int _maxFilteredItems;
        private AutoCompleteMatchingMode _matchingMode = AutoCompleteMatchingMode.MatchStartWith;
        private FilterMatchingSource _matchingSource = FilterMatchingSource.AllSubItems;
        private int _interval = 500;
        private string _prefix = string.Empty;

        internal AutoFilter(ListData owner)
        {
            _owner = owner;
        }

        [DefaultValue(false)]
        [SRDescription("AutoFilter.Enabled")]
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    bool wasActive = IsActive;
                    _enabled = value;
                    Apply(wasActive);
                }
            }
        }

        [DefaultValue(1)]
        [SRDescription("AutoFilter.MinimumPrefixLength")]
        public int MinimumPrefixLength
        {
            get { return _minPrefixLength; }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("value",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "MinimumPrefixLength", value, 1));
                }
                _minPrefixLength = value;
            }
        }

        [DefaultValue(0)]
        [SRDescription("AutoFilter.MaxFilteredItems")]
        public int MaxFilteredItems
        {
            get { return _maxFilteredItems; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "MaxFilteredItems", value, 0));
                }
                _maxFilteredItems = value;
            }
        }

        [DefaultValue(AutoCompleteMatchingMode.MatchStartWith)]
        [SRDescription("AutoFilter.MatchingMode")]
        public AutoCompleteMatchingMode MatchingMode
        {
            get { return _matchingMode; }
            set
            {
                if (!Enum.IsDefined(typeof(AutoCompleteMatchingMode), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(AutoCompleteMatchingMode));
                }
                _matchingMode = value;
            }
        }

        [DefaultValue(FilterMatchingSource.AllSubItems)]
        [SRDescription("AutoFilter.MatchingSource")]
        public FilterMatchingSource MatchingSource
        {
            get { return _matchingSource; }
            set
            {
                if (!Enum.IsDefined(typeof(FilterMatchingSource), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(FilterMatchingSource));
                }
                _matchingSource = value;
            }
        }

        /// <summary>Milliseconds between typing and filtering.</summary>
        [DefaultValue(500)]
        [SRDescription("AutoFilter.Interval")]
        public int Interval
        {
            get { return _interval; }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("value",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "Interval", value, 1));
                }
                _interval = value;
            }
        }

        /// <summary>The typed text the items are filtered by; setting it filters the list again.</summary>
        internal string Prefix
        {
            get { return _prefix; }
            set
            {
                value = value ?? string.Empty;
                if (_prefix != value)
                {
                    bool wasActive = IsActive;
                    _prefix = value;
                    Apply(wasActive);
                }
            }
        }

        /// <summary>Whether the filter hides the items that do not match.</summary>
        internal bool IsActive
        {
            get { return _enabled && _prefix.Length >= _minPrefixLength; }
        }

        internal bool ShouldSerializeSelf()
        {
            return Enabled ||
                MinimumPrefixLength != 1 ||
                MaxFilteredItems != 0 ||
                MatchingMode != AutoCompleteMatchingMode.MatchStartWith ||
                MatchingSource != FilterMatchingSource.AllSubItems ||
                Interval != 500;
        }

        /// <summary>Marks each item shown or filtered out under the filter's new state, then lays the list out once.</summary>
        private void Apply(bool wasActive)
        {
            bool active = IsActive;
            if (!active && !wasActive)
            {
                return;
            }
            ListItemCollection items = _owner.Items;
            int shown = 0;
            _owner.SuspendLayout();
            for (int i = 0; i < items.Count; i++)
            {
                ListItem item = items.GetExistedListItem(i);
                bool visible = true;
                if (active)
                {
                    visible = (_maxFilteredItems == 0 || shown < _maxFilteredItems) && IsMatch(item);
                    if (visible && item.Visible)
                    {
                        shown++;
                    }
                }
                item.Set_VisibleByFilter_Property(visible, wasActive, active);
            }
            _owner.ResumeLayout();
        }

        private bool IsMatch(ListItem item)
        {
            if (_matchingSource == FilterMatchingSource.TextSubItem)
            {
                int index = _owner.TextSubItemIndex;
                return index >= 0 && index < item.SubItems.Count && IsMatch(item.SubItems[index].Value);
            }
            foreach (SubItem subItem in item.SubItems)
            {
                if (IsMatch(subItem.Value))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Compares as the auto-complete does: Match* ignores case, Exact* does not, Ambiguous* also ignores width and kana type.</summary>
        private bool IsMatch(object value)
        {
            string text = value == null ? string.Empty : value.ToString();
            switch (_matchingMode)
            {
                case AutoCompleteMatchingMode.MatchStartWith:
                    return text.StartsWith(_prefix, StringComparison.CurrentCultureIgnoreCase);
                case AutoCompleteMatchingMode.MatchAll:
                    return text.IndexOf(_prefix, StringComparison.CurrentCultureIgnoreCase) != -1;
                case AutoCompleteMatchingMode.ExactMatchStartWith:
                    return text.StartsWith(_prefix, StringComparison.CurrentCulture);
                case AutoCompleteMatchingMode.ExactMatchAll:
                    return text.IndexOf(_prefix, StringComparison.CurrentCulture) != -1;
                case AutoCompleteMatchingMode.AmbiguousMatchStartWith:
                    return AmbiguousStringCompareHelper.StartWith(text, _prefix);
                default:
                    return AmbiguousStringCompareHelper.MatchAll(text, _prefix).Count > 0;
            }
        }
    }
}
