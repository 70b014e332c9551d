using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// Draws a preview of a ListGridLinesInfo: the list area ruled by its horizontal lines (one per
	/// row of the font's height) and its vertical lines (between three equal columns). Bound by
	/// the grid lines page to ListGridLines and used as the content of ListGridLinesDialog.
	/// </summary>
	internal class ListGridLinesPreviewControl : UserControl, IPropertyBindable
	{
		private const int ColumnCount = 3;
		private ListGridLinesInfo _value = new ListGridLinesInfo();
		private object _restoredValue;
		private bool _readOnly;

		public ListGridLinesPreviewControl()
			: base()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
			BackColor = SystemColors.Window;
		}

		// The preview only draws: no edit of its own raises this.
#pragma warning disable 67
		public event EventHandler ValueChanged;
#pragma warning restore 67

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public object Value
		{
			get { return _value; }
			set
			{
				// Null is drawn as the default grid lines, as the dialog does for a null value.
				_value = value as ListGridLinesInfo ?? new ListGridLinesInfo();
				Invalidate();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				Enabled = !value;
				_readOnly = value;
			}
		}

		[Browsable(false)]
		public Type[] CanBindTypes
		{
			get { return new Type[] { typeof(ListGridLinesInfo) }; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public object RestoredValue
		{
			get { return _restoredValue; }
			set { _restoredValue = value; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle bounds = new Rectangle(Point.Empty, ClientSize);
			bounds.Width -= 1;
			bounds.Height -= 1;
			if (bounds.Width <= 0 || bounds.Height <= 0)
			{
				return;
			}

			int rowHeight = Font.Height + 4;
			using (Pen pen = CreatePen(_value.HorizontalLines))
			{
				if (pen != null)
				{
					for (int y = bounds.Top + rowHeight; y < bounds.Bottom; y += rowHeight)
					{
						e.Graphics.DrawLine(pen, bounds.Left, y, bounds.Right, y);
					}
				}
			}

			using (Pen pen = CreatePen(_value.VerticalLines))
			{
				if (pen != null)
				{
					for (int i = 1; i < ColumnCount; i++)
					{
						int x = bounds.Left + bounds.Width * i / ColumnCount;
						e.Graphics.DrawLine(pen, x, bounds.Top, x, bounds.Bottom);
					}
				}
			}

			ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
		}

		/// <summary>
		/// The pen of a line as BorderPreviewControl strokes it; null for no line (None, or no Line).
		/// </summary>
		private static Pen CreatePen(Line line)
		{
			if (line == null || line.Style == LineStyle.None)
			{
				return null;
			}

			Pen pen = new Pen(line.Color, Math.Max(1, line.LineWidth));
			switch (line.Style)
			{
				case LineStyle.Dash:
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					break;
				case LineStyle.Dotted:
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					break;
				case LineStyle.DashDot:
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
					break;
				case LineStyle.DashDotDot:
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
					break;
				case LineStyle.CustomDash:
					pen.DashPattern = new float[] { 2, 2 };
					break;
			}

			return pen;
		}
	}
}
