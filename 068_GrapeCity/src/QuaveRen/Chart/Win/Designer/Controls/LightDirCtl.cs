/*
 * Edits a copy of a chart light and previews it in an embedded design-mode chart. InitFrom must be
 * called first: it clones the given light into _light and into the preview's first chart area,
 * then copies the light's values into the radio buttons, ratio track bar and X/Y/Z spinners. Until
 * then, every change handler returns without doing anything. After that, each control change
 * writes straight into _light. StoreTo gives a chart area its own clone of _light, and the OK
 * button closes the host when that host is a ToolStripDropDown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Support;
using GrapeCity.QuaveRen.Chart.Exchange;
using System.Xml;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	using Persistence = GrapeCity.QuaveRen.Chart.Exchange.Persistence;
    internal sealed class LightDirCtl : UserControl
    {
        #region Const
        /// <summary>
        /// Bound for each light-source coordinate, applied as both the maximum and the negated
        /// minimum of the three spinners.
        /// </summary>
        private const int MINMAX_XYZ_VALUE = 10000;
        #endregion

        private FlatNumericUpDown nudZ;
        private FlatNumericUpDown nudY;
        private FlatNumericUpDown nudX;
        private Label label3;
        private Label label2;
        private Label label1;
        private RadioButton rbAmbient;
        private RadioButton rbDirectional;
        private RadioButton rbPoint;
        private Label label4;
        private TrackBar trackBarDirLightRatio;
        private FlatButton buttonOK;
        private Panel panel1;
        private IContainer components;
        private Label label5;
        private Label label6;
        private ErrorProvider errorProvider;

        SharpGraph sgrph;

        public LightDirCtl()
        {
            InitializeComponent();

            this.LocalizeComponent(); // localize strings / figures outside the resource file

            nudX.Maximum = nudY.Maximum = nudZ.Maximum = MINMAX_XYZ_VALUE;
            // InitializeComponent only sets Maximum, so the negative lower bound comes from this
            // line alone.
            nudX.Minimum = nudY.Minimum = nudZ.Minimum = -MINMAX_XYZ_VALUE;

            // setup a unified sgrph to apply light current effect
            sgrph = new SharpGraph(null);
            try
            {
                // Loads the preview chart's default setup from XML stored in the assembly's string
                // resources.
                string xml = new ResourceManager("ChartStrings", this.GetType().Assembly).GetString("DefaultXmlForLightDir", System.Globalization.CultureInfo.CurrentCulture);
                XmlDocument doc = new XmlDocument();
                // A null resolver stops the XML load from fetching any external entities or DTDs.
                doc.XmlResolver = null;
                StringReader sr = new StringReader(xml);
                doc.Load(sr);
                Persistence.FromXml(sgrph, doc.DocumentElement);
            }
            catch
            {
                // On any load failure, makes sure at least one chart area exists, because InitFrom
                // and the preview rely on ChartAreas[0].
                if (sgrph.ChartAreas.Count == 0)
                {
                    sgrph.ChartAreas.Add(new ChartArea(true));
                }
            }
            sgrph.Cursor = Cursors.Default;
            sgrph.SetDesignMode(true);

            panel1.SuspendLayout();
            panel1.Controls.Add(sgrph);
            sgrph.Dock = DockStyle.Fill;
            panel1.ResumeLayout();
        }

        private void LocalizeComponent()
        {
            buttonOK.Text = strings.BtnOKText;
            label1.Text = strings.LabelLightType;
            label2.Text = strings.LabelLightRatio;
            label3.Text = strings.LabelLightSrc;
            label4.Text = strings.LabelLightPreview;

            rbAmbient.Text = strings.RbText_Ambient;
            rbDirectional.Text = strings.RbText_InfiniteDirectional;
            rbPoint.Text = strings.RbText_FiniteDirectional;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LightDirCtl));
            this.nudZ = new FlatNumericUpDown();
            this.nudY = new FlatNumericUpDown();
            this.nudX = new FlatNumericUpDown();
            this.label3 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.rbAmbient = new RadioButton();
            this.rbDirectional = new RadioButton();
            this.rbPoint = new RadioButton();
            this.trackBarDirLightRatio = new TrackBar();
            this.label4 = new Label();
            this.buttonOK = new FlatButton();
            this.panel1 = new Panel();
            this.label5 = new Label();
            this.label6 = new Label();
            this.errorProvider = new ErrorProvider(this.components);
            ((ISupportInitialize)(this.nudZ)).BeginInit();
            ((ISupportInitialize)(this.nudY)).BeginInit();
            ((ISupportInitialize)(this.nudX)).BeginInit();
            ((ISupportInitialize)(this.trackBarDirLightRatio)).BeginInit();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // nudZ
            // 
            resources.ApplyResources(this.nudZ, ResourceLookup.LookupValue(117315));
            this.nudZ.Increment = 10;
            this.nudZ.Maximum = MINMAX_XYZ_VALUE;
            this.nudZ.Name = ResourceLookup.LookupValue(117315);
            this.nudZ.ValueChanged += new EventHandler(this.lightPos_ValueChanged);
            this.nudZ.Validated += new EventHandler(this.lightPos_ValueChanged);
            // 
            // nudY
            // 
            resources.ApplyResources(this.nudY, ResourceLookup.LookupValue(117320));
            this.nudY.Increment = 10;
            this.nudY.Maximum = MINMAX_XYZ_VALUE;
            this.nudY.Name = ResourceLookup.LookupValue(117320);
            this.nudY.ValueChanged += new EventHandler(this.lightPos_ValueChanged);
            this.nudY.Validated += new EventHandler(this.lightPos_ValueChanged);
            // 
            // nudX
            // 
            resources.ApplyResources(this.nudX, ResourceLookup.LookupValue(117325));
            this.nudX.Increment = 10;
            this.nudX.Maximum = MINMAX_XYZ_VALUE;
            this.nudX.Name = ResourceLookup.LookupValue(117325);
            this.nudX.ValueChanged += new EventHandler(this.lightPos_ValueChanged);
            this.nudX.Validated += new EventHandler(this.lightPos_ValueChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, ResourceLookup.LookupValue(117362));
            this.label3.Name = ResourceLookup.LookupValue(117362);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, ResourceLookup.LookupValue(117369));
            this.label2.Name = ResourceLookup.LookupValue(117369);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, ResourceLookup.LookupValue(117344));
            this.label1.Name = ResourceLookup.LookupValue(117344);
            // 
            // rbAmbient
            // 
            this.rbAmbient.Checked = true;
            resources.ApplyResources(this.rbAmbient, ResourceLookup.LookupValue(117351));
            this.rbAmbient.Name = ResourceLookup.LookupValue(117351);
            this.rbAmbient.TabStop = true;
            this.rbAmbient.Tag = ResourceLookup.LookupValue(117265);
            this.rbAmbient.CheckedChanged += new EventHandler(this.rbLightType_CheckedChanged);
            // 
            // rbDirectional
            // 
            resources.ApplyResources(this.rbDirectional, ResourceLookup.LookupValue(117273));
            this.rbDirectional.Name = ResourceLookup.LookupValue(117273);
            this.rbDirectional.Tag = ResourceLookup.LookupValue(117255);
            this.rbDirectional.CheckedChanged += new EventHandler(this.rbLightType_CheckedChanged);
            // 
            // rbPoint
            // 
            resources.ApplyResources(this.rbPoint, ResourceLookup.LookupValue(117307));
            this.rbPoint.Name = ResourceLookup.LookupValue(117307);
            this.rbPoint.Tag = ResourceLookup.LookupValue(117283);
            this.rbPoint.CheckedChanged += new EventHandler(this.rbLightType_CheckedChanged);
            // 
            // trackBarDirLightRatio
            // 
            resources.ApplyResources(this.trackBarDirLightRatio, ResourceLookup.LookupValue(117205));
            this.trackBarDirLightRatio.LargeChange = 10;
            this.trackBarDirLightRatio.Maximum = 100;
            this.trackBarDirLightRatio.Name = ResourceLookup.LookupValue(117205);
            this.trackBarDirLightRatio.SmallChange = 5;
            this.trackBarDirLightRatio.TickFrequency = 10;
            this.trackBarDirLightRatio.Value = 50;
            this.trackBarDirLightRatio.ValueChanged += new EventHandler(this.trackBarDirLightRatio_ValueChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, ResourceLookup.LookupValue(117195));
            this.label4.Name = ResourceLookup.LookupValue(117195);
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, ResourceLookup.LookupValue(117234));
            this.buttonOK.Name = ResourceLookup.LookupValue(117234);
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, ResourceLookup.LookupValue(117243));
            this.panel1.Name = ResourceLookup.LookupValue(117243);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, ResourceLookup.LookupValue(117218));
            this.label5.Name = ResourceLookup.LookupValue(117218);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, ResourceLookup.LookupValue(117225));
            this.label6.Name = ResourceLookup.LookupValue(117225);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            resources.ApplyResources(this.errorProvider, ResourceLookup.LookupValue(117136));
            // 
            // LightDirCtl
            // 
            this.Controls.Add(this.label5);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.trackBarDirLightRatio);
            this.Controls.Add(this.rbAmbient);
            this.Controls.Add(this.nudZ);
            this.Controls.Add(this.nudY);
            this.Controls.Add(this.nudX);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.rbDirectional);
            this.Controls.Add(this.rbPoint);
            this.Controls.Add(this.label6);
            this.Name = ResourceLookup.LookupValue(117150);
            resources.ApplyResources(this, ResourceLookup.LookupValue(117130));
            ((ISupportInitialize)(this.nudZ)).EndInit();
            ((ISupportInitialize)(this.nudY)).EndInit();
            ((ISupportInitialize)(this.nudX)).EndInit();
            ((ISupportInitialize)(this.trackBarDirLightRatio)).EndInit();
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Public members for dialog init
        private Light _light;

        public void InitFrom(Light light)
        {
            // _light and the value passed to the preview area are the same clone, so the caller's
            // light is never changed by this control.
            _light = sgrph.ChartAreas[0].Light = (Light)light.Clone();

            // A light type outside these three cases leaves the current radio selection as it is.
            switch (light.Type)
            {
                case LightType.Ambient:
                    rbAmbient.Checked = true;
                    break;
                case LightType.InfiniteDirectional:
                    rbDirectional.Checked = true;
                    break;
                case LightType.FiniteDirectional:
                    rbPoint.Checked = true;
                    break;
            }
            // The 0–1 ratio becomes a 0–100 slider position, and the cast truncates: 0.555 becomes
            // 55. Because _light is already set, a changed slider value is written back as 0.55. A
            // ratio outside 0–1 makes the TrackBar throw.
            trackBarDirLightRatio.Value = (int)(light.DirectionalRatio * 100);

            // Each assignment raises lightPos_ValueChanged, which rebuilds Source from all three
            // spinners. Between these lines the point briefly mixes new and old coordinates.
            // Coordinates beyond ±10000 make NumericUpDown throw.
            nudX.Value = (int)light.Source.X;
            nudY.Value = (int)light.Source.Y;
            nudZ.Value = (int)light.Source.Z;
        }

        public void StoreTo(ChartArea area)
        {
            // The area gets a separate copy, so later edits in this control do not reach a light
            // that has already been stored.
            area.Light = (Light)this._light.Clone();
        }
        #endregion

        #region Private events
        // lighting type
        private void rbLightType_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            // Unchecking a button also raises CheckedChanged, so only the newly checked button is
            // handled.
            if (_light == null || rb == null || !rb.Checked) return;

            try
            {
                errorProvider.SetError(sender as Control, String.Empty);
                // The button's Tag must be a LightType member name. Ambient light disables the
                // ratio and position controls.
                _light.Type = (LightType)Enum.Parse(typeof(LightType), (string)(sender as RadioButton).Tag);

                // change others
                trackBarDirLightRatio.Enabled =
                nudX.Enabled = nudY.Enabled = nudZ.Enabled = (rb != rbAmbient);
            }
            catch (Exception ex)
            {
                errorProvider.SetError(sender as Control, ex.Message);
            }
        }

        // light position
        private void lightPos_ValueChanged(object sender, EventArgs e)
        {
            if (_light == null) return;
            try
            {
                errorProvider.SetError(sender as Control, String.Empty);
                // The point is always built from all three spinners, whichever one raised the
                // event.
                _light.Source = new GrapeCity.QuaveRen.Chart.Graphics.Point3d((float)nudX.Value,
                                    (float)nudY.Value, (float)nudZ.Value);
            }
            catch (Exception ex)
            {
                errorProvider.SetError(sender as Control, ex.Message);
            }
        }

        // directional ratio
        private void trackBarDirLightRatio_ValueChanged(object sender, EventArgs e)
        {
            if (_light == null) return;
            try
            {
                errorProvider.SetError(sender as Control, String.Empty);
                // Maps slider positions 0–100 onto ratios from 0.0 to 1.0, so a slider position of
                // 50 gives 0.5.
                _light.DirectionalRatio = (float)(trackBarDirLightRatio.Value / 100f);
            }
            catch (Exception ex)
            {
                errorProvider.SetError(sender as Control, ex.Message);
            }
        }

        // button OK
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Hosted anywhere else, the button does nothing.
            ToolStripDropDown form = Parent as ToolStripDropDown;
            if (form != null) form.Close();
        }
        #endregion
    }
}
