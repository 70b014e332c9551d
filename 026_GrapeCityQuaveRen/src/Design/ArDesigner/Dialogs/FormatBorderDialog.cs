/*
 * Provides a modal dialog that edits the border style and color of each of the four edges of one
 * or more selected report controls inside a designer host. On construction, the selected controls'
 * borders are merged into the preview's shared border context. Any edge whose style or color
 * differs across the controls is marked Undefined. The user picks a current line style and color,
 * then clicks an edge in the preview or a preset button to write that pair into the context. OK
 * copies every defined edge of the context onto each control through property descriptors, inside
 * one designer transaction and wrapped in component-change notifications; Cancel only closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	/// <summary>
	/// Mirrors the model's BorderLineStyle values in byte storage and adds Undefined (255), which
	/// marks an edge whose settings differ across the selected controls; btnOk_Click skips such
	/// edges.
	/// </summary>
	internal enum FormatDialogBorderLineStyle : byte
	{
		Hidden = BorderLineStyle.None,
		Solid = BorderLineStyle.Solid,
		Dash = BorderLineStyle.Dash,
		Dot = BorderLineStyle.Dot,
		DashDot = BorderLineStyle.DashDot,
		DashDotDot = BorderLineStyle.DashDotDot,
		Double = BorderLineStyle.Double,
		ThickSolid = BorderLineStyle.ThickSolid,
		ThickDash = BorderLineStyle.ThickDash,
		ThickDot = BorderLineStyle.ThickDot,
		ThickDashDot = BorderLineStyle.ThickDashDot,
		ThickDashDotDot = BorderLineStyle.ThickDashDotDot,
		ThickDouble = BorderLineStyle.ThickDouble,
		ExtraThickSolid = BorderLineStyle.ExtraThickSolid,
		Undefined = 255
	}

	/// <summary>
	///  Flags that can be combined to create a complex LineStyle.
	/// </summary>
	[FlagsAttribute]
	internal enum FormatDialogBorderStyle
	{
		None,
		Left,
		Top,
		TopBottom,
		LeftRight,
		Right,
		Bottom,
		Full
	}

	internal class FormatBorderDialog : System.Windows.Forms.Form
	{
		#region Private Fields

		/// <summary>
		/// Required designer variable.
		/// </summary>
		readonly System.ComponentModel.IContainer components;

		/// <summary>
		/// Supplies the color editor service, the component change service and the transaction. The
		/// parameterless constructor leaves it null; then _arControls also stays null, so OK only
		/// closes.
		/// </summary>
		IDesignerHost _host;

		#region UI components

		private SleekButton btnPreset0;
		private SleekButton btnPreset1;
		private SleekButton btnPreset2;
		private SleekButton btnPreset3;
		private SleekButton btnPreset4;
		private SleekButton btnPreset5;
		private SleekButton btnPreset6;
		private SleekButton btnPreset7;
		private SleekButton btnPreset8;
		private SleekButton btnPreset9;
		private SleekButton btnPreset10;
		private SleekButton btnPreset11;
		private BorderPreview borderPreview;
		private DDColorDropDown colorDropDown;
		private System.Windows.Forms.GroupBox grpPreview;



		private System.Windows.Forms.ListBox lbLineStyles;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblPreviewText;
		private System.Windows.Forms.GroupBox grpPresets;
		private System.Windows.Forms.Button btnOk;




		private System.Windows.Forms.CheckBox chkShadow;
		private System.Windows.Forms.Button btnCancel;
		#endregion

		/// <summary>
		/// Style written into an edge by the next edge click; it follows the line-style list
		/// selection.
		/// </summary>
		FormatDialogBorderLineStyle m_currentLineStyle;
		/// <summary>
		/// Color written with the style on edge clicks and presets; starts as Black, matching the
		/// dropdown's initial color.
		/// </summary>
		System.Drawing.Color m_currentColor = System.Drawing.Color.Black;
		/// <summary>
		/// Controls being edited; stays null when none were passed in.
		/// </summary>
		private ARControl[] _arControls;
		readonly UndoManager _undoManager;

		/// <summary>
		/// Array of presets for the border
		/// </summary>
		readonly byte[,] _presetBorders =
			new byte[,]
				{
					{
						0,0,0,0
					},
					{
						0,0,0,1
					},
					{
						0,1,0,0
					},
					{
						0,0,1,0
					},
					{
						1,0,0,0
					},
					{
						1,1,1,1
					},
					{
						0,0,0,6
					},
					{
						0,0,0,13
					},
					{
						1,0,0,1
					},
					{
						1,0,0,6
					},
					{
						1,0,0,13
					},
					{
						13,13,13,13
					}
				};

		#endregion

		#region Construction
		/// <summary>
		/// Constructor for Visual Designer
		/// </summary>
		public FormatBorderDialog()
		  :
		   base()
		{

			//
			// Required for Windows Form Designer support
			//
			components = null;
			InitializeComponent();

			// Initialize dynamic stuff.
			InitializeComponent2();
		}

		/// <summary>
		/// Constructor for Visual Studio Designer
		/// </summary>
		/// <param name="host"></param>
		/// <param name="undoManager"></param>
		/// <param name="argControls"></param>
		public FormatBorderDialog(IDesignerHost host, UndoManager undoManager, ARControl[] argControls)
		  :
		   base()
		{
			_host = host;
			_undoManager = undoManager;
			// Errors during UI setup are swallowed so the dialog can still open; a failure part
			// way skips the remaining setup steps.
			try
			{
				// initialize the form's controls
				InitializeComponent();

				// Initialize dynamic stuff.
				InitializeComponent2();
			}
			catch(Exception) { }

			// Run in its own try block so a failure while reading the controls' borders does not
			// undo the UI setup; on failure the preview keeps whatever context it already had.
			try
			{
				// Initialize the controls to the current control.
				InitARControls(argControls);
			}
			catch(Exception) { }
		}
		#endregion

		#region Designer generated code
		#region Disposal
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
		#endregion

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormatBorderDialog));
			this.btnPreset0 = new SleekButton();
			this.btnPreset1 = new SleekButton();
			this.btnPreset2 = new SleekButton();
			this.btnPreset3 = new SleekButton();
			this.btnPreset4 = new SleekButton();
			this.btnPreset5 = new SleekButton();
			this.btnPreset6 = new SleekButton();
			this.btnPreset7 = new SleekButton();
			this.btnPreset8 = new SleekButton();
			this.btnPreset9 = new SleekButton();
			this.btnPreset10 = new SleekButton();
			this.btnPreset11 = new SleekButton();
			this.borderPreview = new BorderPreview();
			this.colorDropDown = new DDColorDropDown();
			this.grpPreview = new System.Windows.Forms.GroupBox();
			this.lblPreviewText = new System.Windows.Forms.Label();
			this.lbLineStyles = new System.Windows.Forms.ListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.grpPresets = new System.Windows.Forms.GroupBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.chkShadow = new System.Windows.Forms.CheckBox();
			this.grpPreview.SuspendLayout();
			this.grpPresets.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnPreset0
			// 
			this.btnPreset0.AccessibleDescription = resources.GetString("btnPreset0.AccessibleDescription");
			this.btnPreset0.AccessibleName = resources.GetString("btnPreset0.AccessibleName");
			this.btnPreset0.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnPreset0.Anchor")));
			this.btnPreset0.AutoScroll = ((bool)(resources.GetObject("btnPreset0.AutoScroll")));
			this.btnPreset0.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("btnPreset0.AutoScrollMargin")));
			this.btnPreset0.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("btnPreset0.AutoScrollMinSize")));
			this.btnPreset0.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPreset0.BackgroundImage")));
			this.btnPreset0.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnPreset0.Dock")));
			this.btnPreset0.Enabled = ((bool)(resources.GetObject("btnPreset0.Enabled")));
			this.btnPreset0.Font = ((System.Drawing.Font)(resources.GetObject("btnPreset0.Font")));
			this.btnPreset0.Image = null;
			this.btnPreset0.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnPreset0.ImeMode")));
			this.btnPreset0.Location = ((System.Drawing.Point)(resources.GetObject("btnPreset0.Location")));
			this.btnPreset0.Name = "btnPreset0";
			this.btnPreset0.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnPreset0.RightToLeft")));
			this.btnPreset0.Size = ((System.Drawing.Size)(resources.GetObject("btnPreset0.Size")));
			this.btnPreset0.TabIndex = ((int)(resources.GetObject("btnPreset0.TabIndex")));
			this.btnPreset0.Tag = "0";
			this.btnPreset0.Visible = ((bool)(resources.GetObject("btnPreset0.Visible")));
			this.btnPreset0.Click += new System.EventHandler(this.presetButton_Click);
			// 
			// btnPreset1
			// 
			this.btnPreset1.AccessibleDescription = resources.GetString("btnPreset1.AccessibleDescription");
			this.btnPreset1.AccessibleName = resources.GetString("btnPreset1.AccessibleName");
			this.btnPreset1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnPreset1.Anchor")));
			this.btnPreset1.AutoScroll = ((bool)(resources.GetObject("btnPreset1.AutoScroll")));
			this.btnPreset1.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("btnPreset1.AutoScrollMargin")));
			this.btnPreset1.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("btnPreset1.AutoScrollMinSize")));
			this.btnPreset1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPreset1.BackgroundImage")));
			this.btnPreset1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnPreset1.Dock")));
			this.btnPreset1.Enabled = ((bool)(resources.GetObject("btnPreset1.Enabled")));
			this.btnPreset1.Font = ((System.Drawing.Font)(resources.GetObject("btnPreset1.Font")));
			this.btnPreset1.Image = null;
			this.btnPreset1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnPreset1.ImeMode")));
			this.btnPreset1.Location = ((System.Drawing.Point)(resources.GetObject("btnPreset1.Location")));
			this.btnPreset1.Name = "btnPreset1";
			this.btnPreset1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnPreset1.RightToLeft")));
			this.btnPreset1.Size = ((System.Drawing.Size)(resources.GetObject("btnPreset1.Size")));
			this.btnPreset1.TabIndex = ((int)(resources.GetObject("btnPreset1.TabIndex")));
			this.btnPreset1.Tag = "1";
			this.btnPreset1.Visible = ((bool)(resources.GetObject("btnPreset1.Visible")));
			this.btnPreset1.Click += new System.EventHandler(this.presetButton_Click);
			// 
			// btnPreset2
			// 
			this.btnPreset2.AccessibleDescription = resources.GetString("btnPreset2.AccessibleDescription");
			this.btnPreset2.AccessibleName = resources.GetString("btnPreset2.AccessibleName");
			this.btnPreset2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnPreset2.Anchor")));
			this.btnPreset2.AutoScroll = ((bool)(resources.GetObject("btnPreset2.AutoScroll")));
			this.btnPreset2.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("btnPreset2.AutoScrollMargin")));
			this.btnPreset2.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("btnPreset2.AutoScrollMinSize")));
			this.btnPreset2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPreset2.BackgroundImage")));
			this.btnPreset2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnPreset2.Dock")));
			this.btnPreset2.Enabled = ((bool)(resources.GetObject("btnPreset2.Enabled")));
			this.btnPreset2.Font = ((System.Drawing.Font)(resources.GetObject("btnPreset2.Font")));
			this.btnPreset2.Image = null;
			this.btnPreset2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnPreset2.ImeMode")));
			this.btnPreset2.Location = ((System.Drawing.Point)(resources.GetObject("btnPreset2.Location")));
			this.btnPreset2.Name = "btnPreset2";
			this.btnPreset2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnPreset2.RightToLeft")));
			this.btnPreset2.Size = ((System.Drawing.Size)(resources.GetObject("btnPreset2.Size")));
			this.btnPreset2.TabIndex = ((int)(resources.GetObject("btnPreset2.TabIndex")));
			this.btnPreset2.Tag = "2";
			this.btnPreset2.Visible = ((bool)(resources.GetObject("btnPreset2.Visible")));
			this.btnPreset2.Click += new System.EventHandler(this.presetButton_Click);
			// 
			// btnPreset3
			// 
			this.btnPreset3.AccessibleDescription = resources.GetString("btnPreset3.AccessibleDescription");
			this.btnPreset3.AccessibleName = resources.GetString("btnPreset3.AccessibleName");
			this.btnPreset3.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnPreset3.Anchor")));
			this.btnPreset3.AutoScroll = ((bool)(resources.GetObject("btnPreset3.AutoScroll")));
			this.btnPreset3.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("btnPreset3.AutoScrollMargin")));
			this.btnPreset3.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("btnPreset3.AutoScrollMinSize")));
			this.btnPreset3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPreset3.BackgroundImage")));
			this.btnPreset3.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnPreset3.Dock")));
			this.btnPreset3.Enabled = ((bool)(resources.GetObject("btnPreset3.Enabled")));
			this.btnPreset3.Font = ((System.Drawing.Font)(resources.GetObject("btnPreset3.Font")));
			this.btnPreset3.Image = null;
			this.btnPreset3.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnPreset3.ImeMode")));
			this.btnPreset3.Location = ((System.Drawing.Point)(resources.GetObject("btnPreset3.Location")));
			this.btnPreset3.Name = "btnPreset3";
			this.btnPreset3.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnPreset3.RightToLeft")));
			this.btnPreset3.Size = ((System.Drawing.Size)(resources.GetObject("btnPreset3.Size")));
			this.btnPreset3.TabIndex = ((int)(resources.GetObject("btnPreset3.TabIndex")));
			this.btnPreset3.Tag = "3";
			this.btnPreset3.Visible = ((bool)(resources.GetObject("btnPreset3.Visible")));
			this.btnPreset3.Click += new System.EventHandler(this.presetButton_Click);
			// 
			// btnPreset4
			// 
			this.btnPreset4.AccessibleDescription = resources.GetString("btnPreset4.AccessibleDescription");
			this.btnPreset4.AccessibleName = resources.GetString("btnPreset4.AccessibleName");
			this.btnPreset4.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnPreset4.Anchor")));
			this.btnPreset4.AutoScroll = ((bool)(resources.GetObject("btnPreset4.AutoScroll")));
			this.btnPreset4.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("btnPreset4.AutoScrollMargin")));
			this.btnPreset4.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("btnPreset4.AutoScrollMinSize")));
			this.btnPreset4.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPreset4.BackgroundImage")));
			this.btnPreset4.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnPreset4.Dock")));
			this.btnPreset4.Enabled = ((bool)(resources.GetObject("btnPreset4.Enabled")));
			this.btnPreset4.Font = ((System.Drawing.Font)(resources.GetObject("btnPreset4.Font")));
			this.btnPreset4.Image = null;
			this.btnPreset4.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnPreset4.ImeMode")));
			this.btnPreset4.Location = ((System.Drawing.Point)(resources.GetObject("btnPreset4.Location")));
			this.btnPreset4.Name = "btnPreset4";
			this.btnPreset4.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnPreset4.RightToLeft")));
			this.btnPreset4.Size = ((System.Drawing.Size)(resources.GetObject("btnPreset4.Size")));
			this.btnPreset4.TabIndex = ((int)(resources.GetObject("btnPreset4.TabIndex")));
			this.btnPreset4.Tag = "4";
			this.btnPreset4.Visible = ((bool)(resources.GetObject("btnPreset4.Visible")));
			this.btnPreset4.Click += new System.EventHandler(this.presetButton_Click);
			// 
			// btnPreset5
			// 
			this.btnPreset5.AccessibleDescription = resources.GetString("btnPreset5.AccessibleDescription");
			this.btnPreset5.AccessibleName = resources.GetString("btnPreset5.AccessibleName");
			this.btnPreset5.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnPreset5.Anchor")));
			this.btnPreset5.AutoScroll = ((bool)(resources.GetObject("btnPreset5.AutoScroll")));
			this.btnPreset5.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("btnPreset5.AutoScrollMargin")));
			this.btnPreset5.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("btnPreset5.AutoScrollMinSize")));
			this.btnPreset5.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPreset5.BackgroundImage")));
			this.btnPreset5.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnPreset5.Dock")));
			this.btnPreset5.Enabled = ((bool)(resources.GetObject("btnPreset5.Enabled")));
			this.btnPreset5.Font = ((System.Drawing.Font)(resources.GetObject("btnPreset5.Font")));
			this.btnPreset5.Image = null;
			this.btnPreset5.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnPreset5.ImeMode")));
			this.btnPreset5.Location = ((System.Drawing.Point)(resources.GetObject("btnPreset5.Location")));
			this.btnPreset5.Name = "btnPreset5";
			this.btnPreset5.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnPreset5.RightToLeft")));
			this.btnPreset5.Size = ((System.Drawing.Size)(resources.GetObject("btnPreset5.Size")));
			this.btnPreset5.TabIndex = ((int)(resources.GetObject("btnPreset5.TabIndex")));
			this.btnPreset5.Tag = "5";
			this.btnPreset5.Visible = ((bool)(resources.GetObject("btnPreset5.Visible")));
			this.btnPreset5.Click += new System.EventHandler(this.presetButton_Click);
			// 
			// btnPreset6
			// 
			this.btnPreset6.AccessibleDescription = resources.GetString("btnPreset6.AccessibleDescription");
			this.btnPreset6.AccessibleName = resources.GetString("btnPreset6.AccessibleName");
			this.btnPreset6.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnPreset6.Anchor")));
			this.btnPreset6.AutoScroll = ((bool)(resources.GetObject("btnPreset6.AutoScroll")));
			this.btnPreset6.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("btnPreset6.AutoScrollMargin")));
			this.btnPreset6.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("btnPreset6.AutoScrollMinSize")));
			this.btnPreset6.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPreset6.BackgroundImage")));
			this.btnPreset6.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnPreset6.Dock")));
			this.btnPreset6.Enabled = ((bool)(resources.GetObject("btnPreset6.Enabled")));
			this.btnPreset6.Font = ((System.Drawing.Font)(resources.GetObject("btnPreset6.Font")));
			this.btnPreset6.Image = null;
			this.btnPreset6.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnPreset6.ImeMode")));
			this.btnPreset6.Location = ((System.Drawing.Point)(resources.GetObject("btnPreset6.Location")));
			this.btnPreset6.Name = "btnPreset6";
			this.btnPreset6.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnPreset6.RightToLeft")));
			this.btnPreset6.Size = ((System.Drawing.Size)(resources.GetObject("btnPreset6.Size")));
			this.btnPreset6.TabIndex = ((int)(resources.GetObject("btnPreset6.TabIndex")));
			this.btnPreset6.Tag = "6";
			this.btnPreset6.Visible = ((bool)(resources.GetObject("btnPreset6.Visible")));
			this.btnPreset6.Click += new System.EventHandler(this.presetButton_Click);
			// 
			// btnPreset7
			// 
			this.btnPreset7.AccessibleDescription = resources.GetString("btnPreset7.AccessibleDescription");
			this.btnPreset7.AccessibleName = resources.GetString("btnPreset7.AccessibleName");
			this.btnPreset7.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnPreset7.Anchor")));
			this.btnPreset7.AutoScroll = ((bool)(resources.GetObject("btnPreset7.AutoScroll")));
			this.btnPreset7.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("btnPreset7.AutoScrollMargin")));
			this.btnPreset7.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("btnPreset7.AutoScrollMinSize")));
			this.btnPreset7.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPreset7.BackgroundImage")));
			this.btnPreset7.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnPreset7.Dock")));
			this.btnPreset7.Enabled = ((bool)(resources.GetObject("btnPreset7.Enabled")));
			this.btnPreset7.Font = ((System.Drawing.Font)(resources.GetObject("btnPreset7.Font")));
			this.btnPreset7.Image = null;
			this.btnPreset7.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnPreset7.ImeMode")));
			this.btnPreset7.Location = ((System.Drawing.Point)(resources.GetObject("btnPreset7.Location")));
			this.btnPreset7.Name = "btnPreset7";
			this.btnPreset7.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnPreset7.RightToLeft")));
			this.btnPreset7.Size = ((System.Drawing.Size)(resources.GetObject("btnPreset7.Size")));
			this.btnPreset7.TabIndex = ((int)(resources.GetObject("btnPreset7.TabIndex")));
			this.btnPreset7.Tag = "7";
			this.btnPreset7.Visible = ((bool)(resources.GetObject("btnPreset7.Visible")));
			this.btnPreset7.Click += new System.EventHandler(this.presetButton_Click);
			// 
			// btnPreset8
			// 
			this.btnPreset8.AccessibleDescription = resources.GetString("btnPreset8.AccessibleDescription");
			this.btnPreset8.AccessibleName = resources.GetString("btnPreset8.AccessibleName");
			this.btnPreset8.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnPreset8.Anchor")));
			this.btnPreset8.AutoScroll = ((bool)(resources.GetObject("btnPreset8.AutoScroll")));
			this.btnPreset8.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("btnPreset8.AutoScrollMargin")));
			this.btnPreset8.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("btnPreset8.AutoScrollMinSize")));
			this.btnPreset8.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPreset8.BackgroundImage")));
			this.btnPreset8.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnPreset8.Dock")));
			this.btnPreset8.Enabled = ((bool)(resources.GetObject("btnPreset8.Enabled")));
			this.btnPreset8.Font = ((System.Drawing.Font)(resources.GetObject("btnPreset8.Font")));
			this.btnPreset8.Image = null;
			this.btnPreset8.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnPreset8.ImeMode")));
			this.btnPreset8.Location = ((System.Drawing.Point)(resources.GetObject("btnPreset8.Location")));
			this.btnPreset8.Name = "btnPreset8";
			this.btnPreset8.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnPreset8.RightToLeft")));
			this.btnPreset8.Size = ((System.Drawing.Size)(resources.GetObject("btnPreset8.Size")));
			this.btnPreset8.TabIndex = ((int)(resources.GetObject("btnPreset8.TabIndex")));
			this.btnPreset8.Tag = "8";
			this.btnPreset8.Visible = ((bool)(resources.GetObject("btnPreset8.Visible")));
			this.btnPreset8.Click += new System.EventHandler(this.presetButton_Click);
			// 
			// btnPreset9
			// 
			this.btnPreset9.AccessibleDescription = resources.GetString("btnPreset9.AccessibleDescription");
			this.btnPreset9.AccessibleName = resources.GetString("btnPreset9.AccessibleName");
			this.btnPreset9.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnPreset9.Anchor")));
			this.btnPreset9.AutoScroll = ((bool)(resources.GetObject("btnPreset9.AutoScroll")));
			this.btnPreset9.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("btnPreset9.AutoScrollMargin")));
			this.btnPreset9.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("btnPreset9.AutoScrollMinSize")));
			this.btnPreset9.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPreset9.BackgroundImage")));
			this.btnPreset9.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnPreset9.Dock")));
			this.btnPreset9.Enabled = ((bool)(resources.GetObject("btnPreset9.Enabled")));
			this.btnPreset9.Font = ((System.Drawing.Font)(resources.GetObject("btnPreset9.Font")));
			this.btnPreset9.Image = null;
			this.btnPreset9.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnPreset9.ImeMode")));
			this.btnPreset9.Location = ((System.Drawing.Point)(resources.GetObject("btnPreset9.Location")));
			this.btnPreset9.Name = "btnPreset9";
			this.btnPreset9.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnPreset9.RightToLeft")));
			this.btnPreset9.Size = ((System.Drawing.Size)(resources.GetObject("btnPreset9.Size")));
			this.btnPreset9.TabIndex = ((int)(resources.GetObject("btnPreset9.TabIndex")));
			this.btnPreset9.Tag = "9";
			this.btnPreset9.Visible = ((bool)(resources.GetObject("btnPreset9.Visible")));
			this.btnPreset9.Click += new System.EventHandler(this.presetButton_Click);
			// 
			// btnPreset10
			// 
			this.btnPreset10.AccessibleDescription = resources.GetString("btnPreset10.AccessibleDescription");
			this.btnPreset10.AccessibleName = resources.GetString("btnPreset10.AccessibleName");
			this.btnPreset10.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnPreset10.Anchor")));
			this.btnPreset10.AutoScroll = ((bool)(resources.GetObject("btnPreset10.AutoScroll")));
			this.btnPreset10.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("btnPreset10.AutoScrollMargin")));
			this.btnPreset10.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("btnPreset10.AutoScrollMinSize")));
			this.btnPreset10.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPreset10.BackgroundImage")));
			this.btnPreset10.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnPreset10.Dock")));
			this.btnPreset10.Enabled = ((bool)(resources.GetObject("btnPreset10.Enabled")));
			this.btnPreset10.Font = ((System.Drawing.Font)(resources.GetObject("btnPreset10.Font")));
			this.btnPreset10.Image = null;
			this.btnPreset10.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnPreset10.ImeMode")));
			this.btnPreset10.Location = ((System.Drawing.Point)(resources.GetObject("btnPreset10.Location")));
			this.btnPreset10.Name = "btnPreset10";
			this.btnPreset10.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnPreset10.RightToLeft")));
			this.btnPreset10.Size = ((System.Drawing.Size)(resources.GetObject("btnPreset10.Size")));
			this.btnPreset10.TabIndex = ((int)(resources.GetObject("btnPreset10.TabIndex")));
			this.btnPreset10.Tag = "10";
			this.btnPreset10.Visible = ((bool)(resources.GetObject("btnPreset10.Visible")));
			this.btnPreset10.Click += new System.EventHandler(this.presetButton_Click);
			// 
			// btnPreset11
			// 
			this.btnPreset11.AccessibleDescription = resources.GetString("btnPreset11.AccessibleDescription");
			this.btnPreset11.AccessibleName = resources.GetString("btnPreset11.AccessibleName");
			this.btnPreset11.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnPreset11.Anchor")));
			this.btnPreset11.AutoScroll = ((bool)(resources.GetObject("btnPreset11.AutoScroll")));
			this.btnPreset11.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("btnPreset11.AutoScrollMargin")));
			this.btnPreset11.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("btnPreset11.AutoScrollMinSize")));
			this.btnPreset11.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPreset11.BackgroundImage")));
			this.btnPreset11.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnPreset11.Dock")));
			this.btnPreset11.Enabled = ((bool)(resources.GetObject("btnPreset11.Enabled")));
			this.btnPreset11.Font = ((System.Drawing.Font)(resources.GetObject("btnPreset11.Font")));
			this.btnPreset11.Image = null;
			this.btnPreset11.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnPreset11.ImeMode")));
			this.btnPreset11.Location = ((System.Drawing.Point)(resources.GetObject("btnPreset11.Location")));
			this.btnPreset11.Name = "btnPreset11";
			this.btnPreset11.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnPreset11.RightToLeft")));
			this.btnPreset11.Size = ((System.Drawing.Size)(resources.GetObject("btnPreset11.Size")));
			this.btnPreset11.TabIndex = ((int)(resources.GetObject("btnPreset11.TabIndex")));
			this.btnPreset11.Tag = "11";
			this.btnPreset11.Visible = ((bool)(resources.GetObject("btnPreset11.Visible")));
			this.btnPreset11.Click += new System.EventHandler(this.presetButton_Click);
			// 
			// borderPreview
			// 
			this.borderPreview.AccessibleDescription = resources.GetString("borderPreview.AccessibleDescription");
			this.borderPreview.AccessibleName = resources.GetString("borderPreview.AccessibleName");
			this.borderPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("borderPreview.Anchor")));
			this.borderPreview.AutoScroll = ((bool)(resources.GetObject("borderPreview.AutoScroll")));
			this.borderPreview.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("borderPreview.AutoScrollMargin")));
			this.borderPreview.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("borderPreview.AutoScrollMinSize")));
			this.borderPreview.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.borderPreview.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("borderPreview.BackgroundImage")));
			this.borderPreview.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("borderPreview.Dock")));
			this.borderPreview.Enabled = ((bool)(resources.GetObject("borderPreview.Enabled")));
			this.borderPreview.Font = ((System.Drawing.Font)(resources.GetObject("borderPreview.Font")));
			this.borderPreview.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("borderPreview.ImeMode")));
			this.borderPreview.Location = ((System.Drawing.Point)(resources.GetObject("borderPreview.Location")));
			this.borderPreview.Name = "borderPreview";
			this.borderPreview.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("borderPreview.RightToLeft")));
			this.borderPreview.Size = ((System.Drawing.Size)(resources.GetObject("borderPreview.Size")));
			this.borderPreview.TabIndex = ((int)(resources.GetObject("borderPreview.TabIndex")));
			this.borderPreview.TabStop = false;
			this.borderPreview.Visible = ((bool)(resources.GetObject("borderPreview.Visible")));
			// 
			// colorDropDown
			// 
			this.colorDropDown.AccessibleDescription = resources.GetString("colorDropDown.AccessibleDescription");
			this.colorDropDown.AccessibleName = resources.GetString("colorDropDown.AccessibleName");
			this.colorDropDown.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("colorDropDown.Anchor")));
			this.colorDropDown.AutoScroll = ((bool)(resources.GetObject("colorDropDown.AutoScroll")));
			this.colorDropDown.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("colorDropDown.AutoScrollMargin")));
			this.colorDropDown.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("colorDropDown.AutoScrollMinSize")));
			this.colorDropDown.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("colorDropDown.BackgroundImage")));
			this.colorDropDown.Color = System.Drawing.Color.Empty;
			this.colorDropDown.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("colorDropDown.Dock")));
			this.colorDropDown.Enabled = ((bool)(resources.GetObject("colorDropDown.Enabled")));
			this.colorDropDown.Font = ((System.Drawing.Font)(resources.GetObject("colorDropDown.Font")));
			this.colorDropDown.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("colorDropDown.ImeMode")));
			this.colorDropDown.Location = ((System.Drawing.Point)(resources.GetObject("colorDropDown.Location")));
			this.colorDropDown.Name = "colorDropDown";
			this.colorDropDown.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("colorDropDown.RightToLeft")));
			this.colorDropDown.Size = ((System.Drawing.Size)(resources.GetObject("colorDropDown.Size")));
			this.colorDropDown.TabIndex = ((int)(resources.GetObject("colorDropDown.TabIndex")));
			this.colorDropDown.Visible = ((bool)(resources.GetObject("colorDropDown.Visible")));
			this.colorDropDown.ColorChanged += new System.EventHandler(this.colorDropDown_ColorChanged);
			// 
			// grpPreview
			// 
			this.grpPreview.AccessibleDescription = resources.GetString("grpPreview.AccessibleDescription");
			this.grpPreview.AccessibleName = resources.GetString("grpPreview.AccessibleName");
			this.grpPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("grpPreview.Anchor")));
			this.grpPreview.BackColor = System.Drawing.SystemColors.Control;
			this.grpPreview.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("grpPreview.BackgroundImage")));
			this.grpPreview.Controls.Add(this.borderPreview);
			this.grpPreview.Controls.Add(this.lblPreviewText);
			this.grpPreview.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("grpPreview.Dock")));
			this.grpPreview.Enabled = ((bool)(resources.GetObject("grpPreview.Enabled")));
			this.grpPreview.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grpPreview.Font = ((System.Drawing.Font)(resources.GetObject("grpPreview.Font")));
			this.grpPreview.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("grpPreview.ImeMode")));
			this.grpPreview.Location = ((System.Drawing.Point)(resources.GetObject("grpPreview.Location")));
			this.grpPreview.Name = "grpPreview";
			this.grpPreview.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("grpPreview.RightToLeft")));
			this.grpPreview.Size = ((System.Drawing.Size)(resources.GetObject("grpPreview.Size")));
			this.grpPreview.TabIndex = ((int)(resources.GetObject("grpPreview.TabIndex")));
			this.grpPreview.TabStop = false;
			this.grpPreview.Text = resources.GetString("grpPreview.Text");
			this.grpPreview.Visible = ((bool)(resources.GetObject("grpPreview.Visible")));
			// 
			// lblPreviewText
			// 
			this.lblPreviewText.AccessibleDescription = resources.GetString("lblPreviewText.AccessibleDescription");
			this.lblPreviewText.AccessibleName = resources.GetString("lblPreviewText.AccessibleName");
			this.lblPreviewText.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblPreviewText.Anchor")));
			this.lblPreviewText.AutoSize = ((bool)(resources.GetObject("lblPreviewText.AutoSize")));
			this.lblPreviewText.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblPreviewText.Dock")));
			this.lblPreviewText.Enabled = ((bool)(resources.GetObject("lblPreviewText.Enabled")));
			this.lblPreviewText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblPreviewText.Font = ((System.Drawing.Font)(resources.GetObject("lblPreviewText.Font")));
			this.lblPreviewText.Image = ((System.Drawing.Image)(resources.GetObject("lblPreviewText.Image")));
			this.lblPreviewText.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblPreviewText.ImageAlign")));
			this.lblPreviewText.ImageIndex = ((int)(resources.GetObject("lblPreviewText.ImageIndex")));
			this.lblPreviewText.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblPreviewText.ImeMode")));
			this.lblPreviewText.Location = ((System.Drawing.Point)(resources.GetObject("lblPreviewText.Location")));
			this.lblPreviewText.Name = "lblPreviewText";
			this.lblPreviewText.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblPreviewText.RightToLeft")));
			this.lblPreviewText.Size = ((System.Drawing.Size)(resources.GetObject("lblPreviewText.Size")));
			this.lblPreviewText.TabIndex = ((int)(resources.GetObject("lblPreviewText.TabIndex")));
			this.lblPreviewText.Text = resources.GetString("lblPreviewText.Text");
			this.lblPreviewText.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblPreviewText.TextAlign")));
			this.lblPreviewText.Visible = ((bool)(resources.GetObject("lblPreviewText.Visible")));
			// 
			// lbLineStyles
			// 
			this.lbLineStyles.AccessibleDescription = resources.GetString("lbLineStyles.AccessibleDescription");
			this.lbLineStyles.AccessibleName = resources.GetString("lbLineStyles.AccessibleName");
			this.lbLineStyles.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lbLineStyles.Anchor")));
			this.lbLineStyles.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lbLineStyles.BackgroundImage")));
			this.lbLineStyles.ColumnWidth = ((int)(resources.GetObject("lbLineStyles.ColumnWidth")));
			this.lbLineStyles.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lbLineStyles.Dock")));
			this.lbLineStyles.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.lbLineStyles.Enabled = ((bool)(resources.GetObject("lbLineStyles.Enabled")));
			this.lbLineStyles.Font = ((System.Drawing.Font)(resources.GetObject("lbLineStyles.Font")));
			this.lbLineStyles.HorizontalExtent = ((int)(resources.GetObject("lbLineStyles.HorizontalExtent")));
			this.lbLineStyles.HorizontalScrollbar = ((bool)(resources.GetObject("lbLineStyles.HorizontalScrollbar")));
			this.lbLineStyles.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lbLineStyles.ImeMode")));
			this.lbLineStyles.IntegralHeight = ((bool)(resources.GetObject("lbLineStyles.IntegralHeight")));
			this.lbLineStyles.ItemHeight = ((int)(resources.GetObject("lbLineStyles.ItemHeight")));
			this.lbLineStyles.Location = ((System.Drawing.Point)(resources.GetObject("lbLineStyles.Location")));
			this.lbLineStyles.MultiColumn = true;
			this.lbLineStyles.Name = "lbLineStyles";
			this.lbLineStyles.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lbLineStyles.RightToLeft")));
			this.lbLineStyles.ScrollAlwaysVisible = ((bool)(resources.GetObject("lbLineStyles.ScrollAlwaysVisible")));
			this.lbLineStyles.Size = ((System.Drawing.Size)(resources.GetObject("lbLineStyles.Size")));
			this.lbLineStyles.TabIndex = ((int)(resources.GetObject("lbLineStyles.TabIndex")));
			this.lbLineStyles.Visible = ((bool)(resources.GetObject("lbLineStyles.Visible")));
			this.lbLineStyles.SelectedIndexChanged += new System.EventHandler(this.lbLineStyles_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AccessibleDescription = resources.GetString("label1.AccessibleDescription");
			this.label1.AccessibleName = resources.GetString("label1.AccessibleName");
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label1.Anchor")));
			this.label1.AutoSize = ((bool)(resources.GetObject("label1.AutoSize")));
			this.label1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label1.Dock")));
			this.label1.Enabled = ((bool)(resources.GetObject("label1.Enabled")));
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
			this.label1.Image = ((System.Drawing.Image)(resources.GetObject("label1.Image")));
			this.label1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.ImageAlign")));
			this.label1.ImageIndex = ((int)(resources.GetObject("label1.ImageIndex")));
			this.label1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label1.ImeMode")));
			this.label1.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
			this.label1.Name = "label1";
			this.label1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label1.RightToLeft")));
			this.label1.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
			this.label1.TabIndex = ((int)(resources.GetObject("label1.TabIndex")));
			this.label1.Text = resources.GetString("label1.Text");
			this.label1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
			this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
			// 
			// grpPresets
			// 
			this.grpPresets.AccessibleDescription = resources.GetString("grpPresets.AccessibleDescription");
			this.grpPresets.AccessibleName = resources.GetString("grpPresets.AccessibleName");
			this.grpPresets.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("grpPresets.Anchor")));
			this.grpPresets.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("grpPresets.BackgroundImage")));
			this.grpPresets.Controls.Add(this.btnPreset0);
			this.grpPresets.Controls.Add(this.btnPreset1);
			this.grpPresets.Controls.Add(this.btnPreset2);
			this.grpPresets.Controls.Add(this.btnPreset3);
			this.grpPresets.Controls.Add(this.btnPreset4);
			this.grpPresets.Controls.Add(this.btnPreset5);
			this.grpPresets.Controls.Add(this.btnPreset6);
			this.grpPresets.Controls.Add(this.btnPreset7);
			this.grpPresets.Controls.Add(this.btnPreset8);
			this.grpPresets.Controls.Add(this.btnPreset9);
			this.grpPresets.Controls.Add(this.btnPreset10);
			this.grpPresets.Controls.Add(this.btnPreset11);
			this.grpPresets.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("grpPresets.Dock")));
			this.grpPresets.Enabled = ((bool)(resources.GetObject("grpPresets.Enabled")));
			this.grpPresets.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grpPresets.Font = ((System.Drawing.Font)(resources.GetObject("grpPresets.Font")));
			this.grpPresets.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("grpPresets.ImeMode")));
			this.grpPresets.Location = ((System.Drawing.Point)(resources.GetObject("grpPresets.Location")));
			this.grpPresets.Name = "grpPresets";
			this.grpPresets.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("grpPresets.RightToLeft")));
			this.grpPresets.Size = ((System.Drawing.Size)(resources.GetObject("grpPresets.Size")));
			this.grpPresets.TabIndex = ((int)(resources.GetObject("grpPresets.TabIndex")));
			this.grpPresets.TabStop = false;
			this.grpPresets.Text = resources.GetString("grpPresets.Text");
			this.grpPresets.Visible = ((bool)(resources.GetObject("grpPresets.Visible")));
			// 
			// btnOk
			// 
			this.btnOk.AccessibleDescription = resources.GetString("btnOk.AccessibleDescription");
			this.btnOk.AccessibleName = resources.GetString("btnOk.AccessibleName");
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnOk.Anchor")));
			this.btnOk.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOk.BackgroundImage")));
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnOk.Dock")));
			this.btnOk.Enabled = ((bool)(resources.GetObject("btnOk.Enabled")));
			this.btnOk.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnOk.FlatStyle")));
			this.btnOk.Font = ((System.Drawing.Font)(resources.GetObject("btnOk.Font")));
			this.btnOk.Image = ((System.Drawing.Image)(resources.GetObject("btnOk.Image")));
			this.btnOk.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnOk.ImageAlign")));
			this.btnOk.ImageIndex = ((int)(resources.GetObject("btnOk.ImageIndex")));
			this.btnOk.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnOk.ImeMode")));
			this.btnOk.Location = ((System.Drawing.Point)(resources.GetObject("btnOk.Location")));
			this.btnOk.Name = "btnOk";
			this.btnOk.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnOk.RightToLeft")));
			this.btnOk.Size = ((System.Drawing.Size)(resources.GetObject("btnOk.Size")));
			this.btnOk.TabIndex = ((int)(resources.GetObject("btnOk.TabIndex")));
			this.btnOk.Text = resources.GetString("btnOk.Text");
			this.btnOk.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnOk.TextAlign")));
			this.btnOk.Visible = ((bool)(resources.GetObject("btnOk.Visible")));
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.AccessibleDescription = resources.GetString("btnCancel.AccessibleDescription");
			this.btnCancel.AccessibleName = resources.GetString("btnCancel.AccessibleName");
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnCancel.Anchor")));
			this.btnCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnCancel.BackgroundImage")));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnCancel.Dock")));
			this.btnCancel.Enabled = ((bool)(resources.GetObject("btnCancel.Enabled")));
			this.btnCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnCancel.FlatStyle")));
			this.btnCancel.Font = ((System.Drawing.Font)(resources.GetObject("btnCancel.Font")));
			this.btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Image")));
			this.btnCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnCancel.ImageAlign")));
			this.btnCancel.ImageIndex = ((int)(resources.GetObject("btnCancel.ImageIndex")));
			this.btnCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnCancel.ImeMode")));
			this.btnCancel.Location = ((System.Drawing.Point)(resources.GetObject("btnCancel.Location")));
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnCancel.RightToLeft")));
			this.btnCancel.Size = ((System.Drawing.Size)(resources.GetObject("btnCancel.Size")));
			this.btnCancel.TabIndex = ((int)(resources.GetObject("btnCancel.TabIndex")));
			this.btnCancel.Text = resources.GetString("btnCancel.Text");
			this.btnCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnCancel.TextAlign")));
			this.btnCancel.Visible = ((bool)(resources.GetObject("btnCancel.Visible")));
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// chkShadow
			// 
			this.chkShadow.AccessibleDescription = resources.GetString("chkShadow.AccessibleDescription");
			this.chkShadow.AccessibleName = resources.GetString("chkShadow.AccessibleName");
			this.chkShadow.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkShadow.Anchor")));
			this.chkShadow.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkShadow.Appearance")));
			this.chkShadow.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkShadow.BackgroundImage")));
			this.chkShadow.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkShadow.CheckAlign")));
			this.chkShadow.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkShadow.Dock")));
			this.chkShadow.Enabled = ((bool)(resources.GetObject("chkShadow.Enabled")));
			this.chkShadow.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkShadow.FlatStyle")));
			this.chkShadow.Font = ((System.Drawing.Font)(resources.GetObject("chkShadow.Font")));
			this.chkShadow.Image = ((System.Drawing.Image)(resources.GetObject("chkShadow.Image")));
			this.chkShadow.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkShadow.ImageAlign")));
			this.chkShadow.ImageIndex = ((int)(resources.GetObject("chkShadow.ImageIndex")));
			this.chkShadow.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkShadow.ImeMode")));
			this.chkShadow.Location = ((System.Drawing.Point)(resources.GetObject("chkShadow.Location")));
			this.chkShadow.Name = "chkShadow";
			this.chkShadow.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkShadow.RightToLeft")));
			this.chkShadow.Size = ((System.Drawing.Size)(resources.GetObject("chkShadow.Size")));
			this.chkShadow.TabIndex = ((int)(resources.GetObject("chkShadow.TabIndex")));
			this.chkShadow.Text = resources.GetString("chkShadow.Text");
			this.chkShadow.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkShadow.TextAlign")));
			this.chkShadow.Visible = ((bool)(resources.GetObject("chkShadow.Visible")));
			this.chkShadow.CheckedChanged += new System.EventHandler(this.chkShadow_CheckedChanged);
			// 
			// FormatBorderDialog
			// 
			this.AcceptButton = this.btnOk;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.btnCancel;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.colorDropDown);
			this.Controls.Add(this.chkShadow);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.grpPresets);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lbLineStyles);
			this.Controls.Add(this.grpPreview);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "FormatBorderDialog";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.grpPreview.ResumeLayout(false);
			this.grpPresets.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#region Non-generated initialization stuff
		private void InitializeComponent2()
		{
			// Preset images come from shared resources because InitializeComponent sets each
			// preset button's Image to null.
			btnPreset0.Image = CommonResources.BorderPreset0;
			btnPreset1.Image = CommonResources.BorderPreset1;
			btnPreset2.Image = CommonResources.BorderPreset2;
			btnPreset3.Image = CommonResources.BorderPreset3;
			btnPreset4.Image = CommonResources.BorderPreset4;
			btnPreset5.Image = CommonResources.BorderPreset5;
			btnPreset6.Image = CommonResources.BorderPreset6;
			btnPreset7.Image = CommonResources.BorderPreset7;
			btnPreset8.Image = CommonResources.BorderPreset8;
			btnPreset9.Image = CommonResources.BorderPreset9;
			btnPreset10.Image = CommonResources.BorderPreset10;
			btnPreset11.Image = CommonResources.BorderPreset11;

			#region Line styles
			// With MultiColumn on, items are laid out in 48-pixel-wide columns.
			lbLineStyles.ColumnWidth = 48;
			lbLineStyles.Items.Clear();
			// Item order must follow the FormatDialogBorderLineStyle values, because the selection
			// index is cast straight to that enum. Each item is a resource object, drawn as an
			// image or as text by lbLineStyles_DrawItem.
			lbLineStyles.Items.Add(CommonResources.BLStyleNone);
			lbLineStyles.Items.Add(CommonResources.BLStyleSolid);
			lbLineStyles.Items.Add(CommonResources.BLStyleDash);
			lbLineStyles.Items.Add(CommonResources.BLStyleDot);
			lbLineStyles.Items.Add(CommonResources.BLStyleDashDot);
			lbLineStyles.Items.Add(CommonResources.BLStyleDashDotDot);
			lbLineStyles.Items.Add(CommonResources.BLStyleDouble);
			lbLineStyles.Items.Add(CommonResources.BLStyleThickSolid);
			lbLineStyles.Items.Add(CommonResources.BLStyleThickDash);
			lbLineStyles.Items.Add(CommonResources.BLStyleThickDot);
			lbLineStyles.Items.Add(CommonResources.BLStyleThickDashDot);
			lbLineStyles.Items.Add(CommonResources.BLStyleThickDashDotDot);
			lbLineStyles.Items.Add(CommonResources.BLStyleThickDouble);
			lbLineStyles.Items.Add(CommonResources.BLStyleExtraThickSolid);
			// Owner drawing routes every item through lbLineStyles_DrawItem at a fixed height of
			// 18 pixels.
			lbLineStyles.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			lbLineStyles.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbLineStyles_DrawItem);
			lbLineStyles.ItemHeight = 18;
			// The enum value doubles as the list index, so this preselects the Solid entry.
			lbLineStyles.SelectedIndex = (byte)FormatDialogBorderLineStyle.Solid;
			#endregion

			borderPreview.BorderClick += new BorderPreview.BorderClickHandler(this.borderPreview_BorderClick);

			colorDropDown.Color = System.Drawing.Color.Black;
			// When the host offers a color editor service, the dropdown uses that service's
			// editor; otherwise the dropdown keeps its own.
			if (_host != null)
			{
				var editorService = (_host.GetService(typeof(IColorEditorService)) as IColorEditorService);
				if (editorService != null)
				{
					colorDropDown.Editor = editorService.Editor;
				}
			}
			// Localized texts from Resources replace the strings loaded by InitializeComponent.
			grpPreview.Text = Resources.FormatBorderDialog_grpPreviewText;
			grpPresets.Text = Resources.FormatBorderDialog_grpPresetsText;
			lblPreviewText.Text = Resources.FormatBorderDialog_lblPreviewTextText;
			label1.Text = Resources.FormatBorderDialog_label1Text;
			btnOk.Text = Resources.FormatBorderDialog_btnOkText;
			btnCancel.Text = Resources.FormatBorderDialog_btnCancelText;
			chkShadow.Text = Resources.FormatBorderDialog_chkShadowText;
			Text = Resources.FormatBorderDialog_Text;
		}

		private void InitARControls(ARControl[] argControls)
		{
			// With no controls, _arControls stays null and OK only closes.
			if (argControls == null)
			{
				return;
			}

			if (argControls.Length == 0)
			{
				return;
			}

			_arControls = argControls; // save for future use

			int numControls = _arControls.Length;

			FormatDialogBorderLineStyle thisLeftStyle;
			FormatDialogBorderLineStyle thisTopStyle;
			FormatDialogBorderLineStyle thisRightStyle;
			FormatDialogBorderLineStyle thisBottomStyle;
			Color thisLeftColor;
			Color thisTopColor;
			Color thisRightColor;
			Color thisBottomColor;

			// Seeds from the last control, then compares each earlier control. For example, with
			// left Solid/Black on the last control and left Solid/Red on an earlier one, left
			// becomes Undefined while thisLeftColor keeps Black. Once an edge is Undefined it
			// stays Undefined.
			ARControl arc = _arControls[numControls - 1];
			thisLeftStyle = (FormatDialogBorderLineStyle)arc.Border.LeftStyle;
			thisLeftColor = arc.Border.LeftColor;
			thisTopStyle = (FormatDialogBorderLineStyle)arc.Border.TopStyle;
			thisTopColor = arc.Border.TopColor;
			thisRightStyle = (FormatDialogBorderLineStyle)arc.Border.RightStyle;
			thisRightColor = arc.Border.RightColor;
			thisBottomStyle = (FormatDialogBorderLineStyle)arc.Border.BottomStyle;
			thisBottomColor = arc.Border.BottomColor;
			for (int i = numControls - 2; i >= 0; i--)
			{
				arc = _arControls[i];
				if (thisLeftStyle != (FormatDialogBorderLineStyle)arc.Border.LeftStyle ||
							thisLeftColor != arc.Border.LeftColor)
				{
					thisLeftStyle = FormatDialogBorderLineStyle.Undefined;
				}
				if (thisTopStyle != (FormatDialogBorderLineStyle)arc.Border.TopStyle ||
							thisTopColor != arc.Border.TopColor)
				{
					thisTopStyle = FormatDialogBorderLineStyle.Undefined;
				}
				if (thisRightStyle != (FormatDialogBorderLineStyle)arc.Border.RightStyle ||
							thisRightColor != arc.Border.RightColor)
				{
					thisRightStyle = FormatDialogBorderLineStyle.Undefined;
				}
				if (thisBottomStyle != (FormatDialogBorderLineStyle)arc.Border.BottomStyle ||
							thisBottomColor != arc.Border.BottomColor)
				{
					thisBottomStyle = FormatDialogBorderLineStyle.Undefined;
				}
			}
			// Stores the merged result in the preview's shared context, which the click handlers
			// edit and btnOk_Click reads.
			borderPreview.m_borderContext.LeftColor = thisLeftColor;
			borderPreview.m_borderContext.LeftStyle = thisLeftStyle;
			borderPreview.m_borderContext.TopColor = thisTopColor;
			borderPreview.m_borderContext.TopStyle = thisTopStyle;
			borderPreview.m_borderContext.RightColor = thisRightColor;
			borderPreview.m_borderContext.RightStyle = thisRightStyle;
			borderPreview.m_borderContext.BottomColor = thisBottomColor;
			borderPreview.m_borderContext.BottomStyle = thisBottomStyle;
		}
		#endregion
		#endregion

		private void btnOk_Click(object sender, EventArgs e)
		{
			// Covers the parameterless constructor and empty input, so the host is never touched
			// in those cases.
			if (_arControls == null || _arControls.Length == 0)
			{
				Close();
				return;
			}

			BorderPreview.BorderContext borderContext = borderPreview.m_borderContext;

			// Notifying the change service before and after each control's Border change lets the
			// host record the edit.
			var cs = (IComponentChangeService)_host.GetService(typeof(IComponentChangeService));
			// All controls change inside one transaction, so the edit forms a single undoable
			// step. If an exception escapes before Commit, disposing the transaction cancels it.
			using (var trans = _host.CreateTransaction(CommonResources.BorderTransaction))
			{
				// Descriptor for the Border property as a whole, passed to both change
				// notifications.
				var borderDesc = TypeDescriptor.GetProperties(typeof(ARControl))["Border"];
				foreach (var control in _arControls)
				{
					cs.OnComponentChanging(control, borderDesc);
					// Edge values are set through the Border object's own property descriptors,
					// looked up by name for each control.
					var borderItemDesc = TypeDescriptor.GetProperties(control.Border);
					// Undefined edges (mixed across the selection and never clicked) are skipped,
					// so each control keeps its own style and color there.
					if (borderContext.LeftStyle != FormatDialogBorderLineStyle.Undefined)
					{
						// Converts through byte back to the model enum; the two enums share
						// numeric values by definition.
						borderItemDesc["LeftStyle"].
							SetValue(control.Border, (BorderLineStyle)(byte)borderContext.LeftStyle);
						borderItemDesc["LeftColor"].
							SetValue(control.Border, borderContext.LeftColor);
					}
					if (borderContext.TopStyle != FormatDialogBorderLineStyle.Undefined)
					{
						borderItemDesc["TopStyle"].
							SetValue(control.Border, (BorderLineStyle)(byte)borderContext.TopStyle);
						borderItemDesc["TopColor"].
							SetValue(control.Border, borderContext.TopColor);
					}
					if (borderContext.RightStyle != FormatDialogBorderLineStyle.Undefined)
					{
						borderItemDesc["RightStyle"].
							SetValue(control.Border, (BorderLineStyle)(byte)borderContext.RightStyle);
						borderItemDesc["RightColor"].
							SetValue(control.Border, borderContext.RightColor);
					}
					if (borderContext.BottomStyle != FormatDialogBorderLineStyle.Undefined)
					{
						borderItemDesc["BottomStyle"].
							SetValue(control.Border, (BorderLineStyle)(byte)borderContext.BottomStyle);
						borderItemDesc["BottomColor"].
							SetValue(control.Border, borderContext.BottomColor);
					}
					// Passes null as the old value and the control's current Border as the new
					// value.
					cs.OnComponentChanged(control, borderDesc, null, control.Border);
				}
				trans.Commit();
			}

			Close();
		}

		private void lbLineStyles_DrawItem(object sender, DrawItemEventArgs args)
		{
			int listIndex = args.Index;
			Graphics g = args.Graphics;
			Rectangle bound = args.Bounds;

			// Items are images or strings; other item types get only a background and, when
			// selected, a focus rectangle.
			object item = this.lbLineStyles.Items[listIndex];
			args.DrawBackground();
			if (item is Image)
			{
				Image img = (Image)item;
				// Centers the image in its cell. For example, a 48 by 18 cell and a 40 by 10 image
				// give an offset of (4, 4), which is then shifted by the cell's top-left corner.
				Rectangle imgRect = new Rectangle((bound.Width - img.Width) / 2, (bound.Height - img.Height) / 2, img.Width, img.Height);
				imgRect.Offset(bound.Left, bound.Top);
				g.DrawImage(img, imgRect);
			}
			else if (item is string)
			{
				// The text is centered the same way, using its measured size; the brush is
				// disposed after drawing.
				SolidBrush textBrush = new SolidBrush(args.ForeColor);
				String text = (string)item;
				SizeF textSize = g.MeasureString(text, args.Font, bound.Size);
				RectangleF textRect = new RectangleF(
					(bound.Width - textSize.Width) / 2,
					(bound.Height - textSize.Height) / 2,
					textSize.Width,
					textSize.Height);
				textRect.Offset(bound.Left, bound.Top);
				g.DrawString(text, args.Font, textBrush, textRect);
				textBrush.Dispose();
			}

			// draw focus rect, if appropriate
			if (listIndex == this.lbLineStyles.SelectedIndex)
			{
				args.DrawFocusRectangle();
			}
		}

		/// <summary>
		/// Edge identifiers that the preview's BorderClick event passes to
		/// borderPreview_BorderClick.
		/// </summary>
		internal enum BorderEdges
		{
			Top,
			Left,
			Right,
			Bottom,
		}


		/// <summary>
		/// Writes the current color and style into the clicked edge of the shared context. An edge
		/// that was Undefined becomes defined there and will be applied on OK.
		/// </summary>
		private void borderPreview_BorderClick(BorderEdges theEdge)
		{
			switch (theEdge)
			{
				case BorderEdges.Top:
					borderPreview.m_borderContext.TopColor = m_currentColor;
					borderPreview.m_borderContext.TopStyle = m_currentLineStyle;
					break;
				case BorderEdges.Left:
					borderPreview.m_borderContext.LeftColor = m_currentColor;
					borderPreview.m_borderContext.LeftStyle = m_currentLineStyle;
					break;
				case BorderEdges.Right:
					borderPreview.m_borderContext.RightColor = m_currentColor;
					borderPreview.m_borderContext.RightStyle = m_currentLineStyle;
					break;
				case BorderEdges.Bottom:
					borderPreview.m_borderContext.BottomColor = m_currentColor;
					borderPreview.m_borderContext.BottomStyle = m_currentLineStyle;
					break;
			}
			// Invalidate followed by Update repaints the preview at once instead of waiting for
			// the next paint cycle.
			borderPreview.Invalidate();
			borderPreview.Update();
		}

		private void lbLineStyles_SelectedIndexChanged(object sender, EventArgs args)
		{
			// Relies on list order matching the enum. With no selection, index -1 converts to 255
			// (Undefined) in the default unchecked context.
			m_currentLineStyle = (FormatDialogBorderLineStyle)this.lbLineStyles.SelectedIndex;
		}

		private void chkShadow_CheckedChanged(object sender, EventArgs e)
		{
			// Only updates the preview's Shadow flag and repaints it.
			borderPreview.m_borderContext.Shadow = chkShadow.Checked;
			borderPreview.Invalidate();
		}

		private void presetButton_Click(object sender, EventArgs e)
		{
			SleekButton presetButton;
			// Events from any sender other than a SleekButton are ignored.
			if (sender is SleekButton)
			{
				presetButton = (SleekButton)sender;
			}
			else
			{
				return;
			}

			// The Tag holds the preset row index. The designer sets the strings "0" to "11", and
			// an int Tag is also accepted; a missing Tag falls back to row 0.
			int index = 0;
			if (presetButton.Tag != null)
			{
				if (presetButton.Tag is string)
				{
					index = int.Parse((string)presetButton.Tag);
				}
				else if (presetButton.Tag is int)
				{
					index = (int)presetButton.Tag;
				}
			}

			// Each row of _presetBorders holds style values for top, left, right and bottom, in
			// that order. An all-zero row sets every edge to style 0. Otherwise only nonzero
			// entries are written: for example, row {0,0,0,6} changes just the bottom edge to
			// style 6 and keeps the other three.
			bool allNull =
				_presetBorders[index, 0] == 0 &&
				_presetBorders[index, 1] == 0 &&
				_presetBorders[index, 2] == 0 &&
				_presetBorders[index, 3] == 0;

			// Each edge the preset writes also takes the current color.
			if (_presetBorders[index, 0] != 0 | allNull)
			{
				borderPreview.m_borderContext.TopStyle = (FormatDialogBorderLineStyle)_presetBorders[index, 0];
				borderPreview.m_borderContext.TopColor = m_currentColor;
			}
			if (_presetBorders[index, 1] != 0 | allNull)
			{
				borderPreview.m_borderContext.LeftStyle = (FormatDialogBorderLineStyle)_presetBorders[index, 1];
				borderPreview.m_borderContext.LeftColor = m_currentColor;
			}
			if (_presetBorders[index, 2] != 0 | allNull)
			{
				borderPreview.m_borderContext.RightStyle = (FormatDialogBorderLineStyle)_presetBorders[index, 2];
				borderPreview.m_borderContext.RightColor = m_currentColor;
			}
			if (_presetBorders[index, 3] != 0 | allNull)
			{
				borderPreview.m_borderContext.BottomStyle = (FormatDialogBorderLineStyle)_presetBorders[index, 3];
				borderPreview.m_borderContext.BottomColor = m_currentColor;
			}

			// Unlike an edge click, a preset only invalidates, so the repaint happens on the next
			// paint cycle.
			borderPreview.Invalidate();
		}

		private void colorDropDown_ColorChanged(object sender, EventArgs e)
		{
			// Only stores the color; existing edges are unchanged until the next edge click or
			// preset.
			m_currentColor = colorDropDown.Color;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// The button's DialogResult is Cancel, and no border is touched.
			Close();
		}
	}
}
