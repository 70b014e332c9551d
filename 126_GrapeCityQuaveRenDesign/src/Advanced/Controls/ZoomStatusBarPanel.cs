/*
 * A status-bar zoom control for a designer, with plus, minus and actual-size buttons, a percent
 * button that opens a popup of preset zooms, and a hidden text box for typing a value. Step, reset
 * and typed zooms all go through SetZoomValue, which clamps the value, sends it to the designer as
 * a "N%" string and mirrors it on the percent button. The designer's ZoomChanged event also routes
 * back through SetZoomValue, so the label follows outside changes. A timer tells single from
 * double clicks on the percent button: one click toggles the popup, a double click swaps in the
 * text box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Advanced.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
	internal class ZoomStatusBarPanel : UserControl
	{
		public FlatDesigner ReportDesigner
		{
			get => _reportDesigner;
			set
			{
				// A non-null designer gets a new preset popup wired to percentBtn and a
				// ZoomChanged subscription; choosing a preset closes the popup and shows its text.
				_reportDesigner = value;
				if (_reportDesigner is not null)
				{
					_zoomPopupPanel = new ZoomPopupPanel(_reportDesigner);
					_zoomPopupPanel.SetZoomButtons(new List<string>() {"50%", "75%", "100%", "125%", "150%", "200%", "400%"});
					percentBtn.PopUpPanel = _zoomPopupPanel;
					_zoomPopupPanel.ClickAction +=
						zoom =>
						{
							percentBtn.HidePopUp();
							percentBtn.Text = zoom;
						};
					_reportDesigner.ZoomChanged += OnZoomChanged;
				}
			}
		}

		public override Color ForeColor
		{
			get => base.ForeColor;
			set => plusBtn.ForeColor = percentBtn.ForeColor = minusBtn.ForeColor = base.ForeColor = value;
		}

		#region Values

		private ZoomPopupPanel _zoomPopupPanel;
		private FlatDesigner _reportDesigner;
		/// <summary>
		/// Each plus or minus press moves by ten percentage points, e.g. 1.0 becomes 1.1, shown as
		/// "110%".
		/// </summary>
		private float _zoomStep = 0.1f;

		private Timer doubleClickTimer;
		/// <summary>
		/// Set when a second press arrives before doubleClickTimer ticks; isFirstClick is true
		/// while no press is pending.
		/// </summary>
		private bool isDoubleClick;
		private bool isFirstClick = true;

		#endregion

		#region Init

		public ZoomStatusBarPanel()
		{
			InitializeComponent();

			InitTooltips();
			percentTB.Cursor = Cursors.Default;
			percentTB.LostFocus += (_, __) => PercentTB_Leave();
			percentTB.Visible = false;

			doubleClickTimer = new Timer();
			percentBtn.MouseDown += PercentBtn_MouseDown;
			percentBtn.ClickAllow = false;

			percentTB.KeyDown += tb_KeyDown;

			// The decision waits for the full system double-click window, so a single click opens
			// the popup only after that delay.
			doubleClickTimer.Interval = SystemInformation.DoubleClickTime;
			doubleClickTimer.Tick += doubleClickTimer_Tick;
		}

		private void PercentBtn_MouseDown(object sender, MouseEventArgs e)
		{
			// The first press starts the window; a second press inside it marks a double click,
			// and later presses change nothing until the tick resets both flags.
			if (isFirstClick)
			{
				isFirstClick = false;
				doubleClickTimer.Start();
			}
			else if (doubleClickTimer.Enabled)
				isDoubleClick = true;
		}

		private void OnZoomChanged(object sender, EventArgs e)
		{
			SetZoomValue(_reportDesigner.Zoom);
		}

		private void InitTooltips()
		{
			toolTip.SetToolTip(plusBtn, AdvancedResources.ZoomIn);
			toolTip.SetToolTip(minusBtn, AdvancedResources.ZoomOut);
			toolTip.SetToolTip(percentBtn, AdvancedResources.CurrentZoom);
		}

		#endregion

		#region Events

		private void plusBtn_Click(object sender, EventArgs e)
		{
			// A typed value still being edited is committed first, so the step starts from it.
			if (percentTB.Visible)
				PercentTB_Leave();
			SetZoomValue(ReportDesigner.Zoom + _zoomStep);
		}

		private void minusBtn_Click(object sender, EventArgs e)
		{
			if (percentTB.Visible)
				PercentTB_Leave();
			SetZoomValue(ReportDesigner.Zoom - _zoomStep);
		}

		private void SetZoomValue(float zoomValue)
		{
			// Clamps to 0.5–4.0, then rounds to whole percent: 0.45 gives "50%", 1.234 gives
			// "123%".
			zoomValue = zoomValue < 0.5f ? 0.5f : zoomValue;
			zoomValue = zoomValue > 4.0f ? 4.0f : zoomValue;

			string textBoxValue = (Math.Round(zoomValue * 100)) + "%";
			if (ReportDesigner != null)
				ReportDesigner.ExecuteAction(DesignerAction.ZoomValue, textBoxValue);
			percentBtn.Text = textBoxValue;
		}

		private void actualSizeBtn_Click(object sender, EventArgs e)
		{
			if (percentTB.Visible)
				PercentTB_Leave();
			SetZoomValue(1.0f);
		}

		private void percentTB_Click(object sender, EventArgs e)
		{
			plusBtn_Click(this, EventArgs.Empty);
		}

		private void doubleClickTimer_Tick(object sender, EventArgs e)
		{
			Timer timer = (Timer) sender;
			timer.Stop();

			// Runs once per window, then clears both flags so the next press starts a new one.
			if (isDoubleClick)
				percentTB_DoubleClick();
			else if (percentBtn.Active)
				percentBtn.HidePopUp();
			else percentBtn.OpenPopUp();

			isFirstClick = true;
			isDoubleClick = false;
		}

		private void percentTB_DoubleClick()
		{
			// The text box gets the bare number without a percent sign.
			percentTB.Text = (_reportDesigner.Zoom * 100).ToString();
			if (percentBtn.Active)
				percentBtn.HidePopUp();
			percentBtn.Visible = false;
			percentTB.Visible = true;
			percentTB.SelectAll();
			percentTB.Focus();
		}

		private void PercentTB_Leave()
		{
			// Percent signs and spaces are trimmed from the ends, so "150%" gives 1.5; text that
			// fails to parse leaves the zoom as it was, but the button comes back either way.
			if (Int32.TryParse(percentTB.Text.Trim('%', ' '), out var zoomValue))
			{
				SetZoomValue((float)zoomValue / 100);
			}
			percentBtn.Visible = true;
			percentTB.Visible = false;
		}

		private void tb_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter commits the value, as losing focus does through the constructor's LostFocus
			// handler.
			if (e.KeyCode == Keys.Enter)
				PercentTB_Leave();
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// Unsubscribing stops the designer from calling into a disposed control.
			if (_reportDesigner is not null)
				_reportDesigner.ZoomChanged -= OnZoomChanged;
			base.Dispose(disposing);
		}

		#endregion

		#region UI

		private System.ComponentModel.IContainer components;
		private GrapeCity.QuaveRen.Design.Advanced.Controls.NotSelectableButton plusBtn;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.DropDownButton percentBtn;
		private System.Windows.Forms.TextBox percentTB;
		private GrapeCity.QuaveRen.Design.Advanced.Controls.NotSelectableButton minusBtn;
		private System.Windows.Forms.ToolTip toolTip;
		private GrapeCity.QuaveRen.Design.Advanced.Controls.NotSelectableButton actualSizeBtn;

		/// <summary>
		/// Layout and text come from resources; Click is wired only for plus, minus and actual
		/// size, since the percent button is driven by MouseDown.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager(typeof(ZoomStatusBarPanel));
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.percentBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.DropDownButton(false, 3, -5);
			this.actualSizeBtn = new GrapeCity.QuaveRen.Design.Advanced.Controls.NotSelectableButton();
			this.percentTB = new System.Windows.Forms.TextBox();
			this.minusBtn = new GrapeCity.QuaveRen.Design.Advanced.Controls.NotSelectableButton();
			this.plusBtn = new GrapeCity.QuaveRen.Design.Advanced.Controls.NotSelectableButton();
			this.SuspendLayout();
			// 
			// actualSizeBtn
			// 
			resources.ApplyResources(this.actualSizeBtn, "actualSizeBtn");
			this.actualSizeBtn.FlatAppearance.BorderSize = 0;
			this.actualSizeBtn.ForeColor = System.Drawing.Color.White;
			this.actualSizeBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.actualSizeBtn.Name = "actualSizeBtn";
			this.toolTip.SetToolTip(this.actualSizeBtn, resources.GetString("actualSizeBtn.ToolTip"));
			this.actualSizeBtn.UseVisualStyleBackColor = true;
			this.actualSizeBtn.Click += new System.EventHandler(this.actualSizeBtn_Click);
			// 
			// percentBtn
			// 
			this.percentBtn.Active = false;
			this.percentBtn.blockClick = true;
			this.percentBtn.ActiveColor = System.Drawing.Color.Empty;
			this.percentBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.percentBtn, "percentBtn");
			this.percentBtn.FlatAppearance.BorderSize = 0;
			this.percentBtn.ForeColor = System.Drawing.Color.White;
			this.percentBtn.HoverColor = System.Drawing.Color.FromArgb(45, 54, 76);
			this.percentBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.percentBtn.IsTextShown = true;
			this.percentBtn.Name = "percentBtn";
			this.percentBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.percentBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.percentBtn.PopUpPanel = null;
			this.percentBtn.ShowArrow = false;
			this.percentBtn.UseVisualStyleBackColor = true;
			// 
			// percentTB
			// 
			this.percentTB.BackColor = System.Drawing.Color.White;
			this.percentTB.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.percentTB, "percentTB");
			this.percentTB.ForeColor = System.Drawing.Color.Black;
			this.percentTB.Name = "percentTB";
			// 
			// minusBtn
			// 
			resources.ApplyResources(this.minusBtn, "minusBtn");
			this.minusBtn.FlatAppearance.BorderSize = 0;
			this.minusBtn.ForeColor = System.Drawing.Color.White;
			this.minusBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.minusBtn.Name = "minusBtn";
			this.minusBtn.UseVisualStyleBackColor = true;
			this.minusBtn.Click += new System.EventHandler(this.minusBtn_Click);
			// 
			// plusBtn
			// 
			resources.ApplyResources(this.plusBtn, "plusBtn");
			this.plusBtn.FlatAppearance.BorderSize = 0;
			this.plusBtn.ForeColor = System.Drawing.Color.White;
			this.plusBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.plusBtn.Name = "plusBtn";
			this.plusBtn.UseVisualStyleBackColor = true;
			this.plusBtn.Click += new System.EventHandler(this.plusBtn_Click);
			// 
			// ZoomStatusBarPanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = Color.Black;
			this.Controls.Add(this.actualSizeBtn);
			this.Controls.Add(this.minusBtn);
			this.Controls.Add(this.percentTB);
			this.Controls.Add(this.percentBtn);
			this.Controls.Add(this.plusBtn);
			this.ForeColor = Color.White;

			this.Name = "ZoomStatusBarPanel";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
