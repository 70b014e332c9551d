using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Drawing;


namespace C1.Framework
{
	/// <summary>
	/// Defines an area within which you can position child <see cref="Element"/>s either
	/// horizontally or vertically.
	/// </summary>
	/// <remarks>
	/// <para>The <see cref="DockPanel"/> lets you lay out the child elements within it by anchoring
	/// each element with a <see cref="DockStyle"/>. It is more flexible than the other panels used for
	/// laying out elements in that you can have multiple dock panels within each other, each with a different
	/// layout.</para>
	/// </remarks>
	public class DockPanel : BasePanel
	{
		/// <summary>
		/// Docking stated for each child element.
		/// </summary>
		[CLSCompliant(false)]
		protected Hashtable _dock = new Hashtable();

		/// <summary>
		/// Initializes a new instance of the <see cref="DockPanel"/> class using a <see cref="Style"/> to define its appearance.
		/// </summary>
		/// <param name="style">The <b>Style</b> to assign to the element.</param>
		public DockPanel(Style style) : base(style)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DockPanel"/> class.
		/// </summary>
		public DockPanel() : this((Style)null)
		{
		}

		/// <summary>
		/// Adds a child element to the panel with the given <see cref="DockStyle"/>.
		/// </summary>
		/// <param name="e">The child element to add.</param>
		/// <param name="dock">The <see cref="DockStyle"/> to use for the child when this panel
		/// is layed out.</param>
		public void AddChild(Element e, DockStyle dock)
		{
			Children.Add(e);
			SetDock(e, dock);
		}

		/// <summary>
		/// Sets the <see cref="DockStyle"/> on the given child element.
		/// </summary>
		/// <param name="e">The <see cref="Element"/> to change the dock style for.</param>
		/// <param name="dock">The new <see cref="DockStyle"/> for the child.</param>
		public void SetDock(Element e, DockStyle dock)
		{
			// Docking can only be set on a child, so a table entry always belongs to a current
			// child.
			if (e.Parent != this)
			{
				throw new ArgumentException("Element is not a child of this DockPanel.");
			}
			// Fill is stored as no entry, because GetDock treats a missing entry as Fill. This
			// keeps the table limited to edge-docked children.
			if (dock == DockStyle.Fill)
			{
				if (_dock.ContainsKey(e))
				{
					_dock.Remove(e);
				}
			}
			else
			{
				_dock[e] = dock;
			}
			SetDirty();
		}

		/// <summary>
		/// Gets the current <see cref="DockStyle"/> for the given child element.
		/// </summary>
		/// <param name="e">The child element to query for its <see cref="DockStyle"/>.</param>
		/// <returns>The <see cref="DockStyle"/> for the given child element.</returns>
		public DockStyle GetDock(Element e)
		{
			Object style = _dock[e];
			if (style != null)
			{
				return (DockStyle)style;
			}
			return DockStyle.Fill;
		}

		/// <summary>
		/// Returns a cloned instance of the <see cref="Element"/>.
		/// </summary>
		/// <returns>A clone of this <see cref="Element"/>.</returns>
		/// <remarks>
		/// The cloned <see cref="Element"/> is a deep copy of all the children of this
		/// <see cref="Element"/> as well.
		/// </remarks>
		public override Element Clone()
		{
			DockPanel de = (DockPanel)base.Clone();
			// The clone starts with a new table, so it never shares entries keyed by this panel's
			// children. The styles are copied by index onto the cloned children.
			de._dock = new Hashtable();
			for (int i = 0; i < Children.Count; i++)
			{
				DockStyle ds = GetDock(Children[i]);
				de.SetDock( de.Children[i], ds );
			}
			return de;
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
			if (IsDirty)
			{
				// The panel first stretches to its parent, and the children are then docked within
				// that size.
				SizeToParent();
				LayoutChildren(g);
				SetDirty(false);
			}
		}

		/// <summary>
		/// Sets the bounds and lays out all the <see cref="Element.Children"/> visible within this <see cref="Element"/>.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> object used for layout.</param>
		/// <remarks>This method is called from the <see cref="Layout"/> method.</remarks>
		protected override void LayoutChildren(Graphics g)
		{
			Size ps = Size.Empty;
			// The content size is built up in reverse order. Each edge-docked child adds its
			// thickness on its own axis and widens the other axis to the largest child. Example:
			// Top of height 20 over Fill of 100x80 gives 100x100.
			for (int i = Children.Count - 1; i >= 0; i--)
			{
				Element e = Children[i];
				if (e.Visible)
				{
					// Auto-sized children are always measured again, because their content may
					// have changed.
					if (e.AutoSize)
					{
						e.SetDirty();
					}
					if (e.IsDirty)
					{
						e.Layout(g);
					}
					switch (GetDock(e))
					{
						case DockStyle.Bottom:
						case DockStyle.Top:
							ps.Height += e.Height;
							ps.Width = Math.Max(ps.Width, e.Width);
							break;
						case DockStyle.Left:
						case DockStyle.Right:
							ps.Width += e.Width;
							ps.Height = Math.Max(ps.Height, e.Height);
							break;
						case DockStyle.Fill:
							ps.Width = Math.Max(ps.Width, e.Width);
							ps.Height = Math.Max(ps.Height, e.Height);
							break;
					}
				}
			}
			// The children are not laid out again here, because they are placed right after this.
			SizeToContent(g, false, ps);
			Rectangle r = ContentBounds;
			foreach (Element e in Children)
			{
				if (e.Visible)
				{
					Rectangle br = r;
					// A child is clipped to the space that is left, so later children can shrink
					// to zero without the remaining area going negative.
					int height = Math.Min(e.Height, r.Height);
					int width = Math.Min(e.Width, r.Width);
					DockStyle style = GetDock(e);

					// Left and right swap in right-to-left layout. Top and bottom stay as they
					// are.
					if (RightToLeft)
					{
						if (style == DockStyle.Left)
						{
							style = DockStyle.Right;
						}
						else if (style == DockStyle.Right)
						{
							style = DockStyle.Left;
						}
					}

					switch (style)
					{
						case DockStyle.Fill:
							// Fill children are placed only after every edge child has taken its
							// share.
							continue;
						case DockStyle.Top:
							br.Height = height;
							r.Y		   += height;
							r.Height   -= height;
							break;
						case DockStyle.Bottom:
							br.Y	   = r.Bottom - height;
							br.Height  = height;
							r.Height   -= height;
							break;
						case DockStyle.Left:
							br.Width	= width;
							r.X			+= width;
							r.Width		-= width;
							break;
						case DockStyle.Right:
							br.X		= r.Right - width;
							br.Width	= width;
							r.Width		-= width;
							break;
					}
					e.SetBounds(g, br);
				}
			}
			foreach (Element e in Children)
			{
				if (e.Visible && GetDock(e) == DockStyle.Fill)
				{
					// Every Fill child gets the same remaining rectangle, so several Fill children
					// overlap.
					e.SetBounds(g, r);
				}
			}
		}
	}
}
