/*
 * Exposes a button to UI Automation clients through the Toggle pattern. State reads, the
 * accelerator key and toggle requests all go to the wrapped IUiaToggleButton. Toggle reads the
 * state before and after the call and raises a property-changed event, so clients see the
 * transition.
 */
using System.Windows.Forms;
using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace C1.Win.Accessibility.Items {
	/// <summary>Toggle button to be used by the UiaControl</summary>
	internal class UiaToggleButton : UiaItem, IToggleProvider {
        /// <summary>
        /// Supplies the state, the accelerator key and the toggle action; set once by either
        /// constructor.
        /// </summary>
        private IUiaToggleButton s;
        protected override int UiaControlType {
            get { return ControlType.Button.Id; }
        }
        public System.Windows.Automation.ToggleState ToggleState {
            get { return s.ToggleState; }
        }
        public UiaToggleButton(UiaItemContainer uiaParent, ISupportUia sourceItem, IUiaToggleButton uiaToggleButton, string uiaName = null, Control itemControl = null)
            : base(uiaParent, sourceItem, uiaName, itemControl) {
            s = uiaToggleButton;
        }
        public UiaToggleButton(UiaItemContainer uiaParent, ISupportUia sourceItem, Control rootControl, IUiaToggleButton uiaToggleButton, string uiaName = null, Control itemControl = null)
            : base(uiaParent, sourceItem, rootControl, uiaName, itemControl) {
            s = uiaToggleButton;
        }
        /// <summary>
        /// Only the Toggle pattern is supported; any other pattern id gets null, so clients cannot
        /// query other patterns.
        /// </summary>
        public override object GetPatternProvider(int patternId) {
            if(patternId == TogglePatternIdentifiers.Pattern.Id)
                return this;
            return null;
        }
        /// <summary>
        /// Only the accelerator key is answered here; every other property falls through to
        /// UiaItem.
        /// </summary>
        public override object GetPropertyValue(int propertyId) {
            if(propertyId == AutomationElementIdentifiers.AcceleratorKeyProperty.Id)
                return s.AcceleratorKey;
            return base.GetPropertyValue(propertyId);
        }
        #region Implementation of IToggleProvider
        public void Toggle() {
            // The old state must be read before s.Toggle(), because the event reports it alongside
            // the new state.
            System.Windows.Automation.ToggleState oldState = ToggleState;
            s.Toggle();
            this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(
                TogglePatternIdentifiers.ToggleStateProperty,
                oldState,
                ToggleState
            ));
        }
        #endregion
    }
}
