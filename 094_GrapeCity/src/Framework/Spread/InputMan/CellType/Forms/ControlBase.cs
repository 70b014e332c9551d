/*
 * Makes a control treat every key as input except Tab and the four arrow keys, which are left to
 * normal dialog navigation; character input keeps the base behavior.
 */
using System.Windows.Forms;
using System.Diagnostics;
using Debug = System.Diagnostics.Debug;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using GrapeCity.Framework.Spread.InputMan.CellType.Input;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Forms
{
    public class ControlBase : ElementContainerControl
    {
        protected override bool IsInputKey(Keys keyData)
        {
            // The 0xffff mask drops the modifier bits, so Shift+Tab or Ctrl+Left are also
            // non-input, the same as plain Tab or Left.
            if (((int)keyData & 0xffff) == (int)Keys.Tab)
                return false;

            if (((int)keyData & 0xffff) == (int)Keys.Up)
                return false;

            if (((int)keyData & 0xffff) == (int)Keys.Down)
                return false;

            if (((int)keyData & 0xffff) == (int)Keys.Left)
                return false;

            if (((int)keyData & 0xffff) == (int)Keys.Right)
                return false;

            return true;
        }

        protected override bool IsInputChar(char charCode)
        {
            return base.IsInputChar(charCode);
        }
    }
}
