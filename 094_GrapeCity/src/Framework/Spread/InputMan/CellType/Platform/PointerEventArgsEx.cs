using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Platform
{
    /// <summary>
    /// A pointer (touch or mouse) going down or up on a control: where on the screen, and on which control.
    /// </summary>
    internal class PointerEventArgsEx : EventArgs
    {
        public PointerEventArgsEx(Point position, Control targetControl)
        {
            Position = position;
            TargetControl = targetControl;
        }

        /// <summary>
        /// The pointer's position in screen coordinates.
        /// </summary>
        public Point Position { get; private set; }

        /// <summary>
        /// The control the pointer is on.
        /// </summary>
        public Control TargetControl { get; private set; }
    }
}
