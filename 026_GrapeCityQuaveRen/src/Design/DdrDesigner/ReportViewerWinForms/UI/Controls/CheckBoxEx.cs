using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Math = System.Math;


namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	/// <summary>
	/// Represents a Windows check box control.
	/// </summary>
	[ToolboxItem(false)]
	public class CheckBoxEx : CheckBox, ILayoutControl, ILayoutIndentable
	{
		private bool _isMouseOver;
		private Rectangle _checkBoxArea = Rectangle.Empty;
		private readonly ControlRendering _controlRendering;
		private readonly CheckBoxInfo _controlInfo;
		private int _indentions;

		/// <summary>
		/// Initializes a new instance of the CheckBoxEx class with the specified service provider.
		/// </summary>
		/// <param name="serviceProvider"></param>
		public CheckBoxEx(IServiceProvider serviceProvider)
		{
			// Text is drawn with GDI+ (DrawString/MeasureString), so compatible rendering keeps
			// the built-in measurement consistent with the custom painting.
			UseCompatibleTextRendering = true;
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, false);
			SetStyle(ControlStyles.Opaque, false);
			_controlRendering = new ControlRendering(serviceProvider, null);

			// The cast yields null if the rendering returns some other info type, and the next
			// line would then throw.
			_controlInfo = _controlRendering.ControlInfo(typeof(CheckBoxEx)) as CheckBoxInfo;
			Font = _controlInfo.Font;

			FlatStyle = FlatStyle.Flat;
		}

		/// <summary>
		/// Returns an instance of the ControlInfo class for the specified CheckBoxEx control.
		/// </summary>
		public ControlInfo ControlInfo
		{
			get { return _controlInfo; }
		}

		/// <summary>
		/// Gets or sets the number of indentions.
		/// </summary>
		public int Indentions
		{
			get { return _indentions; }
			set { _indentions = value; }
		}

		private CheckBoxInfo CheckBoxInfo
		{
			get { return _controlInfo; }
		}

		private Rectangle CheckBoxArea
		{
			get
			{
				// Cached; OnResize and OnRightToLeftChanged reset it to empty so the next access
				// recomputes it.
				if (_checkBoxArea.IsEmpty)
				{
					Rectangle allArea = new Rectangle(0, 0, Width, Height);
					if (RightToLeft == RightToLeft.Yes)
					{
						// Right-to-left puts the box 15 pixels in from the right edge; either way
						// it is centred vertically and raised one pixel.
						_checkBoxArea = new Rectangle(allArea.Right - 15,
							allArea.Y + (allArea.Height - CheckBoxInfo.BoxSize.Height) / 2 - 1,
							CheckBoxInfo.BoxSize.Width, CheckBoxInfo.BoxSize.Height);
					}
					else
					{
						_checkBoxArea = new Rectangle(allArea.X,
							allArea.Y + (allArea.Height - CheckBoxInfo.BoxSize.Height) / 2 - 1,
							CheckBoxInfo.BoxSize.Width, CheckBoxInfo.BoxSize.Height);
					}
				}

				return _checkBoxArea;
			}
		}

		private void DrawCheckBox(Graphics g, Rectangle rect, string text, Font font,
			Color foreColor, Color backColor, RightToLeft rightToLeft, bool isEnabled,
			bool isMouseOver, bool isFocused,
			bool isChecked, CheckState checkState, Appearance appearance
	)
		{
			using (Brush backgroundBrush = new SolidBrush(backColor))
			{
				// Fills only the visible clip when there is one, falling back to the whole control
				// rectangle.
				g.FillRectangle(backgroundBrush, (g.IsVisibleClipEmpty) ? rect : g.VisibleClipBounds);
			}

			var checkBoxArea = CheckBoxArea;

			if (g.IsVisibleClipEmpty || g.IsVisible(checkBoxArea))
			{
				if (appearance == Appearance.Normal)
				{
					// Draw the background of the glyph
					if (isEnabled)
					{
						using (Brush brush = new LinearGradientBrush(checkBoxArea, _controlRendering.Colors.ContentDark, _controlRendering.Colors.ControlLightLight, 45f))
						{
							g.FillRectangle(brush, checkBoxArea);
						}
					}
					else
					{
						g.FillRectangle(_controlRendering.Brushes.ControlBackground, checkBoxArea);
					}

					// Draw the border of the glyph
					if (isEnabled && (isMouseOver || isFocused))
					{
						g.DrawRectangle(_controlRendering.Pens.SelectedText, checkBoxArea);
					}
					else
					{
						g.DrawRectangle(_controlRendering.Pens.ControlDark, checkBoxArea);
					}

					// Draw the check mark of the glyph
					int halfCheckBoxGlyphSize = (int)(CheckBoxInfo.BoxSize.Height / 2);
					// An indeterminate box gets the tick too, then shading over it so it shows
					// faded.
					if (isChecked || checkState == CheckState.Indeterminate)
					{
						DrawCheck(g, checkBoxArea.X + halfCheckBoxGlyphSize, checkBoxArea.Y + halfCheckBoxGlyphSize, isEnabled);
					}

					// Shade the box if it is indeterminate
					if (checkState == CheckState.Indeterminate)
					{
						// Alpha 200 leaves the tick faintly visible; the one-pixel inset keeps the
						// border unshaded.
						using (Brush brush = new SolidBrush(Color.FromArgb(200, _controlRendering.Colors.ControlBackground)))
						{
							g.FillRectangle(brush, checkBoxArea.X + 1, checkBoxArea.Y + 1, checkBoxArea.Width - 2, checkBoxArea.Height - 2);
						}
					}
				}
			}

			// If CheckBox is in Normal Appearance
			// Draw the Label part of the CheckBox
			if (appearance == Appearance.Normal)
			{
				// Determine text padding of CheckBox.
				int checkBoxTextPaddingLeft = ControlInfo.TextPadingLeft + 1;
				// Define the drawing area
				Rectangle textRect = new Rectangle(rect.X + checkBoxTextPaddingLeft, rect.Y, rect.Width - checkBoxTextPaddingLeft, rect.Height);
				if (rightToLeft == RightToLeft.No)
				{
					// These offsets (10 left-to-right, 16 right-to-left) must match the width
					// subtracted in SizeControlBasedOffOfText, or measured height and drawn text
					// disagree.
					textRect.X += 10;
					textRect.Width -= 10;
				}
				else
				{
					textRect.Width -= 16;
				}

				if (g.IsVisibleClipEmpty || g.IsVisible(textRect))
				{
					using (StringFormat stringFormat = new StringFormat())
					{
						using (Brush brush = new SolidBrush(foreColor))
						{
							stringFormat.LineAlignment = StringAlignment.Center;
							stringFormat.Trimming = StringTrimming.EllipsisCharacter;
							stringFormat.HotkeyPrefix = HotkeyPrefix.Show;

							if (rightToLeft == RightToLeft.Yes)
							{
								stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
							}

							// Draw the text
							if (isEnabled)
							{
								g.DrawString(text, font, brush, textRect, stringFormat);
							}
							else
							{
								ControlPaint.DrawStringDisabled(g, text, font, backColor, textRect, stringFormat);
							}

							if (isFocused)
							{
								Rectangle focusRect = textRect;
								SizeF size = g.MeasureString(text, font, focusRect.Width, stringFormat);
								focusRect.Width = (int)size.Width;
								// Centres the focus box vertically on the measured text with one
								// pixel spare above and below; in right-to-left it is aligned to
								// the text's right edge.
								focusRect.Y = (focusRect.Height - ((int)size.Height + 2)) / 2;
								focusRect.Height = (int)size.Height + 2;
								if (rightToLeft == RightToLeft.Yes)
									focusRect.X = textRect.Right - focusRect.Width;
								ControlPaint.DrawFocusRectangle(g, focusRect);
							}
						}
					}
				}
			}
		}
		private void DrawCheck(Graphics graphics, int x, int y, bool enabled)
		{
			// The tick is drawn around the given centre: a short stroke down-right then a long one
			// up-right, repeated on three successive rows to make it three pixels thick.
			x -= 3;
			y -= 3;

			Point start = new Point(x, y + 2);
			Point end = new Point(x + 2, y + 4);
			Point end2 = new Point(x + 6, y);

			Color penColor = Color.Black;
			if (!enabled)
				penColor = _controlRendering.Colors.ControlDark;

			using (Pen pen = new Pen(penColor))
			{
				graphics.DrawLine(pen, start, end);
				graphics.DrawLine(pen, end, end2);
				start.Y++;
				end.Y++;
				end2.Y++;
				graphics.DrawLine(pen, start, end);
				graphics.DrawLine(pen, end, end2);
				start.Y++;
				end.Y++;
				end2.Y++;
				graphics.DrawLine(pen, start, end);
				graphics.DrawLine(pen, end, end2);
			}
		}

		#region Overriden methods

		/// <summary>
		/// Raises the MouseEnter event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseEnter(EventArgs e)
		{
			// Hover tracking and custom painting apply only in Flat style; other styles use the
			// stock behaviour entirely.
			if (FlatStyle != FlatStyle.Flat)
			{
				base.OnMouseEnter(e);
				return;
			}

			_isMouseOver = true;
			// Only the box and a one-pixel margin are repainted, since hover changes just its
			// border.
			Invalidate(Rectangle.Inflate(CheckBoxArea, 1, 1));
		}

		/// <summary>
		/// Raises the MouseLeave event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseLeave(EventArgs e)
		{
			if (FlatStyle != FlatStyle.Flat)
			{
				base.OnMouseLeave(e);
				return;
			}

			_isMouseOver = false;
			Invalidate(Rectangle.Inflate(CheckBoxArea, 1, 1));
		}

		/// <summary>
		/// Raises the <see cref="Control.GotFocus"/> event."/>
		/// </summary>
		/// <param name="e"></param>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		/// <summary>
		/// Raises the <see cref="Control.LostFocus"/> event."/>
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		/// <summary>
		/// Overrides <see cref="Control.OnPaint"/>. Paints the <see cref="UI.Controls.CheckBoxEx"/> control.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (FlatStyle != FlatStyle.Flat)
			{
				base.OnPaint(e);
				return;
			}

			Graphics g = e.Graphics;

			Rectangle rect = new Rectangle(0, 0, Width, Height);

			DrawCheckBox(g,
				rect,
				Text,
				Font,
				ForeColor,
				BackColor,
				RightToLeft,
				Enabled,
				_isMouseOver,
				Focused,
				Checked,
				CheckState,
				Appearance);
		}

		/// <summary>
		/// Returns a size based on the custom CheckBoxInfo class that identifies
		///  the maximum size for this control.
		/// </summary>
		/// <param name="proposedSize"></param>
		/// <returns></returns>
		public override Size GetPreferredSize(Size proposedSize)
		{
			Size preferredSize = base.GetPreferredSize(proposedSize);

			// Height is recomputed from the wrapped text; the base width is kept.
			int height = SizeControlBasedOffOfText(preferredSize.Height, preferredSize.Width);

			preferredSize.Height = height;
			return preferredSize;
		}

		/// <summary>
		/// Performs the work of setting a specified bounds of this control.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="specified"></param>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// SetBoundsCore is called on a visible size change
			if (Width != width)
			{
				// A width change can rewrap the label, so height is forced into the update and
				// recomputed for the new width.
				specified |= BoundsSpecified.Height;
				height = SizeControlBasedOffOfText(height, width);
			}
			base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <summary>
		/// Raises the <see cref="Control.Resize"/> event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Mark CheckBoxArea to be recalculated in next OnPaint()
			_checkBoxArea = Rectangle.Empty;
		}

		/// <summary>
		/// Raises the <see cref="Control.RightToLeftChanged"/> event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnRightToLeftChanged(EventArgs e)
		{
			base.OnRightToLeftChanged(e);
			// Mark CheckBoxArea to be recalculated in next OnPaint()
			_checkBoxArea = Rectangle.Empty;
		}

		private int SizeControlBasedOffOfText(int height, int newWidth)
		{
			// With no text the proposed height is returned unchanged, skipping the Graphics
			// creation.
			if (Text.Length == 0)
			{
				return height;
			}

			using (StringFormat stringFormat = new StringFormat())
			{
				using (Graphics graphics = CreateGraphics())
				{
					stringFormat.LineAlignment = StringAlignment.Center;
					stringFormat.Trimming = StringTrimming.EllipsisCharacter;
					stringFormat.HotkeyPrefix = HotkeyPrefix.Show;

					if (RightToLeft == RightToLeft.Yes)
					{
						stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
					}

					// Determine text padding of CheckBox.
					int checkBoxTextPaddingLeft = ControlInfo.TextPadingLeft + 1;

					// Calculate Width
					int width = newWidth - checkBoxTextPaddingLeft;
					if (RightToLeft == RightToLeft.No)
					{
						width -= 10;
					}
					else
					{
						width -= 16;
					}

					// At least ControlInfo.Height; the extra pixel guards against rounding the
					// measured height down.
					height = Math.Max(Convert.ToInt32(graphics.MeasureString(Text, Font, width, stringFormat).Height) + 1, ControlInfo.Height);

				}
			}

			return height;
		}

		#endregion
	}
}
