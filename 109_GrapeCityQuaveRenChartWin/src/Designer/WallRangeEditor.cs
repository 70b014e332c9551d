/*
 * Edits a WallRange chosen in the designer's collection editor. The host sets CollMgr and Control,
 * then calls OnSelectionChange. That call loads the item into the controls and disables the panel
 * when the selection is not a WallRange. Each control's handler then writes its edit straight back
 * to currentItem, so the handlers rely on the panel being enabled only while currentItem is set.
 * The axis combo and the adjacent-axes checklist are filled with the axes of the ChartArea at
 * index 1 of the item's parents. Start and end values are parsed on Validating, and any error is
 * shown through errorProvider1 until a valid entry clears it.
 */
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;

namespace GrapeCity.QuaveRen.Chart.Win.Designer
{
    /// <summary>
    /// Summary description for WallRangeEditor.
    /// </summary>
    internal class WallRangeEditor : System.Windows.Forms.UserControl, Support.IDesignerItemHost
    {
        #region AOL

        private System.Windows.Forms.CheckedListBox lbAdjacentWallRanges;
        private GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFillStyle toolBarFillStyleWallRange;
        private GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarLineStyle toolBarLineStyleWallRange;
        private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxWallRangeAxis;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox checkBoxWallRangeDrawOnTop;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private Controls.FlatTextBox textBoxWallRangeStartValue;
        private System.Windows.Forms.CheckBox checkBoxWallRangeVisible;
        private Controls.FlatTextBox textBoxWallRangeName;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label9;
        private Controls.FlatTextBox textBoxWallRangeEndValue;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion
        
        #region Fields (3) 

        private SharpGraph graphControl;
        private CollectionEditor collMgr;
        /// <summary>
        /// The WallRange being edited, or null when the current selection is something else.
        /// </summary>
        private WallRange currentItem;

        #endregion Fields 

        #region Constructors (1) 

        public WallRangeEditor()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            LocalizeComponent();
        }

        #endregion Constructors 
        
        #region Methods

        private void LocalizeComponent()
        {
	        label1.Text = strings.byw;
            label8.Text = strings.byx;
            label9.Text = strings.byy;
	        label11.Text = strings.bys;
	        label12.Text = strings.byt;
	        label13.Text = strings.byu;
	        label14.Text = strings.byv;
            checkBoxWallRangeDrawOnTop.Text = strings.byq;
            checkBoxWallRangeVisible.Text = strings.byr;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Used by ActivateItem to select the parent chart area, and by the name handler to refresh
        /// the item's displayed name.
        /// </summary>
        public CollectionEditor CollMgr
        {
            set
            {
                collMgr = value;
            }
        }
        public ChartDesignerForm Form
        {
            set
            {
            }
        }
        public SharpGraph Control
        {
            set
            {
                graphControl = value;
            }
        }
        public void OnCollectionChange(CollectionType type)
        {
            // No action required
        }
        /// <summary>
        /// Assigning the control values below fires their change handlers, which write the same
        /// values back to currentItem.
        /// </summary>
        public void OnSelectionChange(object selectedItem)
        {
            currentItem = selectedItem as WallRange;

            if (currentItem != null)
            {
                // The axis lists must be rebuilt first; otherwise the combo could not select
                // PrimaryAxis, because that axis would not yet be among its items.
                updateAxesList();

                checkBoxWallRangeVisible.Checked = currentItem.Visible;
                textBoxWallRangeName.Text = currentItem.Name;
                comboBoxWallRangeAxis.SelectedItem = currentItem.PrimaryAxis;
                checkBoxWallRangeDrawOnTop.Checked = currentItem.DrawOnTopOfGridLines;
                toolBarFillStyleWallRange.AttachObject(currentItem.Backdrop);
                toolBarLineStyleWallRange.AttachObject(currentItem.Border.Line);
                textBoxWallRangeStartValue.Text = currentItem.StartValue.ToString();
                textBoxWallRangeEndValue.Text = currentItem.EndValue.ToString();
            }
            
            // set the Enabled property
            this.Enabled = currentItem != null;

            // reset the listbox
            lbAdjacentWallRanges.ClearSelected();
            // Each adjacent axis found in the rebuilt list is checked, and axes not in the chart
            // area's list are skipped (index -1). SetItemChecked fires ItemCheck, whose Contains
            // test keeps it from adding the axis a second time.
            if (currentItem != null)
            {
                foreach (AxisBase ab in currentItem.AdjacentAxes)
                {
                    int index = lbAdjacentWallRanges.Items.IndexOf(ab);
                    if (index >= 0)
                        lbAdjacentWallRanges.SetItemChecked(index, true);
                }
            }
        }

        private void updateAxesList()
        {
            // With fewer than two parents, or a non-ChartArea at index 1, ca stays null and both
            // lists are left empty. For example, a parent list of count 1 yields empty lists.
            ArrayList parents = currentItem.InternalGetParents();
            ChartArea ca = null;

            if (parents.Count > 1)
                ca = parents[1] as ChartArea;

            this.comboBoxWallRangeAxis.Items.Clear();
            this.lbAdjacentWallRanges.Items.Clear();

            if (ca != null)
            {
                // Both lists get the same AxisBase objects, so IndexOf in OnSelectionChange and
                // the casts in the handlers match by reference.
                this.comboBoxWallRangeAxis.Items.AddRange(ca.Axes.ToArray());
                this.lbAdjacentWallRanges.Items.AddRange(ca.Axes.ToArray());
            }
        }

        public void OnItemAddEvent(out object newItem)
        {
            // No new item is supplied from this panel.
            newItem = null;
        }
        public bool ActivateItem(ArrayList parentCollection)
        {
            // Activate the chartarea
            int count = parentCollection.Count;
            if (count != 0)
            {
                // The exact type must be ChartArea, so a subclass is rejected and false is
                // returned. An empty collection returns true and selects nothing. For [chart,
                // area], area is selected in the collection editor.
                if (parentCollection[count-1].GetType() != typeof(ChartArea))
                    return false;

                if (collMgr != null)
                    collMgr.SelectedItem = parentCollection[count-1];
            }
            return true;
        }
        private void checkBoxWallRangeVisible_CheckedChanged(object sender, System.EventArgs e)
        {
            currentItem.Visible = checkBoxWallRangeVisible.Checked;
        }
        private void textBoxWallRangeName_Validated(object sender, System.EventArgs e)
        {
            // This runs only after focus leaves a validated box, and then the collection editor
            // shows the new name.
            currentItem.Name = textBoxWallRangeName.Text;
            collMgr.UpdateItemName(currentItem);
        }
        private void comboBoxWallRangeAxis_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // This is null when the combo has no selection.
            currentItem.PrimaryAxis = comboBoxWallRangeAxis.SelectedItem as AxisBase;
        }
        private void textBoxWallRangeStartValue_Validated(object sender, System.EventArgs e)
        {
            // Validated follows only an uncancelled Validating, so this clears the error left by
            // an earlier failed parse.
            this.errorProvider1.SetError(sender as Control, String.Empty);
        }

        private void textBoxWallRangeStartValue_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Empty or non-numeric text makes double.Parse throw, and the catch below handles
                // it, as it does any exception from the StartValue setter. On success the box is
                // rewritten in its normal form, so "1.50" shows as "1.5".
                currentItem.StartValue = double.Parse(this.textBoxWallRangeStartValue.Text);
                (sender as TextBox).Text = currentItem.StartValue.ToString();                
            }
            catch (Exception ex)
            {
                // Cancelling keeps focus in the box until it holds a valid number.
                e.Cancel = true;
                this.errorProvider1.SetError(sender as Control, ex.Message);
            }
        }

        private void textBoxWallRangeEndValue_Validated(object sender, System.EventArgs e)
        {
            this.errorProvider1.SetError(sender as Control, String.Empty);
        }

        private void textBoxWallRangeEndValue_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // This works like the start value. The end value is not compared with the start
                // value here.
                currentItem.EndValue = double.Parse(this.textBoxWallRangeEndValue.Text);
                (sender as TextBox).Text = currentItem.EndValue.ToString();
            }
            catch (Exception ex)
            {
                e.Cancel = true;
                this.errorProvider1.SetError(sender as Control, ex.Message);
            }
        }

        private void checkBoxWallRangeDrawOnTop_CheckedChanged(object sender, System.EventArgs e)
        {
            currentItem.DrawOnTopOfGridLines = checkBoxWallRangeDrawOnTop.Checked;
        }
        private void lbAdjacentWallRanges_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            // The cast relies on the list holding only the AxisBase objects added by
            // updateAxesList.
            AxisBase ab = (AxisBase)this.lbAdjacentWallRanges.Items[e.Index];
            // ItemCheck fires before the check state changes, so e.NewValue, not the list's
            // current state, decides the action. The Contains tests keep AdjacentAxes free of
            // duplicates, and Indeterminate leaves it unchanged.
            switch (e.NewValue)
            {
                case CheckState.Checked:
                    if(!currentItem.AdjacentAxes.Contains(ab))
                        currentItem.AdjacentAxes.Add(ab);
                    break;
                case CheckState.Unchecked:
                    if (currentItem.AdjacentAxes.Contains(ab))
                        currentItem.AdjacentAxes.Remove(ab);
                    break;
                case CheckState.Indeterminate:
                    break;
                default:
                    break;
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WallRangeEditor));
            this.lbAdjacentWallRanges = new System.Windows.Forms.CheckedListBox();
            this.toolBarFillStyleWallRange = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFillStyle();
            this.toolBarLineStyleWallRange = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarLineStyle();
            this.comboBoxWallRangeAxis = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.checkBoxWallRangeDrawOnTop = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.textBoxWallRangeStartValue = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();
            this.checkBoxWallRangeVisible = new System.Windows.Forms.CheckBox();
            this.textBoxWallRangeName = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.textBoxWallRangeEndValue = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // lbAdjacentWallRanges
            // 
            resources.ApplyResources(this.lbAdjacentWallRanges, "lbAdjacentWallRanges");
            this.lbAdjacentWallRanges.CheckOnClick = true;
            this.lbAdjacentWallRanges.Name = "lbAdjacentWallRanges";
            this.lbAdjacentWallRanges.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lbAdjacentWallRanges_ItemCheck);
            // 
            // toolBarFillStyleWallRange
            // 
            resources.ApplyResources(this.toolBarFillStyleWallRange, "toolBarFillStyleWallRange");
            this.toolBarFillStyleWallRange.IsStyleAvailable = true;
            this.toolBarFillStyleWallRange.Name = "toolBarFillStyleWallRange";
            // 
            // toolBarLineStyleWallRange
            // 
            resources.ApplyResources(this.toolBarLineStyleWallRange, "toolBarLineStyleWallRange");
            this.toolBarLineStyleWallRange.IsStyleAvailable = true;
            this.toolBarLineStyleWallRange.Name = "toolBarLineStyleWallRange";
            // 
            // comboBoxWallRangeAxis
            // 
            resources.ApplyResources(this.comboBoxWallRangeAxis, "comboBoxWallRangeAxis");
            this.comboBoxWallRangeAxis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxWallRangeAxis.Name = "comboBoxWallRangeAxis";
            this.comboBoxWallRangeAxis.SelectedIndexChanged += new System.EventHandler(this.comboBoxWallRangeAxis_SelectedIndexChanged);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // checkBoxWallRangeDrawOnTop
            // 
            resources.ApplyResources(this.checkBoxWallRangeDrawOnTop, "checkBoxWallRangeDrawOnTop");
            this.checkBoxWallRangeDrawOnTop.Name = "checkBoxWallRangeDrawOnTop";
            this.checkBoxWallRangeDrawOnTop.CheckedChanged += new System.EventHandler(this.checkBoxWallRangeDrawOnTop_CheckedChanged);
            // 
            // label11
            // 
            this.label11.BackColor = System.Drawing.SystemColors.Control;
            this.label11.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // textBoxWallRangeStartValue
            // 
            this.textBoxWallRangeStartValue.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxWallRangeStartValue.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.textBoxWallRangeStartValue, "textBoxWallRangeStartValue");
            this.textBoxWallRangeStartValue.Name = "textBoxWallRangeStartValue";
            this.textBoxWallRangeStartValue.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxWallRangeStartValue_Validating);
            this.textBoxWallRangeStartValue.Validated += new System.EventHandler(this.textBoxWallRangeStartValue_Validated);
            // 
            // checkBoxWallRangeVisible
            // 
            resources.ApplyResources(this.checkBoxWallRangeVisible, "checkBoxWallRangeVisible");
            this.checkBoxWallRangeVisible.Name = "checkBoxWallRangeVisible";
            this.checkBoxWallRangeVisible.CheckedChanged += new System.EventHandler(this.checkBoxWallRangeVisible_CheckedChanged);
            // 
            // textBoxWallRangeName
            // 
            this.textBoxWallRangeName.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxWallRangeName.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.textBoxWallRangeName, "textBoxWallRangeName");
            this.textBoxWallRangeName.Name = "textBoxWallRangeName";
            this.textBoxWallRangeName.Validated += new System.EventHandler(this.textBoxWallRangeName_Validated);
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // label9
            // 
            this.label9.BackColor = System.Drawing.SystemColors.Control;
            this.label9.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // textBoxWallRangeEndValue
            // 
            this.textBoxWallRangeEndValue.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxWallRangeEndValue.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.textBoxWallRangeEndValue, "textBoxWallRangeEndValue");
            this.textBoxWallRangeEndValue.Name = "textBoxWallRangeEndValue";
            this.textBoxWallRangeEndValue.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxWallRangeEndValue_Validating);
            this.textBoxWallRangeEndValue.Validated += new System.EventHandler(this.textBoxWallRangeEndValue_Validated);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            resources.ApplyResources(this.errorProvider1, "errorProvider1");
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.SystemColors.Control;
            this.label1.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // WallRangeEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbAdjacentWallRanges);
            this.Controls.Add(this.toolBarFillStyleWallRange);
            this.Controls.Add(this.toolBarLineStyleWallRange);
            this.Controls.Add(this.comboBoxWallRangeAxis);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.checkBoxWallRangeDrawOnTop);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.textBoxWallRangeStartValue);
            this.Controls.Add(this.checkBoxWallRangeVisible);
            this.Controls.Add(this.textBoxWallRangeName);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.textBoxWallRangeEndValue);
            this.Controls.Add(this.label1);
            this.Name = "WallRangeEditor";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion Methods
    }
}
