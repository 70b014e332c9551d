/*
 * Exposes a tab to UI Automation with the SelectionItem pattern. It forwards selection state and
 * selection actions to the ISelectionItemProvider given at construction.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace C1.Win.Accessibility.Items
{
    internal class UiaTabItem : UiaItemContainer,
        ISelectionItemProvider
    {
        #region Attributes

        /// <summary>
        /// The UIA control type.
        /// </summary>
        protected override int UiaControlType => ControlType.TabItem.Id;

        /// <summary>
        /// The selection provider.
        /// </summary>
        private ISelectionItemProvider _selectItem;

        #endregion

        #region Constructors

        public UiaTabItem(UiaItemContainer uiaParent, ISupportUia sourceItem, ISupportUiaContainer sourceContainer,
            ISelectionItemProvider selectItem, string uiaName = null, System.Windows.Forms.Control itemControl = null)
            : base(uiaParent, sourceItem, sourceContainer, uiaName, itemControl)
        {
            // The selection provider is required, because every SelectionItem member dereferences
            // it.
            _selectItem = selectItem;
        }

        public UiaTabItem(UiaItemContainer uiaParent, System.Windows.Forms.Control rootControl, ISupportUia sourceItem, ISupportUiaContainer sourceContainer,
            ISelectionItemProvider selectItem, string uiaName = null, System.Windows.Forms.Control itemControl = null)
            : base(uiaParent, rootControl, sourceItem, sourceContainer, uiaName, itemControl)
        {
            _selectItem = selectItem;
        }

        #endregion

        #region Methods

        public override object GetPatternProvider(int patternId)
        {
            // SelectionItem is the only pattern offered, and it is offered regardless of the
            // provider.
            if (patternId == SelectionItemPatternIdentifiers.Pattern.Id) { return this; }

            return null;
        }

        /// <summary>
        /// The selection container and the selected state are read from the provider on each
        /// access.
        /// </summary>
        public IRawElementProviderSimple SelectionContainer => _selectItem.SelectionContainer;

        public bool IsSelected => _selectItem.IsSelected;

        public void AddToSelection()
        {
            // Unlike UiaListItem, these actions only forward to the provider; this class raises no
            // SelectionItem events itself.
            _selectItem.AddToSelection();
        }

        public void RemoveFromSelection()
        {
            _selectItem.RemoveFromSelection();
        }

        public void Select()
        {
            _selectItem.Select();
            
        }

        #endregion
    }
}
