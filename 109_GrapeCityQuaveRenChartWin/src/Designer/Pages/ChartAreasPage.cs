/*
 * Edits one selected chart area: its name, its view properties through the toolbar, and the
 * visibility and width of its three walls. The owner hands in a collection editor through CollMgr
 * and reports selection through OnSelectionChange. The page is enabled only while the selection is
 * a ChartArea, and it copies that area's values into its controls. Control events then write
 * straight back into the same area. OnItemAddEvent builds new areas whose names are resolved
 * against the editor.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Pages
{
	internal partial class ChartAreasPage : UserControl, IDesignerPage
	{
		#region Variables

		/// <summary>
		/// Set through CollMgr and used to resolve new names, select activated items and refresh
		/// renamed items; it may be null, so each use checks first.
		/// </summary>
		private CollectionEditor collMgr;

		/// <summary>
		/// Null means nothing is being edited; every event handler writes into this area.
		/// </summary>
		private ChartArea _currentArea;

		#endregion //Variables

		#region Constructor
		public ChartAreasPage()
		{
			InitializeComponent();
			this.textBoxName.BringToFront();
			this.Font = DefaultFontFactory.DefaultWinFormsFont;
			this.LocalizeComponent();
			// Stays disabled until OnSelectionChange receives a ChartArea.
			this.Enabled = false;

		}

		private void LocalizeComponent()
		{
			this.labelName.Text = strings.AreasPageAreaName;
			this.panel2.Text = strings.AreasPageViewProperties;
			label1.Text = strings.AreasPageShowWalls;
			label2.Text = strings.AreasPageShowXYAxisWall;
			label3.Text = strings.AreasPageShowXZAxisWall;
			checkBoxWallXZ.Text = strings.AreasPageWallXZShow;
			checkBoxWallXY.Text = strings.AreasPageWallXYShow;
			checkBoxWallYZ.Text = strings.AreasPageWallYZShow;
			groupBox1.Text = strings.AreasPageYZAxisWall;
			groupBox2.Text = strings.AreasPageXYAxisWall;
			groupBox3.Text = strings.AreasPageXZAxisWall;
			this.panelWallsProperties.Text = strings.AreasPageWalls;
		}

		#endregion // Constructor

		#region Interface Members

		#region IPage Members

		public CollectionEditor CollMgr
		{
			set { collMgr = value; }
		}


		public ChartDesignerForm Form
		{
			// The form passed in is ignored, as is the control below.
			set { }
		}

		public SharpGraph Control
		{
			set { }
		}


		public void OnCollectionChange(CollectionType type)
		{
		}

		public void OnSelectionChange(Object selectedItem)
		{
			// Reselecting the same reference, including null after null, leaves the controls as
			// they are.
			if (selectedItem == _currentArea)
				return;

			// Assigned before the controls are filled, because setting Checked and Value raises
			// their change handlers, which then write the same values into this new area.
			_currentArea = selectedItem as ChartArea;

			this.Enabled = (_currentArea != null);

			// if we are disabling don't bother trying to update anything
			if (_currentArea != null)
			{
				this.textBoxName.Text = _currentArea.Name;
				toolBarViewProperties.InitFrom(_currentArea);
				checkBoxWallXY.Checked = _currentArea.WallXY.Visible;
				checkBoxWallXZ.Checked = _currentArea.WallXZ.Visible;
				checkBoxWallYZ.Checked = _currentArea.WallYZ.Visible;
				nudWallWidthXY.Value = (decimal)_currentArea.WallXY.Width;
				nudWallWidthXZ.Value = (decimal)_currentArea.WallXZ.Width;
				nudWallWidthYZ.Value = (decimal)_currentArea.WallYZ.Width;
			}
		}

		public void OnItemAddEvent(out Object newItem)
		{
			ChartArea rv = new ChartArea(true);
			rv.Name = ChartUtilities.ResolveItemName(strings.AreasPageNewAreaName, collMgr);
			newItem = rv;
		}

		public bool ActivateItem(System.Collections.ArrayList parentCollection)
		{

			// Only the last entry is examined. For [Series, ChartArea] it selects the area,
			// removes it and returns true. For [ChartArea, Series] it returns false. An empty list
			// returns true.
			for (int i = parentCollection.Count; i > 0; i--)
			{
				if (parentCollection[i - 1].GetType() == typeof(ChartArea))
				{
					if (collMgr != null)
						collMgr.SelectedItem = parentCollection[i - 1];
					parentCollection.RemoveAt(i - 1);
					break;
				}
				else // nothing was selected so return false so owner can deactivate
					return false;
			}

			return true;
		}

		#endregion //IPage Members

		#endregion // Interface Members

		#region Event Handlers
		private void textBoxName_Validated(object sender, EventArgs e)
		{
			_currentArea.Name = (sender as TextBox).Text;
			if (collMgr != null)
				collMgr.UpdateItemName(_currentArea);
		}

		private void checkBoxWallYZ_CheckedChanged(object sender, EventArgs e)
		{
			this._currentArea.WallYZ.Visible = (sender as CheckBox).Checked;
		}

		private void checkBoxWallXY_CheckedChanged(object sender, EventArgs e)
		{
			this._currentArea.WallXY.Visible = (sender as CheckBox).Checked;
		}

		private void checkBoxWallXZ_CheckedChanged(object sender, EventArgs e)
		{
			this._currentArea.WallXZ.Visible = (sender as CheckBox).Checked;
		}

		private void nudWallWidthYZ_ValueChanged(object sender, EventArgs e)
		{
			// Casting through int truncates toward zero, so 2.7 becomes width 2; Validated runs
			// this handler too.
			this._currentArea.WallYZ.Width = (float)(int)(sender as NumericUpDown).Value;
		}

		private void nudWallWidthXY_ValueChanged(object sender, EventArgs e)
		{
			this._currentArea.WallXY.Width = (float)(int)(sender as NumericUpDown).Value;
		}

		private void nudWallWidthXZ_ValueChanged(object sender, EventArgs e)
		{
			this._currentArea.WallXZ.Width = (float)(int)(sender as NumericUpDown).Value;
		}

		#endregion //Event Handlers
	}
}
