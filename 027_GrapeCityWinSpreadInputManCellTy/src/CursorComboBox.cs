/*
 * Combo box editor for Cursor values that starts on the default cursor.
 */
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design {
    internal class CursorComboBox : TypeEditor, IInnerError {
        public CursorComboBox()
            : base(typeof(Cursor))
        {
            Value = Cursors.Default;
        }
    }
}
