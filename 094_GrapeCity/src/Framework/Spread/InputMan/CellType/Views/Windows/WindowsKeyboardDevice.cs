/*
 * Supplies keyboard state for an element container on Windows Forms. Modifier keys come from
 * Control.ModifierKeys. Focus queries and requests go to the owner when it is a Control, and a
 * FrameElementContainer owner uses its own Focus.
 */
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows
{
    class WindowsKeyboardDevice : ElementKeyboardDevice
    {
        #region Properties

        public override Keys Modifiers
        {
            get
            {
                return Control.ModifierKeys;
            }
        }

        public override bool Focused
        {
            get
            {
                // An owner that is not a Control always reports unfocused.
                return this.Owner is Control && ((Control)this.Owner).Focused;
            }
        }

        #endregion

        #region Constructors

        public WindowsKeyboardDevice(IElementContainer owner)
            : base(owner)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// FrameElementContainer is checked first so its own Focus is used. Any other owner that is
        /// not a Control returns false.
        /// </summary>
        public override bool Focus()
        {
            if (this.Owner is FrameElementContainer)
            {
                return ((FrameElementContainer)this.Owner).Focus();
            }
            return this.Owner is Control && ((Control)this.Owner).Focus();
        }

        #endregion
    }
}
