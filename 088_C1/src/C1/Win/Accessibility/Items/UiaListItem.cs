/*
 * Exposes a list entry to UI Automation with selection, and optionally with scroll-into-view and
 * invoke, each forwarded to a provider passed at construction. The selection provider is required
 * and always offered. Scroll and invoke are offered only when their providers exist. After the
 * selection provider acts, each selection action raises the matching SelectionItem event.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace C1.Win.Accessibility.Items
{
    internal class UiaListItem : UiaItem,
        IScrollItemProvider,
        ISelectionItemProvider,
        IInvokeProvider
    {
        #region Attributes

        /// <summary>
        /// The UIA control type.
        /// </summary>
        protected override int UiaControlType => ControlType.ListItem.Id;

        /// <summary>
        /// The scroll into view provider.
        /// </summary>
        private IScrollItemProvider _scrollItem;

        /// <summary>
        /// The selection provider.
        /// </summary>
        private ISelectionItemProvider _selectItem;

        /// <summary>
        /// The invoke provider.
        /// </summary>
        private IInvokeProvider _invokeItem;

        #endregion

        #region Constructors

        public UiaListItem(UiaItemContainer uiaParent, ISupportUia sourceItem, ISelectionItemProvider selectItem,
            IScrollItemProvider scrollItem = null, IInvokeProvider invokeItem = null, string uiaName = null, System.Windows.Forms.Control itemControl = null)
            : base(uiaParent, sourceItem, uiaName, itemControl)
        {
            // The constructor takes the arguments in a different order from the fields: selectItem
            // is required, while scrollItem and invokeItem default to null.
            _scrollItem = scrollItem;
            _selectItem = selectItem;
            _invokeItem = invokeItem;
        }

        public UiaListItem(UiaItemContainer uiaParent, ISupportUia sourceItem, System.Windows.Forms.Control rootControl, ISelectionItemProvider selectItem,
            IScrollItemProvider scrollItem = null, IInvokeProvider invokeItem = null, string uiaName = null, System.Windows.Forms.Control itemControl = null)
            : base(uiaParent, sourceItem, rootControl, uiaName, itemControl)
        {
            _scrollItem = scrollItem;
            _selectItem = selectItem;
            _invokeItem = invokeItem;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns this only for patterns that have a backing provider. SelectionItem is offered
        /// unconditionally.
        /// </summary>
        public override object GetPatternProvider(int patternId)
        {
            if (_invokeItem != null && patternId == InvokePatternIdentifiers.Pattern.Id) { return this; }
            if (_scrollItem != null && patternId == ScrollItemPatternIdentifiers.Pattern.Id) { return this; }
            if (patternId == SelectionItemPatternIdentifiers.Pattern.Id) { return this; }

            return null;
        }

        public void ScrollIntoView()
        {
            // The null-conditional calls make ScrollIntoView and Invoke do nothing when no
            // provider was given, which matches GetPatternProvider not offering those patterns.
            _scrollItem?.ScrollIntoView();
        }

        public void Invoke()
        {
            _invokeItem?.Invoke();
        }

        public bool IsSelected  => _selectItem.IsSelected;

        public IRawElementProviderSimple SelectionContainer => _selectItem.SelectionContainer;

        public void AddToSelection()
        {
            _selectItem.AddToSelection();
            // The event is raised only after the provider call returns, so an exception from the
            // provider means no event is raised.
            this.RaiseUiaEvent(SelectionItemPattern.ElementAddedToSelectionEvent);
        }

        public void RemoveFromSelection()
        {
            _selectItem.RemoveFromSelection();
            this.RaiseUiaEvent(SelectionItemPattern.ElementRemovedFromSelectionEvent);
        }

        public void Select()
        {
            _selectItem.Select();
            // ElementSelectedEvent is raised on every call, even when the item was already
            // selected.
            this.RaiseUiaEvent(SelectionItemPattern.ElementSelectedEvent);
        }

        #endregion
    }
}
