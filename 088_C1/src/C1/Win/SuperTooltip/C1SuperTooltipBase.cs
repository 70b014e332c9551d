using System;
using System.Collections;

namespace C1.Win.SuperTooltip
{
	/// <summary>
	/// Represents the base class for the tooltip controls.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	public class C1SuperTooltipBase : System.ComponentModel.Component
	{
		private System.Collections.Hashtable _dict = new System.Collections.Hashtable();
		private int _delayAutomatic = 500;
		private int _delayAutoPop = 5000;
		private int _delayInitial = 500;
		private int _delayReshow = 100;
		private bool isActive = true;
		private TooltipWindow _window;
		private System.Windows.Forms.Form _ownerForm;
		private System.Windows.Forms.Timer _timerMouseHover;
		private System.Windows.Forms.Timer _timerReset;
		private DateTime _lastMouseMoveTime;
		private DateTime _hoverStartTime;
		private DateTime _lastHideTime;
		private System.Windows.Forms.Control _activeControl;
		private System.Drawing.Point _lastHidePosition;
		private bool _rtl;
		private ImageCollection _images;

		/// <summary>
		/// Gets or sets the conditions under which the tooltip will remain visible
		/// to user.
		/// </summary>
		/// <remarks>
		/// This property provides a way to prevent your tooltips from disappearing 
		/// before the user has finished reading the contents of your C1SuperTooltip 
		/// window.
		/// </remarks>
		[C1Category("Behavior")]
		[C1Description("ST.StaysOpenMode", "Specifies under what conditions the tooltip will remain visible if the mouse pointer leaves the control.")]
		[System.ComponentModel.DefaultValue(StaysOpenMode.HoldControl)]
		public StaysOpenMode StaysOpenMode { get; set; } = StaysOpenMode.HoldControl;

		/// <summary>
		/// Constructs a new instance of the <see cref="C1SuperTooltipBase"/> control.
		/// </summary>
		public C1SuperTooltipBase()
		{
			_images = new ImageCollection(this);
			_window = new TooltipWindow(this);
			_window.MouseMove += new System.Windows.Forms.MouseEventHandler(_window_MouseMove);
			BackgroundImageLayout = BackgroundImageLayout.TileStretch;
			BackgroundGradient = BackgroundGradient.Automatic;
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, 
		/// or resetting unmanaged resources.
		/// </summary>
		/// <param name="disposing">
		/// Indicates whether to perform clean up action on unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				RemoveAll();

				if (_window != null)
				{
					_window.Dispose();
					_window = null;
				}
				if (_timerMouseHover != null)
				{
					_timerMouseHover.Dispose();
					_timerMouseHover = null;
				}
				if (_timerReset != null)
				{
					_timerReset.Dispose();
					_timerReset = null;
				}
			}
			base.Dispose(disposing);
		}

		#region Tooltip registration

		/// <summary>
		/// Gets the tooltip text registered for the specified control.
		/// </summary>
		/// <param name="control">The control to look up.</param>
		/// <returns>The tooltip text, or an empty string if there is none.</returns>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public string GetToolTipInt(System.Windows.Forms.Control control)
		{
			if (!_dict.ContainsKey(control))
			{
				return string.Empty;
			}
			return (string)_dict[control];
		}

		/// <summary>
		/// Gets the tooltip text registered for the specified item.
		/// </summary>
		/// <param name="item">The item to look up.</param>
		/// <returns>The tooltip text, or an empty string if there is none.</returns>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public string GetToolTipInt(System.Windows.Forms.ToolStripItem item)
		{
			// Items are looked up by a linear scan over the hosts, so the cost grows with the
			// number of registered controls.
			foreach (System.Windows.Forms.Control key in _dict.Keys)
			{
				ToolStripItemHost host = key as ToolStripItemHost;
				if (host != null && host.Item == item)
				{
					return (string)_dict[key];
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Registers or removes the tooltip text for the specified control.
		/// </summary>
		/// <param name="control">The control to configure.</param>
		/// <param name="text">The tooltip text; null or empty removes the tooltip.</param>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void SetToolTipInt(System.Windows.Forms.Control control, string text)
		{
			// ListView and DataGridView stay registered with empty text when UseCellTips is on,
			// because their tips come from items and cells rather than from the stored text.
			bool cellTipControl = control is System.Windows.Forms.ListView || control is System.Windows.Forms.DataGridView;
			if (!string.IsNullOrEmpty(text) || (UseCellTips && cellTipControl))
			{
				// Events are attached only on first registration, so changing the text does not
				// add duplicate handlers. At design time no handlers are attached at all.
				if (!_dict.ContainsKey(control) && !DesignMode)
				{
					AttachControl(control);
					foreach (System.Windows.Forms.Control child in control.Controls)
					{
						AttachControl(child);
					}
				}
				// Null is stored as "" so the ActiveText cast and the later string checks always
				// see a string.
				if (text == null)
				{
					text = "";
				}
				_dict[control] = text;
			}
			else if (_dict.ContainsKey(control))
			{
				if (!DesignMode)
				{
					DetachControl(control);
					foreach (System.Windows.Forms.Control child in control.Controls)
					{
						DetachControl(child);
					}
				}
				_dict.Remove(control);
			}

			// If the mouse is already over a newly registered control, start hovering now rather
			// than waiting for the next MouseEnter.
			if (control != _activeControl && control.IsHandleCreated && !control.IsDisposed && IsMouseOver(control))
			{
				OnControlMouseEnter(control, EventArgs.Empty);
			}
			// Changing the text of the control whose tooltip is visible shows it again at once
			// with the new text.
			if (control == _activeControl && _window.PopupVisible)
			{
				_hoverStartTime = DateTime.UtcNow;
				ShowActiveTooltip();
			}
		}

		/// <summary>
		/// Registers or removes the tooltip text for the specified item.
		/// </summary>
		/// <param name="item">The item to configure.</param>
		/// <param name="text">The tooltip text; null or empty removes the tooltip.</param>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void SetToolTipInt(System.Windows.Forms.ToolStripItem item, string text)
		{
			System.Windows.Forms.Control host = null;
			foreach (System.Windows.Forms.Control key in _dict.Keys)
			{
				ToolStripItemHost existing = key as ToolStripItemHost;
				if (existing != null && existing.Item == item)
				{
					host = key;
					break;
				}
			}
			// An item without a registration gets a new host control; hosts are matched by item,
			// not by reference, so each item keeps a single entry.
			SetToolTipInt(host ?? new ToolStripItemHost(item), text);
		}

		/// <summary>
		/// Removes all tooltips.
		/// </summary>
		public void RemoveAll()
		{
			KillTooltipWindow();
			// The keys are copied first because SetToolTipInt(null) removes entries from the table
			// during the loop.
			System.Windows.Forms.Control[] controls = new System.Windows.Forms.Control[_dict.Count];
			_dict.Keys.CopyTo(controls, 0);
			foreach (System.Windows.Forms.Control control in controls)
			{
				SetToolTipInt(control, null);
			}
		}

		internal void TransferTooltips(C1.Framework.IView view, C1SuperTooltipBase target)
		{
			KillTooltipWindow();
			System.Windows.Forms.Control[] controls = new System.Windows.Forms.Control[_dict.Count];
			_dict.Keys.CopyTo(controls, 0);
			foreach (System.Windows.Forms.Control control in controls)
			{
				C1.Framework.IView controlView = control as C1.Framework.IView;
				// A control belongs to the view either directly or through the host control of the
				// Element stored in its Tag.
				bool belongs = view == controlView;
				if (!belongs)
				{
					C1.Framework.Element element = control.Tag as C1.Framework.Element;
					if (element != null)
					{
						controlView = element.HostControl as C1.Framework.IView;
						belongs = view == controlView;
					}
				}
				if (belongs)
				{
					string text = GetToolTipInt(control);
					// The tooltip is removed here before being added to the target, so its event
					// handlers are detached from this component first.
					SetToolTipInt(control, null);
					target.SetToolTipInt(control, text);
				}
			}
		}

		internal void RemoveTooltipsForView(C1.Framework.IView view)
		{
			KillTooltipWindow();
			System.Windows.Forms.Control[] controls = new System.Windows.Forms.Control[_dict.Count];
			_dict.Keys.CopyTo(controls, 0);
			foreach (System.Windows.Forms.Control control in controls)
			{
				C1.Framework.IView controlView = control as C1.Framework.IView;
				bool belongs = view == controlView;
				if (!belongs)
				{
					C1.Framework.Element element = control.Tag as C1.Framework.Element;
					if (element != null)
					{
						controlView = element.HostControl as C1.Framework.IView;
						belongs = view == controlView;
					}
				}
				if (belongs)
				{
					SetToolTipInt(control, null);
				}
			}
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the background color of the tooltip window.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("ST.BackColor", "Gets or sets the background color of the tooltip window.")]
		[System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Info")]
		public System.Drawing.Color BackColor
		{
			get
			{
				return _window.BackColor;
			}
			set
			{
				_window.BackColor = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the C1SuperTooltip is currently active.
		/// </summary>
		/// <remarks>
		/// Many times during the automatic graphic interface design process, Visual 
		/// Studio creates many controls for a form. You may want to inactivate the 
		/// tooltips during design time to avoid the confusion of seeing tooltips 
		/// intermixed with all the other controls on a form.
		/// </remarks>
		[C1Category("Behavior")]
		[C1Description("ST.Active", "Gets or sets a value indicating whether the C1SuperTooltip is currently active.")]
		[System.ComponentModel.DefaultValue(true)]
		public bool Active
		{
			get
			{
				return isActive;
			}
			set
			{
				if (isActive != value)
				{
					isActive = value;
					if (!isActive)
					{
						KillTooltipWindow();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets whether a fade effect should be used while displaying 
		/// tooltips.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("ST.UseFading", "Gets or sets whether a fade effect should be used when displaying the tooltip.")]
		[System.ComponentModel.DefaultValue(true)]
		public bool UseFading
		{
			get
			{
				return _window.UseFading;
			}
			set
			{
				_window.UseFading = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the C1SuperTooltip follows the cursor.
		/// </summary>
		/// <remarks>
		/// When the mouse cursor is moved, the tooltip will also change to match 
		/// the cursor position.
		/// </remarks>
		[C1Category("Behavior")]
		[C1Description("ST.FollowCursor", "Gets or sets a value indicating whether the tooltip follows the cursor.")]
		[System.ComponentModel.DefaultValue(false)]
		public bool FollowCursor { get; set; }

		/// <summary>
		/// Configures the tooltip timing settings by setting the AutomaticDelay 
		/// property value.
		/// </summary>
		/// <remarks>
		/// AutomaticDelay is the base setting, affecting the other timing properties 
		/// (<see cref="AutoPopDelay"/>, <see cref="InitialDelay"/>, and 
		/// <see cref="ReshowDelay"/>) by assigning each a value proportionately 
		/// based on the AutomaticDelay value.
		/// </remarks>
		[C1Category("Behavior")]
		[C1Description("ST.AutomaticDelay", "Gets or sets the automatic delay for the C1SuperTooltip.")]
		[System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.Repaint)]
		[System.ComponentModel.DefaultValue(500)]
		public int AutomaticDelay
		{
			get
			{
				return _delayAutomatic;
			}
			set
			{
				if (_delayAutomatic != value)
				{
					if (value < 0)
					{
						throw new System.ArgumentException("Delays cannot have negative values.");
					}
					_delayAutomatic = value;
					// Derived delays follow the base value: 500 gives AutoPop 5000, Initial 500
					// and Reshow 100. The integer division truncates, so 12 gives a Reshow of 2.
					AutoPopDelay = 10 * value;
					InitialDelay = value;
					ReshowDelay = value / 5;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the tooltip should
		/// display ToolTipText of ListView items or DataGridView cells.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("ST.UseCellTips", "A value indicating whether the tooltip should display ToolTipText of Microsoft's ListView items or Microsoft's DataGridView cells.")]
		[System.ComponentModel.DefaultValue(false)]
		public bool UseCellTips { get; set; }

		/// <summary>
		/// Allows to check whether AutoPopDelay value should be serialized.
		/// </summary>
		/// <returns>True if the value has changed.</returns>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public bool ShouldSerializeAutoPopDelay()
		{
			// These checks mirror the ratios in AutomaticDelay, so a delay is only serialized when
			// it differs from the value derived from AutomaticDelay.
			return AutoPopDelay != 10 * AutomaticDelay;
		}

		/// <summary>
		/// Allows to check whether InitialDelay value should be serialized.
		/// </summary>
		/// <returns>True if the value has changed.</returns>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public bool ShouldSerializeInitialDelay()
		{
			return InitialDelay != AutomaticDelay;
		}

		/// <summary>
		/// Allows to check whether ReshowDelay value should be serialized.
		/// </summary>
		/// <returns>True if the value has changed.</returns>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public bool ShouldSerializeReshowDelay()
		{
			return ReshowDelay != AutomaticDelay / 5;
		}

		/// <summary>
		/// Gets or sets the length of time (in milliseconds) that the tooltip is 
		/// displayed if the mouse pointer is stationary within a control.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("ST.AutoPopDelay", "Gets or sets the period of time (in milliseconds) the tooltip remains visible if the mouse pointer is stationary within a control.")]
		public int AutoPopDelay
		{
			get
			{
				return _delayAutoPop;
			}
			set
			{
				if (_delayAutoPop != value)
				{
					if (value < 0)
					{
						throw new System.ArgumentException("Delays cannot have negative values.");
					}
					_delayAutoPop = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether a C1SuperTooltip window is displayed even when its 
		/// parent control is not active.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("ST.ShowAlways", "Gets or sets a value indicating whether a C1SuperTooltip window is displayed even when its parent control is not active.")]
		[System.ComponentModel.DefaultValue(false)]
		public bool ShowAlways { get; set; }

		/// <summary>
		/// Gets or sets the time that passes before the tooltip appears.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("ST.InitialDelay", "Gets or sets the time that passes before the tooltip appears.")]
		public int InitialDelay
		{
			get
			{
				return _delayInitial;
			}
			set
			{
				if (_delayInitial != value)
				{
					if (value < 0)
					{
						throw new System.ArgumentException("Delays cannot have negative values.");
					}
					_delayInitial = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the length of time that must transpire before subsequent 
		/// C1SuperTooltip windows appear as the mouse pointer moves from one control 
		/// to another.
		/// </summary>
		/// <remarks>
		/// This property is useful, for example, when you don't want a tooltip to pop 
		/// every time you have the mouse move and at the same time, you don't want to 
		/// wait for a long time before the tooltip shows up.
		/// </remarks>
		/// <seealso cref="InitialDelay"/>
		[C1Category("Behavior")]
		[C1Description("ST.ReshowDelay", "Gets or sets the length of time that must transpire before subsequent C1SuperTooltip windows appear as the mouse pointer moves from one control to another.")]
		public int ReshowDelay
		{
			get
			{
				return _delayReshow;
			}
			set
			{
				if (_delayReshow != value)
				{
					if (value < 0)
					{
						throw new System.ArgumentException("Delays cannot have negative values.");
					}
					_delayReshow = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the background image displayed in tooltip window.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("ST.BackgroundImage", "Gets or sets the background image displayed in tooltip window.")]
		[System.ComponentModel.DefaultValue(null)]
		public System.Drawing.Image BackgroundImage
		{
			get
			{
				return _window.BackgroundImage;
			}
			set
			{
				_window.BackgroundImage = value;
			}
		}

		/// <summary>
		/// Gets or sets the background image layout as defined in the BackgroundImageLayout. 
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("ST.BackgroundImageLayout", "Gets or sets the background image layout as defined in the BackgroundImageLayout enumeration.")]
		[System.ComponentModel.DefaultValue(BackgroundImageLayout.TileStretch)]
		public BackgroundImageLayout BackgroundImageLayout
		{
			get
			{
				return _window.BackgroundImageLayout;
			}
			set
			{
				_window.BackgroundImageLayout = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the tooltip is shown in balloon shape.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("ST.IsBalloon", "Gets or sets whether the tooltip is shown in a balloon shape.")]
		[System.ComponentModel.DefaultValue(false)]
		public bool IsBalloon
		{
			get
			{
				return _window.IsBalloon;
			}
			set
			{
				if (_window.IsBalloon != value)
				{
					// The window is hidden before shape-related settings change, so a visible
					// tooltip is never left drawn with the old shape.
					KillTooltipWindow();
					_window.IsBalloon = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the tooltip window has rounded corners.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("ST.RoundedCorners", "Gets or sets whether the tooltip window has rounded corners.")]
		[System.ComponentModel.DefaultValue(false)]
		public bool RoundedCorners
		{
			get
			{
				return _window.RoundedCorners;
			}
			set
			{
				if (_window.RoundedCorners != value)
				{
					KillTooltipWindow();
					_window.RoundedCorners = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the border drawn around the tooltip when the
		/// <see cref="Border"/> property is set to true.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("ST.BorderColor", "Gets or sets whether the color of the border drawn around the tooltip when the Border property is set to true.")]
		[System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "InfoText")]
		public System.Drawing.Color BorderColor
		{
			get
			{
				return _window.BorderColor;
			}
			set
			{
				_window.BorderColor = value;
			}
		}

		/// <summary>
		/// Gets or sets whether ampersands in the text should be hidden.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("ST.StripAmpersands", "Gets or sets whether ampersands in the text should be hidden.")]
		[System.ComponentModel.DefaultValue(false)]
		public bool StripAmpersands
		{
			get
			{
				return _window.StripAmpersands;
			}
			set
			{
				if (StripAmpersands != value)
				{
					KillTooltipWindow();
					_window.StripAmpersands = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the tooltip window should display a shadow.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("ST.Shadow", "Gets or sets whether the tooltip window should display a shadow.")]
		[System.ComponentModel.DefaultValue(true)]
		public bool Shadow
		{
			get
			{
				return _window.Shadow;
			}
			set
			{
				if (_window.Shadow != value)
				{
					KillTooltipWindow();
					_window.Shadow = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the tooltip window should display a solid border.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("ST.Border", "Gets or sets whether the tooltip window should display a solid border.")]
		[System.ComponentModel.DefaultValue(true)]
		public bool Border
		{
			get
			{
				return _window.Border;
			}
			set
			{
				_window.Border = value;
			}
		}

		/// <summary>
		/// Gets or sets the default font used to display the tooltip.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("ST.Font", "Gets or sets the default font used to display the tooltip.")]
		[System.ComponentModel.DefaultValue(typeof(System.Drawing.Font), "Tahoma, 8.25pt")]
		public System.Drawing.Font Font
		{
			get
			{
				return _window.Font;
			}
			set
			{
				this._window.Font = value;
			}
		}

		/// <summary>
		/// Gets or sets the foreground color (typically the color of the text) of the tooltip window.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("ST.ForeColor", "Gets or sets the foreground color of the tooltip window.")]
		[System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "InfoText")]
		public System.Drawing.Color ForeColor
		{
			get
			{
				return _window.ForeColor;
			}
			set
			{
				_window.ForeColor = value;
			}
		}

		/// <summary>
		/// Allows to get or set whether the tooltip should have right-to-left orientation.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public bool Rtl
		{
			get
			{
				return _rtl;
			}
			set
			{
				if (_rtl != value)
				{
					_rtl = value;
					_window.OnLocalizationChange();
				}
			}
		}

		/// <summary>
		/// Gets a collection of images that may be shown in tooltips.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("ST.Images", "Gets a collection of images that may be shown in tooltips.")]
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public ImageCollection Images
		{
			get
			{
				return _images;
			}
		}

		/// <summary>
		/// Gets or sets the background gradient for the tooltips.
		/// </summary>
		[System.ComponentModel.DefaultValue(BackgroundGradient.Automatic)]
		[C1Category("Appearance")]
		[C1Description("ST.BackgroundGradient", "Gets or sets the background gradient for the tooltips.")]
		public BackgroundGradient BackgroundGradient
		{
			get
			{
				return _window.BackgroundGradient;
			}
			set
			{
				_window.BackgroundGradient = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum width of the tooltips.
		/// </summary>
		[System.ComponentModel.DefaultValue(0)]
		[C1Category("Behavior")]
		[C1Description("ST.MaximumWidth", "Gets or sets the maximum width of the tooltips.")]
		public int MaximumWidth
		{
			get
			{
				return _window.MaximumWidth;
			}
			set
			{
				_window.MaximumWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets the opacity of the tooltips.
		/// </summary>
		[System.ComponentModel.DefaultValue(1.0)]
		[C1Category("Behavior")]
		[C1Description("ST.Opacity", "Gets or sets the opacity of the tooltips.")]
		[System.ComponentModel.TypeConverter(typeof(System.Windows.Forms.OpacityConverter))]
		public double Opacity
		{
			get
			{
				return _window.Opacity;
			}
			set
			{
				_window.Opacity = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that determines whether the tooltip can be clicked.
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		[C1Category("Behavior")]
		[C1Description("ST.HitTestVisible", "Gets or sets a value that determines whether the tooltip can be clicked.")]
		public bool HitTestVisible
		{
			get
			{
				return _window.HitTestVisible;
			}
			set
			{
				_window.HitTestVisible = value;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		protected virtual System.Windows.Forms.RightToLeft GetPublicRtl()
		{
			return System.Windows.Forms.RightToLeft.Inherit;
		}

		/// <summary>
		/// Occurs before the C1SuperTooltip is displayed.
		/// </summary>
		[C1Description("ST.Popup", "Fires before the C1SuperTooltip is displayed.")]
		public event PopupEventHandler Popup;

		/// <summary>
		/// Raises the <see cref="Popup"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected void OnPopup(PopupEventArgs e)
		{
			PopupEventHandler popup = Popup;
			if (popup != null)
			{
				popup(this, e);
			}
		}

		/// <summary>
		/// Occurs after the user clicks a hyperlink in the tooltip's label.
		/// </summary>
		[C1Description("ST.LinkClicked", "Occurs after the user clicks a hyperlink in the tooltip.")]
		public event C1SuperLabelLinkClickedEventHandler LinkClicked;

		/// <summary>
		/// Raises the <see cref="LinkClicked"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected internal virtual void OnLinkClicked(C1SuperLabelLinkClickedEventArgs e)
		{
			var linkClicked = LinkClicked;
			if (linkClicked != null)
			{
				linkClicked(this, e);
			}
		}
		#endregion

		#region C1SuperTooltip methods
		/// <summary>
		/// Shows the tooltip for a specified interval of time at the specified location and for the specified control.
		/// </summary>
		/// <param name="text">The text for the tooltip.</param>
		/// <param name="control">The control for which the tooltip is displayed.</param>
		/// <param name="pt">The location at which to display the tooltip relative to the control.</param>
		/// <param name="duration">The length of time, in milliseconds, the tooltip should remain visible.</param>
		public void Show(string text, System.Windows.Forms.Control control, System.Drawing.Point pt, int duration)
		{
			if (_window != null && control != null)
			{
				KillTooltipWindow();
				_activeControl = control;

				// A zero or negative duration means no auto-hide timer; the tooltip then stays
				// until something else hides it.
				if (duration > 0)
				{
					if (_timerReset == null)
					{
						_timerReset = new System.Windows.Forms.Timer();
						_timerReset.Tick += new EventHandler(OnDummyTick);
					}
					// Disabling before setting Interval restarts the countdown from the full
					// duration.
					_timerReset.Enabled = false;
					_timerReset.Interval = duration;
					_timerReset.Enabled = true;
				}
				ShowTooltipWindow(
					text,
					control.PointToScreen(pt),
					true);
			}
		}

		/// <summary>
		/// Shows the tooltip for a specified interval of time at the specified location and for the specified control.
		/// </summary>
		/// <param name="text">The text for the tooltip.</param>
		/// <param name="control">The control for which the tooltip is displayed.</param>
		/// <param name="x">The horizontal position relative to the control at which to show the tooltip.</param>
		/// <param name="y">The vertical position relative to the control at which to show the tooltip.</param>
		/// <param name="duration">The length of time, in milliseconds, the tooltip should remain visible.</param>
		public void Show(string text, System.Windows.Forms.Control control, int x, int y, int duration)
		{
			Show(text, control, new System.Drawing.Point(x,y), duration);
		}

		/// <summary>
		/// Shows the tooltip for a specified interval of time for the specified control.
		/// </summary>
		/// <param name="text">The text for the tooltip.</param>
		/// <param name="control">The control for which the tooltip is displayed.</param>
		/// <param name="duration">The length of time, in milliseconds, the tooltip should remain visible.</param>
		public void Show(string text, System.Windows.Forms.Control control, int duration)
			{
			// Without a point the tooltip is anchored at the control's centre; for example, a
			// 100x30 control gives (50,15).
			var pt = new System.Drawing.Point(control.Width / 2, control.Height / 2);
			Show(text, control, pt, duration);
		}

		/// <summary>
		/// Displays the tooltip at the specified location and for the specified control.
		/// </summary>
		/// <param name="text">The text for the tooltip.</param>
		/// <param name="control">The control for which the tooltip is displayed.</param>
		/// <param name="pt">The location at which to display the tooltip relative to the control.</param>
		public void Show(string text, System.Windows.Forms.Control control, System.Drawing.Point pt)
		{
			Show(text, control, pt, -1);
		}

		/// <summary>
		/// Displays the tooltip at the specified location and for the specified control.
		/// </summary>
		/// <param name="text">The text for the tooltip.</param>
		/// <param name="control">The control for which the tooltip is displayed.</param>
		/// <param name="x">The horizontal position relative to the control at which to show the tooltip.</param>
		/// <param name="y">The vertical position relative to the control at which to show the tooltip.</param>
		public void Show(string text, System.Windows.Forms.Control control, int x, int y)
		{
			Show(text, control, new System.Drawing.Point(x, y), -1);
		}

		/// <summary>
		/// Displays the tooltip for the specified control.
		/// </summary>
		/// <param name="text">The text for the tooltip.</param>
		/// <param name="control">The control for which the tooltip is displayed.</param>
		public void Show(string text, System.Windows.Forms.Control control)
			{
			var pt = new System.Drawing.Point(control.Width / 2, control.Height / 2);
			Show(text, control, pt, -1);
		}

		/// <summary>
		/// Hides the tooltip previously displayed on the control.
		/// </summary>
		public void Hide()
		{
			KillTooltipWindow();
		}

		/// <summary>
		/// Hides the tooltip previously displayed on the specified control.
		/// </summary>
		/// <param name="control">The control that the tooltip is displayed on.</param>
		public void Hide(System.Windows.Forms.Control control)
		{
			if (_activeControl == control)
			{
				Hide();
			}
		}

        /// <summary>
        /// Shows the tooltip for a specified interval of time at the specified location and for the specified control.
        /// </summary>
        /// <param name="text">The text for the tooltip.</param>
        /// <param name="item">The control for which the tooltip is displayed.</param>
        /// <param name="pt">The location at which to display the tooltip relative to the control.</param>
        /// <param name="duration">The length of time, in milliseconds, the tooltip should remain visible.</param>
        public void Show(string text, System.Windows.Forms.ToolStripItem item, System.Drawing.Point pt, int duration)
        {
            Show(text, new ToolStripItemHost(item), pt, duration);
        }

        /// <summary>
        /// Shows the tooltip for a specified interval of time at the specified location and for the specified item.
        /// </summary>
        /// <param name="text">The text for the tooltip.</param>
        /// <param name="item">The item for which the tooltip is displayed.</param>
        /// <param name="x">The horizontal position relative to the control at which to show the tooltip.</param>
        /// <param name="y">The vertical position relative to the control at which to show the tooltip.</param>
        /// <param name="duration">The length of time, in milliseconds, the tooltip should remain visible.</param>
        public void Show(string text, System.Windows.Forms.ToolStripItem item, int x, int y, int duration)
        {
            Show(text, new ToolStripItemHost(item), x, y, duration);
        }

        /// <summary>
        /// Shows the tooltip for a specified interval of time for the specified item.
        /// </summary>
        /// <param name="text">The text for the tooltip.</param>
        /// <param name="item">The item for which the tooltip is displayed.</param>
        /// <param name="duration">The length of time, in milliseconds, the tooltip should remain visible.</param>
        public void Show(string text, System.Windows.Forms.ToolStripItem item, int duration)
        {
            Show(text, new ToolStripItemHost(item), duration);
        }

        /// <summary>
        /// Displays the tooltip at the specified location and for the specified control.
        /// </summary>
        /// <param name="text">The text for the tooltip.</param>
        /// <param name="item">The item for which the tooltip is displayed.</param>
        /// <param name="pt">The location at which to display the tooltip relative to the control.</param>
        public void Show(string text, System.Windows.Forms.ToolStripItem item, System.Drawing.Point pt)
        {
            Show(text, new ToolStripItemHost(item), pt);
        }

        /// <summary>
        /// Displays the tooltip at the specified location and for the specified item.
        /// </summary>
        /// <param name="text">The text for the tooltip.</param>
        /// <param name="item">The item for which the tooltip is displayed.</param>
        /// <param name="x">The horizontal position relative to the control at which to show the tooltip.</param>
        /// <param name="y">The vertical position relative to the control at which to show the tooltip.</param>
        public void Show(string text, System.Windows.Forms.ToolStripItem item, int x, int y)
        {
            Show(text, new ToolStripItemHost(item), x, y);
        }

        /// <summary>
        /// Displays the tooltip for the specified item.
        /// </summary>
        /// <param name="text">The text for the tooltip.</param>
        /// <param name="item">The item for which the tooltip is displayed.</param>
        public void Show(string text, System.Windows.Forms.ToolStripItem item)
        {
            Show(text, new ToolStripItemHost(item));
        }

        /// <summary>
        /// Hides the tooltip previously displayed on the specified item.
        /// </summary>
        /// <param name="item">The item that the tooltip is displayed on.</param>
        public void Hide(System.Windows.Forms.ToolStripItem item)
        {
            if (GetToolStripItem(_activeControl) == item)
            {
                Hide();
            }
        }

		#endregion

		/// <summary>
		/// Allows to receive the style we need.
		/// </summary>
		/// <returns>The style.</returns>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		protected C1.Framework.Style GetOrCreateStyle()
		{
			return _window.GetOrCreateStyle();
		}

		/// <summary>
		/// Allows to apply appearance properties a specified style
		/// </summary>
		/// <param name="style">The style to configure.</param>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		protected void ApplyStyle(C1.Framework.Style style)
		{
			_window.ApplyStyle(style);
		}

		/// <summary>
		/// Allows to get the gradient image by <see cref="BackgroundGradient"/> value.
		/// </summary>
		/// <param name="gradient">The gradient value.</param>
		/// <returns>The gradient image.</returns>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static System.Drawing.Image GetGradientImage(BackgroundGradient gradient)
		{
			// Automatic picks a gradient from the current visual style colour scheme; unknown
			// schemes give no gradient image.
			if (gradient == BackgroundGradient.Automatic)
			{
				switch (System.Windows.Forms.VisualStyles.VisualStyleInformation.ColorScheme)
				{
					case "Metallic":
						gradient = BackgroundGradient.Silver;
						break;

					case "NormalColor":
						gradient = BackgroundGradient.Blue;
						break;

					case "HomeStead":
						gradient = BackgroundGradient.Olive;
						break;

					default:
						gradient = BackgroundGradient.None;
						break;
				}
			}
			switch (gradient)
			{
				case BackgroundGradient.Blue:
					return C1.Framework.ResourceLoader.DecodeImage(GradientBlue);
				case BackgroundGradient.Silver:
					return C1.Framework.ResourceLoader.DecodeImage(GradientSilver);
				case BackgroundGradient.Olive:
					return C1.Framework.ResourceLoader.DecodeImage(GradientOlive);
				case BackgroundGradient.Gold:
					return C1.Framework.ResourceLoader.DecodeImage(GradientGold);
				case BackgroundGradient.Vista:
					return C1.Framework.ResourceLoader.DecodeImage(GradientVista);
				default:
					return null;
			}
		}

		/// <summary>
		/// Allows to check whether control is internal tooltip window.
		/// </summary>
		/// <param name="ctrl">The Control object to check.</param>
		/// <returns>True - the control is internal window, False - it's not. </returns>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public bool IsTooltipWindow(System.Windows.Forms.Control ctrl)
		{
			return ctrl == _window;
		}

        internal static System.Windows.Forms.ToolStripItem GetToolStripItem(System.Windows.Forms.Control ssChild)
        {
            ToolStripItemHost child = ssChild as ToolStripItemHost;
            if (child == null)
                return null;
            else
                return child.Item;
        }

		#region Implementation

		private void AttachControl(System.Windows.Forms.Control control)
		{
			// RTL follows the attached control only when the public setting is Inherit. With
			// several controls attached, the last one attached or changed wins.
			if (GetPublicRtl() == System.Windows.Forms.RightToLeft.Inherit)
			{
				Rtl = control.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
				control.RightToLeftChanged += OnControlRightToLeftChanged;
			}
			control.MouseEnter += OnControlMouseEnter;
			control.MouseMove += OnControlMouseMove;
			control.MouseDown += OnControlMouseDown;
			control.KeyDown += OnControlKeyDown;
			control.ControlAdded += OnControlAdded;
			control.ControlRemoved += OnControlRemoved;
		}

		private void OnControlRightToLeftChanged(object sender, EventArgs e)
		{
			if (GetPublicRtl() == System.Windows.Forms.RightToLeft.Inherit)
			{
				Rtl = ((System.Windows.Forms.Control)sender).RightToLeft == System.Windows.Forms.RightToLeft.Yes;
			}
		}

		private void DetachControl(System.Windows.Forms.Control control)
		{
			control.RightToLeftChanged -= OnControlRightToLeftChanged;
			control.MouseEnter -= OnControlMouseEnter;
			control.MouseMove -= OnControlMouseMove;
			control.MouseDown -= OnControlMouseDown;
			control.KeyDown -= OnControlKeyDown;
			control.ControlAdded -= OnControlAdded;
			control.ControlRemoved -= OnControlRemoved;
		}

		private void OnControlAdded(object sender, System.Windows.Forms.ControlEventArgs e)
		{
			AttachControl(e.Control);
		}

		private void OnControlRemoved(object sender, System.Windows.Forms.ControlEventArgs e)
		{
			DetachControl(e.Control);
		}

		private void OnDummyTick(object sender, EventArgs e)
		{
			_timerReset.Enabled = false;
			KillTooltipWindow();
		}

		private void OnControlMouseEnter(object sender, EventArgs e)
		{
			// While the tooltip is held open for interaction, entering other controls (including
			// the tooltip window) must not replace it.
			if (TrackingMode)
			{
				return;
			}
			// A child of a registered control raises its own MouseEnter, since children are
			// attached as well. Walk up the parents to the nearest registered control so the child
			// shows the parent's tooltip.
			if (!_dict.Contains(sender))
			{
				for (System.Windows.Forms.Control parent = (System.Windows.Forms.Control)sender; parent != null; parent = parent.Parent)
				{
					if (_dict.Contains(parent))
					{
						sender = parent;
						break;
					}
				}
			}
			// Entering a different control ends any tooltip for the previous one. Clearing
			// _lastHidePosition lets the new control show even if the mouse has not moved since
			// the last hide.
			if (sender != _activeControl)
			{
				KillTooltipWindow();
				_activeControl = null;
				_lastHidePosition = System.Drawing.Point.Empty;
			}
			// If the pointer is still where the tooltip was last hidden (by a key press, click or
			// timeout), it is not shown again until the mouse moves.
			if (!isActive || System.Windows.Forms.Control.MousePosition == _lastHidePosition)
			{
				return;
			}
			System.Windows.Forms.Control control = sender as System.Windows.Forms.Control;
			if (control == null || !_dict.ContainsKey(control))
			{
				return;
			}
			System.Windows.Forms.Control owner = GetOwnerControl(control);
			// Tooltips are shown only while the owning form holds focus, unless ShowAlways is set.
			if (owner != null && (owner.ContainsFocus || ShowAlways))
			{
				_activeControl = control;
				_hoverStartTime = DateTime.UtcNow;
				if (_timerMouseHover == null)
				{
					_timerMouseHover = new System.Windows.Forms.Timer();
					_timerMouseHover.Interval = 10;
					_timerMouseHover.Tick += OnHoverTimerTick;
				}
				// Turning the timer off and on again restarts the interval. It polls every 10 ms,
				// and the real delays come from timestamps, not from the timer interval.
				_timerMouseHover.Enabled = false;
				_timerMouseHover.Enabled = true;
			}
		}

		private System.Windows.Forms.Control GetOwnerControl(System.Windows.Forms.Control control)
		{
			if (control is System.Windows.Forms.ContextMenuStrip)
			{
				control = ((System.Windows.Forms.ContextMenuStrip)control).SourceControl;
			}
			ToolStripItemHost host = control as ToolStripItemHost;
			// A toolbar item's owner is its top form; a plain control uses TopLevelControl, and if
			// that is null the topmost parent is used.
			System.Windows.Forms.Control owner = host != null ? host.OwnerControl : (control != null ? control.TopLevelControl : null);
			if (owner == null)
			{
				owner = control;
				while (owner != null && owner.Parent != null)
				{
					owner = owner.Parent;
				}
			}
			return owner;
		}

		private void OnControlMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			_lastMouseMoveTime = DateTime.UtcNow;
			CheckMouseLeave();
		}

		private void _window_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// In Hovered mode, moving over the tooltip itself counts as activity and keeps it
			// alive.
			if (StaysOpenMode == StaysOpenMode.Hovered)
			{
				_lastMouseMoveTime = DateTime.UtcNow;
				CheckMouseLeave();
			}
		}

		private void OnControlKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (_window != null && _window.PopupVisible && !IsStayOpenKeyHeld)
			{
				KillTooltipWindow();
			}
		}

		private void OnControlMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (_window != null && _window.PopupVisible)
			{
				KillTooltipWindow();
			}
		}

		private void OnOwnerFormDeactivate(object sender, EventArgs e)
		{
			// Deactivating the form hides the tooltip unless ShowAlways is set or the stay-open
			// key is held.
			if (_window != null && _window.PopupVisible && !ShowAlways && !IsStayOpenKeyHeld)
			{
				KillTooltipWindow();
			}
		}

		private void OnOwnerFormChanged(object sender, EventArgs e)
		{
			if (_window != null && _window.PopupVisible)
			{
				KillTooltipWindow();
			}
		}

		private void OnHoverTimerTick(object sender, EventArgs e)
		{
			if (_window == null)
			{
				return;
			}
			if (_window.PopupVisible)
			{
				// Leaving the control can hide the window here, so PopupVisible has to be checked
				// again before going on with the auto-pop and cell-tip updates.
				CheckMouseLeave();
				if (!_window.PopupVisible)
				{
					return;
				}
				// AutoPop counts from the last mouse move over the control (or over the window in
				// Hovered mode), not from when the tooltip opened, so moving the mouse keeps the
				// tooltip alive. ShowTooltipWindow resets the clock on each show.
				if (DateTime.UtcNow.Subtract(_lastMouseMoveTime).TotalMilliseconds >= _delayAutoPop)
				{
					KillTooltipWindow();
					return;
				}
				if (FollowCursor)
				{
					_window.Location = GetCursorTooltipLocation();
				}
				if (UseCellTips)
				{
					string cellText = ActiveText;
					System.Windows.Forms.ListView cellList = _activeControl as System.Windows.Forms.ListView;
					System.Windows.Forms.DataGridView cellGrid = _activeControl as System.Windows.Forms.DataGridView;
					if (cellList != null)
					{
						cellText = GetListViewTip(cellList);
					}
					else if (cellGrid != null)
					{
						cellText = GetDataGridViewTip(cellGrid);
					}
					// A null text means there is no active control any more, so the window is
					// hidden; an empty cell text keeps the current text instead.
					if (cellText == null)
					{
						KillTooltipWindow();
						return;
					}
					// The window only moves when the text changes, so the tooltip jumps to the
					// cursor only when the pointer crosses into another cell or item.
					if (cellText != _window.Text && cellText != "")
					{
						_window.Text = cellText;
						_window.Location = GetCursorTooltipLocation();
					}
				}
			}
			// Nothing more to do while a tooltip is showing; the show path below runs only after
			// the hover delay, with no window up and an active control set.
			if (_activeControl == null || _window.PopupVisible)
			{
				return;
			}
			// Reshow window: if the last hide was at least ReshowDelay ago the full InitialDelay
			// applies, otherwise the shorter ReshowDelay does. With the defaults (500/100), moving
			// to a new control 50 ms after a hide shows its tooltip after 100 ms of hover instead
			// of 500.
			int delay = DateTime.UtcNow.Subtract(_lastHideTime).TotalMilliseconds >= _delayReshow ? _delayInitial : _delayReshow;
			if (DateTime.UtcNow.Subtract(_hoverStartTime).TotalMilliseconds < delay)
			{
				return;
			}
			System.Windows.Forms.ListView hoverList = UseCellTips ? _activeControl as System.Windows.Forms.ListView : null;
			System.Windows.Forms.DataGridView hoverGrid = UseCellTips ? _activeControl as System.Windows.Forms.DataGridView : null;
			string text = hoverList != null ? GetListViewTip(hoverList) : hoverGrid != null ? GetDataGridViewTip(hoverGrid) : ActiveText;
			// Without FollowCursor the location is the off-screen sentinel; the window's own
			// placement logic is left to decide where it goes from the active control.
			System.Drawing.Point location = FollowCursor ? GetCursorTooltipLocation() : offscreenPoint;
			ShowTooltipWindow(text, location, false);
		}

		private string GetListViewTip(System.Windows.Forms.ListView listView)
		{
			string text = ActiveText;
			System.Drawing.Point client = listView.PointToClient(GetCursorTooltipLocation());
			System.Windows.Forms.ListViewItem item = listView.GetItemAt(client.X, client.Y);
			if (item != null)
			{
				text = item.ToolTipText;
			}
			// An item with no tip text falls back to the control's registered text.
			return text != "" ? text : ActiveText;
		}

		private string GetDataGridViewTip(System.Windows.Forms.DataGridView grid)
		{
			string text;
			System.Drawing.Point client = grid.PointToClient(GetCursorTooltipLocation());
			System.Windows.Forms.DataGridView.HitTestInfo hit = grid.HitTest(client.X, client.Y);
			switch (hit.Type)
			{
				case System.Windows.Forms.DataGridViewHitTestType.Cell:
					// An empty cell tip falls back to the column's tip, and then to the control's
					// text.
					text = grid.Rows[hit.RowIndex].Cells[hit.ColumnIndex].ToolTipText;
					if (text == "")
					{
						text = grid.Columns[hit.ColumnIndex].ToolTipText;
					}
					break;
				case System.Windows.Forms.DataGridViewHitTestType.ColumnHeader:
					text = grid.Columns[hit.ColumnIndex].HeaderCell.ToolTipText;
					break;
				case System.Windows.Forms.DataGridViewHitTestType.RowHeader:
					text = grid.Rows[hit.RowIndex].HeaderCell.ToolTipText;
					break;
				case System.Windows.Forms.DataGridViewHitTestType.TopLeftHeader:
					text = grid.TopLeftHeaderCell.ToolTipText;
					break;
				default:
					text = ActiveText;
					break;
			}
			return text != "" ? text : ActiveText;
		}

		private void ShowActiveTooltip()
		{
			ShowTooltipWindow(ActiveText, offscreenPoint, false);
		}

		private void ShowTooltipWindow(string text, System.Drawing.Point location, bool manual)
		{
			if (DesignMode)
			{
				return;
			}
			// A manual Show skips the hover checks, so it works even when the mouse is not over
			// the control or the component is inactive.
			if (!manual)
			{
				if (!isActive || _activeControl == null || text == null || !IsMouseOver(_activeControl))
				{
					KillTooltipWindow();
					return;
				}
				System.Windows.Forms.ContextMenuStrip menu = _activeControl.ContextMenuStrip;
				// No hover tooltip while the control's own context menu is open over it.
				if (menu != null && menu.SourceControl == _activeControl && menu.Visible)
				{
					KillTooltipWindow();
					return;
				}
			}

			System.Windows.Forms.Form form = GetOwnerControl(_activeControl) as System.Windows.Forms.Form;
			// Form-level handlers move to the current owner form so a deactivate, move, close or
			// click on the form hides the tooltip; the old form's handlers are removed first so
			// each form has at most one set.
			if (form != _ownerForm)
			{
				if (_ownerForm != null)
				{
					_ownerForm.Deactivate -= OnOwnerFormDeactivate;
					_ownerForm.FormClosed -= OnOwnerFormChanged;
					_ownerForm.Move -= OnOwnerFormChanged;
					_ownerForm.MouseDown -= OnOwnerFormChanged;
				}
				_ownerForm = form;
				if (_ownerForm != null)
				{
					_ownerForm.Deactivate += OnOwnerFormDeactivate;
					_ownerForm.FormClosed += OnOwnerFormChanged;
					_ownerForm.Move += OnOwnerFormChanged;
					_ownerForm.MouseDown += OnOwnerFormChanged;
				}
			}

			if (text != null)
			{
				// Whitespace-only text counts as empty and shows nothing; the window is left as it
				// is.
				text = text.Trim();
			}
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			PopupEventArgs args = new PopupEventArgs(form, _activeControl, location, text);
			OnPopup(args);
			// Handlers may cancel or blank the text. In either case the tooltip is hidden rather
			// than shown.
			if (!args.Cancel && !string.IsNullOrEmpty(args.Text) && (manual || _activeControl != null))
			{
				_window.AnchorPoint = args.GetLocation();
				_window.Text = args.Text;
				_window.PopupVisible = true;
				// Opening counts as mouse activity, so the AutoPop delay starts from this moment.
				_lastMouseMoveTime = DateTime.UtcNow;
				return;
			}
			KillTooltipWindow();
		}

		private void CheckMouseLeave()
		{
			// The stay-open modifier key keeps the tooltip up even after the pointer leaves the
			// control, so it can be reached and clicked.
			if (_activeControl != null && _window != null && _window.PopupVisible && !IsStayOpenKeyHeld && !IsMouseOver(_activeControl))
			{
				KillTooltipWindow();
			}
		}

		private bool IsMouseInsideOrBridge(System.Windows.Forms.Control control)
		{
			if (_window == null)
			{
				return false;
			}
			System.Drawing.Point mouse = System.Windows.Forms.Control.MousePosition;
			System.Drawing.Rectangle controlBounds = GetScreenBounds(control);
			bool inside = controlBounds.Contains(mouse);
			if (!_window.PopupVisible || inside)
			{
				return inside;
			}
			System.Drawing.Rectangle tooltipBounds = _window.Bounds;
			if (tooltipBounds.Contains(mouse))
			{
				return true;
			}
			// The bridge test only covers the gap between control and tooltip. If they overlap
			// there is no gap, and being outside both means the pointer left.
			if (controlBounds.IntersectsWith(tooltipBounds))
			{
				return false;
			}
			// Builds the rectangle spanning the vertical gap between the control and the tooltip,
			// horizontally from the leftmost left edge to the other's right edge. For example,
			// control (0,0,100,20) and tooltip (10,30,200,50) give left 0, width 210, top 20,
			// height 10.
			int left, top, width, height;
			if (controlBounds.X < tooltipBounds.X)
			{
				left = controlBounds.X;
				width = tooltipBounds.Right - left;
			}
			else
			{
				left = tooltipBounds.X;
				width = controlBounds.Right - left;
			}
			if (controlBounds.Y < tooltipBounds.Y)
			{
				top = controlBounds.Bottom;
				height = tooltipBounds.Top - top;
			}
			else
			{
				top = tooltipBounds.Bottom;
				height = controlBounds.Top - top;
			}
			return new System.Drawing.Rectangle(left, top, width, height).Contains(System.Windows.Forms.Control.MousePosition);
		}

		private System.Drawing.Rectangle GetScreenBounds(System.Windows.Forms.Control control)
		{
			System.Windows.Forms.ToolStripItem item = GetToolStripItem(control);
			if (item == null)
			{
				return control.RectangleToScreen(new System.Drawing.Rectangle(System.Drawing.Point.Empty, control.Size));
			}
			// An item that was disposed or removed from its strip has no screen area; an empty
			// rectangle makes every mouse-over test fail, so the tooltip hides.
			if (item.IsDisposed || item.Owner == null)
			{
				return System.Drawing.Rectangle.Empty;
			}
			return item.Owner.RectangleToScreen(item.Bounds);
		}

		private bool IsMouseOver(System.Windows.Forms.Control control)
		{
			if (control.IsDisposed || DesignMode)
			{
				return false;
			}
			if (StaysOpenMode == StaysOpenMode.Hovered)
			{
				return IsMouseInsideOrBridge(control);
			}
			return GetScreenBounds(control).Contains(System.Windows.Forms.Control.MousePosition);
		}

		private void KillTooltipWindow()
		{
			// The active control is cleared even when no window is visible, so a pending hover
			// timer tick cannot show a tooltip later.
			_activeControl = null;
			if (_timerMouseHover != null && _timerMouseHover.Enabled)
			{
				_timerMouseHover.Enabled = false;
			}
			if (_window != null && _window.PopupVisible)
			{
				_window.PopupVisible = false;
				// The hide time and position feed the reshow delay and the "don't reshow until the
				// mouse moves" rule in OnControlMouseEnter.
				_lastHideTime = DateTime.UtcNow;
				_lastHidePosition = System.Windows.Forms.Control.MousePosition;
			}
		}

		private string ActiveText
		{
			get
			{
				if (_activeControl == null)
				{
					return null;
				}
				return (string)_dict[_activeControl];
			}
		}

		private System.Drawing.Point GetCursorTooltipLocation()
		{
			System.Drawing.Point mouse = System.Windows.Forms.Control.MousePosition;
			// Half a font height below the pointer keeps the tooltip from sitting under the
			// cursor.
			return new System.Drawing.Point(mouse.X, mouse.Y + Font.Height / 2);
		}

		internal System.Windows.Forms.Form TooltipForm
		{
			get
			{
				return _ownerForm;
			}
		}

		/// <summary>
		/// Gets whether the tooltip is currently kept open for user interaction.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public bool TrackingMode
		{
			get
			{
				return _activeControl != null && _window != null && _window.PopupVisible && IsStayOpenKeyHeld;
			}
		}

		internal bool IsStayOpenKeyHeld
		{
			get
			{
				// A window that cannot be hit-tested can never be reached, so no mode holds it
				// open unless HitTestVisible is set.
				if (!HitTestVisible)
				{
					return false;
				}
				System.Windows.Forms.Keys modifiers = System.Windows.Forms.Control.ModifierKeys;
				switch (StaysOpenMode)
				{
					case StaysOpenMode.Never:
					case StaysOpenMode.Hovered:
						return false;
					case StaysOpenMode.HoldAlt:
						return (modifiers & System.Windows.Forms.Keys.Alt) == System.Windows.Forms.Keys.Alt;
					case StaysOpenMode.HoldShift:
						return (modifiers & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift;
					case StaysOpenMode.Always:
						return true;
					// HoldControl (the default) and any other unlisted value use the Ctrl key.
					default:
						return (modifiers & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control;
				}
			}
		}

		#endregion

		#region Gradient images

		/// <summary>
		/// Sentinel location far off screen, used when the tooltip is not placed at the cursor.
		/// </summary>
		internal static System.Drawing.Point offscreenPoint = new System.Drawing.Point(-1000, -1000);

		private static string GradientBlue = "iVBORw0KGgoAAAANSUhEUgAAABQAAADICAIAAABnF1YOAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAgY0hSTQAAeiYAAICEAAD6AAAAgOgAAHUwAADqYAAAOpgAABdwnLpRPAAABydJREFUaEPtVmlzFUcMnPz/HxeucCaAbbDBBza+wOTDpqWWejTz9mGgKhRVmBLjVqu7NbvPNvxx/e/SfvgPzD9c7YedduWfYb5ae7qfsnn16f6/zV8We9Qv5bOsGG+7vwkfqL2iszCWQrMDTOPaQ4QUchYbQvX8bdjgeVGJtc14kAzyKi8sB7ptqHVPF9DMlfbMvElnU8Qr6An75rydX7vUZaYOl+cjfFlimvo0M8xFUEhkIB91WoO2VSmzazxbVQ0CaWZ5hHXDnnWzXN7EAyrLN/vAilirhB1cubleJM2K4HiKqOll2i6mhaPuYlwFMRgWFsQL4yoLyizTKcgBDSyubKQktdTqyanSpbfNtNEjoLh5mmu4IM2FDcM3MG7+bHV+Y7XVCQ2VrqGyqa+zINPA3HNv7cwI24yeszgBxrvYnpxyB+OaUmdnTcxoRVDc8Pejr4q6mdueXmS0NHxRKajGCRNUfZiN/bSespkezCduhq04B8xVLpgWgG8cnBVRZClxAmVNmGMbUihlItvPcdZQysxMkUpO3kgRXBAyf5Y2OUO6kbi5AEw7u16soOY5gtOJGVvbbIrr5dRLGwInM6WYGJspApKZOrY2LafJyqhF45T2h3O8VCcz1zbX+nC9oMQQ17OLeW3NZufVcnpl09U4kE3jKeIDnLDBnH6mWJG5Wlo0FCV7UjDIk8mWEc1mLsUpwCDzTCBbigczDbF2I5GGWm2TOrmcRSsMNx9XqWNjWK44xultAGcMm1mzHMNMf5zFHyk5MjPV1cPsyq8wl35t1tEWEPzVLAAfZiqOLtYjlFt3ALdjN1gliLugZXGaGu3AqIE9rKJNTP9FyrK1a5OlfwJq4wrV73ozr9qGVZnLOG1q0Z8Hq/EANqfOtEN8OV/e6/RgtO+5hLxwMtQ0szliBG2qHp2hkgGYuavl/zbg5lLvbmtN8DEsDQj9O57pJAgSI6oJHFPcwukDUlFkVBkXyzbNBykFMJzLg2dbqqmhIWyj6OC883VBOzhbrGgT4GYfIX3QFFnbrwbiErf/cUEN6WeLLGG2Xh4fs0haBBkPIkCZeWu5J9RrMjO/HQdoKxP4dGVHC2nO2Nbax+i0x9kIresbv4TaRTaTwnVs7emIc2pm1puiC9JF5GNaAMim2bcArYEYZeZqW21JbpabP2RRgVang73q5NT5tueNnVmQkiTPEUmJrcW1SYViBDJIM4Ew72ZEjE+W3ZMIlUEaAJabIc2+AvIQDCRbHzVu0BiGiKOTV8j0UGZr5h1XRCmYCkzL2WXcTCdOFse1FS9SwMw7x1bVQ4YjXS2UJbqF7nh5TdZtwq8ZkXxMncSo4a9KQVxrPE4CVWFandnOrAnX1q7jMt98ZOgVbcBHiZVVBCFzfWPzavRLUXNBWiE6020znbbQ2S6SNKNN6TK6WiTRuaVeTrw7QbY6IMZp4LDgJCUYzMEehnMQFTJyM6u91AyApT3b2tS4+XD5B3Vkp/xsg2HcpDlcGhUUCW+2q6NuruPA74e4LkjezWiy//twsfIWgFMDOL2kB9nU28xt4STIk1l95LlmRr1gsI9fZISAQjtwfQtb3opZisN0myDML9652k85aVMxrmYB22ZmwzwX1dv5ptlzitwQOJnnU4ongmzQ4Yupi0cMo5Vl4mQA3Hxg1C1VNIxzM9g187NUAAiH0vUg03ywPEOBckARPXaS1B1dAKaFJ200h21MjFGm2+ZKfQ1P6b6gPfUknE/37SSup414BcqIXWybzeaNItByHHzmkpSldaciCMpFerQWcPOTGi/bFKTb7S9PiqahYSFpwlgYo9Ejf3v6tntMOrXp54iPox2tq79iqxGDeX95PMZH3MaNIKMy9G+XZujt8hhSls+i2GKajxMyCszsMzs3gfhMr7lpptPrr4JFbgO+GfWmnB6hwojYoinLtlWdzSB1dSiq082mpwzPrL4DijJlhee93tAsnVOP0vyojAzX0L4ZhrJHngqIp7Oh31a8Eaer2K4d472eEmRhHlVMy96Sm3P2MAe6zsPRZoJkzEwDRCqN5aTH2jxtc/d4CsdVJ1IjRqMt5ro5L8Jns6zCBMbnXG9reLz/PC0L+uYHyRLgFDP4d4dX06QjGGo3IkRaEPzOo+LaD6irp4JAprrey8wYdA91KvhpK2YxcJl5UNR2NaWku5k3LOz9DUym8nHtmU0RpPf3zCBPgNzUFDkp6JlKt6PYzNU/q3eGtdM0zPd34pEiyz0g+8mWTFYLamS7qPD30n/PU9DGZutzVcc10dV9rY98s9vgYTZOZlNKXmeInWlxh+IJqTx5yZ6YIzNvVlyE+4ug3is2D2bemfe8rdY332qj4Lc3/3nb651e5G//wr7xG0uyuxf2K36HrX7b331Uv+JHtfoDd/dR3X1Ut/4m/l2+Seovs/7M3/sv+93/hr7zR+ruhf3kF/YfmMxTVlV+T0MAAAAASUVORK5CYII=";
		private static string GradientSilver = "iVBORw0KGgoAAAANSUhEUgAAABQAAADICAIAAABnF1YOAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAgY0hSTQAAeiYAAICEAAD6AAAAgOgAAHUwAADqYAAAOpgAABdwnLpRPAAACTtJREFUaEPFWulaW7kS1H3/lwx4xYBZTTJZyO1auqVzbAI4PyKETnV1VbWcbyYJdv73+/fvdvYK89mrne3Elf+9+XW8wqSY3s0tPtrvLnwN+KoaKIFLZVCSq72GCJsNu6vtKIsZx28D/YLBL4fsOdh30QOmnKGJnhw0lu/gyhHm88UMV43XbB+N9W2o2ziUg3XIhclyHK/MKkEN0p1s7rf+Q1a9shqjycfr1683GkWHoP16TRmfx55gehLUUZlohLE6p7geNQlVlNUwU+mMrMQ4Nw28sgbxO66dk8ufFEfkjRQku8yvYZ4tRfVVo/zaxl77OXd/osbkn/GFU986uAoNEwTjjN1+/ZQDpTXqKPNnkH4Qd2UUTS4HDPrgVGkQZQpkQazXLMbjJJC2RxA6QSwnn1qypYjSPHrr5xvm05Fztv0Ag4MgHj+AXBSVtlSrr8nhsIUAJZ9GzuQIhuOIqqH0coZm22wdxKkiZHRMZgyXocoaAlxezXbZvqew3+AYWTzc8sePMLauZAw4HwG/ixtXMdHjZNssjQq7G5NQrN1o69pAoeaijbVCiGpESQDapMoARTiXT8cqKZfMH142+tG+/wcnD594/icCTEAXYnv5vckrRUl7ljuyZGGhzJoULYCEJEWYz2wz8QumZtqtNamGYo0noH1jqfN4zfhZ2UYfeuw7MfG3IL7ZCJyCmPwt+PguACUUYskPmWpJHJNrgXTQBHQBuoNBk7G+cveLDKFT2N3NPjlzDdhw1lXZaPr6NR5x8AK+AlFhA6q+xoLnayPyFxU6tBxpAx9o6RGTM8lyWXJVTN6tQqlrL4MroMoiZ92pVteG5CUObgChysnEaIqW+CUmm3qJFaxOAWBKRdGUAmBcu0vT0oPkyVH0O5Xm6TrM6jdKyRoeh/h6OdgXhSp+kURtqjNBNWsOXGmwOpQk7QQG5dDDAZNlpEgPCag5HJ6zUfG2vBzasxSZ4KDDyzNs2PR7MQjJarXkXQ862mLRrVMHNpnGB47cMsgloBQb1FIVZktt7jESlZbYJVvPh/b0fHh6fo5ThBYZ7L5oM8PrBA6zqSd2bHsSKU4oMKoxt4ElKUCJhdCZVZA2/Xy0Rwvce5TcQiAzHg5nWTT5yXWOyohuliB4tp4FmuvHp8dYCppttOSRAKeUMKOWwt/G8gzeXuZkTHx8iM3ZnJ+gajKhmXWbnamnorsROnh6SQ3M0X+gxL0sKzCIugw0qHG0B6yAPNEQFGaZJJ/Js5D54d4uGITvnei0SiEPRQCbS3I/iI0nWY8VGt32cB+nv++1VPP0k0B4aD40KNJAaI9ohfVQQQ17uA8z0J0VFTSklPr+PmVObHc1AD1sLeHZFl9dmO+w4hwaIOQkYAuoGFaNtjQ7goQXnTOBsu7vYnJ2B/2+Y7T3sFu3502D2d/dt9Bpg0rPSIorwahp+301AkIlpjAYl/sUG4SZaL+/3d/FttMko2CmyotZFHAybFhx3rJxC86ewMz1jDGmwTDd1VaiQwdNkWG+zU1dFNKBVWuent19C8ENRLJB34FLdaeLTIOT/hsKAGhPsC8ButOQmHwj3biVUFmhwFeyUJLB5CwG/00lBhKG3oCUzDfXFKDHhTLI29trMDKBtIw2duM1m3U2RRmTWXIqNL4rqFWD4Lrroox68I/zJWtSTJ3XSTILggwlIomnzTtUqGPteLqUrXrQVInJ17vrmzDTj4YAI3BGV5qMhEAbZq309x7I3YSnLLg077jAmeo9MkPZNeR31+0KD7ivmAA0rOiSt+jq+hqlVHFt2sqfPgooFUhN4LwoJqN3aouvcyw9bLdrdF71M4pgSDm0QHDVJW7bNG93V7FjbeFUHAGLbfAKdTIejWwYuAGg42QFlX0X5l6GbHcFs0UVoaC3t/SxOXnLjTqeExt1JLFcSB7fNBOlwo2Mu9psrzZK3G4FNtQHhjnazN1umD+u0AWZmzbfAqow9zayaZVaqzuBcc2Ka0QbnJTbFlS3bdgemMQtOvYLsLHWiXKzBq9vtTbBa9PMAPXiXEMKhUioe5bmW97Yg5mRtGkTT8qtlMlvN5hs9XtgpozSk9drRKx4es9xSDaSxSFNY41itfa52qwDI6j80cpuimUOTUjDYL90YHAymlkiOXmtO65bPNTDTp3VySPdXYwqfVut1qtYRUU5tCcpQ0sRMXm97GrEYItZrZbAKwhILvEcJ1OEhowrZDEuPKRozAEWMWIVk+GNCTIQ95OQ5uB1VjeurZo7hmM+RJymoG4bGLXSvKyID4KlzEssn3AusJdxBr1QIw7sFUoQHtCGHgwL1jrjCykRoURywUzMZJ0a2enPmcHIQ8J34XUbgoedCojMD56JeLXEtWf+t8pSFqjJi8VygW9nBSQGu7zsA5IHvWxDw9LIcNBicTkxw3BJG0GYGXwZOszRJACKckMDAUgtmxETE6BWj3FkkizMGyW/wGTrxOIVJjMCvRIKmE4Ms8NOeSC6zFscCTz54tgJTxjlvDwZ0cjiuIgtRHWU0/uzzFtw2GVMpm2xuED6AiCnSQHBJQSBAIT9mjVZLJ4oeAWe8IjXXSYvpNHjyDT0rBxFZ47V8Dhlnm9O6mTiMGgMX+PcfHEi6GS6yPYFj4sL2OK4/MLT21kXIqFMWZmjB2ec2UYYdQNwYvE5+cvF5ReSOfOCZZAwM1FtCnKFpsEZY7sIl6QNieQzlAlu0RJmKzRNuenpZkbUDOfGLxgp3qmwEzOIl6/XYj0me46mOaXjInWXLPHLMVx7ME8Mf+TzNf8D8x/+63u3dfp/jHdt/s/zg7qTsv6758nfNP9M/kNz/vlx4qnf0v+w5n8+f/CPW8nm5skfmu/90T3+VeqDfw/qsn9oPv477scZ/K337J0/Y7z308nJH2L+zjz8pPRpqJ8lz9zt6KfeTxD64fvM3eodhTOA3ic5c/+dud6fOgP098PqjbGPg9kbiPV+4IcA3ro8e+U7rkfv2B6/h3vM4F3ms9eJN8dPv6F96l1uvad/5uofRdTHDx8H8QnK+Yuf3Zy7+ZHTuavpI7Dz9vwzuuEjuvdh86eI+aHkp0p+qHnu8qfA809+jz8LPsX482d/ZP3Jhz9zr0/SPwX4TwXOXa3+GcQZoP/ziPp3Eh8H83+M8rF/i2LVX5n/D9j/hOLtAawwAAAAAElFTkSuQmCC";
		private static string GradientOlive = "iVBORw0KGgoAAAANSUhEUgAAABQAAADICAIAAABnF1YOAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAgY0hSTQAAeiYAAICEAAD6AAAAgOgAAHUwAADqYAAAOpgAABdwnLpRPAAACmVJREFUaEPtVel6U0cW7Hn/ZyALhCUk8YQ1gzFeAGOszZZkSbYk7xsY8g5Ty+m+V4IJgT/JxyRf5aROnarqa0jIvy5/309f/BfCX4z0xUl+Mv6+eL9/MfP+NK9TX/UAeNGpwJPw9wUPnOS0Ti/eA+DTS62Y9hjWYUjZxGLHZJUbFfGmP83XsIEnOqoXcp5foffjK0giHJ/AK172R6rC3RGYXLwHfJroK+p1k4vfJwyfh8lu4XfAbpFQ3FVKGQ7JFZpzKIEqBg+c6UO3ldDfZSKlfqrC5+/G5+/HOQOCdXI+kxxjvaBiJ8347LEkAw7FgiOvK+E6VrBF1fhsNkXMt1htzZi3UU8+n/lNQ/wscxPMUELfO3+3h/CeD7pROuOMFbyKvbcuw3vqyUuYrgovFVFXszHGN672FL7aPXsHKFnyIOb1RotZQZjJU+RZUR1OIbLOIgw5RgLzHpSkfygpgHONuvxRWUGALWpEe5J1dHo14nw3irzCdVgv7fyuqxHCSNpnwqKMujjnmQmPTt8ycxLY9ToHXKnkUwJzoEriJpGmTKLU69WQ5rfDFElXYL4dEjibvIXPSnXVM1QQDlOJnbwdBM95KYPjun41PL4apuPKgZbB8Zt6snCGla9eQleyevKGxUgqLKJ3TCxy1fsGIni5ionvlMDxG3CtRrRnES/nw86RzkcMg9uxo66ZiqP8XQgm+GydI0V0uL4WZ4SPLuvh/tFl/+gNUUplkE6QH7/pp+ILUjMd2p0zseZe6Onwspf7aD1UN+bhm55jyJBf9uJEsecih3EgagT5ebF41I58D+Eu2QWsIgHwsprXr2FOB3ZfdA8ucouKuJKI24A8Ra89GBC2tA1C+Exsh5WlUjz9jJBiv9yGO98KV2Old/dVGrhkeHsf+7kkTBOBusQgUHTFaiXtn28R5cDzFgCfRPIDGSjyZMJrDtPKW3S5kZks+jRjUHgaasec6zk4V8y8uo76FLjgTGRQz7J61pkCEjWDR6ZS6E+02n3WzlaREHFq51NNV0uaIHPWntiRYVHogE/iAYRdBIWzCk/OWtOzVolhVawAa1ZUgTVNTlvEWWvMW3HUrBYrD2MGXtbhtDUWTELhqcmVVhI8YBtfOm2m8WmTAd4CCjStBI9q5Ws87UWmMT4FcC6kqiu9s6TBl/cQOHGmoS6RE+p7J1AknlDHKg+BCMJy2ESySWQHTaXCtnDShs+Wm4FMauuu+QwaEhu7p5sJTHgNB8kxrc4UUeHXeQWJSNo9pkoEQV7cUMWsodIVPn494tzIGZAN1W2MTixujAR7ZCaSVeIkk7iVtU6QxMqJolr4SCZMkldDNQ6PX1XtVLBKkTnhPDwiRsAclzWuEQunU8m34fG6JrgIAbKOxlzNNaDk6GgdYUqDcvgDcrg+BLIBEYdfDo5e4uAK8AF9mmGlwToBs1JJUrmJG0UvSv2ka5L1BeZO3MBfmO+EnpUj6HGyP+0cPt85eEHAekDQ4clwEK9xOnhunvpgBBYRJj9KbNCM9ucR7h+suaU+dw7XXIRrNM541hju7zPJuc9wBkSBV5+yzfrBWuodrPb3V3tM1tz7ENd60BWmpyoiV0phJOGzW0UZNKkidGcCEJNvXc6VKlZVrHSp+2RSbCsIr/SmcERFtiozDXRB9ql0p6zAlG01dafLvelyd38ZDiJM8SCucyIVmFmxnLZ5ngGUGlZkoLWgRPDys+3pM84JSDgchpviRMRcZhAWTfhyJZWbMhnuLcnamoppS44t3pa2gOkSV2W8glMkIWBDOBZLFcY8z4tW8iltTZ7WgMNT3OpKBwaIxcbrUgcYLyUcOuPFDuZkkZxWryWzCE6lVGRzUpKITOnKumLhydwPLDLcJp609xaBDqBDe+9JBxCBQSRX8KQwTWP7YBLQwilkEQaFi0Ke2uP/wNSyNUClvYf5n9xihWLlRJjLriW5hVbhu17RHnqL5uhC+DfuBtRdrm2I1pn8jaIavRaeWnTT16T1t2asDDfDZ4PrZoDw46ZgggmHCIsy7IlkERPVUeTd8hHYMGcbPU4NSKPHjd1HjdEjOEQeiz9qjsgp/g8lwSHTHwFFlcHPyI+XHzWGDxtDLA/lwHy4OXy4qfOm1gxX2BZhWZnXtJVhojF6wC6T2SvWtDl8sDl6oLwnrFQa1C3WICeKLKbXs+e83i+ZoohUOnjaHDyA6sPrwX1yKBTFuZKgSwrDmdxPvBkOD+5VK933ZNW0x1AEYRwcuLfBZAWsG8P7G7wGNgb37QHBTBuDXx2r4VeIQlW3sVMMoeOaNnZiebXzK8CV5F7Wq5YwDGyD4V56hYX7vyVpDjBJoOP9UmpbbqeewsfXnMlJ5+XOnnlDWoepH+r6zsJshfTqirVuWEiv+gvIE32AXMqCOKZE61hpW0AdTzsLybdX/V/KjCR1iVWRWkp1n+FfXoYPhFjvZcKwlP6CZ81MnsLao483EIZ/jph0lyovkg2JrPcz3ASIuUlZmbGuZPYkSC9qVnKFTTB1/Wm2juuL/s+J564c3Z9edul70QWgyMEJ/adcwaurAYRxELp3NYVC5rjX3l17EjPdu897d587ltdao6x00wkCcw6HhDABRxA1std6JmWFMz3v/ijYZF5Ttn0qUyREhddww07pxzWRUNzi0zYyd6GvlfD2j4m+7h1NOEDuqO4OOHUUQfTkKs43SJIOXgrCyi5DMX5RKZKO8O1Vsts8bIV7FeLWHelFyR4rdN5O8EWSLapgsoRvw4cii2tAXOlM8glI1ni1Znex6buItLJ9a3XLuL2ydUtrVUdfWMOjqz23EgMCljrPjbdWO6U9SDGX8E0mO0K0QJFozOjxUlrp3CTgM2E+862by52by1Exd6VtJgyfrMzgRq5eVuRGEunLnR8iDFbOK+Q/LG9x2hQt1qVE2AvR9u0jYJ2vmNkGMS13bkB9RtxYbpvfIIqvjfUHrtIVho1mhFkpdw6zgtyZrFMk12OuSDTVUVo+ECubPECaSbavx5rPWi1iGuWx6wgX9fqz1o2l4mtRr1bbJBpLLYa/X2oBcQBZYuZ76nSAUKkyTtJwPSn5/TPlFYswV53gI/xmMasiwuGz1Zk69NQHOsPfAU9nYlDCCp2nPGfz36WnSDZxRj4yT5vmRfluSQYlOVknJcFqnx7JNxBVBMybNHDGGi87/22odNhdCE75Wjvhs0NdJCFAFpn8VidMVizGh8hcvaxABkzOkJDnOituZJGu+JnDZPcHmZyvklVpWmx8s9gknnLqs4lYpVAvpSQNGviylsiL+FAC4tCLJ04KP2l888Run2OqohaAzdVBtFafDXe9RfwarfEh0fVEIq6Aw9f8jg7XFolvQOjw5NWrY5HHz0x3sTKJm8+5Dqs9KmWjfhWu4WUl/VQF1etD8ili/jQ78QtWz3we/+rCm5/++b+6n/lP/P7/TX/mT/1u/U0/+1O/4H/6sz/28//p8Me+4q8Pf+q39KN/Wv31n/2p39J/Pvuf/9182f9oP//f7dp/Qp8frv2L/FWEP/PPk6/iZ/7MP4z++Zn/P37B/gv34WV0J0oj7QAAAABJRU5ErkJggg==";
		private static string GradientGold = "iVBORw0KGgoAAAANSUhEUgAAABQAAADICAIAAABnF1YOAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAgY0hSTQAAeiYAAICEAAD6AAAAgOgAAHUwAADqYAAAOpgAABdwnLpRPAAAB/1JREFUaEPtVmeXFVUQHP8xZlERxYCKAcwRRTGggoIggmJEVFC/y7KwS9gc/QPX6qrunjszD4XnOR7Desre6go9s893wBvKb780Y/+D8thovLk+zokoj/X8jfJ1fmwbH5h/YD93v+0jVxPxgeEH7XUSm/ieD7gyPp00ll7/KU5kR1euvvIxLP+W5Z/iFpSK47ojLvIuX9ueHLaInQtxyOMWnoz0GRY4fT3DcirVabsOHYEzKJPZEs9MpSU61AfLtTEMmXI6n1adOJ1PPs0TCuWMjikCnhRkHeW1NK6b4Mnq/EiIpJIr3TWifYsf8eRQzfjBQ3aCXJ2ctbKOshcQ/aGsAfkQruaG7ivOuahyL/c9r3zf6pH2cOTx2ohWMIO19RCN6OHQO2GVT3nfvVMMhdg53RFRxi6pR/Ki9BHI8neVXXN1hi6U71C2H45VkVPFiOZVQAvlk9FMAuNkWcUa0zMMQEfT5kmWM0ep29H6rdLuSlnzMjxbyhqmcqE4D0WrMmvfNpFj2o3gpnxjWMMUT8t0lGmPBZW/LisAT2CC+y2Q0BUzKGNrw6hCwFdEKK1Oq80wzDILq9V0RYXQh2TlK5ZXvywrX/q0JniKQfxQJFlB+QsCC+dqxVuLnQGy/EVZVr+HEJe7OteqvHKiGKCKJM/aibLcsRrbhZXP25qvn1cuA8tVZuUEnkypBztEpJ7cT5iF8mcGO4kpqJOrlJzKG/Da+HGcyHTN5daHMnwcZSzHvL+U5HhZUijgKwPGQY6hfKx4RySmX6zXrrtk5U8NS5xGkOYUT7cVEXOd5aWjZfkoOwFfIYaumAdEjjZl6ROq14J+UuVrxiKTmkufNGXxSFk64tMJjFDMRbqbgWvw8mEuh8siiUe5GoeoQGaoLB7Ba3/stUWQ5GoKH8cUoYLk4mG8Nn78GSwqHGLNOcqHAvRGIGqwFghdWTyU5YPcMQ+WBU5DKLm2FmIo2/5RpGvyUVkgrMlpPFa0Fg6irNCHBG1XwD80tGttWRJl1SpYIXGgLACDDBWUZR8o8wrFWhOzBu78AZT3l/n9NhO5GkGna9khV1he+MDn/Ad2SOWcEpExq577G9sX3qc6gBXCMk7Yk8TfR/k9JjRrovWPoPIozFHUFGo+vw8KyvtcncMOHjC7Bvq0Upzbh/K7ZQ6AEcQUhLS+6+nWZZJuU+beCSj9TtSoz2OG3hIXozz7dpwAEU+S1/ukKVYD3vL0LEhw6QrUU3dn30ZZ6b2ciMYESUs8rYihvNdgZRLniMZakzo2uxflNyMHErBD1drn7qL8RjeHVVA5VymVO/NGU2aw72kxs8cUFxWVwozpyfegDEkG8DpRrdJ1PYlxi6GsAvBay2dfL4D0JBkIBWV0xgTKux1XdhfADoUC4iKVHp/Z3ZQrr5aZV1nrEa1heTNEhrP8SpkhLC0iHqsUP+cBlMVeLjMvs1ADikSR3voKyi9VRo9zvSwxLZCXymVTGnpYOEdiaJnyosr48aLNRK4ilrPoMInyC44rQUxBjSvE1GtCjt/5+bafhy5LzDkkOPp8Uy49x5AmcYmr6QPL3NbCa2N5tlwGmBbHtDJJ6h5TwFyUFQWeiSuhmPUMA7SMR4YVvLakq2CkFSLKT4+Ji0+j/FSUQQSce6pcTF6v4TLA8sVd5dKuSINwbRUUsDImuLULZS07g6StEzuZpouMlaVYrOFSwXJdpRN4sg6jjL0Gmj0l1641vbMp0/CeIEimK65ViusRYx5Pfty9aRDCcjGtBi5dYipP4Mnhua3QY35IYs+KCsqPOS4GMWUH+7USYuand6DMnM3A1I4i9MR6ZUvlR5nGfNRXKLVuq8CLFjM0zqYeKcC0Jq6Qa7WjSfiACKOswsOGKUC5gPepO0/3Ybz2dnaE7X6iI6YbxB+DsjoXeMJmwHkcrS3Pb0cZzYfazhT4Q6aYKIJz5AadpnjBymAPlqkHOcnbWl5hwBAXebdhOspGHuiscvt4QA9DGQwFdgziXVg0M20e5ftpYF6NqDYioHJiWzkPnnOb8TpgLgOY57c1+NdgBUUHvLa6YZTvKxfusyliwKFKlGW1JB7Aa6t2b3hYyaXYJETyMcygvLVjK1oXaqXL8dooV5jkLZs1dK6nbG3K5D3l/ChYP/WtERNxi+UhUKtFXZnc4if0vMktKFPCPA8iG7xWqJsbot0yBeW7W5iEVVeAymqVzNzdLXfSdfOu6gGtrrI8TIH8XBZSr1zGGoYU1byTRDOIRUNx3VyU72S0gtZ6eplila/K5zZ3T3D1u5vjlkSu5zajDEZMBmy9gwhL7iCJsnKK1qS3DmN3oHx7dJJkTgS6IJ7Ty2nfXiaIthB8Iq+05/Dk26oCuTWTkOetCXGvNMX2ARSS1Ra6/NxtfHJi4tZqvdVqppDYFRAGjNghlGV3kcrQqpJ4bZRvKRMJ3jLc4kfNzVXcn4Ry3aT3R0rHZfnszSxokrgSa+tm0gjK+JHQiU7CDtktwonHUL4pDJKzmKHUd3WiPjRxs558k3VU87IIrSEsbC/CJ2ctT3jhxs7F+i55U84yYZOYIKTYCa2ZkaJ3vFHlTFTE+9XR+gHkKm9qn2w81018rBSKegt/l00oI9EttOnUlYm38OepPC42ytf5yf3XP7BfR3yX/uu/86ivwL/sd47/bP+y145PfuO1/44/hja+JGP+Rbnx9fw7vp7/kD8MRv0NeC3/f7XxJfkffUmu81fN789f+pL8DvsQcctE8o8fAAAAAElFTkSuQmCC";
		private static string GradientVista = "iVBORw0KGgoAAAANSUhEUgAAABQAAADICAIAAABnF1YOAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAgY0hSTQAAeiYAAICEAAD6AAAAgOgAAHUwAADqYAAAOpgAABdwnLpRPAAACRBJREFUaEPtVNlyG7cSRf7/K0VJFC1RHG7DXa6cpRvAULKdm7dbUaoNN06fpTFF56+Pj5/lX/8H8b+uUpW35vIR4M2+eTUB4C0QiUkC0q0Qsp+gAecokeSTHMm3208U7jxvH+7leB9rI5/Fxi3WW4WXY+FlpBnZvdRMPYbJLbxetZEEoTenhCCWiRCTKIjl4y0It4t2+UByf88vlJkmiRNvCbGsJdaroojaTl8r8PaWZJLg5FqxUtNXo0ljvj7Y1YPrZ2W3RRcQfCRfpcH9ev24XT80yAaIcRC6HjRznNzPrCRIpcSuqvEzMSqMcqAS3HOdaPJzUJ8LxjoUk0dqrh1N7hkvqu9KU9CYHItlY6MerFtUX38CfLCOyv52vd0SrM0dJ65V/JkHxCVHnJc7zq1ciMoJ5+XGq+oiUFeCl3AJMqeXD4ovtoRyqg+LCy3EASHCwYRd4TKS2ZsneiMcqXd47iUOESTTL6nhIplwT3P/9LVEyYp1Wq27a76oPs3iqSZWSLC3+LicbyzJznpOEZSk2sSzQerXsbg5UnyWH3hs7G0wR0ZcpKVjAYmV4kkvu+YSzGt6XSG+svwSj6d1ISG28I7eDn2sLYsWol6miU8dA+faJzNO1n/qY5Fw711y7RpCi6vtcLIRQvDE1XgCYa83nxQrKpoanjxPVZharOut4I/siRIKqkkYJVXJDPAiMoI4XD3oyl5NM52SqeSJ5nr87dV8c7rkqjleT6ipRb0ej8294GJqBl7ISzFB98k5HkmwquBP3TOMgKhOxwtGYLO0iGM9BcjkOtYMVCN5NvYdTrGMuzpkck3IaQTWPCUfKIbmgIaVuxB0SUZaDb8C99rsoGk8G3l5N+Eb1piiClB2sPfpJgVcJ5C6Fznc9HAtpkrJkHad9FRWX3RenreVoOKOPf6iv7Mu5I1wOqMZxwvPw1lIVt9zCv6Z0xHJFIAtgcVxiuGy3gQyOQKNyWSPZ51uvAUR8KpX4NrLqkIn7GyN2RO7ziIzki9xxqbF/jLua89m3++FaVzPxbz9/tIz2MtCDWuPWDLzXQIptjIqefvQSKkKZtcUD1jMb2VNVX5BG8+dOJSn3uI3/Q5r7/dgS7A779zsz7udVzhVEFRxGoJr2e1O1IANMXsz2MjCvqcYEQwOGopFVVkfRtHHOsLF6cW+Z0U+XVLcpkZaIVm8rSCe561D7sTb5EzFoYGYMru4UQ9w2/emqYoHnezY2NaY0BulNcUqaYTyqrQ4MWq9mDTiCfFxuzltzKhGaDbB68DjZluZ7CMZHVw2GxjRhSSI8+o0EtgwzNcCAYuQxBmeRrILAhxDDGv0EAuikmny0lntwlSvc1LUKZMnaM/4Xf9JvA72WnY8jSTuxtPiv3wPQTc2uF6zKFOz3hxcIV6vDx6rYbFXoNgSuLcLHSEOyLPGqNTEbRp6N2U9RJRnw/ow6FwP5vUag2kxHAt5VQA2xrbjyX5Akz0b6ZVxKMOAnLhHssTAdWYZySuZA8WyqSQ2HEwqCd6ojiRWre4EXyDjnWmIV6vD0BeUuFq/4omre+nlsuLa47AaYwxGaohEYUo2TtHQj/IaCy4qoTpZJrHhVXiOYgVOIT6s3sfV++G9c0lqFbQAjQKXOGRj6OHVI+/B1lTkdzJR5R2zuBze1VjJvittV5FgloA6djUOMUP2tY+pjJCMvzBz3Qd+hTRaipcULzvxsvfi1BkT97Jcju9SYrBcQq8iiCtHcvFJghAzR4qj4Go2K8GgjhRA3wjsIa7sXtMcg0Cll6q0fYjfwmK/fNu3HuAb2W/L8Y3NyJEQnWPBnYM3DtTkOO2Iq8dUFrqqKYZiIGW4iNGUy121ruRInlrsrI+zc0yERqiajHtAGvTXu5F8X0kur8Hbvb0a3QN51cyMVyK0Q2NCpSF5x9krTmnYyEK9S2Jb6CTIjOIQ2VPsCk3XJJ5MLULx/17cC1Vef8jsBy8/fKZdbTx19VMkbzETtM1BbYSnr3ucpuEsvBDaMpblhqdqy8B2ze2IbIsZlaoeyTqhZJnARr30AileNP12YXHY2bQ/Q0x8QfF2segFHMNOjjoXcIzwH4tAHFCgXCzAAMq7jeJEU0HijSOVxUB58u6GaX1fR0qO0WJXmqYK7pqmTMcklJfoNvCL/sUNkUm93CN+M9kvL6LiZLPBSVAW9PLUlS4l2KBqjFMaNF2Opy8br1YXxNobCpRmgRAkGxfCq3wJVnxTppAZE1IviN4Lvmwhtpn85puX+XY+R7OdZ0JPmJMT1iAUknynshkBZ1VwzmvPwchiklhaQT3trJQLFuFeRIjHtDRltXCaZR1YA2pT5vO1Lj5r3V2TMLWDmILnkEHTZAE+T02fg4NpwZ9Uyh7U57WQNCIbHF9ZnMqxiE2BND4Tkddz4NSjJ5MEnhDLGAzy7GJBgtRwZITurvm6aJD3sIiExCO8u4bkTrx5+oVXrtbHrMuTYuN8Wj+jgDwBudvIsk0SOIV480RqWLJ3GaEX1skAjWTNKqZ2geLlOLeYcmK7odDmaWgWNZmgcHtJMKHVZKFhkY3FCYayQ55i7YQew+IRGvZZ6h/j2jLK42NThsYWFj8Oj4+QDS6APNOoVBQCG4EdJFzJzljiaSFmkTdIPCVTFGc4eY3lg1CZ5GttsVkUaMOkZmOC7LwaX7Gm2FGuXOGz/gtCmc1COfs6LZ5zv8tsAN/Jw+Osi+p6OoIHpCekhGLMQHLVK9kSBJ69CY4sNO4Xdg41K5RJ0WRGlRQOGAIe2FrSaWFKMFaL/Vd+xWy2wto5zmVErYy0Ezu/DqaIXOFry3jGJaMJY65Tp/5sSeCyTKaskeq4UnvNMHtQjMO65F7Wxg8gPZDHxhV6crT2A2esaIaHtmSEOC3xWNZrDw/wkzLO7nkQKJaOpNUVkDwVeD0+QdS6apg6Qw/JDwbIC8dAV7zNJ3epS7EPBHjhoJbfL4a/UPS9WC+3pNwZx8fzLip/J20h02i4KZIbL9j9Ll/38Tmma/9Z1r3x/s3f4slP4KvP8V/72u/8bf/xq/yG8C3+/lf1x9/P94/kv/0j4f9l/ljfP5J/8JH6r/j9wb4/2K//VcW/ue8fyf/Nj+RvvfdzTSmiV6EAAAAASUVORK5CYII=";

		#endregion

        class ToolStripItemHost : System.Windows.Forms.Control
        {
            System.Windows.Forms.ToolStripItem _item;
            public ToolStripItemHost(System.Windows.Forms.ToolStripItem item)
            {
                _item = item;
                _item.MouseEnter += _item_MouseEnter;
                _item.MouseMove += _item_MouseMove;
                _item.MouseDown += _item_MouseDown;
                UpdateBounds();
            }

            private void _item_MouseEnter(object sender, EventArgs e)
            {
                // The item may have moved since the host was created, so its bounds are refreshed
                // on each enter before the hover logic reads them.
                UpdateBounds();
                OnMouseEnter(e);
            }

            private void _item_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
            {
                OnMouseMove(e);
            }

            private void _item_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
            {
                OnMouseDown(e);
            }

            public System.Windows.Forms.Control OwnerControl
            {
                get
                {
                    System.Windows.Forms.ToolStripItem item = _item;
                    // Walks up to the root menu item, then up the controls to the form. A context
                    // menu resolves through its source control.
                    while (item.OwnerItem != null)
                        item = item.OwnerItem;

                    System.Windows.Forms.Control ctrl = item.Owner;

                    if (ctrl is System.Windows.Forms.ContextMenuStrip)
                        ctrl = ((System.Windows.Forms.ContextMenuStrip)ctrl).SourceControl;

                    while (ctrl != null && !(ctrl is System.Windows.Forms.Form))
                        ctrl = ctrl.Parent;

                    return ctrl;
                }
            }
            new void UpdateBounds()
            {
                // Converts the item's screen rectangle into this host's coordinate space. The
                // owner must be non-null here, or this throws.
                System.Drawing.Rectangle bounds = _item.Owner.RectangleToScreen(_item.Bounds);
                System.Drawing.Point location = this.PointToScreen(System.Drawing.Point.Empty);
                bounds.Offset(-location.X, -location.Y);
                this.Bounds = bounds;
            }

            internal System.Windows.Forms.ToolStripItem Item
            {
                get
                {
                    return _item;
                }
            }
        }
    }
}
