/*
 * Zoom controls for a status bar that read and set the zoom of a FlatDesigner. The plus and minus
 * buttons step by 0.1, the actual-size button sets 1, and a preset popup or a typed percentage
 * sets any other value. Every path ends in SetZoomValue, which clamps the value, sends ChangeZoom
 * to the designer and shows the rounded percentage on the percent button. The designer's
 * ZoomChanged event also feeds back into SetZoomValue. ReportDesigner must be set before the plus
 * or minus buttons are used, because their handlers read ReportDesigner.Zoom.
 */
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.AdvancedDesigner.Controls
{
	internal class ZoomStatusBarPanel : UserControl
	{

		private ZoomPopupPanel _zoomPopupPanel;
		private Timer doubleClickTimer;
		private bool isDoubleClick;

		/// <summary>
		/// Gets or sets the <see cref="T:GrapeCity.QuaveRen.Design.FlatDesigner" />.
		/// </summary>
		public FlatDesigner ReportDesigner
		{
			get => _reportDesigner;
			set
			{
				_reportDesigner = value;
				if (_reportDesigner != null)
				{
					// Each non-null assignment builds a fresh popup with the preset list and
					// attaches it to the percent button. Picking a preset closes the popup and
					// copies its text onto the button.
					_zoomPopupPanel = new ZoomPopupPanel(_reportDesigner);
					_zoomPopupPanel.SetZoomButtons(new List<string>() { "50%", "75%", "100%", "125%", "150%", "200%", "400%" });
					_zoomPopupPanel.AutoSize = true;
					percentBtn.PopUpPanel = _zoomPopupPanel;
					_zoomPopupPanel.ClickAction += (zoom) =>
					{
						percentBtn.HidePopUp();
						percentBtn.Text = zoom;
					};
					_reportDesigner.ZoomChanged += OnZoomChanged;
				}
			}
		}

		/// <summary>
		/// Gets or sets the foreground color of the control.
		/// </summary>
		public override Color ForeColor
		{
			get => base.ForeColor;
			set
			{
				base.ForeColor = minusBtn.ForeColor = plusBtn.ForeColor = percentBtn.ForeColor = value;
			}
		}

		private FlatDesigner _reportDesigner;
		private float _zoomStep = .1f;
		private bool isFirstClick = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="ZoomStatusBarPanel"/> component.
		/// </summary>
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
			doubleClickTimer.Interval = SystemInformation.DoubleClickTime;
			doubleClickTimer.Tick += new EventHandler(doubleClickTimer_Tick);
		}

		#region Private Functions
		/// <summary>
		/// Tells single clicks from double clicks. The first press starts a timer set to the system
		/// double-click time, and a second press while that timer still runs marks a double click.
		/// The tick handler then acts on the result.
		/// </summary>
		private void PercentBtn_MouseDown(object sender, MouseEventArgs e)
		{
			if (isFirstClick)
			{
				isFirstClick = false;
				doubleClickTimer.Start();
			}

			else
			{
				if (doubleClickTimer.Enabled)
					isDoubleClick = true;
			}
		}

		private void OnZoomChanged(object sender, EventArgs e)
			=> SetZoomValue(_reportDesigner.Zoom);
		private void InitTooltips()
		{
			toolTip.SetToolTip(plusBtn, Resources.ZoomIn);
			toolTip.SetToolTip(minusBtn, Resources.ZoomOut);
			toolTip.SetToolTip(percentBtn, Resources.CurrentZoom);
		}
		#endregion

		#region Event Handling
		private void plusBtn_Click(object sender, EventArgs e)
		{
			// Commits any value still being typed before stepping, so the step starts from the
			// typed zoom.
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
			// Clamps the zoom to 0.5–4 and rounds it to a whole percent. For example, 0.55 − 0.1 =
			// 0.45 becomes 0.5 and shows "50%", while 1.234 shows "123%".
			if (zoomValue < .5f)
				zoomValue = .5f;
			if (zoomValue > 4)
				zoomValue = 4;
			var percantage = $"{(int)Math.Round(zoomValue * 100)}%";
			if (ReportDesigner != null)
				ReportDesigner.ExecuteAction(DesignerAction.ChangeZoom, percantage);
			percentBtn.Text = percantage;
		}

		private void actualSizeBtn_Click(object sender, EventArgs e)
		{
			if (percentTB.Visible)
				PercentTB_Leave();
			SetZoomValue(1f);
		}


		private void percentTB_Click(object sender, EventArgs e)
			=> plusBtn_Click(this, EventArgs.Empty);

		#endregion

		/// <summary>
		/// Runs once per click sequence. A double click opens the text editor, and a single click
		/// toggles the preset popup. Both flags are then reset, so the next press starts a new
		/// sequence.
		/// </summary>
		private void doubleClickTimer_Tick(object sender, EventArgs e)
		{
			doubleClickTimer.Stop();
			if (isDoubleClick)
			{
				percentTB_DoubleClick();
			}
			else
			{
				if (percentBtn.Active)
				{
					percentBtn.HidePopUp();
				}
				else
				{
					percentBtn.OpenPopUp();
				}

			}
			isFirstClick = true;
			isDoubleClick = false;
		}
		private void percentTB_DoubleClick()
		{
			// The box shows the current zoom as a bare number without a percent sign, such as 125
			// for a zoom of 1.25.
			percentTB.Text = (_reportDesigner.Zoom * 100).ToString();
			if (percentBtn.Active)
			{
				percentBtn.HidePopUp();
			}
			percentBtn.Visible = false;
			percentTB.Visible = true;
			percentTB.SelectAll();
			percentTB.Focus();
		}
		private void PercentTB_Leave()
		{
			// Strips percent signs and spaces, so "150%" becomes 1.5. Text that is not an integer,
			// such as "12.5", leaves the zoom unchanged, but the box is still hidden again.
			if (int.TryParse(percentTB.Text.Trim('%', ' '), out int value))
				SetZoomValue(value / 100f);
			percentBtn.Visible = true;
			percentTB.Visible = false;
		}
		private void tb_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
				PercentTB_Leave();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			// Detaches from the designer so its later zoom changes no longer reach this disposed
			// control.
			if (_reportDesigner != null)
				_reportDesigner.ZoomChanged -= OnZoomChanged;
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZoomStatusBarPanel));
			toolTip = new System.Windows.Forms.ToolTip(components);
			percentBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.DropDownButton(false, 3, -5);
			actualSizeBtn = new FlatHoverButton();
			percentTB = new System.Windows.Forms.TextBox();
			minusBtn = new FlatHoverButton();
			plusBtn = new FlatHoverButton();
			SuspendLayout();
			// 
			// actualSizeBtn
			// 
			resources.ApplyResources(actualSizeBtn, "actualSizeBtn");
			actualSizeBtn.FlatAppearance.BorderSize = 0;
			actualSizeBtn.ForeColor = Color.White;
			actualSizeBtn.HoverFontColor = Color.Empty;
			actualSizeBtn.Name = "actualSizeBtn";
			toolTip.SetToolTip(actualSizeBtn, resources.GetString("actualSizeBtn.ToolTip"));
			actualSizeBtn.UseVisualStyleBackColor = true;
			actualSizeBtn.Click += new System.EventHandler(actualSizeBtn_Click);
			// 
			// percentBtn
			// 
			percentBtn.Active = false;
			percentBtn.blockClick = true;
			percentBtn.ActiveColor = System.Drawing.Color.Empty;
			percentBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(percentBtn, "percentBtn");
			percentBtn.FlatAppearance.BorderSize = 0;
			percentBtn.ForeColor = System.Drawing.Color.White;
			percentBtn.HoverColor = System.Drawing.Color.FromArgb(45, 54, 76);
			percentBtn.HoverFontColor = System.Drawing.Color.Empty;
			percentBtn.IsTextShown = true;
			percentBtn.Name = "percentBtn";
			percentBtn.NonActiveColor = System.Drawing.Color.Empty;
			percentBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			percentBtn.PopUpPanel = null;
			percentBtn.ShowArrow = false;
			percentBtn.UseVisualStyleBackColor = true;
			// 
			// percentTB
			// 
			percentTB.BackColor = System.Drawing.Color.White;
			percentTB.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(percentTB, "percentTB");
			percentTB.ForeColor = System.Drawing.Color.Black;
			percentTB.Name = "percentTB";
			// 
			// minusBtn
			// 
			resources.ApplyResources(minusBtn, "minusBtn");
			minusBtn.FlatAppearance.BorderSize = 0;
			minusBtn.ForeColor = Color.White;
			minusBtn.HoverFontColor = Color.Empty;
			minusBtn.Name = "minusBtn";
			minusBtn.UseVisualStyleBackColor = true;
			minusBtn.Click += new System.EventHandler(minusBtn_Click);
			// 
			// plusBtn
			// 
			resources.ApplyResources(plusBtn, "plusBtn");
			plusBtn.FlatAppearance.BorderSize = 0;
			plusBtn.ForeColor = Color.White;
			plusBtn.HoverFontColor = Color.Empty;
			plusBtn.Name = "plusBtn";
			plusBtn.UseVisualStyleBackColor = true;
			plusBtn.Click += new System.EventHandler(plusBtn_Click);
			// 
			// ZoomStatusBarPanel
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.Black;
			Controls.Add(actualSizeBtn);
			Controls.Add(minusBtn);
			Controls.Add(percentTB);
			Controls.Add(percentBtn);
			Controls.Add(plusBtn);
			ForeColor = Color.White;
			Name = "ZoomStatusBarPanel";
			ResumeLayout(false);
			PerformLayout();

		}
		private System.ComponentModel.IContainer components;
		private FlatHoverButton plusBtn;
		private DropDownButton percentBtn;
		private TextBox percentTB;
		private FlatHoverButton minusBtn;
		private ToolTip toolTip;
		private FlatHoverButton actualSizeBtn;

		#endregion
	}
}
