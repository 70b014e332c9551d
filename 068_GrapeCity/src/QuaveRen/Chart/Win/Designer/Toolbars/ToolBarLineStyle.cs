/*
 * A toolbar that edits the Style, Weight and Color of one attached Line, plus an optional template
 * picker that copies all three values from a chosen template. AttachObject raises
 * suppressUpdateData, stores the line, hands it to the picker and pushes its values into the
 * buttons. redisplayObject then replays each button's change handler, so dependent state such as
 * the enabled weight and color buttons and the weight preview's dash style is refreshed without
 * writing back. Once the flag is cleared, user changes in the buttons go straight into currentLine
 * and the picker is told the object changed.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;

using ToolBtns = GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns;
using GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns;
using GrapeCity.QuaveRen.Chart.Win.Support;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars
{
	internal class ToolBarLineStyle : UserControl, IObjectDisplay
	{
		public ToolBarLineStyle() :
			this(false)
		{
		}

		#region Component Design Wrappers
		private GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns.ChooseLineStyleToolBtn dropDownLineStyle;
		private GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns.ChooseLineWeightToolBtn dropDownLineWeight;
		/// <summary>
		/// These two are created at field initialization, before InitializeComponent. The color
		/// button is shown as the drop-down of the color toolbar button.
		/// </summary>
		private StylePickerToolBtn dropDownChooseStyle = new StylePickerToolBtn();
		private ChooseColorToolBtn dropDownLineColor = new ChooseColorToolBtn();

		private System.Windows.Forms.ToolStripSeparator tb1Sep1;
		private System.Windows.Forms.ToolStripSeparator tb1Sep2;
		private System.Windows.Forms.ToolStripSeparator tb1Sep3;
		private System.Windows.Forms.ToolStripSeparator tb1Sep4;
		private System.Windows.Forms.ToolStrip tbarLineStyle;
		private System.Windows.Forms.ToolStripDropDownButton chooseStyleDropDownButton;
		private System.Windows.Forms.ToolStripDropDownButton lineColorDropDownButton;
		#endregion

		private System.ComponentModel.Container components;
		private System.Windows.Forms.Label labelStyle;

		private bool suppressUpdateData;
		/// <summary>
		/// Starts as a fresh Line, so edits made before AttachObject land on this private instance;
		/// AttachObject(null) sets it to null.
		/// </summary>
		private GrapeCity.QuaveRen.Chart.Graphics.Line currentLine = new GrapeCity.QuaveRen.Chart.Graphics.Line();
		#region Localizing Code

		private void LocalizeComponent()
		{
			chooseStyleDropDownButton.Text = Globalization.strings.Template;
			chooseStyleDropDownButton.ToolTipText = Globalization.strings.TemplateTip;
			labelStyle.Text = Globalization.strings.LineStyle;
			lineColorDropDownButton.Text = Globalization.strings.Color;
			lineColorDropDownButton.ToolTipText = Globalization.strings.ColorTip;
			dropDownLineStyle.Text = Globalization.strings.Style;
			dropDownLineStyle.ToolTipText = Globalization.strings.LineStyleTip;
			dropDownLineWeight.Text = Globalization.strings.Weight;
			dropDownLineWeight.ToolTipText = Globalization.strings.WeightTip;
		}
		#endregion

		public ToolBarLineStyle(bool isStyleAvailable)
		{
			// Required for Windows Form Designer support
			this.InitializeComponent();
			LocalizeComponent();
			tbarLineStyle.Renderer = new ToolStripBorderRenderer();

			this.dropDownChooseStyle.StyleChanged += new ObjectEventHandler(this.chooseStyle_StyleChanged);
			chooseStyleDropDownButton.DropDown = dropDownChooseStyle;
			// The color handler reads dropDownLineColor.Color rather than the event data, so it
			// can also be called with null arguments.
			this.dropDownLineColor.Control.Picked += new ItemActionHandler(this.LineColor_Picked);
			lineColorDropDownButton.DropDown = dropDownLineColor;

			System.Windows.Forms.ImageList il = new System.Windows.Forms.ImageList();
			il.ImageSize = new System.Drawing.Size(1, 16);
			tbarLineStyle.ImageList = il;

			// Only true is applied here; for false, the button and label keep the visibility set
			// by InitializeComponent's resources.
			if (isStyleAvailable) IsStyleAvailable = true;
		}

		public bool IsStyleAvailable
		{
			get
			{
				return chooseStyleDropDownButton.Visible;
			}
			set
			{
				chooseStyleDropDownButton.Visible = value;
				labelStyle.Visible = value;
			}
		}

		[
		System.ComponentModel.Browsable(false),
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)
		]
		public object DisplayedObject
		{
			get
			{
				return currentLine;
			}
			set
			{
				AttachObject(value as Line);
			}
		}

		public void AttachObject(GrapeCity.QuaveRen.Chart.Graphics.Line line)
		{
			// This is set before the buttons are loaded, so the handlers run by redisplayObject
			// refresh the UI without writing the same values back into the line.
			suppressUpdateData = true;

			currentLine = line;
			tbarLineStyle.Enabled = currentLine != null;

			if (currentLine != null)
			{
				dropDownChooseStyle.ObjectType = line.GetType();
				dropDownChooseStyle.ObjectValue = currentLine;
				redisplayObject();
				dropDownChooseStyle.OnObjectChanged();
			}

			tbarLineStyle.Invalidate();
			suppressUpdateData = false;
		}

		private void redisplayObject()
		{
			ChooseLineStyleToolBtn dsButton = dropDownLineStyle;
			dsButton.LineStyle = currentLine.Style;
			ChooseLineWeightToolBtn lwButton = dropDownLineWeight;
			lwButton.Weight = currentLine.Weight;
			ChooseColorToolBtn lcButton = dropDownLineColor;
			lcButton.Color = currentLine.Color;

			// The handlers are called directly after the values are set, so the enabled state and
			// dash preview follow the new values whether or not the setters raised change events.
			foreach (System.Windows.Forms.ToolStripItem tb in new System.Windows.Forms.ToolStripItem[] {
				 dropDownLineStyle, dropDownLineWeight, lineColorDropDownButton })
				handleNewButtonValue(tb);
		}

		private void copyStyleFrom(Line line)
		{
			if (line == null) return;
			// Values are copied into the current line rather than replacing it, so the attached
			// object keeps its identity; suppressUpdateData is false here, so the replayed
			// handlers also write these values back.
			currentLine.Style = line.Style;
			currentLine.Weight = line.Weight;
			currentLine.Color = line.Color;
			redisplayObject();
			tbarLineStyle.Invalidate(true);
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBarLineStyle));
			this.tbarLineStyle = new System.Windows.Forms.ToolStrip();
			this.chooseStyleDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.tb1Sep1 = new System.Windows.Forms.ToolStripSeparator();
			this.dropDownLineStyle = new GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns.ChooseLineStyleToolBtn();
			this.tb1Sep2 = new System.Windows.Forms.ToolStripSeparator();
			this.dropDownLineWeight = new GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns.ChooseLineWeightToolBtn();
			this.tb1Sep3 = new System.Windows.Forms.ToolStripSeparator();
			this.lineColorDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.tb1Sep4 = new System.Windows.Forms.ToolStripSeparator();
			this.labelStyle = new System.Windows.Forms.Label();
			this.tbarLineStyle.SuspendLayout();
			this.SuspendLayout();
			// 
			// tbarLineStyle
			// 
			resources.ApplyResources(this.tbarLineStyle, "tbarLineStyle");
			this.tbarLineStyle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chooseStyleDropDownButton,
            this.tb1Sep1,
            this.dropDownLineStyle,
            this.tb1Sep2,
            this.dropDownLineWeight,
            this.tb1Sep3,
            this.lineColorDropDownButton,
            this.tb1Sep4});
			this.tbarLineStyle.Name = "tbarLineStyle";
			// 
			// chooseStyleDropDownButton
			// 
			resources.ApplyResources(this.chooseStyleDropDownButton, "chooseStyleDropDownButton");
			this.chooseStyleDropDownButton.Name = "chooseStyleDropDownButton";
			// 
			// tb1Sep1
			// 
			resources.ApplyResources(this.tb1Sep1, "tb1Sep1");
			this.tb1Sep1.Name = "tb1Sep1";
			// 
			// dropDownLineStyle
			// 
			this.dropDownLineStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.dropDownLineStyle.LineStyle = GrapeCity.QuaveRen.Chart.Graphics.LineStyle.None;
			this.dropDownLineStyle.Name = "dropDownLineStyle";
			resources.ApplyResources(this.dropDownLineStyle, "dropDownLineStyle");
			this.dropDownLineStyle.SelectedIndexChanged += new System.EventHandler(this.dropDownLineStyle_SelectedIndexChanged);
			// 
			// tb1Sep2
			// 
			resources.ApplyResources(this.tb1Sep2, "tb1Sep2");
			this.tb1Sep2.Name = "tb1Sep2";
			// 
			// dropDownLineWeight
			// 
			resources.ApplyResources(this.dropDownLineWeight, "dropDownLineWeight");
			this.dropDownLineWeight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.dropDownLineWeight.DropDownWidth = 70;
			this.dropDownLineWeight.GdiDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			this.dropDownLineWeight.Name = "dropDownLineWeight";
			this.dropDownLineWeight.Weight = 1;
			this.dropDownLineWeight.SelectedIndexChanged += new System.EventHandler(this.dropDownLineWeight_SelectedIndexChanged);
			// 
			// tb1Sep3
			// 
			this.tb1Sep3.Name = "tb1Sep3";
			resources.ApplyResources(this.tb1Sep3, "tb1Sep3");
			// 
			// lineColorDropDownButton
			// 
			resources.ApplyResources(this.lineColorDropDownButton, "lineColorDropDownButton");
			this.lineColorDropDownButton.Name = "lineColorDropDownButton";
			// 
			// tb1Sep4
			// 
			this.tb1Sep4.Name = "tb1Sep4";
			resources.ApplyResources(this.tb1Sep4, "tb1Sep4");
			// 
			// labelStyle
			// 
			resources.ApplyResources(this.labelStyle, "labelStyle");
			this.labelStyle.Name = "labelStyle";
			// 
			// ToolBarLineStyle
			// 
			this.Controls.Add(this.tbarLineStyle);
			this.Controls.Add(this.labelStyle);
			this.Name = "ToolBarLineStyle";
			resources.ApplyResources(this, "$this");
			this.tbarLineStyle.ResumeLayout(false);
			this.tbarLineStyle.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void chooseStyle_StyleChanged(object sender, object templateObject)
		{
			// Only events from this toolbar's own picker are applied.
			if (sender != dropDownChooseStyle) return;
			copyStyleFrom(templateObject as Line);
		}

		private void handleNewButtonValue(System.Windows.Forms.ToolStripItem button)
		{
			if (button == dropDownLineStyle)
				dropDownLineStyle_SelectedIndexChanged(null, null);
			else if (button == dropDownLineWeight)
				dropDownLineWeight_SelectedIndexChanged(null, null);
			else if (button == lineColorDropDownButton)
				LineColor_Picked(null, null);
		}

		private void dropDownLineStyle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Example: a style whose integer value is 0 disables both the weight and color
			// buttons; any other style enables them.
			dropDownLineWeight.Enabled = lineColorDropDownButton.Enabled = ((int)dropDownLineStyle.LineStyle) != 0;
			dropDownLineWeight.GdiDashStyle = dropDownLineStyle.GdiDashStyle;
			tbarLineStyle.Invalidate();
			if (!suppressUpdateData)
				currentLine.Style = dropDownLineStyle.LineStyle;
			// The picker is notified even while updates are suppressed, so it also hears about the
			// replay done during AttachObject and copyStyleFrom.
			dropDownChooseStyle.OnObjectChanged();
			tbarLineStyle.Invalidate();
		}

		private void dropDownLineWeight_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!suppressUpdateData)
				currentLine.Weight = dropDownLineWeight.Weight;
			dropDownChooseStyle.OnObjectChanged();
			tbarLineStyle.Invalidate();
		}

		private void LineColor_Picked(object sender, PickedColorEventArgs e)
		{
			if (!suppressUpdateData)
				currentLine.Color = dropDownLineColor.Color;
			dropDownChooseStyle.OnObjectChanged();
			tbarLineStyle.Invalidate();
		}
	}
}
