/*
 * Provides a WinForms designer page that edits one ChartArea at a time: its name, view toolbar
 * settings, and the visibility and width of its three walls. The host hands over the
 * CollectionEditor through CollMgr and calls OnSelectionChange whenever the selection moves; that
 * call loads the area's values into the controls and enables the page only for a ChartArea. Each
 * control's handler writes straight back into _currentArea, so edits take effect immediately
 * rather than on a confirm step. OnItemAddEvent and ActivateItem let the collection editor create
 * areas and walk a selection path.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using GrapeCity.BaseControl;
using System.Reflection;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	class ChartAreasPage : System.Windows.Forms.UserControl, IDesignerPage
	{
		private System.Windows.Forms.Label labelName;
		private YaPanel panel2;
		private System.Windows.Forms.CheckBox checkBoxWallXY;
		private System.Windows.Forms.CheckBox checkBoxWallXZ;
		private System.Windows.Forms.CheckBox checkBoxWallYZ;
		private YaPanel panelWallsProperties;

		private System.Windows.Forms.ErrorProvider errorProvider1;

		private System.ComponentModel.IContainer components;
		private CollectionEditor collMgr;
		private ChartArea _currentArea;
		private FlatNumericUpDown nudWallWidthXY;
		private FlatNumericUpDown nudWallWidthXZ;
		private FlatNumericUpDown nudWallWidthYZ;
		private GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private GroupBox groupBox2;
		private System.Windows.Forms.Label label2;
		private GroupBox groupBox3;
		private System.Windows.Forms.Label label3;
		private FlatTextBox textBoxName;
		private ToolBarChartView toolBarViewProperties;

        public ChartAreasPage()
		{
			InitializeComponent();
            LocalizeComponent();
            // The page starts inert; handlers below dereference _currentArea, which stays null
            // until OnSelectionChange receives a ChartArea.
            this.Enabled = false;
        }
        
        private void LocalizeComponent()
        {
            labelName.Text = Globalization.strings.ChartAreasPage_labelNameText;
            panel2.Text = Globalization.strings.ChartAreasPage_panel2Text;
            label1.Text = Globalization.strings.ChartAreasPage_label1Text;
            label2.Text = Globalization.strings.ChartAreasPage_label2Text;
            label3.Text = Globalization.strings.ChartAreasPage_label3Text;
            checkBoxWallXZ.Text = Globalization.strings.ChartAreasPage_checkBoxWallXZText;
            checkBoxWallXY.Text = Globalization.strings.ChartAreasPage_checkBoxWallXYText;
            checkBoxWallYZ.Text = Globalization.strings.ChartAreasPage_checkBoxWallYZText;
            groupBox1.Text = Globalization.strings.ChartAreasPage_groupBox1Text;
            groupBox2.Text = Globalization.strings.ChartAreasPage_groupBox2Text;
            groupBox3.Text = Globalization.strings.ChartAreasPage_groupBox3Text;
            panelWallsProperties.Text = Globalization.strings.ChartAreasPage_panelWallsPropertiesText;
        }

        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				// Drops references to the editor and the edited area so the page no longer holds
				// them after disposal.
				collMgr = null;
				_currentArea = null;
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartAreasPage));
			this.labelName = new System.Windows.Forms.Label();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.panel2 = new YaPanel();
			this.toolBarViewProperties = new ToolBarChartView();
			this.textBoxName = new FlatTextBox();
			this.panelWallsProperties = new YaPanel();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.checkBoxWallXZ = new System.Windows.Forms.CheckBox();
			this.nudWallWidthXZ = new FlatNumericUpDown();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.checkBoxWallXY = new System.Windows.Forms.CheckBox();
			this.nudWallWidthXY = new FlatNumericUpDown();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.nudWallWidthYZ = new FlatNumericUpDown();
			this.checkBoxWallYZ = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.panel2.SuspendLayout();
			this.panelWallsProperties.SuspendLayout();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudWallWidthXZ)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudWallWidthXY)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudWallWidthYZ)).BeginInit();
			this.SuspendLayout();
			// 
			// labelName
			// 
			resources.ApplyResources(this.labelName, "labelName");
			this.labelName.Name = "labelName";
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			resources.ApplyResources(this.errorProvider1, "errorProvider1");
			// 
			// panel2
			// 
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.BackColor = System.Drawing.Color.AliceBlue;
			this.panel2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel2.BorderWidth = 1;
			this.panel2.Controls.Add(this.toolBarViewProperties);
			this.panel2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.panel2.Expandable = false;
			this.panel2.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panel2.Name = "panel2";
			this.panel2.PanelState = GrapeCity.BaseControl.PanelState.Expanded;
			this.panel2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panel2.TabStop = false;
			this.panel2.TitleColor = System.Drawing.Color.White;
			this.panel2.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			// 
			// toolBarViewProperties
			// 
			resources.ApplyResources(this.toolBarViewProperties, "toolBarViewProperties");
			this.toolBarViewProperties.Name = "toolBarViewProperties";
			// 
			// textBoxName
			// 
			resources.ApplyResources(this.textBoxName, "textBoxName");
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Validated += new System.EventHandler(this.textBoxName_Validated);
			// 
			// panelWallsProperties
			// 
			resources.ApplyResources(this.panelWallsProperties, "panelWallsProperties");
			this.panelWallsProperties.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.panelWallsProperties.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelWallsProperties.BorderWidth = 1;
			this.panelWallsProperties.Controls.Add(this.groupBox3);
			this.panelWallsProperties.Controls.Add(this.groupBox2);
			this.panelWallsProperties.Controls.Add(this.groupBox1);
			this.panelWallsProperties.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.panelWallsProperties.Expandable = false;
			this.panelWallsProperties.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelWallsProperties.Name = "panelWallsProperties";
			this.panelWallsProperties.PanelState = GrapeCity.BaseControl.PanelState.Expanded;
			this.panelWallsProperties.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelWallsProperties.TabStop = false;
			this.panelWallsProperties.TitleColor = System.Drawing.Color.White;
			this.panelWallsProperties.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.label3);
			this.groupBox3.Controls.Add(this.checkBoxWallXZ);
			this.groupBox3.Controls.Add(this.nudWallWidthXZ);
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// checkBoxWallXZ
			// 
			resources.ApplyResources(this.checkBoxWallXZ, "checkBoxWallXZ");
			this.checkBoxWallXZ.Name = "checkBoxWallXZ";
			this.checkBoxWallXZ.CheckedChanged += new System.EventHandler(this.checkBoxWallXZ_CheckedChanged);
			// 
			// nudWallWidthXZ
			// 
			resources.ApplyResources(this.nudWallWidthXZ, "nudWallWidthXZ");
			this.nudWallWidthXZ.Name = "nudWallWidthXZ";
			this.nudWallWidthXZ.ValueChanged += new System.EventHandler(this.nudWallWidthXZ_ValueChanged);
			this.nudWallWidthXZ.Validated += new System.EventHandler(this.nudWallWidthXZ_ValueChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this.checkBoxWallXY);
			this.groupBox2.Controls.Add(this.nudWallWidthXY);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// checkBoxWallXY
			// 
			resources.ApplyResources(this.checkBoxWallXY, "checkBoxWallXY");
			this.checkBoxWallXY.Name = "checkBoxWallXY";
			this.checkBoxWallXY.CheckedChanged += new System.EventHandler(this.checkBoxWallXY_CheckedChanged);
			// 
			// nudWallWidthXY
			// 
			resources.ApplyResources(this.nudWallWidthXY, "nudWallWidthXY");
			this.nudWallWidthXY.Name = "nudWallWidthXY";
			this.nudWallWidthXY.ValueChanged += new System.EventHandler(this.nudWallWidthXY_ValueChanged);
			this.nudWallWidthXY.Validated += new System.EventHandler(this.nudWallWidthXY_ValueChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.nudWallWidthYZ);
			this.groupBox1.Controls.Add(this.checkBoxWallYZ);
			this.groupBox1.Controls.Add(this.label1);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// nudWallWidthYZ
			// 
			resources.ApplyResources(this.nudWallWidthYZ, "nudWallWidthYZ");
			this.nudWallWidthYZ.Name = "nudWallWidthYZ";
			this.nudWallWidthYZ.ValueChanged += new System.EventHandler(this.nudWallWidthYZ_ValueChanged);
			this.nudWallWidthYZ.Validated += new System.EventHandler(this.nudWallWidthYZ_ValueChanged);
			// 
			// checkBoxWallYZ
			// 
			resources.ApplyResources(this.checkBoxWallYZ, "checkBoxWallYZ");
			this.checkBoxWallYZ.Name = "checkBoxWallYZ";
			this.checkBoxWallYZ.CheckedChanged += new System.EventHandler(this.checkBoxWallYZ_CheckedChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// ChartAreasPage
			// 
			this.BackColor = System.Drawing.Color.AliceBlue;
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.panelWallsProperties);
			this.Name = "ChartAreasPage";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.panel2.ResumeLayout(false);
			this.panelWallsProperties.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudWallWidthXZ)).EndInit();
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudWallWidthXY)).EndInit();
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudWallWidthYZ)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#region IDesignerPage Members

		public CollectionEditor CollMgr
		{
			set { collMgr = value; }
		}

		public ChartDesignerForm Form
		{
			set { }
		}

		public SharpGraph Control
		{
			set {}
		}

		public void OnCollectionChange(CollectionType type)
		{
		}

		public void OnSelectionChange(Object selectedItem)
		{
			// Reselecting the same item returns early, so the controls are not reloaded from the
			// area.
			if (selectedItem == _currentArea)
				return;
			_currentArea = selectedItem as ChartArea;
			// For null or a non-ChartArea selection, _currentArea becomes null and the page is
			// disabled; the controls keep showing the previous area's values.
			this.Enabled = _currentArea != null;
			if (_currentArea != null)
			{
				textBoxName.Text = _currentArea.Name;
				toolBarViewProperties.InitFrom(_currentArea);
				// Setting these control values can raise their change handlers, which write the
				// same values back into the newly assigned _currentArea.
				checkBoxWallXY.Checked = _currentArea.WallXY.Visible;
				checkBoxWallXZ.Checked = _currentArea.WallXZ.Visible;
				checkBoxWallYZ.Checked = _currentArea.WallYZ.Visible;
				// NumericUpDown.Value throws ArgumentOutOfRangeException if a stored wall width
				// lies outside the control's Minimum and Maximum.
				nudWallWidthXY.Value = _currentArea.WallXY.Width;
				nudWallWidthXZ.Value = _currentArea.WallXZ.Width;
				nudWallWidthYZ.Value = _currentArea.WallYZ.Width;
			}
		}

		public void OnItemAddEvent(out Object newItem)
		{
			ChartArea Area = new ChartArea(true);
			// The collection editor is passed along with the "Area" base name so the generated
			// name can be checked against existing items.
			Area.Name = UiUtil.GenerateUniqCollectionItemName("Area", this.collMgr);
			newItem = Area;
		}

		/// <summary>
		/// Treats the list as a path whose last entry is the item to select. For [X, areaA] it
		/// selects areaA, shrinks the list to [X] and returns true; an empty list returns true and
		/// does nothing.
		/// </summary>
		public bool ActivateItem(ArrayList parentCollection)
		{
			int countParentCollection = parentCollection.Count;
			if (countParentCollection == 0)
			{
				return true;
			}
			// Exact type comparison, so a subclass of ChartArea returns false and leaves the list
			// untouched.
			if (parentCollection[countParentCollection - 1].GetType() != typeof(ChartArea))
			{
				return false;
			}
			if (collMgr != null)
			{
				collMgr.SelectedItem = parentCollection[countParentCollection - 1];
			}
			parentCollection.RemoveAt(--countParentCollection);
			return true;
		}

		#endregion

		private void textBoxName_Validated(object sender, System.EventArgs e)
		{
			// Runs after the text box loses focus and validates, so the name is committed once per
			// edit, not per keystroke.
			_currentArea.Name = (sender as System.Windows.Forms.TextBox).Text;
			if (collMgr != null)
			{
				collMgr.UpdateItemName(_currentArea);
			}
		}

		private void checkBoxWallYZ_CheckedChanged(object sender, System.EventArgs e)
		{
			_currentArea.WallYZ.Visible = (sender as System.Windows.Forms.CheckBox).Checked;
		}

		private void checkBoxWallXY_CheckedChanged(object sender, System.EventArgs e)
		{
			_currentArea.WallXY.Visible = (sender as System.Windows.Forms.CheckBox).Checked;
		}

		private void checkBoxWallXZ_CheckedChanged(object sender, System.EventArgs e)
		{
			_currentArea.WallXZ.Visible = (sender as System.Windows.Forms.CheckBox).Checked;
		}

		private void nudWallWidthYZ_ValueChanged(object sender, System.EventArgs e)
		{
			// Wired to both ValueChanged and Validated, so a typed value is also committed on
			// leaving the control; the cast truncates, e.g. 2.7 becomes 2.
			_currentArea.WallYZ.Width = (int)(sender as System.Windows.Forms.NumericUpDown).Value;
		}

		private void nudWallWidthXY_ValueChanged(object sender, System.EventArgs e)
		{
			_currentArea.WallXY.Width = (int)(sender as System.Windows.Forms.NumericUpDown).Value;
		}

		private void nudWallWidthXZ_ValueChanged(object sender, System.EventArgs e)
		{
			_currentArea.WallXZ.Width = (int)(sender as System.Windows.Forms.NumericUpDown).Value;
		}
	}
}
