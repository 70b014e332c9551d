/*
 * Lets the user edit the first legend of the chart preview and writes each change straight into
 * that legend object. Setting WizardForm binds the legend and loads its values into the controls.
 * After that, every control's event handler copies its new value back. The handlers dereference
 * _legend, so WizardForm must be set before the user edits anything.
 */
using System;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Chart.Designer;

namespace GrapeCity.QuaveRen.Chart.Wizard
{
	internal partial class WizardLegendPage : UserControl, IWizardControl
	{
		/// <summary>
		/// Legend being edited; null until WizardForm is assigned.
		/// </summary>
		private Legend _legend;
		public WizardLegendPage()
		{
			InitializeComponent();
			LocalizeComponent();
			comboBoxPosition.Items.Clear();
			// The nine alignments are wrapped so the list can show a description. The setter later
			// selects an entry through a new wrapper, so matching relies on ObjectWithDescription
			// equality.
			foreach(object p in new object[] { Alignment.TopLeft, Alignment.Top, Alignment.TopRight, 
													 Alignment.Left, Alignment.Center,	Alignment.Right, 
													 Alignment.BottomLeft, Alignment.Bottom, Alignment.BottomRight } )
				comboBoxPosition.Items.Add( new ObjectWithDescription( p, typeof(Alignment) ) );
		}

		public WizardForm WizardForm
		{
			set
			{
				// Only the first legend is edited; other legends are left unchanged.
				_legend = value.PreviewControl.Legends[0];

				toolBarFontLabels.InitFrom( _legend.LabelsFont );
				toolBarFontTitle.InitFrom( _legend.Header );
				toolBarFontFooter.InitFrom( _legend.Footer );

				textBoxTitle.Text = _legend.Header.Text;
				textBoxFooter.Text = _legend.Footer.Text;

				checkBoxDisplayLegend.Checked = _legend.Visible;
				comboBoxPosition.SelectedItem = new ObjectWithDescription( _legend.Alignment, typeof(Alignment) );
				// Detached while loading so that restoring DockInsideArea does not also overwrite
				// the legend's margins with 20.
				checkBoxLegendInside.CheckedChanged -= new System.EventHandler(this.checkBoxLegendInside_CheckedChanged);
				checkBoxLegendInside.Checked = _legend.DockInsideArea;
				checkBoxLegendInside.CheckedChanged += new System.EventHandler(this.checkBoxLegendInside_CheckedChanged);

				int rows = _legend.GridLayout.Rows;
				int columns = _legend.GridLayout.Columns;

				// Columns take precedence over rows: 3 columns and 2 rows select the column style.
				// Checking a radio button runs its handler, which resets both counts, so the
				// stored counts are applied afterwards.
				if ( columns != 0 )
					rbStyleColumn.Checked = true;
				else if ( rows != 0 )
					rbStyleRow.Checked = true;
				else rbStyleTable.Checked = true;

				nudRows.Value = rows;
				nudColumns.Value = columns;
			}
		}

		public void OnDatasourceChanged()
		{
		}

		private void checkBoxDisplayLegend_CheckedChanged(object sender, EventArgs e)
		{
			_legend.Visible = checkBoxDisplayLegend.Checked;
		}

		private void checkBoxLegendInside_CheckedChanged(object sender, EventArgs e)
		{
			_legend.DockInsideArea = checkBoxLegendInside.Checked;
            // Docking inside sets both margins to 20; unchecking leaves the margins as they are.
            if (_legend.DockInsideArea)
                _legend.MarginX = _legend.MarginY = 20;
        }

		private void comboBoxPosition_SelectedIndexChanged(object sender, EventArgs e)
		{
			ObjectWithDescription o = (ObjectWithDescription)comboBoxPosition.SelectedItem;
			_legend.Alignment = (Alignment)o.Item;
		}

		/// <summary>
		/// Column style fixes rows at 0 and columns at 1 or more. Minimums are set before values so
		/// that 0 and 1 are in range. Legend counts are written explicitly because ValueChanged
		/// fires only when a value actually changes.
		/// </summary>
		private void rbStyleColumn_CheckedChanged(object sender, EventArgs e)
		{
			nudColumns.Minimum = 1;
			nudRows.Minimum = 0;
			nudRows.Value = 0;
			nudColumns.Value = 1;
			nudColumns.Enabled = true;
			nudRows.Enabled = false;
			_legend.GridLayout.Rows = (int)nudRows.Value;
			_legend.GridLayout.Columns = (int)nudColumns.Value;
		}

		private void rbStyleRow_CheckedChanged(object sender, EventArgs e)
		{
			nudColumns.Minimum = 0;
			nudRows.Minimum = 1;
			nudColumns.Value = 0;
			nudRows.Value = 1;
			nudRows.Enabled = true;
			nudColumns.Enabled = false;
			_legend.GridLayout.Rows = (int)nudRows.Value;
			_legend.GridLayout.Columns = (int)nudColumns.Value;
		}

		/// <summary>
		/// Unlike the other styles, this handler updates the legend only through the ValueChanged
		/// handlers, so only a count that changes to 0 is written.
		/// </summary>
		private void rbStyleTable_CheckedChanged(object sender, EventArgs e)
		{
			nudColumns.Minimum = nudRows.Minimum = 0;
			nudColumns.Value = nudRows.Value = 0;
			nudRows.Enabled = nudColumns.Enabled = true;
		}

		private void nudRows_ValueChanged(object sender, EventArgs e)
		{
			_legend.GridLayout.Rows = (int)nudRows.Value;
		}

		private void nudColumns_ValueChanged(object sender, EventArgs e)
		{
			_legend.GridLayout.Columns = (int)nudColumns.Value;
		}

		private void textBoxTitle_TextChanged(object sender, EventArgs e)
		{
			Title title = _legend.Header;
			title.Text = ( sender as TextBox ).Text;
			// An empty header text hides the header; any other text shows it.
			title.Visible =  (title.Text != string.Empty);
		}

		private void textBoxFooter_TextChanged(object sender, EventArgs e)
		{
			Title title = _legend.Footer;
			title.Text = ( sender as TextBox ).Text;
			// The footer follows the same rule as the header: empty text hides it.
			title.Visible =  (title.Text != string.Empty);
		}
	}
}
