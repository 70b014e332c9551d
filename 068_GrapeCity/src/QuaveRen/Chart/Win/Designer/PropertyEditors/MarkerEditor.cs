/*
 * A user control that edits one Marker. The constructor fills the shape, alignment and
 * label-format lists, and displayMarkerData copies a marker's values into the controls. Each
 * control's change handler then writes its value straight back to that marker. The
 * isSelectionChanging flag is raised while values are loaded, so those handlers return without
 * writing. Label-format errors are reported through the error provider rather than thrown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Designer.PropertyEditors;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.PropertyEditors
{
	internal class MarkerEditor : System.Windows.Forms.UserControl, IObjectDisplay
	{
		private FlatComboBox fcbLabelFormat;
		private System.Windows.Forms.Label labelMarkerSize;
		private System.Windows.Forms.Label labelDistanceFactor;
		private System.Windows.Forms.Label labelFactor;
		private FlatNumericUpDown nudMarkerShapeSize;
		private FlatNumericUpDown nudDistanceFactor;
		private FlatComboBox comboBoxMarkersShape;
		private System.Windows.Forms.Label labelMarkerShape;
		private System.Windows.Forms.Label labelMarkerLabelFmt;

		private FlatComboBox comboBoxMarkerAlign;
		private System.Windows.Forms.Label labelMarkerAlign;

		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.ComponentModel.Container components;
		/// <summary>
		/// True only inside displayMarkerData, so change events raised by its own assignments
		/// return early instead of writing half-loaded values back into the marker.
		/// </summary>
		private bool isSelectionChanging;
		private Marker markerData;

		public MarkerEditor()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			LocalizeComponent();

			MarkerStyle[] styles = (MarkerStyle[]) Enum.GetValues(typeof(MarkerStyle));
			comboBoxMarkersShape.Items.Clear();
			foreach(MarkerStyle style in styles)
				comboBoxMarkersShape.Items.Add(new UiHelpers.TypedValueWrapper(style, typeof(MarkerStyle)));

			// Only these nine alignments, in reading order, are offered, rather than every value
			// of the enum.
			Alignment[] aligns = {
								   Alignment.TopLeft,
								   Alignment.Top,
								   Alignment.TopRight,
								   Alignment.Left,
								   Alignment.Center,
								   Alignment.Right,
								   Alignment.BottomLeft,
								   Alignment.Bottom,
								   Alignment.BottomRight
							   };
			comboBoxMarkerAlign.Items.Clear();
			foreach(Alignment align in aligns)
				comboBoxMarkerAlign.Items.Add(new UiHelpers.TypedValueWrapper(align, typeof(Alignment)));

			fcbLabelFormat.Items.Clear();
			fcbLabelFormat.Items.AddRange(UiHelpers.GetPresetNames());
			
			// markerData is still null here, so the editor starts disabled until DisplayedObject
			// is assigned.
			Enabled = this.markerData != null;
		}

		private void LocalizeComponent()
		{
			fcbLabelFormat.Text = Globalization.strings.LabelFormat;
			labelDistanceFactor.Text = Globalization.strings.DistanceFactor;
			labelFactor.Text = Globalization.strings.Factor;
			labelMarkerAlign.Text = Globalization.strings.MarkerAlignment;
			labelMarkerLabelFmt.Text = Globalization.strings.MarkerLabelFormat;
			labelMarkerShape.Text = Globalization.strings.MarkerShape;
			labelMarkerSize.Text = Globalization.strings.MarkerSize;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MarkerEditor));
			this.fcbLabelFormat = new FlatComboBox();
			this.labelMarkerSize = new System.Windows.Forms.Label();
			this.nudDistanceFactor = new FlatNumericUpDown();
			this.labelDistanceFactor = new System.Windows.Forms.Label();
			this.labelFactor = new System.Windows.Forms.Label();
			this.nudMarkerShapeSize = new FlatNumericUpDown();
			this.comboBoxMarkersShape = new FlatComboBox();
			this.labelMarkerShape = new System.Windows.Forms.Label();
			this.labelMarkerLabelFmt = new System.Windows.Forms.Label();
			this.comboBoxMarkerAlign = new FlatComboBox();
			this.labelMarkerAlign = new System.Windows.Forms.Label();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider();
			((System.ComponentModel.ISupportInitialize)(this.nudMarkerShapeSize)).BeginInit();
			this.SuspendLayout();
			// 
			// fcbLabelFormat
			// 
			this.fcbLabelFormat.AccessibleDescription = ((string)(resources.GetObject("fcbLabelFormat.AccessibleDescription")));
			this.fcbLabelFormat.AccessibleName = ((string)(resources.GetObject("fcbLabelFormat.AccessibleName")));
			this.fcbLabelFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("fcbLabelFormat.Anchor")));
			this.fcbLabelFormat.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("fcbLabelFormat.BackgroundImage")));
			this.fcbLabelFormat.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("fcbLabelFormat.Dock")));
			this.fcbLabelFormat.Enabled = ((bool)(resources.GetObject("fcbLabelFormat.Enabled")));
			this.errorProvider1.SetError(this.fcbLabelFormat, resources.GetString("fcbLabelFormat.Error"));
			this.fcbLabelFormat.Font = ((System.Drawing.Font)(resources.GetObject("fcbLabelFormat.Font")));
			this.errorProvider1.SetIconAlignment(this.fcbLabelFormat, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("fcbLabelFormat.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.fcbLabelFormat, ((int)(resources.GetObject("fcbLabelFormat.IconPadding"))));
			this.fcbLabelFormat.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("fcbLabelFormat.ImeMode")));
			this.fcbLabelFormat.IntegralHeight = ((bool)(resources.GetObject("fcbLabelFormat.IntegralHeight")));
			this.fcbLabelFormat.ItemHeight = ((int)(resources.GetObject("fcbLabelFormat.ItemHeight")));
			this.fcbLabelFormat.Location = ((System.Drawing.Point)(resources.GetObject("fcbLabelFormat.Location")));
			this.fcbLabelFormat.MaxDropDownItems = ((int)(resources.GetObject("fcbLabelFormat.MaxDropDownItems")));
			this.fcbLabelFormat.MaxLength = ((int)(resources.GetObject("fcbLabelFormat.MaxLength")));
			this.fcbLabelFormat.Name = "fcbLabelFormat";
			this.fcbLabelFormat.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("fcbLabelFormat.RightToLeft")));
			this.fcbLabelFormat.Size = ((System.Drawing.Size)(resources.GetObject("fcbLabelFormat.Size")));
			this.fcbLabelFormat.TabIndex = ((int)(resources.GetObject("fcbLabelFormat.TabIndex")));
			this.fcbLabelFormat.Text = resources.GetString("fcbLabelFormat.Text");
			this.fcbLabelFormat.Visible = ((bool)(resources.GetObject("fcbLabelFormat.Visible")));
			this.fcbLabelFormat.Validating += new System.ComponentModel.CancelEventHandler(this.fcbLabelFormat_Validating);
			this.fcbLabelFormat.Validated += new System.EventHandler(this.fcbLabelFormat_Validated);
			this.fcbLabelFormat.SelectedIndexChanged += new System.EventHandler(this.fcbLabelFormat_SelectedIndexChanged);
			// 
			// labelMarkerSize
			// 
			this.labelMarkerSize.AccessibleDescription = ((string)(resources.GetObject("labelMarkerSize.AccessibleDescription")));
			this.labelMarkerSize.AccessibleName = ((string)(resources.GetObject("labelMarkerSize.AccessibleName")));
			this.labelMarkerSize.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelMarkerSize.Anchor")));
			this.labelMarkerSize.AutoSize = ((bool)(resources.GetObject("labelMarkerSize.AutoSize")));
			this.labelMarkerSize.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelMarkerSize.Dock")));
			this.labelMarkerSize.Enabled = ((bool)(resources.GetObject("labelMarkerSize.Enabled")));
			this.errorProvider1.SetError(this.labelMarkerSize, resources.GetString("labelMarkerSize.Error"));
			this.labelMarkerSize.Font = ((System.Drawing.Font)(resources.GetObject("labelMarkerSize.Font")));
			this.errorProvider1.SetIconAlignment(this.labelMarkerSize, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelMarkerSize.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.labelMarkerSize, ((int)(resources.GetObject("labelMarkerSize.IconPadding"))));
			this.labelMarkerSize.Image = ((System.Drawing.Image)(resources.GetObject("labelMarkerSize.Image")));
			this.labelMarkerSize.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelMarkerSize.ImageAlign")));
			this.labelMarkerSize.ImageIndex = ((int)(resources.GetObject("labelMarkerSize.ImageIndex")));
			this.labelMarkerSize.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelMarkerSize.ImeMode")));
			this.labelMarkerSize.Location = ((System.Drawing.Point)(resources.GetObject("labelMarkerSize.Location")));
			this.labelMarkerSize.Name = "labelMarkerSize";
			this.labelMarkerSize.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelMarkerSize.RightToLeft")));
			this.labelMarkerSize.Size = ((System.Drawing.Size)(resources.GetObject("labelMarkerSize.Size")));
			this.labelMarkerSize.TabIndex = ((int)(resources.GetObject("labelMarkerSize.TabIndex")));
			this.labelMarkerSize.Text = resources.GetString("labelMarkerSize.Text");
			this.labelMarkerSize.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelMarkerSize.TextAlign")));
			this.labelMarkerSize.Visible = ((bool)(resources.GetObject("labelMarkerSize.Visible")));
			// 
			// nudDistanceFactor
			// 
			this.nudDistanceFactor.Value = new System.Decimal(new int[] {
																			1,
																			0,
																			0,
																			0});
			this.nudDistanceFactor.Increment = new System.Decimal(new int[] {
																				1,
																				0,
																				0,
																				65536});
			this.nudDistanceFactor.DecimalPlaces = 1;
			this.nudDistanceFactor.Minimum = new System.Decimal(new int[] {
																			 0,
																			 0,
																			 0,
																			 0});
			this.nudDistanceFactor.Maximum = new System.Decimal(new int[] {
																			 100,
																			 0,
																			 0,
																			 0});
			this.nudDistanceFactor.Location = ((System.Drawing.Point)(resources.GetObject("nudDistanceFactor.Location")));
			this.nudDistanceFactor.Size = ((System.Drawing.Size)(resources.GetObject("nudDistanceFactor.Size")));
			this.nudDistanceFactor.ValueChanged += new System.EventHandler(this.nudDistanceFactor_ValueChanged);
			// 
			// labelDistanceFactor
			// 
			this.labelDistanceFactor.Text = resources.GetString("labelDistanceFactor.Text");
			this.labelDistanceFactor.Location = ((System.Drawing.Point)(resources.GetObject("labelDistanceFactor.Location")));
			this.labelDistanceFactor.Size = ((System.Drawing.Size)(resources.GetObject("labelDistanceFactor.Size")));
			// 
			// labelFactor
			// 
			this.labelFactor.Text = resources.GetString("labelFactor.Text");
			this.labelFactor.Location = ((System.Drawing.Point)(resources.GetObject("labelFactor.Location")));
			this.labelFactor.Size = ((System.Drawing.Size)(resources.GetObject("labelFactor.Size")));
			// 
			// nudMarkerShapeSize
			// 
			this.nudMarkerShapeSize.AccessibleDescription = ((string)(resources.GetObject("nudMarkerShapeSize.AccessibleDescription")));
			this.nudMarkerShapeSize.AccessibleName = ((string)(resources.GetObject("nudMarkerShapeSize.AccessibleName")));
			this.nudMarkerShapeSize.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("nudMarkerShapeSize.Anchor")));
			this.nudMarkerShapeSize.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("nudMarkerShapeSize.Dock")));
			this.nudMarkerShapeSize.Enabled = ((bool)(resources.GetObject("nudMarkerShapeSize.Enabled")));
			this.errorProvider1.SetError(this.nudMarkerShapeSize, resources.GetString("nudMarkerShapeSize.Error"));
			this.nudMarkerShapeSize.Font = ((System.Drawing.Font)(resources.GetObject("nudMarkerShapeSize.Font")));
			this.errorProvider1.SetIconAlignment(this.nudMarkerShapeSize, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("nudMarkerShapeSize.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.nudMarkerShapeSize, ((int)(resources.GetObject("nudMarkerShapeSize.IconPadding"))));
			this.nudMarkerShapeSize.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("nudMarkerShapeSize.ImeMode")));
			this.nudMarkerShapeSize.Location = ((System.Drawing.Point)(resources.GetObject("nudMarkerShapeSize.Location")));
			this.nudMarkerShapeSize.Name = "nudMarkerShapeSize";
			this.nudMarkerShapeSize.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("nudMarkerShapeSize.RightToLeft")));
			this.nudMarkerShapeSize.Size = ((System.Drawing.Size)(resources.GetObject("nudMarkerShapeSize.Size")));
			this.nudMarkerShapeSize.TabIndex = ((int)(resources.GetObject("nudMarkerShapeSize.TabIndex")));
			this.nudMarkerShapeSize.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("nudMarkerShapeSize.TextAlign")));
			this.nudMarkerShapeSize.ThousandsSeparator = ((bool)(resources.GetObject("nudMarkerShapeSize.ThousandsSeparator")));
			this.nudMarkerShapeSize.UpDownAlign = ((System.Windows.Forms.LeftRightAlignment)(resources.GetObject("nudMarkerShapeSize.UpDownAlign")));
			this.nudMarkerShapeSize.Visible = ((bool)(resources.GetObject("nudMarkerShapeSize.Visible")));
			this.nudMarkerShapeSize.Validated += new System.EventHandler(this.nudMarkerShapeSize_ValueChanged);
			this.nudMarkerShapeSize.ValueChanged += new System.EventHandler(this.nudMarkerShapeSize_ValueChanged);
			// 
			// comboBoxMarkersShape
			// 
			this.comboBoxMarkersShape.AccessibleDescription = ((string)(resources.GetObject("comboBoxMarkersShape.AccessibleDescription")));
			this.comboBoxMarkersShape.AccessibleName = ((string)(resources.GetObject("comboBoxMarkersShape.AccessibleName")));
			this.comboBoxMarkersShape.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("comboBoxMarkersShape.Anchor")));
			this.comboBoxMarkersShape.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("comboBoxMarkersShape.BackgroundImage")));
			this.comboBoxMarkersShape.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("comboBoxMarkersShape.Dock")));
			this.comboBoxMarkersShape.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxMarkersShape.Enabled = ((bool)(resources.GetObject("comboBoxMarkersShape.Enabled")));
			this.errorProvider1.SetError(this.comboBoxMarkersShape, resources.GetString("comboBoxMarkersShape.Error"));
			this.comboBoxMarkersShape.Font = ((System.Drawing.Font)(resources.GetObject("comboBoxMarkersShape.Font")));
			this.errorProvider1.SetIconAlignment(this.comboBoxMarkersShape, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("comboBoxMarkersShape.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.comboBoxMarkersShape, ((int)(resources.GetObject("comboBoxMarkersShape.IconPadding"))));
			this.comboBoxMarkersShape.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("comboBoxMarkersShape.ImeMode")));
			this.comboBoxMarkersShape.IntegralHeight = ((bool)(resources.GetObject("comboBoxMarkersShape.IntegralHeight")));
			this.comboBoxMarkersShape.ItemHeight = ((int)(resources.GetObject("comboBoxMarkersShape.ItemHeight")));
			this.comboBoxMarkersShape.Location = ((System.Drawing.Point)(resources.GetObject("comboBoxMarkersShape.Location")));
			this.comboBoxMarkersShape.MaxDropDownItems = ((int)(resources.GetObject("comboBoxMarkersShape.MaxDropDownItems")));
			this.comboBoxMarkersShape.MaxLength = ((int)(resources.GetObject("comboBoxMarkersShape.MaxLength")));
			this.comboBoxMarkersShape.Name = "comboBoxMarkersShape";
			this.comboBoxMarkersShape.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("comboBoxMarkersShape.RightToLeft")));
			this.comboBoxMarkersShape.Size = ((System.Drawing.Size)(resources.GetObject("comboBoxMarkersShape.Size")));
			this.comboBoxMarkersShape.TabIndex = ((int)(resources.GetObject("comboBoxMarkersShape.TabIndex")));
			this.comboBoxMarkersShape.Text = resources.GetString("comboBoxMarkersShape.Text");
			this.comboBoxMarkersShape.Visible = ((bool)(resources.GetObject("comboBoxMarkersShape.Visible")));
			this.comboBoxMarkersShape.SelectedIndexChanged += new System.EventHandler(this.comboBoxMarkersShape_SelectedIndexChanged);
			// 
			// labelMarkerShape
			// 
			this.labelMarkerShape.AccessibleDescription = ((string)(resources.GetObject("labelMarkerShape.AccessibleDescription")));
			this.labelMarkerShape.AccessibleName = ((string)(resources.GetObject("labelMarkerShape.AccessibleName")));
			this.labelMarkerShape.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelMarkerShape.Anchor")));
			this.labelMarkerShape.AutoSize = ((bool)(resources.GetObject("labelMarkerShape.AutoSize")));
			this.labelMarkerShape.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelMarkerShape.Dock")));
			this.labelMarkerShape.Enabled = ((bool)(resources.GetObject("labelMarkerShape.Enabled")));
			this.errorProvider1.SetError(this.labelMarkerShape, resources.GetString("labelMarkerShape.Error"));
			this.labelMarkerShape.Font = ((System.Drawing.Font)(resources.GetObject("labelMarkerShape.Font")));
			this.errorProvider1.SetIconAlignment(this.labelMarkerShape, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelMarkerShape.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.labelMarkerShape, ((int)(resources.GetObject("labelMarkerShape.IconPadding"))));
			this.labelMarkerShape.Image = ((System.Drawing.Image)(resources.GetObject("labelMarkerShape.Image")));
			this.labelMarkerShape.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelMarkerShape.ImageAlign")));
			this.labelMarkerShape.ImageIndex = ((int)(resources.GetObject("labelMarkerShape.ImageIndex")));
			this.labelMarkerShape.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelMarkerShape.ImeMode")));
			this.labelMarkerShape.Location = ((System.Drawing.Point)(resources.GetObject("labelMarkerShape.Location")));
			this.labelMarkerShape.Name = "labelMarkerShape";
			this.labelMarkerShape.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelMarkerShape.RightToLeft")));
			this.labelMarkerShape.Size = ((System.Drawing.Size)(resources.GetObject("labelMarkerShape.Size")));
			this.labelMarkerShape.TabIndex = ((int)(resources.GetObject("labelMarkerShape.TabIndex")));
			this.labelMarkerShape.Text = resources.GetString("labelMarkerShape.Text");
			this.labelMarkerShape.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelMarkerShape.TextAlign")));
			this.labelMarkerShape.Visible = ((bool)(resources.GetObject("labelMarkerShape.Visible")));
			// 
			// labelMarkerLabelFmt
			// 
			this.labelMarkerLabelFmt.AccessibleDescription = ((string)(resources.GetObject("labelMarkerLabelFmt.AccessibleDescription")));
			this.labelMarkerLabelFmt.AccessibleName = ((string)(resources.GetObject("labelMarkerLabelFmt.AccessibleName")));
			this.labelMarkerLabelFmt.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelMarkerLabelFmt.Anchor")));
			this.labelMarkerLabelFmt.AutoSize = ((bool)(resources.GetObject("labelMarkerLabelFmt.AutoSize")));
			this.labelMarkerLabelFmt.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelMarkerLabelFmt.Dock")));
			this.labelMarkerLabelFmt.Enabled = ((bool)(resources.GetObject("labelMarkerLabelFmt.Enabled")));
			this.errorProvider1.SetError(this.labelMarkerLabelFmt, resources.GetString("labelMarkerLabelFmt.Error"));
			this.labelMarkerLabelFmt.Font = ((System.Drawing.Font)(resources.GetObject("labelMarkerLabelFmt.Font")));
			this.errorProvider1.SetIconAlignment(this.labelMarkerLabelFmt, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelMarkerLabelFmt.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.labelMarkerLabelFmt, ((int)(resources.GetObject("labelMarkerLabelFmt.IconPadding"))));
			this.labelMarkerLabelFmt.Image = ((System.Drawing.Image)(resources.GetObject("labelMarkerLabelFmt.Image")));
			this.labelMarkerLabelFmt.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelMarkerLabelFmt.ImageAlign")));
			this.labelMarkerLabelFmt.ImageIndex = ((int)(resources.GetObject("labelMarkerLabelFmt.ImageIndex")));
			this.labelMarkerLabelFmt.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelMarkerLabelFmt.ImeMode")));
			this.labelMarkerLabelFmt.Location = ((System.Drawing.Point)(resources.GetObject("labelMarkerLabelFmt.Location")));
			this.labelMarkerLabelFmt.Name = "labelMarkerLabelFmt";
			this.labelMarkerLabelFmt.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelMarkerLabelFmt.RightToLeft")));
			this.labelMarkerLabelFmt.Size = ((System.Drawing.Size)(resources.GetObject("labelMarkerLabelFmt.Size")));
			this.labelMarkerLabelFmt.TabIndex = ((int)(resources.GetObject("labelMarkerLabelFmt.TabIndex")));
			this.labelMarkerLabelFmt.Text = resources.GetString("labelMarkerLabelFmt.Text");
			this.labelMarkerLabelFmt.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelMarkerLabelFmt.TextAlign")));
			this.labelMarkerLabelFmt.Visible = ((bool)(resources.GetObject("labelMarkerLabelFmt.Visible")));
			// 
			// comboBoxMarkerAlign
			// 
			this.comboBoxMarkerAlign.AccessibleDescription = ((string)(resources.GetObject("comboBoxMarkerAlign.AccessibleDescription")));
			this.comboBoxMarkerAlign.AccessibleName = ((string)(resources.GetObject("comboBoxMarkerAlign.AccessibleName")));
			this.comboBoxMarkerAlign.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("comboBoxMarkerAlign.Anchor")));
			this.comboBoxMarkerAlign.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("comboBoxMarkerAlign.BackgroundImage")));
			this.comboBoxMarkerAlign.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("comboBoxMarkerAlign.Dock")));
			this.comboBoxMarkerAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxMarkerAlign.Enabled = ((bool)(resources.GetObject("comboBoxMarkerAlign.Enabled")));
			this.errorProvider1.SetError(this.comboBoxMarkerAlign, resources.GetString("comboBoxMarkerAlign.Error"));
			this.comboBoxMarkerAlign.Font = ((System.Drawing.Font)(resources.GetObject("comboBoxMarkerAlign.Font")));
			this.errorProvider1.SetIconAlignment(this.comboBoxMarkerAlign, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("comboBoxMarkerAlign.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.comboBoxMarkerAlign, ((int)(resources.GetObject("comboBoxMarkerAlign.IconPadding"))));
			this.comboBoxMarkerAlign.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("comboBoxMarkerAlign.ImeMode")));
			this.comboBoxMarkerAlign.IntegralHeight = ((bool)(resources.GetObject("comboBoxMarkerAlign.IntegralHeight")));
			this.comboBoxMarkerAlign.ItemHeight = ((int)(resources.GetObject("comboBoxMarkerAlign.ItemHeight")));
			this.comboBoxMarkerAlign.Location = ((System.Drawing.Point)(resources.GetObject("comboBoxMarkerAlign.Location")));
			this.comboBoxMarkerAlign.MaxDropDownItems = ((int)(resources.GetObject("comboBoxMarkerAlign.MaxDropDownItems")));
			this.comboBoxMarkerAlign.MaxLength = ((int)(resources.GetObject("comboBoxMarkerAlign.MaxLength")));
			this.comboBoxMarkerAlign.Name = "comboBoxMarkerAlign";
			this.comboBoxMarkerAlign.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("comboBoxMarkerAlign.RightToLeft")));
			this.comboBoxMarkerAlign.Size = ((System.Drawing.Size)(resources.GetObject("comboBoxMarkerAlign.Size")));
			this.comboBoxMarkerAlign.TabIndex = ((int)(resources.GetObject("comboBoxMarkerAlign.TabIndex")));
			this.comboBoxMarkerAlign.Text = resources.GetString("comboBoxMarkerAlign.Text");
			this.comboBoxMarkerAlign.Visible = ((bool)(resources.GetObject("comboBoxMarkerAlign.Visible")));
			this.comboBoxMarkerAlign.SelectedIndexChanged += new System.EventHandler(this.comboBoxMarkerAlign_SelectedIndexChanged);
			// 
			// labelMarkerAlign
			// 
			this.labelMarkerAlign.AccessibleDescription = ((string)(resources.GetObject("labelMarkerAlign.AccessibleDescription")));
			this.labelMarkerAlign.AccessibleName = ((string)(resources.GetObject("labelMarkerAlign.AccessibleName")));
			this.labelMarkerAlign.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelMarkerAlign.Anchor")));
			this.labelMarkerAlign.AutoSize = ((bool)(resources.GetObject("labelMarkerAlign.AutoSize")));
			this.labelMarkerAlign.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelMarkerAlign.Dock")));
			this.labelMarkerAlign.Enabled = ((bool)(resources.GetObject("labelMarkerAlign.Enabled")));
			this.errorProvider1.SetError(this.labelMarkerAlign, resources.GetString("labelMarkerAlign.Error"));
			this.labelMarkerAlign.Font = ((System.Drawing.Font)(resources.GetObject("labelMarkerAlign.Font")));
			this.errorProvider1.SetIconAlignment(this.labelMarkerAlign, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelMarkerAlign.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this.labelMarkerAlign, ((int)(resources.GetObject("labelMarkerAlign.IconPadding"))));
			this.labelMarkerAlign.Image = ((System.Drawing.Image)(resources.GetObject("labelMarkerAlign.Image")));
			this.labelMarkerAlign.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelMarkerAlign.ImageAlign")));
			this.labelMarkerAlign.ImageIndex = ((int)(resources.GetObject("labelMarkerAlign.ImageIndex")));
			this.labelMarkerAlign.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelMarkerAlign.ImeMode")));
			this.labelMarkerAlign.Location = ((System.Drawing.Point)(resources.GetObject("labelMarkerAlign.Location")));
			this.labelMarkerAlign.Name = "labelMarkerAlign";
			this.labelMarkerAlign.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelMarkerAlign.RightToLeft")));
			this.labelMarkerAlign.Size = ((System.Drawing.Size)(resources.GetObject("labelMarkerAlign.Size")));
			this.labelMarkerAlign.TabIndex = ((int)(resources.GetObject("labelMarkerAlign.TabIndex")));
			this.labelMarkerAlign.Text = resources.GetString("labelMarkerAlign.Text");
			this.labelMarkerAlign.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelMarkerAlign.TextAlign")));
			this.labelMarkerAlign.Visible = ((bool)(resources.GetObject("labelMarkerAlign.Visible")));
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
			this.errorProvider1.Icon = ((System.Drawing.Icon)(resources.GetObject("errorProvider1.Icon")));
            // 
            // MarkerEditor
            // 
            this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
            this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.fcbLabelFormat);
			this.Controls.Add(this.labelMarkerLabelFmt);
			this.Controls.Add(this.labelMarkerSize);
			this.Controls.Add(this.nudDistanceFactor);
			this.Controls.Add(this.labelDistanceFactor);
			this.Controls.Add(this.labelFactor);
			this.Controls.Add(this.comboBoxMarkersShape);
			this.Controls.Add(this.labelMarkerShape);
			this.Controls.Add(this.nudMarkerShapeSize);
			this.Controls.Add(this.comboBoxMarkerAlign);
			this.Controls.Add(this.labelMarkerAlign);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.errorProvider1.SetError(this, resources.GetString("$this.Error"));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.errorProvider1.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
			this.errorProvider1.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "MarkerEditor";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			((System.ComponentModel.ISupportInitialize)(this.nudMarkerShapeSize)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void nudDistanceFactor_ValueChanged(object sender, System.EventArgs e)
		{
			if(isSelectionChanging)
				return;

			// The control allows 0 to 100 in steps of 0.1, so a value such as 2.5 is stored as
			// 2.5f.
			markerData.LabelDistanceFactor = (float) nudDistanceFactor.Value;
		}

		private void comboBoxMarkerAlign_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(isSelectionChanging)
				return;

			//we are sure that this is TypedValueWrapper so we do not check this
			UiHelpers.TypedValueWrapper eval = (UiHelpers.TypedValueWrapper) comboBoxMarkerAlign.SelectedItem;
			// The cast holds because the constructor adds only TypedValueWrapper items to this
			// list.
			markerData.Label.Alignment = (Alignment) eval.Value;
		}

		private void nudMarkerShapeSize_ValueChanged(object sender, System.EventArgs e)
		{
			if(isSelectionChanging)
				return;

			// This handler also runs on the control's Validated event. The decimal is cast to int,
			// which drops any fractional part.
			markerData.Size = (int) nudMarkerShapeSize.Value;
		}

		private void comboBoxMarkersShape_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(isSelectionChanging)
				return;

			//ok, the value is TypedValueWrapper
			UiHelpers.TypedValueWrapper eval = (UiHelpers.TypedValueWrapper) comboBoxMarkersShape.SelectedItem;
			markerData.Style = (MarkerStyle) eval.Value;
		}

		private void fcbLabelFormat_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(isSelectionChanging)
				return;

			try
			{
				// Applies the chosen preset name, then refreshes the marker. A failure is shown
				// next to the combo box instead of propagating.
				markerData.Label.Format = fcbLabelFormat.SelectedItem.ToString();
				UiHelpers.RefreshMarker(markerData);
			}
			catch(Exception ex)
			{
				errorProvider1.SetError(sender as Control, ex.Message);
			}
		}

		private void fcbLabelFormat_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(isSelectionChanging)
				return;

			try
			{
				// Typed text is applied when focus leaves the box. On failure, Cancel keeps focus
				// there until a usable format is entered, and Validated clears the message once it
				// passes.
				markerData.Label.Format = fcbLabelFormat.Text;
				UiHelpers.RefreshMarker(markerData);
			}
			catch(Exception ex)
			{
				errorProvider1.SetError(sender as Control, ex.Message);
				e.Cancel = true;
			}
		}

		private void fcbLabelFormat_Validated(object sender, System.EventArgs e)
		{
			errorProvider1.SetError(sender as Control, string.Empty);
		}

		#region IObjectDisplay Members

		public object DisplayedObject
		{
			get 
			{
				return markerData;
			}
			set
			{
				// Any value that is not a Marker becomes null through the "as" cast, which clears
				// and disables the editor.
				displayMarkerData(value as Marker);
			}
		}

		private void displayMarkerData(Marker markerData)
		{
			isSelectionChanging = true;
			this.markerData = markerData;
			if(markerData != null)
			{
				// Selection matches one of the constructor's items only through the wrapper's
				// equality, since a new wrapper instance is assigned here.
				comboBoxMarkerAlign.SelectedItem = new UiHelpers.TypedValueWrapper(this.markerData.Label.Alignment, 
					typeof(Alignment));
				comboBoxMarkersShape.SelectedItem = new UiHelpers.TypedValueWrapper(this.markerData.Style,
					typeof(MarkerStyle));
				nudMarkerShapeSize.Value = this.markerData.Size;
				fcbLabelFormat.Text = this.markerData.Label.Format;
				// LabelDistanceFactor must lie within the control's 0 to 100 range, because
				// NumericUpDown throws on values outside Minimum and Maximum.
				nudDistanceFactor.Value = (decimal) this.markerData.LabelDistanceFactor;
			}
			else
			{
				// In the null case the distance factor is not reset and keeps its last value.
				comboBoxMarkerAlign.Text = comboBoxMarkersShape.Text =
					fcbLabelFormat.Text = string.Empty;
				nudMarkerShapeSize.Value = decimal.Zero;
			}

			Enabled = markerData != null;

			// The flag is cleared last, so edits the user makes afterwards write through to the
			// marker.
			isSelectionChanging = false;
		}

		#endregion
	}
}
