using C1.Win.Input.Localization;
using C1.Win.Input;
using System;
using System.CodeDom.Compiler;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using C1.Framework;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using C1.Win.Input.Styles;
using System.Collections.ObjectModel;
using System.Linq;

namespace C1.Win.Input
{
    [ToolboxItem(false), DesignTimeVisible(false)]
    internal class SplitButtonItem : Component, ISplitMenuItem, ISplitButtonDropDown, IDropDownOwner, IDropDownOwnerExtended
    {
        private bool disposedValue;
        private ISplitButtonControl _ownerWithItems;
        private ISplitButtonDropDown _parent;
        private readonly IDropDownOwner _owner;
        private ISplitDropDownForm _dropDownForm;
        private C1Icon _icon;
        private int _imageIndex = -1;
        private string _imageKey = string.Empty;
        private readonly ISplitButtonPart _model;

        #region ** Items

        /// <summary>
		/// Gets the collection of child items in that is associated with this SplitButtonItem.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("SplitButtonItem.Items", "The collection of child items in that is associated with this SplitButtonItem.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("C1.Win.Design.DropDownItemsCollectionEditor", typeof(System.Drawing.Design.UITypeEditor))]
		public ObservableCollection<SplitButtonItem> Items { get; } = new ObservableCollection<SplitButtonItem>();
        #endregion ** Items

        public SplitButtonItem()
        {
            // _owner refers to the item itself, so close handling inside DroppedDown goes through
            // its own IDropDownOwner implementation.
            _owner = this;
            _model = new SplitButtonItem3(this);
            _model.Expanded += _Model_ClickableChanged;
            Items.CollectionChanged += OnItemsCollectionChanged;
        }

        #region implement IDisposable
        /// <summary>
        /// Guarded by disposedValue, so repeated calls do nothing. The model's handler is detached
        /// before the model itself is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposedValue)
            {
                return;
            }

            if (disposing)
            {
                _model.Expanded -= _Model_ClickableChanged;
                _model.Dispose();

                Items.CollectionChanged -= OnItemsCollectionChanged;
                DisposeDropDownForm();
            }

            disposedValue = true;
            base.Dispose(disposing);
        }

        #endregion implement IDisposable

        internal ISplitButtonPart Element => _model;

        /// <summary>
        /// Expansion of the model is treated as a click, so the same toggle, submenu and event
        /// sequence runs.
        /// </summary>
        private void _Model_ClickableChanged(object sender, EventArgs e)
        {
            ((ISplitButtonDropDown)this).PerformClick();
        }

        #region implement IDropDownOwner
        int IDropDownOwner.GapHeight => 0;

        DropDownAlignment IDropDownOwner.DropDownAlign => DropDownAlignment.Right;

        Control IDropDownOwner.HostControl => _model.GetElement().HostControl;

        /// <summary>
        /// Reads the owning control's setting and requires _ownerWithItems to be set and to
        /// implement IDropDownOwner.
        /// </summary>
        bool IDropDownOwner.IsRightToLeft => ((IDropDownOwner)_ownerWithItems).IsRightToLeft;

        bool IDropDownOwner.IsClosing { get; set; }

        IDropDownForm IDropDownOwner.DropDownForm => _dropDownForm;

        /// <summary>
        /// Unlike the top-level control, a submenu's drop-down sticks to the side border of its
        /// item.
        /// </summary>
        bool IDropDownOwner.StickDropDownToSideBorder => true;

        void IDropDownOwner.CloseForm()
        {
            DroppedDown = false;
        }

        Control IDropDownOwner.GetFocusableControl()
        {
            return null;
        }

        void IDropDownOwner.HandleDropDownClosed()
        {
            _model.IsFocused = false;
            OnDropDownClosed(EventArgs.Empty);
        }

        void IDropDownOwner.HandleDropDownOpened()
        {
        }

        void IDropDownOwner.OnPostChanges(Framework.Element element)
        {
        }
        #endregion implement IDropDownOwner

        #region implement IDropDownOwnerExtended
        Framework.Element IDropDownOwnerExtended.ContentElement => _model.GetElement();
        #endregion implement IDropDownOwnerExtended

        #region SplitButtonItem defined
        #region properties

        #region ** Items

        /// <summary>
        /// Designer convention: child items are serialized only when there is at least one.
        /// </summary>
        protected bool ShouldSerializeItems()
        {
            return Items.Count > 0;
        }

        protected void ResetItems()
        {
            Items.Clear();
        }
        #endregion ** Items

        #region ** CheckOnClick

        /// <summary>
        /// Gets or sets a value indicating whether the item should toggle its pressed state when it is clicked.
        /// </summary>
        /// <value>
        /// <para>true if the item toggles its pressed state when it is clicked; otherwise, false. The default value is false.</para>
        /// </value>
        [C1Category("Behavior")]
        [C1Description("SplitButtonItem.CheckOnClick", "Indicates whether the item should toggle its pressed state when it is clicked.")]
        [DefaultValue(false)]
        public bool CheckOnClick { get; set; }

        #endregion ** CheckOnClick

        #region ** Text

        /// <summary>
        /// Gets or sets the text associated with this component.
        /// </summary>
        /// <remarks>
        /// You can implement access keys for menu items by specifying a caption with an ampersand (&) in the Text property, 
        /// which identifies the next character in the string as the access key. An underscore character can also be inserted 
        /// in the text prior to the access key character using the _ escape sequence. This will cause the access key 
        /// character to be underscored. If you need to denote an ampersand symbol within the menu item's text, 
        /// use the escape sequence (&&).
        /// </remarks>
        [C1Category("Appearance")]
        [C1Description("SplitButtonItem.Text", "The text associated with this component.")]
        [DefaultValue("")]
        public string Text
        {
            // Null-conditional, although _model is assigned in the constructor and never cleared.
            get { return _model?.Text; }
            set { _model.Text = value; }
        }

        #endregion ** Text

        #region ** Checked

        /// <summary>
        /// Gets or sets a value indicating whether the item is checked.
        /// </summary>
        /// <value>
        /// true if the item is checked; otherwise, false. The default value is false.
        /// </value>
        /// <remarks>
        /// The Checked property specifies whether a check mark is displayed next to the text of an item. 
        /// You can use this to select a current option for a group of mutually exclusive menu items or 
        /// to prevent or display options from a context menu. 
        /// If only the Checked property needs to be displayed, set the Visible property to false.
        /// </remarks>
        [C1Category("Appearance")]
        [C1Description("SplitButtonItem.Checked", "Indicates whether the item is checked")]
        [DefaultValue(false)]
        public bool Checked
        {
            get { return _model.IsPressed3; }
            set { _model.IsPressed3 = value; }
        }

        #endregion ** Checked

        #region ** DialogResult

        /// <summary>
        /// Gets or sets the dialog-box result produced in a modal form by clicking the button.
        /// </summary>
        /// <value>
        /// One of the DialogResult values. The default value is DialogResult.None.
        /// </value>
        /// <remarks>
        /// You can create buttons that do not have a DialogResult value, but that perform some useful function when the user clicks them. 
        /// For example, a search button can search the database for a customer and display information about that customer in the dialog box.
        /// </remarks>
        [C1Category("Behavior")]
        [C1Description("SplitButtonItem.DialogResult", "The dialog-box result produced in a modal form by clicking the button.")]
        [DefaultValue(DialogResult.None)]
        public DialogResult DialogResult { get; set; }

        #endregion ** DialogResult

        #region ** Icon

        /// <summary>
        /// Gets or sets the custom icon to display on an item.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ComboBoxItem.Icon", "The C1Icon that is displayed on an item.")]
        [DefaultValue(null)]
        public C1Icon Icon
        {
            // Icon, ImageIndex and ImageKey are mutually exclusive: setting one resets the other
            // two.
            get { return _icon; }
            set
            {
                if (_icon != value)
                {
                    _icon = value;
                    _model.Icon = value;

                    // Setting an Icon resets the index to -1 and the key to empty, so neither
                    // image-list source applies afterwards.
                    _imageIndex = -1;
                    _imageKey = string.Empty;
                }
            }
        }

        #endregion ** Icon

        #region ** ImageIndex

        /// <summary>
		/// Gets or sets the image list index value of the image displayed on an item.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("ComboBoxItem.ImageIndex", "The image list index value of the image displayed on an item.")]
		[DefaultValue(-1)]
		[TypeConverter(typeof(ImageIndexConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(UITypeEditor))]
		public int ImageIndex
		{
			get { return _imageIndex; }
			set
			{
				if (_imageIndex != value)
				{
					_imageIndex = value;

					_icon = null;
					_imageKey = string.Empty;
					// _imageKey was just cleared, so the icon is built from the index alone. For
					// example, setting ImageIndex to 2 yields an icon with an empty key and index
					// 2.
					_model.Icon = new C1BitmapIcon(_imageKey, UiMetrics.SmallIconSize, Color.Transparent, ImageList, ImageIndex);
				}
			}
		}

		#endregion ** ImageIndex

		#region ** ImageKey

		/// <summary>
		/// Gets or sets the key accessor for the image in the ImageList property.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1ButtonBase.ImageKey", "The key accessor for the image in the ImageList property.")]
		[DefaultValue("")]
		[TypeConverter(typeof(ImageKeyConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(UITypeEditor))]
		public string ImageKey
		{
			get { return _imageKey; }
			set
			{
				if (_imageKey != value)
				{
					_imageKey = value;

					_icon = null;
					_imageIndex = -1;
					// _imageIndex was just reset, so the icon is built from the key with index -1.
					_model.Icon = new C1BitmapIcon(_imageKey, UiMetrics.SmallIconSize, Color.Transparent, ImageList, ImageIndex);
				}
			}
		}

		#endregion ** ImageKey

		#region ** ImageList
		/// <summary>
		/// Gets the System.Windows.Forms.ImageList that contains the Image displayed on the item.
		/// </summary>
		/// <remarks>
		/// The System.Windows.Forms.ImageList that contains the Image displayed on the item. 
		/// You can assign an ImageList that contains a set of images to the ImageList property instead of to the Image 
		/// property of SplitButtonItem. 
		/// You can then reference an image in the ImageList using the index value. 
		/// This approach is particularly beneficial because it allows you to change images 
		/// assigned to the Image property without recoding and rebuilding your application.
		/// </remarks>
		[Browsable(false)]
		public ImageList ImageList
		{
			// Items share the owning control's ItemsImageList, so the value is null while the item
			// has no owner.
			get { return _ownerWithItems?.ItemsImageList; }
		}
		#endregion ** ImageList

		#region ** Enabled

		/// <summary>
		/// Gets or sets a value indicating whether the item can respond to user interaction.
		/// </summary>
		/// <value>
		/// true if the item can respond to user interaction; otherwise, false. The default value is true.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("SplitButtonItem.Enabled", "Indicates whether the item can respond to user interaction.")]
		[DefaultValue(true)]
		public bool Enabled
		{
			get { return _model.Enabled; }
			set { _model.Enabled = value; }
		}

		#endregion ** Enabled

		#region ** Visible

		/// <summary>
		/// Gets or sets a value indicating whether the item is visible to the user.
		/// </summary>
		/// <value>
		/// true if the item is visible; otherwise, false. The default value is true.
		/// </value>
		[C1Category("Appearance")]
		[C1Description("SplitButtonItem.Visible", "Indicates whether the item is visible.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get { return _model.Visible; }
			set { _model.Visible = value; }
		}

		#endregion ** Visible

		#region ** Tag

		/// <summary>
		/// Gets or sets the object that contains data about the item.
		/// </summary>
		/// <value>
		/// An System.Object that contains data about the item. 
		/// The default is null.
		/// </value>
		[C1Category("Behavior")]
        [C1Description("SplitButtonItem.Tag", "The object that contains data about the item.")]
        [DefaultValue(null)]
        public object Tag { get; set; }

        #endregion ** Tag

        #endregion properties

        #region events

        #region ** Click

        /// <summary>
        /// Occurs when a SplitButtonItem is clicked.
        /// </summary>
        [C1Category("Action")]
        [C1Description("C1SplitButton.ItemClicked", "Occurs when a SplitButtonItem is clicked.")]
        public event EventHandler Click;

        /// <summary>
        /// Raises the Click event.
        /// </summary>
        /// <param name="e">A EventArgs that contains the event data.</param>
        protected virtual void OnClick(EventArgs e)
        {
            Click?.Invoke(this, e);
        }
        #endregion ** Click 
        #endregion events

        #region ISplitButtonDropDown
        /// <summary>
        /// True only for an item whose text is exactly "-" and that has no visible children.
        /// </summary>
        bool ISplitButtonDropDown.HasItems => Text == "-" && IsDropDownItem;

        ISplitButtonDropDown ISplitButtonDropDown.Parent
        {
            get
            {
                return _parent;
            }

            set
            {
                _parent = value;
            }
        }

        ISplitButtonControl ISplitButtonDropDown.Owner
        {
            get
            {
                return _ownerWithItems;
            }

            // Setting an owner applies its styles to this item and passes the same owner, or null,
            // down to every child item. A whole subtree therefore always shares one owner.
            set
            {
                if (_ownerWithItems != value)
                {
                    _ownerWithItems = value;
                    if (_ownerWithItems != null)
                    {
                        _model.ApplyStyle(_ownerWithItems.Styles);
                    }

                    Items.Cast<ISplitButtonDropDown>().ToList().ForEach(x => x.Owner = value);
                }
            }
        }

        bool ISplitButtonDropDown.IsOpen => IsDropDownItem;

        void ISplitButtonDropDown.PerformClick()
        {
            DoPerformClick();
        }

        /// <summary>
        /// An item with no visible children is a leaf, and that includes an item with no children
        /// at all. A leaf opens no submenu and may toggle Checked when clicked.
        /// </summary>
        private bool IsDropDownItem
        {
            get
            {
                return !Items.Any(x => x.Visible);
            }
        }

        #endregion ISplitButtonDropDown

        #region methods

        #region ** Control methods for SplitButtonItem

        #region dropdown methods

        /// <summary>
        /// Gets or sets a value indicating whether the drop-down portion of the item is currently displayed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool DroppedDown
        {
            get { return _dropDownForm != null && _dropDownForm.Visible; }
            set
            {
                if (value)
                {
                    if (!Visible)
                        return;

                    // The form is created lazily and reused. A disposed form blocks any further
                    // opening.
                    if (_dropDownForm == null)
                        CreateDropDownForm();
                    else
                        if (_dropDownForm.IsDisposed)
                        return;

                    BindDropDownForm();

                    // A leaf has nothing to show. Focus is dropped and DropDownClosed is raised
                    // right after the DropDownOpened raised in BindDropDownForm.
                    if (IsDropDownItem)
                    {
                        _model.IsFocused = false;
                        OnDropDownClosed(EventArgs.Empty);
                        return;
                    }

                    // Style and DPI come from the owning control, so _ownerWithItems must be set
                    // before a submenu opens.
                    _dropDownForm.ApplyStyle(_ownerWithItems.Styles, _ownerWithItems.DeviceDpi);
                    _dropDownForm.OpenForm();

                    if (_dropDownForm == null)
                    {
                        _owner.HandleDropDownClosed();
                    }
                }
                else
                {
                    if (_owner != null && !_owner.IsClosing)
                    {
                        // Closes only a form that is actually showing, so closing an item that
                        // never opened does nothing.
                        if (_dropDownForm != null && _dropDownForm.Visible)
                        {
                            _dropDownForm.CloseForm();
                        }
                    }
                }
            }
        }

        #endregion dropdown methods

        #region ** DropDownOpened

        /// <summary>
        /// Occurs when the dropdown is opened.
        /// </summary>
        [C1Category("Action")]
        [C1Description("C1DropDownControlBase.DropDownOpened", "Occurs after the dropdown is opened.")]
        public event EventHandler DropDownOpened;

        /// <summary>
        /// Raises the DropDownOpened event.
        /// </summary>
        /// <param name="e">A EventArgs that contains the event data.</param>
        protected virtual void OnDropDownOpened(EventArgs e)
        {
            DropDownOpened?.Invoke(this, e);
        }

        internal void RaiseDropDownOpened()
        {
            OnDropDownOpened(EventArgs.Empty);
        }

        #endregion ** DropDownOpened

        #region ** DropDownClosed

        /// <summary>
        /// Occurs after the dropdown is closed.
        /// </summary>
        [C1Category("Action")]
        [C1Description("SplitButtonItem.DropDownClosed", "Occurs after the dropdown is closed.")]
        public event EventHandler DropDownClosed;

        /// <summary>
        /// Raises the DropDownClosed event.
        /// </summary>
        /// <param name="e">A EventArgs that contains the event data.</param>
        protected virtual void OnDropDownClosed(EventArgs e)
        {
            DropDownClosed?.Invoke(this, e);
        }

        internal void RaiseDropDownClosed()
        {
            OnDropDownClosed(EventArgs.Empty);
        }
        #endregion ** DropDownClosed
        #endregion ** Control methods for SplitButtonItem

        #region ** Control methods for C1SplitButton

        /// <summary>
        /// Children inherit this item's current owner, which may be null until the item itself is
        /// attached, and they take this item as Parent. Removed items are detached from both.
        /// </summary>
        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    e.NewItems?.Cast<ISplitButtonDropDown>().ToList().ForEach(x =>
                    {
                        x.Owner = _ownerWithItems;
                        x.Parent = this;
                    });
                    break;
                case NotifyCollectionChangedAction.Remove:
                    e.OldItems?.Cast<ISplitButtonDropDown>().ToList().ForEach(x =>
                    {
                        x.Owner = null;
                        x.Parent = null;
                    });
                    break;
                case NotifyCollectionChangedAction.Replace:
                    e.OldItems?.Cast<ISplitButtonDropDown>().ToList().ForEach(x =>
                    {
                        x.Owner = null;
                        x.Parent = null;
                    });
                    e.NewItems?.Cast<ISplitButtonDropDown>().ToList().ForEach(x =>
                    {
                        x.Owner = _ownerWithItems;
                        x.Parent = this;
                    });
                    break;
                // A Reset rebinds every item currently in the collection to this item and its
                // owner.
                case NotifyCollectionChangedAction.Reset:
                    e.OldItems?.Cast<ISplitButtonDropDown>().ToList().ForEach(x =>
                    {
                        x.Owner = null;
                        x.Parent = null;
                    });
                    Items.Cast<ISplitButtonDropDown>().ToList().ForEach(x =>
                    {
                        x.Owner = _ownerWithItems;
                        x.Parent = this;
                    });
                    break;
            }
            // Re-evaluated after every change, because adding or removing visible children turns
            // the item into or out of a leaf.
            _model.IsHovered = IsDropDownItem;
        }

        #endregion ** Control methods for C1SplitButton

        #region implementation to support logic

        #region UI methods

        #region dropdown methods

        private void CreateDropDownForm()
        {
            _dropDownForm = new SplitDropDownForm(this);
        }

        private void DisposeDropDownForm()
        {
            if (_dropDownForm != null)
            {
                _dropDownForm.Close();
                _dropDownForm.Dispose();
            }
        }

        /// <summary>
        /// The items are bound and the model focused before DropDownOpened, so handlers see the
        /// bound state.
        /// </summary>
        private void BindDropDownForm()
        {
            _dropDownForm.SetItems(Items);
            _model.IsFocused = true;
            OnDropDownOpened(EventArgs.Empty);
        }

        #endregion dropdown methods

        #region model
        /// <summary>
        /// Order matters. The shared container takes context first. A leaf with CheckOnClick then
        /// flips Checked, while a non-leaf opens its submenu. Click is raised before the owner's
        /// ItemClicked, which also sets the form's DialogResult.
        /// </summary>
        private void DoPerformClick()
        {
            _ownerWithItems?.ItemsContainer.TakeContext();

            if (IsDropDownItem && CheckOnClick)
                Checked = !Checked;

            if (!IsDropDownItem)
                DroppedDown = true;

            OnClick(EventArgs.Empty);
            _ownerWithItems?.OnItemClicked2(new ItemClickedEventArgs(this));

            // For a leaf, the owner's drop-down form is given this item's element. Nothing happens
            // when the item has no owner or the owner has no form.
            if (IsDropDownItem)
            {
                var menu = ((IDropDownOwner)_ownerWithItems)?.DropDownForm as ISplitDropDownForm;
                menu?.SetElement(_model.GetElement());
            }
        }

        #endregion model
        #endregion UI methods
        #endregion implementation to support logic
        #endregion methods
        #endregion SplitButtonItem defined
    }
}
