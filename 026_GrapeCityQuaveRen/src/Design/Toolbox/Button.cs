/*
 * Button is a toolbox tool that lays out an optional image and its text inside the width the
 * parent offers, then paints them with a background that depends on its state. CalcSize does the
 * measuring. It picks the image, fills _imageBounds and _textBounds relative to the tool's own
 * top-left, and sets Size and the hit-test point. Draw and TextBounds only offset those stored
 * rectangles, so CalcSize must run before either of them. Changing an alignment makes the parent
 * lay out again. Save and Load add the three alignments after the base fields. LinkButton reuses
 * the same layout but draws no background and underlines its text on hover.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Drawing.Design;
using System;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
	[global::System.Serializable]
	class Button:Tool
	{
		#region private variables
		protected ImageAlignment _imageAlignment;
		protected StringAlignment _textAlignment;
		protected StringAlignment _textLineAlignment = StringAlignment.Center;
		/// <summary>
		/// Both rectangles are relative to the tool's own origin and are rebuilt on every CalcSize
		/// call; Draw and TextBounds shift them by the tool's position.
		/// </summary>
		protected RectangleF _imageBounds = RectangleF.Empty;
		protected RectangleF _textBounds = RectangleF.Empty;
		private ButtonStyle _style;
		private bool _isChecked;
		#endregion
		#region construction
		public Button()
		{
		}
		#endregion
		protected Button(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		#region accessor
		internal Image Image { get; set; }
		internal RectangleF ImageBounds => _imageBounds;
		internal RectangleF ButtonTextBounds => _textBounds;
		internal StringAlignment ButtonTextAlignment => _textAlignment;
		internal StringAlignment ButtonTextLineAlignment => _textLineAlignment;

		[Category("Behavior")]
		[DefaultValue(typeof(ImageAlignment), "Left")]
		public ImageAlignment ImageAlignment
		{
			get => _imageAlignment;
			set
			{
				if (_imageAlignment == value) return;

				_imageAlignment = value;
				// An alignment change alters sizes, so the whole parent is laid out and repainted;
				// with no parent the value is only stored.
				if(ParentControl == null) return;
				ParentControl.PerformLayout();
				ParentControl.Invalidate();
			}
		}

		[Category("Behavior")]
		[DefaultValue(typeof(StringAlignment), "Near")]
		public StringAlignment TextAlignment
		{
			get => _textAlignment;
			set
			{
				if (_textAlignment == value) return;

				_textAlignment = value;
				if(ParentControl == null) return;
				ParentControl.PerformLayout();
				ParentControl.Invalidate();
			}
		}

		[Category("Behavior")]
		[DefaultValue(typeof(StringAlignment), "Center")]
		public StringAlignment TextLineAlignment
		{
			get => _textLineAlignment;
			set
			{
				if (_textLineAlignment == value) return;

				_textLineAlignment = value;
				if(ParentControl == null) return;
				ParentControl.PerformLayout();
				ParentControl.Invalidate();
			}
		}

		[Category("Behavior")]
		[DefaultValue(typeof(ButtonStyle), "Normal")]
		public ButtonStyle ButtonStyle
		{
			get => _style ;
			set
			{
				if (_style == value) return;
				_style = value;
				// Only this tool's own rectangle is repainted; no relayout happens.
				Invalidate();
			}
		}

		[Category("Behavior")]
		[DefaultValue(false)]
		public bool Checked
		{
			get => _isChecked;
			set
			{
				// A disabled button ignores both checking and unchecking.
				if (!Enabled) return;

				// Checking needs a non-null Group. The group calls come before the equality test,
				// so setting true on a button that is already checked still clears the group and
				// reselects this tool.
				if (value)
				{
					Group.ClearChecked();
					Group.SetSelectedTool(this);
				}
				if (_isChecked == value) return;

				_isChecked = value;
				ParentControl?.Invalidate();
			}
		}

		internal override RectangleF TextBounds
		{
			get
			{
				// Converts the layout-relative text rectangle into the parent's coordinates by
				// adding Location.
				var bounds = ButtonTextBounds;
				bounds.Offset(Location);
				return bounds;
			}
		}
		#endregion
		#region methods
		internal override void Save(BinaryWriter writer)
		{
			// The field order must stay the same in Load: base fields first, then the three
			// alignment values as ints.
			base.Save(writer);
			writer.Write((int)_imageAlignment);
			writer.Write((int)_textAlignment);
			writer.Write((int)_textLineAlignment);
		}

		internal override void Load(BinaryReader reader)
		{
			base.Load(reader);
			_imageAlignment = (ImageAlignment)reader.ReadInt32();
			_textAlignment = (StringAlignment)reader.ReadInt32();
			_textLineAlignment = (StringAlignment)reader.ReadInt32();
		}

		public override Tool Clone()
		{
			// The copy has no ParentControl, so the ImageAlignment setter only stores its value.
			// Font and ForeColor are read through getters that fall back to the parent, so the
			// clone gets the resolved values explicitly. Checked and ButtonStyle are not copied.
			return new Button
			{
				Font = Font, 
				Enabled = Enabled, 
				Visible = Visible, 
				ForeColor = ForeColor,
				PressedColor = PressedColor, 
				HighLightColor = HighLightColor, 
				HorizontalPadding = HorizontalPadding, 
				VerticalPadding = VerticalPadding, 
				ImageAlignment = ImageAlignment,
				LargeImageId = LargeImageId,
				SmallImageId = SmallImageId, 
				Text = Text,
				_textAlignment = _textAlignment,
				_textLineAlignment = _textLineAlignment,
				FlatLook = FlatLook
			};
		}

		internal override SizeF CalcSize(Graphics graphics, RectangleF bounds)
		{
			// Clears the previous layout so stale rectangles or a stale image never survive into
			// this pass.
			SizeF size = SizeF.Empty;
			_imageBounds = RectangleF.Empty;
			_textBounds = RectangleF.Empty;
			Image = null;
			// ParentControl must be set here. The small image list is used only when the group
			// asks for it; with no group the large list is used.
			if (Group != null && Group.SmallImages)
			{
				Image = GetImage(ParentControl.SmallImages, SmallImageId);
			}
			else
			{
				Image = GetImage(ParentControl.LargeImages, LargeImageId);
			}
			if (Image != null)
			{
				// Inflate grows the box by 2 on every side around the origin. For example, a 16x16
				// image gives (-2,-2,20,20). Draw shrinks it by 2 again to find where the image
				// itself goes.
				_imageBounds.Size = Image.Size;
				_imageBounds.Inflate(2F, 2F);
			}
			SizeF proposedSize;
			using (var textFormat = (StringFormat)StringFormat.GenericDefault.Clone())
			{
				textFormat.LineAlignment = _textLineAlignment;
				textFormat.Alignment = _textAlignment;
				textFormat.FormatFlags = (StringFormatFlags)0;
				// An empty bounds measures the text with no width limit; otherwise the text wraps
				// within the width that is left over.
				if (Rectangle.Empty == bounds)
				{
					proposedSize = graphics.MeasureString(Text, Font);
				}
				else
					if (_imageAlignment == ImageAlignment.Bottom || _imageAlignment == ImageAlignment.Top)
					{
						// When the image is above or below the text, the text gets the full width,
						// minus the scrollbar width when the scroll button shows.
						proposedSize = graphics.MeasureString(Text, Font,
																(int)bounds.Width - (ScrollButtonVisible ? SystemInformation.VerticalScrollBarWidth : 0),
															   textFormat);
					}
					else
					{
						// When the image is beside the text, the width left for it is reduced by
						// the image, three paddings and the scrollbar. Example: 200 - ((16 + 2) +
						// 4 + 0) = 178 with a 16 px image, padding 2 and no scrollbar.
						proposedSize = graphics.MeasureString(Text, Font,
												(int)bounds.Width - ((Image != null ? Image.Width + HorizontalPadding : 0)
													+ (2 * HorizontalPadding) + (ScrollButtonVisible ? SystemInformation.VerticalScrollBarWidth : 0)),
												textFormat);
					}

			}
		// Only the size is set here; each alignment case below places the text by moving its
		// rectangle.
		_textBounds.Size = proposedSize;
			switch (_imageAlignment)
			{
				case ImageAlignment.Left:
					// Left layout: the width is image plus padding plus text plus two paddings,
					// but never less than the width offered. The height is the taller of text and
					// image plus vertical padding on both sides.
					size.Width = (Image != null ? Image.Width + HorizontalPadding : 0) + _textBounds.Width + (2 * HorizontalPadding);
					size.Width = System.Math.Max(size.Width, bounds.Width - (ScrollButtonVisible ? SystemInformation.VerticalScrollBarWidth : 0));
					size.Height = System.Math.Max(_textBounds.Height, Image != null ? Image.Height : 0) + (2 * VerticalPadding);
					// With a 16 px image and padding 2, the box moves from (-2,-2) to (0,0), so
					// the text starts at 20 + 2 = 22. Without an image the box is empty and the
					// text starts at the padding.
					_imageBounds.Offset(HorizontalPadding, VerticalPadding);
					_textBounds.Offset(_imageBounds.Width + HorizontalPadding, VerticalPadding);
					_textBounds.Height = System.Math.Max(_textBounds.Height, _imageBounds.Height);

					// PointHitTest is relative here; the Location setter adds the tool position to
					// it later.
					PointHitTest = _imageBounds.Location;
					switch (_textAlignment)
					{
						case StringAlignment.Near:

							SizeHitTest = new SizeF(proposedSize.Width + _imageBounds.Width + HorizontalPadding,
																		 _textBounds.Height);
							break;
						case StringAlignment.Center:
							var offset = ((_textBounds.Width) - proposedSize.Width) / 2F;
							var start = offset + proposedSize.Width;

							SizeHitTest = new SizeF(start + _imageBounds.Width + HorizontalPadding,
												_textBounds.Height);
							break;
						case StringAlignment.Far:
							SizeHitTest = size;
							break;
					}
					break;
				// Top layout: the height stacks text and image with three vertical paddings
				// (above, between, below). The image is centred across the final width.
				case ImageAlignment.Top:
					size.Width = System.Math.Max(Image != null ? Image.Width + HorizontalPadding : 0,
												_textBounds.Width + (2 * HorizontalPadding));
					size.Width = System.Math.Max(size.Width, bounds.Width - (ScrollButtonVisible ? SystemInformation.VerticalScrollBarWidth : 0));
					size.Height = _textBounds.Height + ((Image != null ? Image.Height : 0)) + 3 * VerticalPadding;

					_imageBounds.X = (size.Width - _imageBounds.Width) / 2;
					_imageBounds.Y = VerticalPadding;
					_textBounds.Width = size.Width;
					// The image height here includes the 4 px inflation, so the text starts below
					// the inflated box plus two paddings.
					_textBounds.Y += _imageBounds.Height + 2 * VerticalPadding;

					var x = _imageBounds.X;
					var y = VerticalPadding;
					var width = _imageBounds.Width;
					var height = size.Height;

					// The hit-test x and width are chosen from where the aligned text starts
					// compared with the image, so the area covers both.
					switch (_textAlignment)
					{
						case StringAlignment.Near:
							x = HorizontalPadding;
							if (x + proposedSize.Width > _imageBounds.Right)
							{
								width = proposedSize.Width;
							}
							else
							{
								width = _imageBounds.Right - x;
							}
							break;
						case StringAlignment.Center:
							var center = (size.Width - proposedSize.Width) / 2;
							if (center < x)
							{
								x = center;
								width = proposedSize.Width;
							}
							break;
						case StringAlignment.Far:
							var far = (size.Width - HorizontalPadding - proposedSize.Width);
							if (far < x)
							{
								x = far;
							}
							width = size.Width - x;
							break;
					}

					SizeHitTest = new SizeF(width, height);
					PointHitTest = new PointF(x, y);
					break;
				case ImageAlignment.Right:
					size.Width = (Image != null ? Image.Width + HorizontalPadding : 0) + _textBounds.Width + (2 * HorizontalPadding);
					size.Width = System.Math.Max(size.Width, bounds.Width- (ScrollButtonVisible?SystemInformation.VerticalScrollBarWidth:0));
					size.Height = System.Math.Max(_textBounds.Height, Image != null ? Image.Height : 0) + (2 * VerticalPadding);

					// The image is placed from the right edge of the offered bounds, not of the
					// computed size. For example, a bounds right of 200, a 20 px box and padding 2
					// give X = 200 - 23 = 177.
					_imageBounds.X = bounds.Right;
					_imageBounds.Offset(-(HorizontalPadding + _imageBounds.Width + 1), VerticalPadding);
					// The text rectangle spans the full width starting at the left padding; the
					// image sits over its right end.
					_textBounds.X = HorizontalPadding;
					_textBounds.Y = VerticalPadding;
					_textBounds.Height = Math.Max(_textBounds.Height, _imageBounds.Height);
					_textBounds.Width = size.Width;

					switch (_textAlignment)
					{
						case StringAlignment.Near:
							SizeHitTest = size;
							PointHitTest = new PointF(HorizontalPadding, VerticalPadding);
							break;
						case StringAlignment.Center:
							// The centred text ends at half the leftover space plus the text
							// width; image and padding are added, and the hit area is anchored to
							// the right edge.
							width = ((_textBounds.Width) - proposedSize.Width) / 2F +
									 proposedSize.Width + _imageBounds.Width + HorizontalPadding;
							height = _textBounds.Height;
							SizeHitTest = new SizeF(width, height);
							PointHitTest = new PointF(size.Width - width, VerticalPadding);
							break;
						case StringAlignment.Far:
							width = proposedSize.Width + _imageBounds.Width + HorizontalPadding;
							SizeHitTest = new SizeF(width, _textBounds.Height);
							PointHitTest = new PointF(size.Width - width, VerticalPadding);
							break;
					}
					break;
				// Bottom layout mirrors Top: the text comes first at the top padding, and the
				// image goes below it after two paddings.
				case ImageAlignment.Bottom:
					size.Width = System.Math.Max(Image != null ? Image.Width + HorizontalPadding : 0, _textBounds.Width + (2 * HorizontalPadding));
					size.Width = System.Math.Max(size.Width, bounds.Width - (ScrollButtonVisible ? SystemInformation.VerticalScrollBarWidth : 0));
					size.Height = _textBounds.Height + (Image != null ? Image.Height : 0) + 3 * VerticalPadding;

					_imageBounds.X = (size.Width - _imageBounds.Width) / 2;
					_imageBounds.Y = _textBounds.Height + 2 * VerticalPadding;
					_textBounds.Width = size.Width;
					_textBounds.Y = VerticalPadding;

					x = _imageBounds.X;
					y = VerticalPadding;
					width = _imageBounds.Width;
					height = size.Height;

					switch (_textAlignment)
					{
						case StringAlignment.Near:
							x = HorizontalPadding;
							if (x + proposedSize.Width > _imageBounds.Right)
							{
								width = proposedSize.Width;
							}
							else
							{
								width = _imageBounds.Right - x;
							}
							break;
						case StringAlignment.Center:
							var center = (size.Width - proposedSize.Width) / 2;
							if (center < x)
							{
								x = center;
								width = proposedSize.Width;
							}
							break;
						case StringAlignment.Far:
							var far = (size.Width - HorizontalPadding - proposedSize.Width);
							if (far < x)
							{
								x = far;
							}
							width = size.Width - x;
							break;
					}

					SizeHitTest = new SizeF(width, height);
					PointHitTest = new PointF(x, y);
					break;

			}
			Size = size;
			// After every alignment case the hit-test size ends up as the full tool size; only the
			// PointHitTest chosen by the case remains.
			SizeHitTest = size;
			return Size;
		}

		internal override void Draw(Graphics graphics, PointF location)
		{
			// Drawing stops early when the tool's rectangle falls outside the visible clip region.
			var bounds = Bounds;
			bounds.Offset(location);
			if (!graphics.IsVisible(bounds)) return;

			var imageBounds = _imageBounds;
			var textBounds = _textBounds;
			imageBounds.Offset(bounds.Location);
			textBounds.Offset(bounds.Location);

			// Checked and Pressed use the same dark fill, with Checked taking priority; the hover
			// fill applies only when neither is set.
			if (Checked)
			{
				graphics.FillRectangle(SystemBrushes.ControlDark, Rectangle.Round(bounds));
			}
			else if (Pressed)
			{
				graphics.FillRectangle(SystemBrushes.ControlDark, Rectangle.Round(bounds));
			}
			else if (Hover)
			{
				graphics.FillRectangle(SystemBrushes.ControlLightLight, Rectangle.Round(bounds));
			}
			if (Image != null)
			{
				// Undoes the 2 px layout inflation so the image is drawn at its real position,
				// rounded to whole pixels.
				imageBounds.Inflate(-2F, -2F);
				var point = new Point((int)Math.Round(imageBounds.Left), (int)Math.Round(imageBounds.Top));
				if (Enabled)
				{
					graphics.DrawImage(Image, point);
				}
				else
				{
					ControlPaint.DrawImageDisabled(graphics, Image, point.X, point.Y, Color.Transparent);
				}
			}
			using (var textFormat = (StringFormat)StringFormat.GenericDefault.Clone())
			{
				textFormat.LineAlignment = _textLineAlignment;
				textFormat.Alignment = _textAlignment;
				textFormat.FormatFlags = (StringFormatFlags)0;
				// The text rectangle is widened to the right edge of the tool, so alignment works
				// across the whole remaining width.
				textBounds.Width = bounds.Width + bounds.X - textBounds.X;
				using (var brush = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
				{
					graphics.DrawString(Text, Font, brush, textBounds, textFormat);
				}
			}
		}
		#endregion
		protected static Image GetImage(ImageList list, int index)
		{
			// A negative id (the default is -1), an out-of-range id or a missing list all mean no
			// image.
			if (list == null || index < 0 || index >= list.Images.Count) return null;
			return list.Images[index];
		}
	} //end of Button class

	[global::System.Serializable]
	class LinkButton : Button
	{
		public LinkButton() {}
		protected LinkButton(SerializationInfo info, StreamingContext context) : base(info, context)
		{}

		public string Url { get; set; }
		/// <summary>
		/// Uses the same layout as Button but paints no checked, pressed or hover background.
		/// </summary>
		internal override void Draw(Graphics graphics, PointF location)
		{
			var bounds = Bounds;
			bounds.Offset(location);
			if (!graphics.IsVisible(bounds)) return;

			var imageBounds = ImageBounds;
			var textBounds = ButtonTextBounds;
			imageBounds.Offset(bounds.Location);
			textBounds.Offset(bounds.Location);

			if (Image != null)
			{
				imageBounds.Inflate(-2F, -2F);
				if (Enabled)
				{
					// The image is drawn scaled into the de-inflated rectangle rather than at a
					// point.
					graphics.DrawImage(Image, imageBounds);
				}
				else
				{
					ControlPaint.DrawImageDisabled(graphics, Image, (int)imageBounds.Left, (int)imageBounds.Top, Color.Transparent);
				}
			}
			using (var textFormat = (StringFormat)StringFormat.GenericDefault.Clone())
			{
				textFormat.LineAlignment = ButtonTextLineAlignment;
				textFormat.Alignment = ButtonTextAlignment;
				textFormat.FormatFlags = (StringFormatFlags)0;
				using (var brush = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
				{
					// On hover a temporary underlined copy of the font is made and disposed after
					// a single draw.
					if (Hover)
					{
						using (var underline = new Font(Font, FontStyle.Underline))
						{
							graphics.DrawString(Text, underline, brush, textBounds, textFormat);
						}
					}
					else
					{
						graphics.DrawString(Text, Font, brush, textBounds, textFormat);
					}
				}
			}
		}
	}// end of LinkButton class
}
