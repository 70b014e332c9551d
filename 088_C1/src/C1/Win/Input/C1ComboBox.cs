namespace C1.Win.Input
{
  #region Imports

  using C1.Framework;
  using C1.Util;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.ComponentModel;
  using System.Drawing;
  using System.Linq;
  using System.Windows.Forms;

  using Localization;
  using Input.UIAutomation;
  using Styles;
  using Themes;
  using Win.Input.Base;
  using Win.Input.Base.Views;
  using C1CategoryAttribute = C1.Win.Input.Localization.C1CategoryAttribute;
  using C1DescriptionAttribute = C1.Win.Input.Localization.C1DescriptionAttribute;

  #endregion // Imports

  /// <summary>
  /// The C1ComboBox class that provides a simple way for user to select some item from the list of items specified.
  /// </summary>
  [C1Description("C1ComboBox", "Represents a Windows combobox control.")]
  [System.ComponentModel.ToolboxItem(true)]
  [ToolboxBitmap(typeof(C1ComboBox), "C1ComboBox.png")]
  [Designer("C1.Win.Input.Design.C1ComboBoxDesigner")]
  internal class C1ComboBox : C1DropDownEditorBase, IComboBox, IDropDownEditorBase, IDropDownControlBase, IComboBoxItemsOwner, IAutoSuggestBox, IInputEditor, IEmbeddedEditor, ITranslatable, IComboBoxEditor, IComboBoxSource
  {
    #region Fields

    private ImageList _itemsImageList;
    private object _items;
    private BindingSource _dataSource;
    private ComboBoxItem _selectedItem;
    private readonly IDropDownEditorViewBase _view;
    private readonly IValueSetter _internalTemplate;
    private IComboBoxPopup _dropDownForm;
    private int _maxDropDownItems;
    private AutoCompleteStringCollection _autoCompleteCustomItems;
    private readonly AutoSuggestController _findHelper;
    private readonly TypeAheadSearch _keySearch;
    private string _itemDisplayMember = string.Empty;
    private string _itemValueMember = string.Empty;
    private int _defaultSelectedIndex = -1;
    private List<ComboBoxItem> _items2 = new List<ComboBoxItem>();

    #endregion // Fields

    #region Constructors & Dispose

    /// <summary>
    /// Creates a new instance of the <see cref="C1ComboBox"/> control.
    /// </summary>
    public C1ComboBox() : 
      base(new ComboBoxThemeProvider())
    {
      C1.Util.Licensing.ProviderInfo2.RequestLicense(typeof (C1ComboBox), this);

      Items = new ComboBoxItemCollection(this);
      Items.CollectionChanged += Items_CollectionChanged;

      _view = new ComboEditorView(null);
      InitilizeView(_view);
      _internalTemplate = (IValueSetter)HostedTextBox;
      ApplyStyle();
      _findHelper = new AutoSuggestController(this);

      _keySearch = new TypeAheadSearch(this);
    }

    /// <summary>
    /// Releases the unmanaged resources used by this object and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">Value indicating whether to dispose managed resources.</param>
    protected override void Dispose(bool disposing)
    {
      if (IsDisposed) return;
      if (disposing)
      {
        Items.CollectionChanged -= Items_CollectionChanged;
        _keySearch.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion Constructors & Dispose

    #region Event handlers
    // Handles the CollectionChangeEventArgs event of the AutoCompleteCustomSource control.
    private void AutoCompleteCustomSource_CollectionChanged(object sender, CollectionChangeEventArgs e)
    {
      UpdateItemsFromAutoCompleteCustomSource();
    }
    // Handles the ItemTooltipShowing event of the content provider control.
    private void ContentTooltipProviderTooltipShowing(object sender, ItemTooltipShowingEventArgs e)
    {
      OnTooltipShowing(e);
    }
    // Handles the CollectionChanged event of the Items control.
    private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Remove:
        case NotifyCollectionChangedAction.Reset:
          {
            // Clears the selection when the removed range covers the selected index. The range
            // check uses OldItems.Count + OldStartingIndex as an inclusive end, so the index just
            // after the removed block also clears. A Reset always clears the selection.
            if (e.Action == NotifyCollectionChangedAction.Reset ||
                _defaultSelectedIndex == e.OldStartingIndex ||
                (e.OldItems != null && _defaultSelectedIndex >= e.OldStartingIndex &&
                 _defaultSelectedIndex <= (e.OldItems.Count + e.OldStartingIndex)))
            {
              SelectedIndex = -1;
            }
            // The ListItems auto-complete strings mirror Items, so they are rebuilt on every
            // change, not just removals.
            UpdateAutoCompleteCustomStrings();
          }
          break;
        default:
          UpdateAutoCompleteCustomStrings();
          break;
      }
    }
    // Handles the ListChanged event of the ItemsDataSource control.
    private void ItemsDataSource_ListChanged(object sender, ListChangedEventArgs e)
    {
      SetItemsDataSource(_dataSource, -1);
    }
    // Handles the PositionChanged event of the Items control.
    private void Items_PositionChanged(object sender, EventArgs e)
    {
    }
    // Handles the Disposed event of the ItemsImageList control.
    private void ItemsImageList_Disposed(object sender, EventArgs e)
    {
      // Forgets the image list once it is disposed, so a disposed list is never kept.
      ItemsImageList = null;
    }
    #endregion // Event handlers

    #region Properties

    /// <summary>
    /// Gets or sets the height of an item in the control.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("C1ComboBox.ItemHeight", "The height of an item in the C1ComboBox control.")]
    [DefaultValue(-1)]
    public int ItemHeight { get; set; } = -1;

    /// <summary>
    /// Gets or sets the C1ComboBox styles.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("C1ComboBox.Styles", "The C1ComboBox styles.")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public ComboBoxStyles Styles
    {
      get { return ThemeProvider.CurrentTheme as ComboBoxStyles; }
      set
      {
        if (ThemeProvider.CurrentTheme != value)
          ThemeProvider.CurrentTheme.Copy(value);
      }
    }

    /// <summary>
    /// Initializes the control with specified value and attributes.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="attrs">The attributes.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Initialize(Object value, IDictionary attrs)
    {
      // Embedded editors draw no border of their own. The colors and font come from the attrs
      // dictionary and are cast, so a value of the wrong type throws.
      this.Styles.Border = Thickness.Empty;

      if (attrs.Contains("BackColor"))
        this.Styles.Default.BackColor = (Color)attrs["BackColor"];
      if (attrs.Contains("ForeColor"))
        this.Styles.Default.ForeColor = (Color)attrs["ForeColor"];
      if (attrs.Contains("Font"))
        this.Styles.Font = (Font)attrs["Font"];
      if (attrs.Contains("TranslateValue"))
        TranslateValue = (bool)attrs["TranslateValue"];

      base.Initialize(value, attrs);
    }

    BaseStyle IInputEditor.GetStyles()
    {
      return Styles;
    }

    /// <summary>
    /// Gets or sets the search method used in auto-suggest mode.
    /// </summary>
    [DefaultValue(AutoSuggestMode.Default)]
    [C1Category("Behavior")]
    [C1Description("C1ComboBox.AutoSuggestMode", "The search method used in auto-suggest mode.")]
    public AutoSuggestMode AutoSuggestMode { get; set; }

    /// <summary>
    /// Gets or sets the ImageList to get the images to display in the combobox items.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("C1ComboBox.ItemsImageList", "The ImageList to get the images to display in the combobox items.")]
    [DefaultValue(null)]
    public ImageList ItemsImageList
    {
      get { return _itemsImageList; }
      set
      {
        if (_itemsImageList != value)
        {
          if (_itemsImageList != null)
            _itemsImageList.Disposed -= ItemsImageList_Disposed;

          _itemsImageList = value;

          if (_itemsImageList != null)
            _itemsImageList.Disposed += ItemsImageList_Disposed;
        }
      }
    }

    /// <summary>
    /// Gets a collection containing the items in the control.
    /// </summary>
    [C1Category("Data")]
    [C1Description("C1ComboBox.Items", "The collection of the items contained in this C1ComboBox control.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public ComboBoxItemCollection Items
    {
      get;
    }
    /// <summary>
    /// Gets whether the Items object has been persisted.
    /// </summary>
    /// <returns></returns>
    protected bool ShouldSerializeItems()
    {
      return (Items.Count > 0);
    }
    /// <summary>
    /// Resets the Items collection to empty.
    /// </summary>
    protected void ResetItems()
    {
      Items.Clear();
    }

    /// <summary>
    /// Gets or sets the data source for items of this control.
    /// </summary>
    [C1Category("Data")]
    [C1Description("C1ComboBox.ItemsDataSource", "The data source for items of this C1ComboBox control.")]
    [AttributeProvider(typeof(IListSource))]
    [DefaultValue(null)]
    public Object ItemsDataSource
    {
      get { return _items; }
      set
      {
        if (_items != value)
        {
          _items = value;
          SetItemsDataSource(_items, -1);
        }
      }
    }

    /// <summary>
    /// Gets or sets the property to display items for this control.
    /// </summary>
    [C1Category("Data")]
    [C1Description("C1ComboBox.ItemsDisplayMember", "The property to display items for this C1ComboBox control.")]
    [DefaultValue("")]
    public string ItemsDisplayMember
    {
      get { return _itemDisplayMember; }
      set
      {
        if (_itemDisplayMember != value)
        {
          // Null is stored as an empty string, so the getter never returns null.
          if (string.IsNullOrEmpty(value))
            _itemDisplayMember = string.Empty;
          else
            _itemDisplayMember = value;

          SetItemsDataSource(ItemsDataSource, -1);
        }
      }
    }

    /// <summary>
    /// Gets or sets a value specifying the path of the property to use as the actual value for the items in this control.
    /// </summary>
    [C1Category("Data")]
    [C1Description("C1ComboBox.ItemsValueMember", "The path of the property to use as the actual value for the items in the C1ComboBox control.")]
    [DefaultValue("")]
    public string ItemsValueMember
    {
      get { return _itemValueMember; }
      set
      {
        if (_itemValueMember != value)
        {
          if (string.IsNullOrEmpty(value))
            _itemValueMember = string.Empty;
          else
            _itemValueMember = value;
        }

        // Unlike ItemsDisplayMember, the items are reloaded here even when the value did not
        // change.
        SetItemsDataSource(ItemsDataSource, -1);
      }
    }

    /// <summary>
    /// Gets or sets the currently selected item in the control.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ComboBoxItem SelectedItem
    {
      get
      {
        return _selectedItem;
      }
      set
      {
        if (_selectedItem != value)
        {
          _selectedItem = value;
          // During a custom-source search the form shows its own string items, so the highlighted
          // row is found by matching DisplayText, not by reference.
          if (IsCustomSourceSearching && _selectedItem != null)
            _dropDownForm.CurrentItem = _items2.FirstOrDefault(x => x.DisplayText == _selectedItem.DisplayText);
          else if (DroppedDown)
            _dropDownForm.CurrentItem = _selectedItem;
          UpdateEditorValues();
          UpdateIcon();
          OnSelectedItemChanged(EventArgs.Empty);
        }
        // Runs even when the item did not change, keeping SelectedIndex in step with the item's
        // position. An item not in Items gives -1, and the SelectedIndex setter then clears
        // _selectedItem.
        SelectedIndex = Items.IndexOf(_selectedItem);
      }
    }

    /// <summary>
    /// Gets or sets the value of the currently selected item in the control.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object SelectedValue
    {
      get
      {
        return SelectedItem?.Value;
      }
      set
      {
        // Matches by reference first, then by Equals. A null value only matches an item whose
        // Value is also null.
        var newItem = Items.FirstOrDefault(x => x.Value == value || x.Value != null && x.Value.Equals(value));
        if (newItem == null)
          throw new ArgumentOutOfRangeException(Strings.ExceptionMessages.ValueNotFoundInItems);

        SelectedItem = newItem;
      }
    }

    /// <summary>
    /// Gets or sets the index specifying the currently selected item.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int SelectedIndex
    {
      get
      {
        return _defaultSelectedIndex;
      }
      set
      {
        if (_defaultSelectedIndex != value)
        {
          _defaultSelectedIndex = value;
          if (_defaultSelectedIndex == -1)
          {
            // Sets the field, not the property, so no SelectedItemChanged is raised and the editor
            // value and icon are left as they are.
            _selectedItem = null;
          }
          else
          {
            // Goes through the SelectedItem setter, which updates the editor value and icon and
            // raises SelectedItemChanged before SelectedIndexChanged. An index outside Items
            // throws from the indexer after _defaultSelectedIndex has already been stored.
            SelectedItem = Items[_defaultSelectedIndex];
          }
          OnSelectedIndexChanged(EventArgs.Empty);
          _findHelper.MoveCaretToEnd();
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the control should spin to the start when it reaches the end and vice versa.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("C1ComboBox.AllowSpinLoop", "Determines whether the spinner moves to the first item when it reaches the last, or to the last when it reaches the first.")]
    [DefaultValue(false)]
    public bool AllowSpinLoop { get; set; }

    /// <summary>
    /// Gets or sets the maximum number of items to be shown in the drop-down portion of the control.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("C1ComboBox.MaxDropDownItems", "The maximum number of items to be shown in the drop-down portion of the C1ComboBox.")]
    [DefaultValue(0)]
    public int MaxDropDownItems
    {
      get
      {
        return _maxDropDownItems;
      }
      set
      {
        // Accepted range is 0 to 100 inclusive; anything else throws and the old value is kept.
        if (value < 0 || value > 100)
        {
          throw new ArgumentOutOfRangeException(
              nameof(MaxDropDownItems),
              string.Format(
                  Strings.ExceptionMessages.WrongMaxDropDownItems,
                  value));
        }
        _maxDropDownItems = value;
      }
    }

    /// <summary>
    /// Gets or sets combo box item mode.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("C1ComboBox.ItemMode", "The C1ComboBox item mode.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(ComboBoxItemMode.Default)]
    public ComboBoxItemMode ItemMode { get; set; }

    /// <summary>
    /// Gets or sets HTML pattern.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("C1ComboBox.HtmlPattern", "The pattern to build HTML representation of C1ComboBox control items.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue("<div>{Text}</div>")]
    public string HtmlPattern { get; set; } = "<div>{Text}</div>";

    /// <summary>
    /// Gets or sets the value indicating whether a tooltip is displayed for the highlighted drop-down list item.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("C1ComboBox.ShowTooltip", "Indicates whether the C1ComboBox displays a tooltip for the highlighted drop-down list item or not.")]
    [DefaultValue(false)]
    public bool ShowTooltip { get; set; }

    /// <summary>
    /// Gets or sets the value that can be set to <c>true</c> if you want the <see cref="Value"/> property is translated
    /// into the <see cref="Text"/> property using the value of <see cref="C1.Win.Input.ComboBoxItem.DisplayText"/> property.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("C1ComboBox.TranslateValue", "The value indicating that the C1ComboBox.Value property should be translated to the Text property using the ComboBoxItem.DisplayText property.")]
    [DefaultValue(true)]
    public bool TranslateValue { get; set; } = true;

    #endregion // Properties

    #region Methods

    /// <summary>
    /// Sets items' data source for the control.
    /// </summary>
    /// <param name="dataSource">The source of data to load items. The following types are supported (including their successors): <see cref="BindingSource"/>, <see cref="IList"/>, <see cref="IListSource"/>, <see cref="IEnumerable"/>.</param>
    /// <param name="selectedIndex">The index of selected item.</param>
    /// <seealso cref="Items"/>
    public void SetItemsDataSource(object dataSource, int selectedIndex = -1)
    {
      // Only a BindingSource is subscribed to, so list and position changes reach the control only
      // for that type. Any other source is read once, and a later change needs a new assignment.
      if (dataSource != _dataSource)
      {
        if (_dataSource != null)
        {
          _dataSource.ListChanged -= ItemsDataSource_ListChanged;
          _dataSource.PositionChanged -= Items_PositionChanged;
        }

        var bindingSource = dataSource as BindingSource;
        if (bindingSource == null)
        {
          _dataSource = null;
        }
        else
        {
          _dataSource = bindingSource;
          _dataSource.ListChanged += ItemsDataSource_ListChanged;
          _dataSource.PositionChanged += Items_PositionChanged;
        }
      }

      // The checks run in a fixed order: enum Type, IList, IListSource, then IEnumerable. A
      // DataTable is not an IList, so its IListSource view is used. A string is IEnumerable and
      // would load one item per character.
      if (dataSource == null)
      {
        SetItemsDataSource(null);
      }
      else
      {
        var type = dataSource as Type;
        if (type != null && type.IsEnum)
        {
          // An enum Type loads one item per enum value.
          SetItemsDataSource(Enum.GetValues(type));
          SelectedIndex = selectedIndex;
          return;
        }

        var list = dataSource as IList;
        if (list != null)
        {
          SetItemsDataSource(list);
          SelectedIndex = selectedIndex;
          return;
        }

        var listSource = dataSource as IListSource;
        if (listSource != null)
        {
          SetItemsDataSource(listSource.GetList());
          SelectedIndex = selectedIndex;
          return;
        }

        var enumerable = dataSource as IEnumerable;
        if (enumerable != null)
        {
          SetItemsDataSource(enumerable);
        }
      }
      SelectedIndex = selectedIndex;
    }
    #endregion // Methods

    #region Events
    /// <summary>
    /// Occurs before a tooltip is displayed for a highlighted drop-down list item.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("C1ComboBox.TooltipShowing", "Occurs before a tooltip is displayed for a highlighted drop-down list item.")]
    public event EventHandler<ItemTooltipShowingEventArgs> TooltipShowing;
    /// <summary>
    /// Raises the <see cref="TooltipShowing"/> event.
    /// </summary>
    /// <param name="e">A <see cref="ItemTooltipShowingEventArgs"/> that contains the event data.</param>
    protected virtual void OnTooltipShowing(ItemTooltipShowingEventArgs e)
    {
      TooltipShowing?.Invoke(this, e);
    }

    /// <summary>
    /// Occurs when the <see cref="SelectedItem"/> property is changed.
    /// </summary>
    [C1Category("Property Changed")]
    [C1Description("C1ComboBox.SelectedItemChanged", "Occurs when the SelectedItem property changes.")]
    public event EventHandler SelectedItemChanged;
    /// <summary>
    /// Raises the <see cref="SelectedItemChanged"/> event.
    /// </summary>
    /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
    protected virtual void OnSelectedItemChanged(EventArgs e)
    {
      SelectedItemChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Occurs when the <see cref="SelectedIndex"/> property is changed.
    /// </summary>
    [C1Category("Property Changed")]
    [C1Description("C1ComboBox.SelectedIndexChanged", "Occurs when the SelectedIndex property changes.")]
    public event EventHandler SelectedIndexChanged;
    /// <summary>
    /// Raises the <see cref="SelectedIndexChanged"/> event.
    /// </summary>
    /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
    protected virtual void OnSelectedIndexChanged(EventArgs e)
    {
      SelectedIndexChanged?.Invoke(this, e);
    }
    #endregion // Events

    #region IComboBoxItemsOwner

    bool IComboBoxItemsOwner.IsRightToLeft => RightToLeft == RightToLeft.Yes;

    string IComboBoxItemsOwner.GetItemFormat()
    {
      if (ItemMode == ComboBoxItemMode.HtmlPattern)
      {
        // Turns the {Text} placeholder into a format slot. Example: "<div>{Text}</div>" becomes
        // "<div>{0}</div>".
        return HtmlPattern.Replace("{Text}", "{0}");
      }
      return "{0}";
    }

    List<ComboBoxItem> IComboBoxItemsOwner.GetItems()
    {
      return GetAutoCompleteItems(_findHelper.IsSuggesting, AutoCompleteSource == AutoCompleteSource.CustomSource);
    }

    #endregion // IComboBoxItemsOwner

    #region IAutoSuggestBox Implementations

    bool IAutoSuggestBox.IsEditable => EditorCore.IsImeCharComposition;

    int IAutoSuggestBox.CharacterCount => AutoCompleteSource == AutoCompleteSource.CustomSource ?
        AutoCompleteCustomSource.Count :
        Items.Count;

    bool IAutoSuggestBox.HideSelection { get => HostedTextBox.HideSelection; set => HostedTextBox.HideSelection = value; }
    int IAutoSuggestBox.GetCaretIndex() => _dropDownForm.GetSelectedIndex();
    void IAutoSuggestBox.UpdateSuggestions(AutoSuggestMode mode, string searchText)
    {
      if (_dropDownForm == null)
      {
        CreateDropDownForm();
      }
      _dropDownForm.UpdateSuggestion(mode, searchText);
    }

    string IAutoSuggestBox.GetSuggestion(int index)
    {
      string result;
      if (AutoCompleteSource == AutoCompleteSource.CustomSource)
      {
        result = AutoCompleteCustomSource[index];
      }
      else
      {
        result = Items[index].PlainText;
      }
      return result;
    }

    void IAutoSuggestBox.ApplyCompletion(string text)
    {
      _internalTemplate.SetKey(text);
    }

    #endregion IAutoSuggestBox Implementations

    /// <summary>
    /// Gets a value whether the control text can be set.
    /// </summary>
    bool ITranslatable.AllowsNull
    {
      get
      {
        if (SelectedItem != null && _internalTemplate.Accepts(SelectedItem.Value))
        {
          return true;
        }
        if (!ValueHelper.IsNullOrDBNull(Value) && (Items.FirstOrDefault(x => Value.Equals(x.Value)) != null))
        {
          return true;
        }
        return false;
      }
    }

    /// <summary>
    /// Gets the text in the combobox
    /// </summary>
    /// <returns>The text in the combobox</returns>
    string ITranslatable.GetDisplayValue()
    {
      if (SelectedItem != null && _internalTemplate.Accepts(SelectedItem.Value))
      {
        return SelectedItem.DisplayText;
      }
      if (!ValueHelper.IsNullOrDBNull(Value))
      {
        return Items.FirstOrDefault(x => Value.Equals(x.Value))?.DisplayText;
      }
      return string.Empty;
    }

    AutoSuggestController ITranslatable.ValueTranslator => _findHelper;

    private AutoCompleteStringCollection _autoCompleteCustomSource;
    /// <summary>
    /// Gets or sets a custom <see cref="AutoCompleteStringCollection"/> to use when the <see cref="AutoCompleteSource"/> property is set to <see cref="AutoCompleteSource.CustomSource"/>.
    /// </summary>
    [C1Description("C1TextBox.AutoCompleteCustomSource", "A custom StringCollection to use when the AutoCompleteSource property is set to CustomSource.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design.Core", typeof(System.Drawing.Design.UITypeEditor))]
    public override AutoCompleteStringCollection AutoCompleteCustomSource
    {
      get
      {
        // Created on first read and hooked once, so reading the property never returns null.
        if (_autoCompleteCustomSource == null)
        {
          _autoCompleteCustomSource = new AutoCompleteStringCollection();
          _autoCompleteCustomSource.CollectionChanged += AutoCompleteCustomSource_CollectionChanged;
        }
        return _autoCompleteCustomSource;
      }
      set
      {
        if (_autoCompleteCustomSource != value)
        {
          if (_autoCompleteCustomSource != null)
          {
            _autoCompleteCustomSource.CollectionChanged -= AutoCompleteCustomSource_CollectionChanged;
          }
          _autoCompleteCustomSource = value;
          // _items2 is rebuilt before the change event is hooked, so it already matches the new
          // collection when later changes arrive.
          UpdateItemsFromAutoCompleteCustomSource();
          if (_autoCompleteCustomSource != null)
          {
            _autoCompleteCustomSource.CollectionChanged += AutoCompleteCustomSource_CollectionChanged;
          }
          UpdateAutoCompleteCustomStrings();
        }
      }
    }

    private bool _useFormItmesAagregator;

    /// <summary>
    /// Gets or sets a value specifying the source of complete strings used for automatic completion.
    /// </summary>
    [C1Description("C1TextBox.AutoCompleteSource", "Specifies the source of complete strings used for automatic completion.")]
    [DefaultValue(AutoCompleteSource.None)]
    public override AutoCompleteSource AutoCompleteSource
    {
      get
      {
        if (_useFormItmesAagregator)
        {
          return AutoCompleteSource.ListItems;
        }
        else
        {
          return base.AutoCompleteSource;
        }
      }
      set
      {
        // ListItems is emulated: the base is given CustomSource and is fed strings taken from
        // Items. The flag makes the getter report ListItems again.
        if (value == AutoCompleteSource.ListItems)
        {
          _useFormItmesAagregator = true;
          base.AutoCompleteSource = AutoCompleteSource.CustomSource;
        }
        else
        {
          _useFormItmesAagregator = false;
          base.AutoCompleteSource = value;
        }
        UpdateAutoCompleteCustomStrings();
      }
    }

    private AutoCompleteMode _autoCompleteMode;
    /// <summary>
    /// Gets or sets a value specifying an option that controls how automatic completion works for the control.
    /// </summary>
    [C1Description("C1DropDownTextControlBase.AutoCompleteMode", "An option that controls how automatic completion works for the control.")]
    [DefaultValue(AutoCompleteMode.None)]
    public override AutoCompleteMode AutoCompleteMode
    {
      get
      {
        return _autoCompleteMode;
      }
      set
      {
        _autoCompleteMode = value;
        // The base auto-completion is always kept at None; the chosen mode is only stored here,
        // and completion is done through the drop-down search.
        base.AutoCompleteMode = AutoCompleteMode.None;
      }
    }

    /// <summary>
    /// Destroys the DropDownForm control.
    /// </summary>
    protected override void DestroyForm()
    {
      if (_dropDownForm != null)
        _dropDownForm.ItemTooltipShowing -= ContentTooltipProviderTooltipShowing;

      base.DestroyForm();
    }

    /// <summary>
    /// Raises the DropDownClicked event.
    /// </summary>
    protected override void DropDownClicked()
    {
      // In DropDownList style the button click is ignored here; OnClick opens the list instead, so
      // a click anywhere on the control opens it.
      if (DropDownStyle != DropDownStyle.DropDownList)
      {
        base.DropDownClicked();
      }
    }

    /// <summary>
    /// Raises the DropDownOpened event.
    /// </summary>
    /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnDropDownOpened(EventArgs e)
    {
      base.OnDropDownOpened(e);
      if (!_findHelper.IsSuggesting)
      {
        // On opening, the selection is taken again from the current Text, so the list highlights
        // the item that matches what is shown.
        if (!TryUpdateSelectedIndex())
          SelectedIndex = -1;
        _dropDownForm.CurrentItem = SelectedItem;
        if (SelectedItem != null)
          _dropDownForm.AddItem(SelectedItem);
      }
    }

    /// <summary>
    /// Processes post changes to the elements and decides how tree is updated.
    /// </summary>
    /// <param name="clickedElement">The clicked element.</param>
    protected override void OnPostChanges(Element clickedElement)
    {
      var itemElement = clickedElement as IPopupContent;
      if (itemElement != null)
      {
        SetSelectedItem(itemElement.GetComboBoxItem());
        EditorCore.UpdateSelection();
      }
    }

    /// <summary>
    /// Shows the drop down form.
    /// </summary>
    protected override void DropDownFormOpening()
    {
      // An empty list never opens, and Init runs before the base shows the form.
      if (Items.Count > 0)
      {
        _dropDownForm.ResetSuggestions();
        base.DropDownFormOpening();
      }
    }

    /// <summary>
    /// Creates the DropDownForm control.
    /// </summary>
    /// <returns>The drop-down form.</returns>
    protected override IDropDownForm CreateDropDownForm()
    {
      _dropDownForm = new ComboDropDownForm(this, this, this);
      _dropDownForm.ItemTooltipShowing += ContentTooltipProviderTooltipShowing;
      return _dropDownForm;
    }

    internal ComboDropDownForm ComboBoxDropDownForm => _dropDownForm as ComboDropDownForm;

    /// <summary>
    /// Updates an icon which shows at the right side of the textbox.
    /// </summary>
    protected override void UpdateIcon()
    {
      if (SelectedItem != null)
      {
        // HTML items use an image rendered by the drop-down form, which is created here if needed.
        // If no image comes back, the icon is left unchanged.
        if (ItemMode == ComboBoxItemMode.Html || ItemMode == ComboBoxItemMode.HtmlPattern)
        {
          if (_dropDownForm == null)
          {
            CreateDropDownForm();
          }

          var image = _dropDownForm.GetItemImage(_selectedItem);
          if (image != null)
          {
            _view.Icon = new C1BitmapIcon { Source = image, Size = DefaultIconSize };
            return;
          }
        }
        else
        {
          _view.Icon = SelectedItem.Icon;
          return;
        }
      }
      else
      {
        base.UpdateIcon();
      }
    }

    /// <summary>
    /// Raises the <see cref="Control.TextChanged"/> event.
    /// </summary>
    /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnTextChanged(EventArgs e)
    {
      // A Text with no matching item clears the selection, but only when TranslateValue is set.
      if (TranslateValue && !TryUpdateSelectedIndex())
      {
        SelectedIndex = -1;
      }
      base.OnTextChanged(e);
      if (!_findHelper.IsSuggesting && DroppedDown && SelectedIndex > -1)
      {
        // When the typed text no longer matches the selected item, the highlight in the open list
        // is removed.
        if (SelectedItem?.DisplayText?.ToString() != Text)
          _dropDownForm.CurrentItem = null;
      }
      _findHelper.ApplyPendingOpen();
    }
    /// <summary>
    /// Raises the <see cref="C1DropDownEditorBase.ValueChanged"/> event.
    /// </summary>
    /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnValueChanged(EventArgs e)
    {
      base.OnValueChanged(e);
      // While the drop-down search is running, a value change does not reselect, so the typed
      // search text is not replaced.
      if (!_findHelper.IsSuggesting &&
           !TryUpdateSelectedIndex())
      {
        SelectedIndex = -1;
      }
    }
    /// <summary>
    /// Raises the <see cref="Control.Click"/> event.
    /// </summary>
    /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnClick(EventArgs e)
    {
      base.OnClick(e);
      if (DropDownStyle == DropDownStyle.DropDownList)
        base.DropDownClicked();
    }

    /// <summary>
    /// Raises the <see cref="Control.MouseWheel"/> event.
    /// </summary>
    /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnMouseWheel(MouseEventArgs e)
    {
      base.OnMouseWheel(e);
      var handledEvent = e as HandledMouseEventArgs;
      // Skips wheel events already handled elsewhere. Wheel up selects the previous item and wheel
      // down the next one, and only when the box is editable and the list is closed.
      if (handledEvent != null && handledEvent.Handled) return;
      if (!HostedTextBox.ReadOnly && !DroppedDown)
      {
        if (e.Delta > 0)
        {
          MoveToPrevious();
          if (handledEvent != null)
            handledEvent.Handled = true;
        }
        else
        {
          MoveToNext();
          if (handledEvent != null)
            handledEvent.Handled = true;
        }
      }
    }
    /// <summary>
    /// Raises the <see cref="Control.KeyDown"/> event..
    /// </summary>
    /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.Handled)
      {
        base.OnKeyDown(e);
        return;
      }

      switch (e.KeyCode)
      {
        case Keys.Escape:
          {
            // Escape writes the selected item's value back to the editor, undoing text typed since
            // the selection.
            if (_selectedItem != null)
              UpdateEditorValues();
            if (DroppedDown)
            {
              DroppedDown = false;
              e.Handled = true;
            }
          }
          break;
        case Keys.Enter:
          {
            if (DroppedDown)
            {
              // Enter keeps the current selection when no row is highlighted.
              if (_dropDownForm.CurrentItem != null)
              {
                SetSelectedItem(_dropDownForm.CurrentItem);
              }

              DroppedDown = false;
              e.Handled = true;
            }
          }
          break;
        case Keys.F4:
          {
            if (DroppedDown)
            {
              // F4 commits the highlighted row before closing. A null row goes to SetSelectedItem
              // and clears the selection.
              SetSelectedItem(_dropDownForm.CurrentItem);
            }

            DroppedDown = !DroppedDown;
            if (!DroppedDown && _selectedItem != null)
              UpdateEditorValues();
            e.Handled = true;
          }
          break;
        case Keys.Down:
          e.Handled = MoveToNext();
          break;
        case Keys.PageDown:
          e.Handled = MoveToLast();
          break;
        case Keys.Up:
          e.Handled = MoveToPrevious();
          break;
        case Keys.PageUp:
          e.Handled = MoveToFirst();
          break;
        default:
          {
            // In DropDownList style any other key opens the list and jumps to the item that key
            // finds.
            if (DropDownStyle == DropDownStyle.DropDownList)
            {
              if (!DroppedDown)
                DroppedDown = true;

              e.Handled = FindItem(e.KeyCode);
            }
          }
          break;
      }
      base.OnKeyDown(e);
    }

    /// <summary>
    /// Raises the DropDownClosed event.
    /// </summary>
    /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnDropDownClosed(EventArgs e)
    {
      base.OnDropDownClosed(e);
      _findHelper.ResetSuggesting();
    }

    /// <summary>
    /// Applies current style to the C1ComboBox control.
    /// </summary>
    protected override void ApplyStyle()
    {
      // The form elements are reset before the base style is applied, and the new theme and DPI
      // are given to the form last.
      _dropDownForm?.ClearItems();
      base.ApplyStyle();

      if (AutoSize)
        Height = GetPreferredSize(Size).Height;

      _dropDownForm?.ApplyStyle(ThemeProvider.CurrentTheme, DeviceDpi);
    }

    #region Private methods

    private bool IsCustomSourceSearching =>
      _findHelper.IsSuggesting && AutoCompleteSource == AutoCompleteSource.CustomSource && DroppedDown;

    private bool TryUpdateSelectedIndex()
    {
      // Searches from the current index onward first, so a text shared by several items keeps the
      // current one instead of jumping to the first match. While SelectedIndex is -1, Skip(-1)
      // acts like Skip(0) and searches the whole list.
      var result = Items.Skip(SelectedIndex).FirstOrDefault(x => IsEquals(x, Text));
      if (result != null)
      {
        SelectedItem = result;
        return true;
      }

      // Falls back to a full scan only when items before the current index were skipped. At index
      // 0 or -1 the first pass already covered every item.
      if (SelectedIndex > 0)
      {
        result = Items.FirstOrDefault(x => IsEquals(x, Text));
        if (result != null)
        {
          SelectedItem = result;
          return true;
        }
      }

      return false;
    }

    internal List<ComboBoxItem> GetAutoCompleteItems(bool isSearching, bool isCustomSource)
    {
      if (isSearching && isCustomSource)
      {
        return _items2;
      }

      if (isSearching)
      {
        // While searching, items are shown sorted by display text instead of in Items order.
        return Items.OrderBy(item => item.DisplayText).ToList();
      }

      return Items.ToList();
    }

    internal void SetSelectedItem(ComboBoxItem item)
    {
      // Plain items are chosen by setting Text, which then finds the item through OnTextChanged.
      // Items shown as HTML, and a null item, set SelectedItem directly.
      if (item != null && !item.ShowedHtml)
      {
        Text = item.DisplayText;
      }
      else
      {
        SelectedItem = item;
      }
    }

    private bool IsEquals(ComboBoxItem item, string text)
    {
      // With TranslateValue the typed text is compared to DisplayText; without it, to the item's
      // Value as a string.
      var itemText = TranslateValue ?
          item.DisplayText :
          item.Value?.ToString();

      // Empty item text never matches, so an empty Text cannot select an item whose display text
      // or value is empty. The comparison ignores case and uses the invariant culture.
      return !string.IsNullOrEmpty(itemText) && itemText.Equals(text, StringComparison.InvariantCultureIgnoreCase);
    }

    private void UpdateEditorValues()
    {
      _internalTemplate.Assign(_selectedItem?.Value);
    }

    private int GetFormSelectedIndex()
    {
      if (!DroppedDown)
      {
        return SelectedIndex;
      }
      return _dropDownForm.GetSelectedIndex();
    }

    private int GetFormItemCount()
    {
      if (!DroppedDown)
      {
        return Items.Count;
      }
      return _dropDownForm.GetItemCount();
    }

    private int GetFormItemIndex(int index)
    {
      if (!DroppedDown)
      {
        return index;
      }

      // The drop-down may show a filtered or sorted list, so its row index is turned into the
      // matching index in Items.
      var formItem = _dropDownForm.GetItemAt(index);
      // While a custom-source search is open, form rows are separate items built from strings.
      // They are mapped back to a real item by DisplayText, and -1 is returned when no item has
      // that text.
      if (IsCustomSourceSearching)
        formItem = Items.FirstOrDefault(x => x.DisplayText == formItem.DisplayText);

      if (formItem == null)
      {
        return -1;
      }
      return Items.IndexOf(formItem);
    }

    private bool FindItem(Keys key)
    {
      var item = this._keySearch.FindItem(key);
      if (item != null)
      {
        SelectedItem = item;
        return true;
      }
      return false;
    }

    private bool MoveToLast()
    {
      // Moves 22 rows down from the current row, or to the last row when that runs past the end.
      // Example: row 5 of 40 goes to 27, row 30 of 40 goes to 39. When the list is closed, rows
      // are Items indexes; when open, they are rows of the drop-down form.
      var itemIndex = GetFormSelectedIndex() + 22;
      var count = GetFormItemCount();
      if (itemIndex >= 0 && itemIndex < count)
      {
        SelectedIndex = GetFormItemIndex(itemIndex);
      }
      else if (count > 0)
      {
        SelectedIndex = GetFormItemIndex(count - 1);
      }
      return true;
    }

    private bool MoveToFirst()
    {
      // Moves 22 rows up, or to row 0 when that would go below zero. Example: row 30 goes to 8,
      // row 10 goes to 0. With no rows nothing changes, but true is still returned so the key
      // counts as handled.
      var itemIndex = GetFormSelectedIndex() - 22;
      var count = GetFormItemCount();
      if (itemIndex >= 0 && itemIndex < count)
      {
        SelectedIndex = GetFormItemIndex(itemIndex);
      }
      else if (count > 0)
      {
        SelectedIndex = GetFormItemIndex(0);
      }
      return true;
    }

    private bool MoveToNext()
    {
      bool result = false;
      // If text was typed but no item is selected, first try to match the text to an item. A match
      // counts as the move, so the key does not also step to the next row.
      if (SelectedIndex == -1 && !string.IsNullOrEmpty(Text))
      {
        result = TryUpdateSelectedIndex();
        if (result)
        {
          SelectAll();
        }
      }
      if (!result)
      {
        var newIndex = GetFormSelectedIndex() + 1;
        if (newIndex >= 0 && newIndex < GetFormItemCount())
        {
          SelectedIndex = GetFormItemIndex(newIndex);
        }
        else if (AllowSpinLoop && newIndex > 0)
        {
          SelectedIndex = GetFormItemIndex(0);
        }
        result = true;
      }
      return result;
    }

    private bool MoveToPrevious()
    {
      bool result = false;
      if (SelectedIndex == -1 && !string.IsNullOrEmpty(Text))
      {
        result = TryUpdateSelectedIndex();
        if (result)
        {
          SelectAll();
        }
      }
      if (!result)
      {
        var formIndex = GetFormSelectedIndex();
        var formCount = GetFormItemCount();

        // With nothing selected, Up starts from the last row. Example: 10 rows and no selection
        // gives row 9; row 0 gives -1, which only wraps to row 9 when AllowSpinLoop is set.
        var newIndex = formIndex == -1 ? formCount - 1 : formIndex - 1;
        if (newIndex >= 0 && newIndex < formCount)
        {
          SelectedIndex = GetFormItemIndex(newIndex);
        }
        else if (AllowSpinLoop && newIndex == -1)
        {
          SelectedIndex = GetFormItemIndex(formCount - 1);
        }
        result = true;
      }
      return result;
    }

    private void SetItemsDataSource(IEnumerable dataSource)
    {
      // Sorting is turned off while loading so items keep the source order. It is only turned back
      // on when a source was given, so a null source leaves sorting off.
      Items.SortEnabled = false;

      Items.Clear();
      if (dataSource != null)
      {
        // Display text falls back to ItemsValueMember when no display member is set.
        string displayValue = string.IsNullOrEmpty(ItemsDisplayMember) ? ItemsValueMember : ItemsDisplayMember;
        foreach (var item in dataSource)
        {
          Items.Add(new ComboBoxItem(this)
          {
            DisplayText = ReflectionHelper.GetSubValue(item, displayValue)?.ToString(),
            Value = ReflectionHelper.GetSubValue(item, ItemsValueMember),
            Tag = item
          });
        }

        Items.SortEnabled = true;
      }
    }

    private void UpdateAutoCompleteCustomStrings()
    {
      if (AutoCompleteSource == AutoCompleteSource.ListItems)
      {
        if (_autoCompleteCustomItems == null)
        {
          _autoCompleteCustomItems = new AutoCompleteStringCollection();
        }
        _autoCompleteCustomItems.Clear();

        if (Items.Count > 0)
        {
          _autoCompleteCustomItems.AddRange(Items.Select(x => x.DisplayText).ToArray());
        }

        base.AutoCompleteCustomSource = _autoCompleteCustomItems;
      }
      else
      {
        base.AutoCompleteCustomSource = _autoCompleteCustomSource;
      }
    }
    private void UpdateItemsFromAutoCompleteCustomSource()
    {
      if (_autoCompleteCustomSource != null)
      {
        // Custom-source strings become separate items whose Value is the string; they are not in
        // Items and are used only while searching.
        _items2 = _autoCompleteCustomSource.Cast<string>().Select(x => new ComboBoxItem { Value = x }).ToList();
      }
      else
      {
        _items2.Clear();
      }
    }
    #endregion // Private methods

    #region Non-browsable properties
    internal override bool IsUiaEnabled => true;
    #endregion //Non-browsable properties

    #region UiaControl

    /// <summary>
    /// Creates an <see cref="UiaControl" /> that represents this <see cref="C1ComboBox" />.
    /// </summary>
    /// <returns>The new <see cref="UiaControl" />.</returns>
    /// <summary>The open drop-down form (its automation provider joins the combo box's while it is dropped down).</summary>
    internal DropDownForm2 DropDownControl => _dropDownForm as DropDownForm2;

    protected override UiaControl CreateUiaControl() => new ComboBoxProvider(this);

    /// <summary>Items are laid out right to left when the control is.</summary>
    bool IComboBoxSource.IsDropDownEnabled => RightToLeft == RightToLeft.Yes;

    /// <summary>The markup pattern of HtmlPattern items.</summary>
    string IComboBoxSource.GetDisplayText() => HtmlPattern;

    /// <summary>Every item, in Items order: the drop-down builds one view per item.</summary>
    List<ComboBoxItem> IComboBoxSource.GetAllItems() => Items.ToList();

    #endregion //UiaControl
  }
}
