/*
 * Exposes a spinner to UI Automation through the RangeValue pattern. It forwards the value,
 * limits, step sizes and writes to the IRangeValueProvider supplied at construction.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace C1.Win.Accessibility.Items
{
    internal class UiaSpinner : UiaItemContainer,
        IRangeValueProvider  
    {
        #region Attributes

        /// <summary>
        /// The UIA control type.
        /// </summary>
        protected override int UiaControlType => ControlType.Spinner.Id;

        /// <summary>
        /// The range values.
        /// </summary>
        private IRangeValueProvider _itemsRangeValues;

        #endregion

        #region Constructors

        public UiaSpinner(UiaItemContainer uiaParent, ISupportUia sourceItem, ISupportUiaContainer sourceContainer, IRangeValueProvider rangeValueItem,
          string uiaName = null, System.Windows.Forms.Control itemControl = null)
          : base(uiaParent, sourceItem, sourceContainer, uiaName, itemControl)
        {
            // init
            _itemsRangeValues = rangeValueItem;
        }

        public UiaSpinner(UiaItemContainer uiaParent, System.Windows.Forms.Control rootControl, ISupportUia sourceItem, ISupportUiaContainer sourceContainer,
            IRangeValueProvider rangeValueItem, string uiaName = null, System.Windows.Forms.Control itemControl = null)
            : base(uiaParent, rootControl, sourceItem, sourceContainer, uiaName, itemControl)
        {
            // init
            _itemsRangeValues = rangeValueItem;
        }

        #endregion

        #region Methods

        public override object GetPatternProvider(int patternId)
        {
            // RangeValue is the only pattern offered, and it is offered without checking the
            // provider.
            if (patternId == RangeValuePatternIdentifiers.Pattern.Id) { return this; }

            return null;
        }

        public bool IsReadOnly => _itemsRangeValues.IsReadOnly;

        /// <summary>
        /// The value and limits are read from the provider on each access, so they reflect its
        /// current state.
        /// </summary>
        public double Value => _itemsRangeValues.Value;

        public double LargeChange => _itemsRangeValues.LargeChange;

        public double Maximum => _itemsRangeValues.Maximum;

        public double Minimum => _itemsRangeValues.Minimum;

        public double SmallChange => _itemsRangeValues.SmallChange;

        public void SetValue(double value)
        {
            // The value goes to the provider unchanged; this class does no clamping and raises no
            // event.
            _itemsRangeValues.SetValue(value);
        }

        #endregion
    }
}
