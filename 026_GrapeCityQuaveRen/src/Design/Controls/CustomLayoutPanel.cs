/*
 * Hides and re-shows child controls in a left group and a right group so that they don't overlap
 * as the panel changes. Each pass first hides controls at the inner ends of the groups while the
 * two innermost visible controls overlap, then shows hidden ones again while there is a gap. The
 * Priorities map decides which control gives way, and CanChangeVisibility lets derived classes
 * leave controls out.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.Controls
{
    [ToolboxItem(false)]
    internal class CustomLayoutPanel : UserControl
    {
        /// <summary>
        /// List order matters: hiding starts at the first visible entry here and at the last
        /// visible entry in LeftAnchorGroup, and showing runs in the reverse order.
        /// </summary>
        protected List<Control> RightAnchorGroup;
        protected List<Control> LeftAnchorGroup;
        /// <summary>
        /// Every control the getters can return needs an entry, because the handler reads it with
        /// the indexer and a missing key throws KeyNotFoundException.
        /// </summary>
        protected Dictionary<Control, int> Priorities;

        public CustomLayoutPanel()
        {
            InitializeComponent();
            RightAnchorGroup = new List<Control>();
            LeftAnchorGroup = new List<Control>();
            Priorities = new Dictionary<Control, int>();
            // Both events run the same pass, so the layout is redone on resize and when the panel
            // is shown.
            SizeChanged += OnSizeChanged;
            VisibleChanged += OnSizeChanged;
        }

        private void OnSizeChanged(object sender, EventArgs eventArgs)
        {
            // A hidden panel is skipped; VisibleChanged reruns the pass once it is shown.
            if (!Visible)
                return;

            Control ll;
            Control rr;
            bool nextCondition;
            do
            {
                ll = GetFirstLeft(true);
                rr = GetFirstRight(true);
                // Example: ll.Right 120 and rr.Left 100 overlap; with priorities 1 and 3, rr is
                // hidden. On a tie ll is hidden. Each step hides one control, so the loop ends.
                nextCondition = ll != null && rr != null && ll.Right > rr.Left;
                if (nextCondition)
                {
                    if (Priorities[ll] < Priorities[rr])
                        rr.Visible = false;
                    else
                        ll.Visible = false;
                }
            }
            while (nextCondition);

            do
            {
                ll = GetFirstLeft(false);
                rr = GetFirstRight(false);
                // The higher-priority (lower value) hidden control is shown first, and a tie shows
                // rr.
                nextCondition = ll != null && rr != null && ll.Right < rr.Left;
                if (nextCondition)
                {
                    if (Priorities[ll] < Priorities[rr])
                        ll.Visible = true;
                    else
                        rr.Visible = true;
                }
            }
            while (nextCondition);

            do
            {
                // Once one group has no hidden control left, this loop and the next restore the
                // other group's hidden controls one at a time against the opposite visible
                // control.
                ll = GetFirstLeft(false);
                rr = GetFirstRight(true);
                nextCondition = ll != null && rr != null && ll.Right < rr.Left;
                if (nextCondition)
                    ll.Visible = true;
            }
            while (nextCondition);

            do
            {
                ll = GetFirstLeft(true);
                rr = GetFirstRight(false);
                nextCondition = ll != null && rr != null && ll.Right < rr.Left;
                if (nextCondition)
                    rr.Visible = true;
            }
            while (nextCondition);
        }

        protected Control GetFirstRight(bool visible)
        {
            if (!visible)
                return RightAnchorGroup.LastOrDefault(c => CanChangeVisibility(c) && c.Visible == false);
            return RightAnchorGroup.FirstOrDefault(c => CanChangeVisibility(c) && c.Visible);
        }

        protected Control GetFirstLeft(bool visible)
        {
            if (!visible)
                return LeftAnchorGroup.FirstOrDefault(c => CanChangeVisibility(c) && c.Visible == false);
            return LeftAnchorGroup.LastOrDefault(c => CanChangeVisibility(c) && c.Visible);
        }

        /// <summary>
        /// Returning false removes a control from every getter, so the pass never hides, shows or
        /// measures it.
        /// </summary>
        protected virtual bool CanChangeVisibility(Control c)
        {
            return true;
        }
        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion

        #endregion
    }
}
