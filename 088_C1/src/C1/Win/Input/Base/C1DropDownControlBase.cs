using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using C1.Win.Accessibility;
using C1.Win.Input.Base.Views;
using C1.Win.Input.UIAutomation;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Win.Input.Localization;
using C1.Win.Themes;
using C1.Win.C1Themes;
using System.Collections.ObjectModel;
using C1CategoryAttribute = C1.Win.Input.Localization.C1CategoryAttribute;
using C1DescriptionAttribute = C1.Win.Input.Localization.C1DescriptionAttribute;

namespace C1.Win.Input.Base
{
	/// <summary>
	/// C1DropDownControlBase is abstract class that derives from the <see cref="C1InputHost"/> classes and provides abstract drop down button functionality.
	/// </summary>
	[ToolboxItem(false)]
    internal abstract partial class C1DropDownControlBase : C1InputHost, IDropDownOwner, IDropDownControlBase
	{
		/// <summary>
		/// The view supplied by InitilizeView; null until a derived class calls it, so members that
		/// dereference it must not run before then.
		/// </summary>
		IDropDownControlViewBase dcc;
		readonly IconHolder2 _dropDownLogic;
		readonly DropDownAutoOpener _autoOpener;
		readonly IDropDownOwner dropDownOwner;
		private IDropDownForm _formHost;
		/// <summary>
		/// True while DropDownWidth follows the control's Width; cleared once a different width is
		/// assigned.
		/// </summary>
		private bool _isDefaultDropDownWidth;
		private int _defaultDepwnWidth;
        
		/// <summary>
		/// Initializes a new instance of the <see cref="T:C1.Win.Input.Base.C1DropDownControlBase"/> class.
		/// </summary>
		protected C1DropDownControlBase(BaseThemeProvider themeProvider) : base(themeProvider)
		{
			// DropDownWidth starts out tracking the control's Width.
			this._isDefaultDropDownWidth = true;
			this.AutoSize = true;
			this.SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
			this.ResizeRedraw = true;
			// Kept as the interface type so explicit IDropDownOwner members such as IsClosing and
			// HandleDropDownClosed can be reached from inside the class.
			this.dropDownOwner = this;
			this._autoOpener = new DropDownAutoOpener(this);
			this._dropDownLogic = new IconHolder2();
			// Icon or image changes in the holder repaint the control and push the new icon to the
			// view.
			this._dropDownLogic.Invalidated += new EventHandler(_dropDownLogic_Invalidated);
			this._dropDownLogic.IconChanged += new EventHandler<IconHolder>(_dropDownLogic_IconChanged);
		}

        internal IDropDownOwner DropDownOwner
        {
            get { return dropDownOwner; }
        }

        internal IDropDownControlViewBase DropDownView
        {
            get { return this.dcc; }
        }

        internal bool IsDropDownFormCreated
		{
			get
			{
				// Checks the field directly; reading Form would create the form as a side effect.
				return this._formHost != null;
			}
		}

		/// <summary>
		/// Gets the drop down form, creating it on first use.
		/// </summary>
		protected IDropDownForm Form
		{
			get
			{
				// The form is built lazily, so merely asking for it creates it; DroppedDown and
				// the IDropDownOwner members go through here.
				if (_formHost == null)
				{
					_formHost = CreateDropDownForm();
				}
				return _formHost;
			}
		}

        /// <summary>
        /// Initilizes the drop down control.
        /// </summary>
        protected virtual void InitilizeView(IDropDownControlViewBase view)
        {
          
            ((IDisposable)dcc)?.Dispose();
            // The previous view was disposed above; its handlers are not detached, so only the new
            // view's events are wired here.
            dcc = view;
            // Element must be cast from the view, so the view passed in has to be an Element as
            // well.
            Element = (Element)dcc;

            dcc.UpDownButtonClick += Dcc_UpDownButtonClick;
            dcc.ModalButtonClick += Dcc_ModalButtonClick;
            dcc.CustomButtonClick += Dcc_CustomButtonClick;
            dcc.DropDownButtonClick += Dcc_DropDownButtonClick;
            
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:C1.Win.Input.Base.C1DropDownControlBase"/> and optionally releases the managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
	        // Repeated Dispose calls are ignored once the control reports itself disposed.
	        if (IsDisposed)
	        {
		        return;
	        }

	        if (disposing)
	        {
		        // The pop-up form is closed before the icon holder, view and auto opener are
		        // released, so it cannot keep using them while closing.
		        DestroyForm();
		        this._dropDownLogic.Dispose();
		        ((IDisposable)dcc)?.Dispose();
		        this._autoOpener.Dispose();
	        }

	        base.Dispose(disposing);
        }

		/// <summary>
        /// Creates new views of the drop down form of the component. You can override this method to create custom drop down form.
		/// </summary>
		/// <returns>A new instance of the <see cref="C1.Win.Input.Base.DropDownForm"/> class.</returns>
		protected abstract C1.Framework.IDropDownForm CreateDropDownForm();

        /// <summary>
		/// Specifies the property name that is used to bind the member of the data source object to
		/// which control is bound
		/// </summary>
        [C1Category("Data")]
        [C1Description("C1CheckBox.DataMember", "The member of the data source object to which the control is bound.")]
        [DefaultValue("")]
		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design.Core", typeof(UITypeEditor))]
		[MergableProperty(false)]
		public abstract string DataMember { get; set; }

		/// <summary>
		/// Gets or sets the object that is the source of data shown in this control.
		/// </summary>
        [C1Category("Data")]
        [C1Description("C1CheckBox.DataSource", "The data source object to which the control is bound.")]
        [DefaultValue(null)]
		[TypeConverter(typeof(DataSourceConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[MergableProperty(false)]
		public abstract object DataSource { get; set; }

		private void _dropDownLogic_IconChanged(object sender, IconHolder e)
		{
			UpdateIcon();
		}

		private void _dropDownLogic_Invalidated(object sender, EventArgs e)
		{
			Invalidate();
		}

		private void Dcc_DropDownButtonClick(object sender, EventArgs e)
		{
			OnDropDownButtonClick(e);
			// The public event is raised before the toggle, so handlers see the state as it was
			// before the click.
			DropDownClicked();
		}

		private void Dcc_CustomButtonClick(object sender, EventArgs e)
		{
			OnCustomButtonClick(e);
		}

		private void Dcc_ModalButtonClick(object sender, EventArgs e)
		{
			OnModalButtonClick(e);
		}

		private void Dcc_UpDownButtonClick(object sender, UpDownButtonClickEventArgs e)
		{
			OnUpDownButtonClick(e);
		}

		#region //AutoSize

		/// <summary>
		/// Gets or sets a value indicating whether the control should resize based on its contents.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(true)]
		public override bool AutoSize
		{
			get
			{
				return base.AutoSize;
			}
			set
			{
				base.AutoSize = value;
			}
		}

		#endregion

		#region ForeColor/BackColor

		/// <summary>
		/// Gets or sets the foreground color of the control.
		/// </summary>
		/// <value>The foreground <see cref="System.Drawing.Color"></see> of the control. The default is the value of the <see cref="C1.Win.Input.Base.C1DropDownControlBase.DefaultForeColor"></see> property</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
				// The colour is copied into the current theme's default style only when that theme
				// is a TextBoxStyles; other themes keep their own colour.
				TextBoxStyles Style = ThemeProvider.CurrentTheme as C1.Win.Input.Styles.TextBoxStyles;
				if (Style != null)
				{
					Style.Default.ForeColor = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the back color of the control.
		/// </summary>
		/// <returns>The background <see cref="System.Drawing.Color"></see> of the control. The default is the value of the <see cref="C1.Win.Input.Base.C1DropDownControlBase.DefaultBackColor"></see> property.</returns>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
				TextBoxStyles Style = ThemeProvider.CurrentTheme as C1.Win.Input.Styles.TextBoxStyles;
				if (Style != null)
				{
					Style.Default.BackColor = value;
				}
			}
		}

		#endregion

        /// <summary>
        /// Controls the main Logic for dropdown in the DropDownContainer. Activates Dropdown with F4 key.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // A key already handled by an earlier handler does not toggle the drop-down.
            if (!e.Handled)
            {
                if (e.KeyCode == Keys.F4)
                {
                    // F4 toggles open and closed; marking it handled keeps the base and later
                    // handlers from acting on it again.
                    DroppedDown = !DroppedDown;
                    e.Handled = true;
                }
            }

            base.OnKeyDown(e);
        }

		/// <summary>
		/// Hides the drop down when the control is not visible.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnVisibleChanged(EventArgs e)
		{
			// The base runs first so Visible already holds the new value when it is checked.
			base.OnVisibleChanged(e);
			if (!Visible)
			{
				// A hidden control closes its pop-up so the form is not left showing on its own.
				DroppedDown = false;
			}
		}
        /// <summary>
        /// Applies the style
        /// </summary>
		protected override void ApplyStyle()
		{
			// The view is styled first; margins are taken only from themes that are InputStyles.
			dcc.ApplyStyle(ThemeProvider.CurrentTheme);
			InputStyles Style = ThemeProvider.CurrentTheme as InputStyles;
			if (Style != null)
			{
				this.SetMarginInternal(ThicknessExtensions.ToPadding(Style.Margins));
			}
		}
        /// <summary>
        /// Closes the drop down when the control loses the focus and neither the drop down nor the hosted control keeps it.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Closes only when a form exists that cannot take focus and the hosted control does
            // not hold focus either; with no form or no hosted control nothing happens.
            if (_formHost?.Focusable == false && HostedControl != null && HostedControl.Focused == false)
            {
                DroppedDown = false;
            }
        }

		/// <summary>
		/// Creates a new accessibility instance.
		/// </summary>
		/// <returns>A new instance of DropDownAccessibleObject class.</returns>
		protected override AccessibleObject CreateAccessibilityInstance()
		{
			return new DropDownAccessibleObject(this);
		}

		#region //AutoOpen
		/// <summary>
		/// Indicates whether to open the drop down control when the control receives the focus.
		/// </summary>
		/// <remarks>
		/// The default value of the AutoOpen property is False.
		/// </remarks>
		[DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[C1Description("C1DropDownControlBase.AutoOpen", "Indicating whether to open the drop down control when the control receives the focus.")]
		public bool AutoOpen { get; set; }
		#endregion

		#region //DropDownAlign
		/// <summary>
		/// Gets or sets the alignment of the drop-down with respect to the control.
		/// </summary>
		/// <remarks>
		/// The default value of the DropDownAlign property is Default.
		/// </remarks>
		[DefaultValue(DropDownAlignment.Default), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[C1Description("C1DropDownControlBase.DropDownAlign", "The alignment of the drop down form relative to the control.")]
		public DropDownAlignment DropDownAlign { get; set; }
		#endregion

		#region //DroppedDown
		/// <summary>
		/// Hides or shows the drop-down window.
		/// </summary>
		/// <returns>True if the drop-down window is dropped down; otherwise, false. The default value is false.</returns>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool DroppedDown
		{
			get
			{
				// Reports false without creating the form when it has never been built.
				return _formHost != null && _formHost.Visible;
			}
			set
			{
				if (value)
				{
					// Reading Form here creates the form on the first open; an already visible or
					// disposed form makes opening a no-op.
					if (Form.IsDisposed || (Form.Visible))
						return;
					CancelEventArgs ce = new CancelEventArgs();
					this.OnDropDownOpening(ce);
					// A handler that sets Cancel stops the open before the view is marked dropped
					// down.
					if (ce.Cancel)
						return;
					this.DropDownFormOpening();
					// If opening left no form, the closed handling runs so the view's dropped-down
					// flag and the close timestamp are reset.
					if (_formHost == null)
					{
						dropDownOwner.HandleDropDownClosed();
					}
				}
				else
				{
					// Ignored while the owner is already closing, so a close started by the form
					// does not call CloseForm again; also never creates a form just to close it.
					if (dropDownOwner != null && dropDownOwner.IsClosing == false && _formHost != null && _formHost.Visible)
					{						
						_formHost.CloseForm();
					}
				}
			}
		}
		#endregion

		#region //DropDownWidth

		/// <summary>
		/// Gets or sets the drop-down window width.
		/// </summary>
		[
		C1Category("Appearance"),
		C1Description("C1DropDownControlBase.DropDownWidth", "The width of the drop down form.")
		]
		public virtual int DropDownWidth
		{
			get
			{
				// Once a custom width is set it is returned even if the control is later resized;
				// otherwise the width follows the control.
				if (!_isDefaultDropDownWidth)
				{
					return _defaultDepwnWidth;
				}
				return this.Width;
			}
			set
			{
				_defaultDepwnWidth = value;
				// Assigning the current Width keeps the width tracking the control; any other
				// value fixes it.
				if (!_defaultDepwnWidth.Equals(Width))
				{
					_isDefaultDropDownWidth = false;
				}
			}
		}

		/// <summary>
		/// Determines whether the <see cref="C1.Win.Input.Base.C1DropDownControlBase.DropDownWidth"/> property 
		/// should be persisted.
		/// </summary>
		/// <returns>
		/// <B>true</B> if the <see cref="C1.Win.Input.Base.C1DropDownControlBase.DropDownWidth"/> 
		/// property differs from the width of the control; otherwise, <B>false</B>.
		/// </returns>
		protected virtual bool ShouldSerializeDropDownWidth()
		{
			// Persisted only when the width differs from the control's width at save time.
			return !this.DropDownWidth.Equals(Width);
		}

		/// <summary>
		/// Resets the <see cref="C1.Win.Input.Base.C1DropDownControlBase.DropDownWidth"/> property to its default value.
		/// </summary>
		protected virtual void ResetDropDownWidth()
		{
			// The flag is set after the assignment so the width is back to tracking the control
			// whatever the setter decided.
			this.DropDownWidth = this.Width;
			_isDefaultDropDownWidth = true;
		}
		#endregion

		#region GapHeight
		/// <summary>
		/// Gets or sets the distance in pixels between the control edge and the dropdown window.
		/// </summary>
		/// <remarks>
		/// The default value of the GapHeight property is 0.
		/// </remarks>
		[DefaultValue(0), C1Category("Appearance")]
		[C1Description("C1DropDownControlBase.GapHeight", "The distance in pixels between the control edge and the dropdown.")]
		public int GapHeight { get; set; }
		#endregion

		/// <summary>
		/// Called when drop down form initializes before opening.
		/// </summary>
		protected virtual void DropDownFormOpening()
		{
			// The view is marked dropped down before the form is styled with the current theme and
			// DPI and then opened.
			dcc.IsDroppedDown = true;
			Form.ApplyStyle(this.ThemeProvider.CurrentTheme,this.DeviceDpi);

			Form.OpenForm();
		}
		/// <summary>
		/// UTC ticks of the last close, written by HandleDropDownClosed.
		/// </summary>
		long lastTTick;
		/// <summary>
		/// Called when the control's drop down button is clicked.
		/// </summary>
		protected virtual void DropDownClicked()
		{
			if(DroppedDown)
			{
				DroppedDown = false;
			} 
			else
			{
				// 1,500,000 ticks is 150 ms: a click within that time after a close does not
				// reopen, so the click that closed the pop-up by leaving it cannot immediately
				// open it again.
				if(Math.Abs(DateTime.UtcNow.Ticks - lastTTick) > 1500000)
				{
					DroppedDown = true;
				}
			}
		}

		/// <summary>
		/// Called when the value has been changed. Handles reformating the text.
		/// </summary>
		/// <param name="clickedElement">Element</param>
		protected virtual void OnPostChanges(Element clickedElement)
		{
		}

		/// <summary>
		/// Updates the Icon of C1DropDownControl on its Source, such as IconCollection, IconCollection index
		/// </summary>
		protected virtual void UpdateIcon()
		{
		    // Skipped until a view exists, since the icon holder can report changes before
		    // InitilizeView is called.
		    if (IsDisposed || dcc == null)
		        return;

		    dcc.Icon = _dropDownLogic.Icon;
		}

        /// <summary>
        /// Destroys the Drop Down Form.
        /// </summary>
		protected virtual void DestroyForm()
		{
			// The field is not cleared after disposal, so DroppedDown's getter and
			// IsDropDownFormCreated still see this form.
			if (_formHost != null)
			{
				_formHost.Close();
				_formHost.Dispose();
			}
		}

		#region //Icon
		/// <summary>
		/// Gets or sets the <see cref="C1.Framework.C1Icon"/> for the C1DropDownControl.
		/// </summary>
		[
		DefaultValue((System.String)null),
		C1Category("Appearance"),
		C1Description("C1DropDownControlBase.Icon", "The C1Icon that is displayed on a drop down control.")
		]
		public C1Icon Icon
		{
			get { return _dropDownLogic.Icon; }
			set { _dropDownLogic.Icon = value; }
		}

        /// <summary>
        /// Gets an array of <see cref="T:C1.Framework.C1Icon"/> that are associated with this control.
        /// </summary>
        /// <returns>
        /// The array of <see cref="T:C1.Framework.C1Icon"/> that are associated with this control.
        /// </returns>
        [
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)
		]
		public ObservableCollection<C1Icon> ExtraIcons
		{
			// Read from the view, so it throws before InitilizeView has set one.
			get { return dcc.ExtraIcons; }
		}

        /// <summary>
        /// Gets or sets the vertical alignment of the drop down graphics in the TextBox control.
        /// </summary>
        /// <returns>One of the <see cref="T:System.Drawing.Image"/> values. The default value is <see cref="F:System.Drawing.ContentAlignment.MiddleCenter"/>.</returns>
        /// <exception cref="T:System.ComponentModel.InvalidEnumArgumentException">The value assigned is not one of the <see cref="T:System.Drawing.ContentAlignment"/> values.</exception>
        [C1Category("Appearance")]
        [C1Description("C1TextBox.ImageAlign", "The alignment of the image.")]
        [DefaultValue(ContentAlignment.MiddleCenter)]
        public ContentAlignment ImageAlign
        {
            get { return dcc.ImageAlign; }
            set { dcc.ImageAlign = value; }
        }

        /// <summary>
        /// Gets or sets the icon size of the default icon.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1ButtonBase.DefaultIconSize", "The default icon size of control.")]
        [DefaultValue(typeof(Size), "16, 16")]
        public Size DefaultIconSize
        {
            get { return _dropDownLogic.IconSize; }
            set { _dropDownLogic.IconSize = value; }
        }

        /// <summary>
        /// Gets or sets the image that is displayed on a drop down control.
        /// </summary>
        /// <returns>
        /// The <see cref="T:System.Drawing.Image"/> that is displayed on a drop down control.
        /// </returns>
        [
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue((System.String)null),
		C1Category("Appearance"),
		C1Description("C1DropDown.Image", "The image that is displayed on a drop down control.")
		]
		public Image Image
		{
			get { return _dropDownLogic.Image; }
			set { _dropDownLogic.Image = value; }
		}

		/// <summary>
        /// Gets or sets the image list index value of the image that is displayed on a drop down control.
        /// </summary>
        /// <returns>
        /// The zero-based index of the image that is displayed on a drop down control.
        /// The default is -1.
        /// </returns>
        [
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(UITypeEditor)),
		RefreshProperties(RefreshProperties.Repaint),
		TypeConverter(typeof(ImageIndexConverter)),
		DefaultValue(-1),
		C1Category("Appearance"),
		C1Description("C1DropDown.Image", "The image list index value of the image displayed n a drop down control.")
		]
		public int ImageIndex
		{
			get { return _dropDownLogic.ImageIndex; }
			set { _dropDownLogic.ImageIndex = value; }
		}

        /// <summary>
        /// Gets or sets the key accessor for the image in the <see cref="P:C1.Win.Input.C1TextBox.ImageList"/>.
        /// </summary>
        /// <returns>The key accessor for the image in the <see cref="P:C1.Win.Input.C1TextBox.ImageList"/>.</returns>
        [
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(UITypeEditor)),
		RefreshProperties(RefreshProperties.Repaint),
		TypeConverter(typeof(ImageKeyConverter)),
		DefaultValue(""),
		C1Category("Appearance"),
		C1Description("C1ButtonBase.ImageKey", "The key accessor for the image in the ImageList property.")
		]
		public string ImageKey
		{
			get { return _dropDownLogic.ImageKey; }
			set { _dropDownLogic.ImageKey = value; }
		}

		/// <summary>
        /// Gets or sets the <see cref="T:System.Windows.Forms.ImageList"/> that contains the <see cref="P:C1.Win.Input.C1DropDown.Image"/> that is displayed on drop down control..
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		RefreshProperties(RefreshProperties.Repaint),
		DefaultValue(null),
		C1Category("Appearance"),
		C1Description("C1DropDown.ImageList", "The ImageList that contains the Image displayed on a drop down control.")
		]
		public ImageList ImageList
		{
			get { return _dropDownLogic.ImageList; }
			set { _dropDownLogic.ImageList = value; }
		}
		#endregion

		#region ButtonSettings

		/// <summary>
		/// Gets the button settings.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), C1Category("Behavior"), C1Description("C1TextBox.ButtonsSettings", "The properties of buttons.")]
		public ButtonsSettings ButtonsSettings
		{
			get
			{
				return dcc.ButtonsSettings;
			}
		}

		/// <summary>
		/// Determines whether the <see cref="C1.Win.Input.Base.C1DropDownControlBase.ButtonsSettings"/> property 
		/// should be persisted.
		/// </summary>
		/// <returns>
		/// <B>true</B> if the <see cref="C1.Win.Input.Base.C1DropDownControlBase.ButtonsSettings"/> 
		/// property has values to persist; otherwise, <B>false</B>.
		/// </returns>
		protected bool ShouldSerializeButtonsSettings()
		{
			return this.ButtonsSettings.ShouldSerialize();
		}

		/// <summary>
		/// Resets the <see cref="C1.Win.Input.Base.C1DropDownControlBase.ButtonsSettings"/> property to its default value.
		/// </summary>
		protected void ResetButtonsSettings()
		{
			this.ButtonsSettings.Reset();
		}
		#endregion

        #region //Event

        #region Action

        #region //DropDownOpening
        /// <summary>
		/// Occurs before the drop-down is opened.
		/// </summary>
		[
		C1Category("Action"),
		C1Description("C1DropDownControlBase.DropDownOpening", "Occurs before the dropdown is opened.")
		]
		public event CancelEventHandler DropDownOpening;
		/// <summary>
		/// Raises the DropDownOpening event.
		/// </summary>
		/// <param name="e">A CancelEventArgs instance containing the event data.</param>
		protected virtual void OnDropDownOpening(CancelEventArgs e)
		{
			if (DropDownOpening != null)
			{
				DropDownOpening(this, e);
			}
		}
		#endregion

		#region //DropDownOpened
		/// <summary>
		/// Occurs after the drop-down is opened.
		/// </summary>
		[
		C1Category("Action"),
		C1Description("C1DropDownControlBase.DropDownOpened", "Occurs after the dropdown is opened.")
		]
		public event EventHandler DropDownOpened;
		/// <summary>
		/// Raises the DropDownOpened event.
		/// </summary>
		/// <param name="e">An EventArgs instance containing the event data.</param>
		protected virtual void OnDropDownOpened(EventArgs e)
		{
			if (DropDownOpened != null)
			{
				DropDownOpened(this, e);
			}
		}
		#endregion

		#region //DropDownClosed
		/// <summary>
		/// Occurs when the drop-down has been closed.
		/// </summary>
		[
		C1Category("Action"),
		C1Description("C1DropDownControlBase.DropDownClosed", "Occurs when the dropdown has been closed.")
		]
		public event EventHandler DropDownClosed;
		/// <summary>
		/// Raises the DropDownClosed event.
		/// </summary>
		/// <param name="e">An EventArgs instance containing the event data.</param>
		protected virtual void OnDropDownClosed(EventArgs e)
		{
			if (DropDownClosed != null)
			{
				DropDownClosed(this, e);
			}
		}

		#endregion

        #region UpDown button click

        /// <summary>
        /// Raised from the view's up/down button click; the same pattern follows for the modal,
        /// custom and drop-down buttons.
        /// </summary>
        [C1Category("Action"),
        C1Description("C1DropDownControl.UpDownButtonClick", "Occurs when Up or Down buttons are clicked.")]
        public event EventHandler<UpDownButtonClickEventArgs> UpDownButtonClick;

        protected virtual void OnUpDownButtonClick(UpDownButtonClickEventArgs e)
        {
            UpDownButtonClick?.Invoke(this, e);
        }
        
        [C1Category("Action"),
        C1Description("C1DropDownControl.ModalButtonClick", "Occurs when Modal button is clicked.")]
        public event EventHandler ModalButtonClick;

        protected virtual void OnModalButtonClick(EventArgs e)
        {
            ModalButtonClick?.Invoke(this, e);
        }

        [C1Category("Action"),
        C1Description("C1DropDownControl.CustomButtonClick", "Occurs when Custom button is clicked.")]
        public event EventHandler CustomButtonClick;

        protected virtual void OnCustomButtonClick(EventArgs e)
        {
            CustomButtonClick?.Invoke(this, e);
        }

        [C1Category("Action"),
        C1Description("C1DropDownControl.DropDownButtonClick", "Occurs when DropDown button is clicked.")]
        public event EventHandler DropDownButtonClick;

        protected virtual void OnDropDownButtonClick(EventArgs e)
        {
            DropDownButtonClick?.Invoke(this, e);
        }

        #endregion

        #endregion

        #region IDropDownOwner

        Control IDropDownOwner.HostControl
        {
	        get { return this; }
        }

        bool IDropDownOwner.IsRightToLeft
        {
            // Only an explicit RightToLeft.Yes counts; Inherit is treated as left to right.
            get { return RightToLeft == RightToLeft.Yes; } 
        }

        /// <summary>
        /// Set from outside this file; while true the DroppedDown setter does not close the form.
        /// </summary>
        bool IDropDownOwner.IsClosing
        {
	        get;
	        set;
        }

        IDropDownForm IDropDownOwner.DropDownForm
        {
	        // Creates the form when the owner asks for it.
	        get { return Form; }
        }

        bool IDropDownOwner.StickDropDownToSideBorder
        {
	        get { return false; }
        }

        void IDropDownOwner.CloseForm()
        {
	        DroppedDown = false;
        }

        Control IDropDownOwner.GetFocusableControl()
        {
	        // With null the control does not name a child to receive focus in the pop-up.
	        return null;
        }

        void IDropDownOwner.HandleDropDownClosed()
        {
	        dcc.IsDroppedDown = false;
	        // Stamps the close time that DropDownClicked compares against to block instant
	        // reopening.
	        lastTTick = DateTime.UtcNow.Ticks;
	        OnDropDownClosed(EventArgs.Empty);
        }

        void IDropDownOwner.HandleDropDownOpened()
        {
	        OnDropDownOpened(EventArgs.Empty);
        }

        void IDropDownOwner.OnPostChanges(Element a)
        {
	        OnPostChanges(a);
        }

        #endregion

        #region IDropDownHost

        Control IDropDownHost.GetOwnerControl()
        {
	        // The hosted control, when present, is the owner the pop-up is placed against;
	        // otherwise this control.
	        return HostedControl ?? (Control)this;
        }
        #endregion

        #endregion
    }
}
