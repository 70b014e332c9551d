/*
 * Hosts a WinForms Control inside an element tree, keeping it positioned over the element's
 * on-screen area and styled like the element. Assigning Control hooks the control's focus, mouse,
 * click and text events back into element handlers and stores the element in the control's Tag.
 * Each Render first pushes style onto the control (enabled state, opaque colors, font) and then
 * calls UpdateControlBounds. That method maps the element's bounds into the host view, clips them
 * by each ancestor control, and then parents and sizes the control (or an optional HostPanel),
 * detaches it, or parks it off-screen. _hbounds and _hostBounds cache the last applied bounds so
 * repeated renders skip unchanged assignments.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace C1.Framework
{
	internal class ControlHostElement : Element, IControlHostElement
	{
		private Control _control;
		/// <summary>
		/// Last unclipped bounds applied to the control; Rectangle.Empty forces the next
		/// UpdateControlBounds to reapply bounds.
		/// </summary>
		private Rectangle _hbounds;
		private Rectangle _hostBounds;
		/// <summary>
		/// True while the control is parked at (-32000,-32000) because too little of it is visible
		/// but it still holds focus; exposed as ParkedOffscreen.
		/// </summary>
		private bool _reset;
		/// <summary>
		/// Set while ApplyStyle assigns Font; UpdateControlBounds returns immediately while it is
		/// set.
		/// </summary>
		private bool _settingFont;

		public ControlHostElement(Style style, Control hostedControl)
			: base(style)
		{
			Control = hostedControl;
		}
		public ControlHostElement(Style style)
			: this(style, null)
		{
		}
		public ControlHostElement(Control hostedControl)
			: this(null, hostedControl)
		{
		}
		public ControlHostElement()
			: this(null, null)
		{
		}
		protected internal override Control HostedControl
		{
			get { return _control; }
		}
		public Control Control
		{
			get { return _control; }
			set
			{
				if (value != _control)
				{
					// The old control is unhooked and its Tag cleared first, so it stops routing
					// events to this element.
					if (_control != null)
					{
						_control.Tag = null;
						_control.Enter -= OnConEnter;
						_control.Leave -= OnConLeave;
						_control.MouseEnter -= OnConMouseEnter;
						_control.MouseLeave -= OnConMouseLeave;
						_control.Click -= OnConClick;
						_control.DoubleClick -= OnConDoubleClick;
						_control.TextChanged -= OnConTextChanged;
					}
					_control = value;
					if (_control != null)
					{
						_control.Tag = this;
						_control.Enter += OnConEnter;
						_control.Leave += OnConLeave;
						_control.MouseEnter += OnConMouseEnter;
						_control.MouseLeave += OnConMouseLeave;
						_control.Click += OnConClick;
						_control.DoubleClick += OnConDoubleClick;
						_control.TextChanged += OnConTextChanged;

						// Clearing the cached bounds and the parked flag makes the next
						// UpdateControlBounds position the new control from scratch.
						_hbounds = Rectangle.Empty;
						_reset = false;
						// With AutoSize, the element is resized so that its content area exactly
						// fits the control's current size plus the style's inflation.
						if (AutoSize)
						{
							var cr = this.ContentBounds;

							cr.Size = _control.Size;
							cr = RenderStyle.Inflate(cr);

							SetSize(cr.Size);
						}
					}
				}
			}
		}
		public virtual void ApplyStyle()
		{
			if (Control != null)
			{	
				Control.Enabled = this.IsEnabled;
				// Alpha is forced to 255 so the control gets opaque colors even when the style
				// color is translucent.
				Control.ForeColor = Color.FromArgb(255, GetForeColor(this, false));
				Control.BackColor = Color.FromArgb(255, GetBackColor(this));

				// Re-entry guard, so a nested ApplyStyle does not assign Font again while the font
				// is being set.
				if (!SettingFont)
				{
					SettingFont = true;
					Control.Font = GetFont(this);
					SettingFont = false;
				}
			}
		}
		/// <summary>
		/// Null means the control itself is positioned; an override returning a panel gets the
		/// panel placed at the clipped bounds, with the control inside it.
		/// </summary>
		protected virtual Control HostPanel
		{
			get { return null; }
		}
		public virtual void UpdateControlBounds()
		{
			if (_settingFont)
			{
				return;
			}

			var hostControl = HostControl;
			var hostView = hostControl as IView;
			var ctrl = Control;
			
			if (ctrl == null)
			{
				return;
			}

			// Without a host view, or when the element is hidden, the panel is hidden and the
			// control is detached from its parent.
			if (hostView == null || !IsVisible)
			{
				if (HostPanel != null)
				{
					HostPanel.Visible = false;
				}
				ctrl.Parent = null;
				return;
			}

			// y: show clipped shrink bounds
			// n: show everything because console might be scrolled
			Rectangle ar = hostView.GetBounds(this, true, true);
			
			// r is the element's unclipped bounds; r2 starts from the clipped bounds ar and is
			// narrowed by each ancestor below.
			Rectangle r = hostView.GetBounds(this, true, false);
			Rectangle r2 = ar;

			// Intersect with all parent bounds.
			for (var p = hostControl; p.Parent != null; p = p.Parent)
			{
				// Each step shifts r2 into the parent's coordinates and intersects it with that
				// control's bounds; the top-level control, which has no parent, is not used.
				var b = p.Bounds;

				// clip to content rect.
				if (p is Form && (p as Form).IsMdiChild)
				{
					// user control size is set to MDI client size so need to adjust for border.
					var offset = p.Bounds.Height - p.ClientRectangle.Height;
					b.Y += offset;
					b.Height -= offset;
				}

				
				r2.Offset(b.X, b.Y);
				r2.Intersect(b);
			}

			var pc = HostPanel ?? ctrl;

			// Under 2 pixels visible: an unfocused control is detached, while a focused one stays
			// parented and is moved off-screen once.
			if (r2.Width < 2 || r2.Height < 2)
			{
				if (!ctrl.ContainsFocus)
				{
					pc.Parent = null;
					return;
				}

				if (!_reset)
				{
					pc.Bounds = new Rectangle(-32000, -32000, 0, 0);
					_reset = true;
				}

				return;
			}
			else
			{
				// Reparenting is needed when the positioned control is not under the host, or the
				// control is not inside HostPanel.
				if (pc.Parent != hostControl || (HostPanel != null && ctrl.Parent != HostPanel))
				{
					// force control handle creation here
					// so that if an error occurs no properties are changed
					IntPtr h = IntPtr.Zero;
					try
					{
						h = ctrl.Handle;
					}
					catch (Win32Exception)
					{
						// avoid recalculating these bounds until repaint
						Invalidate();
					}

					// Parents change only if the handle exists; when creation fails nothing is
					// altered, and Invalidate asks for another attempt on the next repaint.
					if (h != IntPtr.Zero)
					{
						pc.Parent = hostControl;
						if (HostPanel != null && ctrl.Parent != HostPanel)
						{
							ctrl.Parent = HostPanel;
						}
						_hbounds = Rectangle.Empty;
					}
				}

				// Bounds are reassigned only when they changed, after parking, or when the control
				// is hidden.
				if (_hbounds != r || _hostBounds != ar || _reset || !ctrl.Visible)
				{
					_hbounds = r;
					_hostBounds = ar;
					_reset = false;

					pc.Bounds = ar;
					pc.Visible = true;

					if (HostPanel != null)
					{
						// Inside the panel the control is offset by how far it starts above the
						// visible top; e.g. ar.Y 50 and r.Y 40 give Y -10, hiding its first 10
						// pixels.
						r.Y -= ar.Y;
						ctrl.Bounds = new Rectangle(new Point(r.X < 0 ? r.X : 0, r.Y < 0 ? r.Y : 0), r.Size);
					}
				}
			}
		}
		/// <summary>
		/// Called from the control's TextChanged handler; does nothing unless overridden.
		/// </summary>
		public virtual void OnTextChanged(System.EventArgs e)
		{
		}

		internal bool ParkedOffscreen
		{
			get
			{
				return this._reset;
			}
			set
			{
				this._reset = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public bool SettingFont
		{
			get { return _settingFont; }
			set { _settingFont = value; }
		}
		#region Element
		/// <summary>
		/// Style is applied before bounds so the control shows with current colors and font when it
		/// becomes visible.
		/// </summary>
		public override void Render(Graphics g, Rectangle r)
		{
			ApplyStyle();
			UpdateControlBounds();
			base.Render(g, r);
		}
		public override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			// IsHot follows focus: it is true when there is no control, or when the hosted control
			// holds focus.
			IsHot = Control == null || Control.ContainsFocus;
		}
		public override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			// The element stays hot after losing focus or the mouse while the hosted control still
			// holds focus.
			IsHot = Control != null && Control.ContainsFocus;
		}
		public override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			IsHot = Control != null && Control.ContainsFocus;
		}
		#endregion
		#region Control Event Handler

		void OnConEnter(object o, EventArgs e)
		{
			// Focus entering the hosted control moves element focus to match; if the element
			// already has it, OnGotFocus is raised directly to refresh IsHot.
			if (!ContainsFocus)
			{
				Focus();
			}
			else
			{
				OnGotFocus(e);
			}
		}
		void OnConLeave(object o, EventArgs e)
		{
			OnLostFocus(e);
		}
		void OnConMouseEnter(object o, EventArgs e)
		{
			CheckHover();
		}
		void OnConMouseLeave(object o, EventArgs e)
		{
			CheckHover();
		}
		void OnConClick(object o, EventArgs e)
		{
			OnClick(e);
		}
		void OnConDoubleClick(object o, EventArgs e)
		{
			OnDoubleClick(e);
		}
		void OnConTextChanged(object o, EventArgs e)
		{
			OnTextChanged(e);
		}
		void CheckHover()
		{
			// Hover is re-evaluated by the host view, since the mouse passing over the control
			// bypasses the element's own mouse tracking.
			var hostView = HostControl as IView;
			if (hostView != null)
			{
				hostView.CheckHover();
			}
		}
		#endregion

	}
}
