/*
 * Tree view that draws three check box images for TriStateTreeNode items. A click on a node's
 * state image, or Space on the selected node, advances that node's check state. Both inputs go
 * through OnCustomCheck, which raises BeforeCheck, stops if the event is cancelled, advances the
 * node with UpdateState and then raises AfterCheck. The state image list is built when the handle
 * is created, unless one is already assigned.
 */
using System;
using System.Windows.Forms.VisualStyles;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	[ToolboxItem(false)]
    internal class TriStateTreeView : TreeView
    {
        #region ctor
        public TriStateTreeView()
            : base()
        {
        }
        #endregion 

        #region methods

        /// <summary>
        /// Draws the unchecked, checked and mixed images into one 16 by 16 bitmap and adds it after
        /// each drawing. Their order 0, 1, 2 matches the CheckState values the nodes use as
        /// StateImageIndex. With visual styles, the theme's check box parts are drawn. Without
        /// them, ControlPaint's mixed check box is drawn in the Normal, Checked and Pushed button
        /// states.
        /// </summary>
        protected internal virtual void CreateStateImages()
        {
            StateImageList = new ImageList();
            VisualStyleRenderer rendererChecked = null;
            if (VisualStyleRenderer.IsSupported)
            {
                rendererChecked = new VisualStyleRenderer(VisualStyleElement.Button.CheckBox.UncheckedNormal);
            }
            Rectangle rl = new Rectangle(0, 0, 16, 16);
            using (Bitmap bmp = new Bitmap(16, 16))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    if (rendererChecked == null)
                    {
                        ControlPaint.DrawMixedCheckBox(g, rl, System.Windows.Forms.ButtonState.Normal);
                    }
                    else
                    {
                        rendererChecked.SetParameters(VisualStyleElement.Button.CheckBox.UncheckedNormal);
                        rendererChecked.DrawBackground(g, rl);
                    }

                    // Color.Transparent is passed as the transparent color for the added image.
                    StateImageList.Images.Add(bmp, Color.Transparent);
                    if (rendererChecked == null)
                    {
                        ControlPaint.DrawMixedCheckBox(g, rl, System.Windows.Forms.ButtonState.Checked);
                    }
                    else
                    {
                        rendererChecked.SetParameters(VisualStyleElement.Button.CheckBox.CheckedNormal);
                        rendererChecked.DrawBackground(g, rl);
                    }

                    StateImageList.Images.Add(bmp, Color.Transparent);
                    if (rendererChecked == null)
                    {
                        ControlPaint.DrawMixedCheckBox(g, rl, System.Windows.Forms.ButtonState.Pushed);
                    }
                    else
                    {
                        rendererChecked.SetParameters(VisualStyleElement.Button.CheckBox.MixedNormal);
                        rendererChecked.DrawBackground(g, rl);
                    }
                    StateImageList.Images.Add(bmp, Color.Transparent);

                }
            }
        }

        protected virtual void OnCustomCheck(TriStateTreeNode node, TreeViewAction action)
        {
            // The cancel flag starts false. A BeforeCheck handler can set it to skip both the
            // state change and the AfterCheck event.
            TreeViewCancelEventArgs e = new TreeViewCancelEventArgs(node, false, action);
            OnBeforeCheck(e);

            if (e.Cancel)
            {
                return;
            }
            // A node that is not a TriStateTreeNode arrives as null from the as cast, so no state
            // changes, but AfterCheck is still raised.
            if (node != null)
            {
                node.UpdateState();
            }
            OnAfterCheck(new TreeViewEventArgs(node, action));
        }
        #endregion
        #region overrides 
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (StateImageList == null)
            {
                this.CreateStateImages();
            }
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only a press on the state image toggles the node. Presses elsewhere go straight on
            // to the base handling.
            TreeViewHitTestInfo e2 = base.HitTest(e.X, e.Y);
            if (e2.Node != null && e2.Location == TreeViewHitTestLocations.StateImage)
            {
                this.OnCustomCheck((e2.Node as TriStateTreeNode), TreeViewAction.ByMouse);
            }
            base.OnMouseDown(e);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            Keys keyCode = e.KeyCode;
            if (keyCode == Keys.Space)
            {
                if (base.StateImageList != null && base.SelectedNode != null)
                {
                    this.OnCustomCheck((base.SelectedNode as TriStateTreeNode), TreeViewAction.ByKeyboard);
                }
                // Space is marked handled whether or not a node was toggled.
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
        #endregion
    }
}
