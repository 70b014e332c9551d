using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using C1.Win;
using C1.Win.Touch;
using C1.Win.SuperTooltip;

namespace C1.Framework
{
	/// <summary>
	/// The C1.Framework.XView control is container that holds and displays the tree of the framework elements.
	/// </summary>
	[ToolboxItem(false)]
	public class XView : ScrollableControl, IView, ISupportSuperTooltip
	{
		private const int WmDpiChangedBeforeParent = 0x02E2;
		private const int WmDpiChangedAfterParent = 0x02E3;

		private HostedElement _hostedElement;
		private Element _focusedElement;
		private Element _capturedElement;
		private Element _focusHoveredElement;
		private Element _hoveredElement;
		private bool _mouseIsOver;
		private bool _handleElementHost;
		private AutoSizeElement _autoSizeElement;
		private bool _highlightFocus;
		private SmoothingMode _smoothingMode;
		private TextRenderingHint _textRenderingHint;
		private long _lastValidationTime;
		private int _updateCount;
		private C1SuperTooltipBase _tooltip;
		private C1SuperTooltipBase _superTooltip;
		private bool _showToolTips;
		private bool _validating;
		private bool _dpiChanging;

		/// <summary>
		/// Initializes a new instance of the C1.Framework.XView class.
		/// </summary>
		public XView()
			: base()
		{
			_hostedElement = new HostedElement(this);
			ShowFocusCue = true;
		}

		/// <summary>
		/// Gets or sets the root element that is contained and displayed in the C1.Framework.XView control.
		/// </summary>
		[DefaultValue(null)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Element Element
		{
			get
			{
				return (_hostedElement != null) ? _hostedElement.Element : null;
			}
			set
			{
				if (_hostedElement.Element != value)
				{
					// Width is set to -1 before the new element is attached, so the next layout
					// sizes it fresh. Hover, capture and focus point into the old tree and are
					// cleared without raising any events on them.
					_hostedElement.Width = -1;
					_hostedElement.Element = value;
					if (_hoveredElement != null && _hoveredElement.IsHot)
						_hoveredElement.IsHot = false;
					_capturedElement = null;
					_focusHoveredElement = null;
					_hoveredElement = null;
					_focusedElement = null;
					if (value != null)
					{
						UpdateElementBounds();

						UpdateCursor();
						ScrollPosition = Point.Empty;
						Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the root element have to be automatically resized to fit the client area of the C1.Framework.XView control.
		/// </summary>
		[DefaultValue(AutoSizeElement.None)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public AutoSizeElement AutoSizeElement
		{
			get
			{
				return _autoSizeElement;
			}
			set
			{
				if (_autoSizeElement != value)
				{
					_autoSizeElement = value;
					UpdateElementBounds();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether a focus rectangle is to be drawn around the focused element.
		/// </summary>
		[DefaultValue(true)]
		internal bool ShowFocusCue
		{
			get
			{
				return _highlightFocus;
			}
			set
			{
				if (_highlightFocus != value)
				{
					_highlightFocus = value;
					if (_focusedElement != null)
						Invalidate(_focusedElement);
				}
			}
		}

		/// <summary>
		/// Gets or sets the rendering quality for everything drawn in the C1.Framework.XView control.
		/// </summary>
		[DefaultValue((SmoothingMode)SmoothingMode.Default)]
		protected SmoothingMode SmoothingMode
		{
			get
			{
				return _smoothingMode;
			}
			set
			{
				_smoothingMode = value;
			}
		}

		/// <summary>
		/// Gets or sets the text rendering quality for everything drawn in the C1.Framework.XView control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual TextRenderingHint TextRenderingHint
		{
			get
			{
				return _textRenderingHint;
			}
			set
			{
				_textRenderingHint = value;
			}
		}

		/// <summary>
		/// Overrides <see cref="Control.CreateGraphics"/> in order to support smoothing.
		/// </summary>
		public new Graphics CreateGraphics()
		{
			Graphics g = base.CreateGraphics();
			g.SmoothingMode = this.SmoothingMode;
			g.TextRenderingHint = this.TextRenderingHint;
			return g;
		}

		/// <summary>
		/// Invalidates a specified element.
		/// </summary>
		/// <param name="e">The element to be invalidated.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Invalidate(Element e)
		{
			// No element is repainted during BeginUpdate. A dirty element means layout changed, so
			// the whole control is repainted.
			if (e != null && Element != null && _updateCount <= 0)
			{
				if (e.IsDirty)
				{
					Invalidate();
				}
				else
				{
					Rectangle r = GetBounds(e);
					if (e.RenderStyle.HasShadow())
					{
						// The extra 4 px covers the shadow drawn past the bottom-right of the
						// element.
						r.Width += 4;
						r.Height += 4;
					}
					Invalidate(r);
				}
			}
		}
		/// <summary>
		/// Suspends the C1.Framework.XView control.
		/// </summary>
		protected void BeginUpdate()
		{
			_updateCount++;
		}

		/// <summary>
		/// Resumes the C1.Framework.XView control.
		/// </summary>
		protected void EndUpdate()
		{
			// When the count returns to zero, one repaint is issued. Calls to BeginUpdate and
			// EndUpdate must be balanced, because extra EndUpdate calls drive the count negative.
			_updateCount--;
			if (_updateCount == 0)
				Invalidate();
		}

		/// <summary>
		/// Gets the current bounds of the specified element inside of the C1.Framework.XView control.
		/// </summary>
		/// <param name="e">The element.</param>
		/// <returns>A rectangle structure that represents the elements current bounds.</returns>
		public Rectangle GetBounds(Element e)
		{
			return GetBounds(e, false, false);
		}

		/// <summary>
		/// Gets the current bounds of the specified element inside of the C1.Framework.XView control.
		/// </summary>
		/// <param name="e">The element.</param>
		/// <param name="contentArea">True, if only the content of HostedElement should be returned.</param>
		/// <param name="clip">True, if the rectangle of the element have to be cliped by the bounds of its parents.</param>
		/// <returns>A rectangle structure that represents the elements current bounds.</returns>
		public Rectangle GetBounds(Element e, bool contentArea, bool clip)
		{
			Rectangle result = e.GetBounds(null, contentArea, clip);
			Point scrollPos = ScrollPosition;
			// In RTL the horizontal scroll is mirrored. The offset adds the width the client has
			// beyond the element, for example client 500, element 300, ScrollPosition.X -20 gives
			// 220.
			if (IsRtlScroll)
				scrollPos = new Point(-ScrollPosition.X + (ClientSize.Width - Element.Width), ScrollPosition.Y);
			if (scrollPos != Point.Empty)
			{
				Point origin = GetOrigin();
				// Only the parts past the scroll origin move with the scroll. The fixed band above
				// or left of the origin keeps its position.
				if (result.Right > origin.X)
					result.X += scrollPos.X;
				if (result.Bottom > origin.Y)
					result.Y += scrollPos.Y;
				// An element that lies wholly inside the scrolling area is clipped to the scrolled
				// region, so it never reports bounds that overlap the fixed band.
				if (IsVisibleInScrollArea(e))
				{
					Rectangle cr = new Rectangle(origin, ScrollSize);
					cr.Height -= origin.Y;
					cr.Width -= origin.X;
					cr.Offset(scrollPos);
					result.Intersect(cr);
				}
			}
			return result;
		}

		internal bool IsVisibleInScrollArea(Element a)
		{
			bool result = false;
			Element root = Element;
			if (root != null)
			{
				Point origin = root.GetScrollOrigin();
				if (origin != Point.Empty)
				{
					Rectangle re = a.GetBounds(root);
					// This is true only when the element starts at or past the origin on both
					// axes. With no scroll origin, nothing counts as in the scroll area.
					result = re.X >= origin.X && re.Y >= origin.Y;
				}
			}
			return result;
		}

		/// <summary>
		/// Sets the input focus to the specified element.
		/// </summary>
		/// <param name="e">The element to receive the input focus.</param>
		/// <returns>True, if the input focus has been successfully set; otherwise false.</returns>
		public bool Focus(Element e)
		{
			if (e != null)
			{
				// A disabled or hidden element cannot take focus. A visible but non-focusable
				// element passes focus to its nearest focusable ancestor. If none exists, the call
				// fails.
				if (!e.IsEnabled || !e.IsVisible)
					return false;
				while (e != null && !e.Focusable)
					e = e.Parent;
				if (e == null)
					return false;
			}
			if (e != _focusedElement)
			{
				Element oldElement = _focusedElement;
				if (oldElement != null)
				{
					// While a validation is running, or for 100 ms (1,000,000 ticks) after a
					// cancelled one, focus stays on the old element and the move is refused. This
					// stops a second focus change from re-entering validation or repeating a
					// rejected attempt at once.
					if (_validating || (!oldElement.Validated && (DateTime.UtcNow.Ticks - _lastValidationTime) < 1000000))
					{
						Control c = oldElement.HostedControl;
						if (c != null && c.Parent != null && c.CanFocus)
							c.Focus();
						return false;
					}
					// Validated is set before OnValidating runs, so a reentrant Focus call made
					// from the handler does not start validation again. A cancel resets it to
					// false below.
					oldElement.Validated = true;
					CancelEventArgs e2 = new CancelEventArgs();
					// _validating is raised around each handler and cleared in finally, so focus
					// requests made from inside a handler are refused even when the handler
					// throws.
					_validating = true;
					try
					{
						oldElement.OnValidating(e2);
					}
					finally
					{
						_validating = false;
					}
					if (e2.Cancel)
					{
						oldElement.Validated = false;
						// The time of the cancel is stored so that the 100 ms window at the top of
						// this method applies.
						_lastValidationTime = DateTime.UtcNow.Ticks;
						return false;
					}
					_validating = true;
					try
					{
						oldElement.OnValidated(EventArgs.Empty);
					}
					finally
					{
						_validating = false;
					}
					// A validation handler can move focus itself. Lost-focus is raised only when
					// the old element is still the focused one.
					if (oldElement == _focusedElement)
					{
						oldElement.OnLostFocus(EventArgs.Empty);
						Invalidate(oldElement);
					}
				}
				// If a handler has already moved focus elsewhere, that choice is kept and e is not
				// applied.
				if (oldElement == _focusedElement)
				{
					_focusedElement = e;
					if (e != null)
					{
						bool handle = this.HandleElementFocus;
						// HandleElementFocus is turned off while the control takes focus, so
						// OnGotFocus does not pick its own first element and overwrite e. The old
						// value is restored afterwards.
						this.HandleElementFocus = false;
						Focus();
						this.HandleElementFocus = handle;
						// Focusing the control can raise events that clear _focusedElement, so it
						// is checked again before raising GotFocus.
						if (_focusedElement != null)
						{
							_focusedElement.OnGotFocus(EventArgs.Empty);
							Invalidate(_focusedElement);
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Gets the element that currently has input focus.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Element FocusedElement
		{
			get
			{
				return _focusedElement;
			}
		}

		/// <summary>
		/// Returns the element at the current mouse position.
		/// </summary>
		/// <returns>An Element that represents the element at the current mouse position, or null if there is no element at the mouse position.</returns>
		public Element HitTest()
		{
			Point pt = this.PointToClient(System.Windows.Forms.Control.MousePosition);
			return HitTest(pt);
		}

		/// <summary>
		/// Returns the element at the specified client coordinates.
		/// </summary>
		/// <param name="pt">A Point containing the client coordinates that is used to perform the hit test</param>
		/// <returns>An Element that represents the element at the specified client coordinates, or null if there is no element at the specified client coordinates.</returns>
		public Element HitTest(Point pt)
		{
			if (Element == null)
			{
				return null;
			}

			Point scrollPoint = ScrollPosition;
			if (IsRtlScroll)
				scrollPoint = new Point(-ScrollPosition.X + (ClientSize.Width - this.Element.Width), ScrollPosition.Y);
			Point origin = GetOrigin();
			// This mirrors GetBounds. A point inside the fixed band is not shifted on that axis,
			// so fixed elements are hit where they are drawn.
			if (origin != Point.Empty)
			{
				if (pt.X > origin.X)
					pt.Offset(-scrollPoint.X, 0);
				if (pt.Y > origin.Y)
					pt.Offset(0, -scrollPoint.Y);
			}
			else
			{
				pt.Offset(-scrollPoint.X, -scrollPoint.Y);
			}

			return Element.HitTest(pt);
		}

		/// <summary>
		/// Scrolls the container so that the specified element is visible inside the client area.
		/// </summary>
		/// <param name="e">The element to make visible.</param>

		public void ScrollIntoView(Element e)
		{
			if (e != null)
			{
				Rectangle r = GetBounds(e);
				ScrollIntoView(r);
			}
		}

		/// <summary>
		/// Ensures that the specified point is visible by scrolling the client area if necessary.
		/// </summary>
		/// <param name="pt">A Point specifying the location that should be visible, in client coordinates.</param>
		public void ScrollIntoView(Point pt)
		{
			Rectangle r = new Rectangle(pt, Size.Empty);
			ScrollIntoView(r);
		}

		/// <summary>
		/// Ensures that the specified rectangle is visible by scrolling the client area if necessary.
		/// </summary>
		/// <param name="r">A Rectangle specifying the location that should be visible, in client coordinates.</param>
		public void ScrollIntoView(Rectangle r)
		{
			if (Element == null)
				return;
			Rectangle clientRect = this.ClientRectangle;
			bool scrollYNeeded = true;
			bool scrollXNeeded = true;
			Point origin = GetOrigin();
			// With a fixed band, scrolling on an axis is skipped when the target lies wholly
			// inside the band. Otherwise the visible area on that axis is narrowed to the
			// scrolling part.
			if (origin != Point.Empty && r != Rectangle.Empty)
			{
				if (r.Bottom > origin.Y || r.Top < origin.Y)
				{
					clientRect.Y = origin.Y;
					clientRect.Height -= origin.Y;
				}
				else
				{
					scrollYNeeded = false;
				}
				if (r.Right > origin.X || r.Left < origin.X)
				{
					clientRect.X = origin.X;
					clientRect.Width -= origin.X;
				}
				else
				{
					scrollXNeeded = false;
				}
			}

			// scrollPosition first holds the delta needed and is added to the current position
			// only when it is nonzero. A rectangle larger than the view aligns its top or left
			// edge.
			Point scrollPosition = Point.Empty;
			if (scrollYNeeded)
			{
				if (r.Bottom > clientRect.Bottom)
					scrollPosition.Y = clientRect.Bottom - r.Bottom;
				if (r.Top + scrollPosition.Y < clientRect.Top)
					scrollPosition.Y = clientRect.Top - r.Top;
			}
			if (scrollXNeeded)
			{
				// In RTL the horizontal delta has the opposite sign, matching the mirrored
				// ScrollPosition.
				if (IsRtlScroll)
				{
					if (r.Left < clientRect.Left)
						scrollPosition.X = clientRect.Left + r.Left;
					if (r.Right - scrollPosition.X > clientRect.Right)
						scrollPosition.X = r.Right - clientRect.Right;
				}
				else
				{
					if (r.Right > clientRect.Right)
						scrollPosition.X = clientRect.Right - r.Right;
					if (r.Left + scrollPosition.X < clientRect.Left)
						scrollPosition.X = clientRect.Left - r.Left;
				}

			}
			if (scrollPosition != Point.Empty)
			{
				scrollPosition.Offset(this.ScrollPosition);
				this.ScrollPosition = scrollPosition;
			}
		}

		int IView.DeviceDpi
		{
			get
			{
				return GetDeviceDpi();
			}
		}

		/// <summary>
		/// Retrieves the current DPI reported by the XView wrapper.
		/// Used to scale the control in cases when its device context is null (e.g. control is invisible etc).
		/// </summary>
		/// <remarks>
		/// Returns the device DPI by default. Child classes could override this method in order to workaround
		/// issues with invisible controls. This method is also the one that is expected to be overridden in derived classes in
		/// the case where the cached value doesn't match with the actual state of the object.
		/// </remarks>
		protected virtual int GetDeviceDpi()
		{
			return this.DeviceDpi;
		}

		/// <summary>
		/// Rescales values by given factors to account for the difference of screen resolutions
		/// </summary>
		public Thickness LogicalToDeviceUnits(int left, int top, int right, int bottom)
		{
			return new Thickness(
				this.LogicalToDeviceUnits(left),
				this.LogicalToDeviceUnits(top),
				this.LogicalToDeviceUnits(right),
				this.LogicalToDeviceUnits(bottom));
		}

		/// <summary>
		/// Rescales values by given factors to account for the difference of screen resolutions
		/// </summary>
		public Thickness LogicalToDeviceThickness(Thickness value)
		{
			return this.LogicalToDeviceUnits(value.Left, value.Top, value.Right, value.Bottom);
		}

		/// <summary>
		/// Gets or sets the instance of the <see cref="C1SuperTooltipBase"/> class providing the tooltip functionality for the
		/// inner controls hosted inside of the XView. When this property is set to null, the tooltips are
		/// automatically managed by the XView class.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("XView.SuperTooltip", "The external instance of C1SuperTooltip class used to display tooltips for inner elements.")]
		[TypeConverter(typeof(SuperTooltipConverter))]
		[DefaultValue(null)]
		public C1SuperTooltipBase SuperTooltip
		{
			get { return _superTooltip; }
			set
			{
				if (_superTooltip != value)
				{
					// When no external tooltip is set, the inner one, created on demand, stands in
					// on both sides. This means old and new are never null here.
					C1SuperTooltipBase oldTooltip = _superTooltip != null ? _superTooltip : this.InnerTooltip;
					_superTooltip = value;
					C1SuperTooltipBase newTooltip = _superTooltip != null ? _superTooltip : this.InnerTooltip;
					if (this.ShowToolTips)
					{
						oldTooltip.TransferTooltips(this, newTooltip);
					}
					ResubscribeTooltip(oldTooltip, newTooltip);
				}
			}
		}

		/// <summary>
		/// Allows to perform proper switch of tooltips
		/// </summary>
		protected virtual void ResubscribeTooltip(C1SuperTooltipBase oldTooltip, C1SuperTooltipBase newTooltip)
		{
		}

		/// <summary>
		/// Gets the instance of the tooltip class created on demand within the XView class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected C1SuperTooltipBase InnerTooltip
		{
			get
			{
				if (_tooltip == null)
				{
					_tooltip = new C1SuperTooltipBase();
					_tooltip.RoundedCorners = true;
					_tooltip.BackgroundGradient = BackgroundGradient.Automatic;
				}
				return _tooltip;
			}
		}

		/// <summary>
		/// Gets the instance of the effictive C1SuperTooltip being used in the XView.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1SuperTooltipBase EffectiveTooltip
		{
			get
			{
				return _superTooltip == null ? this.InnerTooltip : _superTooltip;
			}
		}

		/// <summary>
		/// Gets or sets a value that determines whether the XView class manages tooltips using the
		/// <see cref="C1SuperTooltip"/> object.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(false)]
		public bool ShowToolTips
		{
			get { return _showToolTips; }
			set
			{
				if (_showToolTips != value)
				{
					_showToolTips = value;
					if (!value)
					{
						if (this.SuperTooltip != null)
						{
							this.SuperTooltip.RemoveTooltipsForView(this);
						}
						else if (_tooltip != null)
						{
							_tooltip.RemoveTooltipsForView(this);
						}
					}
				}
			}
		}

		/// <summary>
		/// Defines a tooltip string associated with the specified control within a current XView.   
		/// </summary>
		/// <param name="control">The control that has a tooltip associated with it.</param>
		/// <param name="text">The tooltip text to display for the specified control.</param>
		public virtual void SetToolTip(Control control, string text)
		{
			this.InnerTooltip.SetToolTipInt(control, text);
		}

		/// <summary>
		/// Retrieves a tooltip text associated with the specified control within a current XView. 
		/// </summary>
		/// <param name="control">The System.Windows.Forms.Control whose tooltip text is returned.</param>
		/// <returns>The tooltip text associated with the control, or an empty string ("") if there is no tooltip text associated with the control.</returns>
		public virtual string GetToolTip(Control control)
		{
			return this.InnerTooltip.GetToolTipInt(control);
		}

		/// <summary>
		/// Recalculates a new tool tip text for displaying it when the XView gets a call of OnMouseMove event handler.
		/// </summary>
		public void UpdateToolTip()
		{
			// _tooltip is used directly, not InnerTooltip, so no inner tooltip is created until
			// there is text to show.
			C1SuperTooltipBase tooltip = (this.SuperTooltip != null) ? this.SuperTooltip : _tooltip;
			if (this.ShowToolTips)
			{
				if (tooltip == null || !tooltip.TrackingMode)
				{
					string newtt = string.Empty;
					// The walk goes up from the hovered element to its ancestors, and the first
					// non-empty tooltip text is used. A null result is treated as empty.
					for (Element e = _hoveredElement; e != null; e = e.Parent)
					{
						IToolTipElement et = e as IToolTipElement;
						if (et != null)
						{
							newtt = et.ToolTipText;
							if (newtt != null && newtt.Length > 0)
								break;
						}
					}
					if (newtt == null)
						newtt = string.Empty;
					string oldtt = tooltip != null ? tooltip.GetToolTipInt(this) : string.Empty;
					// The text is set only when it changes, which avoids resetting the tooltip on
					// every mouse move.
					if (newtt != oldtt)
					{
						if (tooltip == null)
							tooltip = this.InnerTooltip;
						tooltip.SetToolTipInt(this, newtt);
					}
				}
			}
		}

		/// <summary>
		/// Hides tooltip associated with the XView, if one is being displayed by the C1.Win.SuperTooltip.C1SuperTooltipBase class.
		/// </summary>
		public void HideToolTip()
		{
			C1SuperTooltipBase tooltip = (this.SuperTooltip != null) ? this.SuperTooltip : _tooltip;
			if (tooltip != null)
			{
				tooltip.Hide();
			}
		}

		private void DisposeTooltip()
		{
			if (_tooltip != null)
			{
				_tooltip.RemoveAll();
				_tooltip.Dispose();
				_tooltip = null;
			}
		}

		internal virtual ICollection ItemCollection
		{
			get { return null; }
		}

		private Point GetOrigin()
		{
			return (this.Element != null) ? this.Element.GetScrollOrigin() : Point.Empty;
		}

		internal void SyncControlHosts()
		{
			ControlCollection cc = base.Controls;
			// Entries are removed during the walk, so i is decremented after each RemoveAt to
			// avoid skipping the next control.
			for (int i = 0; i < cc.Count; i++)
			{
				ControlHostElement ch = cc[i].Tag as ControlHostElement;
				if (ch != null && !ch.SettingFont)
				{
					Control c = ch.Control;
					if (c == null || !ch.IsVisible || ch.HostControl != this)
					{
						cc.RemoveAt(i);
						i--;
					}
					else if (c.Visible)
					{
						Rectangle r = GetBounds(ch, true, true);
						// The host rectangle is clipped by every ancestor up to the top-level
						// control to find how much of it can be seen. While a DPI change is in
						// progress the parents' bounds are in flux, so this clipping is skipped.
						for (Control p = this; p.Parent != null && !_dpiChanging; p = p.Parent)
						{
							Rectangle br = p.Bounds;
							// An MDI child's bounds include its title bar. That height is taken
							// off the top so the bar does not count as client area.
							if (p is Form && (p as Form).IsMdiChild)
							{
								int titleSizeV = p.Bounds.Height - p.ClientRectangle.Height;
								br.Y += titleSizeV;
								br.Height -= titleSizeV;
							}
							r.Offset(br.X, br.Y);
							r.Intersect(br);
						}
						// A host that is less than 2 px visible is removed, unless it holds focus.
						// A focused host is moved off screen once instead, because removing it
						// would lose the focus.
						if (r.Width < 2 || r.Height < 2)
						{
							if (!c.ContainsFocus)
							{
								cc.RemoveAt(i);
								i--;
							}
							else if (!ch.ParkedOffscreen)
							{
								// on drag'n'drop the window can be destroyed out of possibility
								c.Bounds = new Rectangle(-32000, -32000, 0, 0);
								ch.ParkedOffscreen = true;
							}
						}
					}
				}
			}
		}

		private void HideUnusedControls()
		{
			// Hosted controls whose element is hidden, or that now belong to another view, are
			// removed. i steps back after each removal.
			for (int i = 0; i < this.Controls.Count; i++)
			{
				Element e = this.Controls[i].Tag as Element;
				if (e != null)
				{
					if (!e.Visible || e.HostControl != this)
					{
						this.Controls.RemoveAt(i);
						i--;
					}
				}
			}
		}

		internal double ScrollPercent(IntPtr hwnd, int bar)
		{
			return GetScrollPercent(hwnd, bar);
		}

		/// <summary>
		/// Overrides the C1.Framework.XView.Dispose(Boolean) method to dispose of the C1.Framework.XView control.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// The base is disposed first, then the inner tooltip. An external SuperTooltip is not
			// owned by this control and is left alone.
			base.Dispose(disposing);
			if (disposing)
				this.DisposeTooltip();
		}

		/// <summary>
		/// Gets or sets the value that specifies whether XView allows a hosted element to focus itself.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool HandleElementFocus
		{
			get { return _handleElementHost; }
			set { _handleElementHost = value; }
		}

		/// <summary>
		/// Determines whether the specified key—a character key integrated with any required modifier key—is a regular input key that the control should process in the PreviewKeyDown(KeyEventArgs) event.
		/// </summary>
		/// <param name="keyData">A KeyEventArgs  that contains the key to process.</param>
		/// <returns>True if the specified key is a regular input key; otherwise false.</returns>
		protected override bool IsInputKey(Keys keyData)
		{
			// A parent XViewHost gets the first say. Without element focus handling, every key
			// except Tab and Shift+Tab counts as input, so those two keep normal control
			// navigation.
			XViewHost xvh = this.Parent as XViewHost;
			if (xvh != null && xvh.ProcessInputKey(keyData))
				return true;
			if (!this.HandleElementFocus)
				return (keyData != Keys.Tab) && (keyData != (Keys.Tab | Keys.Shift));
			if (this.FocusedElement != null && this.FocusedElement.IsInputKey(keyData))
				return true;
			// Tab and the arrow keys are treated as input only when focus can move to a sibling
			// element. Otherwise they fall through to normal dialog navigation.
			switch (keyData)
			{
				case Keys.Tab:
				case Keys.Down:
					return TryFocusNextElement(true);
				case Keys.Up:
				case Keys.Tab | Keys.Shift:
					return TryFocusNextElement(false);
				default:
					return base.IsInputKey(keyData);
			}
		}

		/// <summary>
		/// Gets the next element in the specified direction.
		/// </summary>
		/// <param name="e">The starting element.</param>
		/// <param name="forward">The direction.</param>
		/// <param name="tabStopOnly">Limits elements to those with tabstop=true</param>
		/// <param name="nested">Determines whether or not to examine the child collection of elements.</param>
		/// <param name="wrap">Determines whether ot not to wrap around when the end is reached.</param>
		/// <returns></returns>
		protected internal virtual Element GetNextElement(Element e, bool forward, bool tabStopOnly, bool nested, bool wrap)
		{
			Element result = null;
			if (e != null && e.Parent != null && e.Parent.HasChildren)
			{
				ElementList el = e.Parent.Children;
				int index = el.IndexOf(e);
				if (forward)
				{
					// Moving forward looks at e's own children first, then at the following
					// siblings, then, if wrap is set, at the siblings before e. Moving backward
					// uses the mirror order. Only e's own siblings are searched, and its ancestors
					// are not.
					if (nested && e.HasChildren)
						result = GetNextElement(e.Children, 0, e.Children.Count - 1, tabStopOnly, nested);
					if (result == null)
						result = GetNextElement(el, index + 1, el.Count - 1, tabStopOnly, nested);
					if (result == null && wrap)
						result = GetNextElement(el, 0, index - 1, tabStopOnly, nested);
				}
				else
				{
					if (nested && e.HasChildren)
						result = GetPreviousElement(e.Children, e.Children.Count - 1, 0, tabStopOnly, nested);
					if (result == null)
						result = GetPreviousElement(el, index - 1, 0, tabStopOnly, nested);
					if (result == null && wrap)
						result = GetPreviousElement(el, el.Count - 1, index + 1, tabStopOnly, nested);
				}
			}
			return result;
		}

		private static Element GetNextElement(ElementList elements, int a, int z, bool tabStopOnly, bool nested)
		{
			for (int i = a; i <= z; i++)
			{
				Element e = elements[i];
				if (e != null)
				{
					if (e.IsVisible && e.IsEnabled && e.Focusable)
					{
						// A candidate that fails the checks can still have a matching child when
						// nested is set. Children are searched depth-first, in list order.
						if (!tabStopOnly || e.GetFlags(Element.ElementFlags.TabStop))
							return e;
					}
					if (nested && e.HasChildren)
					{
						e = GetNextElement(e.Children, 0, e.Children.Count - 1, tabStopOnly, true);
						if (e != null)
							return e;
					}
				}
			}
			return null;
		}

		private static Element GetPreviousElement(ElementList elements, int a, int z, bool tabStopOnly, bool nested)
		{
			for (int i = a; i >= z; i--)
			{
				Element e = elements[i];
				if (e != null)
				{
					if (e.IsVisible && e.IsEnabled && e.Focusable)
					{
						if (!tabStopOnly || e.GetFlags(Element.ElementFlags.TabStop))
							return e;
					}
					if (nested && e.HasChildren)
					{
						e = GetPreviousElement(e.Children, e.Children.Count - 1, 0, tabStopOnly, true);
						if (e != null)
							return e;
					}
				}
			}
			return null;
		}

		private bool TryFocusNextElement(bool forward)
		{
			Element e = this.FocusedElement;
			if (e != null)
			{
				// Focus first tries the next sibling without wrapping. After that it tries the
				// neighbouring controls up the parent chain, and only then wraps within the
				// element list.
				Element next = GetNextElement(e, forward, true, false, false);
				if (next != null)
				{
					next.Focus();
					return true;
				}
				Control c = this.Parent;
				if (c != null)
				{
					// Validated is set to true before the parent controls are tried. If
					// SelectNextControl triggers validation that fails, this flag turns false, and
					// that stops the loop as handled.
					e.Validated = true;
					Control previousDescendant = this;
					Control ancestor = c.Parent;
					while (ancestor != null && !(c is Form))
					{
						if (c.SelectNextControl(previousDescendant, forward, true, true, false))
						{
							// The move counts as done when focus actually left this branch, or
							// when validation of the element rejected it.
							if (!previousDescendant.ContainsFocus || !e.Validated)
							{
								return true;
							}
						}
						previousDescendant = c;
						c = ancestor;
						ancestor = ancestor.Parent;
					}
					// At the top-level container, or the first Form, the search wraps around. An
					// MDI child or top-level form then gets one more full pass from its first
					// control.
					if (c.SelectNextControl(previousDescendant, forward, true, true, true))
					{
						if (!previousDescendant.ContainsFocus || !e.Validated)
						{
							return true;
						}
					}
					Form f = c as Form;
					if (f != null)
					{
						if (f.IsMdiChild || f.ParentForm == null)
						{
							if (f.SelectNextControl(null, forward, true, true, false))
							{
								if (!this.ContainsFocus || !e.Validated)
								{
									return true;
								}
							}
						}
					}
				}
				next = GetNextElement(e, forward, true, false, true);
				if (next != null)
				{
					next.Focus();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Determines whether the specified key is a regular input key or a special key that requires preprocessing.
		/// </summary>
		/// <param name="ctl">The Control to which the message is directed.</param>
		/// <param name="keyData">One of the Keys values.</param>
		/// <returns>True if the specified key is a regular input key; otherwise, false.</returns>
		public virtual bool IsInputKey(Control ctl, Keys keyData)
		{
			return IsInputKey(keyData);
		}

		#region Base class's events overrides

		/// <summary>
		/// Overrides OnGotFocus to handle input focus of the C1.Framework.XView control.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			if (IsDisposed)
				return;
			if (this.HandleElementFocus)
			{
				if (_focusedElement == null && Element != null && Element.HasChildren)
				{
					// Holding Shift while entering, as with Shift+Tab, focuses the last element
					// instead of the first.
					bool forward = (Control.ModifierKeys & Keys.Shift) == 0;
					Element next = GetNextElement(Element, forward, true, true, false);
					if (next != null)
						this.Focus(next);
				}
				else if (_focusedElement != null)
				{
					// A previously focused element that has become hidden or detached is dropped,
					// rather than given focus again.
					if (!_focusedElement.IsVisible || _focusedElement.HostControl == null)
					{
						_focusedElement = null;
						Focus(null);
					}
					else
					{
						_focusedElement.OnGotFocus(e);
						if (_focusedElement != null)
						{
							Invalidate(_focusedElement);
						}
					}
				}
			}
			base.OnGotFocus(e);
		}

		/// <summary>
		/// Overrides OnLeave to handle input focus of the C1.Framework.XView control.
		/// </summary>
		protected override void OnLeave(EventArgs e)
		{
			Focus(null);
			base.OnLeave(e);
		}

		/// <summary>
		/// Overrides OnValidating to handle OnValidating event on the focused element.
		/// </summary>
		protected override void OnValidating(CancelEventArgs e)
		{
			Element fe = FocusedElement;
			if (fe != null)
			{
				// An element that failed validation earlier cancels the control's own validation,
				// so focus cannot leave the control.
				if (!fe.Validated)
				{
					e.Cancel = true;
				}
				else
				{
					// The previous _validating value is saved and restored, not cleared, because
					// this can run inside Focus(Element) while a validation is already in
					// progress.
					bool oldValidation = this._validating;
					_validating = true;
					try
					{
						fe.OnValidating(e);
					}
					finally
					{
						_validating = oldValidation;
					}
				}
			}
			base.OnValidating(e);
		}

		/// <summary>
		/// Overrides OnValidated to handle OnValidated event on the focused element.
		/// </summary>
		protected override void OnValidated(EventArgs e)
		{
			Element fe = this.FocusedElement;
			if (fe != null)
			{
				bool oldValidation = this._validating;
				_validating = true;
				try
				{
					fe.OnValidated(e);
				}
				finally
				{
					_validating = oldValidation;
				}
			}
			base.OnValidated(e);
		}

		/// <summary>
		/// Overrides OnKeyDown to handle keyboard input for the focused element and all the hosted controls inside.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (_focusedElement != null)
			{
				_focusedElement.OnKeyDown(e);
				//element can invalidate entire XView, e.g. scroll
				if (IsDisposed)
					return;
				if (Element.IsDirty)
					Invalidate();
			}
			if (!e.Handled)
				base.OnKeyDown(e);
		}

		/// <summary>
		/// Overrides OnKeyUp to handle keyboard input for the focused element and all the hosted controls inside.
		/// </summary>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (_focusedElement != null)
			{
				_focusedElement.OnKeyUp(e);
				//element can invalidate entire XView, e.g. scroll
				if (IsDisposed)
					return;
				if (Element.IsDirty)
					Invalidate();
			}
			if (!e.Handled)
				base.OnKeyUp(e);
		}

		/// <summary>
		/// Overrides OnKeyPress to handle keyboard input for the focused element and all the hosted controls inside.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (_focusedElement != null)
			{
				_focusedElement.OnKeyPress(e);
				//element can invalidate entire XView, e.g. scroll
				if (IsDisposed)
					return;
				if (Element.IsDirty)
					Invalidate();
			}
			if (!e.Handled)
				base.OnKeyPress(e);
		}

		/// <summary>
		/// Overrides OnMouseWheel to recognize OnMouseWheel calls for the disposed elements.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			Element hit = HitTest(e.Location);
			if (hit != null && hit.IsEnabled)
			{
				while (hit != null)
				{
					if (hit.Enabled && hit.OnMouseWheel(e))
					{
						HandledMouseEventArgs hme = e as HandledMouseEventArgs;
						if (hme != null)
							hme.Handled = true;
						return;
					}
					hit = hit.Parent;
				}
			}
			base.OnMouseWheel(e);
		}

		/// <summary>
		/// Overrides OnMouseMove to handle mouse input for the element under mouse cursor.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (!IsDisposed)
			{
				// A captured element receives all moves, even outside its bounds, until the mouse
				// button is released.
				Element hit = _capturedElement != null ? _capturedElement : HitTest(e.Location);
				if (hit != null && hit.IsEnabled)
				{
					hit.OnMouseMove(e);
					if (Element.IsDirty)
						Invalidate();
				}
				CheckHover();
				base.OnMouseMove(e);
			}
		}

		/// <summary>
		/// Overrides OnClick to handle mouse input for the element captured by mouse cursor.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			if (_capturedElement != null)
			{
				Element hit = HitTest();
				// A click reaches the element only when the button goes up over the same element
				// that took the mouse down.
				if (hit == _capturedElement && hit.IsEnabled)
				{
					hit.OnClick(e);
					//element can invalidate entire XView, e.g. scroll
					if (IsDisposed)
						return;
					if (Element.IsDirty)
						Invalidate();
				}
			}
			base.OnClick(e);
		}

		/// <summary>
		/// Overrides OnDoubleClick to handle mouse input for the element under mouse cursor.
		/// </summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			Element hit = HitTest();
			if (hit != null && hit.IsEnabled)
			{
				hit.OnDoubleClick(e);
				//element can invalidate entire XView, e.g. scroll
				if (IsDisposed)
					return;
				if (Element.IsDirty)
					Invalidate();
			}
			base.OnDoubleClick(e);
		}

		/// <summary>
		/// Overrides OnMouseDown to handle mouse input for the element under mouse cursor.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// With touch input there is no hover, so enter and leave are sent by hand around the
			// press, both to the control and to the element.
			bool isCursorInvisible = !TouchProcessor.IsCursorVisible();
			if (isCursorInvisible) this.OnMouseEnter(null);

			Element hit = HitTest(e.Location);
			if (hit != null && this._capturedElement == null)
			{
				if (hit.IsEnabled)
				{
					// Taking focus can run validation and message processing. If the button was
					// released during that, the press is dropped so that no capture is left
					// hanging.
					bool doFocus = GetStyle(ControlStyles.Selectable);
					if (doFocus && !this.ContainsFocus && !DesignMode)
					{
						bool handlesMouseInput = false;
						if (e.Button == MouseButtons.Left && (MouseButtons & MouseButtons.Left) == MouseButtons.Left
							|| e.Button == MouseButtons.Right && (MouseButtons & MouseButtons.Right) == MouseButtons.Right)
						{
							handlesMouseInput = true;
						}
						bool handleElementFocus = HandleElementFocus;
						this.HandleElementFocus = false;
						this.Focus();
						this.HandleElementFocus = handleElementFocus;
						if (handlesMouseInput)
						{
							if (e.Button == MouseButtons.Left && (MouseButtons & MouseButtons.Left) != MouseButtons.Left
								|| e.Button == MouseButtons.Right && (MouseButtons & MouseButtons.Right) != MouseButtons.Right)
							{
								return;
							}
						}
					}
					_capturedElement = hit;
					Focus(doFocus ? _capturedElement : null);
					if (_capturedElement != null)
					{
						if (isCursorInvisible) _capturedElement.OnMouseEnter(null);
						_capturedElement.OnMouseDown(e);
						//element can invalidate entire XView, e.g. scroll
						if (IsDisposed)
							return;
						if (Element.IsDirty)
							Invalidate();
					}
				}
				else
				{
					// A disabled element still captures the mouse, so the mouse up goes to it.
					// Only a right button reaches its OnMouseDown, for example to show a context
					// menu.
					_capturedElement = hit;
					if (e.Button == MouseButtons.Right)
					{
						if (isCursorInvisible) hit.OnMouseEnter(null);
						hit.OnMouseDown(e);
					}
				}
			}
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Overrides OnMouseUp to handle mouse input for the element that have captured mouse cursor.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			bool isCursorInvisible = !TouchProcessor.IsCursorVisible();
			Element hit = _capturedElement != null ? _capturedElement : HitTest(e.Location);
			if (hit != null)
			{
				if (hit.IsEnabled)
				{
					hit.OnMouseUp(e);
					if (isCursorInvisible) hit.OnMouseLeave(null);
					//element can invalidate entire XView, e.g. scroll
					if (IsDisposed)
						return;
					if (Element.IsDirty)
						Invalidate();
				}
				else if (e.Button == MouseButtons.Right)
				{
					hit.OnMouseUp(e);
					if (isCursorInvisible) hit.OnMouseLeave(null);
				}
				else if (e.Button == MouseButtons.Left)
				{
					// A left release over a disabled captured element reports lost capture instead
					// of mouse up, so no click action runs.
					hit.OnMouseLostCapture(e);
					if (isCursorInvisible) hit.OnMouseLeave(null);
					//element can invalidate entire XView, e.g. scroll
					if (IsDisposed)
						return;
					if (Element.IsDirty)
						Invalidate();
				}
			}
			_capturedElement = null;
			CheckHover();
			base.OnMouseUp(e);
			if (isCursorInvisible) this.OnMouseLeave(null);
		}

		/// <summary>
		/// Override the control's OnMouseEnter.
		/// </summary>
		protected override void OnMouseEnter(EventArgs e)
		{
			if (!_mouseIsOver)
			{
				_mouseIsOver = true;
				CheckHover();
				base.OnMouseEnter(e);
			}
		}

		/// <summary>
		/// Override the control's OnMouseLeave.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			// A subclass can report that the pointer is still inside, which blocks a false leave
			// in touch scenarios.
			if (_mouseIsOver && !IsMouseInsideXView())
			{
				_mouseIsOver = false;
				this._capturedElement = null;
				CheckHover();
				base.OnMouseLeave(e);
			}
		}

		/// <summary>
		/// Returns true if the mouse is capable to hover over the Xview.
		/// This method is used to deal with the issue of losting OnMouseLeave event in the Touch scenario.
		/// </summary>
		protected virtual bool IsMouseInsideXView()
		{
			return false;
		}

		#endregion // Base class's events overrides

		#region Elements Hovering stuff

		/// <summary>
		/// Gets or sets the element that has captured the mouse.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Element CapturedElement
		{
			get
			{
				return _capturedElement;
			}
			set
			{
				_capturedElement = value;
			}
		}

		/// <summary>
		/// Gets the element that is hovered by the mouse cursor.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Element HoveredElement
		{
			get { return _hoveredElement; }
		}

		/// <summary>
		/// Gets HostedElement passed to the current XView as a content. This is an extra element that wraps
		/// the first element added directly to the XView control.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public HostedElement HostedElement
		{
			get { return _hostedElement; }
		}

		/// <summary>
		/// Prepares the <see cref="HoveredElement"/> and the focus-hovered element well for reusing if
		/// one of the items were disabled but not removed from the visual tree.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetDisabledElement()
		{
			if (_hoveredElement != null && !_hoveredElement.IsEnabled)
				_hoveredElement = null;
			if (_focusHoveredElement != null && !_focusHoveredElement.IsEnabled)
				_focusHoveredElement = null;
		}

		/// <summary>
		/// Examines the current elements hovered with the mouse cursor and the hovered element and invokes the appriopriate
		/// event handlers.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CheckHover()
		{
			// Hit tests against a dirty layout would give stale results, so hover is left as it is
			// until the next layout.
			if (IsDisposed || _hostedElement.IsDirty)
				return;
			if (DesignMode)
				return;
			Element hit = null;
			Element focusHit = null;
			if (this._mouseIsOver)
				hit = HitTest();
			// While an element holds capture it stays the focus-hovered element. Otherwise the
			// nearest enabled element at or above the hit is used.
			focusHit = _capturedElement;
			if (focusHit == null)
			{
				for (Element e = hit; e != null; e = e.Parent)
				{
					if (e.IsEnabled)
					{
						focusHit = e;
						break;
					}
				}
			}
			if (hit != _hoveredElement)
			{
				if (_hoveredElement != null && _hoveredElement.IsEnabled)
					_hoveredElement.OnMouseLeaveHover(EventArgs.Empty);
				_hoveredElement = hit;
				if (_hoveredElement != null && _hoveredElement.IsEnabled)
					_hoveredElement.OnMouseEnterHover(EventArgs.Empty);
				this.UpdateToolTip();
			}
			if (focusHit != _focusHoveredElement)
			{
				if (_focusHoveredElement != null && _focusHoveredElement.IsEnabled)
					_focusHoveredElement.OnMouseLeave(EventArgs.Empty);
				_focusHoveredElement = focusHit;
				if (_focusHoveredElement != null && _focusHoveredElement.IsEnabled)
					_focusHoveredElement.OnMouseEnter(EventArgs.Empty);
				UpdateCursor();
			}
		}

		private void UpdateCursor()
		{
			System.Windows.Forms.Cursor newCursor = null;
			// The nearest ancestor that sets a cursor decides the cursor. If none does, it is
			// null, which falls back to the control's default.
			for (Element e = _focusHoveredElement; e != null; e = e.Parent)
			{
				Cursor cur = e.RenderStyle.Cursor;
				if (cur != null)
				{
					newCursor = cur;
					break;
				}
			}
			if (base.EffectiveCursor != newCursor)
				base.EffectiveCursor = newCursor;
		}

		#endregion // Elements Hovering stuff

		#region Elements Painting

		/// <summary>
		/// Updates the root element bounds depending on the client size of the control.
		/// </summary>
		protected virtual void UpdateElementBounds()
		{
			if (Element != null)
			{
				switch (AutoSizeElement)
				{
					case AutoSizeElement.Width:
						Element.Width = ClientSize.Width;
						break;
					case AutoSizeElement.Height:
						Element.Height = ClientSize.Height;
						break;
					case AutoSizeElement.Both:
						Element.Size = ClientSize;
						break;
				}
			}
		}

		/// <summary>
		/// Raises the System.Windows.Forms.Control.Paint event.
		/// </summary>
		/// <param name="e">A PaintEventArgs that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (IsDisposed)
			{
				base.OnPaint(e);
				return;
			}
			UpdateElementBounds();
			e.Graphics.SmoothingMode = this.SmoothingMode;
			e.Graphics.TextRenderingHint = this.TextRenderingHint;
			if (_focusedElement != null)
			{
				if (!_focusedElement.IsVisible || _focusedElement.HostControl == null)
				{
					_focusedElement = null;
					Focus(null);
				}
			}
			if (Element != null)
			{
				// layout
				_hostedElement.Layout(e.Graphics);

				CheckHover();

				Rectangle r = Element.Bounds;
				r.Location = Point.Empty;
				// When the content size changes, the scroll size is updated and layout runs again,
				// because an auto-sized element may change once the scrollbars appear or go away.
				if (ScrollSize != r.Size)
				{
					ScrollSize = r.Size;
					UpdateElementBounds();
					_hostedElement.Layout(e.Graphics);
				}

				Point scrollPos = ScrollPosition;
				if (IsRtlScroll)
					scrollPos = new Point(-ScrollPosition.X + (ClientSize.Width - this.Element.Width), ScrollPosition.Y);

				// paint
				// draw from top to bottom and from left to right
				//
				// 2     2,3   3
				// 1 2,1 1,x 1,3
				// 1 1,2 x,1 3,1
				Graphics g = e.Graphics;
				// Up to four passes are drawn. They cover the fixed corner, the top band that
				// scrolls only horizontally, the left band that scrolls only vertically, and the
				// main area that scrolls on both axes. Each pass is clipped to its own part.
				Point origin = GetOrigin();
				using (Region savedRegion = g.Clip)
				{
					if (origin.X > 0 && origin.Y > 0)
					{
						Rectangle rNF = r;
						rNF.Size = new Size(origin.X, origin.Y);
						PaintElement(r, g, rNF, Point.Empty, origin, savedRegion);
					}
					if (origin.Y > 0)
					{
						Rectangle rNFScrolled = r;
						rNFScrolled.X = origin.X;
						rNFScrolled.Height = origin.Y;
						PaintElement(r, g, rNFScrolled, new Point(scrollPos.X, 0), origin, savedRegion);
					}
					if (origin.X > 0)
					{
						Rectangle rPFScrolled = r;
						rPFScrolled.Y = origin.Y;
						rPFScrolled.Width = origin.X;
						PaintElement(r, g, rPFScrolled, new Point(0, scrollPos.Y), origin, savedRegion);
					}
					Rectangle r2 = r;
					r2.Location = origin;
					PaintElement(r, g, r2, scrollPos, Point.Empty, savedRegion);
				}
			}
			SyncControlHosts();
			base.OnPaint(e);
		}

		private void PaintElement(Rectangle bounds, Graphics g, Rectangle clip, Point scroll, Point translate, Region savedRegion)
		{
			Rectangle newClip = clip;
			if (IsRtlScroll)
				if (this.ClientSize.Width > this.Element.Width)
					newClip.Location = new Point(newClip.X + (this.ClientSize.Width - this.Element.Width), newClip.Y);
			g.IntersectClip(newClip);
			Rectangle bounds2 = bounds;
			bounds2.Offset(scroll);
			Element.Render(g, bounds2);
			PaintElementFocus(bounds2, g, translate);
			// The saved clip is restored after each pass so that the passes do not shrink one
			// another's clip.
			g.Clip = savedRegion;
		}

		private void PaintElementFocus(Rectangle bounds, Graphics g, Point origin)
		{
			if (ShowFocusCue && Focused && _focusedElement != null && _focusedElement.ShowFocusRectangle)
			{
				bounds = GetBounds(_focusedElement, false, true);
				Rectangle r2 = _focusedElement.GetBounds(Element);
				if (g.IsVisible(bounds))
				{
					// The focus rectangle is drawn only in the pass whose fixed band contains the
					// element, or in the main pass where the translate is zero. This keeps it from
					// being drawn twice.
					if (origin.X == 0 || origin.X > r2.X)
					{
						if (origin.Y == 0 || origin.Y > r2.Y)
						{
							using (Region savedClip = g.Clip)
							{
								g.IntersectClip(bounds);
								ControlPaint.DrawFocusRectangle(g, GetBounds(_focusedElement, true, false));
								g.Clip = savedClip;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Raises the System.Windows.Forms.Control.Invalidated event.
		/// </summary>
		/// <param name="e">An System.Windows.Forms.InvalidateEventArgs that contains the event data.</param>
		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			// During a DPI change the element visibility data is unreliable, so hosted controls
			// are not removed then.
			if (!_dpiChanging)
				HideUnusedControls();
			base.OnInvalidated(e);
		}

		/// <summary>
		/// Raises the System.Windows.Forms.Control.HandleDestroyed event.
		/// </summary>
		/// <param name="e">An System.EventArgs that contains the event data.</param>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			HideUnusedControls();
			base.OnHandleDestroyed(e);
		}

		/// <summary>
		/// Builds rectangle to scroll using ScrollWindow Api function.
		/// </summary>
		protected override Rectangle BuildScrollableRectangle(int dx, int dy)
		{
			Rectangle r = this.ClientRectangle;
			if (Element != null)
			{
				Point g = GetOrigin();
				// The fixed bands are left out of the ScrollWindow rectangle on each axis that
				// scrolls, so they do not move on screen.
				if (dx != 0)
				{
					r.X += g.X;
					r.Width -= g.X;
				}
				if (dy != 0)
				{
					r.Y += g.Y;
					r.Height -= g.Y;
				}
			}
			return r;
		}

		/// <summary>
		/// Actually scales the control.
		/// Doesn't occur when the DPI is queried when the context is available
		/// so the basic implementation is a no-op.
		/// </summary>
		protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
		{
			base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
			_hostedElement?.RescaleForDpi(deviceDpiOld, deviceDpiNew);
		}

		/// <summary>
		/// Overrides WndProc to track whether a DPI change of the parent is in progress.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				// This flag is set between the before-parent and after-parent DPI messages and
				// read by the hosted-control sync and the invalidate code.
				case WmDpiChangedBeforeParent:
					_dpiChanging = true;
					break;
				case WmDpiChangedAfterParent:
					_dpiChanging = false;
					break;
			}
			base.WndProc(ref m);
		}

		void IView.Update() { base.Update(); }
		int IView.LogicalToDeviceUnits(int a) { return base.LogicalToDeviceUnits(a); }

		#endregion // Elements Painting
	}
}
