/*
 * Edits a chart Border from a toolbar of line style, line weight, line color, shadow weight and
 * shadow color pickers, plus an optional style-template dropdown. AttachObject points currentData
 * at the caller's Border and sets suppressUpdateData. It then calls redisplayObject, which pushes
 * the border's values into the buttons and runs each button's handler so that dependent buttons
 * and samples update without writing back. After that, every user edit goes through a handler that
 * writes into currentData and calls dropDownChooseStyle.OnObjectChanged so the template picker
 * sees the change. Choosing a template raises StyleChanged, and copyStyleFrom copies that
 * template's values into currentData in place.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	internal class ToolBarBorderStyle : System.Windows.Forms.UserControl, Internal.IDisplayedObjectControl
	{
		#region Controls

		private ChooseLineStyleToolBtn chooseLineStyle;
		private ChooseLineWeightToolBtn chooseLineWeight;
		private StylePickerToolBtn dropDownChooseStyle = new StylePickerToolBtn();
		private ChooseColorToolBtn dropDownChooseColor = new ChooseColorToolBtn();
		private ChooseShadowWeightToolBtn dropDownChooseShadowWeight = new ChooseShadowWeightToolBtn();
		private ChooseColorToolBtn dropDownChooseShadowColor = new ChooseColorToolBtn();
		private System.Windows.Forms.ToolStrip tbarBorderStyle;
		private System.Windows.Forms.ToolStripSeparator tb3Sep1;
		private System.Windows.Forms.ToolStripSeparator tb3Sep2;
		private System.Windows.Forms.ToolStripSeparator tb3Sep3;
		private System.Windows.Forms.ToolStripSeparator tb3Sep4;
		private System.Windows.Forms.ToolStripSeparator tb3Sep5;
		private System.Windows.Forms.ToolStripSeparator tb3Sep6;
		private System.Windows.Forms.ToolStripDropDownButton chooseStyleDropDownButton;
		private System.Windows.Forms.ToolStripDropDownButton chooseColorDropDownButton;
		private System.Windows.Forms.ToolStripDropDownButton chooseShadowWeightDropDownButton;
		private System.Windows.Forms.ToolStripDropDownButton chooseShadowColorDropDownButton;
		private System.ComponentModel.Container components = null;

		#endregion

		#region Data members

		private System.Windows.Forms.Label labelStyle;
		/// <summary>
		/// Starts as a fresh Border so the handlers have a target before AttachObject; AttachObject
		/// replaces the reference, so later edits write straight into the attached object.
		/// </summary>
		private Border currentData = new Border();
		/// <summary>
		/// True only while AttachObject pushes values into the buttons; the handlers then refresh
		/// the UI but skip writing to currentData.
		/// </summary>
		bool suppressUpdateData = false;

		#endregion

		#region Initialization and Disposal

		public ToolBarBorderStyle() : this(false)
		{			
		}

		public ToolBarBorderStyle(bool isStyleAvailable)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.tbarBorderStyle.Renderer = new Internal.RiskToolStripRenderer();
			LocalizeComponent();
			//
			// dropDownChooseStyle
			//
			this.dropDownChooseStyle.StyleChanged += new Internal.RiskBorderStyleChangedEvent(chooseStyle_StyleChanged);
			chooseStyleDropDownButton.DropDown = dropDownChooseStyle;
			// Sizes the control to the tool strip's height so that it occupies a single toolbar
			// row.
			this.Height = tbarBorderStyle.Height;

			if (isStyleAvailable)
				IsStyleAvailable = true;

			ImageList il = new ImageList();
			il.ImageSize = new Size(1, 16);
			this.tbarBorderStyle.ImageList = il;
			//
			// dropDownChooseColor
			//
			this.dropDownChooseColor.Control.Picked += new Internal.ColorPickedEvent(Color_Picked);
			this.dropDownChooseShadowColor.Control.Picked += new Internal.ColorPickedEvent(ShadowColor_Picked);
			this.dropDownChooseShadowWeight.Control.SelectedIndexChanged += new EventHandler(ShadowWeight_SelectedIndexChanged);
			//
			// chooseColorDropDownButton
			//
			chooseColorDropDownButton.DropDown = dropDownChooseColor;
			chooseShadowWeightDropDownButton.DropDown = dropDownChooseShadowWeight;
			chooseShadowColorDropDownButton.DropDown = dropDownChooseShadowColor;
		}

		void LocalizeComponent()
		{
			chooseColorDropDownButton.ToolTipText = Globalization.strings.ToolBarBorderStyle_chooseColorToolBtn1ToolTipText;
			chooseLineStyle.ToolTipText = Globalization.strings.ToolBarBorderStyle_chooseLineStyleToolBtn1ToolTipText;
			chooseLineWeight.ToolTipText = Globalization.strings.ToolBarBorderStyle_chooseLineWeightToolBtn1ToolTipText;
			chooseShadowColorDropDownButton.ToolTipText = Globalization.strings.ToolBarBorderStyle_chooseShadowColorToolBtnToolTipText;
			chooseShadowWeightDropDownButton.ToolTipText = Globalization.strings.ToolBarBorderStyle_chooseShadowWeightToolBtn1ToolTipText;
			chooseStyleDropDownButton.ToolTipText = Globalization.strings.ToolBarBorderStyle_chooseStyleToolTipText;
		}

		/// <summary>
		/// The style dropdown and its label are shown or hidden together. For a ToolStripItem, the
		/// getter's Visible also reports false while the tool strip itself is not shown.
		/// </summary>
		public bool IsStyleAvailable
		{
			get
			{
				return chooseStyleDropDownButton.Visible;
			}
			set
			{
				chooseStyleDropDownButton.Visible = labelStyle.Visible = value;
			}
		}
		#endregion
		#region Attach/Display object

		/// <summary>
		/// A null border disables the whole toolbar and leaves the buttons as they were. Otherwise
		/// the border becomes the style picker's object, the buttons are refreshed and the picker
		/// is notified. The suppress flag wraps all of this so that the handlers run by
		/// redisplayObject do not write back.
		/// </summary>
		public void AttachObject(Border border)
		{
			suppressUpdateData = true;
			currentData = border;
			this.tbarBorderStyle.Enabled = currentData != null;
			if (currentData != null)
			{
				dropDownChooseStyle.ObjectType = border.GetType();
				dropDownChooseStyle.ObjectValue = currentData;
				this.redisplayObject();
				dropDownChooseStyle.OnObjectChanged();
			}
			tbarBorderStyle.Invalidate();
			suppressUpdateData = false;
		}

		/// <summary>
		/// A value that is not a Border becomes null through the as cast, so assigning one disables
		/// the toolbar.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object DisplayedObject
		{
			get
			{
				return currentData;
			}
			set
			{
				AttachObject(value as Border);
			}
		}

		/// <summary>
		/// Copies the line fields only when Line is non-null. The shadow fields are copied whenever
		/// there is a border. It then runs the handlers of the line style, line weight, line color
		/// and shadow color buttons so that enabling, dash samples and shadow sample colors match
		/// the new values.
		/// </summary>
		private void redisplayObject()
		{
			if (currentData != null)
			{//When currentObject is null, buttons are disabled, no need to update them
				if (currentData.Line != null)
				{
					chooseLineStyle.LineStyle = currentData.Line.Style;
					chooseLineWeight.Weight = currentData.Line.Weight;
					dropDownChooseColor.Color = currentData.Line.Color;
				}
				dropDownChooseShadowColor.Color = currentData.ShadowColor;
				dropDownChooseShadowWeight.ShadowWeight = currentData.ShadowWeight;
			}
			ToolStripItem[] btns = { chooseLineStyle, 
									   chooseLineWeight, 
									   chooseColorDropDownButton, 
									   chooseShadowColorDropDownButton};
			for (int i = 0; i < btns.Length; ++i)
				handleNewButtonValue(btns[i]);
		}
		/// <summary>
		/// Copies the template's line and shadow values into the existing currentData rather than
		/// replacing it. The suppress flag is not set here, so the handlers run by redisplayObject
		/// write the same values back. A null template skips the copy but still redisplays.
		/// </summary>
		private void copyStyleFrom(Border border)
		{
			if (border != null)
			{
				if (border.Line != null)
				{
					currentData.Line.Style = border.Line.Style;
					currentData.Line.Weight = border.Line.Weight;
					currentData.Line.Color = border.Line.Color;
				}
				currentData.ShadowColor = border.ShadowColor;
				currentData.ShadowWeight = border.ShadowWeight;
			}

			this.redisplayObject();
			this.tbarBorderStyle.Invalidate(true);
		}

		#endregion

		#region Component Designer Generated Code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBarBorderStyle));
			this.tbarBorderStyle = new System.Windows.Forms.ToolStrip();
			this.chooseStyleDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.tb3Sep1 = new System.Windows.Forms.ToolStripSeparator();
			this.chooseLineStyle = new ChooseLineStyleToolBtn();
			this.tb3Sep2 = new System.Windows.Forms.ToolStripSeparator();
			this.chooseLineWeight = new ChooseLineWeightToolBtn();
			this.tb3Sep3 = new System.Windows.Forms.ToolStripSeparator();
			this.chooseColorDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.tb3Sep4 = new System.Windows.Forms.ToolStripSeparator();
			this.chooseShadowWeightDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.tb3Sep5 = new System.Windows.Forms.ToolStripSeparator();
			this.chooseShadowColorDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.tb3Sep6 = new System.Windows.Forms.ToolStripSeparator();
			this.labelStyle = new System.Windows.Forms.Label();
			this.tbarBorderStyle.SuspendLayout();
			this.SuspendLayout();
			//
			// tbarBorderStyle
			//
			this.tbarBorderStyle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																							  this.chooseStyleDropDownButton,
																							  this.tb3Sep1,
																							  this.chooseLineStyle,
																							  this.tb3Sep2,
																							  this.chooseLineWeight,
																							  this.tb3Sep3,
																							  this.chooseColorDropDownButton,
																							  this.tb3Sep4,
																							  this.chooseShadowWeightDropDownButton,
																							  this.tb3Sep5,
																							  this.chooseShadowColorDropDownButton,
																							  this.tb3Sep6});
			this.tbarBorderStyle.Name = "tbarBorderStyle";
			resources.ApplyResources(this.tbarBorderStyle, "tbarBorderStyle");
			//
			// chooseStyleDropDownButton
			//
			resources.ApplyResources(this.chooseStyleDropDownButton, "chooseStyleDropDownButton");
			this.chooseStyleDropDownButton.Name = "chooseStyleDropDownButton";
			//
			// tb3Sep1
			//
			this.tb3Sep1.Name = "tb3Sep1";
			resources.ApplyResources(this.tb3Sep1, "tb3Sep1");
			//
			// chooseLineStyle
			//
			resources.ApplyResources(this.chooseLineStyle, "chooseLineStyle");
			this.chooseLineStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.chooseLineStyle.DropDownWidth = 90;
			this.chooseLineStyle.LineStyle = GrapeCity.QuaveRen.Chart.Graphics.LineStyle.None;
			this.chooseLineStyle.Name = "chooseLineStyle";
			this.chooseLineStyle.SelectedIndexChanged += new System.EventHandler(this.chooseLineStyle_SelectedIndexChanged);
			//
			// tb3Sep2
			//
			this.tb3Sep2.Name = "tb3Sep2";
			resources.ApplyResources(this.tb3Sep2, "tb3Sep2");
			//
			// chooseLineWeight
			//
			resources.ApplyResources(this.chooseLineWeight, "chooseLineWeight");
			this.chooseLineWeight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.chooseLineWeight.DropDownWidth = 90;
			this.chooseLineWeight.GdiDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			this.chooseLineWeight.Name = "chooseLineWeight";
			this.chooseLineWeight.Weight = 1;
			this.chooseLineWeight.SelectedIndexChanged += new System.EventHandler(this.chooseLineWeight_SelectedIndexChanged);
			//
			// tb3Sep3
			//
			this.tb3Sep3.Name = "tb3Sep3";
			resources.ApplyResources(this.tb3Sep3, "tb3Sep3");
			//
			// chooseColorDropDownButton
			//
			resources.ApplyResources(this.chooseColorDropDownButton, "chooseColorDropDownButton");
			this.chooseColorDropDownButton.Name = "chooseColorDropDownButton";
			//
			// tb3Sep4
			//
			this.tb3Sep4.Name = "tb3Sep4";
			resources.ApplyResources(this.tb3Sep4, "tb3Sep4");
			//
			// chooseShadowWeightDropDownButton
			//
			resources.ApplyResources(this.chooseShadowWeightDropDownButton, "chooseShadowWeightDropDownButton");
			this.chooseShadowWeightDropDownButton.Name = "chooseShadowWeightDropDownButton";
			//
			// tb3Sep5
			//
			this.tb3Sep5.Name = "tb3Sep5";
			resources.ApplyResources(this.tb3Sep5, "tb3Sep5");
			//
			// chooseShadowColorDropDownButton
			//
			resources.ApplyResources(this.chooseShadowColorDropDownButton, "chooseShadowColorDropDownButton");
			this.chooseShadowColorDropDownButton.Name = "chooseShadowColorDropDownButton";
			//
			// tb3Sep6
			//
			this.tb3Sep6.Name = "tb3Sep6";
			resources.ApplyResources(this.tb3Sep6, "tb3Sep6");
			//
			// labelStyle
			//
			resources.ApplyResources(this.labelStyle, "labelStyle");
			this.labelStyle.Name = "labelStyle";
			//
			// ToolBarBorderStyle
			//
			this.Controls.Add(this.tbarBorderStyle);
			this.Controls.Add(this.labelStyle);
			this.Name = "ToolBarBorderStyle";
			resources.ApplyResources(this, "$this");
			this.tbarBorderStyle.ResumeLayout(false);
			this.tbarBorderStyle.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Event handlers
		private void chooseStyle_StyleChanged(Object sender, Object templateObject)
		{
			// Reacts only to this toolbar's own template picker.
			if (sender == dropDownChooseStyle)
			{
				copyStyleFrom(templateObject as Border);
			}
		}

		/// <summary>
		/// Calls the matching handler with null sender and args; the handlers read values from the
		/// buttons, not from their arguments.
		/// </summary>
		private void handleNewButtonValue(ToolStripItem button)
		{
			if (button == chooseLineStyle)
				chooseLineStyle_SelectedIndexChanged(null, null);
			else if (button == chooseColorDropDownButton)
				Color_Picked(null, null);
			else if (button == chooseShadowColorDropDownButton)
				ShadowColor_Picked(null, null);
			else if (button == chooseLineWeight)
				chooseLineWeight_SelectedIndexChanged(null, null);
			else if (button == chooseShadowWeightDropDownButton)
				ShadowWeight_SelectedIndexChanged(null, null);
		}

		private void chooseLineStyle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// A line style of None disables the weight and color buttons. The weight button's
			// sample uses the current line style's dash.
			this.chooseLineWeight.Enabled = chooseLineStyle.LineStyle != GrapeCity.QuaveRen.Chart.Graphics.LineStyle.None;
			this.chooseColorDropDownButton.Enabled = chooseLineStyle.LineStyle != GrapeCity.QuaveRen.Chart.Graphics.LineStyle.None;
			this.chooseLineWeight.GdiDashStyle = chooseLineStyle.GdiDashStyle;
			if (!suppressUpdateData)
				currentData.Line.Style = chooseLineStyle.LineStyle;
			// Every handler notifies the template picker so that its preview follows the edit,
			// even when the write-back is suppressed.
			dropDownChooseStyle.OnObjectChanged();
			tbarBorderStyle.Invalidate();
		}

		private void chooseLineWeight_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The chosen line weight becomes the sample line weight in the shadow-weight dropdown.
			dropDownChooseShadowWeight.SampleLineWeight = chooseLineWeight.Weight;
			if (!suppressUpdateData)
				currentData.Line.Weight = chooseLineWeight.Weight;
			dropDownChooseStyle.OnObjectChanged();
			tbarBorderStyle.Invalidate();
		}

		private void Color_Picked(Object sender, Internal.ColorPickedArgs e)
		{
			// The line color also becomes the sample rectangle color in the shadow-weight
			// dropdown.
			dropDownChooseShadowWeight.SampleRectColor = dropDownChooseColor.Color;
			if (!suppressUpdateData)
				currentData.Line.Color = dropDownChooseColor.Color;
			dropDownChooseStyle.OnObjectChanged();
			tbarBorderStyle.Invalidate();
		}

		private void ShadowColor_Picked(Object sender, Internal.ColorPickedArgs e)
		{
			// The shadow color becomes the sample shadow color in the shadow-weight dropdown.
			dropDownChooseShadowWeight.SampleShadowColor = dropDownChooseShadowColor.Color;
			if (!suppressUpdateData)
				currentData.ShadowColor = dropDownChooseShadowColor.Color;
			dropDownChooseStyle.OnObjectChanged();
			tbarBorderStyle.Invalidate();
		}

		private void ShadowWeight_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!suppressUpdateData)
				currentData.ShadowWeight = dropDownChooseShadowWeight.ShadowWeight;
			dropDownChooseStyle.OnObjectChanged();
			tbarBorderStyle.Invalidate();
		}
		#endregion
	}
}
