/*
 * Tree node with three check states whose state image mirrors its state, and which keeps checks
 * consistent along the tree. Setting Checked or Unchecked pushes that state down to all child
 * nodes and recomputes the parent. A parent whose children disagree becomes Indeterminate, along
 * with the chain of TriStateTreeNode ancestors above it. The _synchornizable flag keeps the
 * propagation from echoing back: a node clears it on itself while pushing to its children, and
 * clears it on its parent while recomputing that parent. UpdateState supplies the toggle cycle
 * used by the tree view.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class TriStateTreeNode : TreeNode
    {
        /// <summary>
        /// Starts Indeterminate so that the constructors' switch to Unchecked passes the change
        /// check and sets the state image.
        /// </summary>
        private CheckState _checkState = CheckState.Indeterminate;
        private bool _synchornizable = true;

        #region ctor
        public TriStateTreeNode()
            : base()
        {
            this.Initiation();
        }
        public TriStateTreeNode(string text)
            : base(text)
        {
            this.Initiation();
        }
        private void Initiation()
        {
            CheckState = CheckState.Unchecked;
        }
        #endregion
        #region properties
        public bool Checked
        {
            get
            {
                return (_checkState == CheckState.Checked);
            }
            set
            {
                CheckState = ((!value) ? CheckState.Unchecked : CheckState.Checked);
            }
        }
        [DefaultValue(CheckState.Unchecked)]
        public CheckState CheckState
        {
            get
            {
                return _checkState;
            }
            set
            {
                if (_checkState != value)
                {
                    // BeginUpdate and EndUpdate around the change hold off repainting while the
                    // cascade runs.
                    if (base.TreeView != null)
                    {
                        base.TreeView.BeginUpdate();
                    }
                    _checkState = value;
                    // The CheckState values Unchecked 0, Checked 1 and Indeterminate 2 index the
                    // three images in the tree view's state image list.
                    StateImageIndex = (int)value;
                    // Indeterminate only comes from a recomputation, so it is not pushed to
                    // children.
                    if (_synchornizable && _checkState != CheckState.Indeterminate)
                    {
                        SynchronizeCheckState();
                    }
                    if (base.TreeView != null)
                    {
                        base.TreeView.EndUpdate();
                    }
                }
            }
        }
        #endregion

        protected internal void SynchronizeCheckState()
        {
            // Cleared while the children are set, so each child's own synchronization sees this
            // node as busy and skips recomputing it.
            _synchornizable = false;
            if (Nodes != null)
            {
                bool @checked = Checked;
                foreach (TriStateTreeNode xtreeNodeEx in Nodes)
                {
                    xtreeNodeEx.Checked = @checked;
                }
            }
            if (Parent is TriStateTreeNode)
            {
                TriStateTreeNode parentNode = (TriStateTreeNode)Parent;
                if (parentNode._synchornizable)
                {
                    parentNode._synchornizable = false;
                    bool allChecked = true;
                    bool allUnchecked = true;
                    bool hasChecked = false;
                    bool hasUnchecked = false;
                    // Stops at the first Indeterminate child, or as soon as both a checked and an
                    // unchecked child have been seen. For example, children Checked and Unchecked
                    // count as mixed, and the parent becomes Indeterminate.
                    foreach (TriStateTreeNode xtreeNodeEx2 in parentNode.Nodes)
                    {
                        if (xtreeNodeEx2.CheckState == CheckState.Indeterminate)
                        {
                            hasUnchecked = true;
                            hasChecked = true;
                            break;
                        }
                        if (xtreeNodeEx2.Checked)
                        {
                            allUnchecked = false;
                            hasChecked = true;
                        }
                        else
                        {
                            allChecked = false;
                            hasUnchecked = true;
                        }
                        if (hasChecked && hasUnchecked)
                        {
                            break;
                        }
                    }
                    if (hasUnchecked && hasChecked)
                    {
                        parentNode.CheckState = CheckState.Indeterminate;
                        parentNode._synchornizable = true;
                        // Climbs through consecutive TriStateTreeNode ancestors and marks each one
                        // Indeterminate, since one mixed group makes every group above it mixed.
                        while (parentNode.Parent != null && parentNode.Parent is TriStateTreeNode)
                        {
                            parentNode = (TriStateTreeNode)parentNode.Parent;
                            parentNode.CheckState = CheckState.Indeterminate;
                            parentNode._synchornizable = true;
                        }
                    }
                    else if (allChecked)
                    {
                        // The flag is set again before the assignment so the parent's setter runs
                        // its own synchronization, which carries the result further up.
                        parentNode._synchornizable = true;
                        parentNode.CheckState = CheckState.Checked;
                    }
                    else if (allUnchecked)
                    {
                        parentNode._synchornizable = true;
                        parentNode.CheckState = CheckState.Unchecked;
                    }

                    parentNode._synchornizable = true;
                }
            }
            _synchornizable = true;
        }

        public void UpdateState()
        {
            // Checked goes to Unchecked; Unchecked and Indeterminate both go to Checked.
            switch (this._checkState)
            {
                case CheckState.Checked:
                    this.CheckState = CheckState.Unchecked;
                    return;
                case CheckState.Unchecked:
                    this.CheckState = CheckState.Checked;
                    return;
                case CheckState.Indeterminate:
                    this.CheckState = CheckState.Checked;
                    return;
                default:
                    break;
            }
        }
    }
}
