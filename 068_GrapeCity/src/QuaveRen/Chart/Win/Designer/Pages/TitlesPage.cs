/*
 * A property page that edits one chart Title at a time. The host passes in the collection editor
 * and chart control through the setters, and setting Control rebuilds the dock-area list.
 * OnSelectionChange copies the selected title into the controls and enables the page only when the
 * item is a Title. The control event handlers then write each edit back to currentTitle. The
 * dock-to combo always holds the "(none)" string at index 0, followed by the chart's areas, so
 * choosing "(none)" gives a null area through the `as ChartArea` cast.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using GrapeCity.QuaveRen.Chart.Win.Support;

#endregion

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Pages
{
    internal partial class TitlesPage : UserControl, IDesignerItemHost
	{
		private const string CCHARTAREA_NONE = "(none)";

        #region IDesignerItemHost members

        /// <summary>
        /// The page does not use the form, so the value is discarded.
        /// </summary>
        public ChartDesignerForm Form
        { set { } }

        public CollectionEditor CollMgr
        {
            set { this.collMgr = value; }
        }

        /// <summary>
        /// Setting the chart refills the dock-to combo at once, so its list matches the new chart's
        /// areas.
        /// </summary>
        public SharpGraph Control
        {
            set
            {
                this.graphControl = value;
                this.ReloadAreaList();
            }
        }

        public void OnCollectionChange(CollectionType type)
        {
            if (type == CollectionType.ChartAreas)
                this.ReloadAreaList();
        }

        /// <summary>
        /// currentTitle is assigned before any control is set, because setting a control runs its
        /// change handler, and that handler writes back to currentTitle. The page stays disabled
        /// while anything other than a Title is selected.
        /// </summary>
        public void OnSelectionChange(object selectedItem)
        {
            this.currentTitle = (selectedItem as Title);
            this.Enabled = (currentTitle != null);
            if (this.currentTitle != null)
            {
                cbVisible.Checked = currentTitle.Visible;
                this.textBoxName.Text = currentTitle.Name;
                this.textBoxCaption.Text = currentTitle.Text;
                this.tbarFont.InitFrom(currentTitle);
                this.toolBarBackdrop.AttachObject(currentTitle.Backdrop);
                this.toolBarBorder.AttachObject(currentTitle.Border);

                // A fresh wrapper is built for the lookup. The combo holds one wrapper per
                // DockType value, built in the constructor.
                this.comboBoxDockAlign.SelectedItem = new UiHelpers.TypedValueWrapper(currentTitle.Docking, typeof(DockType));
                // If the area is not in the list, the combo falls back to "(none)". When that
                // changes the index, the dock-to handler sets the title's DockArea to null.
                if (currentTitle.DockArea != null && comboBoxDockTo.Items.Contains(currentTitle.DockArea))
                    this.comboBoxDockTo.SelectedItem = currentTitle.DockArea;
                else
                    this.comboBoxDockTo.SelectedIndex = 0;
            }
        }

        public void OnItemAddEvent(out object newItem)
        {
            Title newTitle = new Title();
            newTitle.Name = UiHelpers.GetUniqueItemName("Title", collMgr);
            newTitle.Text = newTitle.Name;
            newTitle.Visible = true;
            newItem = newTitle;
        }

        /// <summary>
        /// Returns true for an empty list. Otherwise it returns false unless the last item is a
        /// Title, in which case that item becomes the editor's selection.
        /// </summary>
        public bool ActivateItem(ArrayList parentCollection)
        {
            int count = parentCollection.Count;
            if (count != 0)
            {
                if (parentCollection[count - 1].GetType() != typeof(Title))
                    return false;
                if (collMgr != null)
                    collMgr.SelectedItem = parentCollection[count - 1];
            }
            return true;
        }

        #endregion IDesignerItemHost members

        /// <summary>
        /// The title's area is read before the items are cleared, so it is still known after the
        /// combo's selection is reset. With no chart set, only "(none)" is listed and no selection
        /// is made.
        /// </summary>
        public void ReloadAreaList()
        {
            ChartArea selectedItem = null;
            if (this.currentTitle != null)
                selectedItem = this.currentTitle.DockArea;

            comboBoxDockTo.Items.Clear();
            comboBoxDockTo.Items.Add(CCHARTAREA_NONE);
            if (this.graphControl != null)
            {
                foreach (object area in this.graphControl.ChartAreas)
                    comboBoxDockTo.Items.Add(area);

                if (selectedItem != null
                    && this.graphControl.ChartAreas.Contains(selectedItem))
                    comboBoxDockTo.SelectedItem = selectedItem;
                else
                    comboBoxDockTo.SelectedIndex = 0;
            }
        }

        #region _controls event handlers_

        /// <summary>
        /// The name is committed only when the box is validated (on leaving it), while the caption
        /// below is written on every text change.
        /// </summary>
        private void textBoxName_Validated(object sender, System.EventArgs e)
		{
			this.currentTitle.Name = ((TextBox)sender).Text;
            if (this.collMgr != null)
                this.collMgr.UpdateItemName(currentTitle);
		}

		private void textBoxCaption_TextChanged(object sender, System.EventArgs e)
		{
			this.currentTitle.Text = ((TextBox)sender).Text;
            if (collMgr != null)
                collMgr.UpdateItemName(currentTitle);
		}

		private void comboBoxDockAlign_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            UiHelpers.TypedValueWrapper dock = (UiHelpers.TypedValueWrapper)this.comboBoxDockAlign.SelectedItem;
            this.currentTitle.Docking = (DockType)dock.Value;
        }

        /// <summary>
        /// A non-area item (the "(none)" string) casts to null and clears DockArea. The comparison
        /// skips reassigning an unchanged area.
        /// </summary>
        private void comboBoxDockTo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            ChartArea area = comboBoxDockTo.SelectedItem as ChartArea;
            if (this.currentTitle != null
                && this.currentTitle.DockArea != area)
				this.currentTitle.DockArea = area;
		}

		private void cbVisible_CheckedChanged(object sender, System.EventArgs e)
		{
			if (currentTitle != null)
			{
                currentTitle.Visible = ((CheckBox)sender).Checked;
			}
        }
        #endregion _controls event handlers_


        #region ctor
        /// <summary>
        /// InitializeComponent must run first, because LocalizeComponent sets Text on the controls
        /// it creates. The page starts disabled until a Title is selected.
        /// </summary>
        public TitlesPage()
        {
            this.InitializeComponent();
            this.LocalizeComponent();
            Enabled = false;

            comboBoxDockAlign.Items.Clear();
            foreach (DockType dock in Enum.GetValues(typeof(DockType)))
                comboBoxDockAlign.Items.Add(new UiHelpers.TypedValueWrapper(dock, typeof(DockType)));
        }
        #endregion ctor

        #region _data members_
        /// <summary>
        /// Null means no title is selected. graphControl and collMgr stay null until the host sets
        /// them.
        /// </summary>
        private Title currentTitle = null;

		// members, initialized outside
		private SharpGraph graphControl;
		private CollectionEditor collMgr;
        #endregion
    }
}
