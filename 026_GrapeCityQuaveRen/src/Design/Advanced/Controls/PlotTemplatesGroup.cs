/*
 * A WinForms control that shows a captioned grid of chart-template buttons, four per row, with a
 * thin separator line beside the caption. Callers fill it through AddButton; each button runs its
 * callback with its template type on a left mouse-up or on Enter. Button_ActiveChanged keeps at
 * most one button active at a time. Arrow keys move the active state: Left/Right through
 * ProcessDialogKey, Up/Down through ProcessedInsideGroup, and SelectButton places it on entry.
 * After each key move, BlockMouseMove stops hover from taking activation until a 500 ms timer
 * clears it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart;

namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
	internal class PlotTemplatesGroup : UserControl
	{
		/// <summary>
		/// Used by OnPaint to get a device context for this control's own window, so the separator
		/// is drawn in control coordinates rather than clipped to separatorPanel.
		/// </summary>
		[DllImport("User32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
		public static extern IntPtr GetDCEx(IntPtr hWnd, IntPtr hRgn, int flags);

		[DllImport("User32.dll", ExactSpelling = true)]
		private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		private readonly Color SeparatorColor = Color.FromArgb(224, 224, 224);

		private string _label;
		private Timer _timer;
		private Dictionary<Control, string> _tooltips = null;
		private bool _block = false;

		private System.ComponentModel.IContainer components = null;
		private Label header;
		private TableLayoutPanel tableLayoutPanel1;
		private Panel panel1;
		private Panel separatorPanel;
		private ToolTip toolTip;

		private class PlotButton : HoverButton
		{
			private System.Action _action;

			public bool BlockMouseMove
			{
				get;
				set;
			}

			public System.Action Action
			{
				get
				{
					return _action;
				}
				set
				{
					_action = value;
					// The handler reads the field at mouse-up time, so it runs whichever action
					// was assigned last.
					MouseUp += delegate (object _, MouseEventArgs e)
					 {
						 if (e.Button == MouseButtons.Left)
							 _action?.Invoke();
					 };
				}
			}

			/// <summary>
			/// While blocked, hovering does not activate the button, so the cursor resting over
			/// another button cannot undo a keyboard selection.
			/// </summary>
			protected override void OnMouseEnter(EventArgs e)
			{
				if (!BlockMouseMove)
				{
					Active = true;
				}
				base.OnMouseEnter(e);
			}

			protected override void OnMouseMove(MouseEventArgs args)
			{
				if (!BlockMouseMove)
				{
					Active = true;
				}
				base.OnMouseMove(args);
			}

			protected override void OnMouseLeave(EventArgs args)
			{
				// Leaving clears this button's block, so the next time the cursor enters, it
				// activates the button normally.
				Active = false;
				BlockMouseMove = false;
				base.OnMouseLeave(args);
			}
		}

		public PlotTemplatesGroup()
		{
			InitializeComponent();

			// Adds a second fixed 64-pixel row style after the designer's one, for buttons that
			// wrap past four columns.
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 64));

			separatorPanel.Paint += OnPaint;

			LostFocus += PlotTemplatesGroup_LostFocus;

			// One-shot timer: it is enabled after each arrow-key move, and its tick clears the
			// block and stops the timer.
			_timer = new Timer();
			_timer.Interval = 500;
			_timer.Tick += new EventHandler(BlockTimerEventHandler);
			_timer.Enabled = false;
			_tooltips = new Dictionary<Control, string>();
		}

		private void BlockTimerEventHandler(Object sender, EventArgs e)
		{
			BlockMouseMove = false;
			_timer.Enabled = false;
		}

		internal bool BlockMouseMove
		{
			get => _block;
			set
			{
				_block = value;
				// The cast assumes every HoverButton in the table is a PlotButton, which holds for
				// buttons added through AddButton.
				GetButtons().ForEach(b => (b as PlotButton).BlockMouseMove = _block);
			}
		}

		/// <summary>
		/// Empty text hides a visible tip; Button_ActiveChanged restores the stored text when the
		/// button becomes active again.
		/// </summary>
		public void HideToolTip(Control control) => toolTip.SetToolTip(control, "");

		/// <summary>
		/// Uses row 0 when first is true, otherwise the last button's row, then scans left from
		/// column to the first filled cell. Example: the last row holds two buttons and column is
		/// 3, so cells 3 and 2 are empty and column 1 is activated. If no cell is filled, nothing
		/// changes.
		/// </summary>
		internal void SelectButton(int column, bool first)
		{
			int row = first ? 0 : tableLayoutPanel1.GetPositionFromControl(tableLayoutPanel1.Controls[tableLayoutPanel1.Controls.Count - 1]).Row;

			HoverButton result = null;
			do
			{
				result = tableLayoutPanel1.GetControlFromPosition(column, row) as HoverButton;
				if (result != null)
				{
					result.Active = true;
					break;
				}
				column--;
			} while (column >= 0);

		}
		internal int GetActiveButtonColumn()
		{
			foreach (var b in GetButtons())
			{
				if (b.Active)
				{
					TableLayoutPanelCellPosition position = tableLayoutPanel1.GetPositionFromControl(b);
					return position.Column;
				}
			}
			// Zero when no button is active.
			return 0;
		}

		private void PlotTemplatesGroup_LostFocus(object sender, EventArgs e)
		{
			tableLayoutPanel1.Controls.OfType<HoverButton>().ForEach(b => b.Active = false);
		}

		private void OnPaint(object sender, PaintEventArgs e)
		{
			var canvasHandle = this.Handle;
			var someHandle = IntPtr.Zero;
			var flags = DeviceContextValues.Default | DeviceContextValues.WindowRegion;
			var hdc = GetDCEx(canvasHandle, someHandle, (int)flags);
			try
			{
				using var canvas = Graphics.FromHdc(hdc);
				// The line sits at the vertical middle of separatorPanel, offset by panel1's
				// position, and stops 5 pixels short of its right edge.
				var rect = new Rectangle(separatorPanel.Left + panel1.Left, separatorPanel.Top + separatorPanel.Height / 2 + panel1.Top, separatorPanel.Width, 0);
				using var p = new Pen(SeparatorColor, 1);
				canvas.DrawLine(p, rect.Left, rect.Top, rect.Right - 5, rect.Top);
			}
			finally
			{
				// The DC from GetDCEx must be released even if drawing throws.
				ReleaseDC(canvasHandle, hdc);
			}
		}

		public string Label
		{
			get => _label;
			set
			{
				_label = value;
				// A null label leaves the header text null.
				header.Text = _label?.ToUpper();
			}
		}

		public IEnumerable<HoverButton> GetButtons() =>
			tableLayoutPanel1.Controls.OfType<HoverButton>();

		public void AddButton(Bitmap bitmap, DvChartTemplateType plotType, string tooltip, Action<DvChartTemplateType> action)
		{
			var btn = new PlotButton();
			btn.Image = Design.Resources.Ddr.Resources
					.MakeTransparent(bitmap);
			btn.Action = () => action.Invoke(plotType);
			btn.Dock = DockStyle.Fill;
			btn.BackColor = Color.FromArgb(241, 241, 241);
			btn.HoverColor = Color.FromArgb(241, 241, 241);
			btn.ActiveColor = Color.FromArgb(216, 216, 216);
			btn.NonActiveColor = Color.FromArgb(241, 241, 241);
			// Only non-empty tooltips are stored, so an empty one is never restored on activation.
			btn.blockClick = true;
			btn.ActiveChanged += Button_ActiveChanged;
			toolTip.SetToolTip(btn, tooltip);
			if (!string.IsNullOrEmpty(tooltip))
			{
				_tooltips[btn] = tooltip;
			}
			// Buttons fill the table in the order they are added, left to right, four per row.
			tableLayoutPanel1.Controls.Add(btn);
		}

		private void Button_ActiveChanged(object sender, EventArgs e)
		{
			var btn = sender as HoverButton;
			if (btn.Active)
			{
				// Setting the mouse-over color to the same value keeps hovering from changing an
				// active or inactive button's look.
				btn.BackColor = btn.FlatAppearance.MouseOverBackColor = btn.ActiveColor;
				if (_tooltips.TryGetValue(btn, out string tt))
				{
					toolTip.SetToolTip(btn, tt);
				}
				// Taking focus routes arrow keys and Enter to ProcessDialogKey, and the LostFocus
				// handler clears all selection.
				Focus();
				tableLayoutPanel1.Controls.OfType<HoverButton>().ForEach(b =>
				{
					if (b != btn)
						b.Active = false;
				});
			}
			else
				btn.BackColor = btn.FlatAppearance.MouseOverBackColor = btn.NonActiveColor;
		}

		protected override bool ProcessDialogKey(Keys key)
		{
			if (key == Keys.Enter)
			{
				// Enter is consumed even when no button is active.
				var btn = tableLayoutPanel1.Controls.OfType<PlotButton>().FirstOrDefault(b => b.Active);
				btn?.Action?.Invoke();
				return true;
			}
			if (key != Keys.Right && key != Keys.Left)
			{
				return base.ProcessDialogKey(key);
			}

			// With no active button, navigation starts from the first control.
			var activeButton = tableLayoutPanel1.Controls.OfType<HoverButton>().FirstOrDefault(x => x.Active) ?? tableLayoutPanel1.Controls[0] as HoverButton;

			BlockMouseMove = true;
			HoverButton btnToActivate = null;
			// Index is the add order, so moves wrap across rows. Example: Right from index 3 goes
			// to index 4, which starts row two; Right from the last index goes back to 0.
			int activeButtonPosition = tableLayoutPanel1.Controls.IndexOf(activeButton);
			if (key == Keys.Right)
			{
				if (activeButtonPosition < tableLayoutPanel1.Controls.Count - 1)
				{
					btnToActivate = tableLayoutPanel1.Controls[activeButtonPosition + 1] as HoverButton;
				}
				else
				{
					btnToActivate = tableLayoutPanel1.Controls[0] as HoverButton;
				}
			}
			if (key == Keys.Left)
			{
				if (activeButtonPosition > 0)
				{
					btnToActivate = tableLayoutPanel1.Controls[activeButtonPosition - 1] as HoverButton;
				}
				else
				{
					btnToActivate = tableLayoutPanel1.Controls[tableLayoutPanel1.Controls.Count - 1] as HoverButton;
				}
			}
			HideToolTip(activeButton);
			activeButton.Active = false;
			btnToActivate.Active = true;
			_timer.Enabled = true;
			return true;
		}

		/// <summary>
		/// Returns false so the caller can handle the key when it is not Up/Down, when everything
		/// fits in one row (count ≤ 4), or when the active button is already on the first or last
		/// row.
		/// </summary>
		internal bool ProcessedInsideGroup(Keys key)
		{
			if (key != Keys.Down && key != Keys.Up)
			{
				return false;
			}
			var activeButton = tableLayoutPanel1.Controls.OfType<HoverButton>().FirstOrDefault(x => x.Active) ?? tableLayoutPanel1.Controls[0] as HoverButton;
			if (tableLayoutPanel1.Controls.Count <= tableLayoutPanel1.ColumnCount)
			{
				return false;
			}

			BlockMouseMove = true;
			TableLayoutPanelCellPosition activeButtonPosition = tableLayoutPanel1.GetPositionFromControl(activeButton);
			if (key == Keys.Down)
			{
				if (activeButtonPosition.Row == tableLayoutPanel1.GetPositionFromControl(tableLayoutPanel1.Controls[tableLayoutPanel1.Controls.Count - 1]).Row)
				{
					return false;
				}
			}
			if (key == Keys.Up)
			{
				if (activeButtonPosition.Row == tableLayoutPanel1.GetPositionFromControl(tableLayoutPanel1.Controls[0]).Row)
				{
					return false;
				}
			}

			int activeButtonRow = key == Keys.Down ? activeButtonPosition.Row + 1 : activeButtonPosition.Row - 1;
			int activeButtonColumn = activeButtonPosition.Column;
			HoverButton result = null;
			// Scans left in the target row. Example: with six buttons, Down from row 0 column 3
			// tries (3,1) and (2,1), both empty, then activates (1,1).
			do
			{
				result = tableLayoutPanel1.GetControlFromPosition(activeButtonColumn, activeButtonRow) as HoverButton;
				activeButtonColumn--;
				if (result == null && activeButtonColumn < 0)
				{
					return false;
				}
			} while (result == null);

			HideToolTip(activeButton);
			activeButton.Active = false;
			result.Active = true;
			_timer.Enabled = true;
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				// The container owns toolTip, so this also disposes it.
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.header = new System.Windows.Forms.Label();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.separatorPanel = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// header
			// 
			this.header.AutoSize = true;
			this.header.Dock = System.Windows.Forms.DockStyle.Left;
			this.header.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
			this.header.Location = new System.Drawing.Point(0, 0);
			this.header.Name = "header";
			this.header.Size = new System.Drawing.Size(53, 17);
			this.header.TabIndex = 0;
			this.header.Text = "header";
			this.header.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.ColumnCount = 4;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanel1.Location = new System.Drawing.Point(5, 25);
			this.tableLayoutPanel1.MaximumSize = new System.Drawing.Size(256, 0);
			this.tableLayoutPanel1.MinimumSize = new System.Drawing.Size(256, 64);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 64F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(256, 64);
			this.tableLayoutPanel1.TabIndex = 1;
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.Controls.Add(this.separatorPanel);
			this.panel1.Controls.Add(this.header);
			this.panel1.Location = new System.Drawing.Point(5, 4);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(256, 17);
			this.panel1.TabIndex = 2;
			// 
			// separatorPanel
			// 
			this.separatorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.separatorPanel.Location = new System.Drawing.Point(53, 0);
			this.separatorPanel.Name = "separatorPanel";
			this.separatorPanel.Size = new System.Drawing.Size(203, 17);
			this.separatorPanel.TabIndex = 1;
			// 
			// PlotTemplatesGroup
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.tableLayoutPanel1);
			this.MaximumSize = new System.Drawing.Size(266, 0);
			this.MinimumSize = new System.Drawing.Size(266, 0);
			this.Name = "PlotTemplatesGroup";
			this.Size = new System.Drawing.Size(266, 92);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
