using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>
	/// <c>StackPanel</c> represents a panel that positions its
	/// children in a linear horizontal or vertical stack.
	/// <seealso cref="BasePanel"/>
	/// </summary>
	public class StackPanel : BasePanel
	{
		/// <summary>
		/// Initializes a new instance of the <c>StackPanel</c> class.
		/// </summary>
		/// <param name="style">Element style.</param>
		/// <param name="horizontal">True if is "horizontal" stack panel.</param>
		public StackPanel(Style style, bool horizontal)
		{
			this.Style = style;
			this.SetFlags(ElementFlags.Horizontal, horizontal);
		}

		/// <summary>
		/// Initializes a new instance of the <c>StackPanel</c> class.
		/// </summary>
		/// <param name="horizontal">True if is "horizontal" stack panel.</param>
		public StackPanel(bool horizontal) : this(null, horizontal)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <c>StackPanel</c> class.
		/// </summary>
		/// <param name="style">Element style.</param>
		public StackPanel(Style style) : this(style, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <c>StackPanel</c> class.
		/// </summary>
		public StackPanel() : this(null, false)
		{
		}

		/// <summary>
		/// Sets positioning of child elements.
		/// <seealso cref="System.Windows.Forms.Orientation"/>
		/// </summary>
		public Orientation Orientation
		{
			get { return this.GetFlags(ElementFlags.Horizontal) ? Orientation.Horizontal : Orientation.Vertical; }
			// Layout is marked dirty only when the flag really changes.
			set { if(this.SetFlags(ElementFlags.Horizontal, value == Orientation.Horizontal)) SetDirty(); }
		}

		#region Layout and Alignment
		/// <summary>
		/// Performs layout and alignment of the panel and its children.
		/// </summary>
		/// <param name="g">Graphics context for alignment calculations.</param>
		public override void Layout(Graphics g)
		{
			if(!IsDirty)
				return;
			LayoutChildren(g);
			AlignChildren(g);
			SetDirty(false);
		}

		/// <summary>
		/// Performs layout of children in the same css direction.
		/// </summary>
		/// <param name="g">Graphics context.</param>
		protected override void LayoutChildren(Graphics g)
		{
			Rectangle cr = this.ContentBounds;
			Point p = cr.Location;
			Size sz = Size.Empty;

			Style s = this.RenderStyle;
			int spacingX = s.ChildSpacing.Width;
			int spacingY = s.ChildSpacing.Height;

			bool horz = GetFlags(ElementFlags.Horizontal);
			// need to mark children dirty to calculate in alignment
			if(horz && s.VerticalAlignment == Alignment.Spread || !horz && s.HorizontalAlignment == Alignment.Spread)
			{
				foreach(Element e in Children)
					e.SetFlags(ElementFlags.Dirty, true);
			}
			bool allzero = true;

			if(!RightToLeft)
			{
				foreach(Element e in Children)
				{
					if(e.Visible)
					{
						if(e.IsDirty)
						{
							bool changeAutoProp = false;
							if(horz && s.VerticalAlignment == Alignment.Spread)
							{
								// An auto-height child in a fixed-height panel is laid out at the
								// panel height. Its AutoHeight flag is then set back, with the
								// last argument false, so this does not mark it dirty.
								if(!AutoHeight && e.AutoHeight)
								{
									changeAutoProp = true;
									e.Height = cr.Height;
								}
								e.Layout(g);
								if(changeAutoProp)
									e.SetFlags(ElementFlags.AutoHeight, true, false);
							}
							else if(!horz && s.HorizontalAlignment == Alignment.Spread)
							{
								if(!AutoWidth && e.AutoWidth)
								{
									changeAutoProp = true;
									e.Width = cr.Width;
								}
								e.Layout(g);
								if(changeAutoProp)
									e.SetFlags(ElementFlags.AutoWidth, true, false);
							}
							else
								e.Layout(g);
						}

						// measure and position child
						e.Location = p;
						// Children with zero size along the stack axis take no spacing, so
						// hidden-looking children do not leave gaps.
						if(horz)
						{
							if(e.Width > 0)
							{
								allzero = false;
								p.X += e.Width + spacingX;
							}
							if(e.Height > sz.Height) sz.Height = e.Height;
						}
						else
						{
							if(e.Height > 0)
							{
								allzero = false;
								p.Y += e.Height + spacingY;
							}
							if(e.Width > sz.Width) sz.Width = e.Width;
						}
					}
				}

				if(horz)
				{
					// The spacing added after the last child is taken back; if all were zero none
					// was added.
					if(!allzero) p.X -= spacingX;

					// expand width if auto
					sz.Width = p.X - cr.X;
				}
				else
				{
					if(!allzero) p.Y -= spacingY;

					// expand height if auto
					sz.Height = p.Y - cr.Y;
				}
			}
			else
			{
				// RTL
				p.X += cr.Width;

				int refX = p.X;
				foreach(Element e in Children)
				{
					if(e.Visible)
					{
						if(e.IsDirty)
						{
							bool changeAutoProp = false;
							if(horz && s.VerticalAlignment == Alignment.Spread)
							{
								if(!AutoHeight && e.AutoHeight)
								{
									changeAutoProp = true;
									e.Height = cr.Height;
								}
								e.Layout(g);
								if(changeAutoProp)
									e.SetFlags(ElementFlags.AutoHeight, true, false);
							}
							else if(!horz && s.HorizontalAlignment == Alignment.Spread)
							{
								if(!AutoWidth && e.AutoWidth)
								{
									changeAutoProp = true;
									e.Width = cr.Width;
								}
								e.Layout(g);
								if(changeAutoProp)
									e.SetFlags(ElementFlags.AutoWidth, true, false);
							}
							else
								e.Layout(g);
						}

						// measure and position child
						int left = p.X - e.Width;
						e.Location = new Point(left, p.Y);

						// refX tracks the leftmost edge reached, used below to shift an auto-width
						// panel so its content starts at the left of the content area.
						if(left < refX)
							refX = left;

						if(horz)
						{
							if(e.Width > 0)
							{
								allzero = false;
								p.X -= e.Width + spacingX;
							}
							if(e.Height > sz.Height) sz.Height = e.Height;
						}
						else
						{
							if(e.Height > 0)
							{
								allzero = false;
								p.Y += e.Height + spacingY;
							}
							if(e.Width > sz.Width) sz.Width = e.Width;
						}
					}
				}

				if(horz)
				{
					// In RTL the extra spacing lies on the left, so it is added back before the
					// width is taken from the right edge.
					if(!allzero) p.X += spacingX;

					// expand width if auto
					sz.Width = cr.Right - p.X;
				}
				else
				{
					if(!allzero) p.Y -= spacingY;

					// expand height if auto
					sz.Height = p.Y - cr.Y;
				}

				if((AutoWidth))
				{
					int refDiff = (cr.X - refX);
					if(refDiff != 0)
					{
						foreach(Element e in Children)
						{
							if(e.Visible)
								e.Location = new Point(e.Left + refDiff, e.Top);
						}
					}
				}
			}

			SizeToContent(g, false, sz);
		}

		/// <summary>
		/// Aligns children according to the panel's style.
		/// </summary>
		/// <param name="g">Graphics context.</param>
		protected override void AlignChildren(Graphics g)
		{
			if(!this.HasChildren)
				return;

			Style s = this.RenderStyle;
			Rectangle cr = this.ContentBounds;
			bool rtl = this.RightToLeft;

			if(GetFlags(ElementFlags.Horizontal))
			{
				// vertical alignment
				Alignment valign = s.VerticalAlignment;
				if(valign != Alignment.Default && valign != Alignment.Near)
				{
					if(valign == Alignment.Spread)
						StretchChildren(g, false);
					else
					{
						for(int i = 0; i < Children.Count; i++)
							AlignVertically(cr, valign, i, 1);
					}
				}

				// horizontal alignment
				Alignment halign = s.HorizontalAlignment;
				if(halign != Alignment.Default && halign != Alignment.Near)
				{
					// Horizontal Spread stretches only a lone child; with more, Spread goes to
					// AlignHorizontally.
					if(halign == Alignment.Spread && Children.Count == 1)
						StretchChildren(g, true);
					else
						AlignHorizontally(cr, halign, 0, Children.Count);
				}
			}
			else
			{
				// horizontal alignment
				Alignment halign = s.HorizontalAlignment;
				if(halign != Alignment.Default && halign != Alignment.Near)
				{
					if(halign == Alignment.Spread)
						StretchChildren(g, true);
					else
					{
						for(int i = 0; i < Children.Count; i++)
							AlignHorizontally(cr, halign, i, 1);
					}
				}

				// vertical alignment
				Alignment valign = s.VerticalAlignment;
				if(valign != Alignment.Default && valign != Alignment.Near)
				{
					if(valign == Alignment.Spread && Children.Count == 1)
						StretchChildren(g, false);
					else
						AlignVertically(cr, valign, 0, Children.Count);
				}
			}
		}

		/// <summary>
		/// Called if Spread flow is on to to make all children the width of panel.
		/// </summary>
		/// <param name="g">Graphics context.</param>
		/// <param name="width">Should children be stretched as "width" or "height"?</param>
		private void StretchChildren(Graphics g, bool width)
		{
			// stretch every child to width of panel
			Size sz = this.ContentBounds.Size;
			bool rtl = this.RightToLeft;
			foreach(Element e in this.Children)
			{
				if(e.Visible)
				{
					Rectangle r = e.Bounds;
					if(!width)
						r.Height = sz.Height;
					else
					{
						if(!rtl)
							r.Width = sz.Width;
						else
						{
							// In RTL the child grows to the left, so its right edge stays put.
							int diff = sz.Width - r.Width;
							r.Width += diff;
							r.X -= diff;
						}
					}
					e.SetBounds(g, r);
				}
			}
		}
		#endregion
	}
	/// <summary>
	/// <c>RowPanel</c> represents a <c>StackPanel</c> with a horizontal
	/// direction of children.
	/// </summary>
	internal class RowPanel : StackPanel
	{
		/// <summary>
		/// Initializes a new instance of the <c>RowPanel</c> class.
		/// </summary>
		/// <param name="style">Element style.</param>
		public RowPanel(Style style)
			: base(style, true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <c>RowPanel</c> class.
		/// </summary>
		public RowPanel() : this(null)
		{
		}
	}
	/// <summary>
	/// <c>ColumnPanel</c> represents a <c>StackPanel</c> with a vertical
	/// direction of children.
	/// </summary>
	internal class ColumnPanel : StackPanel
	{
		/// <summary>
		/// Initializes a new instance of the <c>ColumnPanel</c> class.
		/// </summary>
		/// <param name="style">Element style.</param>
		public ColumnPanel(Style style)
			: base(style, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <c>ColumnPanel</c> class.
		/// </summary>
		public ColumnPanel() : this(null)
		{
		}
	}
}
