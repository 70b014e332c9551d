/*
 * A tree view that selects a node as soon as the mouse button goes down on it and cancels the
 * control's own mouse-driven selection.
 */
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win;

namespace GrapeCity.QuaveRen.Design.Controls
{
    internal class TreeViewEx : TreeView
    {
        public TreeViewEx()
        {
            Font = DefaultFontFactory.DefaultWinFormsFont;
            BeforeSelect += OnBeforeSelect;
        }

        private void OnBeforeSelect(object sender, TreeViewCancelEventArgs ea)
        {
            // Only mouse selections are cancelled; setting SelectedNode from code in OnMouseDown
            // is not a mouse action, so it still goes through.
            ea.Cancel = ea.Action == TreeViewAction.ByMouse;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            var node = GetNodeAt(e.X, e.Y);
            if (node?.IsSelected == false)
                SelectedNode = node;
            base.OnMouseDown(e);
        }
    }
}
