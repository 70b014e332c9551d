/*
 * Builds a drop-down border that holds an editor view wrapped in a scrollable container. The
 * constructor adds the container. Creating the container first creates a DropDownEditorView
 * through EditorView, so both exist once construction ends.
 */
using FpUITheme = GrapeCity.Framework.Spread.InputMan.CellType.Views.UITheme;
using FpControlStyles = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles;
using GcTheme = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.Theme;

namespace GrapeCity.Win.Views
{
    internal class DropDownEditorContainerView : DropDownBorder
    {
        EditorView _editorView;
        ScrollableEditorViewContainer _scrollableContainer;

        public DropDownEditorContainerView()
        {
            Children.Add(ScrollableContainer);
        }

        public EditorView EditorView
        {
            get
            {
                if (_editorView == null)
                {
                    _editorView = new DropDownEditorView();
                }
                return _editorView;
            }
        }

        public ScrollableEditorViewContainer ScrollableContainer
        {
            get
            {
                if (_scrollableContainer == null)
                    _scrollableContainer = new ScrollableEditorViewContainer(EditorView);
                return _scrollableContainer;
            }
        }
        /// <summary>
        /// Reads the field directly, skipping the lazy creation in EditorView. The field is already
        /// set, because the constructor built the container and that created the editor view.
        /// </summary>
        internal EditorView GetEditorView()
        {
            return _editorView;
        }
    }
}
