/*
 * Edits a chart light in a small designer panel. InitFrom clones a light, assigns that clone to
 * the preview chart's first chart area, and loads its values into the radio buttons, the track bar
 * and the X/Y/Z spin boxes. Each control's change handler then writes straight into the clone.
 * StoreTo gives the target area a further clone, and the OK button closes the hosting drop-down.
 * InitFrom must run first, because every handler does nothing while no clone exists.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Graphics;
using System.Resources;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Drawing;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using Point = System.Drawing.Point;
using Point3d = GrapeCity.QuaveRen.Chart.Graphics.Point3d;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	internal sealed class LightDirCtl : UserControl
	{
		/// <summary>
		/// The constructor uses this to widen the spin boxes to -10000..10000. The designer sets
		/// them to 0..10000.
		/// </summary>
		private const int MINMAX_XYZ_VALUE = 10000;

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
		private System.ComponentModel.IContainer components;
		private Label label5;
		private Label label6;
		private SharpGraph sgrph;
		private ErrorProvider errorProvider;

		/// <summary>
		/// Working copy being edited. It stays null until InitFrom, and every change handler
		/// returns early while it is null.
		/// </summary>
		private Light _light;
		private Func<System.Drawing.Graphics, GrapeCity.QuaveRen.Chart.Graphics.Canvas> _canvasFactory;

		/// <summary>
		/// The constructor runs before this field is set, so it can only pass a null factory to the
		/// preview. This method forwards the real one.
		/// </summary>
		internal void SetCanvasFactory(Func<System.Drawing.Graphics, Canvas> canvasFactory)
		{
			this._canvasFactory = canvasFactory;
			sgrph.SetCanvasFactory(canvasFactory);
		}


		public LightDirCtl()
		{
			InitializeComponent();
			this.Font = DefaultFontFactory.DefaultWinFormsFont;
			LocalizeComponent();

			nudX.Maximum = nudY.Maximum = nudZ.Maximum = MINMAX_XYZ_VALUE;
			nudX.Minimum = nudY.Minimum = nudZ.Minimum = -MINMAX_XYZ_VALUE;

			// Loads the preview layout from an XML string resource. If lookup, parsing or loading
			// throws, the catch makes sure at least one chart area exists so InitFrom can use
			// ChartAreas[0].
			sgrph = new SharpGraph(null);
			sgrph.SetCanvasFactory(this._canvasFactory);
			try
			{
				string sXml = (new ResourceManager(this.GetType().Assembly.GetName().Name + ".Resources.dummygraph", this.GetType().Assembly)).GetString("dummygraph", CultureInfo.CurrentCulture);
				XmlDocument doc = new XmlDocument();
				StringReader sr = new StringReader(sXml);
				doc.Load(sr);
				Exchange.Persistence.FromXml(sgrph, doc.DocumentElement);
			}
			catch
			{
				// An area is added only when the failed load left none, so any areas already
				// loaded are kept.
				if (sgrph.ChartAreas.Count == 0)
				{
					sgrph.ChartAreas.Add(new ChartArea(true));
				}
			}
			sgrph.Cursor = System.Windows.Forms.Cursors.Default;
			sgrph.SetDesignMode(true);

			panel1.SuspendLayout();
			panel1.Controls.Add(sgrph);
			sgrph.Dock = DockStyle.Fill;
			panel1.ResumeLayout(true);
		}

		private void LocalizeComponent()
		{
			buttonOK.Text = strings.Button_OK;
			label1.Text = strings.LightDirCtl_XLabel;
			label2.Text = strings.LightDirCtl_YLabel;
			label3.Text = strings.LightDirCtl_ZLabel;
			label4.Text = strings.LightDirCtl_DirectionalRatioLabel;
			rbAmbient.Text = strings.LightType_Ambient;
			rbDirectional.Text = strings.LightType_Directional;
			rbPoint.Text = strings.LightType_Point;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LightDirCtl));
			this.nudZ = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();
			this.nudY = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();
			this.nudX = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.rbAmbient = new System.Windows.Forms.RadioButton();
			this.rbDirectional = new System.Windows.Forms.RadioButton();
			this.rbPoint = new System.Windows.Forms.RadioButton();
			this.trackBarDirLightRatio = new System.Windows.Forms.TrackBar();
			this.label4 = new System.Windows.Forms.Label();
			this.buttonOK = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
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
			this.rbDirectional.Tag = "Directional";
			this.rbDirectional.CheckedChanged += new System.EventHandler(this.rbLightType_CheckedChanged);
			// 
			// rbPoint
			// 
			resources.ApplyResources(this.rbPoint, "rbPoint");
			this.rbPoint.Name = "rbPoint";
			this.rbPoint.Tag = "Point";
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
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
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
			((System.ComponentModel.ISupportInitialize)(this.nudZ)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudX)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarDirLightRatio)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// The clone is assigned before the controls are set, so the change handlers these setters
		/// fire already write into it. Unknown types leave the radio selection as it was. The ratio
		/// is scaled to the 0..100 track bar (0.35 becomes 35), and coordinates are truncated (12.7
		/// shows as 12). Out-of-range values make the track bar or spin box setter throw.
		/// </summary>
		public void InitFrom(Light light)
		{
			_light = sgrph.ChartAreas[0].Light = (Light)light.Clone();
			switch (light.Type)
			{
				case LightType.Ambient:
					rbAmbient.Checked = true;
					break;
				case LightType.Directional:
					rbDirectional.Checked = true;
					break;
				case LightType.Point:
					rbPoint.Checked = true;
					break;
			}
			trackBarDirLightRatio.Value = (int)(light.DirectionalRatio * 100f);
			nudX.Value = (int)light.Source.X;
			nudY.Value = (int)light.Source.Y;
			nudZ.Value = (int)light.Source.Z;
		}

		/// <summary>
		/// Gives the area its own clone instead of the object this control keeps editing.
		/// </summary>
		public void StoreTo(ChartArea area)
		{
			area.Light = (Light)_light.Clone();
		}

		private void rbLightType_CheckedChanged(object sender, EventArgs e)
		{
			RadioButton rb = sender as RadioButton;
			// Switching the light type fires CheckedChanged on both the old and the new button.
			// Only the newly checked one is handled.
			if (_light == null || rb == null || !rb.Checked) return;
			try
			{
				errorProvider.SetError(sender as Control, string.Empty);
				// The button's Tag names a LightType member. A parse failure is shown through the
				// error provider instead of propagating.
				_light.Type = (LightType)Enum.Parse(typeof(LightType), (sender as RadioButton).Tag as string);
				// Position and ratio do not apply to ambient light, so those controls are disabled
				// for it.
				trackBarDirLightRatio.Enabled = nudY.Enabled = nudZ.Enabled = nudX.Enabled = !object.ReferenceEquals(rb, rbAmbient);
			}
			catch (Exception ex)
			{
				errorProvider.SetError(sender as Control, ex.Message);
			}
		}

		private void lightPos_ValueChanged(object sender, EventArgs e)
		{
			if (_light == null) return;
			try
			{
				errorProvider.SetError(sender as Control, string.Empty);
				// This handler is wired to both ValueChanged and Validated on all three boxes. It
				// rebuilds Source from all three current values each time.
				_light.Source = new Point3d((float)nudX.Value, (float)nudY.Value, (float)nudZ.Value);
			}
			catch (Exception ex)
			{
				errorProvider.SetError(sender as Control, ex.Message);
			}
		}

		private void trackBarDirLightRatio_ValueChanged(object sender, EventArgs e)
		{
			if (_light == null) return;
			try
			{
				errorProvider.SetError(sender as Control, string.Empty);
				// Maps the 0..100 track bar to a 0..1 ratio; for example, 50 gives 0.5.
				_light.DirectionalRatio = trackBarDirLightRatio.Value / 100f;
			}
			catch (Exception ex)
			{
				errorProvider.SetError(sender as Control, ex.Message);
			}
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// The click closes the panel only when it is hosted directly in a ToolStripDropDown.
			// Anywhere else it does nothing.
			ToolStripDropDown owner = this.Parent as ToolStripDropDown;
			if (owner != null)
			{
				owner.Close();
			}
		}
	}
}
