using C1.Win.Input.UIAutomation;

namespace C1.Win.Input.Base
{
    partial class C1DropDownControlBase
    {
        /// <summary>
        /// Returns  <see cref="C1.Win.Input.UIAutomation.UiaControl"/> for the C1DropDownControlBase.
        /// </summary>
        /// <returns><see cref="C1.Win.Input.UIAutomation.UiaControl"/> for C1DropDownControlBase.</returns>
        protected override UiaControl CreateUiaControl()
        {
            // No UI Automation control is supplied for this base; IsUiaEnabled also returns false.
            return null;
        }
    }
}
