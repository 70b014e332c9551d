using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	/// <summary>
	/// Drop-down that lists hatch patterns with previews and keeps the last one picked in
	/// HatchStyle.
	/// </summary>
	internal class PatternStyleToolBtn : ToolStripDropDown, IButtonPainter, IDropDownPicker
	{
		private DropDownListBox control;
		private const int LINE_WEIGHT = 2;

		public GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.HatchStyle HatchStyle;

		private Color backColor = Color.Transparent;
		private Color foreColor = Color.Black;

		/// <summary>
		/// Initializes an instance of the PatternStyleToolBtn class.
		/// </summary>
		public PatternStyleToolBtn()
		{
			this.control = new DropDownListBox(this);
			this.control.Visible = false;
			this.control.BorderStyle = BorderStyle.None;
			int nWidth = ScaleHelper.DipsToPixelsX(150);

			this.control.DrawMode = DrawMode.OwnerDrawFixed;
			// Rows are at least 5 pixels tall, even with a very small menu font.
			this.control.ItemHeight = Math.Max(4, SystemInformation.MenuFont.Height) + 1;
			this.control.Items.Clear();
			this.control.Items.AddRange(
				ChartUtilities.GetStaticIntFields(typeof(HatchStyle)));

			this.Items.Add(
				new ToolStripControlHost(this.control)
				{
					AutoSize = false,
					Size = new Size(nWidth, this.control.Items.Count * this.control.ItemHeight + 4)
				}
				);
		}

		#region Property
		/// <summary>
		/// Sets the background color of the hatch patterns.
		/// </summary>
		public Color BackColor
		{
			set { this.backColor = value; }
		}

		/// <summary>
		/// Sets the foreground color of the hatch patterns.
		/// </summary>
		public Color ForeColor
		{
			set { this.foreColor = value; }
		}

		internal DropDownListBox Control
		{
			get { return this.control; }
		}

		#endregion

		/// <summary>
		/// Drawns indicatorts on the button.
		/// </summary>
		/// <param name="g">The Graphics to draw on.</param>
		/// <param name="bounds">The bound of the context.</param>
		/// <param name="enabled">Indicates whether the button is enabled.</param>
		/// <param name="pressed">Indicates the state of the control, pressed or not.</param>
		/// <param name="hot">Indicates the mouse hovers or not.</param>
		void IButtonPainter.Draw(Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			int x = bounds.X;
			int y = bounds.Y;
			// The right 12 pixels of the button are kept out of the pattern swatch.
			int w = bounds.Width - 12;
			int h = bounds.Height;
			bounds = new Rectangle(x, y, w, h);

			bounds.Inflate(-3, -3);
			// The cast assumes the chart hatch style shares its numeric value with the
			// System.Drawing one.
			using (HatchBrush br = new HatchBrush((HatchStyle)this.HatchStyle, this.foreColor, this.backColor))
			{
				g.FillRectangle(br, bounds);
				g.DrawRectangle(SystemPens.ControlText, bounds);
			}
			if (!enabled)
			{
				// Inflating by 3 undoes the inset, so the disabled hatch covers the whole swatch
				// area.
				HatchPainter.FillHatch(g, Rectangle.Inflate(bounds, 3, 3));
			}
		}

		/// <summary>
		/// Draw static text and graphics output based on state information passed in the DrawItemState parameter.
		/// </summary>
		/// <param name="g">The Graphics to draw on.</param>
		/// <param name="bounds">The bound of the context.</param>
		/// <param name="index">The index of the currently selected item.</param>
		/// <param name="selected">Determines if the item is selected or not.</param>
		void IDropDownPicker.DrawItem(Graphics g, Rectangle bounds, int index, bool selected)
		{
			if (this.control == null)
				return;
			// An index of -1 means there is no item to draw.
			if (index == -1)
				return;

			using (Brush brush = new SolidBrush(selected ? SystemColors.Highlight : this.control.BackColor))
				g.FillRectangle(brush, bounds.Left, bounds.Top, bounds.Width, bounds.Height);

			NamedValue styleItem =
				(NamedValue)this.control.Items[index];

			using (HatchBrush br = new HatchBrush((HatchStyle)styleItem.Value, this.foreColor, this.backColor))
			{
				Rectangle r = bounds;
				// The swatch is a square as wide as the row is tall, and the name starts 2 pixels
				// to its right.
				r.Width = r.Height;
				r.Inflate(-1, -1);
				g.FillRectangle(br, r);
			}
			g.DrawString(styleItem.Name, SystemInformation.MenuFont, SystemBrushes.ControlText,
				bounds.Left + bounds.Height + 2, bounds.Top);
		}

		/// <summary>
		/// Invokes this function when user picked a hatch style from DrodDownListBox control.
		/// </summary>
		void IDropDownPicker.Picked()
		{
			// Copies the list's current selection into HatchStyle. With no selection the index is
			// -1, giving LargeGrid.
			if (this.control != null)
				this.HatchStyle = this.hatchStyle(this.control.SelectedIndex);
		}

		private GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.HatchStyle hatchStyle(int index)
		{
			if (this.control == null || index < 0 || index > this.control.Items.Count)
				return HatchStyle.LargeGrid;

			return (GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.HatchStyle)((NamedValue)this.control.Items[index]).Value;
		}
	}
}
