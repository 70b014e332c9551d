/*
 * Exposes a source toggle object to UI Automation as a CheckBox element with the Toggle pattern.
 * The state is never stored here: every read and every toggle goes to the source. A state change
 * is reported as a ToggleState property change carrying both the old and the new value.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace C1.Win.Accessibility.Items
{
    internal class UiaCheckBox : UiaItem, IToggleProvider
    {
        /// <summary>
        /// Holds the checked state and performs the actual toggle.
        /// </summary>
        private IToggleProvider _sourceCheckBox;

        public UiaCheckBox(UiaItemContainer uiaParent, ISupportUia sourceItem, IToggleProvider sourceCheckBox, string uiaName = null, System.Windows.Forms.Control itemControl = null)
            : base(uiaParent, sourceItem, uiaName, itemControl)
        {
            _sourceCheckBox = sourceCheckBox;
        }

        public UiaCheckBox(UiaItemContainer uiaParent, ISupportUia sourceItem, IToggleProvider sourceCheckBox, System.Windows.Forms.Control rootControl, string uiaName = null, System.Windows.Forms.Control itemControl = null)
            : base(uiaParent,sourceItem,rootControl, uiaName, itemControl)
        {
            _sourceCheckBox = sourceCheckBox;
        }

        protected override int UiaControlType
        {
            get { return ControlType.CheckBox.Id; }
        }

        public override object GetPatternProvider(int patternId)
        {
            // The element itself is the toggle provider. All other patterns are looked up in the
            // base class.
            if (patternId == TogglePatternIdentifiers.Pattern.Id)
            {
                return this;
            }
            return base.GetPatternProvider(patternId);
        }

        #region IToggleProvider
        /// <summary>
        /// Read from the source on every access, so it reflects changes made outside UI Automation
        /// as well.
        /// </summary>
        public System.Windows.Automation.ToggleState ToggleState => _sourceCheckBox.ToggleState;

        public void Toggle()
        {
            // The old state must be captured before toggling, because afterwards the property
            // already returns the new state. For example, Off is read here and On after the
            // toggle, and the event carries Off to On.
            var oldValue = ToggleState;
            _sourceCheckBox.Toggle();
            this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(TogglePatternIdentifiers.ToggleStateProperty, oldValue, ToggleState));
        }
        #endregion
    }
}
