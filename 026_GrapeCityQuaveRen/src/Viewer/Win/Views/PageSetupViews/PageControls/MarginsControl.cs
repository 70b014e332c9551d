/*
 * Shows four numeric inputs for the left, right, top and bottom page margins in one group box and
 * connects them to a PageSetupViewModel. The constructor builds the controls and sets the
 * localized captions. BindToModel must then be called to apply the model's enabled state, the
 * maximum for each side and the unit name, and to keep each margin value in sync in both
 * directions.
 */
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews;
using System.ComponentModel;
using System.Windows.Forms;


namespace GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews.PageControls
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
    internal class MarginsControl : UserControl
    {
        private IContainer components;
        private GroupBox gbMargins;
        private Label lblBottom;
        private Label lblRight;
        private Label lblTop;
        private Label lblLeft;
        private NumericUpDown nudLeft;
        private NumericUpDown nudBottom;
        private NumericUpDown nudRight;
        private NumericUpDown nudTop;
        private Label lblLeftUnit;
        private Label lblBottomUnit;
        private Label lblRightUnit;
        private Label lblTopUnit;

        public MarginsControl()
        {
            InitializeComponent();
            // These captions are set after InitializeComponent, so they replace any text the
            // resource file applied to the same controls.
            gbMargins.Text = PageSetupResources.MarginsControl_MarginsControl_Title;
            lblLeft.Text = PageSetupResources.MarginsControl_MarginsControl_Left;
            lblRight.Text = PageSetupResources.MarginsControl_MarginsControl_Right;
            lblTop.Text = PageSetupResources.MarginsControl_MarginsControl_Top;
            lblBottom.Text = PageSetupResources.MarginsControl_MarginsControl_Bottom;
        }

        public void BindToModel(GrapeCity.Viewer.Common.ViewModel.PageSetupViewModel model)
        {
            // Enabled is set on the whole user control, so turning it off greys out all four
            // inputs and their labels together.
            model.Bind(m => m.MarginControlsEnabled, this, (c, v) => c.Enabled = v);

            // Each side gets its own maximum from the model, so the four margins can have
            // different upper limits.
            model.Bind(m => m.MaxLeftMargin, nudLeft, (c, v) => c.Maximum = v);
            model.Bind(m => m.MaxRightMargin, nudRight, (c, v) => c.Maximum = v);
            model.Bind(m => m.MaxTopMargin, nudTop, (c, v) => c.Maximum = v);
            model.Bind(m => m.MaxBottomMargin, nudBottom, (c, v) => c.Maximum = v);

            // TwoWayBind pairs the model getter and setter with a NudValueAdapter around the
            // input, so edits reach the model and model changes update the control.
            model.TwoWayBind(nudLeft, m => m.LeftMargin, (m, v) => m.LeftMargin = v, new NudValueAdapter(nudLeft));
            model.TwoWayBind(nudRight, m => m.RightMargin, (m, v) => m.RightMargin = v, new NudValueAdapter(nudRight));
            model.TwoWayBind(nudTop, m => m.TopMargin, (m, v) => m.TopMargin = v, new NudValueAdapter(nudTop));
            model.TwoWayBind(nudBottom, m => m.BottomMargin, (m, v) => m.BottomMargin = v, new NudValueAdapter(nudBottom));

            // The unit name is copied once rather than bound, so these labels do not follow later
            // changes to model.UnitsName.
            lblLeftUnit.Text = lblRightUnit.Text = lblTopUnit.Text = lblBottomUnit.Text = model.UnitsName; 
        }

        /// <summary>
        /// The components container is disposed only on an explicit Dispose, not from a finalizer,
        /// and base.Dispose then disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds all labels and inputs to the group box and applies sizes and positions from the
        /// resource file. Each margin input gets two decimal places and the same starting value,
        /// and layout stays suspended until every property is set.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MarginsControl));
            gbMargins = new GroupBox();
            lblBottomUnit = new Label();
            lblRightUnit = new Label();
            lblTopUnit = new Label();
            lblLeftUnit = new Label();
            nudBottom = new NumericUpDown();
            nudRight = new NumericUpDown();
            nudTop = new NumericUpDown();
            nudLeft = new NumericUpDown();
            lblBottom = new Label();
            lblRight = new Label();
            lblTop = new Label();
            lblLeft = new Label();
            gbMargins.SuspendLayout();
            ((ISupportInitialize)nudBottom).BeginInit();
            ((ISupportInitialize)nudRight).BeginInit();
            ((ISupportInitialize)nudTop).BeginInit();
            ((ISupportInitialize)nudLeft).BeginInit();
            SuspendLayout();
            // 
            // gbMargins
            // 
            gbMargins.Controls.Add(lblBottomUnit);
            gbMargins.Controls.Add(lblRightUnit);
            gbMargins.Controls.Add(lblTopUnit);
            gbMargins.Controls.Add(lblLeftUnit);
            gbMargins.Controls.Add(nudBottom);
            gbMargins.Controls.Add(nudRight);
            gbMargins.Controls.Add(nudTop);
            gbMargins.Controls.Add(nudLeft);
            gbMargins.Controls.Add(lblBottom);
            gbMargins.Controls.Add(lblRight);
            gbMargins.Controls.Add(lblTop);
            gbMargins.Controls.Add(lblLeft);
            resources.ApplyResources(gbMargins, "gbMargins");
            gbMargins.Name = "gbMargins";
            gbMargins.TabStop = false;
            // 
            // lblBottomUnit
            // 
            resources.ApplyResources(lblBottomUnit, "lblBottomUnit");
            lblBottomUnit.Name = "lblBottomUnit";
            // 
            // lblRightUnit
            // 
            resources.ApplyResources(lblRightUnit, "lblRightUnit");
            lblRightUnit.Name = "lblRightUnit";
            // 
            // lblTopUnit
            // 
            resources.ApplyResources(lblTopUnit, "lblTopUnit");
            lblTopUnit.Name = "lblTopUnit";
            // 
            // lblLeftUnit
            // 
            resources.ApplyResources(lblLeftUnit, "lblLeftUnit");
            lblLeftUnit.Name = "lblLeftUnit";
            // 
            // nudBottom
            // 
            nudBottom.DecimalPlaces = 2;
            resources.ApplyResources(nudBottom, "nudBottom");
            nudBottom.Name = "nudBottom";
            nudBottom.Value = new decimal(new int[] { 1, 0, 0, 131072 });
            // 
            // nudRight
            // 
            nudRight.DecimalPlaces = 2;
            resources.ApplyResources(nudRight, "nudRight");
            nudRight.Name = "nudRight";
            nudRight.Value = new decimal(new int[] { 1, 0, 0, 131072 });
            // 
            // nudTop
            // 
            nudTop.DecimalPlaces = 2;
            resources.ApplyResources(nudTop, "nudTop");
            nudTop.Name = "nudTop";
            nudTop.Value = new decimal(new int[] { 1, 0, 0, 131072 });
            // 
            // nudLeft
            // 
            nudLeft.DecimalPlaces = 2;
            resources.ApplyResources(nudLeft, "nudLeft");
            nudLeft.Name = "nudLeft";
            nudLeft.Value = new decimal(new int[] { 1, 0, 0, 131072 });
            // 
            // lblBottom
            // 
            resources.ApplyResources(lblBottom, "lblBottom");
            lblBottom.Name = "lblBottom";
            // 
            // lblRight
            // 
            resources.ApplyResources(lblRight, "lblRight");
            lblRight.Name = "lblRight";
            // 
            // lblTop
            // 
            resources.ApplyResources(lblTop, "lblTop");
            lblTop.Name = "lblTop";
            // 
            // lblLeft
            // 
            resources.ApplyResources(lblLeft, "lblLeft");
            lblLeft.Name = "lblLeft";
            // 
            // MarginsControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(gbMargins);
            Name = "MarginsControl";
            gbMargins.ResumeLayout(false);
            gbMargins.PerformLayout();
            ((ISupportInitialize)nudBottom).EndInit();
            ((ISupportInitialize)nudRight).EndInit();
            ((ISupportInitialize)nudTop).EndInit();
            ((ISupportInitialize)nudLeft).EndInit();
            ResumeLayout(false);
        }
    }
}
