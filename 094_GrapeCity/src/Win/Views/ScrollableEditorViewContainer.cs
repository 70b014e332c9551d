using System;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;

namespace GrapeCity.Win.Views
{
    using CellScrollBarMode = GrapeCity.Win.Spread.InputMan.CellType.ScrollBarMode;
    using FrameworkScrollBarMode = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBarMode;

    /// <summary>
    /// Scrolls an editor view: ScrollBars says which bars the editor may show, ScrollBarMode how they show (the
    /// framework container's mode of the same name); a bar not named stays hidden.
    /// </summary>
    internal class ScrollableEditorViewContainer : ScrollableContainer
    {
        private ScrollBars _scrollBars = ScrollBars.None;
        private CellScrollBarMode _scrollBarMode = CellScrollBarMode.Fixed;

        public ScrollableEditorViewContainer() : this(new EditorView()) { }

        public ScrollableEditorViewContainer(EditorView editorView)
        {
            AssignContent(editorView);
            UpdateScrollBarModes();
        }

        public ScrollBars ScrollBars
        {
            get { return _scrollBars; }
            set
            {
                if (_scrollBars == value)
                    return;
                _scrollBars = value;
                UpdateScrollBarModes();
            }
        }

        public CellScrollBarMode ScrollBarMode
        {
            get { return _scrollBarMode; }
            set
            {
                if (_scrollBarMode == value)
                    return;
                _scrollBarMode = value;
                UpdateScrollBarModes();
            }
        }

        private void UpdateScrollBarModes()
        {
            FrameworkScrollBarMode mode = (FrameworkScrollBarMode)Enum.Parse(typeof(FrameworkScrollBarMode), _scrollBarMode.ToString());
            HorizontalScrollBarMode = (_scrollBars & ScrollBars.Horizontal) != 0 ? mode : FrameworkScrollBarMode.Hidden;
            VerticalScrollBarMode = (_scrollBars & ScrollBars.Vertical) != 0 ? mode : FrameworkScrollBarMode.Hidden;
        }
    }
}
