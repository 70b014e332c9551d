using System;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using Control = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;

namespace GrapeCity.Win.Views
{
    internal partial class EditorView : Control, ITextEditor, ITouchEditor, IAutoCompleteEditor
    {
    }
}
