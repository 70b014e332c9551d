using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>
	/// Represents an element in an IView control.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Element : Win.Accessibility.ISupportUia
	{
		private static readonly ImageAttributes bw;
		static Element() {
			// Rows map source R, G, B to grey by the usual luma weights (0.299, 0.587, 0.114), so
			// every output channel gets the same value. The alpha row scales opacity to 60%, so an
			// opaque pixel (alpha 255) is drawn at alpha 153. This is how RenderImage and
			// DrawStretchedTiles draw disabled images.
			var colorMatrix = new ColorMatrix(new float[][]{
																new[] { 0.299f, 0.299f, 0.299f, 0, 0 },
																new[] { 0.587f, 0.587f, 0.587f, 0, 0 },
																new[] { 0.114f, 0.114f, 0.114f, 0, 0 },
																new[] { 0, 0, 0, 0.6f, 0 },
																new float[]{ 0, 0, 0, 0, 1 }});
			bw = new ImageAttributes();
			// No transparent colour key is applied to disabled images; only the matrix changes
			// them.
			bw.ClearColorKey();
			bw.SetColorMatrix(colorMatrix);
		}

		[CLSCompliant(false)]
		protected Element _parent;
		[CLSCompliant(false)]
		protected Rectangle _bounds;
		[CLSCompliant(false)]
		protected Style _style;
		[Flags]
		public enum ElementFlags
		{
			Dirty = 1,
			Visible = 1 << 1,
			AutoWidth = 1 << 2,
			AutoHeight = 1 << 3,
			Enabled = 1 << 4,
			HitTestable = 1 << 5,
			Focusable = 1 << 6,
			ShowFocus = 1 << 7,
			TabStop = 1 << 8,
			Hot = 1 << 9,
			Pressed = 1 << 10,
			Isolated = 1 << 11,
			Horizontal = 1 << 12,
			RightToLeft = 1 << 13,
			InheritedRtl = 1 << 14,
			Validated = 1 << 15,
		}

		[CLSCompliant(false)]
		protected ElementFlags _flags;

		/// <summary>
		/// Line break behavior for the element.
		/// </summary>
		[Flags()]
		public enum LineBreak
		{
			/// <summary>
			/// No breaks.
			/// </summary>
			None = 0,

			/// <summary>
			/// Force a line break before the element.
			/// </summary>
			Before = 1,

			/// <summary>
			/// Force a line break after the element.
			/// </summary>
			After = 2
		}


		#region Public interface
		/// <summary>
		/// Creates an Element.
		/// </summary>
		/// <param name="style">Style to use for the element.</param>
		public Element(Style style)
		{
			this.Style = style;
			// Dirty, Hot, Pressed, Focusable and HitTestable start cleared. InheritedRtl starts
			// set, so SetParent copies the parent's direction.
			this.SetFlags(
				ElementFlags.Visible | ElementFlags.AutoWidth | ElementFlags.AutoHeight | ElementFlags.Enabled
				| ElementFlags.ShowFocus | ElementFlags.TabStop | ElementFlags.InheritedRtl | ElementFlags.Validated, true
			);
		}
		/// <summary>
		/// Creates an Element with no style attached.
		/// </summary>
		public Element()
			: this(null)
		{
		}

		/// <summary>
		/// Gets the element's parent.
		/// </summary>
		public Element Parent
		{
			get { return _parent; }
		}

		/// <summary>
		/// Gets the topmost ancestor of this element.
		/// </summary>
		public Element Root
		{
			get
			{
				Element result = this;
				while (result.Parent != null) result = result.Parent;
				return result;
			}
		}

		#region Style
		/// <summary>
		/// Get or set the style to use for the element's layout and rendering.
		/// </summary>
		/// <remarks>
		/// Style objects can be shared by multiple elements, even using different
		/// host controls. You can change an element's style at any time, but if you
		/// change the contents of a style object you must call <see cref="Element.SetDirty()"/>
		/// or use <see cref="Element.Invalidate()"/> to update the view.
		/// </remarks>
		/// <seealso cref="Element.RenderStyle"/>
		public Style Style
		{
			get { return _style; }
			set
			{
				if (value != _style)
				{
					// Repaints with the outgoing style first. Its shadow is drawn up to 4 px past
					// the element, so that strip must be cleared before the style changes.
					Style s = GetRenderStyle();
					if (s != null && s.Shadow) this.Invalidate();
					_style = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Gets the style to use for rendering this element's contents.
		/// Implementations will use the hot, pressed, disabled style versions if
		/// they are available.
		/// </summary>
		public virtual Style RenderStyle
		{
			get
			{
				Style result = GetRenderStyle();
				if (result == null)
					result = Style.DefaultStyle;

				// Writes the direction onto the resolved style object on every read. That object
				// may be shared or be Style.DefaultStyle, so its RightToLeft reflects the element
				// that read it last.
				result.RightToLeft = (_flags & ElementFlags.RightToLeft) != 0;
				return result;
			}
		}

		/// <summary>
		/// Gets the style object used for rendering based on the element's current state.
		/// It may return the element's style itself or one of its overrides: disabled, hot, pressed.
		/// </summary>
		/// <returns>The style object to use for rendering.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Style GetRenderStyle()
		{
			// State variants are used only for plain styles. Styles with an Owner are resolved
			// through DynamicStyle instead. Disabled wins over every mouse state, and HotPressed
			// is checked before Pressed or Hot alone.
			if (_style != null && _style.Owner == null)
			{
				if (_style.Disabled != null && !this.IsEnabled) return _style.Disabled;
				if (_style.HotPressed != null && this.IsHot && this.IsPressed) return _style.HotPressed;
				if (this.IsPressed && _style.Pressed != null) return _style.Pressed;
				if (this.IsHot && _style.Hot != null) return _style.Hot;
			}
			return _style;
		}
		#endregion

		#region DynamicStyle
		internal void ApplyDynamicStyle(DynamicStyle ds)
		{
			UpdateStyle(ds, this);
		}

		/// <summary>
		/// Allows ancestors to change the dynamic style for a descendant element.
		/// </summary>
		/// <param name="ds">The DynamicStyle being built for rendering the target element.</param>
		/// <param name="targetElement">The element being rendered.</param>
		/// <returns>True if the style has been updated.</returns>
		protected virtual bool UpdateStyle(DynamicStyle ds, Element targetElement)
		{
			// The base walks to the root; any ancestor may override this to adjust a descendant's
			// style.
			if (_parent != null)
				return _parent.UpdateStyle(ds, targetElement);
			else
				return false;
		}
		#endregion

		#region Flags
		/// <summary>
		/// Gets or sets a value indicating whether the element is visible.
		/// </summary>
		public bool Visible
		{
			get { return GetFlags(ElementFlags.Visible); }
			set
			{
				if (SetFlags(ElementFlags.Visible, value))
				{
					// A hidden element must not keep its hot look. Otherwise it would show that
					// look when made visible again without a mouse enter.
					if (!Visible) SetFlags(ElementFlags.Hot, false);
					SetDirty(true, true);
				}
			}
		}

		/// <summary>
		/// The element is visible if both this element and all of its ancestors are visible.
		/// </summary>
		public bool IsVisible
		{
			get
			{
				for (Element e = this; e != null; e = e.Parent)
					if (!e.Visible)
						return false;
				return true;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether an element is enabled.
		/// </summary>
		public bool Enabled
		{
			get { return GetFlags(ElementFlags.Enabled); }
			set
			{
				if (SetFlags(ElementFlags.Enabled, value))
				{
					if (!Enabled)
					{
						// Clears Hot on the whole subtree, because disabled descendants no longer
						// receive mouse leave.
						ResetDisabledHot(this);
						IView view = HostControl as IView;
						// When the root is dirty, the next layout pass rebuilds the hover and
						// disabled state anyway, so the view is not asked to do it now.
						if (view != null && !view.Element.IsDirty)
						{
							view.ResetDisabledElement();
						}
					}
					else if (Control.MouseButtons == MouseButtons.None)
					{
						IView view = HostControl as IView;
						if (view != null && !view.Element.IsDirty)
						{
							view.CheckHover();
						}
					}
					Invalidate();
				}
			}
		}
		/// <summary>
		/// The element is enabled if both this element and all of its ancestors are enabled.
		/// </summary>
		public virtual bool IsEnabled
		{
			// Recursive: one disabled ancestor disables the whole subtree.
			get { return Enabled && (Parent == null || Parent.IsEnabled); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the element can receive mouse events.
		/// </summary>
		public bool HitTestable
		{
			get { return GetFlags(ElementFlags.HitTestable); }
			set { SetFlags(ElementFlags.HitTestable, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the element can receive keyboard focus.
		/// </summary>
		public bool Focusable
		{
			get { return GetFlags(ElementFlags.Focusable); }
			set { SetFlags(ElementFlags.Focusable, value); }
		}

		/// <summary>
		/// The element can receive focus if it and all its ancestors are both Focusable, Enabled and Visible.
		/// </summary>
		public bool IsFocusable
		{
			get
			{
				if (!Focusable) return false;
				for (Element e = this; e != null; e = e.Parent)
					if (!e.Enabled || !e.Visible)
						return false;
				return true;
			}
		}

		/// <summary>
		/// Gets or sets whether the right to left flag should be inherited from this element's parent.
		/// </summary>
		public bool InheritedRtl
		{
			get
			{
				return GetFlags(ElementFlags.InheritedRtl);
			}
			set
			{
				// Only switching inheritance on pulls the parent's current direction. Switching it
				// off keeps the current value.
				if (SetFlags(ElementFlags.InheritedRtl, value) && value && _parent != null)
				{
					SetRightToLeftImpl(_parent.RightToLeft);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether this element uses a right to left layout.
		/// </summary>
		public bool RightToLeft
		{
			get
			{
				return GetFlags(ElementFlags.RightToLeft);
			}
			set
			{
				// An explicit value cuts the element off from its parent's direction until
				// InheritedRtl is set again.
				SetFlags(ElementFlags.InheritedRtl, false);
				SetRightToLeftImpl(value);
			}
		}

		private void SetRightToLeftImpl(bool value)
		{
			// The change stops here when the value is unchanged, so unchanged subtrees are not
			// walked.
			if (SetFlags(ElementFlags.RightToLeft, value))
			{
				OnRightToLeftChanged();
				ElementList children = this.Children;
				if (children != null)
				{
					// Only children that inherit are updated. A child with its own explicit
					// direction stops the change for its whole subtree.
					for (int i = children.Count - 1; i >= 0; i--)
					{
						Element child = children[i];
						if (child != null && child.InheritedRtl)
						{
							child.SetRightToLeftImpl(value);
						}
					}
				}
			}
		}

		/// <summary>
		/// Called after direction changed for this element only.
		/// </summary>
		/// <remarks>RightToLeft property invokes this method after updating
		/// its own value and before updating its children.</remarks>
		protected virtual void OnRightToLeftChanged()
		{
			SetDirty();
		}

		/// <summary>
		/// Gets or sets a value indicating whether the element draws the focus rectangle.
		/// </summary>
		public bool ShowFocusRectangle
		{
			get { return GetFlags(ElementFlags.ShowFocus); }
			set { SetFlags(ElementFlags.ShowFocus, value); }
		}
		#endregion

		#region Focus
		/// <summary>
		/// Sets input focus to the element, if possible.
		/// </summary>
		/// <remarks>
		/// For the element to receive focus its all its ancestors must be visible and enabled
		/// and it must have the Focusable flag set.
		/// </remarks>
		/// <returns>True if the element receives focus, otherwise false.</returns>
		public bool Focus()
		{
			IView hc = this.HostControl as IView;
			if (hc == null)
				return false;
			return hc.Focus(this);
		}

		/// <summary>
		/// Gets a value indicating whether the element has keyboard focus.
		/// </summary>
		public bool Focused
		{
			get
			{
				IView hc = this.HostControl as IView;
				if (hc == null || !hc.Focused)
					return false;
				return hc.FocusedElement == this;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the element or one of its descendants has keyboard focus.
		/// </summary>
		public bool ContainsFocus
		{
			get
			{
				IView hc = this.HostControl as IView;
				if (hc != null && hc.Focused)
				{
					for (Element e = hc.FocusedElement; e != null; e = e.Parent)
						if (e == this) return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Gets or sets a value that determines whether validating events will fire
		/// when the element loses focus.
		/// </summary>
		public bool Validated
		{
			get { return GetFlags(ElementFlags.Validated); }
			set { SetFlags(ElementFlags.Validated, value); }
		}
		#endregion

		#region Mouse state
		/// <summary>
		/// Gets or sets a value indicating whether the mouse is hovering over the element.
		/// </summary>
		public bool IsHot
		{
			get { return GetFlags(ElementFlags.Hot); }
			set
			{
				if (value != IsHot)
				{
					// Hot spreads from this element up through its ancestors and stops after the
					// first Isolated element, which is itself included.
					for (Element e = this; e != null; e = e.Parent)
					{
						if (e.SetFlags(ElementFlags.Hot, value))
						{
							Style style = e.Style;
							// Repaints only elements whose look can depend on Hot: those with a
							// dynamic style or a Hot variant.
							if (style != null && (style.Owner != null || style.Hot != null))
								e.Invalidate();
						}
						if (e.GetFlags(ElementFlags.Isolated))
							break;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the mouse is pressed.
		/// </summary>
		public bool IsPressed
		{
			get { return GetFlags(ElementFlags.Pressed); }
			set
			{
				// Same rule as IsHot: repaints only when the style can show the pressed state.
				if (SetFlags(ElementFlags.Pressed, value) && (this.Style != null) && (this.Style.Owner != null || this.Style.Pressed != null))
					Invalidate();
			}
		}
		#endregion

		#region Geometry
		/// <summary>
		/// Gets or sets the rectangular coordinates of the element relative to its parent.
		/// </summary>
		public virtual Rectangle Bounds
		{
			get { return _bounds; }
			set
			{
				if (value != _bounds)
				{
					Rectangle old = _bounds;
					_bounds = value;
					// BoundsChanged fires before the dirty flag is set, so handlers still see the
					// previous layout state.
					OnBoundsChanged(old, _bounds);
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Gets or sets the size of the element.
		/// </summary>
		public Size Size
		{
			get { return _bounds.Size; }
			set
			{
				this.Width = value.Width;
				this.Height = value.Height;
			}
		}

		/// <summary>
		/// Gets the bounds of the element relative to a specific ancestor.
		/// </summary>
		/// <param name="ancestor">Ancestor to be used as the parent coordinate system, or null to use the element's top-level parent.</param>
		/// <returns>The bounds of the element, or Rectangle.Empty if the ancestor is not an ancestor of the element.</returns>
		public Rectangle GetBounds(Element ancestor)
		{
			return GetBounds(ancestor, false, false);
		}

		/// <summary>
		/// Gets the bounds of the element relative to a specific ancestor.
		/// </summary>
		/// <param name="ancestor">Ancestor to be used as the parent coordinate system, or null to use the element's top-level parent.</param>
		/// <param name="contentArea">True to return the location of the content inside the element's borders and padding, false to return its full bounds.</param>
		/// <param name="clip">Whether to clip the returned value to the (content's) visible area of all the ancestors.</param>
		/// <returns>The bounds of the element, or Rectangle.Empty if the ancestor is not an ancestor of the element.</returns>
		public Rectangle GetBounds(Element ancestor, bool contentArea, bool clip)
		{
			Rectangle r = this.Bounds;
			if (contentArea)
				r = this.RenderStyle.Deflate(r);

			Element e = this;
			// Accumulates parent offsets until the ancestor is reached. With a null ancestor the
			// root's own location is not added, so the result is in root-content coordinates. For
			// example, a child at (5,5) in a parent at (10,20) under the root gives (15,25).
			while (e.Parent != null && e.Parent != ancestor)
			{
				e = e.Parent;
				r.Offset(e.Bounds.Location);
				if (clip)
				{
					Rectangle vis = e.RenderStyle.Deflate(e.Bounds);
					r.Intersect(vis);
				}
			}
			// Stopping at the root without meeting the ancestor means it was not an ancestor.
			if (e.Parent != ancestor)
				return Rectangle.Empty;

			return r;
		}

		/// <summary>
		/// Gets the rectangle were nested content has to be rendered.
		/// </summary>
		public Rectangle ContentBounds
		{
			get
			{
				Rectangle r = new Rectangle(Point.Empty, _bounds.Size);
				return RenderStyle.Deflate(r);
			}
		}

		/// <summary>
		/// Gets or sets the width of the element in pixels.
		/// </summary>
		public virtual int Width
		{
			get { return _bounds.Width; }
			set
			{
				// A negative width turns AutoWidth on, and a non-negative one turns it off. notify
				// is false, so no state event fires.
				this.SetFlags(ElementFlags.AutoWidth, value < 0, false);
				if (_bounds.Width != value)
				{
					Rectangle old = _bounds;
					_bounds.Width = value;
					OnBoundsChanged(old, _bounds);
					SetDirty(true, true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the height of the element in pixels.
		/// </summary>
		public virtual int Height
		{
			get { return _bounds.Height; }
			set
			{
				this.SetFlags(ElementFlags.AutoHeight, value < 0, false);
				if (_bounds.Height != value)
				{
					Rectangle old = _bounds;
					_bounds.Height = value;
					OnBoundsChanged(old, _bounds);
					SetDirty(true, true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the location of the element's upper-left corner relative to its parent element.
		/// </summary>
		public virtual Point Location
		{
			get { return _bounds.Location; }
			// Moving an element does not mark layout dirty or repaint it; only size changes do.
			set
			{
				Rectangle old = _bounds;
				_bounds.Location = value;
				OnBoundsChanged(old, _bounds);
			}
		}

		/// <summary>
		/// Gets or sets the leftmost point of the element, in pixels.
		/// </summary>
		public virtual int Left
		{
			get { return _bounds.X; }
			set
			{
				Rectangle old = _bounds;
				_bounds.X = value;
				OnBoundsChanged(old, _bounds);
			}
		}

		/// <summary>
		/// Gets or sets the topmost point of the element in pixels.
		/// </summary>
		public virtual int Top
		{
			get { return _bounds.Y; }
			set
			{
				Rectangle old = _bounds;
				_bounds.Y = value;
				OnBoundsChanged(old, _bounds);
			}
		}

		/// <summary>
		/// Updates the bounds by offsetting its location by the specified amount.
		/// </summary>
		/// <param name="x">The amount to offset the location horizontally, in pixels.</param>
		/// <param name="y">The amount to offset the location vertically, in pixels.</param>
		public void Offset(int x, int y)
		{
			Rectangle old = _bounds;
			_bounds.Offset(x, y);
			OnBoundsChanged(old, _bounds);
		}
		#endregion

		#region Layout
		/// <summary>
		/// Determines whether the element needs to be re-laid out.
		/// </summary>
		public bool IsDirty
		{
			get { return GetFlags(ElementFlags.Dirty); }
		}

		/// <summary>
		/// Sets the current dirty flag of the element and all its ancestors depending on whether they have it already set.
		/// </summary>
		/// <param name="dirty">True to set the dirty flag.</param>
		/// <param name="layoutOnly">True if only layout was modified, so no visual changes are needed.</param>
		public void SetDirty(bool dirty, bool layoutOnly)
		{
			SetFlags(ElementFlags.Dirty, dirty);

			// Read before the ancestors are flagged below. The element repaints only when its
			// parent was not already dirty, so one pending repaint covers a chain of changes.
			bool isDirty = this.Parent == null || !this.Parent.IsDirty;
			if (dirty)
			{
				// Marking stops at the first hidden ancestor, because a hidden subtree needs no
				// layout.
				for (Element e = this.Parent; e != null && e.Visible; e = e.Parent)
					e.SetFlags(ElementFlags.Dirty, true);
				// Also marks descendants. With layoutOnly set, ContentElement children are
				// skipped.
				SetDirtyStyle(layoutOnly);
			}
			if (isDirty && dirty)
				Invalidate();
		}

		/// <summary>
		/// Sets/clears the current dirty flag of the element and all its ancestors depending whether they alreadu have it set or not.
		/// </summary>
		/// <param name="dirty">True to set the dirty flag.</param>
		public void SetDirty(bool dirty)
		{
			SetDirty(dirty, false);
		}

		/// <summary>
		/// Sets the current dirty flag of the element and all its ancestors dependingon whether they have it set or not.
		/// </summary>
		public void SetDirty()
		{
			// The early return avoids repeated walks and invalidations while already dirty.
			if (!GetFlags(ElementFlags.Dirty)) SetDirty(true);
		}

		#region LineHeight
		/// <summary>
		/// Gets the amount of pixels that the element extends below its baseline for layout purposes, including padding and borders.
		/// </summary>
		public virtual int LineDescent
		{
			get
			{
				Style rs = RenderStyle;
				// Bottom padding, border and margin lie below the baseline along with the font
				// descent.
				return rs.Padding.Bottom + rs.Border.Bottom + rs.Margins.Bottom + GetFontDescent(this);
			}
		}

		/// <summary>
		/// Gets a value describing if the element should break to a new line when processed by
		/// Layout elements of type <see cref="FlowLayout">FlowLayout</see> and <see cref="RibbonItemLayout"/>
		/// </summary>
		public virtual LineBreak ForceLineBreak { get { return LineBreak.None; } }
		#endregion
		#endregion

		#region Children
		/// <summary>
		/// Gets or sets the collection of components contained in an element.
		/// </summary>
		/// <exception cref="NotSupportedException">The base element does not support child elements.</exception>
		public virtual ElementList Children
		{
			get
			{
				return null;
			}
			set
			{
				throw new NotSupportedException("Base element cannot have children.");
			}
		}

		/// <summary>
		/// Determines whether the element contains any child elements.
		/// </summary>
		public bool HasChildren
		{
			get { return Children != null && Children.Count > 0; }
		}
		#endregion

		/// <summary>
		/// Gets the Control contained by this element, if any.
		/// </summary>
		protected internal virtual Control HostedControl
		{
			get { return null; }
		}

		#endregion

		#region Virtual Functionality and Events

		#region Cloning

		/// <summary>
		/// Clones the element, its children and all the components contained within it.
		/// Nested elements and styles are shared between cloned elements. If a deep clone is
		/// needed that included style objects, please use a strategy such as copying the
		/// XML schema to serialize the element and its children, then deserialize it back
		/// to create a clone.
		/// </summary>
		/// <returns>The cloned element.</returns>
		public virtual Element Clone()
		{
			// MemberwiseClone copies fields as-is: the style, the flags and the event delegates
			// are shared with the original.
			Element clone = (Element)this.MemberwiseClone();
			clone._parent = null;
			if (this.Children != null)
			{
				// Runs only for subclasses whose Children setter accepts a list; the base setter
				// throws.
				clone.Children = new ElementList(clone);
				foreach (Element child in this.Children)
					clone.Children.Add(child == null ? null : child.Clone());
			}

			// Clears only this element's Dirty flag. The clone has no parent, so no ancestor is
			// affected.
			clone.SetDirty(false);

			return clone;
		}

		#endregion


		#region Layout and Rendering
		/// <summary>
		/// Performs layout of the element and its child elements. Derived classes must
		/// call the base class implementation.
		/// </summary>
		/// <param name="g">Graphics object that can be used to perform text measurement.</param>
		public virtual void Layout(Graphics g)
		{
			SetDirty(false);
		}

		/// <summary>
		/// Performs the layout of the element and its child elements and ensures that 
		/// the layout is set.
		/// </summary>
		public virtual void Layout()
		{
			using (var g = HostControl.CreateGraphics())
				Layout(g);
		}

		/// <summary>Renders the element if it is visible.</summary>
		/// <param name="g">Graphics canvas on which to render the element.</param>
		/// <param name="r">Rectangle whithin which to render the element.</param>
		public virtual void Render(Graphics g, Rectangle r)
		{
			// Layout runs before the visibility checks so the bounds are current even if nothing
			// is drawn.
			if (IsDirty) Layout(g);
			if (r.Width <= 0 || r.Height <= 0 || !Visible || !g.IsVisible(r))
				return;
			RenderContent(g, r);
			if (HasChildren) RenderChildren(g, r);
		}

		/// <summary>
		/// Renders the element's children.
		/// </summary>
		/// <param name="g">Graphics canvas on which to render the element's children.</param>
		/// <param name="r">Rectangle whithin which to render the element's children.</param>
		public virtual void RenderChildren(Graphics g, Rectangle r)
		{
			if (HasChildren)
			{
				// The clip is saved and restored, so clipping to this element's content does not
				// leak to its siblings.
				Region reg = g.Clip;
				if (this.RenderStyle.Clip)
					g.IntersectClip(this.RenderStyle.Deflate(r));
				for (int i = 0; i < this.Children.Count; ++i)
				{
					Element child = this.Children[i];
					// Child bounds are relative to this element, so they are shifted by the render
					// origin.
					if (child.Visible)
					{
						Rectangle rc = child.Bounds;
						rc.Offset(r.Location);
						if (g.IsVisible(rc))
							child.Render(g, rc);
					}
				}
				g.Clip = reg;
			}
		}

		/// <summary>
		/// Renders the element.
		/// </summary>
		/// <param name="g">Graphics canvas on which to render the element.</param>
		/// <param name="r">Rectangle whithin which to render the element.</param>
		public virtual void RenderContent(Graphics g, Rectangle r)
		{
			RenderContent(this.RenderStyle, g, null, r);
		}

		/// <summary>
		/// See which element occupies a point on the screen.
		/// </summary>
		/// <param name="pt">Point to hit test.</param>
		/// <returns>The element at the point, or null if no element occupies
		/// the indicated position.</returns>
		public virtual Element HitTest(Point pt)
		{
			// The point is in the parent's coordinates, matching Bounds.
			if (!Visible || !Bounds.Contains(pt))
				return null;

			if (HasChildren)
			{
				// Children are tested last to first, so the child drawn on top wins. The point is
				// moved back before this element's own test.
				pt.Offset(-Bounds.X, -Bounds.Y);
				for (int i = Children.Count - 1; i >= 0; i--)
				{
					Element child = Children[i];
					if (child != null)
					{
						Element chit = child.HitTest(pt);
						if (chit != null)
							return chit;
					}
				}
				pt.Offset(Bounds.X, Bounds.Y);
			}

			// A non-hit-testable element still passes hits to its children above but never returns
			// itself.
			if (!HitTestable)
				return null;

			Style s = RenderStyle;
			// Margins are outside the painted area and do not count as hits. With rounded corners,
			// points in the cut-off corners miss.
			Rectangle r = s.MarginsRtl.Deflate(Bounds);
			if (!r.Contains(pt))
				return null;

			if (!s.Corners.IsEmpty)
			{
				using (GraphicsPath path = CreateBoundsPath(s, r))
				{
					if (!path.IsVisible(pt))
						return null;
				}
			}

			return this;
		}

		/// <summary>
		/// Returns the first parent element that is of the specified type.
		/// </summary>
		/// <param name="type">Type of element sought.</param>
		/// <returns>The nearest parent of the given type.</returns>
		public Element GetParentOfType(Type type)
		{
			for (Element e = Parent; e != null; e = e.Parent)
				if (type.IsAssignableFrom(e.GetType()))
					return e;
			return null;
		}

		/// <summary>
		/// Returns the first parent element that is of the specified type.
		/// </summary>
		/// <typeparam name="T">Type of element sought.</typeparam>
		/// <returns>The nearest parent of the given type.</returns>
		public T GetParent<T>() where T: Element
		{
			return GetParentOfType(typeof(T)) as T;
		}

		/// <summary>
		/// Gets the scrolling position of a parent container in order to shift the rendering of its children.
		/// </summary>
		/// <returns><see cref="Point.Empty"/>.</returns>
		public virtual Point GetScrollOrigin()
		{
			return Point.Empty;
		}

		/// <summary>
		/// Determines if an element is a descendant of another element.
		/// </summary>
		/// <remarks>
		/// Not to me confused with element containment: parent.Children.Contains(child).
		/// Parent is not reachable by going down the Children collection from a descendant element.
		/// </remarks>
		/// <param name="parent">Element that contains the element in question.</param>
		/// <returns>True if the element is a descendant of the specified element.</returns>
		public bool IsChildOf(Element parent)
		{
			for (Element element = this; element != null; element = element.Parent)
				if (element == parent)
					return true;
			return false;
		}

		/// <summary>
		/// Gets the host view control casted into its interface.
		/// </summary>
		public IView HostView
		{
			get { return this.HostControl as IView; }
		}

		/// <summary>
		/// Gets the control that is hosting the root element.
		/// </summary>
		public Control HostControl
		{
			get
			{
				ISite s = this.Root as ISite;
				if (s == null) return null;
				return s.Component as Control;
			}
		}

		/// <summary>
		/// Invalidates the element causing it to be repainted.
		/// </summary>
		/// <param name="update">True to force an immediate repaint.</param>
		public void Invalidate(bool update)
		{
			IView view = HostControl as IView;
			if (view != null)
			{
				view.Invalidate(this);
				if (update) view.Update();
			}
			else
			{
				Control control = HostControl;
				if (control != null)
				{
					control.Invalidate();
					if (update) control.Update();
				}
			}
		}

		/// <summary>
		/// Invalidates the element causing it to be repainted.
		/// </summary>
		public void Invalidate()
		{
			Invalidate(false);
		}
		#endregion

		#region Events
		/// <summary>
		///  Occurs when the value of the Visible property changes.
		/// </summary>
		public event EventHandler VisibleChanged;

		/// <summary>
		///  Occurs when the value of the Enabled property changes.
		/// </summary>
		public event EventHandler EnabledChanged;

		/// <summary>
		/// Occurs when the bounds of the element have changed.
		/// </summary>
		public event EventHandler<Win.Util.BoundsChangedEventArgs> BoundsChanged;
		/// <summary>
		/// Occurs when the element receives keyboard focus.
		/// </summary>
		public event EventHandler GotFocus;
		/// <summary>
		/// Occurs when the element loses keyboard focus.
		/// </summary>
		public event EventHandler LostFocus;
		#endregion

		#region Event handling
		protected virtual void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
		{
			// Compares with the last DPI this element applied, not with deviceDpiOld, so a
			// repeated notice is ignored.
			if (_deviceDpi != deviceDpiNew)
			{
				_deviceDpi = deviceDpiNew;
				this.SetDirty(true, true);
				if (this.Children != null)
				{
					foreach (object child in this.Children)
						((Element)child)?.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
				}
			}
		}

		/// <summary>
		/// Handles a mouse enter event.
		/// </summary>
		/// <param name="e">An EventArgs containing the event data.</param>
		public virtual void OnMouseEnter(EventArgs e)
		{
			IsHot = true;
		}

		/// <summary>
		/// Handles a mouse leave event.
		/// </summary>
		/// <param name="e">An EventArgs containing the event data.</param>
		public virtual void OnMouseLeave(EventArgs e)
		{
			IsHot = false;
		}

		/// <summary>
		///  Handles a mouse hover event.
		/// </summary>
		/// <param name="e">An EventArgs containing the event data. </param>
		public virtual void OnMouseEnterHover(EventArgs e)
		{
			// Re-entering with the left button still held restores the pressed look lost on leave.
			if (IsHot && ((Control.MouseButtons & MouseButtons.Left) != 0))
				IsPressed = true;
		}

		/// <summary>
		/// Handles a mouse leave event.
		/// </summary>
		/// <param name="e">An EventArgs containing the event data.</param>
		public virtual void OnMouseLeaveHover(EventArgs e)
		{
			IsPressed = false;
		}

		/// <summary>
		/// Handles a mouse down event.
		/// </summary>
		/// <param name="e">A MouseEventArgs containing the event data.</param>
		public virtual void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				IsPressed = true;
		}

		/// <summary>
		/// Handles a mouse wheel event.
		/// </summary>
		/// <param name="e">An EventArgs containing the event data.</param>
		public virtual bool OnMouseWheel(MouseEventArgs e)
		{
			return false;
		}

		/// <summary>
		/// Handles a mouse up event.
		/// </summary>
		/// <param name="e">A MouseEventArgs containing the event data.</param>
		public virtual void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				IsPressed = false;
		}

		/// <summary>
		/// Handles mouse capture lost.
		/// </summary>
		/// <param name="e">A MouseEventArgs containing the event data.</param>
		public virtual void OnMouseLostCapture(MouseEventArgs e)
		{
			IsPressed = false;
		}

		/// <summary>
		/// Handles a mouse move event.
		/// </summary>
		/// <param name="e">A MouseEventArgs containing the event data.</param>
		public virtual void OnMouseMove(MouseEventArgs e)
		{
		}

		/// <summary>
		/// Handles a click event.
		/// </summary>
		/// <param name="e">An EventArgs containing the event data.</param>
		public virtual void OnClick(EventArgs e)
		{
		}

		/// <summary>
		/// Handles a double-click event.
		/// </summary>
		/// <param name="e">An EventArgs containing the event data.</param>
		public virtual void OnDoubleClick(EventArgs e)
		{
		}


		/// <summary>
		/// Event handler for element being focused.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		public virtual void OnGotFocus(EventArgs e)
		{
			IsHot = true;
			if(!SuppressEvents)
				RaiseGotFocus(e);
		}

		/// <summary>
		/// Raises the GotFocus event.
		/// </summary>
		/// <param name="e">Event arguments for the event.</param>
		protected void RaiseGotFocus(EventArgs e)
		{
			if (GotFocus != null)
				GotFocus(this, e);
		}

		/// <summary>
		/// Event handler for element being blurred. Overriden implementations should call the base class version.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		public virtual void OnLostFocus(EventArgs e)
		{
			// Losing focus clears both states. Hot is cleared through IsHot, so ancestors are
			// cleared up to the isolation point.
			IsHot = IsPressed = false;
			if(!SuppressEvents)
				RaiseLostFocus(e);
		}

		/// <summary>
		/// Raises the LostFocus event.
		/// </summary>
		/// <param name="e">Event arguments for the event.</param>
		protected void RaiseLostFocus(EventArgs e)
		{
			if (LostFocus != null)
				LostFocus(this, e);
		}

		/// <summary>
		/// Event handler for element data validation. 
		/// </summary>
		/// <param name="e">A CancelEventArgs that contains the event data.</param>
		public virtual void OnValidating(System.ComponentModel.CancelEventArgs e)
		{

		}

		/// <summary>
		/// Event handler for element finished validating.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		public virtual void OnValidated(EventArgs e)
		{

		}

		/// <summary>
		/// Determines whether a key is a regular input key or a special key that requires preprocessing.
		/// </summary>
		/// <param name="keyData">The key value.</param>
		/// <returns></returns>
		public virtual bool IsInputKey(Keys keyData)
		{
			return false;
		}

		/// <summary>
		/// Event handler for a key being pressed while the element has input focus.
		/// </summary>
		/// <param name="e">A KeyEventArgs that contains the event data.</param>
		public virtual void OnKeyDown(KeyEventArgs e)
		{
		}

		/// <summary>
		/// Event handler for a key being released while the element has input focus.
		/// </summary>
		/// <param name="e">A KeyEventArgs that contains the event data.</param>
		public virtual void OnKeyUp(KeyEventArgs e)
		{
		}

		/// <summary>
		/// Event handler when a character key is pressed while the element has fnput focus. Some keys will not generate 
		/// this event even if they are alphanumeric, such as Ctrl-C, due tthey are not considered character keys.
		/// </summary>
		/// <param name="e">A KeyPressEventArgs that contains the event data.</param>
		public virtual void OnKeyPress(KeyPressEventArgs e)
		{
		}
		#endregion

		#region Virtual Methods
		/// <summary>
		/// Event handler for when the state of the element changes. Raises events marshalled from flag changes.
		/// </summary>
		/// <param name="oldFlags">ElementFlags containingg the old Element flags.</param>
		/// <remarks>This event also fires when the parent changes state which Element cannot diferentiate as changing only this instance.</remarks>
		protected virtual void OnStateChanged(ElementFlags oldFlags)
		{
			// Compares the inherited visibility (IsVisible) with the old own flag. A parent's
			// change can raise the event, and so can an own change that is masked by a hidden
			// ancestor.
			if(!SuppressEvents && ((IsVisible ^ ((oldFlags & ElementFlags.Visible) == ElementFlags.Visible )) == true))
				if (VisibleChanged != null)
					VisibleChanged(this, EventArgs.Empty);

			if (!SuppressEvents && ((IsEnabled ^ ( ( oldFlags & ElementFlags.Enabled) == ElementFlags.Enabled)) == true))
				if (EnabledChanged != null)
					EnabledChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Unhook or Free up (dispose of) UI resources created by Elements
		/// </summary>
		protected virtual void FinalizeUI()
		{
		}

		/// <summary>
		/// Raises the BoundsChanged event when the bounds of the element have changed.
		/// </summary>
		/// <param name="oldValue">Rectangle containing the old bounds of the element.</param>
		/// <param name="newValue">Rectangle containing the new bounds of the elemen.</param>
		protected virtual void OnBoundsChanged(Rectangle oldValue, Rectangle newValue)
		{
			if (SuppressEvents)
				return;
			if (BoundsChanged != null)
				BoundsChanged(this, new Win.Util.BoundsChangedEventArgs(oldValue, newValue));
		}
		#endregion

		#region Measuring
		/// <summary>
		/// Measures the unbounded size required to display the specified value, using the element's render style.
		/// </summary>
		/// <param name="g">Graphics to use for measurement.</param>
		/// <param name="value">Value to measure.</param>
		/// <returns></returns>
		public Size Measure(Graphics g, object value)
		{
			// The stored Style is used, not RenderStyle, so hot or pressed variants do not change
			// measured sizes.
			return Measure(this.Style, g, value, -1);
		}
		/// <summary>
		/// Measures the unbounded size required to display the specified value, using the specified style.
		/// </summary>
		/// <param name="s">Style to use for measurement.</param>
		/// <param name="g">Graphics to use for measurement.</param>
		/// <param name="value">Value to measure.</param>
		/// <returns></returns>
		public Size Measure(Style s, Graphics g, object value)
		{
			return Measure(s, g, value, -1);
		}
		/// <summary>
		/// Measures the size required to display the specified value, using the element's render style.
		/// </summary>
		/// <param name="g">Graphics to use for measurement.</param>
		/// <param name="value">Value to measure.</param>
		/// <param name="width">Width to use as bound for measurement.</param>
		/// <returns></returns>
		public Size Measure(Graphics g, object value, int width)
		{
			return Measure(this.Style, g, value, width);
		}

		/// <summary>
		/// Measures the size required to display the specified value, for elements.
		/// </summary>
		/// <param name="s">Style to use for measurement.</param>
		/// <param name="g">Graphics to use for measurement.</param>
		/// <param name="value">Value to measure.</param>
		/// <param name="width">Width to use as bound for measurement.</param>
		/// <returns></returns>
		public Size Measure(Style s, Graphics g, object value, int width)
		{
			// An image measures as its pixel size, whatever the width bound.
			Image image = value as Image;
			if (image != null)
				return image.Size;

			byte[] imageBytes = value as byte[];
			if (imageBytes != null)
			{
				// The decoded image exists only to read its size and is disposed at once.
				image = GetImage(imageBytes);
				if (image != null)
				{
					Size sz = image.Size;
					image.Dispose();
					return sz;
				}
			}

			Font font = GetFont(this);
			string text = s != null ? s.FormatValue(value) : value.ToString();
			bool isZero = false;
			// Empty text is measured as "0" so the height still fits one line; the width is set to
			// 0 at the end.
			if (text == null || text.Length == 0)
			{
				text = "0";
				isZero = true;
				width = -1;
			}
			if (width < 0)
				width = Int32.MaxValue;

			Size sz1;
			if (s != null && s.TextDirection != TextDirection.Normal)
			{
				// SFormatFlags is disposed below, so each read is taken to give a new
				// StringFormat.
				StringFormat sf = s.SFormatFlags;
				sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
				SizeF sz0 =  g.MeasureString(text, font, width, sf);
				sf.FormatFlags = sf.FormatFlags & ~StringFormatFlags.MeasureTrailingSpaces;
				sf.Dispose();
				sz1 = Size.Ceiling(sz0);
			}
			else
			{
				TextFormatFlags tfFormat = s != null ? s.TFormatFlags : 0;
				sz1 = TextRenderer.MeasureText(g, text, font, new Size(width, 0), tfFormat);
				// The extra remote-session measurement applies only before Windows 8.
				if (!C1.Win.Touch.TouchProcessor.IsWindows8)
				{
					bool terminalServerSession = System.Windows.Forms.SystemInformation.TerminalServerSession;
					if (terminalServerSession)
					{
						// code added to try to diminish the extreme difference
						// from MeasureText on RDP connections
						Size szOut = TextRenderer.MeasureText(text, font,
							new Size(width, 0), tfFormat);
						if (szOut != sz1)
						{
							// Weighted two-thirds toward the Graphics measurement. For example, 90
							// and 120 give (180 + 120) / 3 = 100.
							sz1 = new Size((2 * sz1.Width + szOut.Width) / 3, sz1.Height);
						}
					}
				}
			}

			if (isZero)
				sz1.Width = 0;

			return sz1;
		}

		/// <summary>
		/// Gets the font to use for text-related measurements.
		/// </summary>
		/// <param name="e">Element to inspect.</param>
		/// <returns>The font to use.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Font GetFont(Element e)
		{
			return GetFontStyle(e).Font;
		}

		/// <summary>
		/// Gets the style to use for text-related measurements.
		/// </summary>
		/// <param name="e">Element to inspect.</param>
		/// <returns>The font to use.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Style GetFontStyle(Element e)
		{
			// Walks to the nearest ancestor whose render style sets a font, then falls back to the
			// default style.
			while (e != null)
			{
				Style s = e.GetRenderStyle();
				if (s != null  && s.Font != null)
				{
					return s;
				}
				e = e.Parent;
			}
			return C1.Framework.Style.DefaultStyle;
		}

		internal static int GetFontDescent(Element e)
		{
			while (e != null)
			{
				Style s = e.GetRenderStyle();
				if (s != null && s.Font != null)
				{
					return s.FontDescent;
				}
				e = e.Parent;
			}
			return C1.Framework.Style.DefaultStyle.FontDescent;
		}

		private static Color FixColor(Color color)
		{
			// An unset dynamic colour is drawn in magenta so a missing colour shows instead of
			// vanishing.
			if (color.IsEmpty)
				color = Color.Magenta;
			return color;
		}

		/// <summary>
		/// Returns true only when the brush was created here and the caller must dispose it. Shared
		/// style brushes and system brushes return false.
		/// </summary>
		internal static bool TryGetForeBrush(Element e, out Brush brush)
		{
			// No foreground gradients for now.
			for (Element p = e; p != null; p = p.Parent)
			{
				Style s = p.GetRenderStyle();
				if (s != null)
				{
					if (s.Owner != null)
					{
						DynamicStyle ds = s.FrozenDS;
						if (ds == null)
						{
							ds = new DynamicStyle(s);
							p.ApplyDynamicStyle(ds);
						}
						brush = new SolidBrush(FixColor(ds.ForeColor));
						return true;
					}
					else if (s.ForeBrush != null)
					{
						// The grey text brush is used only when the found style is the element's
						// own base style and the element is disabled. An ancestor's brush or a
						// state variant is kept.
						brush = s != p.Style || e.IsEnabled ? s.ForeBrush : SystemBrushes.GrayText;
						return false;
					}
				}
			}
			brush = e.IsEnabled ? Style.DefaultStyle.ForeBrush : SystemBrushes.GrayText;
			return false;
		}

		/// <summary>
		/// Gets the foreground color to use for text-related measurements and rendering.
		/// </summary>
		/// <param name="element">Element to inspect.</param>
		/// <param name="ignoreDisabled">true to ignore whether the element is enabled, to get the actual render color regardless of enabled state.</param>
		/// <returns>The color to use.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Color GetForeColor(Element element, bool ignoreDisabled = false)
		{
			for (Element e = element; e != null; e = e.Parent)
			{
				Style s = e.GetRenderStyle();
				if (s != null)
				{
					if (s.Owner != null)
					{
						DynamicStyle ds = s.FrozenDS;
						if (ds == null)
						{
							ds = new DynamicStyle(s);
							e.ApplyDynamicStyle(ds);
						}
						return FixColor(ds.ForeColor);
					}
					else if (s.ForeBrush != null)
					{
						// As in TryGetForeBrush: the colour greys only when the element's own base
						// style supplies it.
						if (!ignoreDisabled && (s == e.Style && !element.IsEnabled))
						{
							return SystemColors.GrayText;
						}
						return s.ForeColor;
					}
				}
			}

			if (!ignoreDisabled && !element.IsEnabled)
			{
				return SystemColors.GrayText;
			}
			return Style.DefaultStyle.ForeColor;
		}

		/// <summary>
		/// Gets the color to use for the background of an opaque element.
		/// </summary>
		/// <param name="e">Element to inspect.</param>
		/// <returns>The background color to use.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Color GetBackColor(Element e)
		{
			for (; e != null; e = e.Parent)
			{
				Style s = e.GetRenderStyle();
				if (s != null)
				{
					Color c = Color.Empty;
					// Plain styles give BackColor. Dynamic styles give the colour of their back
					// brush provider, if any.
					if (s.Owner == null)
						c = s.BackColor;
					else
					{
						DynamicStyle ds = s.FrozenDS;
						if (ds == null)
						{
							ds = new DynamicStyle(s);
							e.ApplyDynamicStyle(ds);
						}
						if (ds.BackBrushProvider != null)
						{
							c = ds.BackBrushProvider.GetBrushColor();
						}
					}
					// Fully transparent colours are skipped so an ancestor's background shows
					// through.
					if (c.A > 0)
						return c;
				}
			}
			return Style.DefaultStyle.BackColor;
		}
		#endregion

		#region Painting
		/// <summary>
		/// Paints the element.
		/// </summary>
		/// <param name="s">Style to use for rendering.</param>
		/// <param name="g">Graphics context to paint the element to.</param>
		/// <param name="content">Value to render as content.</param>
		/// <param name="r">Bounding rectangle within which to render the element.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RenderContent(Style s, Graphics g, object content, Rectangle r)
		{
			DynamicStyle ds = null;
			if (s.Owner != null)
			{
				ds = s.FrozenDS;
				if (ds == null)
				{
					ds = new DynamicStyle(s);
					this.ApplyDynamicStyle(ds);
				}
			}

			// Margins are outside the painted area, so everything below draws in the deflated
			// rectangle, the shadow included.
			Thickness rc = s.MarginsRtl;
			r = rc.Deflate(r);

			if (s.HasShadow())
			{
				RenderShadow(s, g, r);
			}

			// Kept before the border deflation. Dynamic-style content is laid out against it at
			// the end.
			Rectangle bounds = r;

			Thickness border = (ds != null) ? ds.Border : s.Border;
			// Ellipses are drawn only for dynamic styles; a plain style with Ellipse gets the
			// rectangular path.
			if (s.Ellipse && (ds != null))
			{
				// Shrinks by one pixel so the right and bottom edges of the ellipse stay inside r.
				r.Width -= 1;
				r.Height -= 1;
				SmoothingMode saveSM = g.SmoothingMode;
				g.SmoothingMode = SmoothingMode.HighQuality;
				int eWidth = Math.Max(border.Left, 0);
				// The ellipse is inset by half the pen width so a centred pen stays inside. For
				// example, a 4 px border gives a 2 px inset.
				if (eWidth > 1)
					r.Inflate(-eWidth / 2, -eWidth / 2);
				if (r.Width > 0 && r.Height > 0)
				{
					IBrushProvider bProvider = ds.BackBrushProvider;
					if (bProvider != null)
					{
						Brush b = bProvider.GetBrush(r);
						Brush brush = b;
						Brush clonedB = null;
						// Right-to-left gradients are mirrored on a clone so the provider's brush
						// is not changed. The clone is always disposed; the original is disposed
						// only if the provider asks for it.
						if (RightToLeft && BrushExtensions.IsGradientBrush(b))
						{
							Rectangle bk = r;
							bk.Inflate(1, 1);
							clonedB = (Brush)b.Clone();
							BrushExtensions.ApplyGradientTransform(clonedB, bk, 0f, true, false);
							brush = clonedB;
						}
						if (brush != null)
							g.FillEllipse(brush, r);
						if (b != null && bProvider.DisposeBrushAfterUse)
							b.Dispose();
						if (clonedB != null)
							clonedB.Dispose();
					}
					if (ds.BackImage != null)
					{
						Rectangle bc = r;
						Thickness ec = s.BackImagePaddingRtl;
						bc.X += ec.Left;
						bc.Y += ec.Top;
						bc.Width -= ec.Width;
						bc.Height -= ec.Height;
						if (bc.Width > 0 && bc.Height > 0)
						{
							Region reg = g.Clip;
							using (GraphicsPath path = new GraphicsPath())
							{
								path.AddEllipse(r);
								using (Region reg0 = new Region(path))
								{
									g.IntersectClip(reg0);
									RenderImage(g, ds.BackImage, bc,
										s.BackImageScaling, s.BackImageAlignment,
										false, s.RightToLeft, false);
									g.Clip = reg;
								}
							}
						}
					}
				}

				if (eWidth > 0 && ds.BorderBrush != null)
				{
					Pen p = new Pen(ds.BorderBrush, eWidth);
					g.DrawEllipse(p, r);
					p.Dispose();
				}
				g.SmoothingMode = saveSM;
			}
			else
			{
				if (border.IsEmpty)
				{
					border = Thickness.Empty;
				}
				else
				{
					// Style borders are stored left-to-right and mirrored here for right-to-left.
					if (s.RightToLeft)
						border = border.SwapLeftRight();

					Brush bBrush = (ds != null) ? ds.BorderBrush : s.BorderBrush;
					if (bBrush != null)
					{
						// EdgeMode drops border sides: List drops the right side, Wheel both
						// sides, and Custom the left side. This applies only to the filled brush
						// border.
						var draw = EdgeMode;
						switch (draw)
						{
							case PickerLayout.List:
								border.Right = 0;
								break;
							case PickerLayout.Wheel:
								border.Left = border.Right = 0;
								break;
							case PickerLayout.Custom:
								border.Left = 0;
								break;
						}
						// The path holds the outer and inner outlines, so filling it paints only
						// the ring between them.
						using (GraphicsPath path = GetBorderPath(s, r, border))
							g.FillPath(bBrush, path);
					}
					else if (ds != null && (ds.BorderTop != null || ds.BorderBottom != null || ds.BorderLeft != null || ds.BorderRight != null))
					{
						BorderEdges.Render(g, r, s.Corners, border, ds.BorderLeft, ds.BorderRight, ds.BorderTop, ds.BorderBottom, s.RightToLeft);
					}

					if (s.BorderEdges != null && !s.BorderEdges.IsEmpty)
					{
						s.BorderEdges.Render(g, r, s.Corners, border, s.RightToLeft);
					}

					// The background and image are drawn inside the border, not under it.
					r = border.Deflate(r);
				}

				if (r.Width > 0 && r.Height > 0)
				{
					IBrushProvider bProvider = (ds != null) ? ds.BackBrushProvider : s.BackBrushProvider;
					if (bProvider != null)
					{
						Brush b = bProvider.GetBrush(r);
						Brush brush = b;
						Brush clonedB = null;
						if (RightToLeft && BrushExtensions.IsGradientBrush(b))
						{
							Rectangle bk = r;
							bk.Inflate(1, 1);
							clonedB = (Brush)b.Clone();
							BrushExtensions.ApplyGradientTransform(clonedB, bk, 0f, true, false);
							brush = clonedB;
						}
						if (brush != null)
						{
							if (s.Corners.IsEmpty)
								g.FillRectangle(brush, r);
							else
							{
								using (GraphicsPath path = GetRoundRectPath(s, r, border))
								{
									g.FillPath(brush, path);
								}
							}
						}
						if (b != null && bProvider.DisposeBrushAfterUse)
							b.Dispose();
						if (clonedB != null)
							clonedB.Dispose();
					}
					Image img = (ds != null) ? ds.BackImage : s.BackImage;
					if (img != null)
					{
						Rectangle bc = r;
						Thickness ec = s.BackImagePaddingRtl;
						bc.X += ec.Left;
						bc.Y += ec.Top;
						bc.Width -= ec.Width;
						bc.Height -= ec.Height;
						if (bc.Width > 0 && bc.Height > 0)
						{
							if (s.Corners.IsEmpty)
								RenderImage(g, img, bc, s.BackImageScaling, s.BackImageAlignment,
									false, s.RightToLeft, s.BackImageAllowFlip && ds == null);
							else
							{
								Region reg = g.Clip;
								using (GraphicsPath path = GetRoundRectPath(s, r, border))
								{
									using (Region reg0 = new Region(path))
									{
										g.IntersectClip(reg0);
										RenderImage(g, img, bc, s.BackImageScaling, s.BackImageAlignment,
											false, s.RightToLeft, s.BackImageAllowFlip && ds == null);
										g.Clip = reg;
									}
								}
							}
						}
					}
				}
			}

			// render content
			if (content != null)
			{
				Thickness tc = s.PaddingRtl;
				// With a dynamic style, padding is taken from the pre-border rectangle, so the
				// content ignores border width.
				r = tc.Deflate(ds != null ? bounds : r);
				if (r.Width > 0 && r.Height > 0)
					RenderContent(s, g, content, r, ds);
			}
		}

		private void RenderContent(Style style, Graphics g, object content, Rectangle rect, DynamicStyle ds)
		{
			string s = content as string;
			if (s != null)
			{
				if (s.Length == 0)
					return;
				TextDecoration td = TextDecoration.Default;
				if (ds != null)
					td = ds.TextDecoration;
				Font f = GetFont(this);
				bool free = false;
				if (td != TextDecoration.Default)
					free = FixTextDecoration(ref f, td);
				switch (style.TextDirection)
				{
					case TextDirection.Normal:
						DrawText(g, s, f, rect, style, ds);
						break;
					case TextDirection.Up:
						using (Matrix m = new Matrix())
						{
							Matrix m0 = g.Transform;
							// Text going up is drawn with the same string format, rotated 180
							// degrees about the centre of rect. The previous transform is restored
							// afterwards.
							m.RotateAt(180.0f, new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2));
							g.Transform = m;
							DoRenderString(style, ds, g, s, f, rect);
							g.Transform = m0;
						}
						break;
					case TextDirection.Down:
						DoRenderString(style, ds, g, s, f, rect);
						break;
				}
				if (free) f.Dispose();
				return;
			}
			bool disposeImage = false;
			Image img = content as Image;
			if (img == null)
			{
				byte[] imageBytes = content as byte[];
				if (imageBytes != null)
				{
					img = GetImage(imageBytes);
					if (img != null)
					{
						disposeImage = true;
					}
				}
			}
			if (img != null)
			{
				RenderImage(g, img, rect, style.ImageScaling, style.ImageAlignment, !this.IsEnabled, style.RightToLeft, style.ImageAllowFlip);
				if (disposeImage)
					img.Dispose();
				return;
			}
			// Non-string, non-image content is formatted by the element's base Style, not the
			// style passed in.
			s = this.Style.FormatValue(content);
			if (s.Length == 0) return;
			{
				TextDecoration td = TextDecoration.Default;
				if (ds != null)
					td = ds.TextDecoration;
				Font f = GetFont(this);
				bool free = false;
				if (td != TextDecoration.Default)
					free = FixTextDecoration(ref f, td);

				DrawText(g, s, f, rect, style, ds);
				if (free) f.Dispose();
			}
		}
		private void RenderShadow(Style s, Graphics g, Rectangle r)
		{
			using (GraphicsPath path = CreateBoundsPath(s, r))
			{
				// Four layers, each 1 px further down and right, at alpha 110, 80, 50 and 20. Each
				// layer excludes the element's own shape, so only the outer edge darkens.
				for (int offset = 1; offset <= 4; offset++)
				{
					Rectangle r0 = r;
					r0.Offset(offset, offset);
					using (GraphicsPath path0 = CreateBoundsPath(s, r0))
					using (Region reg = new Region(path0))
					using (Brush b = new SolidBrush(Color.FromArgb(140 - (30 * offset), Color.Black)))
					{
						reg.Exclude(path);
						g.FillRegion(b, reg);
					}
				}
			}
		}

		// makes a rounded path
		internal GraphicsPath CreateBoundsPath(Style style, Rectangle r)
		{
			GraphicsPath path = new GraphicsPath();
			if (!style.Corners.IsEmpty)
			{
				BuildRoundRectPath(style, path, r, Thickness.Empty);
			}
			else
			{
				path.AddRectangle(r);
			}
			return path;
		}

		private GraphicsPath GetRoundRectPath(Style style, Rectangle r, Thickness border)
		{
			GraphicsPath path = new GraphicsPath();
			BuildRoundRectPath(style, path, r, border);
			return path;
		}

		protected virtual GraphicsPath GetBorderPath(Style style, Rectangle bounds, Thickness broder)
		{
			GraphicsPath path = new GraphicsPath();
			if (style.Corners.IsEmpty)
			{
				path.AddRectangle(bounds);
				bounds = broder.Deflate(bounds);
				if (bounds.Width > 0 && bounds.Height > 0)
				{
					path.AddRectangle(bounds);
				}
			}
			else
			{
				this.BuildRoundRectPath(style, path, bounds, Thickness.Empty);
				bounds = broder.Deflate(bounds);
				if (bounds.Width > 0 && bounds.Height > 0)
				{
					// The inner outline is a separate figure, so the fill leaves a hole inside the
					// border.
					path.CloseFigure();
					this.BuildRoundRectPath(style, path, bounds, broder);
				}
			}
			return path;
		}

		/// <summary>
		/// Draws a rounded rectangle into a single path. It also creates the necessary path
		///  to define a border in it's enterity.
		/// </summary>
		/// <param name="s">Style used to build path.</param>
		/// <param name="p">Graphics path to draw to.</param>
		/// <param name="r">Rectangle to draw within path.</param>
		/// <param name="t">Thickness to be used in creating the border path.</param>
		/// <remarks>
		/// This function is not normally required and the element's <see cref="Style"></see> object defines
		/// the corner radius if it is needed.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void BuildRoundRectPath(Style s, GraphicsPath p, Rectangle r, Thickness t)
		{
			Corners c = s.Corners;
			if (s.RightToLeft)
				c = c.SwapLeftRight();
			// The inner corner radii shrink by the border thickness so the inner curve follows the
			// outer one.
			Rectangle lt = BuildCornerRectangle(r, c.LeftTop - t.Left, c.LeftTop - t.Top);
			Rectangle rt = BuildCornerRectangle(r, c.RightTop - t.Right, c.RightTop - t.Top);
			Rectangle lb = BuildCornerRectangle(r, c.LeftBottom - t.Left, c.LeftBottom - t.Bottom);
			Rectangle rb = BuildCornerRectangle(r, c.RightBottom - t.Right, c.RightBottom - t.Bottom);
			// The right and bottom corner boxes are anchored to the far edges of r.
			rt.X = r.Right - rt.Width;
			rb.X = r.Right - rb.Width;
			lb.Y = r.Bottom - lb.Height;
			rb.Y = r.Bottom - rb.Height;
			// we draw top, right, bottom, left
			p.AddLine(lt.X + lt.Width / 2, lt.Y, rt.X + rt.Width / 2, rt.Y);
			// Arcs below 2 px wide or with no height are skipped, leaving a square corner.
			if (rt.Width > 1 && rt.Height > 0)
				p.AddArc(rt.X, rt.Y, rt.Width - 1, rt.Height, 270, 90);

			p.AddLine(rt.Right, rt.Y + rt.Height / 2, rb.Right, rb.Bottom - rb.Height / 2);
			if (rb.Width > 1 && rb.Height > 1)
				p.AddArc(rb.X, rb.Y, rb.Width - 1, rb.Height - 1, 0, 90);

			p.AddLine(rb.Right - rb.Width / 2, rb.Bottom, lb.X + lb.Width / 2, lb.Bottom);
			if (lb.Width > 0 && lb.Height > 1)
				p.AddArc(lb.X, lb.Y, lb.Width, lb.Height - 1, 90, 90);

			p.AddLine(lb.X, lb.Bottom - lb.Height / 2, lt.X, lt.Y + lt.Height / 2);
			if (lt.Width > 0 && lt.Height > 0)
				p.AddArc(lt.X, lt.Y, lt.Width, lt.Height, 180, 90);


		}

		// makes a rounded corner given a radius, an (X, Y) origin, and a desired height to translate
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected Rectangle BuildCornerRectangle(Rectangle r, int radiusX, int radiusY)
		{
			// A corner box is twice the radius and at most half the rectangle. For example, a
			// width of 20 with radius 15 gives min(10, 30) = 10. A negative radius becomes 0.
			r.Width = Math.Max(0, Math.Min(r.Width / 2, 2 * radiusX));
			r.Height = Math.Max(0, Math.Min(r.Height / 2, 2 * radiusY));
			return r;
		}

		/// <summary>
		/// Returns true only when a new Font was made, which the caller must dispose. Strikeout or
		/// Underline wins over the matching No* flag.
		/// </summary>
		static bool FixTextDecoration(ref Font f, TextDecoration td)
		{
			FontStyle newStyle = f.Style;
			if ((td & TextDecoration.Strikeout) == TextDecoration.Strikeout)
				newStyle |= FontStyle.Strikeout;
			else if ((td & TextDecoration.NoStrikeout) == TextDecoration.NoStrikeout)
				newStyle &= ~FontStyle.Strikeout;
			if ((td & TextDecoration.Underline) == TextDecoration.Underline)
				newStyle |= FontStyle.Underline;
			else if ((td & TextDecoration.NoUnderline) == TextDecoration.NoUnderline)
				newStyle &= ~FontStyle.Underline;
			if (newStyle != f.Style)
			{
				f = new Font(f, newStyle);
				return true;
			}
			return false;
		}

		// default (virtual) is to draw with TextRenderer
		internal virtual void DrawText(Graphics g, string txt, Font font, Rectangle rect, Style rs, DynamicStyle ds)
		{
			TextRenderer.DrawText(g, txt, font, rect,
				ds == null ? GetForeColor(this) : FixColor(ds.ForeColor), rs.TFormatFlags);
		}

		internal void DoRenderString(Style style, DynamicStyle ds, Graphics g, string s, Font f, Rectangle r)
		{
			Brush br;
			bool disposeBrush;
			if (ds == null)
			{
				// The brush is disposed only when TryGetForeBrush says it created it.
				disposeBrush = TryGetForeBrush(this, out br);
			}
			else
			{
				br = new SolidBrush(FixColor(ds.ForeColor));
				disposeBrush = true;
			}
			StringFormat sf = style.SFormatFlags;
			g.DrawString(s, f, br, r, sf);
			sf.Dispose();
			if (disposeBrush)
				br.Dispose();
		}
		#endregion

		#region Image Handling
		/// <summary>
		/// Renders an image.
		/// </summary>
		/// <param name="g">Graphics to draw image.</param>
		/// <param name="img">Image to draw.</param>
		/// <param name="rc">Cliping rectangle.</param>
		/// <param name="scale">Image scaling method.</param>
		/// <param name="align">Image alignment within cliping rectangle.</param>
		/// <param name="disabled">Whether to draw the image disabled.</param>
		/// <param name="rtl">Whether to flip images in RTL mode.</param>
		///               <param name="allowFlipImage">Whether allow flip image</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void RenderImage(Graphics g, Image img, Rectangle rc, ImageScaling scale, ImageAlignment align, bool disabled, bool rtl, bool allowFlipImage)
		{
			if (scale == ImageScaling.Hide)
				return;
			float scaleX = 1.0f, scaleY = 1.0f;
			bool disposeImg = false;
			if (rtl && allowFlipImage)
			{
				// Flips a copy so the caller's image is never changed.
				img = new Bitmap(img);
				img.RotateFlip(RotateFlipType.RotateNoneFlipX);
				disposeImg = true;
			}

			// Read after the flip copy so it is the size of the image actually drawn.
			Size imgSize = img.Size;

			switch (scale)
			{
				case ImageScaling.Stretch:
					if (disabled)
						g.DrawImage(img, rc, 0, 0, imgSize.Width, imgSize.Height, GraphicsUnit.Pixel, bw, null, IntPtr.Zero);
					else
						g.DrawImage(img, rc);
					break;

				case ImageScaling.TileStretch:
				case ImageScaling.TileStretchHorizontal:
				case ImageScaling.TileStretchVertical:
					DrawStretchedTiles(g, img, rc, scale, imgSize.Width, imgSize.Height, disabled);
					break;

				case ImageScaling.Tile:
					using (TextureBrush tb = new TextureBrush(img, WrapMode.Tile))
					{
						tb.TranslateTransform(rc.X, rc.Y);
						g.FillRectangle(tb, rc);
					}
					break;

				case ImageScaling.Scale:
					if (imgSize.Width > 0 && imgSize.Height > 0)
					{
						// One factor for both axes fits the image inside rc and keeps its aspect
						// ratio. For example, a 200x200 image in 100x50 gives 0.25, which draws
						// 50x50.
						scaleX = scaleY = Math.Min(rc.Width / (float)imgSize.Width, rc.Height / (float)imgSize.Height);
					}
					goto case ImageScaling.Clip;

				case ImageScaling.Clip:
					Rectangle dr = rc;
					// Rounds to the nearest pixel; Clip keeps a factor of 1.
					dr.Width = (int)(imgSize.Width * scaleX + 0.5f);
					dr.Height = (int)(imgSize.Height * scaleY + 0.5f);

					// implement RightToLeft (not rotate). we can only reverse horizontal align.
					if (rtl)
					{
						// Only the horizontal side is mirrored. The centre alignments stay as they
						// are.
						switch (align)
						{
							case ImageAlignment.LeftTop:
								align = ImageAlignment.RightTop;
								break;
							case ImageAlignment.RightTop:
								align = ImageAlignment.LeftTop;
								break;
							case ImageAlignment.LeftCenter:
								align = ImageAlignment.RightCenter;
								break;
							case ImageAlignment.RightCenter:
								align = ImageAlignment.LeftCenter;
								break;
							case ImageAlignment.LeftBottom:
								align = ImageAlignment.RightBottom;
								break;
							case ImageAlignment.RightBottom:
								align = ImageAlignment.LeftBottom;
								break;
						}
					}

					dr = AdjustAlignement(rc, dr, align);       // align
					// Drawn without a clip when it fits. Otherwise the clip is narrowed to rc and
					// restored afterwards.
					if (rc.Contains(dr))
					{
						if (disabled)
							g.DrawImage(img, dr, 0, 0, imgSize.Width, imgSize.Height, GraphicsUnit.Pixel, bw, null, IntPtr.Zero);
						else
							g.DrawImage(img, dr);
					}
					else // need clip, too
					{
						// Metafiles are converted to a bitmap before clipped drawing.
						if (img is Metafile) // even windows has problems with metafile clipping
						{
							img = new Bitmap(img);
							disposeImg = true;
						}

						Region oldClip = g.Clip;
						g.IntersectClip(rc);
						if (disabled)
							g.DrawImage(img, dr, 0, 0, imgSize.Width, imgSize.Height, GraphicsUnit.Pixel, bw, null, IntPtr.Zero);
						else
							g.DrawImage(img, dr);
						g.Clip = oldClip;
					}
					break;
			}

			if (disposeImg)
				img.Dispose();
		}

		private static void DrawStretchedTiles(Graphics g, Image img, Rectangle rc, ImageScaling scale, int w, int h, bool disabled)
		{
			// adjust the center part of the image to fit into 'rc'
			Size tileSize = new Size(Math.Max(1, Math.Min(w / 3, rc.Width / 3)), Math.Max(1, Math.Min(h / 3, rc.Height / 3)));
			switch (scale)
			{
				case ImageScaling.TileStretchHorizontal:
					// A zero height skips the corners and the top and bottom bands, so the image
					// is stretched only horizontally. A zero width does the same vertically.
					tileSize.Height = 0;
					break;
				case ImageScaling.TileStretchVertical:
					tileSize.Width = 0;
					break;
			}

			// draw the 9 rectangles
			Rectangle dr, sr;

			// Corners
			if (tileSize.Height > 0 && tileSize.Width > 0)
			{
				dr = new Rectangle(rc.Location, tileSize);
				sr = new Rectangle(Point.Empty, tileSize);
				if (disabled)
					g.DrawImage(img, dr, sr.X, sr.Y, sr.Width, sr.Height, GraphicsUnit.Pixel, bw);
				else
					g.DrawImage(img, dr, sr, GraphicsUnit.Pixel);
				dr.X = rc.Right - tileSize.Width;
				sr.X = w - tileSize.Width;
				if (disabled)
					g.DrawImage(img, dr, sr.X, sr.Y, sr.Width, sr.Height, GraphicsUnit.Pixel, bw);
				else
					g.DrawImage(img, dr, sr, GraphicsUnit.Pixel);
				dr = new Rectangle(new Point(rc.X, rc.Bottom - tileSize.Height), tileSize);
				sr = new Rectangle(new Point(0, h - tileSize.Height), tileSize);
				if (disabled)
					g.DrawImage(img, dr, sr.X, sr.Y, sr.Width, sr.Height, GraphicsUnit.Pixel, bw);
				else
					g.DrawImage(img, dr, sr, GraphicsUnit.Pixel);
				dr.X = rc.Right - tileSize.Width;
				sr.X = w - tileSize.Width;
				if (disabled)
					g.DrawImage(img, dr, sr.X, sr.Y, sr.Width, sr.Height, GraphicsUnit.Pixel, bw);
				else
					g.DrawImage(img, dr, sr, GraphicsUnit.Pixel);
			}

			// Top and Bottom Center
			if (tileSize.Height > 0)
			{
				dr = new Rectangle(rc.X + tileSize.Width, rc.Y, rc.Width - 2 * tileSize.Width, tileSize.Height);
				sr = new Rectangle(tileSize.Width, 0, w - 2 * tileSize.Width, tileSize.Height);
				if (disabled)
					g.DrawImage(img, dr, sr.X, sr.Y, sr.Width, sr.Height, GraphicsUnit.Pixel, bw);
				else
					g.DrawImage(img, dr, sr, GraphicsUnit.Pixel);
				dr.Y = rc.Bottom - tileSize.Height;
				sr.Y = h - tileSize.Height;
				if (disabled)
					g.DrawImage(img, dr, sr.X, sr.Y, sr.Width, sr.Height, GraphicsUnit.Pixel, bw);
				else
					g.DrawImage(img, dr, sr, GraphicsUnit.Pixel);
			}

			// Left and Right Center
			if (tileSize.Width > 0)
			{
				dr = new Rectangle(rc.X, rc.Y + tileSize.Height, tileSize.Width, rc.Height - 2 * tileSize.Height);
				sr = new Rectangle(0, tileSize.Height, tileSize.Width, h - 2 * tileSize.Height);
				if (disabled)
					g.DrawImage(img, dr, sr.X, sr.Y, sr.Width, sr.Height, GraphicsUnit.Pixel, bw);
				else
					g.DrawImage(img, dr, sr, GraphicsUnit.Pixel);
				dr.X = rc.Right - tileSize.Width;
				sr.X = w - tileSize.Width;
				if (disabled)
					g.DrawImage(img, dr, sr.X, sr.Y, sr.Width, sr.Height, GraphicsUnit.Pixel, bw);
				else
					g.DrawImage(img, dr, sr, GraphicsUnit.Pixel);
			}

			// Center
			dr = new Rectangle(rc.X + tileSize.Width, rc.Y + tileSize.Height, rc.Width - 2 * tileSize.Width, rc.Height - 2 * tileSize.Height);
			sr = new Rectangle(tileSize.Width, tileSize.Height, w - 2 * tileSize.Width, h - 2 * tileSize.Height);
			if (disabled)
				g.DrawImage(img, dr, sr.X, sr.Y, sr.Width, sr.Height, GraphicsUnit.Pixel, bw);
			else
				g.DrawImage(img, dr, sr, GraphicsUnit.Pixel);
		}

		private static Image GetImage(byte[] buffer)
		{
			int start = 0;
			// Header bytes are checked before the image is decoded.
			if (buffer.Length >= 80 && buffer[0] == 0x15 && buffer[1] == 0x1C)
			{
				// Delphi graphic
				start = 78;
				if (!(buffer[start] == 66 && buffer[start + 1] == 77))
				{
					// check for 'BM'
					start = buffer[2] + buffer[14];
					for (; start < buffer.Length - 1; start++)
					{
						if (buffer[start] == 66 && buffer[start + 1] == 77)
							break;
					}
				}
				if (buffer[start] != 66 || buffer[start + 1] != 77)
					return null;
			}

			// turn into an image
			Image img = null;
			// Undecodable data yields null rather than an exception.
			try
			{
				System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer, start, buffer.Length - start);
				img = Image.FromStream(ms);
				ms.Dispose();
			}
			catch { }
			return img;
		}

		private static Rectangle AdjustAlignement(Rectangle outRect, Rectangle innRect, ImageAlignment align)
		{
			// The centre alignments offset by half of the spare space. The spare space is negative
			// when the image is larger than the rectangle.
			int dx = outRect.Width - innRect.Width, dy = outRect.Height - innRect.Height;
			int cx = dx / 2, cy = dy / 2;

			switch (align)
			{
				case ImageAlignment.LeftTop: break;  // do nothing
				case ImageAlignment.RightTop: innRect.Offset(dx, 0); break;
				case ImageAlignment.CenterTop: innRect.Offset(cx, 0); break;
				case ImageAlignment.LeftCenter: innRect.Offset(0, cy); break;
				case ImageAlignment.RightCenter: innRect.Offset(dx, cy); break;
				case ImageAlignment.CenterCenter: innRect.Offset(cx, cy); break;
				case ImageAlignment.LeftBottom: innRect.Offset(0, dy); break;
				case ImageAlignment.RightBottom: innRect.Offset(dx, dy); break;
				case ImageAlignment.CenterBottom: innRect.Offset(cx, dy); break;
			}
			return innRect;
		}
		#endregion

		#region Implementation
		private void ResetDisabledHot(Element parent)
		{
			if (parent != null)
			{
				parent.SetFlags(ElementFlags.Hot, false);
				var children = parent.Children;
				if (children != null)
				{
					for (int i = 0; i < children.Count; i++)
						ResetDisabledHot(children[i]);
				}
			}
		}

		private void SetDirtyStyle(bool layoutOnly)
		{
			if (HasChildren)
			{
				foreach (Element e in Children)
				{
					if (e != null && !e.IsDirty)
					{
						// Layout-only changes do not mark ContentElement children dirty.
						if (layoutOnly && e is ContentElement) continue;
						e.SetFlags(ElementFlags.Dirty, true);
						e.SetDirtyStyle(layoutOnly);
					}
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetParent(Element parent)
		{
			{
				// Moving to a new parent requires detaching first (SetParent(null)). Setting the
				// same parent again is allowed.
				if (_parent != null && parent != null && _parent != parent)
				{
					throw new ArgumentException("Element is already a child of another Element.");
				}

				this._parent = parent;
				if (parent != null)
				{
					if (this.InheritedRtl)
					{
						SetRightToLeftImpl(parent.RightToLeft);
					}
					// DPI is rescaled only when a host is reachable. Otherwise the next Layout
					// call handles it.
					int deviceDpiOld = _deviceDpi;
					if (this.HostControl != null)
					{
						// For the screens with current os the HostControl could be not null before we know the correct Dpi.
						// Just do not set. Such situation should resolves by next Layout() call. 
						RescaleConstantsForDpi(deviceDpiOld, GetDeviceDPI());
					}
					SetDirty();
				}
				else
				{
					// Detaching frees UI resources through FinalizeUI.
					FinalizeUI();
				}
			}
		}

		/// <summary>
		/// Gets the given ElementFlags for this element.
		/// </summary>
		/// <param name="flags">Flags to get.</param>
		/// <returns>True if all flags in the parameter were set in this element.</returns>
		public bool GetFlags(ElementFlags flags)
		{
			// True only if every requested flag is set. A combined value needs all of its bits.
			return (this._flags & flags) == flags;
		}

		/// <summary>
		/// Sets or clears flags for this element and raises a state change event marshalled from the flags.
		/// </summary>
		/// <param name="flags">Flags to set/clear.</param>
		/// <param name="value">Flag value to set the values indicated to.</param>
		/// <returns>True when a flag was actually changed.</returns>
		/// <seealso cref="OnStateChanged"/>
		public bool SetFlags(ElementFlags flags, bool value)
		{
			return SetFlags(flags, value, true);
		}

		/// <summary>
		/// Sets or clears flags for this element and optionally raises a state change event diretly from the flags.
		/// </summary>
		/// <param name="flags">Flags to set/clear.</param>
		/// <param name="value">Flag value to set the values indicated to.</param>
		/// <param name="notify">True to raise a state changed event directly from flag changes.</param>
		/// <returns>True when a flag was actually changed.</returns>
		public bool SetFlags(ElementFlags flags, bool value, bool notify)
		{
			// The change is detected by comparing the whole flag value, so clearing flags that are
			// already clear returns false and raises nothing.
			ElementFlags old = this._flags;
			if (value)
				this._flags |= flags;
			else
				this._flags = (ElementFlags)((int)this._flags & (~(int)flags));
			if (this._flags != old)
			{
				if (notify)
					OnStateChanged(old);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets or sets whether the element should resize its width or height based on its content.
		/// </summary>
		public bool AutoSize
		{
			// True when either flag is set.
			get { return (this._flags & (ElementFlags.AutoWidth | ElementFlags.AutoHeight)) != 0; }
			// Setting it sets both flags.
			set { AutoWidth = value; AutoHeight = value; }
		}

		/// <summary>
		/// Gets or sets whether the element should resize its width based on its content.
		/// </summary>
		public bool AutoWidth
		{
			get { return GetFlags(ElementFlags.AutoWidth); }
			set { SetFlags(ElementFlags.AutoWidth, value); }
		}

		/// <summary>
		/// Gets or sets whether the element should resize its height based on its content.
		/// </summary>
		public bool AutoHeight
		{
			get { return GetFlags(ElementFlags.AutoHeight); }
			set { SetFlags(ElementFlags.AutoHeight, value); }
		}

		/// <summary>
		/// Sets the size of the element to the specified width, without actually changing the width
		/// property, preserving a previous AutoWidth flag.
		/// </summary>
		/// <param name="width">Element's width to set to.</param>
		/// <remarks>
		/// This method is useful during layout to increase the size of an element without changning its
		/// AutoWidth property. For example, Document.Layout can temporarily set the size for the columns
		/// needed while doing a column layout, then use <see cref="SetBounds"/> to fix it.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void SetWidth(int width)
		{
			// Changes the width only while AutoWidth is set and the value is not negative. A
			// manually sized element keeps its width.
			if (width > -1 && _bounds.Width != width && AutoWidth)
			{
				Rectangle old = _bounds;
				_bounds.Width = width;
				OnBoundsChanged(old, _bounds);
				SetDirty(true, true);
			}
		}

		/// <summary>
		/// Sets the size of the element to the specified height, without actually changing the height
		/// property, preserving a previous AutoHeight flag.
		/// </summary>
		/// <param name="height">Element's height to set to.</param>
		/// <remarks>
		/// This method is useful during layout to increase the size of an element without changning its
		/// AutoHeight property. For example, Document.Layout can temporarily set the size for the columns
		/// needed while doing a column layout, then use <see cref="SetBounds"/> to fix it.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void SetHeight(int height)
		{
			if (height > -1 && _bounds.Height != height && AutoHeight)
			{
				Rectangle old = _bounds;
				_bounds.Height = height;
				OnBoundsChanged(old, _bounds);
				SetDirty(true, true);
			}
		}

		/// <summary>
		/// Setes the size of the element width and height without marking the element as manually sized.
		/// </summary>
		/// <param name="width">The new Width of the element.</param>
		/// <param name="height">The new Height of the element.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetSize(int width, int height)
		{
			SetWidth(width);
			SetHeight(height);
		}

		/// <summary>
		/// Setes the size of the element width and height without marking the element as manually sized.
		/// </summary>
		/// <param name="sz">A structure containing the width and the height of the element.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetSize(Size sz)
		{
			SetWidth(sz.Width);
			SetHeight(sz.Height);
		}

		/// <summary>
		/// Sets the size of the element to the specified width and height, without affecting
		/// its AutoWidth/AutoHeight properties.
		/// </summary>
		/// <param name="width">Width to set. Can be -1 to leave the current width unmodified.</param>
		/// <param name="height">Height to set. Can be -1 to leave the current height unmodified.</param>
		/// <param name="updateChildren">True to ensure that all children are set to be dirty.</param>
		/// <returns>True if the element was resized.</returns>
		/// <remarks>
		/// This method is useful during layout to increase the size of an element without changning its
		/// AutoHeight/AutoWidth properties. Unlike <see cref="SetBounds"/>, this method updates the elemen's dirty flag.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool SetSizeToContent(int width, int height, bool updateChildren)
		{
			bool changed = false;
			// Taken once, so the height event also reports the original bounds as the old value.
			Rectangle old = _bounds;
			if (width > -1 && _bounds.Width != width && AutoWidth)
			{
				_bounds.Width = width;
				OnBoundsChanged(old, _bounds);
				changed = true;
			}
			if (height > -1 && _bounds.Height != height && AutoHeight)
			{
				_bounds.Height = height;
				OnBoundsChanged(old, _bounds);
				changed = true;
			}
			if (changed)
			{
				// Marks ancestors without invalidating, unlike SetDirty. Descendants are marked
				// only when asked, and only visible non-content children.
				SetFlags(ElementFlags.Dirty, true);
				for (Element p = Parent; p != null; p = p.Parent)
					p.SetFlags(ElementFlags.Dirty, true);
				if (updateChildren && HasChildren)
				{
					foreach (Element ce in Children)
						if (!ce.IsDirty && ce.Visible && !(ce is ContentElement))
							ce.SetFlags(ElementFlags.Dirty, true);
				}
				return true;
			}
			else return false;
		}

		/// <summary>
		/// Attempt to position element so it occupies the given rectangle with its default dimensions.
		/// </summary>
		/// <param name="g">Graphics object used for obtaining the layout size of the element.</param>
		/// <param name="r">Rectangle indicating the desired size and location for the element.</param>
		/// <remarks>SetBounds preserves the AutoHeight and AutoWidth flags.</remarks>
		/// <seealso cref="Layout"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetBounds(Graphics g, Rectangle r)
		{
			// The Width and Height setters change the auto flags, so they are saved first and
			// restored after layout.
			bool autoWidth = AutoWidth;
			bool autoHeight = AutoHeight;
			Left = r.X;
			Top = r.Y;
			Width = r.Width;
			Height = r.Height;
			Layout(g);
			SetFlags(ElementFlags.AutoHeight, autoHeight);
			SetFlags(ElementFlags.AutoWidth, autoWidth);
			// The dirty state left by the setters is cleared because layout has just run.
			SetDirty(false);
		}

		/// <summary>
		/// Retrieves an image by the embedded library names.
		/// </summary>
		/// <param name="name">String containing the embedded name of the resource to retireve.</param>
		/// <returns>The image resource.</returns>
		public static Image GetImageResource(string name)
		{
			return ResourceLoader.GetImage(name);
		}

		/// <summary>
		/// Retrieves an bitmap by the embedded library names.
		/// </summary>
		/// <param name="name">String containing the embedded name of the resource to retireve.</param>
		/// <returns>A bitmap resource.</returns>
		public static Bitmap GetBitmapResource(string name)
		{
			return (Bitmap)ResourceLoader.GetImage(name);
		}

		/// <summary>
		/// Find a mnemonic in an element tree.
		/// </summary>
		/// <param name="e">Root of a tree.</param>
		/// <param name="charCode">Mnemonic key value.</param>
		/// <returns>Parent of the element that has charCode in its hotkey prefix, or null if not found.</returns>
		public static IMnemonicElement FindMnemonic(Element e, char charCode)
		{
			// A hidden or disabled element hides its whole subtree from mnemonic search.
			if (!e.IsVisible || !e.IsEnabled)
				return null;
			ContentElement ce = e as ContentElement;
			if (ce != null && ce.RenderStyle.HotkeyPrefix == HotkeyPrefix.Show)
			{
				string txt = ce.GetValue() as string;
				if (txt != null && Control.IsMnemonic(charCode, txt))
				{
					// The match is reported as the nearest IMnemonicElement ancestor. A match
					// without one keeps the search going.
					IMnemonicElement parent = ce.GetParentOfType(typeof(IMnemonicElement)) as IMnemonicElement;
					if (parent != null)
						return parent;
				}
			}
			if (e.HasChildren)
			{
				foreach (object c in e.Children)
				{
					IMnemonicElement found = FindMnemonic((Element)c, charCode);
					if (found != null)
						return found;
				}
			}
			return null;
		}

		/// <summary>
		/// Checks if the given application handle has focus.
		/// </summary>
		/// <param name="notWinForms"><language name="c#">True</language><language name="c++/cli">true</language> to ignore if the window is a cross thread window.</param>
		/// <returns><language name="c#">True</language><language name="c++/cli">true</language> if the application handle has focus, otherwise <language name="c#">false</language><language name="c++/cli">false</language>.</returns>
		public static bool ApplicationHasFocus(bool notWinForms)
		{
			IntPtr foreWindow = GetForegroundWindow();
			if (foreWindow != IntPtr.Zero)
			{
				int procId = 0;
				int currentProId = Process.GetCurrentProcess().Id;
				GetWindowThreadProcessId(foreWindow, ref procId);
				// Only a foreground window in this process counts. With notWinForms set, it must
				// also not be a Windows Forms control.
				if (currentProId == procId)
				{
					// Ignore if it is Winform 
					if (!notWinForms || Control.FromHandle(foreWindow) == null)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Checks if the given Handle thread has focus.
		/// </summary>
		/// <param name="currentHandle">Current handle.</param>
		/// <returns><language name="c#">True</language><language name="c++/cli">true</language> if the handle thread has focus, otherwise <language name="c#">false</language><language name="c++/cli">false</language>.</returns>
		public static bool ThreadHasFocus(IntPtr currentHandle)
		{
			IntPtr foreWindow = GetForegroundWindow();
			if (foreWindow != IntPtr.Zero)
			{
				int key = 0;
				// GetWindowThreadProcessId returns the thread id and fills in the process id. Both
				// ids must match the foreground window's.
				int currentId = GetWindowThreadProcessId(currentHandle, ref key);
				int foreGroundID = 0;
				int foregrounhandle = GetWindowThreadProcessId(foreWindow, ref foreGroundID);
				if (key == foreGroundID && currentId == foregrounhandle)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Converts a point in element coordinates to control coordinates.
		/// </summary>
		/// <param name="p">Point in element coordinates.</param>
		/// <returns>Position in control coordinates.</returns>
		public Point PointToClient(Point p)
		{
			// Converts through the host control, then removes the element's offset within the
			// root.
			p = this.HostControl.PointToClient(p);
			Rectangle bounds = this.GetBounds(null);
			p.Offset(-bounds.X, -bounds.Y);
			return p;
		}

		/// <summary>
		/// Converts a point in element coordinates to screen coordinates.
		/// </summary>
		/// <param name="p">Point in element coordinates.</param>
		/// <returns>Position in client coordinates.</returns>
		public Point PointToScreen(Point p)
		{
			p = this.HostControl.PointToScreen(p);
			p.Offset(this.GetBounds(null).Location);
			return p;
		}

		/// <summary>
		/// The starting value 96 is the baseline DPI at which no scaling is applied.
		/// </summary>
		private int _deviceDpi = 96;

		protected int GetDeviceDPI()
		{
			IView view = this.HostControl as IView;
			if (view != null)
			{
				return view.DeviceDpi;
			}
			return 96;
		}

		protected void ScaleToDeviceDPI(Style value)
		{
			int i = GetDeviceDPI();
			// Scales the style in place, so a style shared by several elements is changed for all
			// of them.
			if (i != 96)
			{
				value.BackImagePadding = Win.Util.DpiHelper.ScaleToDPI(value.BackImagePadding, i);
				value.Border = Win.Util.DpiHelper.ScaleToDPI(value.Border, i);
				value.ChildSpacing = Win.Util.DpiHelper.ScaleToDPI(value.ChildSpacing, i);
				value.Margins = Win.Util.DpiHelper.ScaleToDPI(value.Margins, i);
				value.Padding = Win.Util.DpiHelper.ScaleToDPI(value.Padding, i);
			}
		}

		protected int ScaleToDeviceDPI(int value)
		{
			int i = GetDeviceDPI();
			if (i != 96)
			{
				return Win.Util.DpiHelper.ScaleToDPI(value, i);
			}
			return value;
		}

		protected Size ScaleToDeviceDPI(Size value)
		{
			int i = GetDeviceDPI();
			if (i != 96)
			{
				return Win.Util.DpiHelper.ScaleToDPI(value, i);
			}
			return value;
		}

		protected Thickness ScaleToDeviceDPI(Thickness value)
		{
			int i = GetDeviceDPI();
			if (i != 96)
			{
				return Win.Util.DpiHelper.ScaleToDPI(value, i);
			}
			return value;
		}
		#endregion

		#region WinApi
		[DllImport("user32.dll", ExactSpelling = true)]
		internal static extern int GetWindowThreadProcessId(IntPtr hWnd, ref int lpdwProcessId);

		[DllImport("user32.dll", ExactSpelling = true)]
		internal static extern IntPtr GetForegroundWindow();
		#endregion

		#region Automation
		/// <summary>
		/// Gets the name that identifies the element.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string UiaName
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Gets whether the element is offscreen.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool IsOffscreen
		{
			get { return false; }
		}
		#endregion

		#region ISupportUia Members
		bool Win.Accessibility.ISupportUia.Visible
		{
			get { return Visible; }
		}

		bool Win.Accessibility.ISupportUia.Enabled
		{
			get { return Enabled; }
		}

		Win.Accessibility.ISupportUia Win.Accessibility.ISupportUia.Parent
		{
			get { return Parent; }
		}

		Point Win.Accessibility.ISupportUia.Location
		{
			get { return Location; }
		}

		Size Win.Accessibility.ISupportUia.Size
		{
			get { return Size; }
		}

		event EventHandler Win.Accessibility.ISupportUia.VisibleChanged
		{
			add { this.VisibleChanged += value; }
			remove { this.VisibleChanged -= value; }
		}

		event EventHandler Win.Accessibility.ISupportUia.EnabledChanged
		{
			add { this.EnabledChanged += value; }
			remove { this.EnabledChanged -= value; }
		}

		event EventHandler<Win.Util.BoundsChangedEventArgs> Win.Accessibility.ISupportUia.BoundsChanged
		{
			add { this.BoundsChanged += value; }
			remove { this.BoundsChanged -= value; }
		}

		event EventHandler Win.Accessibility.ISupportUia.GotFocus
		{
			add { this.GotFocus += value; }
			remove { this.GotFocus -= value; }
		}

		event EventHandler Win.Accessibility.ISupportUia.LostFocus
		{
			add { this.LostFocus += value; }
			remove { this.LostFocus -= value; }
		}

		void Win.Accessibility.ISupportUia.SetFocus()
		{
			this.Focus();
		}
		#endregion

		internal PickerLayout EdgeMode
		{
			get { return this._edgeMode; }
			set { this._edgeMode = value; }
		}
		private PickerLayout _edgeMode;
		protected bool SuppressEvents { get; set; }
		#endregion
	}
}
