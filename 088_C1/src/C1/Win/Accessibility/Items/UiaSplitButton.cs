/*
 * Exposes a split button to UI Automation with Invoke and ExpandCollapse, both forwarded to an
 * IUiaSplitButton. Each action calls the button first and then raises the matching UIA event.
 * Invoke raises Invoked, and an actual expand or collapse raises an ExpandCollapseState property
 * change that carries the states read before and after the call.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace C1.Win.Accessibility.Items
{
    internal class UiaSplitButton : UiaItemContainer,
        IInvokeProvider,
        IExpandCollapseProvider
    {
        #region Attributes

        /// <summary>
        /// The UIA control type.
        /// </summary>
        protected override int UiaControlType => ControlType.SplitButton.Id;

        /// <summary>
        /// The UIA split button object.
        /// </summary>
        private IUiaSplitButton _uiaSplitButton;

        #endregion

        #region Constructors

        public UiaSplitButton(UiaItemContainer uiaParent, ISupportUia sourceItem, ISupportUiaContainer sourceContainer,
          IUiaSplitButton sourceSplitButton, string uiaName = null, System.Windows.Forms.Control itemControl = null)
          : base(uiaParent, sourceItem, sourceContainer, uiaName, itemControl)
        {
            // The split button object is required, because every pattern member dereferences it.
            _uiaSplitButton = sourceSplitButton;
        }

        public UiaSplitButton(UiaItemContainer uiaParent, System.Windows.Forms.Control rootControl, ISupportUia sourceItem, ISupportUiaContainer sourceContainer,
            IUiaSplitButton sourceSplitButton, string uiaName = null, System.Windows.Forms.Control itemControl = null)
            : base(uiaParent, rootControl, sourceItem, sourceContainer, uiaName, itemControl)
        {
            _uiaSplitButton = sourceSplitButton;
        }

        #endregion

        #region Methods

        public override object GetPatternProvider(int patternId)
        {
            if (patternId == ExpandCollapsePatternIdentifiers.Pattern.Id) { return this; }
            if (patternId == InvokePatternIdentifiers.Pattern.Id) { return this; }

            return null;
        }

        public void Invoke()
        {
            // InvokedEvent is raised after the button's Invoke returns, so an exception from
            // Invoke means no event is raised.
            _uiaSplitButton.Invoke();
            this.RaiseUiaEvent(InvokePatternIdentifiers.InvokedEvent);
        }

        public ExpandCollapseState ExpandCollapseState => _uiaSplitButton.ExpandCollapseState;

        public void Expand()
        {
            // Expand acts only from Collapsed. Any other state returns with no call and no event.
            if (_uiaSplitButton.ExpandCollapseState != ExpandCollapseState.Collapsed) { return; }

            var oldState = _uiaSplitButton.ExpandCollapseState;
            _uiaSplitButton.Expand();
            this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty, oldState, _uiaSplitButton.ExpandCollapseState));
        }

        public void Collapse()
        {
            // Collapse acts from any state other than Collapsed, so a button reporting LeafNode or
            // PartiallyExpanded is still asked to collapse.
            if (_uiaSplitButton.ExpandCollapseState == ExpandCollapseState.Collapsed) { return; }

            var oldState = _uiaSplitButton.ExpandCollapseState;
            _uiaSplitButton.Collapse();
            // The new state is read back after Collapse, so the event reports the state actually
            // reached.
            this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty, oldState, _uiaSplitButton.ExpandCollapseState));
        }

        #endregion
    }
}
