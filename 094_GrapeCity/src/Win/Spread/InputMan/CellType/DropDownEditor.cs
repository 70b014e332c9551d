using System;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    public class DropDownEditor
    {
        internal DropDownEditor(ComboEditorView owner) { }
    }
}
