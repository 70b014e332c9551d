/*
 * Tracks which panel in a list is selected, by list position or by the DesignerTab value stored in
 * each panel's Tag. On every selection change it raises SelectionChanged and then makes only the
 * selected panel visible.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
	internal class DesignerTabController
	{
		public event EventHandler SelectionChanged;

		public DesignerTabController()
		{
			Panels = new List<Panel>();
		}

		private void FireSelectionChanged()
		{
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);

			// Handlers run before visibility is updated, and clearing the selection leaves every
			// panel's visibility as it was.
			if (SelectedPanel != null)
			{
				foreach (Panel panel in Panels)
					panel.Visible = panel == SelectedPanel;
			}
		}

		internal List<Panel> Panels { get; private set; }

		internal Panel SelectedPanel { get; private set; }

		internal int SelectedIndex
		{
			get { return (Panels != null && Panels.Contains(SelectedPanel)) ? Panels.IndexOf(SelectedPanel) : -1; }
			set {
				// Any index outside the list, such as -1 or Panels.Count, clears the selection and
				// fires the event even if nothing was selected before.
				if (value >= 0 && value < Panels.Count)
				{
					if (SelectedPanel != Panels[value])
					{
						SelectedPanel = Panels[value];
						FireSelectionChanged();
					}
				}
				else
				{
					SelectedPanel = null;
					FireSelectionChanged();
				}
			}
		}

		internal DesignerTab SelectedDesignerTab
		{
			get
			{
				return (SelectedPanel != null && SelectedPanel.Tag != null) ? (DesignerTab)SelectedPanel.Tag : (DesignerTab)(-1);
			}
			set
			{
				foreach (Panel panel in Panels)
				{
					if ((DesignerTab)panel.Tag == value)
					{
						if (SelectedPanel != panel)
						{
							SelectedPanel = panel;
							FireSelectionChanged();
						}
						return;
					}
				}

				// No panel's Tag matches the requested tab, so the selection is cleared.
				SelectedPanel = null;
				FireSelectionChanged();
			}
		}
	}
}
