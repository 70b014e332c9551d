/*
 * Wraps a view in a native window parented to its owner's container, keeping position, size and
 * owner in fields until a handle exists and feeding them to CreateParams when CreateWindow builds
 * the handle. Once the handle exists, Location, Size and Rect read from and write to the live
 * window instead of the fields. An optional shadow object is created on first use and is shown or
 * hidden along with the window while enabled. Registered message filters see each window message
 * before the base handler does.
 */
using GrapeCity.Win.Views;
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.Win.Windows;
using System.ComponentModel;
internal class AttachableWindow : ViewContainer, c
{
	private BaseView _owner;
	/// <summary>
	/// Pending position and size used only before a handle exists; CreateParams picks them up
	/// through the Location and Size getters.
	/// </summary>
	private Point _location = new Point(0, 0);
	private Size _size = new Size(0, 0);
	/// <summary>
	/// WndProc runs the filters in insertion order. Duplicates are kept, so a filter added twice
	/// sees each message twice, and Remove drops only one copy.
	/// </summary>
	private ArrayList _messageFilters = new ArrayList();
	/// <summary>
	/// Records whether the shadow should go with the window, which can differ from whether it is
	/// actually showing.
	/// </summary>
	private bool _isShadowEnabled = false;
	private d _shadow = null;
	public IntPtr GetWindowHandle()
	{
		return base.Handle;
	}
	public GraphicsPath GetWindowShape()
	{
		GraphicsPath path = new GraphicsPath();
		Size sz = this.Size;
		// Each side is capped at 0x7ff0, so a 40000 x 100 window yields a 32752 x 100 rectangle at
		// the origin.
		if (sz.Width > 0x7ff0) sz.Width = 0x7ff0;
		if (sz.Height > 0x7ff0) sz.Height = 0x7ff0;
		path.AddRectangle(new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), sz));
		path.CloseAllFigures();
		return path;
	}
	public void AddMessageFilter(IMessageFilter filter)
	{
		this._messageFilters.Add(filter);
	}
	public void RemoveMessageFilter(IMessageFilter filter)
	{
		this._messageFilters.Remove(filter);
	}
	protected override CreateParams CreateParams
	{
		get
		{
			CreateParams p = base.CreateParams;
			p.ClassName = null;
			// The parent comes from the owner's container, so the owner must be set before this is
			// read, or the parent is zero.
			p.Parent = Parent;
			p.Width = Size.Width;
			p.Height = Size.Height;
			p.X = Location.X;
			p.Y = Location.Y;
			// The style is set to a fixed value that replaces the base style rather than being
			// combined with it.
			p.Style = unchecked((int)0x80000000);
			return p;
		}
	}
	protected d Shadow
	{
		get
		{
			// Created on first access, including plain reads such as IsShadowShowing.
			if (this._shadow == null) this._shadow = new d(this);
			return this._shadow;
		}
	}
	public bool IsShadowAutoFollowing
	{
		get
		{
			return this.Shadow.IsAutoFollowing;
		}
		set
		{
			this.Shadow.IsAutoFollowing = value;
		}
	}
	public int ShadowMargin
	{
		get
		{
			return this.Shadow.ShadowMargin;
		}
		set
		{
			if (this.Shadow.ShadowMargin != value) this.Shadow.ShadowMargin = value;
		}
	}
	public Color ShadowColor
	{
		get
		{
			return this.Shadow.ShadowColor;
		}
		set
		{
			if (this.Shadow.ShadowColor != value) this.Shadow.ShadowColor = value;
		}
	}
	public byte ShadowOpacity
	{
		get
		{
			return this.Shadow.ShadowOpacity;
		}
		set
		{
			if (this.Shadow.ShadowOpacity != value) this.Shadow.ShadowOpacity = value;
		}
	}
	public bool IsShadowEnabled
	{
		get
		{
			return this._isShadowEnabled;
		}
		set
		{
			if (this._isShadowEnabled != value)
			{
				this._isShadowEnabled = value;
				// While the window is hidden only the flag changes; Show applies it when the
				// window next appears.
				if (value == true && this.Visible == true) this.Shadow.Show();
				else if (value == false && this.Visible == true) this.Shadow.Hide();
			}
		}
	}
	public bool IsShadowShowing
	{
		get
		{
			return this.Shadow.IsShowing;
		}
	}
	public IntPtr Parent
	{
		get
		{
			// Zero when there is no owner or the owner has no container, as after the owner-less
			// constructor until CreateWindow supplies an owner.
			return this.Owner != null && this.Owner.Container != null ? this.Owner.Container.Handle : IntPtr.Zero;
		}
	}
	public BaseView Owner
	{
		get
		{
			return this._owner;
		}
	}
	public BaseView ContentView
	{
		get
		{
			return this.TopLevelView;
		}
	}
	public override Point Location
	{
		get
		{
			return this.IsHandleCreated ? base.Location : this._location;
		}
		set
		{
			if (this.IsHandleCreated == true)
			{
				// Skipped when the position is unchanged; zero width and height are passed
				// alongside the new coordinates.
				if (this.Location != value)
				{
					q.SetWindowPos(base.Handle, IntPtr.Zero, value.X, value.Y, 0, 0, 0x315u);
				}
			}
			else this._location = value;
		}
	}
	public override Size Size
	{
		get
		{
			return this.IsHandleCreated ? base.Size : this._size;
		}
		set
		{
			if (this.IsHandleCreated == true)
			{
				if (this.IsHandleCreated == true && this.Size != value) q.SetWindowPos(base.Handle, IntPtr.Zero, 0, 0, value.Width, value.Height, 0x316u);
			}
			else this._size = value;
		}
	}
	public virtual System.Drawing.Rectangle Rect
	{
		get
		{
			return this.IsHandleCreated ? new System.Drawing.Rectangle(base.Location, base.Size) : new System.Drawing.Rectangle(this._location, this._size);
		}
		set
		{
			if (this.IsHandleCreated == true)
			{
				// Unlike Location and Size, there is no equality check, so every set reaches the
				// window even when the value is unchanged.
				q.SetWindowPos(base.Handle, IntPtr.Zero, value.X, value.Y, value.Width, value.Height, 0x314u);
			}
			else
			{
				this._location = value.Location;
				this._size = value.Size;
			}
		}
	}
	public virtual Size MaxSize
	{
		get
		{
			return SystemInformation.PrimaryMonitorSize;
		}
	}
	public AttachableWindow(BaseView owner, BaseView view) : base(view)
	{
		this._owner = owner;
	}
	public AttachableWindow(BaseView view) : base(view)
	{
	}
	public override void Show()
	{
		base.Show();
		if (this.IsShadowEnabled == true) this.Shadow.Show();
	}
	public override void Hide()
	{
		base.Hide();
		// Either condition triggers the hide. Reading IsShadowShowing creates the shadow object if
		// none exists yet.
		if (this.IsShadowEnabled == true || this.IsShadowShowing == true) this.Shadow.Hide();
	}
	protected override void WndProc(ref Message m)
	{
		for (int i = 0; i < this._messageFilters.Count; i++)
		{
			IMessageFilter filter = (IMessageFilter)this._messageFilters[i];
			// The filter's return value is not used, so a filter can inspect or change m but
			// cannot keep it from reaching base.WndProc.
			filter.PreFilterMessage(ref m);
		}
		base.WndProc(ref m);
	}
	public bool CreateWindow()
	{
		// CreateParams is read before the old handle is destroyed, so a live window's current
		// position and size carry over to the new handle.
		System.Windows.Forms.CreateParams cp = this.CreateParams;
		if (this.IsHandleCreated)
		{
			this.DestroyHandle();
		}
		this.CreateHandle(cp);
		return this.IsHandleCreated;
	}
	public bool CreateWindow(BaseView owner, System.Drawing.Rectangle windowRect)
	{
		// The old handle is destroyed first so that the Location and Size setters below store into
		// the fields instead of moving the old window. The owner is set before CreateParams so
		// that Parent resolves to the new owner's container.
		if (this.IsHandleCreated)
		{
			this.DestroyHandle();
		}
		this.Location = windowRect.Location;
		this.Size = windowRect.Size;
		this._owner = owner;
		System.Windows.Forms.CreateParams cp = this.CreateParams;
		this.CreateHandle(cp);
		return this.IsHandleCreated;
	}
}
