/*
 * A designer page that edits one chart area at a time: its name, the view toolbar settings, and
 * the visibility and width of its three walls. The host calls OnSelectionChange with the selected
 * item; the page keeps it as the current area, enables itself only when it is a ChartArea, and
 * loads the area's values into the controls. Control events then write each edit straight back to
 * that area, and name edits are also passed to the collection editor supplied through CollMgr.
 * OnItemAddEvent builds a new uniquely named area, and ActivateItem selects and removes the last
 * entry of a list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Pages
{
	internal class ChartAreasPage : System.Windows.Forms.UserControl, IDesignerItemHost
    {
        #region	Private Fields

        private FlatTextBox textBoxName;
		private System.Windows.Forms.Label labelName;
        private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel panel2;
        private GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarChartView toolBarViewProperties;
        private System.Windows.Forms.CheckBox checkBoxWallXY;
        private System.Windows.Forms.CheckBox checkBoxWallXZ;
        private System.Windows.Forms.CheckBox checkBoxWallYZ;
        private YaPanel panelWallsProperties;
        private FlatNumericUpDown nudWallWidthXY;
        private FlatNumericUpDown nudWallWidthXZ;
        private FlatNumericUpDown nudWallWidthYZ;
        private ErrorProvider errorProvider1;
        private GroupBox groupBox1;
        private Label label1;
        private GroupBox groupBox2;
        private Label label2;
        private GroupBox groupBox3;
        private Label label3;

        private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Collection editor given by the host; it may be null, so the name handler and
		/// ActivateItem check it before use.
		/// </summary>
		private CollectionEditor collMgr = null;
        /// <summary>
        /// Area that every event handler writes to; it is null while the page is disabled.
        /// </summary>
        private ChartArea _currentArea = null;

        #endregion
        #region Constructors

        /// <summary>
		/// Constructor
		/// </summary>
		public ChartAreasPage()
		{
			InitializeComponent();

			LocalizeComponent();
            // Stays disabled until OnSelectionChange supplies an area, so the user cannot edit
            // controls whose handlers would use a null area.
            Enabled = false;
        }

        private void LocalizeComponent()
        {
            labelName.Text = strings.barw;
            panel2.Text = strings.barx;
            label1.Text = strings.bart;
            label2.Text = strings.baru;
            label3.Text = strings.barv;
            checkBoxWallXZ.Text = strings.baro;
            checkBoxWallXY.Text = strings.barn;
            checkBoxWallYZ.Text = strings.barp;
            groupBox1.Text = strings.barq;
            groupBox2.Text = strings.barr;
            groupBox3.Text = strings.bars;
            panelWallsProperties.Text = strings.bary;
        }

        #endregion
        #region Overloaded Methods

        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
				collMgr = null;
			}
			// Cleared on both the disposing and the finalizer path, unlike collMgr.
			_currentArea = null;
			base.Dispose( disposing );
		}
		#endregion
		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartAreasPage));
            this.labelName = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.panel2 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
            this.toolBarViewProperties = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarChartView();
            this.textBoxName = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();
            this.panelWallsProperties = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBoxWallXZ = new System.Windows.Forms.CheckBox();
            this.nudWallWidthXZ = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBoxWallXY = new System.Windows.Forms.CheckBox();
            this.nudWallWidthXY = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.nudWallWidthYZ = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();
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
            this.panel2.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Open;
            this.panel2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
            this.panel2.TabStop = false;
            this.panel2.TitleColor = System.Drawing.Color.White;
            this.panel2.TitleFont = new System.Drawing.Font("Segoe UI", 8F);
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
            this.panelWallsProperties.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Open;
            this.panelWallsProperties.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
            this.panelWallsProperties.TabStop = false;
            this.panelWallsProperties.TitleColor = System.Drawing.Color.White;
            this.panelWallsProperties.TitleFont = new System.Drawing.Font("Segoe UI", 8F);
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
        #endregion
        #region Public Properties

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
            set { }
        }
        #endregion
        #region IDesignerItemHost methods

        public void OnCollectionChange(CollectionType type)
        {
        }

        public void OnSelectionChange(object selectedItem)
        {
            // Reselecting the same item skips reloading the controls; null after null also returns
            // here and leaves the page disabled.
            if (selectedItem == _currentArea)
                return;

            // Any item that is not a ChartArea becomes null, which disables the page below.
            _currentArea = (selectedItem as ChartArea);

            this.Enabled = (_currentArea != null);

            // _currentArea is assigned before the controls are loaded, so CheckedChanged and
            // ValueChanged events raised by these assignments write the same values back to the
            // new area rather than the old one.
            if (_currentArea != null)
            {
                textBoxName.Text = _currentArea.Name;
                toolBarViewProperties.InitFrom(_currentArea);
                checkBoxWallXY.Checked = _currentArea.WallXY.Visible;
                checkBoxWallXZ.Checked = _currentArea.WallXZ.Visible;
                checkBoxWallYZ.Checked = _currentArea.WallYZ.Visible;
                nudWallWidthXY.Value = (decimal)_currentArea.WallXY.Width;
                nudWallWidthXZ.Value = (decimal)_currentArea.WallXZ.Width;
                nudWallWidthYZ.Value = (decimal)_currentArea.WallYZ.Width;
            }
        }

        public void OnItemAddEvent(out object newItem)
        {
            ChartArea area = new ChartArea(true);
            // Passing the editor lets the helper pick a name based on the base string that the
            // existing items do not already use.
            area.Name = UiHelpers.GetUniqueItemName(strings.s108, collMgr);
            newItem = area;
        }

        public bool ActivateItem(ArrayList parentCollection)
        {
            // The postfix decrement tests the old count and leaves the index on the last item: for
            // a count of 3, 3 > 0 passes and index becomes 2. An empty list returns true and
            // changes nothing.
            int index = parentCollection.Count;
            if (index-- > 0)
            {
                // A last item of another type stops the method with false and leaves the list
                // untouched.
                if (parentCollection[index].GetType() != typeof(ChartArea))
                    return false;
                if (collMgr != null)
                    collMgr.SelectedItem = parentCollection[index];
                parentCollection.RemoveAt(index);
            }

            return true;
        }

        #endregion
        #region Event Methods

        private void textBoxName_Validated(object sender, System.EventArgs e)
        {
            // Runs after the box passes validation; the editor is then told so it can show the new
            // name.
            _currentArea.Name = (sender as TextBox).Text;
            if (collMgr != null)
                collMgr.UpdateItemName(_currentArea);
        }

        private void checkBoxWallYZ_CheckedChanged(object sender, System.EventArgs e)
        {
            _currentArea.WallYZ.Visible = (sender as CheckBox).Checked;
        }

        private void checkBoxWallXY_CheckedChanged(object sender, System.EventArgs e)
        {
            _currentArea.WallXY.Visible = (sender as CheckBox).Checked;
        }

        private void checkBoxWallXZ_CheckedChanged(object sender, System.EventArgs e)
        {
            _currentArea.WallXZ.Visible = (sender as CheckBox).Checked;
        }

        private void nudWallWidthYZ_ValueChanged(object sender, System.EventArgs e)
        {
            // The cast to int drops any fraction, so 2.7 becomes width 2; the Validated event is
            // routed here too, so the value is applied again when focus leaves the box.
            _currentArea.WallYZ.Width = (int)(sender as NumericUpDown).Value;
        }

        private void nudWallWidthXY_ValueChanged(object sender, System.EventArgs e)
        {
            _currentArea.WallXY.Width = (int)(sender as NumericUpDown).Value;
        }

        private void nudWallWidthXZ_ValueChanged(object sender, System.EventArgs e)
        {
            _currentArea.WallXZ.Width = (int)(sender as NumericUpDown).Value;
        }
        #endregion
    }
}
