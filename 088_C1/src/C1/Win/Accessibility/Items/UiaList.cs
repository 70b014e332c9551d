/*
 * Exposes a list to UI Automation with the Selection pattern. It forwards selection queries
 * unchanged to the ISelectionProvider given at construction and adds only the pattern check.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace C1.Win.Accessibility.Items
{
    internal class UiaList : UiaItemContainer,
        ISelectionProvider
    {
        #region Attributes

        /// <summary>
        /// The UIA control type.
        /// </summary>
        protected override int UiaControlType => ControlType.List.Id;

        /// <summary>
        /// The selection provider.
        /// </summary>
        private ISelectionProvider _selectItem;

        #endregion

        #region Constructors


        public UiaList(UiaItemContainer uiaParent, ISupportUia sourceItem, ISupportUiaContainer sourceContainer,
          ISelectionProvider selectItem, string uiaName = null, System.Windows.Forms.Control itemControl = null)
          : base(uiaParent, sourceItem, sourceContainer, uiaName, itemControl)
        {
            // The selection provider is required, because every selection member dereferences it
            // without a null check.
            _selectItem = selectItem;
        }

        public UiaList(UiaItemContainer uiaParent, System.Windows.Forms.Control rootControl, ISupportUia sourceItem, ISupportUiaContainer sourceContainer,
            ISelectionProvider selectItem, string uiaName = null, System.Windows.Forms.Control itemControl = null)
            : base(uiaParent, rootControl, sourceItem, sourceContainer, uiaName, itemControl)
        {
            _selectItem = selectItem;
        }


        #endregion

        #region Methods

        public override object GetPatternProvider(int patternId)
        {
            // Selection is the only pattern offered. SelectionPattern.Pattern is the same
            // identifier as SelectionPatternIdentifiers.Pattern, which the other items use.
            if (patternId == SelectionPattern.Pattern.Id) { return this; }

            return null;
        }

        public bool CanSelectMultiple => _selectItem.CanSelectMultiple;

        public bool IsSelectionRequired => _selectItem.IsSelectionRequired;

        public IRawElementProviderSimple[] GetSelection()
        {
            // This class passes the provider's array through as is, without filtering or wrapping
            // it.
            return _selectItem.GetSelection();
        }

        #endregion
    }
}
