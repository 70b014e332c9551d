using System;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;

namespace GrapeCity.Win.Views
{
    internal class ScrollableEditorViewContainer : ScrollableContainer
    {
        public ScrollableEditorViewContainer() : this(new EditorView()) { }
        public ScrollableEditorViewContainer(EditorView editorView) { }
    }
}
