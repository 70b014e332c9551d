/*
 * Edits a chart light in a drop-down, with a SharpGraph preview docked in panel1 and loaded from
 * an XML resource. InitFrom clones the given Light, gives that clone to the preview's first chart
 * area and keeps it in _light. The radio buttons, the ratio track bar and the X/Y/Z fields then
 * write into that clone, and StoreTo copies a further clone into the target area. Every handler
 * returns while _light is null, so nothing is written before InitFrom runs.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.ComponentModel;
using System.IO;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Exchange;
using System.Reflection;
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart.Designer
{
    [Obfuscation(Feature = "renaming", Exclude = true)]
    sealed class LightDirCtl : UserControl
    {
        /// <summary>
        /// Each coordinate field is limited to the range -10000..10000.
        /// </summary>
        const int MINMAX_XYZ_VALUE = 10000;

        public LightDirCtl()
        {
            InitializeComponent();
            LocalizeComponent();
            nudX.Maximum = nudY.Maximum = nudZ.Maximum = MINMAX_XYZ_VALUE;
            // The designer code sets only the maximum, so this line is what allows negative
            // coordinates.
            nudX.Minimum = nudY.Minimum = nudZ.Minimum = -MINMAX_XYZ_VALUE;
            this.sgrph = new SharpGraph();
            try
            {
                // The preview layout is read from the string named LightDirCtl in the namespace's
                // ControlData resource for the current culture; a missing resource or bad XML
                // lands in the catch.
                const string resNameStartup = ".ControlData";

                ResourceManager rmStartup = new ResourceManager(GetType().Namespace + resNameStartup, GetType().Assembly);
                string strStartup = rmStartup.GetString("LightDirCtl", System.Globalization.CultureInfo.CurrentCulture);

                System.Xml.XmlDocument responseDocument = new System.Xml.XmlDocument();
                System.IO.StringReader sr = new System.IO.StringReader(strStartup);

                responseDocument.Load(sr);

                Persistence.FromXml(this.sgrph, responseDocument.DocumentElement);
            }
            catch
            {
                // InitFrom indexes ChartAreas[0], so a failed load must still leave one chart
                // area.
                if (this.sgrph.ChartAreas.Count == 0)
                    this.sgrph.ChartAreas.Add(new ChartArea(true));
            }
            this.sgrph.Cursor = Cursors.Default;
			this.sgrph.SetDesignMode( true );
            panel1.SuspendLayout();
            panel1.Controls.Add(this.sgrph);
            this.sgrph.Dock = DockStyle.Fill;
            panel1.ResumeLayout(true);
        }

        void LocalizeComponent()
        {
            this.buttonOK.Text = strings.LightDirCtl_buttonOKText;
            this.label1.Text = strings.LightDirCtl_label1Text;
            this.label2.Text = strings.LightDirCtl_label2Text;
            this.label3.Text = strings.LightDirCtl_label3Text;
            this.label4.Text = strings.LightDirCtl_label4Text;
            this.rbAmbient.Text = strings.LightDirCtl_rbAmbientText;
            this.rbDirectional.Text = strings.LightDirCtl_rbDirectionalText;
            this.rbPoint.Text = strings.LightDirCtl_rbPointText;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LightDirCtl));
            this.nudZ = new FlatNumericUpDown();
            this.nudY = new FlatNumericUpDown();
            this.nudX = new FlatNumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.rbAmbient = new System.Windows.Forms.RadioButton();
            this.rbDirectional = new System.Windows.Forms.RadioButton();
            this.rbPoint = new System.Windows.Forms.RadioButton();
            this.trackBarDirLightRatio = new System.Windows.Forms.TrackBar();
            this.label4 = new System.Windows.Forms.Label();
            this.buttonOK = new FlatButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.nudZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarDirLightRatio)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // nudZ
            // 
            resources.ApplyResources(this.nudZ, "nudZ");
            this.nudZ.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudZ.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudZ.Name = "nudZ";
            this.nudZ.ValueChanged += new System.EventHandler(this.lightPos_ValueChanged);
            this.nudZ.Validated += new System.EventHandler(this.lightPos_ValueChanged);
            // 
            // nudY
            // 
            resources.ApplyResources(this.nudY, "nudY");
            this.nudY.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudY.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudY.Name = "nudY";
            this.nudY.ValueChanged += new System.EventHandler(this.lightPos_ValueChanged);
            this.nudY.Validated += new System.EventHandler(this.lightPos_ValueChanged);
            // 
            // nudX
            // 
            resources.ApplyResources(this.nudX, "nudX");
            this.nudX.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudX.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudX.Name = "nudX";
            this.nudX.ValueChanged += new System.EventHandler(this.lightPos_ValueChanged);
            this.nudX.Validated += new System.EventHandler(this.lightPos_ValueChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // rbAmbient
            // 
            this.rbAmbient.Checked = true;
            resources.ApplyResources(this.rbAmbient, "rbAmbient");
            this.rbAmbient.Name = "rbAmbient";
            this.rbAmbient.TabStop = true;
            this.rbAmbient.Tag = "Ambient";
            this.rbAmbient.CheckedChanged += new System.EventHandler(this.rbLightType_CheckedChanged);
            // 
            // rbDirectional
            // 
            resources.ApplyResources(this.rbDirectional, "rbDirectional");
            this.rbDirectional.Name = "rbDirectional";
            this.rbDirectional.Tag = "InfiniteDirectional";
            this.rbDirectional.CheckedChanged += new System.EventHandler(this.rbLightType_CheckedChanged);
            // 
            // rbPoint
            // 
            resources.ApplyResources(this.rbPoint, "rbPoint");
            this.rbPoint.Name = "rbPoint";
            this.rbPoint.Tag = "FiniteDirectional";
            this.rbPoint.CheckedChanged += new System.EventHandler(this.rbLightType_CheckedChanged);
            // 
            // trackBarDirLightRatio
            // 
            resources.ApplyResources(this.trackBarDirLightRatio, "trackBarDirLightRatio");
            this.trackBarDirLightRatio.LargeChange = 10;
            this.trackBarDirLightRatio.Maximum = 100;
            this.trackBarDirLightRatio.Name = "trackBarDirLightRatio";
            this.trackBarDirLightRatio.SmallChange = 5;
            this.trackBarDirLightRatio.TickFrequency = 10;
            this.trackBarDirLightRatio.Value = 50;
            this.trackBarDirLightRatio.ValueChanged += new System.EventHandler(this.trackBarDirLightRatio_ValueChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            resources.ApplyResources(this.errorProvider, "errorProvider");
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
            this.Name = "LightDirCtl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.nudZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarDirLightRatio)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        FlatNumericUpDown nudZ;
        FlatNumericUpDown nudY;
        FlatNumericUpDown nudX;
        Label label3;
        Label label2;
        Label label1;
        RadioButton rbAmbient;
        RadioButton rbDirectional;
        RadioButton rbPoint;
        Label label4;
        TrackBar trackBarDirLightRatio;
        FlatButton buttonOK;
        Panel panel1;
        IContainer components;
        Label label5;
        Label label6;
        SharpGraph sgrph;
        ErrorProvider errorProvider;
        Light _light;

        public void InitFrom(Light light)
        {
            // The assignment expression yields the clone itself, so _light and the preview's area
            // are given the same object.
            _light = this.sgrph.ChartAreas[0].Light = (Light)light.Clone();
            // Setting Checked raises rbLightType_CheckedChanged now that _light is set, which
            // updates the enabled state; a type with no matching button leaves the previous
            // choice.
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
            // These setters raise the handlers below, which write back truncated values: a ratio
            // of 0.456 becomes 45 and then 0.45, and a source of (12.7, -3.2, 5) becomes (12, -3,
            // 5). TrackBar.Value and NumericUpDown.Value throw ArgumentOutOfRangeException outside
            // 0..100 and ±10000.
            trackBarDirLightRatio.Value = (int)(light.DirectionalRatio * 100f);
            nudX.Value = (int)light.Source.X;
            nudY.Value = (int)light.Source.Y;
            nudZ.Value = (int)light.Source.Z;
        }

        public void StoreTo(ChartArea area)
        {
            // A further clone, so later edits in this control do not reach the area; InitFrom must
            // run first, since _light is null until then.
            area.Light = (Light)_light.Clone();
        }

        void rbLightType_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            // CheckedChanged fires for the button being cleared and for the one being checked;
            // only the checked one is acted on.
            if (_light == null || rb == null || !rb.Checked)
                return;
            try
            {
                errorProvider.SetError(sender as Control, string.Empty);
                // Tag holds a LightType member name, e.g. "FiniteDirectional" on rbPoint; a parse
                // or setter error is shown on the button through errorProvider.
                _light.Type = (LightType)Enum.Parse(typeof(LightType), (string)rb.Tag);
                // An ambient light has no position or ratio, so those inputs are disabled for it.
                trackBarDirLightRatio.Enabled = nudX.Enabled = nudY.Enabled = nudZ.Enabled = rb != rbAmbient;
            }
            catch (Exception ex)
            {
                errorProvider.SetError(sender as Control, ex.Message);
            }
        }

        void lightPos_ValueChanged(object sender, EventArgs e)
        {
            if (_light == null)
                return;
            try
            {
                errorProvider.SetError(sender as Control, string.Empty);
                // Rebuilds the whole source from all three fields, so a change to one keeps the
                // other two; it also runs on Validated to apply a typed value.
                _light.Source = new Point3d((float)nudX.Value, (float)nudY.Value, (float)nudZ.Value);
            }
            catch (Exception ex)
            {
                errorProvider.SetError(sender as Control, ex.Message);
            }
        }

        void trackBarDirLightRatio_ValueChanged(object sender, EventArgs e)
        {
            if (_light == null)
                return;
            try
            {
                errorProvider.SetError(sender as Control, string.Empty);
                // Maps the 0..100 track bar to a 0..1 ratio, e.g. 50 becomes 0.5.
                _light.DirectionalRatio = trackBarDirLightRatio.Value / 100f;
            }
            catch (Exception ex)
            {
                errorProvider.SetError(sender as Control, ex.Message);
            }
        }

        void buttonOK_Click(object sender, EventArgs e)
        {
            // Does nothing when the control is not hosted directly in a ToolStripDropDown.
            ToolStripDropDown dropDown = this.Parent as ToolStripDropDown;
            if (dropDown != null)
                dropDown.Close();
        }
    }
}
