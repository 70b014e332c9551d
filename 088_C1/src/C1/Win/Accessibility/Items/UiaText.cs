/*
 * Exposes a text label to UI Automation as an item with the Text control type. It offers no
 * patterns of its own and overrides only one property.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace C1.Win.Accessibility.Items
{
    internal class UiaText : UiaItem
    {
        #region Attributes

        /// <summary>
        /// The UIA control type.
        /// </summary>
        protected override int UiaControlType => ControlType.Text.Id;

        #endregion

        #region Constructors

        /// <summary>
        /// The two constructors differ only in whether a root control is passed to the base.
        /// </summary>
        public UiaText(UiaItemContainer uiaParent, ISupportUia sourceItem, string uiaName = null, System.Windows.Forms.Control itemControl = null)
          : base(uiaParent, sourceItem, uiaName, itemControl) { }

        public UiaText(UiaItemContainer uiaParent, ISupportUia sourceItem, System.Windows.Forms.Control rootControl, string uiaName = null, System.Windows.Forms.Control itemControl = null)
            : base(uiaParent, sourceItem, rootControl, uiaName, itemControl) { }


        #endregion

        #region Methods

        public override object GetPropertyValue(int propertyId)
        {
            // Always reports the element as not keyboard focusable. Every other property id falls
            // through to UiaItem.
            if (propertyId == AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id) { return false; }

            return base.GetPropertyValue(propertyId);
        }

        #endregion
    }
}
