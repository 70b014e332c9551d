/*
 * Keeps the child elements of a layout tree and lays them out in flowing rows or columns.
 * ElementList is the child collection: every insert, replace or remove changes the moved element's
 * parent to or from the list's owner, and marks the owner dirty through OnListChanged. FlowPanel
 * reads its children from that list. LayoutChildren places children in lines that wrap when the
 * next child would pass the content edge, and can run right to left. AlignChildren then finds the
 * lines again from the placed positions and aligns each one.
 */
namespace C1.Framework;

public class ElementList : System.Collections.ArrayList {
	private Element owner;

	public ElementList(Element owner) {
		this.owner = owner;
	}

	public Element Owner {
		get {
			return owner;
		}
	}

	public void Offset(int x, int y) {
		Offset(x, y, 0, Count);
	}

	public void Offset(int x, int y, int first, int count) {
		for (int i = 0; i < count; i++) {
			this[first + i].Offset(x, y);
		}
	}

	/// <summary>
	/// Depth-first search over the inclusive index range from..to. An element is tested before its
	/// own children. Its children are still searched when it fails the visible, enabled or
	/// focusable test.
	/// </summary>
	internal Element FindFocusableForward(int from, int to, bool tabStopOnly, bool recurse) {
		for (int i = from; i <= to; i++) {
			Element element = this[i];
			if (element != null) {
				if (element.Visible && element.Enabled && element.Focusable) {
					if (!tabStopOnly || element.GetFlags(Element.ElementFlags.TabStop)) {
						return element;
					}
				}

				if (recurse && element.HasChildren) {
					element = element.Children.FindFocusableForward(0, element.Children.Count - 1, tabStopOnly, true);
					if (element != null) {
						return element;
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Mirrors FindFocusableForward, walking from down to to and each child list from its last
	/// index. A parent is still tested before its children.
	/// </summary>
	internal Element FindFocusableBackward(int from, int to, bool tabStopOnly, bool recurse) {
		for (int i = from; i >= to; i--) {
			Element element = this[i];
			if (element != null) {
				if (element.Visible && element.Enabled && element.Focusable) {
					if (!tabStopOnly || element.GetFlags(Element.ElementFlags.TabStop)) {
						return element;
					}
				}

				if (recurse && element.HasChildren) {
					element = element.Children.FindFocusableBackward(element.Children.Count - 1, 0, tabStopOnly, true);
					if (element != null) {
						return element;
					}
				}
			}
		}

		return null;
	}

	protected virtual void OnListChanged() {
		owner.SetDirty();
	}

	/// <summary>
	/// The setter compares references, so assigning the element already in the slot does not
	/// re-parent it or mark the owner dirty. A replaced element is detached before the new one is
	/// attached.
	/// </summary>
	public Element this[int index] {
		get {
			return (Element)base[index];
		}
		set {
			Element old = (Element)base[index];
			if ((object)value != (object)old) {
				if (old != null) {
					old.SetParent(null);
				}

				base[index] = (object)value;
				if (value != null) {
					value.SetParent(owner);
				}

				OnListChanged();
			}
		}
	}

	/// <summary>
	/// Routes through Insert so the new element is parented and the owner is marked dirty exactly
	/// once.
	/// </summary>
	public override int Add(object value) {
		int index = Count;
		Insert(index, value);
		return index;
	}

	public override void Insert(int index, object value) {
		Element element = (Element)value;
		if (element != null) {
			element.SetParent(owner);
		}

		base.Insert(index, (object)element);
		OnListChanged();
	}

	/// <summary>
	/// Every item in c must be an Element or null, because the foreach casts each one. Parents are
	/// set before the items enter the list.
	/// </summary>
	public override void InsertRange(int index, System.Collections.ICollection c) {
		foreach (Element element in c) {
			if (element != null) {
				element.SetParent(owner);
			}
		}

		base.InsertRange(index, c);
		OnListChanged();
	}

	public override void RemoveAt(int index) {
		this[index]?.SetParent(null);
		base.RemoveAt(index);
		OnListChanged();
	}

	/// <summary>
	/// Each call removes at the same index because later items shift down. Every removed element is
	/// detached, and the owner is marked dirty once per element.
	/// </summary>
	public override void RemoveRange(int index, int count) {
		for (int i = 0; i < count; i++) {
			RemoveAt(index);
		}
	}

	/// <summary>
	/// Reordering keeps each element's parent, so only the dirty notification is needed.
	/// </summary>
	public override void Reverse(int index, int count) {
		base.Reverse(index, count);
		OnListChanged();
	}

	public override void Reverse() {
		base.Reverse();
		OnListChanged();
	}

	/// <summary>
	/// Detaches every element before the backing store is emptied, while the items can still be
	/// reached.
	/// </summary>
	public override void Clear() {
		foreach (object item in this) {
			((Element)item)?.SetParent(null);
		}

		base.Clear();
		OnListChanged();
	}

	public Element Last {
		get {
			if (Count <= 0) {
				return null;
			}

			return this[Count - 1];
		}
		// Needs at least one item, because it writes the slot at Count - 1 through the indexer.
		set {
			this[Count - 1] = value;
		}
	}
}

internal class FlowPanel : BasePanel {
	public FlowPanel(Style style, bool horizontal) {
		this.Style = style;
		SetFlags(Element.ElementFlags.Horizontal, horizontal);
	}

	public FlowPanel(Style style)
		: this(style, false) {
	}

	public FlowPanel(bool horizontal)
		: this(null as Style, horizontal) {
	}

	public FlowPanel()
		: this(null as Style, false) {
	}

	public System.Windows.Forms.Orientation Orientation {
		get {
			if (!GetFlags(Element.ElementFlags.Horizontal)) {
				return System.Windows.Forms.Orientation.Vertical;
			}

			return System.Windows.Forms.Orientation.Horizontal;
		}
		set {
			// Marks the panel dirty only when SetFlags reports that the flag changed.
			if (SetFlags(Element.ElementFlags.Horizontal, value == System.Windows.Forms.Orientation.Horizontal)) {
				SetDirty();
			}
		}
	}

	/// <summary>
	/// Does nothing unless the panel is dirty. Invisible children keep their old locations. A child
	/// whose size along the flow is zero is placed but does not advance the position or end the
	/// start of a line.
	/// </summary>
	protected override void LayoutChildren(System.Drawing.Graphics g) {
		if (IsDirty) {
			System.Drawing.Rectangle bounds = ContentBounds;
			System.Drawing.Point position = bounds.Location;
			bool horizontal = GetFlags(Element.ElementFlags.Horizontal);
			Style style = RenderStyle;
			int spacingX;
			int spacingY;
			bool rightToLeft;
			int lineExtent;
			bool lineStart;
			System.Drawing.Size spacing = style.ChildSpacing;
			spacingX = spacing.Width;
			spacing = style.ChildSpacing;
			spacingY = spacing.Height;
			rightToLeft = RightToLeft;
			lineExtent = 0;
			lineStart = true;
			// For right to left, the position starts at the right edge. In vertical flow the width
			// is first set to 1000000, so columns are built leftward from a far point and shifted
			// back after the loop.
			if (rightToLeft) {
				if (!horizontal) {
					bounds.Width = 1000000;
				}

				position.X += bounds.Width;
			}

			foreach (Element child in Children) {
				if (!child.Visible) {
					continue;
				}

				if (child.IsDirty) {
					child.Layout(g);
				}

				if (!rightToLeft) {
					if (horizontal) {
						// A child wraps only when it is not the first in its line. For example,
						// with X 0, width 100, spacing 10 and three children of width 40, the
						// children land at 0 and 50, and the third wraps because 100 + 40 > 100.
						if (!lineStart && position.X + child.Width > bounds.Right) {
							lineStart = true;
							position.Y += lineExtent + spacingY;
							position.X = bounds.X;
							lineExtent = 0;
						}

						child.Location = position;
						if (child.Width > 0) {
							lineStart = false;
							lineExtent = System.Math.Max(lineExtent, child.Height);
							position.X += child.Width + spacingX;
						}
					} else {
						if (!lineStart && position.Y + child.Height > bounds.Bottom) {
							lineStart = true;
							position.X += lineExtent + spacingX;
							position.Y = bounds.Y;
							lineExtent = 0;
						}

						child.Location = position;
						if (child.Height > 0) {
							lineStart = false;
							lineExtent = System.Math.Max(lineExtent, child.Width);
							position.Y += child.Height + spacingY;
						}
					}
				} else if (horizontal) {
					if (!lineStart && position.X - child.Width < bounds.X) {
						lineStart = true;
						position.Y += lineExtent + spacingY;
						position.X = bounds.Right;
						lineExtent = 0;
					}

					// Location is the child's left edge, so it is set one child width left of the
					// running right edge.
					child.Location = new System.Drawing.Point(position.X - child.Width, position.Y);
					if (child.Width > 0) {
						lineStart = false;
						lineExtent = System.Math.Max(lineExtent, child.Height);
						position.X -= child.Width + spacingX;
					}
				} else {
					if (!lineStart && position.Y + child.Height > bounds.Bottom) {
						lineStart = true;
						position.X -= lineExtent + spacingX;
						position.Y = bounds.Y;
						lineExtent = 0;
					}

					child.Location = new System.Drawing.Point(position.X - child.Width, position.Y);
					if (child.Height > 0) {
						lineStart = false;
						lineExtent = System.Math.Max(lineExtent, child.Width);
						position.Y += child.Height + spacingY;
					}
				}
			}

			// Moves position.X to the left edge of the last column. After a wrap with no child
			// placed, adding spacingX undoes the spacing subtracted at the wrap. The shift then
			// moves every visible child so that edge lands on bounds.X.
			if (rightToLeft && !horizontal) {
				if (lineStart) {
					position.X += spacingX;
				} else {
					position.X -= lineExtent;
				}

				int shift = position.X - bounds.X;
				foreach (Element child in Children) {
					if (child.Visible) {
						position = child.Location;
						position.X -= shift;
						child.Location = position;
					}
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the lines made by LayoutChildren from the final positions and aligns each run of
	/// children. Default and Near alignment leave the positions unchanged.
	/// </summary>
	protected override void AlignChildren(System.Drawing.Graphics g) {
		if (!HasChildren) {
			return;
		}

		Style style = RenderStyle;
		System.Drawing.Rectangle bounds = ContentBounds;
		int first = 0;
		while (first < Children.Count && !Children[first].Visible) {
			first++;
		}

		if (first >= Children.Count) {
			return;
		}

		if (GetFlags(Element.ElementFlags.Horizontal)) {
			Alignment alignment = style.HorizontalAlignment;
			if (alignment != Alignment.Default && alignment != Alignment.Near) {
				int lineTop = Children[first].Top;
				// A visible child whose Top is greater than the current line's top starts a new
				// line. The earlier run, including any hidden children inside it, is passed as
				// first and count.
				for (int i = first + 1; i < Children.Count; i++) {
					Element child = Children[i];
					if (child.Visible && child.Top > lineTop) {
						AlignHorizontally(bounds, alignment, first, i - first);
						first = i;
						lineTop = child.Top;
					}
				}

				AlignHorizontally(bounds, alignment, first, Children.Count - first);
			}
		} else {
			Alignment alignment = style.VerticalAlignment;
			if (alignment != Alignment.Default && alignment != Alignment.Near) {
				Element child = Children[first];
				int lineEdge = child.Left;
				if (!RightToLeft) {
					for (int i = first + 1; i < Children.Count; i++) {
						child = Children[i];
						if (child.Visible && child.Left > lineEdge) {
							AlignVertically(bounds, alignment, first, i - first);
							first = i;
							lineEdge = child.Left;
						}
					}
				} else {
					// In right-to-left flow, columns advance leftward, so a new column is found
					// when a child's right edge falls below the tracked edge.
					lineEdge += child.Width;
					for (int i = first + 1; i < Children.Count; i++) {
						child = Children[i];
						if (child.Visible && child.Left + child.Width < lineEdge) {
							AlignVertically(bounds, alignment, first, i - first);
							first = i;
							lineEdge = child.Left + child.Width;
						}
					}
				}

				AlignVertically(bounds, alignment, first, Children.Count - first);
			}
		}
	}
}
