using System;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// The drop-down of a number editor (the calculator). The calculator settings decide the
    /// cursor over the open drop-down: GetFrameCursor is asked each time it opens.
    /// </summary>
    internal class NumberDropDownDialog : InputComboContainer.DropDownDialog
    {
        internal delegate Cursor GetFrameCursorDelegate();

        /// <summary>Asked for the cursor of the open drop-down; the default cursor when nobody answers.</summary>
        public event GetFrameCursorDelegate GetFrameCursor;

        public NumberDropDownDialog(IElement owner)
            : base(owner, false)
        {
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            if (this.HasFrame)
            {
                GetFrameCursorDelegate query = this.GetFrameCursor;
                this.Frame.Cursor = query != null ? query() : Cursors.Default;
            }
        }
    }
}
