using System;
using System.Windows.Forms;
using System.Resources;
using System.Drawing;


namespace C1.Framework
{
	/// <summary>
	/// Defines a panel that allows laying out child <see cref="Element"/>s in several ways.
	/// </summary>
	public class BasePanel : Element
	{
		/// <summary>
		/// Children of this panel.
		/// </summary>
		[CLSCompliant(false)]
		protected ElementList _children;
				
		/// <summary>
		/// Initializes a new instance of the <see cref="BasePanel"/> class using a <see cref="Style"/> to define its appearance.
		/// </summary>
		/// <param name="style">The <b>Style</b> to assign to the element.</param>
		public BasePanel(Style style)
		{
			Style = style;
			HitTestable = false;
			_children = new ElementList(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BasePanel"/> class.
		/// </summary>
		public BasePanel() : this((Style)null)
		{
		}

		/// <summary>
		/// Gets or sets the collection of child <see cref="Element"/> objects in the <see cref="Element"/>.
		/// </summary>
		public override ElementList Children
		{
			get
			{
				return _children;
			}
			set
			{
				if (value != Children)
				{
					if (value == null)
					{
						throw new ArgumentException("ElementList cannot be null.");
					}
					else if (value.Owner != this)
					{
						throw new ArgumentException("ElementList has invalid owner Element.");
					}
					_children = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Performs the layout of the <see cref="Element"/> and its <see cref="Element.Children"/>.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> object used for layout.</param>
		/// <remarks>
		/// Note that this method does nothing if the <see cref="Element.IsDirty"/> property is <b>false</b>,
		/// which is the default.  To force layout, call the <see cref="Element.SetDirty()"/> method before
		/// calling this method.
		/// </remarks>
		public override void Layout(Graphics g)
		{
			// The order matters: children get their sizes first, the panel is sized from them, and
			// alignment then uses the final panel size.
			if (IsDirty)
			{
				LayoutChildren(g);
				SizeToContent(g, true);
				AlignChildren(g);

				SetDirty(false);
			}
		}

		/// <summary>
		/// Resizes the BasePanel element to fit the parent.
		/// </summary>
		protected void SizeToParent()
		{
			if (AutoSize && Parent != null)
			{
				Rectangle pcbounds = Parent.ContentBounds;
				// Both notifications pass the bounds from before any change, so after a width and
				// height change the second call still reports the original bounds.
				Rectangle oldbounds = _bounds;
				if (AutoWidth && _bounds.Width != pcbounds.Width)
				{
					_bounds.Width = pcbounds.Width;
					OnBoundsChanged(oldbounds, _bounds);
				}
				if (AutoHeight && _bounds.Height != pcbounds.Height)
				{
					_bounds.Height = pcbounds.Height;
					OnBoundsChanged(oldbounds, _bounds);
				}
			}
		}
		
		/// <summary>
		/// Sets the bounds and lays out all the <see cref="Children"/> visible within this <see cref="Element"/>.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> object used for layout.</param>
		/// <remarks>This method is called from the <see cref="Layout"/> method.</remarks>
		protected virtual void LayoutChildren(Graphics g)
		{
			foreach (Element e in Children)
			{
				if (e.Visible)
				{
					e.Layout(g);
				}
			}
		}

		/// <summary>
		/// Resizes the <see cref="BasePanel"/> to fit the <see cref="Children"/> it contains.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> object used for layout.</param>
		/// <param name="updateChildren">True if children should be update their layouts.</param>
		protected virtual void SizeToContent(Graphics g, bool updateChildren)
		{
			if (AutoSize)
			{
				Size ps = Size.Empty;
				if (Children != null)
				{
					bool atLeastOneVisible = false;
					foreach (Element e in Children)
					{
						if (e.Visible)
						{
							Rectangle r = e.Bounds;
							// Extents are taken from the far edges of each visible child, so the
							// size covers any gap between the content origin and the first child.
							ps.Width = Math.Max(ps.Width, r.Right);
							ps.Height = Math.Max(ps.Height, r.Bottom);
							atLeastOneVisible = true;
						}
					}
					if (atLeastOneVisible)
					{
						Rectangle cb = ContentBounds;
						// Child bounds sit inside the content area, so the content origin is
						// subtracted. Example: content at X=4 with a child ending at 54 gives a
						// content width of 50. With no visible child the size stays empty.
						ps.Width	-= cb.X;
						ps.Height	-= cb.Y;
					}
				}
				SizeToContent(g, updateChildren, ps);
			}
		}

		/// <summary>
		/// Resizes the <see cref="BasePanel"/> to fit the <paramref name="size"/> passed in.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> object used for layout.</param>
		/// <param name="updateChildren">True if children should be update their layouts.</param>
		/// <param name="size">Content size of the <see cref="BasePanel"/>.</param>
		protected void SizeToContent(Graphics g, bool updateChildren, Size size)
		{
			if (AutoSize)
			{
				Rectangle r = new Rectangle(Point.Empty, size);
				// The content size grows by the style's padding, border and margin to give the
				// outer size of the panel.
				r = RenderStyle.Inflate(r);
				// Children are laid out again only when the size really changed and the caller
				// asked for it. Only visible children still marked dirty are visited.
				if (SetSizeToContent(r.Width, r.Height, updateChildren) && updateChildren)
				{
					foreach (Element e in Children)
					{
						if (e.Visible && e.IsDirty)
						{
							e.Layout(g);
						}
					}
				}
			}
		}

		/// <summary>
		/// Aligns all the <see cref="Children"/> visible within this <see cref="Element"/>.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> object used for layout.</param>
		/// <remarks>This method is called from the <see cref="Layout"/> method.</remarks>
		protected virtual void AlignChildren(Graphics g)
		{
		}

		/// <summary>
		/// Aligns the <see cref="Children"/> visible within this <see cref="Element"/> horizontally.
		/// </summary>
		/// <param name="r">Rectangle to align horizontally.</param>
		/// <param name="align">Alignment of the element children.</param>
		/// <param name="first">Index of the first child to align.</param>
		/// <param name="count">Count of children to align.</param>
		protected void AlignHorizontally(Rectangle r, Alignment align, int first, int count)
		{
			if (Children.Count > 0)
			{
				// Hidden children at the start of the range are skipped, so the aligned block
				// starts at the first visible child.
				while (count > 0 && !Children[first].Visible)
				{
					first++;
					count--;
				}
				if (count > 0)
				{
					// This cannot run past the start, because the child at index first is known to
					// be visible.
					while (!Children[first + count - 1].Visible)
					{
						count--;
					}
					// The count starts at one for the first visible child, which stays in place
					// under Spread.
					int visibleCount = 1; // for Spread alignment
					for (int j = 1; j < count; j++)
					{
						if (Children[first + j].Visible)
						{
							visibleCount++;
						}
					}
					Element e0 = Children[first];
					Element e1 = Children[first + count - 1];
					// The block's extent spans from the first to the last visible child, and only
					// the width beyond that extent is shared out.
					Rectangle r2 = Rectangle.Union(e0.Bounds, e1.Bounds);
					// Extra space is clamped at zero, so children that overflow are never pulled
					// back.
					int extraSpace = Math.Max(0, r.Width - r2.Width);
					int k = 0;
					// In right-to-left layout the same offsets are applied toward the left.
					if (!RightToLeft)
					{
						switch (align)
						{
							case Alignment.Far:
								Children.Offset(extraSpace, 0, first, count);
								break;
							case Alignment.Center:
								Children.Offset(extraSpace / 2, 0, first, count);
								break;
							case Alignment.Spread:
								for (int j = 1; j < count; j++)
								{
									Element e = Children[first + j];
									if (e.Visible)
									{
										// The offset grows in proportion to the index, with the
										// last child moved by the whole extra space. Example:
										// extra space 30 over four visible children gives offsets
										// 10, 20 and 30. Hidden children in between are skipped,
										// so the steps stay even when some are hidden.
										e.Offset(extraSpace * ++k / (visibleCount - 1), 0);
									}
								}
								break;
						}
					}
					else
					{
						switch (align)
						{
							case Alignment.Far:
								Children.Offset(-extraSpace, 0, first, count);
								break;
							case Alignment.Center:
								Children.Offset(-extraSpace / 2, 0, first, count);
								break;
							case Alignment.Spread:
								for (int j = 1; j < count; j++)
								{
									Element e = Children[first + j];
									if (e.Visible)
									{
										e.Offset(-extraSpace * ++k / (visibleCount - 1), 0);
									}
								}
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Aligns the <see cref="Children"/> visible within this <see cref="Element"/> vertically.
		/// </summary>
		/// <param name="r">Rectangle to align vertically.</param>
		/// <param name="align">Alignment of the element children.</param>
		/// <param name="first">Index of the first child to align.</param>
		/// <param name="count">Count of children to align.</param>
		protected void AlignVertically(Rectangle r, Alignment align, int first, int count)
		{
			if (Children.Count > 0)
			{
				while (count > 0 && !Children[first].Visible)
				{
					first++;
					count--;
				}
				if (count > 0)
				{
					while (!Children[first + count - 1].Visible)
					{
						count--;
					}
					int visibleCount = 1; // for Spread alignment
					for (int j = 1; j < count; j++)
					{
						if (Children[first + j].Visible)
						{
							visibleCount++;
						}
					}
					Element e0 = Children[first];
					Element e1 = Children[first + count - 1];
					Rectangle r2 = Rectangle.Union(e0.Bounds, e1.Bounds);
					// This mirrors the horizontal case, but without a right-to-left branch because
					// vertical order does not flip.
					int extraSpace = Math.Max(0, r.Height - r2.Height);
					int k = 0;
					switch (align)
					{
						case Alignment.Far:
							Children.Offset(0, extraSpace, first, count);
							break;
						case Alignment.Center:
							Children.Offset(0, extraSpace / 2, first, count);
							break;
						case Alignment.Spread:
							for (int j = 1; j < count; j++)
							{
								Element e = Children[first + j];
								if (e.Visible)
								{
									e.Offset(0, extraSpace * ++k / (visibleCount - 1));
								}
							}
							break;
					}
				}
			}
		}
	}
}
