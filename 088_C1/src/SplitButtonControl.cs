/*
 * A button control with an attached drop-down list of SplitButtonItem entries. Its Items
 * collection handler makes every added item point back to this control as both Owner and Parent,
 * so item clicks return through OnItemClicked2. A click on the model's drop-down part toggles
 * DroppedDown. Opening creates a SplitDropDownForm on first use, binds the current items to it,
 * and shows it only if some item is visible and enabled. When the form closes,
 * HandleDropDownClosed records the time so that a click arriving just afterwards does not reopen
 * it. GetPreferredSize sizes the control from its element's layout when AutoSize is on.
 */
using C1.Framework;
using C1.Util.Licensing;
using C1.Win.Input;
using C1.Win.Input.Base;
using C1.Win.Input.Localization;
using C1.Win.Input.Styles;
using C1.Win.Input.UIAutomation;
using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

#pragma warning disable 1591
#pragma warning disable 0108

[C1Description("C1SplitButton", "Represents a split button control.")]
[EditorBrowsable(EditorBrowsableState.Always)]
[ToolboxItem(true)]
[ToolboxBitmap(typeof(SplitButtonControl), "C1SplitButton.png")]
[Designer("C1.Win.Input.Design.C1SplitButtonDesigner")]
internal class SplitButtonControl : C1ButtonControl, ISplitButtonControl, IAutoSizeButton, IButtonControl, ISplitButtonDropDown, IDropDownOwner, IDropDownOwnerExtended, IUiaElementHost
{
	/// <summary>
	/// Initializes a new instance of the SplitButtonControl class.
	/// </summary>
	public SplitButtonControl()
		: base(new SplitButtonThemeProvider())
	{
        // Licensing is requested for this type and instance before any other setup in the
        // constructor.
        ProviderInfo2.RequestLicense(typeof(SplitButtonControl), this);
        // DroppedDown uses this IDropDownOwner view of the control for its IsClosing check and its
        // HandleDropDownClosed call.
        _owner = this;
        // _model is created by the Visual getter, so Visual must already have been read by this
        // point or this line throws; the handler toggles the drop-down on each DropDownClick.
        _model.DropDownClick += _OnModelCheckedChanged;
        Items.CollectionChanged += OnItemsCollectionChanged;
	}

	#region ** fields

	/// <summary>
	/// Holds both the styled panel returned by Visual and the drop-down state (IsDroppedDown,
	/// DropDownClick), so one object serves layout and drop-down handling.
	/// </summary>
	private IDropDownPart _model;
	/// <summary>
	/// Created on the first open; once disposed it is never recreated, because DroppedDown returns
	/// early for a disposed form.
	/// </summary>
	private ISplitDropDownForm _dropDownForm;
	/// <summary>
	/// Images that items resolve through their ImageIndex or ImageKey; cleared automatically when
	/// the list itself is disposed.
	/// </summary>
	private ImageList _itemsImageList;
    private readonly IDropDownOwner _owner;
    /// <summary>
    /// UTC ticks of the last close, one tick being 100 ns; _OnModelCheckedChanged compares against
    /// it.
    /// </summary>
    private long _timeClosed;
    /// <summary>
    /// Created lazily by ItemsContainer, so it stays null until first requested.
    /// </summary>
    private DropDownController _dropDownController;

    #endregion

    /// <summary>
    /// Returns at once if already disposed, then detaches the collection and model handlers before
    /// closing the form, so later events do not call back into a disposed control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (IsDisposed)
        {
            return;
        }

        if (disposing)
        {
            // Null-conditional because the controller exists only if ItemsContainer was ever read.
            _dropDownController?.Dispose();
            Items.CollectionChanged -= OnItemsCollectionChanged;
            _model.DropDownClick -= _OnModelCheckedChanged;
            DisposeDropDownForm();
        }

        base.Dispose(disposing);
    }

	#region ** extended properties

	#region ** Styles

	[C1Category("Appearance")]
	[C1Description("C1SplitButton.Styles", "The C1SplitButton styles.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public new SplitButtonStyles Styles
	{
		// Returns null if the current theme is not a SplitButtonStyles.
		get { return ThemeProvider.CurrentTheme as SplitButtonStyles; }
		set
		{
			// Reference check skips copying a theme onto itself; otherwise values are copied into
			// the existing theme object, so the getter keeps returning the same instance.
			if ((object)ThemeProvider.CurrentTheme != value)
			{
				ThemeProvider.CurrentTheme.Copy(value);
			}
		}
	}

    #endregion ** Styles

    #endregion ** extended properties

    #region overrides
    internal override StyledInputPanel Visual
    {
        get
        {
            // The element is built on first read and reused afterwards.
            if (_model == null)
            {
                _model = new SplitButtonElement2();
            }
            return (StyledInputPanel)_model;
        }
    }

    protected override void OnRightToLeftChanged(EventArgs e)
    {
        base.OnRightToLeftChanged(e);
        // Styles are reapplied after the direction changes so the element follows the new layout
        // direction.
        ApplyStyle();
    }

    /// <summary>
    /// Raises the KeyDown event.
    /// </summary>
    /// <param name="e">A KeyEventArgs that contains the event data.</param>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        // F4 without modifiers and Alt+Down each open the drop-down and mark the key handled;
        // base.OnKeyDown still runs in every case.
        if (e.Modifiers == Keys.None && e.KeyCode == Keys.F4)
        {
            DroppedDown = true;
            e.Handled = true;
        }
        if (e.Modifiers == Keys.Alt && e.KeyCode == Keys.Down)
        {
            DroppedDown = true;
            e.Handled = true;
        }
        base.OnKeyDown(e);
    }

    /// <summary>
    /// Element size from the last auto-size pass; a Size differing from it forces a new pass.
    /// </summary>
    private Size _prevSize;

    public override Size GetPreferredSize(Size proposedSize)
    {
        if (AutoSize)
        {
            // Recomputes only when the element is dirty or the control was resized since the last
            // pass; otherwise the cached element size is returned.
            if (Element.IsDirty || !_prevSize.Equals(Size))
            {

                // Layout starts from MinimumSize, so a size left over from an earlier pass does
                // not carry into the measurement.
                Element.Size = MinimumSize;

                ApplyStyle();

                Element.SetDirty(true, false);

                Element.Layout();

                Element.AutoHeight = true;
                Element.AutoWidth = true;
                Element.SetDirty(true, false);
                // With exactly two children, the width is their sum; for children 60 and 16 wide
                // the element becomes 76 wide.
                if (Element.Children.Count == 2)
                {
                    Element.Children[0].Layout();
                    Element.Children[1].Layout();
                    Element.Width = Element.Children[0].Width + Element.Children[1].Width;
                }

                Element.Layout();

                // GrowOnly never shrinks below the current size: current 100x30 and computed 76x24
                // give 100x30.
                if (AutoSizeMode == AutoSizeMode.GrowOnly)
                {
                    if (Size.Width > Element.Width || Size.Height > Element.Height)
                    {
                        Element.Height = Math.Max(Element.Height, Size.Height);
                        Element.Width = Math.Max(Element.Width, Size.Width);
                        Element.SetDirty(true, false);
                        Element.Layout();
                    }
                }

                _prevSize = Element.Size;
            }
            return Element.Size;
        }
        // With AutoSize off, sizing is left to the base class.
        return base.GetPreferredSize(proposedSize);
    }

    #endregion overrides

    #region event handlers
    /// <summary>
    /// Items added to the top-level collection get this control as both Owner and Parent; removed
    /// or replaced items get null. On Reset, whatever remains in Items is reassigned.
    /// </summary>
    private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                e.NewItems?.Cast<ISplitButtonDropDown>().ToList().ForEach(x =>
                {
                    x.Owner = this;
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
                    x.Owner = this;
                    x.Parent = this;
                });
                break;
            case NotifyCollectionChangedAction.Reset:
                e.OldItems?.Cast<ISplitButtonDropDown>().ToList().ForEach(x =>
                {
                    x.Owner = null;
                    x.Parent = null;
                });
                Items.Cast<ISplitButtonDropDown>().ToList().ForEach(x =>
                {
                    x.Owner = this;
                    x.Parent = this;
                });
                break;
        }
    }

    /// <summary>
    /// Closes if open; otherwise opens only if more than 1,500,000 ticks (150 ms) have passed since
    /// the last close. A close at time T followed by a click 100 ms later gives 1,000,000 ticks, so
    /// the drop-down stays closed.
    /// </summary>
    private void _OnModelCheckedChanged(object sender, EventArgs e)
    {
        if (DroppedDown)
        {
            DroppedDown = false;
        }
        else if (Math.Abs(DateTime.UtcNow.Ticks - _timeClosed) > 1500000)
        {
            DroppedDown = true;
        }
    }

    /// <summary>
    /// Drops the reference when the list is disposed; the setter also unhooks this handler.
    /// </summary>
    private void _ItemsImageList_Disposed(object sender, EventArgs e)
    {
        ItemsImageList = null;
    }

    #endregion event handlers

    #region ** IDropDownControl Members 

    int IDropDownOwner.GapHeight => 0;

    DropDownAlignment IDropDownOwner.DropDownAlign => DropDownAlignment.Right;

    Control IDropDownOwner.HostControl => this;

    /// <summary>
    /// Only RightToLeft.Yes counts; Inherit and No both report false.
    /// </summary>
    bool IDropDownOwner.IsRightToLeft => RightToLeft == RightToLeft.Yes;

    bool IDropDownOwner.IsClosing { get; set; }

    IDropDownForm IDropDownOwner.DropDownForm => _dropDownForm;

    /// <summary>
    /// False here, while SplitButtonItem returns true for its own nested drop-downs.
    /// </summary>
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
    /// Runs when the form closes; the timestamp written here feeds the reopen delay in
    /// _OnModelCheckedChanged.
    /// </summary>
    void IDropDownOwner.HandleDropDownClosed()
    {
        _model.IsDroppedDown = false;
        _timeClosed = DateTime.UtcNow.Ticks;
        OnDropDownClosed(EventArgs.Empty);
    }

    void IDropDownOwner.HandleDropDownOpened()
    {
    }

    void IDropDownOwner.OnPostChanges(C1.Framework.Element element)
    {
    }
    #endregion IDropDownControl Members

    #region ** IDropDownControlExtended members

    C1.Framework.Element IDropDownOwnerExtended.ContentElement => _model.GetElement();
    #endregion IDropDownControlExtended members

    #region ** split button members

    DropDownController ISplitButtonControl.ItemsContainer => _dropDownController ?? (_dropDownController = new DropDownController());

    /// <summary>
    /// As the root of the item tree, the control reports itself as Owner and no Parent; both
    /// setters ignore the value.
    /// </summary>
    bool ISplitButtonDropDown.HasItems => false;

    ISplitButtonControl ISplitButtonDropDown.Owner
    {
        get { return this; }
        set { }
    }

    ISplitButtonDropDown ISplitButtonDropDown.Parent
    {
        get { return null; }
        set { }
    }

    /// <summary>
    /// True when no item is both visible and enabled, the same test that keeps the form from
    /// opening.
    /// </summary>
    bool ISplitButtonDropDown.IsOpen => IsForceToHideDropDown;

    #endregion split button members

    #region C1SplitButton defined

    #region properties

    #region ** Items

    /// <summary>
	/// Gets the collection of SplitButtonItem components on this split button.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1SplitButton.Items", "The collection of SplitButtonItem components on this split button.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Editor("C1.Win.Design.DropDownItemsCollectionEditor", typeof(System.Drawing.Design.UITypeEditor))]
	public ObservableCollection<SplitButtonItem> Items { get; } = new ObservableCollection<SplitButtonItem>();

    /// <summary>
    /// Designer pattern: Items are serialized only when non-empty, and Reset clears them.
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

    #region ** ItemsImageList

    /// <summary>
	/// Gets or sets the ImageList to get the images to display in the drop down items.
	/// </summary>
	/// <remarks>
	/// You can assign an ImageList that contains a set of images to the ImageList property instead of to the Image property. 
	/// You can then reference an image in the ImageList using the index value. 
	/// This approach is particularly beneficial because it allows you to change images assigned to the Image property without recoding and rebuilding your application.
	/// <para>You should specify the index of the image or the key value in SplitButtonItem.ImageIndex or SplitButtonItem.ImageKey property.</para>
	/// </remarks>
	[C1Category("Appearance")]
	[C1Description("C1SplitButton.ItemsImageList", "The ImageList to get the images to display in the drop down items.")]
	[DefaultValue(null)]
	public ImageList ItemsImageList
	{
		get { return _itemsImageList; }
		set
		{
			// Moves the Disposed subscription from the old list to the new one, so only the
			// current list can clear this property.
			if (_itemsImageList != value)
			{
				if (_itemsImageList != null)
					_itemsImageList.Disposed -= _ItemsImageList_Disposed;

				_itemsImageList = value;

				if (_itemsImageList != null)
					_itemsImageList.Disposed += _ItemsImageList_Disposed;
			}
		}
	}

	#endregion ** ItemsImageList

	#region ** DroppedDown

	/// <summary>
	/// Gets or sets a value indicating whether the drop-down portion of the split button is currently displayed.
	/// </summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public bool DroppedDown
	{
		// True only while a form exists and is visible.
		get { return _dropDownForm != null && _dropDownForm.Visible; }
		set
		{
			if (value)
			{
				// A hidden control never opens; a disposed form also stops opening, since it is
				// not recreated.
				if (!Visible)
					return;

				if (_dropDownForm == null)
				    CreateDropDownForm();
				else
					if (_dropDownForm.IsDisposed)
					return;

			    // Binding runs before the visibility test, so with no usable item DropDownOpened
			    // and then DropDownClosed both fire and the form is never shown.
			    BindDropDownForm();

			    if (IsForceToHideDropDown)
			    {
			        _model.IsDroppedDown = false;
			        OnDropDownClosed(EventArgs.Empty);
			        return;
			    }

			    // Style and DPI are applied on each open, so theme or DPI changes since the last
			    // open take effect.
			    _dropDownForm.ApplyStyle(ThemeProvider.CurrentTheme, DeviceDpi);
			    _dropDownForm.OpenForm();

			    if (_dropDownForm == null)
			    {
			        _owner.HandleDropDownClosed();
			    }
			}
			else
			{
				// No close is requested while the owner's IsClosing flag is set.
				if (_owner != null && !_owner.IsClosing)
				{
					_dropDownForm?.CloseForm();
				}
			}
		}
	}

	#endregion ** DroppedDown

    #endregion properties

    #region events

    #region ** ItemClicked

    /// <summary>
	/// Occurs when a SplitButtonItem is clicked.
	/// </summary>
	[C1Category("Action")]
	[C1Description("C1SplitButton.ItemClicked", "Occurs when a SplitButtonItem is clicked.")]
	public event EventHandler<ItemClickedEventArgs> ItemClicked;

    void ISplitButtonControl.OnItemClicked2(ItemClickedEventArgs a)
    {
        // FindForm returns null when the control is not on a form; the DialogResult is then
        // skipped but ItemClicked is still raised.
        var f = FindForm();
        if (f != null)
        {
            f.DialogResult = a.ClickedItem.DialogResult;
        }
        OnItemClicked(a);
    }

    /// <summary>
	/// Raises the ItemClicked event.
	/// </summary>
	/// <param name="e">A ItemClickedEventArgs that contains the event data.</param>
	protected virtual void OnItemClicked(ItemClickedEventArgs e)
	{
		ItemClicked?.Invoke(this, e);
	}

	#endregion ** ItemClicked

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
	/// Occurs when the dropdown is closed.
	/// </summary>
	[C1Category("Action")]
	[C1Description("C1DropDownControlBase.DropDownClosed", "Occurs when the dropdown has been closed.")]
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

    #endregion events

    #region methods
    #region implementation to support logic

    #region c1dropdowncontrolbase methods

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
    /// Items are handed to the form on every open, so it always shows the current collection.
    /// </summary>
    private void BindDropDownForm()
    {
        _dropDownForm.SetItems(Items);
        _model.IsDroppedDown = true;
        OnDropDownOpened(EventArgs.Empty);
    }

    /// <summary>
    /// Also true for an empty Items collection.
    /// </summary>
    private bool IsForceToHideDropDown => Items.FirstOrDefault(x => x.Visible && x.Enabled) == null;

    #endregion c1dropdowncontrolbase methods

    #region c1dropdownitem methods
    /// <summary>
    /// Both return null if the field holds a different type.
    /// </summary>
    internal SplitDropDownForm TypedDropDownForm => _dropDownForm as SplitDropDownForm;
    internal SplitButtonElement2 TypedContentElement => _model as SplitButtonElement2;

    #endregion c1dropdownitem methods

    #endregion implementation to support logic

    #region implement IAccessibleProvider

    protected override UiaControl CreateUiaControl()
    {
        return new DropDownButtonProvider(this);
    }

    #endregion implement IAccessibleProvider

    #endregion methods

    #region layout

    /// <summary>
    /// Exposes the control's DPI to items, which pass it along when styling their own drop-down
    /// forms.
    /// </summary>
    int ISplitButtonControl.DeviceDpi => base.DeviceDpi;

    #endregion layout

    #endregion C1SplitButton defined
}
