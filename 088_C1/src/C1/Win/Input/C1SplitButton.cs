/*
 * Implements a split button whose element click toggles a drop-down form listing the Items
 * collection, and routes item clicks back through ItemClicked. Items are attached to this control
 * as owner and parent whenever the ObservableCollection changes, and detached when removed.
 * Opening goes through the DroppedDown setter, which creates the items form lazily, fills it, and
 * raises DropDownOpened. Closing comes back through the explicit
 * IDropDownOwner.HandleDropDownClosed, which stamps the close time so a click arriving right after
 * the popup closes does not reopen it. With AutoSize on, GetPreferredSize lays out the element and
 * caches the resulting size.
 */
namespace C1.Win.Input
{
    using System;
    using System.Linq;
    using System.Drawing;
    using System.Drawing.Design;
    using System.ComponentModel;
    using System.Windows.Forms;
    using C1.Util.Licensing;
    using s = Styles;
    using si = Internal;
    using C1.Win.Input.Localization;
    using C1.Win.Input.UIAutomation;
    using C1.Win.Input.Base;
    using C1.Win.Input.Internal;
    using System.Collections.Specialized;
    using C1.Framework;
    using System.Drawing.Drawing2D;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Represents a split button control.
    /// </summary>
    [C1Description("C1SplitButton", "Represents a split button control.")]
    [ToolboxBitmap(typeof(C1SplitButton), "C1SplitButton.png")]
    [Designer("C1.Win.Input.Design.C1SplitButtonDesigner")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [ToolboxItem(true)]
    internal class C1SplitButton : C1ButtonControl, IDropDownItemsOwner, IStyledElement, IButtonControl, IInputElement, IDropDownOwner, IDropDownOwnerExtended, IDropDownControl
    {
        #region Fields

        /// <summary>
        /// Assigned only inside the ControlElement getter, so the constructor and every handler
        /// below depend on that getter having run first.
        /// </summary>
        private s.SplitButtonElementBase _element;
        private ImageList _itemsImageList;
        /// <summary>
        /// Holds this same instance typed as the interface, so the explicitly implemented IsClosing
        /// and HandleDropDownClosed can be reached from the DroppedDown setter.
        /// </summary>
        private readonly IDropDownOwner _owner;
        private si.DropDownItemsForm _itemsForm;
        /// <summary>
        /// UTC tick count of the most recent drop-down close, compared in OnElementClicked to
        /// suppress an immediate reopen.
        /// </summary>
        private long _lastClosedOn;
        private InputToolTip _toolTip;
        /// <summary>
        /// Last size produced by the AutoSize layout; GetPreferredSize redoes the layout only when
        /// the element is dirty or this differs from the control's current Size.
        /// </summary>
        private Size _size;

        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="C1SplitButton"/> class.
        /// </summary>
        public C1SplitButton()
            : base(new C1.Win.Input.Base.Internal.C1SplitButtonBaseBehavior())
        {
            ProviderInfo2.Validate(typeof(C1SplitButton), this);

            _owner = this;
            // _element has no other assignment than the lazy ControlElement getter, so this line
            // needs that getter to have been read before it runs.
            _element.Click += new EventHandler(OnElementClicked);
            // Every later Add, Remove, Replace or Reset on Items goes through
            // Items_CollectionChanged, which sets or clears each item's owner and parent.
            Items.CollectionChanged += new NotifyCollectionChangedEventHandler(Items_CollectionChanged);
        }

        protected override void Dispose(bool disposing)
        {
            // A second Dispose call returns here, so the handlers are not removed twice and the
            // form is not closed again.
            if (IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                _toolTip?.Dispose();

                Items.CollectionChanged -= new NotifyCollectionChangedEventHandler(Items_CollectionChanged);
                _element.Click -= new EventHandler(OnElementClicked);

                // Closes and disposes the items form if one was ever created; a button that never
                // dropped down has no form to release.
                DisposeForm();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Public

        #region Styles
        /// <summary>
        /// The C1SplitButton styles.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1SplitButton.Styles", "The C1SplitButton styles.")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new s.SplitButtonStyles Styles
        {
            get
            {
                // Returns null if the current theme object is not a SplitButtonStyles.
                return ThemeProvider.CurrentTheme as s.SplitButtonStyles;
            }
            set
            {
                // Assigning the theme's own instance does nothing; any other instance has its
                // values copied into the existing theme object, which stays in place.
                if (object.ReferenceEquals(ThemeProvider.CurrentTheme, value) == false)
                {
                    ThemeProvider.CurrentTheme.Copy(value);
                }
            }
        }
        #endregion

        #region Items
        /// <summary>
        /// The collection of <see cref="SplitButtonItem"/> components on this split button.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1SplitButton.Items", "The collection of SplitButtonItem components on this split button.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("C1.Win.Design.DropDownItemsCollectionEditor", typeof(UITypeEditor))]
        public ObservableCollection<SplitButtonItem> Items { get; } = new ObservableCollection<SplitButtonItem>();

        /// <summary>
        /// Gets a value indicating whether the <see cref="Items"/> collection should be serialized.
        /// </summary>
        /// <returns></returns>
        protected bool ShouldSerializeItems()
        {
            // An empty collection is left out of designer-generated code.
            return Items.Count > 0;
        }

        /// <summary>
        /// Resets the <see cref="Items"/> collection.
        /// </summary>
        protected void ResetItems()
        {
            Items.Clear();
        }
        #endregion

        #region ItemsImageList
        /// <summary>
        /// The ImageList to get the images to display in the drop down items.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1SplitButton.ItemsImageList", "The ImageList to get the images to display in the drop down items.")]
        [DefaultValue(null)]
        public ImageList ItemsImageList
        {
            get { return _itemsImageList; }
            set
            {
                // The Disposed subscription moves with the value, so a list that has been replaced
                // no longer reaches OnItemsImageListDisposed.
                if (_itemsImageList != value)
                {
                    if (_itemsImageList != null)
                        _itemsImageList.Disposed -= new EventHandler(OnItemsImageListDisposed);

                    _itemsImageList = value;

                    if (_itemsImageList != null)
                        _itemsImageList.Disposed += new EventHandler(OnItemsImageListDisposed);
                }
            }
        }
        #endregion

        #region DroppedDown
        /// <summary>
        /// Determines if the items list is displayed.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DroppedDown
        {
            get
            {
                // False before the form is first created, and whenever it exists but is hidden.
                return (_itemsForm != null && _itemsForm.Visible);
            }
            set
            {
                if (value)
                {
                    // A hidden control never opens its drop-down.
                    if (!Visible)
                        return;

                    // The form is created on the first open; once it has been disposed, further
                    // open requests return without doing anything.
                    if (_itemsForm == null)
                        CreateForm();
                    else if (_itemsForm.IsDisposed)
                        return;

                    // Items are loaded and DropDownOpened is raised even when none of them will be
                    // shown.
                    OpenItemsForm();

                    // When no item is both visible and enabled, the popup is not shown and
                    // DropDownClosed follows the open event at once, so listeners still see a
                    // matched pair.
                    if (IsItemsEmpty())
                    {
                        _element.IsDroppedDown = false;
                        OnDropDownClosed(EventArgs.Empty);
                    }
                    else
                    {
                        // The current theme and DPI are reapplied on each open, so style or DPI
                        // changes made while the popup was closed show up the next time it opens.
                        _itemsForm.ApplyStyle(ThemeProvider.CurrentTheme, DeviceDpi);
                        _itemsForm.OpenForm();
                    }

                    if (_itemsForm == null)
                        _owner.HandleDropDownClosed();
                }
                else if (_owner != null && !_owner.IsClosing)
                {
                    _itemsForm?.CloseForm();
                }
            }
        }
        #endregion
        #region Event
        /// <summary>
        /// Occurs when a <see cref="SplitButtonItem"/> is clicked.
        /// </summary>
        [C1Category("Action")]
        [C1Description("C1SplitButton.ItemClicked", "Occurs when a SplitButtonItem is clicked.")]
        public event EventHandler<ItemClickedEventArgs> ItemClicked;

        /// <summary>
        /// Raises the <see cref="ItemClicked"/> event.
        /// </summary>
        /// <param name="e">A <see cref="ItemClickedEventArgs"/> that contains the event data.</param>
        protected virtual void OnItemClicked(ItemClickedEventArgs e)
        {
            ItemClicked?.Invoke(this, e);
        }
        #endregion

        #region DropDownOpened/DropDownClosed
        /// <summary>
        /// Occurs after the dropdown is opened.
        /// </summary>
        [C1Category("Action")]
        [C1Description("C1DropDownControlBase.DropDownOpened", "Occurs after the dropdown is opened.")]
        public event EventHandler DropDownOpened;

        /// <summary>
        /// Raises the <see cref="DropDownOpened"/> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnDropDownOpened(EventArgs e)
        {
            DropDownOpened?.Invoke(this, e);
        }

        internal void OnDropDownOpened()
        {
            OnDropDownOpened(EventArgs.Empty);
        }


        /// <summary>
        /// Occurs when the dropdown has been closed.
        /// </summary>
        [C1Category("Action")]
        [C1Description("C1DropDownControlBase.DropDownClosed", "Occurs when the dropdown has been closed.")]
        public event EventHandler DropDownClosed;

        /// <summary>
        /// Raises the <see cref="DropDownClosed"/> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnDropDownClosed(EventArgs e)
        {
            DropDownClosed?.Invoke(this, e);
        }

        internal void OnDropDownClosed()
        {
            OnDropDownClosed(EventArgs.Empty);
        }

        #endregion

        #endregion

        #region Protected

        internal override s.ButtonElementBase ControlElement
        {
            get
            {
                if (_element == null)
                {
                    _element = new s.SplitButtonElement();
                }
                return _element;
            }
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            ApplyStyle();
        }

        #region OnKeyDown
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // && binds tighter than ||, so this matches F4 with no modifiers, or Alt+Down.
            if (e.Modifiers == Keys.None && e.KeyCode == Keys.F4
                || e.KeyCode == Keys.Down && e.Modifiers == Keys.Alt)
            {
                DroppedDown = true;
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
        #endregion

        #region GetPreferredSize
        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
        {
            if (AutoSize)
            {
                // The layout runs only when the element is dirty or the control was resized since
                // the last pass; otherwise the cached element size is returned.
                if (Element.IsDirty || !_size.Equals(Size))
                {
                    // Starting from MinimumSize lets the auto-size pass shrink the element as well
                    // as grow it.
                    Element.Size = MinimumSize;

                    ApplyStyle();

                    Element.SetDirty(true);
                    Element.Layout();

                    Element.AutoHeight = true;
                    Element.AutoWidth = true;
                    Element.SetDirty(true);
                    // With exactly two child elements, the width becomes the sum of their laid-out
                    // widths; for example, children 80 and 20 wide give an element 100 wide.
                    if (Element.Children.Count == 2)
                    {
                        Element.Children[0].Layout();
                        Element.Children[1].Layout();
                        Element.Width = Element.Children[0].Width + Element.Children[1].Width;
                    }
                    Element.Layout();

                    // GrowOnly keeps the control from shrinking: a control at 120x30 whose content
                    // measures 90x25 keeps an element size of 120x30.
                    if (this.AutoSizeMode == AutoSizeMode.GrowOnly)
                    {
                        if (this.Size.Width > Element.Width || this.Size.Height > Element.Height)
                        {
                            Element.Height = Math.Max(Element.Height, this.Size.Height);
                            Element.Width = Math.Max(Element.Width, this.Size.Width);

                            Element.SetDirty(true);
                            Element.Layout();
                        }
                    }
                    _size = Element.Size;
                }
                return Element.Size;
            }

            return base.GetPreferredSize(proposedSize);
        }
        #endregion
        #endregion

        #region Private

        #region EventsHandlers

        /// <summary>
        /// Handles the collection changes.
        /// </summary>
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    var newItems = e.NewItems;
                    if (newItems == null)
                    {
                        return;
                    }
                    // Cast throws InvalidCastException if an added item does not implement
                    // IInputElement.
                    newItems.Cast<IInputElement>().ToList().ForEach(x => { x.DropDownOwner = this; x.Parent = this; });
                    break;
                }
                case NotifyCollectionChangedAction.Remove:
                {
                    var oldItems = e.OldItems;
                    if (oldItems == null)
                    {
                        return;
                    }
                    oldItems.Cast<IInputElement>().ToList().ForEach(x => { x.DropDownOwner = null; x.Parent = null; });
                    break;
                }
                case NotifyCollectionChangedAction.Replace:
                {
                    var oldItems = e.OldItems;
                    if (oldItems != null)
                    {
                        oldItems.Cast<IInputElement>().ToList().ForEach(x => { x.DropDownOwner = null; x.Parent = null; });
                    }
                    var newItems = e.NewItems;
                    if (newItems == null)
                    {
                        return;
                    }
                    newItems.Cast<IInputElement>().ToList().ForEach(x => { x.DropDownOwner = this; x.Parent = this; });
                    break;
                }
                // ObservableCollection.Clear raises Reset with OldItems set to null, so old items
                // are detached here only when the arguments carry them; every item still in the
                // collection is re-attached.
                case NotifyCollectionChangedAction.Reset:
                {
                    var oldItems = e.OldItems;
                    if (oldItems != null)
                    {
                        oldItems.Cast<IInputElement>().ToList().ForEach(x => { x.DropDownOwner = null; x.Parent = null; });
                    }
                    Items.Cast<IInputElement>().ToList().ForEach(x => { x.DropDownOwner = this; x.Parent = this; });
                    break;
                }
                default:
                    break;
            }
        }

        private void OnElementClicked(object sender, EventArgs e)
        {
            // Clicking while the list is open closes it.
            if (DroppedDown)
            {
                DroppedDown = false;
            }
            // Click generates mouse down then Click. In these cases we show the popup. Click just after popup close should not show it
            else if (Math.Abs(DateTime.UtcNow.Ticks - _lastClosedOn) > 1500000)
            {
                DroppedDown = true;
            }
        }

        private void OnItemsImageListDisposed(object sender, EventArgs e)
        {
            // Goes through the property setter, which also removes the Disposed handler from the
            // list.
            ItemsImageList = null;
        }
        #endregion

        #region Form

        private void CreateForm()
        {
            _itemsForm = new si.SplitButtonItemsForm(this);
        }

        private void DisposeForm()
        {
            if (_itemsForm != null)
            {
                // The form is closed before it is disposed; the field keeps its reference
                // afterwards.
                _itemsForm.Close();
                _itemsForm.Dispose();
            }
        }

        private void OpenItemsForm()
        {
            // Items are passed in again on every open, so collection changes made while the popup
            // was closed are shown.
            _itemsForm.InitializeItems(Items);

            _element.IsDroppedDown = true;
            OnDropDownOpened(EventArgs.Empty);
        }
        #endregion

        #region Properties

        private bool IsItemsEmpty()
        {
            // Returns true for an empty collection, and also when every item is hidden or
            // disabled.
            return (Items.FirstOrDefault(x => x.Visible && x.Enabled) == null);
        }

        /// <summary>
        /// Returns the Form associated with the drop down items.
        /// </summary>
        internal si.SplitButtonItemsForm ItemsForm
        {
            // Null until the form has been created.
            get { return _itemsForm as si.SplitButtonItemsForm; }
        }

        /// <summary>
        /// Returns the element associated with the button.
        /// </summary>
        internal s.SplitButtonElement ButtonElement
        {
            get { return _element as s.SplitButtonElement; }
        }
        #endregion

        #endregion

        #region IDropDownOwner members

        /// <summary>
        /// No vertical gap between the button and the drop-down.
        /// </summary>
        int IDropDownOwner.GapHeight => 0;

        C1.Framework.DropDownAlignment IDropDownOwner.DropDownAlign => DropDownAlignment.Right;

        Control IDropDownOwner.HostControl => this;

        bool IDropDownOwner.IsRightToLeft => RightToLeft == RightToLeft.Yes;

        /// <summary>
        /// Backing flag read by the DroppedDown setter to skip a nested close request.
        /// </summary>
        bool IDropDownOwner.IsClosing { get; set; }

        IDropDownForm IDropDownOwner.DropDownForm => _itemsForm;

        bool IDropDownOwner.StickDropDownToSideBorder => false;

        void IDropDownOwner.CloseForm()
        {
            DroppedDown = false;
        }

        Control IDropDownOwner.GetFocusableControl()
        {
            return null;
        }

        /// <summary>
        /// Runs when the form reports it has closed: resets the element state, records the close
        /// time used by OnElementClicked, then raises DropDownClosed.
        /// </summary>
        void IDropDownOwner.HandleDropDownClosed()
        {
            _element.IsDroppedDown = false;
            _lastClosedOn = DateTime.UtcNow.Ticks;
            OnDropDownClosed(EventArgs.Empty);
        }

        void IDropDownOwner.HandleDropDownOpened() { }

        void IDropDownOwner.OnPostChanges(C1.Framework.Element sender) { }
        #endregion

        #region IDropDownOwnerEx members
        C1.Framework.Element IDropDownOwnerExtended.ContentElement => _element.GetElement();

        #endregion

        #region IDropDownItemsOwner

        /// <summary>
        /// The tooltip is created on first request and disposed in Dispose.
        /// </summary>
        InputToolTip IDropDownItemsOwner.Tooltip { get { return _toolTip ?? (_toolTip = new InputToolTip()); } }

        void IDropDownItemsOwner.HandleItemClicked(ItemClickedEventArgs e)
        {
            var form = FindForm();
            // The containing form receives the clicked item's DialogResult before ItemClicked
            // runs; a modally shown form closes when DialogResult is set to anything other than
            // None.
            if (form != null) { form.DialogResult = e.ClickedItem.DialogResult; }
            OnItemClicked(e);
        }

        int IDropDownItemsOwner.DeviceDpi => base.DeviceDpi;

        #endregion

        #region IInputElement

        bool IInputElement.ActInAutoFilter { get { return false; } }
        /// <summary>
        /// The button is always its own drop-down owner and has no parent; assignments to either
        /// are ignored.
        /// </summary>
        IDropDownItemsOwner IInputElement.DropDownOwner { get { return this; } set { } }
        IInputElement IInputElement.Parent { get { return null; } set { } }
        bool IInputElement.IsItemsEmpty { get { return IsItemsEmpty(); } }

        #endregion

        /// <summary>
        /// Provides the UI Automation representation for this button.
        /// </summary>
        protected override UiaControl CreateUiaControl() => new UiaSplitButtonControl(this);
    }
}
