/*
 * Exposes a combo box to UI Automation by forwarding expand/collapse state and selection to an
 * IUiaComboBox, and the text value to an optional IValueProvider. This class adds the pattern
 * checks and raises a property-changed event whenever the expand/collapse state actually changes.
 * The Value pattern is offered only when a value provider was supplied, so the null fallbacks in
 * Value, IsReadOnly and SetValue are reached only by callers that skip GetPatternProvider.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace C1.Win.Accessibility.Items
{
    internal class UiaComboBox : UiaItemContainer,
        IValueProvider,
        IExpandCollapseProvider,
        ISelectionProvider
    {
        #region Attributes

        /// <summary>
        /// The UIA control type.
        /// </summary>
        protected override int UiaControlType => ControlType.ComboBox.Id;

        /// <summary>
        /// The combobox object.
        /// </summary>
        private IUiaComboBox _combobox;

        /// <summary>
        /// The value item.
        /// </summary>
        private IValueProvider _valueItem;

        #endregion

        #region Constructors

        public UiaComboBox(UiaItemContainer uiaParent, ISupportUia sourceItem, ISupportUiaContainer sourceContainer, IUiaComboBox sourceCombobox,
          IValueProvider valueItem = null, string uiaName = null, System.Windows.Forms.Control itemControl = null)
          : base(uiaParent, sourceItem, sourceContainer, uiaName, itemControl)
        {
            // Both constructors store the same two collaborators. The combobox reference is used
            // without a null check by every expand/collapse and selection member, so it must not
            // be null; the value item may be.
            _combobox = sourceCombobox;
            _valueItem = valueItem;
        }

        public UiaComboBox(UiaItemContainer uiaParent, System.Windows.Forms.Control rootControl, ISupportUia sourceItem, ISupportUiaContainer sourceContainer,
            IUiaComboBox sourceCombobox, IValueProvider valueItem = null, string uiaName = null, System.Windows.Forms.Control itemControl = null)
            : base(uiaParent, rootControl, sourceItem, sourceContainer, uiaName, itemControl)
        {
            _combobox = sourceCombobox;
            _valueItem = valueItem;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns this for the pattern ids it implements and null otherwise. ExpandCollapse and
        /// Selection are always offered; Value is offered only with a value provider.
        /// </summary>
        public override object GetPatternProvider(int patternId)
        {
            if (patternId == ExpandCollapsePatternIdentifiers.Pattern.Id) { return this; }
            if (patternId == SelectionPatternIdentifiers.Pattern.Id) { return this; }
            if (_valueItem != null && patternId == ValuePatternIdentifiers.Pattern.Id) { return this; }

            return null;
        }

        public ExpandCollapseState ExpandCollapseState => _combobox.ExpandCollapseState;

        public void Expand()
        {
            // Expands only from Collapsed. An Expanded, PartiallyExpanded or LeafNode state
            // returns without calling the combobox or raising an event.
            if (_combobox.ExpandCollapseState != ExpandCollapseState.Collapsed) { return; }

            var preVal = _combobox.ExpandCollapseState;
            _combobox.Expand();
            // The new state is read back after Expand, so the event reports the state the combobox
            // actually reached rather than an assumed Expanded.
            this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty, preVal, _combobox.ExpandCollapseState));
        }

        public void Collapse()
        {
            // Any state other than Collapsed, LeafNode included, goes on to Collapse and raises
            // the change event.
            if (_combobox.ExpandCollapseState == ExpandCollapseState.Collapsed) { return; }

            var preVal = _combobox.ExpandCollapseState;
            _combobox.Collapse();
            this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty, preVal, _combobox.ExpandCollapseState));
        }

        public string Value => _valueItem?.Value;

        public bool IsReadOnly
        {
            get
            {
                if (_valueItem == null)
                    return false;
                return _valueItem.IsReadOnly;
            }
        }

        public void SetValue(string value)
        {
            _valueItem?.SetValue(value);
        }

        public bool CanSelectMultiple => _combobox.CanSelectMultiple;

        public bool IsSelectionRequired => _combobox.IsSelectionRequired;

        public IRawElementProviderSimple[] GetSelection()
        {
            return _combobox.GetSelection();
        }

        #endregion
    }
}
