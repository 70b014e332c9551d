/*
 * Represents a group (panel) item to UI Automation with the Group control type. It overrides no
 * pattern or property method, so everything else is inherited from UiaItemContainer.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace C1.Win.Accessibility.Items
{
    /// <summary>
    /// The uia group (panel) item.
    /// </summary>
    internal class UiaGroup : UiaItemContainer 
    {
        #region Attributes

        /// <summary>
        /// The UIA control type.
        /// </summary>
        protected override int UiaControlType => ControlType.Group.Id;

        #endregion

        #region Constructors

        /// <summary>
        /// The two constructors mirror the base ones, with and without an explicit root control,
        /// and add no state of their own.
        /// </summary>
        public UiaGroup(UiaItemContainer uiaParent, ISupportUia sourceItem, ISupportUiaContainer sourceContainer,
          string uiaName = null, System.Windows.Forms.Control itemControl = null)
          : base(uiaParent, sourceItem, sourceContainer, uiaName, itemControl)
        {
        }

        public UiaGroup(UiaItemContainer uiaParent, System.Windows.Forms.Control rootControl, ISupportUia sourceItem, ISupportUiaContainer sourceContainer,
            string uiaName = null, System.Windows.Forms.Control itemControl = null)
            : base(uiaParent, rootControl, sourceItem, sourceContainer, uiaName, itemControl)
        {
        }


        #endregion
    }
}
