/*
 * Exposes a source button to UI Automation as a Button element that supports the Invoke pattern.
 * Button-specific pattern and property requests are answered here, and every other request falls
 * through to UiaItem. Invoking runs the source button's action first and then raises the Invoked
 * event, so listening clients hear of an action that has already happened.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace C1.Win.Accessibility.Items
{
    internal class UiaButton : UiaItem, IInvokeProvider
    {
        /// <summary>
        /// Receives every invoke and every accelerator-key query.
        /// </summary>
        private IUiaButton _sourceButton;

        public UiaButton(UiaItemContainer uiaParent, ISupportUia sourceItem, IUiaButton sourceButton, string uiaName = null, System.Windows.Forms.Control itemControl = null)
            : base(uiaParent, sourceItem, uiaName, itemControl)
        {
            _sourceButton = sourceButton;
        }

        public UiaButton(UiaItemContainer uiaParent, System.Windows.Forms.Control rootControl, ISupportUia sourceItem, IUiaButton sourceButton, string uiaName = null, System.Windows.Forms.Control itemControl = null)
            : base(uiaParent, sourceItem, rootControl, uiaName, itemControl)
        {
            _sourceButton = sourceButton;
        }

        protected override int UiaControlType
        {
            get { return ControlType.Button.Id; }
        }

        public override object GetPatternProvider(int patternId)
        {
            // The element itself is the invoke provider, so clients call Invoke directly on this
            // object.
            if (patternId == InvokePatternIdentifiers.Pattern.Id)
            {
                return this;
            }
            return base.GetPatternProvider(patternId);
        }

        public override object GetPropertyValue(int propertyId)
        {
            // The accelerator key is read live from the source button on each query. All other
            // property ids go to the base class.
            if (propertyId == AutomationElementIdentifiers.AcceleratorKeyProperty.Id)
            {
                return _sourceButton.AcceleratorKey;
            }
            return base.GetPropertyValue(propertyId);
        }

        #region IInvokeProvider

        public void Invoke()
        {
            _sourceButton.Invoke();
            // Raised only after the source action returns, so an exception from the source means
            // no event. RaiseUiaEvent does nothing when no client is listening.
            this.RaiseUiaEvent(InvokePatternIdentifiers.InvokedEvent);
        }
        #endregion
    }
}
