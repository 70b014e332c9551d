/*
 * A designer pop-up control for editing a chart area's 3D view: rotation, orthogonal versus
 * perspective projection, DX/DY offsets, perspective ratio and Z depth. InitFrom must run first.
 * It clones the area's projection, gives the clone to the first chart area of an embedded preview
 * chart, and keeps it as the working copy. Trackbars, numeric up-downs, the checkbox and mouse
 * drags on the preview all edit that working copy, and each handler returns early while it is
 * still null. StoreTo later gives the area a clone of the working copy together with the Z depth
 * value.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Resources;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using ProjectionType = GrapeCity.QuaveRen.Chart.Graphics.ProjectionType;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	using Persistence = GrapeCity.QuaveRen.Chart.Exchange.Persistence;
	/// <summary>
	/// 3D View point projection
	/// </summary>
	sealed internal class ViewPointProjectionCtl : UserControl
	{
		IContainer components;
		private System.Windows.Forms.TrackBar trackBarHorizontalRotation;
		private System.Windows.Forms.Label labelHorizontalRotation;
		private System.Windows.Forms.Label labelVerticalRotation;
		private System.Windows.Forms.TrackBar trackBarVerticalRotation;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private FlickerFreePanel panelViewPoint;
		private FlatNumericUpDown nudZDepth;
		private FlatNumericUpDown nudDY;
		private FlatNumericUpDown nudDX;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.CheckBox checkBoxOrtogonal;
		private FlatButton buttonOK;
		/// <summary>
		/// Preview chart docked in panelViewPoint. Its first chart area receives the working
		/// projection, and its mouse events drive rotation by dragging.
		/// </summary>
		private readonly SharpGraph sgrph;
		/// <summary>
		/// True only while the left button is held down on the preview. Set by MouseDown and
		/// cleared by MouseUp.
		/// </summary>
		private bool _trackingAngles;
		private System.Windows.Forms.Panel panelOrtho;
		private System.Windows.Forms.Panel panelPerspective;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.TrackBar trackBarPerspRatio;
		private FlatNumericUpDown nudPerspRatio;
		private FlatNumericUpDown nudHR;
		private FlatNumericUpDown nudVR;
		private System.Windows.Forms.ErrorProvider errorProvider;
		/// <summary>
		/// Working copy of the projection. Null until InitFrom runs, and every handler except the Z
		/// depth one returns early while it is null.
		/// </summary>
		private Projection _projection;

		/// <summary>
		/// Mouse position at the previous MouseDown or MouseMove, used as the origin for the next
		/// drag delta.
		/// </summary>
		Point _lastMousePos = Point.Empty;
		public ViewPointProjectionCtl()
		{
			InitializeComponent();
			nudDX.BringToFront();
			nudDY.BringToFront();
			labelVerticalRotation.BringToFront();
			nudPerspRatio.BringToFront();
			// Runs after InitializeComponent, so the localized texts replace the ones applied from
			// resources.
			LocalizeComponent();
			// Leaves a bottom margin equal to the top margin. For example, Height 300 and Top 10
			// give a panel height of 280.
			panelViewPoint.Height = Height - panelViewPoint.Top * 2;

			// Both panels sit at the same spot. The projection type decides which one is visible.
			panelPerspective.Location = panelOrtho.Location;

			// The up-downs get the same -90..90 range as the rotation trackbars, so values copied
			// between them stay in range. These limits are set after InitializeComponent and are
			// the ones in force.
			nudHR.Maximum = nudVR.Maximum = 90;
			nudHR.Minimum = nudVR.Minimum = -90;

			// Loads the preview chart from an XML string resource. If anything in the load fails,
			// the catch block makes sure at least one chart area exists, because InitFrom and the
			// Z depth handler index ChartAreas[0].
			sgrph = new SharpGraph(null) { };
			try
			{
				// Like the light editor, the preview chart comes from the ChartStrings table.
				ResourceManager resources = new ResourceManager("ChartStrings", GetType().Assembly);
				System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
				string projection = resources.GetString("DefaultXmlForProjection", culture);
				XmlDocument document = new XmlDocument();
				StringReader reader = new StringReader(projection);
				document.Load(reader);
				// Read templateItem chartArea XML into sgraph
				Persistence.FromXml(sgrph, document.DocumentElement);
			}
			catch
			{ //Create ChartArea, if there is no chartarea on sharpgraph.
				if (sgrph.ChartAreas.Count == 0)
				{
					sgrph.ChartAreas.Add(new ChartArea(true));
				}
			}
			// Turns on design mode, shows a move cursor and hooks the three mouse handlers that
			// implement drag-to-rotate.
			sgrph.SetDesignMode(true);
			sgrph.Cursor = Cursors.SizeAll;
			sgrph.MouseDown += new MouseEventHandler(sgrph_MouseDown);
			sgrph.MouseUp += new MouseEventHandler(sgrph_MouseUp);
			sgrph.MouseMove += new MouseEventHandler(sgrph_MouseMove);
			panelViewPoint.SuspendLayout();
			panelViewPoint.Controls.Add(sgrph);
			sgrph.Dock = DockStyle.Fill;
			panelViewPoint.ResumeLayout(true);
		}

		// Localize the UI
		private void LocalizeComponent()
		{
			labelHorizontalRotation.Text = strings.HorizontalRotationLabel;
			labelVerticalRotation.Text = strings.VerticalRotationLabel;
			label7.Text = strings.ProjectionDXLabel;
			label8.Text = strings.ProjectionDYLabel;
			label9.Text = strings.ZDepthLabel;
			checkBoxOrtogonal.Text = strings.IsOrtogonalCheckBox;
			label11.Text = strings.DistortionLabel;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here. The preview chart is a child control
			// of panelViewPoint.
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewPointProjectionCtl));
			this.trackBarHorizontalRotation = new System.Windows.Forms.TrackBar();
			this.labelHorizontalRotation = new System.Windows.Forms.Label();
			this.labelVerticalRotation = new System.Windows.Forms.Label();
			this.trackBarVerticalRotation = new System.Windows.Forms.TrackBar();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.checkBoxOrtogonal = new System.Windows.Forms.CheckBox();
			this.panelOrtho = new System.Windows.Forms.Panel();
			this.panelPerspective = new System.Windows.Forms.Panel();
			this.label13 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.trackBarPerspRatio = new System.Windows.Forms.TrackBar();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.nudDX = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();
			this.nudDY = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();
			this.nudVR = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();
			this.nudHR = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();
			this.nudZDepth = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();
			this.buttonOK = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
			this.panelViewPoint = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlickerFreePanel();
			this.nudPerspRatio = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.trackBarHorizontalRotation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarVerticalRotation)).BeginInit();
			this.panelOrtho.SuspendLayout();
			this.panelPerspective.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarPerspRatio)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudDX)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudDY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudVR)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudHR)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudZDepth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPerspRatio)).BeginInit();
			this.SuspendLayout();
			// 
			// trackBarHorizontalRotation
			// 
			resources.ApplyResources(this.trackBarHorizontalRotation, "trackBarHorizontalRotation");
			this.trackBarHorizontalRotation.LargeChange = 15;
			this.trackBarHorizontalRotation.Maximum = 90;
			this.trackBarHorizontalRotation.Minimum = -90;
			this.trackBarHorizontalRotation.Name = "trackBarHorizontalRotation";
			this.trackBarHorizontalRotation.SmallChange = 5;
			this.trackBarHorizontalRotation.TickFrequency = 15;
			this.trackBarHorizontalRotation.Scroll += new System.EventHandler(this.trackBarRotation_Scroll);
			// 
			// labelHorizontalRotation
			// 
			resources.ApplyResources(this.labelHorizontalRotation, "labelHorizontalRotation");
			this.labelHorizontalRotation.Name = "labelHorizontalRotation";
			// 
			// labelVerticalRotation
			// 
			resources.ApplyResources(this.labelVerticalRotation, "labelVerticalRotation");
			this.labelVerticalRotation.Name = "labelVerticalRotation";
			// 
			// trackBarVerticalRotation
			// 
			resources.ApplyResources(this.trackBarVerticalRotation, "trackBarVerticalRotation");
			this.trackBarVerticalRotation.LargeChange = 15;
			this.trackBarVerticalRotation.Maximum = 90;
			this.trackBarVerticalRotation.Minimum = -90;
			this.trackBarVerticalRotation.Name = "trackBarVerticalRotation";
			this.trackBarVerticalRotation.SmallChange = 5;
			this.trackBarVerticalRotation.TickFrequency = 15;
			this.trackBarVerticalRotation.Scroll += new System.EventHandler(this.trackBarRotation_Scroll);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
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
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// checkBoxOrtogonal
			// 
			this.checkBoxOrtogonal.Checked = true;
			this.checkBoxOrtogonal.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.checkBoxOrtogonal, "checkBoxOrtogonal");
			this.checkBoxOrtogonal.Name = "checkBoxOrtogonal";
			this.checkBoxOrtogonal.CheckedChanged += new System.EventHandler(this.checkBoxOrtogonal_CheckedChanged);
			// 
			// panelOrtho
			// 
			this.panelOrtho.Controls.Add(this.label7);
			this.panelOrtho.Controls.Add(this.nudDX);
			this.panelOrtho.Controls.Add(this.label8);
			this.panelOrtho.Controls.Add(this.nudDY);
			resources.ApplyResources(this.panelOrtho, "panelOrtho");
			this.panelOrtho.Name = "panelOrtho";
			// 
			// panelPerspective
			// 
			this.panelPerspective.BackColor = System.Drawing.SystemColors.Control;
			this.panelPerspective.Controls.Add(this.label13);
			this.panelPerspective.Controls.Add(this.label10);
			this.panelPerspective.Controls.Add(this.label11);
			this.panelPerspective.Controls.Add(this.nudPerspRatio);
			this.panelPerspective.Controls.Add(this.trackBarPerspRatio);
			resources.ApplyResources(this.panelPerspective, "panelPerspective");
			this.panelPerspective.Name = "panelPerspective";
			// 
			// label13
			// 
			resources.ApplyResources(this.label13, "label13");
			this.label13.Name = "label13";
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// trackBarPerspRatio
			// 
			resources.ApplyResources(this.trackBarPerspRatio, "trackBarPerspRatio");
			this.trackBarPerspRatio.Maximum = 100;
			this.trackBarPerspRatio.Name = "trackBarPerspRatio";
			this.trackBarPerspRatio.SmallChange = 5;
			this.trackBarPerspRatio.TickFrequency = 15;
			this.trackBarPerspRatio.Scroll += new System.EventHandler(this.trackBarPerspRatio_Scroll);
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			resources.ApplyResources(this.errorProvider, "errorProvider");
			// 
			// nudDX
			// 
			this.nudDX.DecimalPlaces = 2;
			this.nudDX.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			resources.ApplyResources(this.nudDX, "nudDX");
			this.nudDX.Maximum = new decimal(new int[] {
            3,
            0,
            0,
            0});
			this.nudDX.Name = "nudDX";
			this.nudDX.ValueChanged += new System.EventHandler(this.nudDX_ValueChanged);
			this.nudDX.Validated += new System.EventHandler(this.nudDX_ValueChanged);
			// 
			// nudDY
			// 
			this.nudDY.DecimalPlaces = 2;
			this.nudDY.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			resources.ApplyResources(this.nudDY, "nudDY");
			this.nudDY.Maximum = new decimal(new int[] {
            3,
            0,
            0,
            0});
			this.nudDY.Name = "nudDY";
			this.nudDY.ValueChanged += new System.EventHandler(this.nudDY_ValueChanged);
			this.nudDY.Validated += new System.EventHandler(this.nudDY_ValueChanged);
			// 
			// nudVR
			// 
			resources.ApplyResources(this.nudVR, "nudVR");
			this.nudVR.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
			this.nudVR.Minimum = new decimal(new int[] {
            90,
            0,
            0,
            0});
			this.nudVR.Name = "nudVR";
			this.nudVR.Value = new decimal(new int[] {
            90,
            0,
            0,
            0});
			this.nudVR.ValueChanged += new System.EventHandler(this.flatVR_ValueChanged);
			this.nudVR.Validated += new System.EventHandler(this.flatVR_ValueChanged);
			// 
			// nudHR
			// 
			resources.ApplyResources(this.nudHR, "nudHR");
			this.nudHR.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
			this.nudHR.Minimum = new decimal(new int[] {
            90,
            0,
            0,
            0});
			this.nudHR.Name = "nudHR";
			this.nudHR.Value = new decimal(new int[] {
            90,
            0,
            0,
            0});
			this.nudHR.ValueChanged += new System.EventHandler(this.flatHR_ValueChanged);
			this.nudHR.Validated += new System.EventHandler(this.flatHR_ValueChanged);
			// 
			// nudZDepth
			// 
			this.nudZDepth.DecimalPlaces = 2;
			this.nudZDepth.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			resources.ApplyResources(this.nudZDepth, "nudZDepth");
			this.nudZDepth.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.nudZDepth.Name = "nudZDepth";
			this.nudZDepth.ValueChanged += new System.EventHandler(this.nudZDepth_ValueChanged);
			this.nudZDepth.Validated += new System.EventHandler(this.nudZDepth_ValueChanged);
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// panelViewPoint
			// 
			this.panelViewPoint.BackColor = System.Drawing.Color.Transparent;
			this.panelViewPoint.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelViewPoint.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.panelViewPoint, "panelViewPoint");
			this.panelViewPoint.Name = "panelViewPoint";
			// 
			// nudPerspRatio
			// 
			resources.ApplyResources(this.nudPerspRatio, "nudPerspRatio");
			this.nudPerspRatio.Name = "nudPerspRatio";
			this.nudPerspRatio.ValueChanged += new System.EventHandler(this.nudPerspRatio_ValueChanged);
			this.nudPerspRatio.Validated += new System.EventHandler(this.nudPerspRatio_ValueChanged);
			// 
			// ViewPointProjectionCtl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelOrtho);
			this.Controls.Add(this.nudVR);
			this.Controls.Add(this.nudHR);
			this.Controls.Add(this.checkBoxOrtogonal);
			this.Controls.Add(this.nudZDepth);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.labelHorizontalRotation);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.panelViewPoint);
			this.Controls.Add(this.labelVerticalRotation);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.trackBarVerticalRotation);
			this.Controls.Add(this.trackBarHorizontalRotation);
			this.Controls.Add(this.panelPerspective);
			this.Name = "ViewPointProjectionCtl";
			((System.ComponentModel.ISupportInitialize)(this.trackBarHorizontalRotation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarVerticalRotation)).EndInit();
			this.panelOrtho.ResumeLayout(false);
			this.panelPerspective.ResumeLayout(false);
			this.panelPerspective.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarPerspRatio)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudDX)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudDY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudVR)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudHR)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudZDepth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPerspRatio)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Init data from given chartarea
		/// </summary>
		/// <param name="area"></param>
		public void InitFrom(ChartArea area)
        {
			// The single clone is assigned to both the preview's first chart area and the working
			// copy.
			_projection = sgrph.ChartAreas[0].Projection = (Projection)area.Projection.Clone();
			// The horizontal trackbar holds the negated rotation, while nudHR shows the rotation
			// itself. The vertical trackbar is not negated.
			trackBarHorizontalRotation.Value = -(int)_projection.HorizontalRotation;
			trackBarVerticalRotation.Value = (int)_projection.VerticalRotation;
			nudDX.Value = (decimal)_projection.ProjectionDX;
			nudDY.Value = (decimal)_projection.ProjectionDY;
			nudZDepth.Value = (decimal)area.ZDepthRatio;
			// Setting the up-down values raises their ValueChanged handlers, which write the same
			// values back into the working copy.
			nudPerspRatio.Value = trackBarPerspRatio.Value = (int)_projection.PerspectiveRatioPct;
			panelPerspective.Visible =	_projection.ProjectionType == ProjectionType.Perspective;
			panelOrtho.Visible = _projection.ProjectionType == ProjectionType.Orthogonal;
			// Setting Value in code does not raise Scroll, so the handler is called directly to
			// copy the trackbar values into nudVR and nudHR.
			trackBarRotation_Scroll(trackBarVerticalRotation, new EventArgs());
			trackBarRotation_Scroll(trackBarHorizontalRotation, new EventArgs());
		}

		/// <summary>
		/// Store view point to given chartarea
		/// </summary>
		/// <param name="area"></param>
		public void StoreTo(ChartArea area)
        {
			// The area receives a clone rather than the working object, so later edits in this
			// control do not reach it until StoreTo runs again.
			area.Projection = (Projection)_projection.Clone();
			// Z depth is read from the up-down because the working projection does not hold it.
			area.ZDepthRatio = (float)nudZDepth.Value;
		}

		/// <summary>
		/// rotate horizontal or vertical if need
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void sgrph_MouseMove(object sender, MouseEventArgs e)
		{
			if (_projection == null)
				return;
			if (!_trackingAngles)
				return;
			// Guards the divisions below against a zero-sized preview.
			if (sgrph.Width == 0)
				return;
			if (sgrph.Height == 0)
				return;
			// The drag delta is a fraction of the preview size, and a full width or height of drag
			// equals 180 degrees. For example, 50 px on a 200 px wide preview adds 0.25 * 180 = 45
			// to the trackbar value.
			float xDif = (float)(e.X - _lastMousePos.X) / sgrph.Width;
			float yDif = (float)(e.Y - _lastMousePos.Y) / sgrph.Height;
			float htrack = trackBarHorizontalRotation.Value;
			float vTrack = trackBarVerticalRotation.Value;
			if (_trackingAngles)
			{
				htrack += xDif * 180;
				vTrack += yDif * 180;
			}

			// The new angle is clamped to the trackbar range of -90..90 and then truncated to an
			// integer.
			trackBarHorizontalRotation.Value = (int)Math.Min(Math.Max(htrack, -90), 90);
			trackBarVerticalRotation.Value = (int)Math.Min(Math.Max(vTrack, -90), 90);
			// These assignments raise the up-downs' ValueChanged handlers, which write the same
			// angles again.
			nudHR.Value = -trackBarHorizontalRotation.Value;
			nudVR.Value = trackBarVerticalRotation.Value;

			// The origin moves to the current point, so each move applies only the delta since the
			// previous event.
			_lastMousePos = new Point(e.X, e.Y);
			_projection.HorizontalRotation = -trackBarHorizontalRotation.Value;
			_projection.VerticalRotation = trackBarVerticalRotation.Value;
		}

		/// <summary>
		/// start angle tracking
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void sgrph_MouseDown(object sender, MouseEventArgs e)
		{
			// Only the left button starts tracking. A press with any other button stops it.
			_trackingAngles = (e.Button == MouseButtons.Left);
			_lastMousePos = new Point(e.X, e.Y);
		}

		/// <summary>
		/// end angle tracking
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void sgrph_MouseUp(object sender, MouseEventArgs e)
		{
			_trackingAngles = false;
		}

		/// <summary>
		/// Close button
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			// Close Projection Dialog
			if (Parent is ToolStripDropDown parent)
				parent.Close();
		}

		/// <summary>
		/// Visual update : horizontal and vertical trackbars
		/// </summary>
		private void trackBarRotation_Scroll(object sender, EventArgs e)
		{
			if (_projection == null)
				return;

			try
			{
				// Any earlier error on this control is cleared first, so the error icon is left
				// only when this update throws.
				errorProvider.SetError(sender as Control, string.Empty);
				TrackBar track = sender as TrackBar;
				// A sender that is neither rotation trackbar changes nothing.
				if (track == trackBarHorizontalRotation)
				{
					_projection.HorizontalRotation = -track.Value;
					nudHR.Value = -track.Value;
				}
				else if (track == trackBarVerticalRotation)
				{
					_projection.VerticalRotation = track.Value;
					nudVR.Value = track.Value;
				}
			}
			catch (Exception ex)
			{
				errorProvider.SetError(sender as Control, ex.Message);
			}
		}

		/// <summary>
		/// Visual update : 2D checkbox
		/// </summary>
		private void checkBoxOrtogonal_CheckedChanged(object sender, EventArgs e)
		{
			if (_projection == null)
				return;

			try
			{
				errorProvider.SetError(sender as Control, string.Empty);
				// The checkbox chooses between the two projection types and shows the matching
				// settings panel.
				if (checkBoxOrtogonal.Checked)
				{
					_projection.ProjectionType = ProjectionType.Orthogonal;
					panelPerspective.Visible = false;
					panelOrtho.Visible = true;
				}
				else
				{
					_projection.ProjectionType = ProjectionType.Perspective;
					panelOrtho.Visible = false;
					panelPerspective.Visible = true;
				}
			}
			catch (Exception ex)
			{
				errorProvider.SetError(sender as Control, ex.Message);
			}
		}

		/// <summary>
		/// Visual update : Z Depth ratios
		/// </summary>
		private void nudZDepth_ValueChanged(object sender, EventArgs e)
		{
			// Checks the preview chart rather than the working copy, because it writes the depth
			// straight into the preview's chart area.
			if (sgrph == null)
				return;
			try
			{
				errorProvider.SetError(sender as Control, string.Empty);
				sgrph.ChartAreas[0].ZDepthRatio = (float)nudZDepth.Value;
			}
			catch (Exception ex)
			{
				errorProvider.SetError(sender as Control, ex.Message);
			}
		}

		/// <summary>
		/// Visual update : DX
		/// </summary>
		private void nudDX_ValueChanged(object sender, EventArgs e)
		{
			if (_projection == null)
				return;
			try
			{
				errorProvider.SetError(sender as Control, string.Empty);
				_projection.ProjectionDX = (float)nudDX.Value;
			}
			catch (Exception ex)
			{
				errorProvider.SetError(sender as Control, ex.Message);
			}
		}

		/// <summary>
		/// Visual update : DY
		/// </summary>
		private void nudDY_ValueChanged(object sender, EventArgs e)
		{
			if (_projection == null)
				return;
			try
			{
				errorProvider.SetError(sender as Control, string.Empty);
				_projection.ProjectionDY = (float)nudDY.Value;
			}
			catch (Exception ex)
			{
				errorProvider.SetError(sender as Control, ex.Message);
			}
		}

		/// <summary>
		/// Visual update : horizontal rotation number updown
		/// </summary>
		private void flatHR_ValueChanged(object sender, EventArgs e)
		{
			if (_projection == null)
				return;
			try
			{
				errorProvider.SetError(sender as Control, string.Empty);
				// The negation is undone when reading the angle back. For example, nudHR 30 gives
				// trackbar -30, and HorizontalRotation becomes 30.
				trackBarHorizontalRotation.Value = (int)-nudHR.Value;
				_projection.HorizontalRotation = -trackBarHorizontalRotation.Value;
			}
			catch (Exception ex)
			{
				errorProvider.SetError(sender as Control, ex.Message);
			}
		}

		/// <summary>
		///  Visual update : vertical rotation number updown
		/// </summary>
		private void flatVR_ValueChanged(object sender, EventArgs e)
		{
			if (_projection == null)
				return;
			try
			{
				errorProvider.SetError(sender as Control, string.Empty);
				// The vertical angle uses no sign flip, and the value is truncated to an integer
				// for the trackbar.
				_projection.VerticalRotation = trackBarVerticalRotation.Value = (int)nudVR.Value;
			}
			catch (Exception ex)
			{
				errorProvider.SetError(sender as Control, ex.Message);
			}
		}

		/// <summary>
		/// Visual update : perspective ratio trackbar
		/// </summary>
		private void trackBarPerspRatio_Scroll(object sender, EventArgs e)
		{
			if (_projection == null)
				return;
			try
			{
				errorProvider.SetError(sender as Control, string.Empty);
				// Comparing first stops an update loop. Setting nudPerspRatio raises its
				// ValueChanged handler, which then finds the values equal and skips the update.
				if (_projection.PerspectiveRatioPct != trackBarPerspRatio.Value)
					_projection.PerspectiveRatioPct = (int) (nudPerspRatio.Value = trackBarPerspRatio.Value);
			}
			catch (Exception ex)
			{
				errorProvider.SetError(sender as Control, ex.Message);
			}
		}

		/// <summary>
		/// Visual update : perspective ratio numericupdown
		/// </summary>
		private void nudPerspRatio_ValueChanged(object sender, EventArgs e)
		{
			if (_projection == null)
				return;
			try
			{
				errorProvider.SetError(sender as Control, string.Empty);
				// Setting the trackbar Value in code does not raise Scroll. The trackbar range of
				// 0..100 bounds the accepted percentages.
				if (_projection.PerspectiveRatioPct != (int)nudPerspRatio.Value)
					_projection.PerspectiveRatioPct = trackBarPerspRatio.Value = (int)nudPerspRatio.Value;
			}
			catch (Exception ex)
			{
				errorProvider.SetError(sender as Control, ex.Message);
			}
		}
	}
}
