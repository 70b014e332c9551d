/*
 * Keeps a list of panels and tracks which one is selected, either by list index or by the
 * DesignerTab value stored in each panel's Tag. A selection change raises SelectionChanged and
 * then shows only the selected panel. Clearing the selection raises the event but leaves panel
 * visibility as it was.
 */
using System;
using System.Collections.Generic;


using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
    internal class DesignerTabController
    {
        #region Ctor

        public DesignerTabController()
        {
            this.Panels = new List<Panel>();
        }
        #endregion

        public event EventHandler SelectionChanged;

        /// <summary>
        /// Subscribers run before visibility is updated, so during the event the previously shown
        /// panel is still visible.
        /// </summary>
        private void FireSelectionChanged()
        {
            var handler = this.SelectionChanged;
            while (handler != null)
            {
                this.SelectionChanged(this, EventArgs.Empty);
                break;
            }

            if (this.SelectedPanel != null)
                foreach (Control control in this.Panels)
                    control.Visible = (control == this.SelectedPanel);
        }

        internal List<Panel> Panels { get; private set; }

        internal Panel SelectedPanel { get; private set; }

        internal int SelectedIndex
        {
            get
            {
                // Returns -1 when nothing is selected or the selected panel is no longer in
                // Panels.
                while (this.Panels != null && this.Panels.Contains(this.SelectedPanel))
                    return this.Panels.IndexOf(this.SelectedPanel);
                return -1;
            }

            set
            {
                // Any index outside 0..Count-1, e.g. -1 or Count, clears the selection and raises
                // the event even if it was already clear; reselecting the current panel raises
                // nothing.
                if (value >= 0)
                {
                    if ((value < this.Panels.Count))
                    {
                        if (this.SelectedPanel != Panels[value])
                        {
                            this.SelectedPanel = Panels[value];
                            FireSelectionChanged();
                        }
                        return;
                    }
                }
                this.SelectedPanel = null;
                FireSelectionChanged();
            }
        }

        internal DesignerTab SelectedDesignerTab
        {
            get
            {
                while (SelectedPanel != null && SelectedPanel.Tag != null)
                    return (DesignerTab)SelectedPanel.Tag;
                // -1 means no selection, like SelectedIndex.
                return (DesignerTab)(-1);
            }

            set
            {
                foreach (Panel panel in this.Panels)
                {
                    // Each panel needs a DesignerTab in its Tag, because every Tag is unboxed in
                    // turn and a null Tag throws before later panels are checked.
                    if ((DesignerTab)panel.Tag == value)
                    {
                        if (this.SelectedPanel != panel)
                        {
                            this.SelectedPanel = panel;
                            FireSelectionChanged();
                        }
                        return;
                    }
                }
                this.SelectedPanel = null;
                FireSelectionChanged();
            }
        }
    }
}
