namespace C1.WPF.SpreadSheet
{
  #if WPF
  using System;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Globalization;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Data;  
  using System.Windows.Media;
  using System.Windows.Media.Animation;
  using System.Windows.Input;
  using System.Windows.Markup;
  using System.Linq;
  using System.Linq.Expressions;

  /// <summary>
  /// Represents a combination of an editable or non editable drop-down list box and a option to type text into the text box portion of the Windows combo box. 
  /// </summary>
  [TemplatePart(Name = "ScrollViewer", Type = typeof(ScrollViewer))]
  [StyleTypedProperty(Property = "ScrollBarStyle", StyleTargetType = typeof(ScrollBar))]
  [TemplatePart(Name = "DropDown", Type = typeof(C1DropDown))]
  [TemplatePart(Name = "HeaderClickInterceptor", Type = typeof(FrameworkElement))]
  [StyleTypedProperty(Property="ItemContainerStyle", StyleTargetType=typeof(C1ComboBoxItem))]
  [StyleTypedProperty(Property="ValidationDecoratorStyle", StyleTargetType=typeof(C1ValidationDecorator))]
  [TemplatePart(Name = "ComboHeader", Type = typeof(C1TextEditableContentControl))]
  [LicenseProvider]
  [TemplateVisualState(Name = "Open", GroupName = "DropDownOpenStates")]
  [TemplateVisualState(Name = "Closed", GroupName = "DropDownOpenStates")]

  [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
  [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
  [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]

  [TemplateVisualState(Name = "Focused", GroupName = "FocusStates")]
  [TemplateVisualState(Name = "Unfocused", GroupName = "FocusStates")]

  [TemplateVisualState(Name = "Valid", GroupName = "ValidationStatesStates")]
  [TemplateVisualState(Name = "InvalidUnfocused", GroupName = "ValidationStatesStates")]
  [TemplateVisualState(Name = "InvalidFocused", GroupName = "ValidationStatesStates")]
  public class C1ComboBox : ItemsControl
  {
    // variables
    
    private string _defaultDataTrmplateDisplayMemberPath = "<DataTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"> <ContentPresenter Content=\"{0}\" /> </DataTemplate>";
    internal const int NOTHING_SELECTED_INDEX = -1;
    internal const string ComboHeaderElementName = "ComboHeader";
    internal const string ScrollViewerElementName = "ScrollViewer";
    internal const string DropDownElementName = "DropDown";
    internal const string HeaderClickInterceptorElementName = "HeaderClickInterceptor";
    private C1ComboBoxItem SwappedOutItem;

    private bool _changed;
    #region SelectionCommitted event
    /// <summary>
    /// Occurs when drop-down closes, <see cref="SelectedItem"/> changed and <see cref="IsDropDownOpen"/> equals false.
    /// </summary>
    public event EventHandler<PropertyChangedEventArgs<object>> SelectionCommitted;

    /// <summary>
    /// Raises <see cref="SelectionCommitted"/>
    /// </summary>
    protected virtual void OnSelectionCommitted()
    {
      if (this.SelectionCommitted != null)
      {
        this.SelectionCommitted(this, new PropertyChangedEventArgs<object>() { NewValue = this.SelectedItem });
      }
    }
    #endregion

    private bool _setting;
    internal bool _isSettingText;
    private int _desiredIndex;
    private bool _displayDDL;    
    private bool _changeItemsInternal;
    private List<object> _tempItems;    
    private List<object> _filterItems;
    private C1ComboBoxItem _filterItem;
    private bool _itemClick;
    private int lastDelete;
    private bool isFound;
    private C1ComboBoxItemConverterBridge _myConverterBridge;

    #region Operation methods and events
    // Contains miscelaneous members
    /// <summary>
    /// Updates the states of items in the list.
    /// For internal use only.
    /// </summary>
    private void UpdateSwappedOut()
    {
      if (this._elementComboHeader == null)
        return;

      this._elementComboHeader.IsDropDownOpen = this.IsDropDownOpen;

      var prevItem = default(C1ComboBoxItem);

      this._elementComboHeader.ActualContent = null;
      this._elementComboHeader.UpdateIsWatermarked();
      this._elementComboHeader.UpdateVisualState();

      if (SwappedOutItem != null)
      {
        SwappedOutItem.SwappedOut = false;
        SwappedOutItem = null;
      }

      if (this.SelectedItem == null)
        return;

      if (this.SelectedIndex != -1)
      {
        prevItem = (C1ComboBoxItem)this.ItemContainerGenerator.ContainerFromIndex(this.SelectedIndex);
        if (prevItem != null && !this.IsDropDownOpen)
        {
          SwappedOutItem = prevItem;
          prevItem.SwappedOut = true;
        }
      }

      if (prevItem == null)
      {
        prevItem = this.SelectedItem as C1ComboBoxItem;
      }

      if (prevItem == null)
      {
        this._elementComboHeader.ActualContent = this.SelectedItem;
      }
      else
      {
        this._elementComboHeader.ActualContent = prevItem.Content;
      }

      this._elementComboHeader.IsDirty = false;
    }

    private void OnSelectedItemChanged(object oldValue)
    {
      if (_setting)
        return;

      _setting = true;

      this.SetIsSelected(oldValue, false);
      this.SelectedIndex = MyIndexOf(this.SelectedItem);
      this._desiredIndex = -1;
      this.Text = this._myConverterBridge.ConvertToString(this.SelectedItem);

      this.UpdateSwappedOut();
      this.UpdateHeaderTemplate();

      if (string.IsNullOrEmpty(this.SelectedValuePath))
      {
        this.SelectedValue = this.SelectedItem;
      }
      else
      {
        this.SelectedValue = this.SelectedItem.GetPropertyValue<object>(this.SelectedValuePath);
      }

      this.SetIsSelected(this.SelectedItem, true);
      _setting = false;

      if (this.SelectionCommitted != null)
      {
        if (this.IsDropDownOpen)
        {
          _changed = true;
        }
        else
        {
          this.OnSelectionCommitted();
        }
      }
    }

    private void UpdateHeaderTemplate()
    {
      if (this._elementComboHeader == null)
        return;

      var item = this.SelectedItem as C1ComboBoxItem;
      var template = default(DataTemplate);

      if (item != null)
      {
        template = item.ContentTemplate;
      }
      else if (string.IsNullOrEmpty(this.DisplayMemberPath) && this.ItemsSource != null)
      {
        template = this.ItemTemplate;
      }
      else
      {
        template = GetDefaultDataTemplate();
      }

      this._elementComboHeader.ContentTemplate = template;
    }

    private void OnTextChanged(string oldValue)
    {
      if (_setting)
        return;

      this._isSettingText = true;
      this.SelectedItem = this._myConverterBridge.ConvertFromStringToItem(this.Text);
      this._isSettingText = false;
    }

    // Public method
    /// <summary>
    /// Begin edit mode.
    /// </summary>
    /// <param name="text">Text that must be edited, if less than zero cursor is placed at the beginning.</param>
    public void BeginEdit(string text)
    {
      this.SetTextInput(this.Text, text, true);
    }

    #region Query property changed methods
    internal void SetTextInput(string oldValue, string newValue, bool executeStartWith)
    {
      if (string.IsNullOrEmpty(newValue))
      {
        this.SelectedItem = null;
      }
      else
      {
        bool changeProperty = true;

        if (!this.IsEditable || this.Condition == Condition.Contains)
        {
          string resutl;
          if (this.FindString(newValue, true, executeStartWith, out resutl))
          {
            newValue = resutl;
          }
          else
          {
            changeProperty = false;
          }
        }
        
        if (changeProperty)
        {
          this.Text = newValue;
        }
        else
        {
          this.Text = oldValue;
        }
      }
    }
    #endregion

    #region Overriden methods
    protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
    {
      if (_changeItemsInternal)
        return;
      base.OnItemsChanged(e);

      if (0 <= this._desiredIndex && this._desiredIndex < this.Items.Count)
      {
        Debug.Assert(this.SelectedItem == null);
        this.SelectedIndex = this._desiredIndex;
        Debug.Assert(this._desiredIndex == -1);
      }
      else if (this.SelectedItem != null)
      {
        _setting = true;
        this.SelectedIndex = this.MyIndexOf(this.SelectedItem);
        _setting = false;
      }
      else if (this.SelectedValue != null)
      {
        this.UpdateFromSelectedValue();
      }

      this._tempItems.Clear();

      foreach (var item in this.Items)
      {
        this._tempItems.Add(item);

        var comboBoxItem = item as C1ComboBoxItem;
        if (comboBoxItem != null && comboBoxItem.IsSelected)
        {
          this.SelectedItem = comboBoxItem;
        }
      }
    }
    #endregion

    private void OnSelectedIndexChanged(int oldValue)
    {
      // SetSelection will return (without setting anything) if we're already in the process of
      // updating the selected index/item/value, so we can safely update all 3 together here.
      if (!_setting)
      {
        if (this.SelectedIndex == NOTHING_SELECTED_INDEX)
        {
          this.SelectedItem = null;
          this._desiredIndex = -1;
        }
        else if (this.SelectedIndex < NOTHING_SELECTED_INDEX)
        {
          this.SelectedIndex = -1;
        }
        else if (this.SelectedIndex >= this.Items.Count)
        {
          // If we were hooked out then we assume we're loaded differently and will set the
          // selection again after the items are available.
          if (!DesignerProperties.GetIsInDesignMode(this))
          {
            int selectedIndex = this.SelectedIndex;
            this.SelectedIndex = -1;
            Debug.Assert(this._desiredIndex == -1);
            this._desiredIndex = selectedIndex;
          }
        }
        else if (this.Items[this.SelectedIndex] is Separator)
        {
          this.SelectedIndex = -1;
        }
        else
        {
          this.SelectedItem = this.Items[this.SelectedIndex];
          this._desiredIndex = -1;
        }
      }

      this.ScrollSelectedIntoView();
    }

    private void OnSelectedValueChanged(object oldValue)
    {
      if (this._setting)
        return;
      UpdateFromSelectedValue();
    }

    private void UpdateFromSelectedValue()
    {
      foreach (var item2 in this.Items)
      {
        if (string.IsNullOrEmpty(this.SelectedValuePath) && object.Equals(this.SelectedValue, item2)
          || !string.IsNullOrEmpty(this.SelectedValuePath) && object.Equals(this.SelectedValue, item2.GetPropertyValue<object>(this.SelectedValuePath)))
        {
          this.SelectedItem = item2;
          return;
        }
      }
      this.SelectedItem = null;
      this.SelectedIndex = NOTHING_SELECTED_INDEX;
    }

    private void SetIsSelected(object item, bool selected)
    {
      var generatedItem = item as C1ComboBoxItem;
      if (generatedItem == null)
        generatedItem = this.ItemContainerGenerator.ContainerFromItem(item) as C1ComboBoxItem;

      if (generatedItem != null)
        generatedItem.IsSelected = selected;
    }

    private void OnIsEditableChanged(bool oldValue)
    {
      UpdateIsReadOnly();
      UpdateHeaderClickInterceptor();
    }

    private void OnAutoCompleteChanged(bool old)
    {
      UpdateIsReadOnly();
      UpdateHeaderClickInterceptor();      
    }

    private void UpdateIsReadOnly()
    {
      if (_elementComboHeader == null)
        return;

      this._elementComboHeader.IsReadOnly = this.AutoComplete ? false : (this.IsEditable ? false : true);
      this._elementComboHeader.UpdateIsReadOnly();
    }

    private void OnIsDropDownOpenChanged(bool oldValue)
    {
      if (!this.IsEnabled)
      {
        this.IsDropDownOpen = false;
      }

      if (_isLoaded)
      {
        if (!_displayDDL)
        {
          _elementComboHeader.IsInEditMode = false;
          this.Focus();
          _elementComboHeader.IsInEditMode = true;
          UpdateSwappedOut();
        }

        this._elementDropDown.IsDropDownOpen = this.IsDropDownOpen;
        if (this.SelectionCommitted != null)
        {
          if (!this.IsDropDownOpen)
          {
            if (_changed)
            {
              _changed = false;
              this.OnSelectionCommitted();              
            }
          }
        }
       
        this.Dispatcher.BeginInvoke(new Action(() => { ScrollSelectedIntoView(); }));
      }
    }

    private void OnItemConverterChanged(TypeConverter oldValue)
    {
      _myConverterBridge.Converter = ItemConverter;
      if (this._elementComboHeader != null)
        this._elementComboHeader.ContentConverter = _myConverterBridge;

    }
    #endregion

    private void SetCustomDefaultValues()
    {
      C1.Util.Licensing.LicenseHelper.License(typeof(C1ComboBox), this);
      this.SetBinding(DisplayMemberPathShadowProperty, new Binding().From(this, (x) => x.DisplayMemberPath));
      this.SetBinding(ItemTemplateShadowProperty, new Binding().From(this, (x) => x.ItemTemplate));

      this._myConverterBridge = new C1ComboBoxItemConverterBridge(this);
      this.ItemConverter = new C1ComboBoxItemConverterBridge(this);

      this.GotFocus += this.OnGotFocus;
      this.LostFocus += this.OnLostFocus;
      this.IsEnabledChanged += this.OnIsEnabledChanged;
      this.SizeChanged += (_, __) =>
      {
        UpdateMinDropDownWidth();
      };
    }

    private void UpdateMinDropDownWidth()
    {
      if (_elementDropDown != null)
      {
        _elementDropDown.SetValue(C1DropDownButton.MinDropDownWidthProperty, this.ActualWidth);
      }
    }

    //Focus events
    private void OnGotFocus(object sender, RoutedEventArgs e)
    {
      if (_isLoaded && e.OriginalSource == this)
      {        
        if (_itemClick)
        {
          _changed = false;
        }
        _elementComboHeader.LostFocus -= _elementComboHeader_LostFocus;
        _elementComboHeader.LostFocus += _elementComboHeader_LostFocus;
        _elementComboHeader.IsTabStop = true;
        _elementComboHeader.Focus();
        this.IsTabStop = false;       
      }
    }    

    private void OnLostFocus(object sender, RoutedEventArgs e)
    {
      if (_isLoaded)
      {
        FrameworkElement result = PlatformIndependent.C1GetLogicalFocusedElement(this._elementComboHeader);
        if (!this.IsVisualOrLogicalParentOf(result))
        {
          this.IsDropDownOpen = false;
        }      
      }
    }

    private void _elementComboHeader_LostFocus(object sender, RoutedEventArgs e)
    {
      if (_isLoaded)
      {
        if (!this.IsVisualOrLogicalParentOf(PlatformIndependent.C1GetLogicalFocusedElement(this._elementComboHeader)))
        {
          PlatformIndependent.C1BeginInvoke(this, () =>
          {
            this._elementComboHeader.IsTabStop = false;
            this.IsTabStop = true;
          });
        }
      }
    }
    // Template initialization
    private void OnAfterApplyTemplate()
    {
      this._elementComboHeader.ContentConverter = this._myConverterBridge;
      this.UpdateSwappedOut();
      this.UpdateHeaderTemplate();

      if (this.ItemTemplate == null)
      {
        this._elementComboHeader.ContentTemplate = this.GetDefaultDataTemplate();
      }

      this.OnCaretBrushChanged(this.CaretBrush);
    }

    private void OnCaretBrushChanged(Brush oldValue)
    {
      if (this._elementComboHeader != null)
      {
        this._elementComboHeader.CaretBrush = CloneBrush(this.CaretBrush);
      }
    }

    private static Brush CloneBrush(Brush source)
    {
      Brush result = null;

      if (source != null)
      {
        if (source is SolidColorBrush)
        {
          SolidColorBrush tmp = source as SolidColorBrush;
          result = new SolidColorBrush(tmp.Color);
        }
        else if (source is GradientBrush)
        {
          GradientBrush tmp = source as GradientBrush;
          if (source is LinearGradientBrush)
          {
            LinearGradientBrush radBrush = source as LinearGradientBrush;
            result = new LinearGradientBrush()
            {
              StartPoint = radBrush.StartPoint,
              EndPoint = radBrush.EndPoint
            };
          }
          else
          {
            RadialGradientBrush radBrush = source as RadialGradientBrush;
            result = new RadialGradientBrush()
            {
              Center = radBrush.Center,
              GradientOrigin = radBrush.GradientOrigin,
              RadiusX = radBrush.RadiusX,
              RadiusY = radBrush.RadiusY,
            };
          }

          var targetBrush = result as GradientBrush;
          targetBrush.ColorInterpolationMode = tmp.ColorInterpolationMode;
          targetBrush.MappingMode = tmp.MappingMode;
          targetBrush.RelativeTransform = tmp.RelativeTransform;
          targetBrush.SpreadMethod = tmp.SpreadMethod;
          targetBrush.Transform = tmp.Transform;
          foreach (GradientStop gs in tmp.GradientStops)
          {
            targetBrush.GradientStops.Add(new GradientStop()
            {
              Offset = gs.Offset,
              Color = gs.Color
            });
          }
        }
      }
      return result;
    }

    // events
    #region Click drains off focus
    protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
    {
      base.OnMouseLeftButtonDown(e);

      if (e.Handled)
        return;

      e.Handled = true;
      this.Focus();
    }
    #endregion
    
    /* Inicial configuration of comboboxparts */
    private void InitializeDropDownPart()
    {
      this._elementDropDown.AutoClose = true;
      this._elementDropDown.IsDropDownOpen = this.IsDropDownOpen;
      this._elementDropDown.IsDropDownOpenChanged += this.dropdown_IsDropDownOpenChanged;

      this.UpdateMinDropDownWidth();
    }

    private void InitializeComboHeaderPart()
    {
      this._elementComboHeader.IsTabStop = false;

      this._elementComboHeader.SeparateActualContent = true;
      this._elementComboHeader.TextBoxKeyDown += header_TextBoxKeyDown;
      this._elementComboHeader.TextBoxKeyUp += header_TextBoxKeyUp;
      this._elementComboHeader.PreviewKeyDown += (s, e) =>
      {
        if (e.IsRepeat) return;
        switch (e.SystemKey)
        {
          case Key.Up:
          case Key.Down:
            if (KeyboardUtil.Alt)
            {
              this.IsDropDownOpen = !this.IsDropDownOpen;
              e.Handled = true;
            }
            break;
        }
      };

      Extensions.BindInputMethodProperties(this._elementComboHeader, this);
      this._elementComboHeader.TextEdited += header_AutoComplete;
      this._elementComboHeader.TextEdited += header_Filter;
      this._elementComboHeader.EditCompleted += header_EditCompleted;
      this._elementComboHeader.EditCanceled += header_EditCanceled;
      this._elementComboHeader.ValidateInput += header_IsValidInput;
      this._elementComboHeader.SetBinding(C1TextEditableContentControl.WatermarkProperty, new Binding().From(this, (x) => x.Watermark));
      this.UpdateIsReadOnly();
    }    
    
    private void InitializeHeaderClickInterceptorPart()
    {
      this.UpdateHeaderClickInterceptor();
      this._elementHeaderClickInterceptor.MouseLeftButtonDown += (_, __) =>
      {
        this.IsDropDownOpen = !this.IsDropDownOpen;
      };
    }

    private void UpdateHeaderClickInterceptor()
    {
      if (this._elementHeaderClickInterceptor == null)
        return;
      this._elementHeaderClickInterceptor.IsHitTestVisible = !this.AutoComplete && !this.IsEditable;
    }

    private void InitializeScrollViewerPart()
    {
      this._elementScrollViewer.CanContentScroll = true;      
      this._elementScrollViewer.IsTabStop = false;
      new C1MouseHelper(this._elementScrollViewer).MouseWheel += C1ComboBox_MouseWheel;
      this.SetBinding(ScrollViewerViewportHeightShadowProperty, new Binding().From(this._elementScrollViewer, (x) => x.ViewportHeight));
    }

    private void C1ComboBox_MouseWheel(object sender, MouseWheelEventArgs e)
    {
      double scrollvalue = e.Delta;
      scrollvalue *= 20;
      double offset = this._elementScrollViewer.VerticalOffset - scrollvalue;
      if (offset > this._elementScrollViewer.ScrollableHeight)
        offset = this._elementScrollViewer.ScrollableHeight;
      else if (offset < 0)
        offset = 0;
      this._elementScrollViewer.ScrollToVerticalOffset(offset);

      e.Handled = true;
    }
    /* literal event managing */
    #region Edit and Events
    private void header_IsValidInput(object sender, ValidateInputEventArgs e)
    {      
      if (string.IsNullOrEmpty(e.Input) && _setting)
      {
        e.IsValidInput = true;
      }
      else
      {
        if (!this.IsEditable || this.Condition == Condition.Contains)
        {
          string output;
          bool result = this.FindString(e.Input, true, false, out output);
          e.IsValidInput = e.Input == output && result;
        }
        else
        {
          if (this.ValidateInput != null)
          {
            this.ValidateInput(this, e);
          }
        }
      }
    }

    /// <summary>
    /// Occurs when editing is completed.
    /// </summary>
    public event EventHandler EditCompleted;

    /// <summary>
    /// Raises <see cref="EditCompleted"/>
    /// </summary>
    protected virtual void OnEditCompleted()
    {
      if (this.EditCompleted != null)
        this.EditCompleted(this, new EventArgs());
    }
    
    private void header_EditCanceled(object sender, EventArgs e)
    {
      this._setting = true;
      this.Text = this._elementComboHeader.EditTextBox.Text;
      this._setting = false;            
    }

    private void header_EditCompleted(object sender, EventArgs e)
    {      
      this.SetTextInput(this.Text, this._elementComboHeader.EditTextBox.Text, false);
      OnEditCompleted();
    }

    private void dropdown_IsDropDownOpenChanged(object sender, PropertyChangedEventArgs<bool> e)
    {
      this.IsDropDownOpen = this._elementDropDown.IsDropDownOpen;
    }

    private void handle_ItemClick(object sender, MouseButtonEventArgs e)
    {
      this.ClearFilterItemVisualState();
      var item = (C1ComboBoxItem)sender;
      var selectedItem = item.Item ?? item;
      this._itemClick = true;

      this.SelectedItem = selectedItem;
      this._itemClick = false;
      this.IsDropDownOpen = false;
      this.OnEditCompleted();
    }

    private void ReloadItems()
    {
      if (PlatformIndependent.IsInDesignMode(this))
        return;

      _changeItemsInternal = true;
      if (this.ItemsSource != null)
      {
        this.ItemsSource = _tempItems;        
      }
      else if (this.Items != null)
      {
        this.Items.Clear();
        foreach (var item in _tempItems)
        {
          this.Items.Add(item);
        }
      }
      _changeItemsInternal = false;
    }

    private void OnConditionChanged(object oldvalue)
    {
      this.ReloadItems();
      this.ClearFilterItemVisualState();
    }

    private void ClearFilterItemVisualState()
    {
      if (this._filterItem != null)
      {
        this._filterItem.ChangeVisualStateCondition(false, true);
        this._filterItem = null;
      }
    }

    private void header_Filter(object sender, TextEditedEventArgs e)
    {
      if (this.Condition == Condition.Contains && !_itemClick)
      {
        if ((e.LastKey == Key.Delete || e.LastKey == Key.Back) && string.IsNullOrEmpty(e.CurrentText)) {
          this.ReloadItems();
          this.SelectedIndex = -1;
          this.ClearFilterItemVisualState();
        }
        else
        {
          if (e.LastKey == Key.Return)
          {
            return;
          }

          if (this.DoCircularSearch((item) => item.IndexOf(e.CurrentText, IsTextSearchCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) >= 0) < 0 && !this.IsEditable)
          {
            e.Cancel = true;
            return;
          }

          this.ReloadItems();
          this.SelectedItem = null;

          if (ItemsSource != null)
          {
            // Filter from ItemsSource
            this._filterItems.Clear();
            foreach (var item in ItemsSource)
            {
              var cItem =  item;
              if (this.ItemConverter != null)
              {
                var textitem = _myConverterBridge.ConvertToString(cItem);
                if (textitem.IndexOf(e.CurrentText, IsTextSearchCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) >= 0)
                {
                  this._filterItems.Add(cItem);
                }
              }
            }

            this._changeItemsInternal = true;
            this.ItemsSource = _filterItems;
            this._changeItemsInternal = false;
          }
          else
          {
            // Filter using Items
            for (int i = 0; i < this.Items.Count; i++)
            {
              var cItem = this.Items[i];
              if (this.ItemConverter != null)
              {
                var textitem = _myConverterBridge.ConvertToString(cItem);

                if (textitem.IndexOf(e.CurrentText, IsTextSearchCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) < 0)
                {
                  this._changeItemsInternal = true;
                  this.Items.Remove(cItem);
                  this._changeItemsInternal = false;
                  i--;
                }
              }
            }
          }

          if (this.Items.Count > 0)
          {
            this.UpdateLayout();
            this._displayDDL = true;
            this.IsDropDownOpen = true;
            this._displayDDL = false;
            this.ClearFilterItemVisualState();
            this._filterItem = this.ComboBoxItemFromItem(Items[0]);
            if (_filterItem != null)
            {
              var selectedItemInItems = false;
              for (int i = 0; i < Items.Count; i++)
              {
                if (Items[i] == this.SelectedItem)
                {
                  selectedItemInItems = true;
                  break;
                }
              }

              if (!selectedItemInItems)
              {
                this._filterItem.ChangeVisualStateCondition(true, true);
              }
            }
          }
          else
          {
            this._displayDDL = true;
            this.IsDropDownOpen = false;
            this._displayDDL = false;
          }
          
        }

        if (string.IsNullOrEmpty(e.CurrentText))
        {
          this.SelectedItem = null;
          this.IsDropDownOpen = false;
        }
      }
    }

    private C1ComboBoxItem ComboBoxItemFromItem(object item)
    {
      var cItem = item as C1ComboBoxItem;

      if (cItem != null)
        return cItem;
      else
        return (C1ComboBoxItem)ItemContainerGenerator.ContainerFromItem(item);
    }

    private void header_AutoComplete(object sender, TextEditedEventArgs e)
    {
      if (!this.IsEnabled)
        return;

      if (this.AutoComplete && this.Condition == Condition.StartWith)
      {
        lastDelete = e.LastKey == Key.Delete || e.LastKey == Key.Back ? 0 : lastDelete + 1;

        if (lastDelete <= 1) 
          return;

        string output;
        if (this.FindString(e.CurrentText, true, true, out output))
        {  
          isFound = true;
          e.NewText = output;
          e.NewSelectionStart = e.CurrentText.Length;
          return;
        }
        else
          isFound = false;        
      }

      if (this.IsEditable)
      {
        e.NewText = e.CurrentText;
        e.NewSelectionStart = e.CurrentSelectionStart;
      }
      else
      {
        if (this.Condition == Condition.Contains)
        {
          return;
        }

        e.Cancel = true;
      }
    }

    private void header_TextBoxKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
    {      
      switch (e.Key)
      {
        case Key.Return:
          if (_filterItem != null && SelectedItem == null && this.Condition == Condition.Contains && Items.Count > 0) 
          {
            SelectedItem = Items[0];
            _filterItem.ChangeVisualStateCondition(false, true);
            _filterItem = null;
          }

          if (this.IsDropDownOpen)
          {
            this.IsDropDownOpen = false;
          }

          _elementComboHeader.IsInEditMode = false;
          _elementComboHeader.IsInEditMode = true;
          
          if (!isFound)
          {
            this._elementComboHeader._elementEditControl.Select(this._elementComboHeader._elementEditControl.Text.Length, 0);
          }
          e.Handled = true;
          break;
        case Key.Escape:
          if (this.IsDropDownOpen)
          {
            this.IsDropDownOpen = false;
            _elementComboHeader.IsInEditMode = true;
            e.Handled = true;
          }
          break;
        case Key.F4:
          if (!KeyboardUtil.Alt)
          {
            this.IsDropDownOpen = !IsDropDownOpen;
            e.Handled = true;
          }
          break;
      }
    }

    private void header_TextBoxKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {     
      if (!IsDropDownOpen && IsOpenKey(e.Key))
      {
        this.IsDropDownOpen = true;
        _elementComboHeader.IsInEditMode = true;
        e.Handled = true;
      }
      else
      {
        int index;
        if (this.MoveListBox(e.Key, out index))
        {
          if (index != this.SelectedIndex)
          {
            this.SelectedIndex = index;
          }

          _elementComboHeader.IsInEditMode = true;
          e.Handled = true;
        }

        if (e.Key == Key.Return && IsDropDownOpen)
          e.Handled = true;
      }
    }
    
    private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs args)
    {
      if (_isLoaded)
      {
        this._elementComboHeader.IsTabStop = this.IsEnabled;
      }
    }
    #endregion

    /// <summary>
    /// Occurs when validate every character enter.
    /// </summary>
    public event EventHandler<ValidateInputEventArgs> ValidateInput;

    /// <summary>
    /// Occurs when it tries to open drop-down and key doesn't open drop-down.
    /// </summary>
    public event Func<System.Windows.Input.Key, int, int> KeyDownInPopup;

    /// <summary>
    /// Determine if <paramref name="key"/> is a key that open drop-down.
    /// </summary>
    /// <param name="key"><see cref="System.Windows.Input.Key"/> that test open drop-down capabilities.</param>
    /// <returns><c>true</c> if <paramref name="key"/> open drop-down <c>false</c> if not.</returns>
    protected virtual bool IsOpenKey(Key key)
    {
      return key == Key.Down && KeyboardUtil.Ctrl;
    }

    internal bool IsOnCurrentPage(int index)
    {
      var item = this.ItemContainerGenerator.ContainerFromIndex(index) as C1ComboBoxItem;
      if (item == null)
      {
        return false;
      }

      var scrollViewer = VisualTreeHelper.GetParent(item) as Panel;
      if (scrollViewer == null)
      {
        return false;
      }

      var bounds = new Rect(0, 0, scrollViewer.ActualWidth, scrollViewer.ActualHeight);
      System.Windows.Media.GeneralTransform transform;
      try
      {
        transform = item.TransformToVisual(scrollViewer);
      }
      catch
      {
        return false;
      }

      var region = new Rect(transform.Transform(new Point()),
                            transform.Transform(new Point(item.ActualWidth, item.ActualHeight)));

      return bounds.Top <= region.Top
             && region.Bottom <= bounds.Bottom;
    }

    private bool IsSelectable(int index)
    {
      Debug.Assert(0 <= index);
      Debug.Assert(index < this.Items.Count);

      var item = Items[index] as C1ComboBoxItem;

      // Most items are not combobox items, and all items are selectable in that case
      return item == null || (item.IsEnabled && item.Visibility == Visibility.Visible);
    }

    /// <summary>
    /// Moves selected item depending on key pressed.
    /// </summary>
    /// <param name="key"><see cref="System.Windows.Input.Key"/> that test open drop-down capabilities.</param>
    /// <param name="newIndex">New selected index of the drop-down after move.</param>
    /// <returns><c>true</c> if a movement is valid <c>false</c>if it's not.</returns>
    protected virtual bool MoveListBox(System.Windows.Input.Key key, out int newIndex)
    {
      int curIdx = this.SelectedIndex;

      newIndex = this.SelectedIndex;

      if (this.KeyDownInPopup != null)
      {
        int selected = this.KeyDownInPopup(key, curIdx);
        if (selected < this.Items.Count && selected >= 0)
        {
          newIndex = selected;
          return true;
        }
      }
      else
      {
        var pageSize = (int)this._elementScrollViewer.ViewportHeight;

        switch (key)
        {
          case Key.Down:            
            while (++curIdx < Items.Count)
            {
              if (IsSelectable(curIdx))
              {
                newIndex = curIdx;
                break;
              }
            }

            return true;
          case Key.Up:            
            while (curIdx > 0)
            {
              curIdx--;
              if (IsSelectable(curIdx))
              {
                newIndex = curIdx;
                break;
              }
            }
            return true;
          case Key.PageDown:
            if (this.IsDropDownOpen)
            {
              if (curIdx + pageSize >= Items.Count)
              {
                newIndex = this.Items.Count - 1;
              }
              else
              {
                newIndex = curIdx + pageSize;
              }
              return true;
            }
            break;
          case Key.PageUp:
            if (this.IsDropDownOpen)
            {
              if (curIdx - pageSize < 0)
              {
                newIndex = 0;
              }
              else
              {
                newIndex = curIdx - pageSize;
              }
              return true;
            }
            break;
          case Key.Home:
            if (this.IsDropDownOpen)
            {
              newIndex = 0;
              return true;
            }
            break;
          case Key.End:
            if (this.IsDropDownOpen)
            {
              newIndex = this.Items.Count - 1;
              return true;
            }
            break;
        }
      }

      return false;
    }

    #region Drop-down item creation

    protected override DependencyObject GetContainerForItemOverride()
    {
      return new C1ComboBoxItem();
    }

    protected override bool IsItemItsOwnContainerOverride(object item)
    {
      return item is C1ComboBoxItem;
    }

    protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
    {
      base.PrepareContainerForItemOverride(element, item);

      if (item is Separator)
      {
        var separatorContainer = element as Control;
        separatorContainer.IsEnabled = false;
        separatorContainer.HorizontalContentAlignment = HorizontalAlignment.Stretch;
      }

      var comboBoxEntry = (C1ComboBoxItem)element;

      // if this is not an IBindableComboBoxEntry, we need a copy of the item
      if (!object.ReferenceEquals(element, item))
      {
        comboBoxEntry.Item = item;
      }

      var content = (comboBoxEntry == item) ? comboBoxEntry.Content : item;
      DataTemplate itemTemplate = null;

      if (this.ItemTemplateSelector != null)
      {
        itemTemplate = this.ItemTemplateSelector.SelectTemplate(content, comboBoxEntry);
      }

      if (this.ItemTemplate != null)
      {
        itemTemplate = this.ItemTemplate;
      }

      if (comboBoxEntry == item)
      {
        if (comboBoxEntry.ContentTemplateSelector != null)
        {
          itemTemplate = comboBoxEntry.ContentTemplateSelector.SelectTemplate(content, comboBoxEntry);
        }

        if (comboBoxEntry.ContentTemplate != null)
        {
          itemTemplate = comboBoxEntry.ContentTemplate;
        }
      }

      if (itemTemplate != null && this.ItemsSource != null)
      {
        comboBoxEntry.ContentTemplate = itemTemplate;
      }

      // If the item is selected the container should be selected as well.
      var entryIndex = ItemContainerGenerator.IndexFromContainer(element);
      if (entryIndex != -1)
      {
        if (entryIndex == this.SelectedIndex)
        {
          comboBoxEntry.IsSelected = true;
        }
        else 
        {
          comboBoxEntry.IsSelected = false;
        }
      }

      if (ItemContainerStyle != null
          && comboBoxEntry.Style == null)
      {
        comboBoxEntry.Style = ItemContainerStyle;
      }

      Extensions.SetBinding(comboBoxEntry, FontFamilyProperty, this, (cmb) => cmb.FontFamily);
      Extensions.SetBinding(comboBoxEntry, FontSizeProperty, this, (cmb) => cmb.FontSize);
      Extensions.SetBinding(comboBoxEntry, FontStretchProperty, this, (cmb) => cmb.FontStretch);
      Extensions.SetBinding(comboBoxEntry, FontStyleProperty, this, (cmb) => cmb.FontStyle);
      Extensions.SetBinding(comboBoxEntry, FontWeightProperty, this, (cmb) => cmb.FontWeight);
      Extensions.SetBinding(comboBoxEntry, ForegroundProperty, this, (cmb) => cmb.Foreground);
      Extensions.SetBinding(comboBoxEntry, BackgroundProperty, this, (cmb) => cmb.Background);
      Extensions.SetBinding(comboBoxEntry, BorderBrushProperty, this, (cmb) => cmb.BorderBrush);

      Extensions.SetBinding(comboBoxEntry, C1ComboBoxItem.SelectedBackgroundProperty, this, (cmb) => cmb.SelectedBackground);
      Extensions.SetBinding(comboBoxEntry, C1ComboBoxItem.MouseOverBrushProperty, this, (cmb) => cmb.MouseOverBrush);

      comboBoxEntry.MouseLeftButtonUp -= this.handle_ItemClick;
      comboBoxEntry.MouseLeftButtonUp += this.handle_ItemClick;

    }

    private DataTemplate GetDefaultDataTemplate()
    {
      if (this.DisplayMemberPath == null)
        return null;

      if (this.DisplayMemberPath == ".")
        return null;

      if (this.DisplayMemberPath == "")
        return null;

      string itemTemplateString = string.Format(this._defaultDataTrmplateDisplayMemberPath, "{Binding " + this.DisplayMemberPath + "}");

      return PlatformIndependent.C1LoadXaml<DataTemplate>(itemTemplateString);      
    }
    #endregion

    #region Search Index and Text.
    private int MyIndexOf(object value)
    {
      if (value == null)
        return -1;

      if (value.GetType() == typeof(String))
      {
        return FindString((string)value, true, false);
      }
      else
      {
        for (int i = 0; i < this.Items.Count; i++)
        {
          object obj = this.Items[i];
          if (obj.Equals(value))
          {
            return i;
          }
        }
        return -1;
      }
    }

    private bool FindString(string inputText, bool executeExactMatching, bool executeStartsWith, out string outputText)
    {
      outputText = string.Empty;
      int i = FindString(inputText, executeExactMatching, executeStartsWith);

      if (i > -1)
      {
        outputText = this._myConverterBridge.ConvertToString(this.Items[i]);
        if (this.IsDropDownOpen && this.SelectedIndex != i)
        {
          this.SelectedIndex = i;
        }

        return true;
      }
      return false;
    }

    private int FindString(string inputText, bool executeExactMatching, bool executeStartsWith)
    {
      int result;

      if (string.IsNullOrEmpty(inputText))
      return -1;

      if (executeExactMatching)
      {
        result = -1;
        result = DoCircularSearch((item) => string.Compare(item, inputText, IsTextSearchCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) == 0);
        if (result != -1)
        {
          return result;
        }
      }

      if (executeStartsWith)
        return DoCircularSearch((item) => item.StartsWith(inputText, IsTextSearchCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase));
      else
        return -1;
    }

    internal int DoCircularSearch(Func<string, bool> doComparission)
    {
      var selectedIndex = this.SelectedIndex == -1 ? 0 : this.SelectedIndex;
      for (int i = 0; i < Items.Count; i++)
      {
        int j = Math.Max(0, selectedIndex + i) % Items.Count;
        object item = Items[j];

        if (this.ItemConverter != null)
        {
          string itemString = _myConverterBridge.ConvertToString(item);
          if (doComparission(itemString))
          {
            return j;
          }
        }

      }

      return -1;
    }
    #endregion
    /// <summary>
    /// Scroll selected into view if drop-down is open and is not on the current page.
    /// </summary>
    private void ScrollSelectedIntoView()
    {
      if (_elementScrollViewer == null)
        return;

      if (this.SelectedIndex < 0)
        return;

      if (!this.IsDropDownOpen)
        return;

      if (this.IsOnCurrentPage(this.SelectedIndex))
        return;

      if (_elementScrollViewer.VerticalOffset - this.SelectedIndex > 0)
      {
        _elementScrollViewer.ScrollToVerticalOffset(SelectedIndex);
      }
      else
      {
        _elementScrollViewer.ScrollToVerticalOffset(SelectedIndex - _elementScrollViewer.ViewportHeight + 1);
      }


    }

    #region Propiedades

    // Dependency properties
    /// <summary>
    /// Gets or sets the object <see cref="ItemsControl.Items"/> at the selected index.
    /// </summary>
    /// <remarks>
    /// 
    /// The selection can be done at the Xaml level, using <see cref="C1ComboBoxItem.IsSelected"/>:
    /// 
    /// <code lang="xml">
    /// 
    /// &lt;my:C1ComboBox&gt;
    ///   &lt;my:C1ComboBoxItem&gt;1&lt;/my:C1ComboBoxItem&gt;&lt;my:C1ComboBoxItem&gt;2&lt;/my:C1ComboBoxItem&gt;
    ///   &lt;my:C1ComboBoxItem IsSelected="true"&gt;3&lt;/my:C1ComboBoxItem&gt;
    ///     &lt;my:C1ComboBoxItem&gt;4&lt;/my:C1ComboBoxItem&gt;&lt;my:C1ComboBoxItem&gt;5&lt;/my:C1ComboBoxItem&gt;
    ///   &lt;/my:C1ComboBox.Items&gt;
    ///  
    /// &lt;/my:C1ComboBox&gt;
    /// </code>
    /// 
    /// </remarks>
    public object SelectedItem
    {
      get { return this.GetValue(SelectedItemProperty); }
      set { this.SetValue(SelectedItemProperty, value); }
    }

    private bool _throwSelectedItemChanged;
    /// <summary>
    /// Occurs when <see cref="SelectedItem"/> changes value.
    /// </summary>
    /// <remarks>
    /// 
    /// The following sample shows the usage of the SelectedItemChanged event:
    /// 
    /// <code lang="cs">
    /// void selectedItemChanged(object sender, DataPropertyChangeEventArgs &lt;object&gt; e)
    /// {
    ///   MessageBox.Show("Old Value = " + e.OldValue.ToString() + "; New Value = " + e.NewValue.ToString());
    /// }
    /// 
    /// control.SelectedItemChanged += new PropertyChangedEventHandler&lt;object&gt;(selectedItemChanged);
    /// </code>
    /// <code lang="vb">
    /// Sub selectedItemChanged(sender As Object, e As DataPropertyChangeEventArgs( Of Object))
    ///    MessageBox.Show("Old Value = " + e.OldValue.ToString() + "; New Value = " + e.NewValue.ToString())
    /// End Sub
    /// </code>
    /// 
    /// </remarks>
    public event EventHandler<PropertyChangedEventArgs<object>> SelectedItemChanged;

    private static void OnSelectedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var target = d as C1ComboBox;
      Debug.Assert(target != null);
      object oldValue = (object)e.OldValue;
      target.OnSelectedItemChanged(oldValue);
      if (target.SelectedItemChanged != null && target._throwSelectedItemChanged)
      {
        target.SelectedItemChanged(target, new PropertyChangedEventArgs<object>() { OldValue = (object)e.OldValue, NewValue = (object)e.NewValue });
      }
      
    }

    /// <summary>
    /// Gets or sets the index for the selected item. 
    /// </summary>
    /// <remarks>
    /// 
    /// The following sample gets or sets the index of selected item:
    /// 
    /// <code lang="cs">
    /// control.SelectedIndex = 3;
    /// </code>
    /// <code lang="vb">
    /// control.SelectedIndex = 3
    /// </code>
    /// 
    /// </remarks>
    /// <value>
    /// An <see cref="Integer"/> Index of the selected item. If no item is selected, the default value is -1. 
    /// </value>
    public int SelectedIndex
    {
      get { return (int)this.GetValue(SelectedIndexProperty); }
      set { this.SetValue(SelectedIndexProperty, (int)value); }
    }

    private bool _throwSelectedIndexChanged;
    /// <summary>
    /// Occurs when the property <see cref="SelectedIndex"/> changes.
    /// </summary>
    /// <remarks>
    /// 
    /// The following sample shows the usage of the SelectedIndexChanged event:
    /// 
    /// <code lang="cs">
    /// void violetSelectedIndexChanged(object sender, DataPropertyChangeEventArgs &lt;Integer&gt; e)
    /// {
    ///   MessageBox.Show("Old Value = " + e.OldValue.ToString() + "; New Value = " + e.NewValue.ToString());
    /// }
    /// 
    /// control.SelectedIndexChanged += new PropertyChangedEventHandler&lt;int&gt;(violetSelectedIndexChanged);
    /// </code>
    /// <code lang="vb">
    /// Sub violetSelectedIndexChanged(sender As Object, e As DataPropertyChangeEventArgs( Of Integer))
    ///   MessageBox.Show("Old Value = " + e.OldValue.ToString() + "; New Value = " + e.NewValue.ToString())
    /// End Sub
    /// 
    /// control.SelectedIndexChanged() += New PropertyChangedEventHandler( Of Integer)(AddressOf violetSelectedIndexChanged)
    /// </code>
    /// 
    /// </remarks>
    public event EventHandler<PropertyChangedEventArgs<int>> SelectedIndexChanged;


    private static void OnSelectedIndexPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var target = d as C1ComboBox;
      Debug.Assert(target != null);
      int oldValue = (int)e.OldValue;
      target.OnSelectedIndexChanged(oldValue);
      if (target.SelectedIndexChanged != null && target._throwSelectedIndexChanged)
      {
        target.SelectedIndexChanged(target, new PropertyChangedEventArgs<int>() { OldValue = (int)e.OldValue, NewValue = (int)e.NewValue });
      }
    }

    /// <summary>
    /// Gets and sets the path from the SelectedItem to its associated value 
    /// when using SelectedValue.
    /// </summary>
    /// <remarks>
    /// 
    /// Setting the SelectedValue property will update the selected item to the item that has 
    /// a selected value matching the specified value. 
    /// Selecting an item will update the SelectedValue value to the value at the specified 
    /// SelectedValuePath within the selected item.
    /// 
    /// <example>
    /// The following example shows the usage of the the SelectedValuePath property:
    /// <code lang="cs">
    /// control.SelectedValuePath = "CurrencyCode";
    /// </code>
    /// <code lang="vb">
    /// control.SelectedValuePath = "CurrencyCode"
    /// </code>
    /// </example>
    /// 
    /// </remarks>
    /// <value>
    /// A <see cref="System.String"/> value containg the full path to the property from where the SelectedItem is taken. 
    /// </value>
    public string SelectedValuePath
    {
      get { return (string)this.GetValue(SelectedValuePathProperty); }
      set { this.SetValue(SelectedValuePathProperty, value); }
    }

    /// <summary>
    /// Gets or sets a value, obtained using SelectedValuePath, that indicates
    /// the content of the selected item. SelectedIndex is updated in any case.
    /// </summary>
    /// <remarks>
    /// 
    /// SelectedValue is useful to extract a property if it's different that the one showed. 
    /// Setting the SelectedValue property will update the selected item to the item that has 
    /// a selected value matching the specified value. 
    /// Selecting an item will update the SelectedValue value to the value at the specified 
    /// SelectedValuePath within the selected item.
    /// For example, for an ItemsControl whose Items are all strings, the SelectedValuePath 
    /// would properly be "". In order to have the SelectedValue property show the Length of 
    /// the selected string, the proper SelectedValuePath would be "Length".
    /// 
    /// <example>
    /// The following example shows the usage of the the SelectedValuePath and SelectedValue properties:
    /// <code lang="cs">
    /// control.SelectedValuePath = "CurrencyCode";
    /// control.SelectedValue = "USD";
    /// </code>
    /// <code lang="vb">
    /// control.SelectedValuePath = "CurrencyCode"
    /// control.SelectedValue = "USD"
    /// </code>
    /// </example>
    /// In this case the SelectedItem (if the Items are currency) will be the one whose cn property is "USD".
    /// </remarks>
    public object SelectedValue
    {
      get { return this.GetValue(SelectedValueProperty); }
      set { this.SetValue(SelectedValueProperty, value); }
    }

    private bool _throwSelectedValueChanged;
    /// <summary>
    /// Occurs when the property <see cref="SelectedValue"/> changes.
    /// </summary>
    /// <remarks> 
    /// 
    /// The following sample shows the usage of the SelectedValueChanged event:
    ///
    /// <code lang="cs">
    /// void SelectedValueChanged(object sender, DataPropertyChangeEventArgs &lt;object&gt; e)
    /// {
    ///   MessageBox.Show("Old Value = " + e.OldValue.ToString() + "; New Value = " + e.NewValue.ToString());
    /// }
    /// 
    /// control.SelectedValueChanged += new PropertyChangedEventHandler&lt;object&gt;(SelectedValueChanged);
    /// </code>
    /// <code lang="vb">
    /// Sub SelectedValueChanged(sender As Object, e As DataPropertyChangeEventArgs( Of Object))
    ///    MessageBox.Show("Old Value = " + e.OldValue.ToString() + "; New Value = " + e.NewValue.ToString())
    /// End Sub
    /// </code>
    /// 
    /// </remarks>
    public event EventHandler<PropertyChangedEventArgs<object>> SelectedValueChanged;

    private static void OnSelectedValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var target = d as C1ComboBox;
      Debug.Assert(target != null);
      object oldValue = (object)e.OldValue;
      target.OnSelectedValueChanged(oldValue);
      if (target.SelectedValueChanged != null && target._throwSelectedValueChanged)
      {
        target.SelectedValueChanged(target, new PropertyChangedEventArgs<object>() { OldValue = (object)e.OldValue, NewValue = (object)e.NewValue });
      }
    }

    /// <summary>
    /// Gets or sets the text that is displayed in the editable portion of the 
    /// <see cref="C1ComboBox"/>.
    /// </summary>
    /// <remarks>
    /// 
    /// Using this property you can programatically set the text of the text portion of the drop-down.
    /// 
    /// <example>
    /// The following example shows the usage of the the Text property:
    /// <code lang="cs">
    /// control.Text = &quot;Edit me!&quot;;
    /// </code>
    /// <code lang="vb">
    /// control.Text = &quot;Edit me!&quot;
    /// </code>
    /// </example>
    /// 
    /// </remarks>
    /// <value>
    /// A <see cref="System.String"/> instance that represents the text portion 
    /// of the <see cref="C1ComboBox"/>.
    /// </value>
    public string Text
    {
      get { return (string)this.GetValue(TextProperty); }
      set { this.SetValue(TextProperty, value); }
    }

    private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var target = d as C1ComboBox;
      Debug.Assert(target != null);
      string oldValue = (string)e.OldValue;
      target.OnTextChanged(oldValue);
    }

    /// <summary>
    /// Gets or sets the converter object used to convert items to strings.
    /// </summary>
    /// <remarks> 
    /// 
    /// In Silverlight, the Item and ItemsSource conversions are done in the combobox, contrary to WPF, where the items are converted in the items.
    /// This difference explains the need for an item converter in Silverlight.
    /// 
    /// <example>
    /// The following example shows the usage of the the ItemConverter property in Silverlight:
    /// <code lang="cs">
    /// control.ItemConverter = new IConverter();
    /// </code>
    /// <code lang="vb">
    /// control.ItemConverter = New IConverter()
    /// </code>
    /// </example>
    /// </remarks>
    public TypeConverter ItemConverter
    {
      get { return (TypeConverter)this.GetValue(ItemConverterProperty); }
      set { this.SetValue(ItemConverterProperty, value); }
    }

    private static void OnItemConverterPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var target = d as C1ComboBox;
      Debug.Assert(target != null);
      TypeConverter oldValue = (TypeConverter)e.OldValue;
      target.OnItemConverterChanged(oldValue);
    }

    /// <summary>
    /// Gets or sets a value that indicates whether the text in the text box portion of 
    /// the drop-down can be modified automatically as the user enters text.
    /// </summary>
    /// <remarks>
    /// 
    /// The AutoComplete property influences how the <see cref="C1ComboBox"/> completes text if
    /// it is editable.
    /// 
    /// If <see cref="AutoComplete"/> is <c>true</c>, a string is auto completed when a key is 
    /// typed in the drop-down. 
    /// If <see cref="AutoComplete"/> is <c>false</c>, and <see cref="IsEditable"/> is <c>true</c>,
    /// the drop-down doesn't auto complete.
    /// If <see cref="AutoComplete"/> is <c>false</c>, and <see cref="IsEditable"/> is <c>false</c>,
    /// the drop-down will do a circular search and, if a match is found, it will be shown.    
    /// Setting this property to <c>false</c> avoid auto complete.
    /// 
    /// </remarks>
    public bool AutoComplete
    {
      get { return (bool)this.GetValue(AutoCompleteProperty); }
      set { this.SetValue(AutoCompleteProperty, value); }
    }

    private static void OnAutoCompletePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var target = d as C1ComboBox;
      Debug.Assert(target != null);
      bool oldValue = (bool)e.OldValue;
      target.OnAutoCompleteChanged(oldValue);
    }

    /// <summary>
    /// Gets or sets the maximum number of items allowed to be shown in the drop-down portion of the <see cref="C1ComboBox"/>.
    /// </summary>
    /// <remarks>
    /// 
    /// The MaxDropDownItems property represents the most amount of items allowed to be shown in the drop-down portion of
    /// the <see cref="C1ComboBox"/> at one time.
    /// 
    /// If there are more items than what MaxDropDownItems allows, the drop-down will only show MaxDropDownItems
    /// amount of items and will need to scroll to see more items. In this case, the drop-down will stay at the set height even if there 
    /// are less items present than allowed by MaxDropDownItems.
    /// 
    /// If MaxDropDownItems is less than <c>7</c>, there will be space to show all of the needed items.
    /// If MaxDropDownItems is <c>7</c> or greater, there would not be enough space for the items, so the drop-down will need to scroll
    /// to see all of the items.
    /// 
    /// </remarks>
    /// <seealso cref="DefaultItemHeight"/>
    [Obsolete("Use MaxDropDownHeight")]
    public int MaxDropDownItems
    {
      get { return (int)this.GetValue(MaxDropDownItemsProperty); }
      set { this.SetValue(MaxDropDownItemsProperty, (int)value); }
    }

    /// <summary>
    /// Gets or sets the height of the item shown in the drop-down list portion of the <see cref="C1ComboBox"/>.
    /// </summary>
    /// <remarks> 
    /// 
    /// The drop-down list of the <see cref="C1ComboBox"/> displays each item of the list in a ComboBoxItem object.
    /// By changing the height of each item container in the drop-down list, the <see cref="C1ComboBox"/> can be adjusted to 
    /// better fit the desired look of the control and layout.
    /// 
    /// </remarks>
    /// <seealso cref="MaxDropDownItems"/>
    [Obsolete("Use ItemContainerStyle")]
    public double DefaultItemHeight
    {
      get { return (double)this.GetValue(DefaultItemHeightProperty); }
      set { this.SetValue(DefaultItemHeightProperty, (double)value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the user is allowed to type in 
    /// the <see cref="C1ComboBox"/>'s text box portion.
    /// if <see cref="AutoComplete"/> is true then IsEditable will be automatically changed to false.
    /// </summary>
    /// <remarks>
    /// 
    /// Only if <see cref="AutoComplete"/> is false, IsEditable is configurable.
    /// <example>
    /// The following example shows the usage of the the IsEditable property:
    /// <code lang="cs">
    /// control.AutoComplete = false;
    /// control.IsEditable = true;
    /// </code>
    /// <code lang="vb">
    /// control.AutoComplete = false
    /// control.IsEditable = true
    /// </code>
    /// </example>
    /// 
    /// </remarks>
    public bool IsEditable
    {
      get { return (bool)this.GetValue(IsEditableProperty); }
      set { this.SetValue(IsEditableProperty, (bool)value); }
    }

    private static void OnIsEditablePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var target = d as C1ComboBox;
      Debug.Assert(target != null);
      bool oldValue = (bool)e.OldValue;
      target.OnIsEditableChanged(oldValue);
    }

    /// <summary>
    /// The object that describes the empty text box when data is not selected. 
    /// </summary>
    /// <remarks>
    /// 
    /// Watermarks only appear when the combo box <see cref="IsEditable"/> is true and the combo 
    /// box text box is empty.
    /// 
    /// <example>
    /// The following example shows the usage of the the Watermark property:
    /// <code lang="cs">
    /// control.Watermark = &quot;Edit me!&quot;;
    /// </code>
    /// <code lang="vb">
    /// control.Watermark = &quot;Edit me!&quot;
    /// </code>
    /// </example>
    /// 
    /// </remarks>
    public object Watermark
    {
      get { return (object)this.GetValue(WatermarkProperty); }
      set { this.SetValue(WatermarkProperty, (object)value); }
    }

    /// <summary>
    /// Gets or sets the Style applied to the internal ComboBoxItem instances generated for
    /// each Item.
    /// </summary>
    /// <remarks>
    /// 
    /// The ComboBox exposes its items as <see cref="C1ComboBoxItem"/> objects.  An items ItemContainerStyle
    /// property can be set to a Style instance that will apply to the ComboBoxItem instance of an associated Item.
    /// 
    /// </remarks>    
    public Style ItemContainerStyle
    {
      get { return (Style)this.GetValue(ItemContainerStyleProperty); }
      set { this.SetValue(ItemContainerStyleProperty, (Style)value); }
    }

    /// <summary>
    /// Gets or sets how text in a <see cref="C1ComboBox"/> is horizontally aligned.
    /// </summary>
    /// <remarks>
    ///
    /// The possible values are:
    /// <list type="table">
    /// <item>
    /// <term><see cref="System.Windows.TextAlignment.Left"/></term>
    /// <description></description>
    /// </item>
    /// <item>
    /// <term><see cref="System.Windows.TextAlignment.Center"/></term>
    /// <description></description>
    /// </item>
    /// <item>
    /// <term><see cref="System.Windows.TextAlignment.Right"/></term>
    /// <description></description>
    /// </item>
    /// <item>
    /// <term><see cref="System.Windows.TextAlignment.Justify"/></term>
    /// <description></description>
    /// </item>
    /// </list>
    ///
    /// </remarks>
    public TextAlignment TextAlignment
    {
      get { return (TextAlignment)this.GetValue(TextAlignmentProperty); }
      set { this.SetValue(TextAlignmentProperty, (TextAlignment)value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the <see cref="C1ComboBox"/> is 
    /// expanded to show the list of the items.
    /// </summary>
    /// <remarks>
    /// 
    /// A value of true indicates that the drop-down list portion of the <see cref="C1ComboBox"/> is opened. A value
    /// of false indicates that the drop-down list portion of the <see cref="C1ComboBox"/> is hidden.
    /// 
    /// This property influences how the <see cref="C1ComboBox"/> looks and behaves.
    /// If this property is true, then the drop-down list portion of the <see cref="C1ComboBox"/> is visible and can be interacted
    /// with. If the property is false, this part of the <see cref="C1ComboBox"/> will be collapsed.
    /// 
    /// The visiblity of the drop-down can also be accessed through the <see cref="C1DropDown.IsOpen"/> property.
    /// 
    /// </remarks>
    public bool IsDropDownOpen
    {
      get { return (bool)this.GetValue(IsDropDownOpenProperty); }
      set { this.SetValue(IsDropDownOpenProperty, (bool)value); }
    }

    private bool _throwIsDropDownOpenChanged;
    /// <summary>
    /// Occurs when <see cref="IsDropDownOpen"/> changes.
    /// </summary>
    /// <remarks>
    /// 
    /// The following sample shows the usage of the IsDropDownOpenEventChanged event:
    /// 
    /// <code lang="cs">
    /// void comboIsDropDownOpenChanged(object sender, DataPropertyChangeEventArgs &lt;bool&gt; e)
    /// {
    ///   MessageBox.Show("Old Value = " + e.OldValue.ToString() + "; New Value = " + e.NewValue.ToString());
    /// }
    /// 
    /// control.IsDropDownOpenChanged += new PropertyChangedEventHandler&lt;bool&gt;(comboIsDropDownOpenChanged);
    /// </code>
    /// <code lang="vb">
    /// Sub comboIsDropDownOpenChanged(sender As Object, e As DataPropertyChangeEventArgs( Of Boolean))
    ///    MessageBox.Show("Old Value = " + e.OldValue.ToString() + "; New Value = " + e.NewValue.ToString())
    /// End Sub
    /// </code>
    /// 
    /// </remarks>
    public event EventHandler<PropertyChangedEventArgs<bool>> IsDropDownOpenChanged;

    private static void OnIsDropDownOpenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var target = d as C1ComboBox;
      Debug.Assert(target != null);
      bool oldValue = (bool)e.OldValue;
      target.OnIsDropDownOpenChanged(oldValue);
      if (target.IsDropDownOpenChanged != null && target._throwIsDropDownOpenChanged)
      {
        target.IsDropDownOpenChanged(target, new PropertyChangedEventArgs<bool>() { OldValue = (bool)e.OldValue, NewValue = (bool)e.NewValue });
      }
      target.ChangeVisualStateDropDownOpen(true);
    }

    /// <summary>
    /// Gets or sets the height of the <see cref="C1ComboBox"/> drop-down.
    /// </summary>
    /// <remarks>
    /// 
    /// <example>
    /// The following example shows the usage of the the DropDownHeight property:
    /// <code lang="cs">
    /// control.DropDownHeight = 350;
    /// </code>
    /// <code lang="vb">
    /// control.DropDownHeight = 350
    /// </code>
    /// </example>
    /// 
    /// </remarks>
    /// <value>A Double value &gt;= 0. Default value is NaN.</value>
    public double DropDownHeight
    {
      get { return (double)this.GetValue(DropDownHeightProperty); }
      set { this.SetValue(DropDownHeightProperty, (double)value); }
    }

    /// <summary>
    /// Gets or sets the width of the <see cref="C1ComboBox"/> drop-down.
    /// </summary>
    /// <remarks>
    /// 
    /// If <see cref="DropDownWidth"/> is <c>NaN</c> (default value), the minimum width will be control's <c>ActualWidth</c>.
    ///
    /// <example>
    /// The following example shows the usage of the DropDownWidth property in WPF:
    /// <code lang="cs">
    /// control.DropDownWidth = 350;
    /// </code>
    /// <code lang="vb">
    /// control.DropDownWidth = 350
    /// </code>
    /// </example>
    /// 
    /// </remarks>
    /// <value>A Double value &gt;= 0. Default value is NaN.</value>
    public double DropDownWidth
    {
      get { return (double)this.GetValue(DropDownWidthProperty); }
      set { this.SetValue(DropDownWidthProperty, (double)value); }
    }

    /// <summary>
    /// Gets or sets the maximum height of the drop-down menu.
    /// </summary>
    /// <remarks>
    /// 
    /// <example>
    /// The following example shows the usage of the the MaxDropDownHeight property:
    /// <code lang="cs">
    /// control.MaxDropDownHeight=350;
    /// </code>
    /// <code lang="vb">
    /// control.MaxDropDownHeight=350
    /// </code>
    /// </example>
    /// 
    /// </remarks>
    /// <value>
    /// It must be a positive <see cref="System.Double"/>. Default is <c>226</c>.
    /// </value>
    public double MaxDropDownHeight
    {
      get { return (double)this.GetValue(MaxDropDownHeightProperty); }
      set { this.SetValue(MaxDropDownHeightProperty, (double)value); }
    }

    /// <summary>
    /// Gets or sets the maximum width of the drop-down menu.
    /// </summary>
    /// <remarks>
    /// 
    /// <example>
    /// The following example shows the usage of the the MaxDropDownWidth property:
    /// <code lang="cs">
    /// control.MaxDropDownWidth=350;
    /// </code>
    /// <code lang="vb">
    /// control.MaxDropDownWidth=350
    /// </code>
    /// </example>
    /// 
    /// </remarks>
    /// <value>
    /// It must be a positive <see cref="System.Double"/>. Default is <see cref="Double.PositiveInfinity"/>.
    /// </value>
    public double MaxDropDownWidth
    {
      get { return (double)this.GetValue(MaxDropDownWidthProperty); }
      set { this.SetValue(MaxDropDownWidthProperty, (double)value); }
    }

    /// <summary>
    /// Gets or sets a value which signalizes if the drop-down can expand
    /// downwards or upwards and also if it can be decided automatically. 
    /// </summary>
    /// <remarks>
    /// <para>
    /// Possible values are:
    /// 
    /// <list type="table">
    /// <item>
    /// <term><see cref="DropDownDirection.Downwards"/></term>
    /// <description>Signalizes that the drop-down could only expand downwards. If the element doesn't have any place downwards than the drop-down will stay in its original place and it can be cutted.</description>
    /// </item>
    /// <item>
    /// <term><see cref="DropDownDirection.Upwards"/></term>
    /// <description>Signalizes that the drop-down could only expand upwards. If the element doesn't have any place upwards than the drop-down will stay in its original place and it can be cutted.</description>
    /// </item>
    /// <item>
    /// <term><see cref="DropDownDirection.Automatic"/></term>
    /// <description>Signalizes that the drop-down can be opened upwards or downwards depending upon the current space. If there is no space for a drop-down to be opened, the drop-down will expand in the original direction and can be cutted.</description>
    /// </item>
    /// <item>
    /// <term><see cref="DropDownDirection.BelowOrAbove"/></term>
    /// <description>Preferes to open the drop-down downwards. If there is no space downwards, the drop-down will be opened upwards. If there is no space for a drop-down to be opened, the drop-down will expand in the original direction and can be cutted => the same as if the parameter was <see cref="DropDownDirection.Automatic"/>.</description>
    /// </item>
    /// <item>
    /// <term><see cref="DropDownDirection.AboveOrBelow"/></term>
    /// <description>Preferes to open the drop-down upwards. If there is no space upwards, the drop-down will be opened downwards. If there is no space for a drop-down to be opened, the drop-down will expand in the original direction and can be cutted => the same as if the parameter was <see cref="DropDownDirection.Automatic"/>.</description>
    /// </item>
    /// </list>
    /// <example>
    /// The following example shows the usage of the the DropDownDirection property:
    /// <code lang="cs">
    /// control.DropDownDirection = DropDownDirection.BelowOrAbove;
    /// </code>
    /// <code lang="vb">
    /// control.DropDownDirection = DropDownDirection.BelowOrAbove
    /// </code>
    /// </example>
    /// 
    /// </para>
    /// </remarks>
    /// <value>
    /// It must be a <see cref="DropDownDirection"/>. Default is <see cref="DropDownDirection.BelowOrAbove"/>.
    /// </value>
    public DropDownDirection DropDownDirection
    {
      get { return (DropDownDirection)this.GetValue(DropDownDirectionProperty); }
      set { this.SetValue(DropDownDirectionProperty, (DropDownDirection)value); }
    }

    /// <summary>
    /// Gets or sets the Style that is applied to the internal scroll viewer in the <see cref="C1ComboBox"/>.
    /// Only ScrollBars can be used.
    /// </summary>
    /// <remarks>
    /// 
    /// The internal scroll viewer of the <see cref="C1ComboBox"/> usually has a default style that should be
    /// customized to properly match the combo box's look. This style can vary depending on the version and theme.
    /// The version used will determine the default style, which can be applied as follows in your style application in XAML:
    /// 
    /// <code lang="xml" escaping="on">
    /// ScrollBarStyle="{StaticResource ComboBoxStyleScrollBarStyle}"
    /// </code>
    /// 
    /// </remarks>
    public Style ScrollBarStyle
    {
      get { return (Style)this.GetValue(ScrollBarStyleProperty); }
      set { this.SetValue(ScrollBarStyleProperty, (Style)value); }
    }

    /// <summary>
    /// Gets or sets a value that indicates the amount that the corners are rounded.
    /// A CornerRadius specifies the radius for each corner of a bounding Rectangle.
    /// </summary>
    /// <remarks>
    /// 
    /// The CornerRadius of the <see cref="C1ComboBox"/>'s drop-down items, drop-down and header are
    /// all dependent on this value, so when changed all of these instances 
    /// will update their corner rounding appropriately.
    /// 
    /// </remarks>
    public CornerRadius CornerRadius
    {
      get { return (CornerRadius)this.GetValue(CornerRadiusProperty); }
      set { this.SetValue(CornerRadiusProperty, (CornerRadius)value); }
    }

    /// <summary>
    /// Gets or sets the Brush used when text cursor is draw to indicate the point at which a character will be placed if the user clicks.
    /// </summary>
    public Brush CaretBrush
    {
      get { return (Brush)this.GetValue(CaretBrushProperty); }
      set { this.SetValue(CaretBrushProperty, (Brush)value); }
    }

    private static void OnCaretBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var target = d as C1ComboBox;
      Debug.Assert(target != null);
      Brush oldValue = (Brush)e.OldValue;
      target.OnCaretBrushChanged(oldValue);
    }

    /// <summary>
    /// Gets or sets the method used to select items according to the text typed.
    /// </summary>
    public Condition Condition
    {
      get { return (Condition)this.GetValue(ConditionProperty); }
      set { this.SetValue(ConditionProperty, (Condition)value); }
    }

    private static void OnConditionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var target = d as C1ComboBox;
      Debug.Assert(target != null);
      Condition oldValue = (Condition)e.OldValue;
      target.OnConditionChanged((object)oldValue);
    }

    /// <summary>
    /// Gets or sets a value that indicates whether the <see cref="C1ComboBox"/> renders its 
    /// focus state.
    /// </summary>
    /// <remarks>
    /// 
    /// When the <see cref="C1ComboBox"/> has focus, a border is highlighted to reflect its focused state.
    /// This property determines if that focus state is shown. If this is property is set to <see cref="Visibility.Visible"/>,
    /// then the <see cref="C1ComboBox"/> will show its focused state. If this property is set to <see cref="Visibility.Collapsed"/>, then
    /// the focused state is not reflected.
    /// </remarks>
    public Visibility FocusCuesVisibility
    {
      get { return (Visibility)this.GetValue(FocusCuesVisibilityProperty); }
      set { this.SetValue(FocusCuesVisibilityProperty, (Visibility)value); }
    }

    /// <summary>
    /// Gets or sets a value that indicates whether the <see cref="C1ComboBox"/> renders its 
    /// disabled state.
    /// </summary>
    /// <remarks>
    /// 
    /// When the <see cref="C1ComboBox"/> is disabled, it is rendered with a subtle gray highlight to reflect its disabled
    /// state. This property determines if that disabled state is shown. If this property is set to 
    /// <see cref="Visibility.Visible"/>, then the <see cref="C1ComboBox"/> will show its disabled state. If this property is set to 
    /// <see cref="Visibility.Collapsed"/>, then the disabled state is not reflected.
    /// </remarks>
    public Visibility DisabledCuesVisibility
    {
      get { return (Visibility)this.GetValue(DisabledCuesVisibilityProperty); }
      set { this.SetValue(DisabledCuesVisibilityProperty, (Visibility)value); }
    }

    private bool _throwIsMouseOverChanged;
    /// <summary>
    /// Occurs when IsMouseOver value changes.
    /// </summary>
    /// <remarks>
    /// 
    /// A value of true indicates that the mouse pointer is over the <see cref="C1ComboBox"/>. 
    /// A value of false indicates that the mouse pointer is not over the object. The default is false.
    /// 
    /// </remarks>
    public event EventHandler<PropertyChangedEventArgs<bool>> IsMouseOverChanged;

    private static void OnIsMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var target = d as C1ComboBox;
      Debug.Assert(target != null);
      if (target.IsMouseOverChanged != null && target._throwIsMouseOverChanged)
      {
        target.IsMouseOverChanged(target, new PropertyChangedEventArgs<bool>() { OldValue = (bool)e.OldValue, NewValue = (bool)e.NewValue });
      }
      target.ChangeVisualStateCommon(true);
    }

    internal bool ForceMouseOver
    {
      get { return (bool)this.GetValue(ForceMouseOverProperty); }
      set { this.SetValue(ForceMouseOverProperty, (bool)value); }
    }

    private static void OnForceMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var target = d as C1ComboBox;
      Debug.Assert(target != null);
      target.ChangeVisualStateCommon(true);
    }

    private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var target = d as C1ComboBox;
      Debug.Assert(target != null);
      target.ChangeVisualStateFocus(true);
    }

    /// <summary>
    /// Gets or sets the Style that is applied to the internal validation decorator in the <see cref="C1ComboBox"/>.
    /// Only <see cref="C1ValidationDecorator"/> can be used.
    /// </summary>
    public Style ValidationDecoratorStyle
    {
      get { return (Style)this.GetValue(ValidationDecoratorStyleProperty); }
      set { this.SetValue(ValidationDecoratorStyleProperty, (Style)value); }
    }    

    /// <summary>
    /// Gets or sets the color for an item on mouse over.
    /// </summary>
    public Brush MouseOverBrush
    {
      get { return (Brush)this.GetValue(MouseOverBrushProperty); }
      set { this.SetValue(MouseOverBrushProperty, (Brush)value); }
    }

    /// <summary>
    /// Gets or sets the Brush that paints the items in a list when selected.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Brush SelectionBackground
    {
      get { return (Brush)this.GetValue(SelectionBackgroundProperty); }
      set { this.SetValue(SelectionBackgroundProperty, value); }
    }

    /// <summary>
    /// Gets or sets the Brush that paints the items in a list when selected.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Brush SelectionForeground
    {
      get { return (Brush)this.GetValue(SelectionForegroundProperty); }
      set { this.SetValue(SelectionForegroundProperty, value); }
    }

    /// <summary>
    /// Gets or sets the color for selected items.
    /// </summary>
    public Brush SelectedBackground
    {
      get { return (Brush)this.GetValue(SelectedBackgroundProperty); }
      set { this.SetValue(SelectedBackgroundProperty, (Brush)value); }
    }

    /// <summary>
    /// Gets or sets the color of the selected item when the ComboBox loses focus.
    /// </summary>
    public Brush PressedBrush
    {
      get { return (Brush)this.GetValue(PressedBrushProperty); }
      set { this.SetValue(PressedBrushProperty, (Brush)value); }
    }

    /// <summary>
    /// Gets or sets the color for items when the ComboBox has focus.
    /// </summary>
    public Brush FocusBrush
    {
      get { return (Brush)this.GetValue(FocusBrushProperty); }
      set { this.SetValue(FocusBrushProperty, (Brush)value); }
    }

    /// <summary>
    /// Gets or sets the color for the button.
    /// </summary>
    /// <remarks>
    /// 
    /// <example>
    /// The following example show the usage of the ButtonBackground property:
    /// <code lang="cs">
    /// control.ButtonBackground = new SolidColorBrush(Colors.Blue);
    /// </code>
    /// </example>
    /// </remarks>
    public Brush ButtonBackground
    {
      get { return (Brush)this.GetValue(ButtonBackgroundProperty); }
      set { this.SetValue(ButtonBackgroundProperty, (Brush)value); }
    }

    /// <summary>
    /// Gets or sets the color for the arrow in the <see cref="C1ComboBox"/>.
    /// </summary>
    /// <remarks>
    /// 
    /// <example>
    /// The following example show the usage of the ButtonForeground property:
    /// <code lang="cs">
    /// control.ButtonForeground = new SolidColorBrush(Colors.Blue);
    /// </code>
    /// </example>
    /// </remarks>
    public Brush ButtonForeground
    {
      get { return (Brush)this.GetValue(ButtonForegroundProperty); }
      set { this.SetValue(ButtonForegroundProperty, (Brush)value); }
    }
    #endregion

    // Dependency properties
    #region DependencyProperties

    private static readonly DependencyProperty DisplayMemberPathShadowProperty = DependencyProperty.Register(
                                "DisplayMemberPathShadow",
                                typeof(object),
                                typeof(C1ComboBox),
                                new PropertyMetadata(
                                (DependencyObject s, DependencyPropertyChangedEventArgs e) =>
                                {
                                  var cmb = (C1ComboBox)s;
                                  cmb.UpdateHeaderTemplate();
                                }));

    private static readonly DependencyProperty ItemTemplateShadowProperty = DependencyProperty.Register(
                                "ItemTemplateShadow",
                                typeof(object),
                                typeof(C1ComboBox),
                                new PropertyMetadata(
                                (DependencyObject s, DependencyPropertyChangedEventArgs e) =>
                                {
                                  var cmb = (C1ComboBox)s;
                                  cmb.UpdateHeaderTemplate();
                                }));

    private static readonly DependencyProperty ScrollViewerViewportHeightShadowProperty = DependencyProperty.Register(
                                "ScrollViewerViewportHeightShadow",
                                typeof(double),
                                typeof(C1ComboBox),
                                new PropertyMetadata(
                                (DependencyObject s, DependencyPropertyChangedEventArgs e) =>
                                {
                                  var cmb = (C1ComboBox)s;
                                  {
                                  var idx = cmb.SelectedIndex; 
                                  var oldValue = (double)e.OldValue; 
                                  if(cmb._elementScrollViewer.VerticalOffset == idx - oldValue + /* magic number */ 1)
                                    cmb.Dispatcher.BeginInvoke(new Action(() => { cmb.ScrollSelectedIntoView(); }));    
                                }
                              }));
    /// <summary>
    /// Identifies the <see cref="C1ComboBox.SelectedItem"/> dependency property. 
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.SelectedItem"/> dependency property.
    /// Setting the SelectedItem property will update the selected index to match the index of the
    /// specified item.  Selecting an item in the <see cref="System.Windows.Controls.ItemsControl.Items"/>
    /// collection will update the SelectedItem value to that item.
    ///
    /// </remarks>    
    public static readonly DependencyProperty SelectedItemProperty =
      DependencyProperty.Register(
        "SelectedItem",
        typeof(object),
        typeof(C1ComboBox),
        new PropertyMetadata(OnSelectedItemPropertyChanged));

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.SelectedIndex"/> dependency property. 
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.SelectedIndex"/> dependency property.
    /// 
    /// The default value of this property is -1. If there is no item selected (or 
    /// there are no items), this property returns -1. Setting the SelectedIndex to -1
    /// will de-select any selected item and set the SelectedItem to null.
    /// If the ItemsControl contains not generated items the value you assign for the SelectedIndex 
    /// property is stored internally and used to set the selection when the items are generated.
    /// 
    /// </remarks>    
    public static readonly DependencyProperty SelectedIndexProperty =
      DependencyProperty.Register(
        "SelectedIndex",
        typeof(int),
        typeof(C1ComboBox),
        new PropertyMetadata(NOTHING_SELECTED_INDEX, OnSelectedIndexPropertyChanged));

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.SelectedValuePath"/> dependency property. 
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.SelectedValuePath"/> dependency property.
    /// 
    /// The expression can include paths for:
    /// Properties: ie: "A.B" will be stand for obj.A.B 
    /// Indexers: ie: "A[5]" will be stand for obj.A[5].
    /// Relative sources: "." Means the same as the item being bound. ie: For an item of type 
    /// Person the path "A.Address[3].ZipCode" would point to the ZipCode of the element in 
    /// the Address of the Person (for example obj.A.B, where A is a property of item and B 
    /// is an indexer in A or a property of A). 
    /// Setting the SelectedValuePath property will update the selected item to the item that has 
    /// a selected value matching the specified value. 
    /// Selecting an item will update the SelectedValue value to the value at the specified 
    /// SelectedValuePath within the selected item. 
    /// 
    /// </remarks>    
    public static readonly DependencyProperty SelectedValuePathProperty =
      DependencyProperty.Register(
        "SelectedValuePath",
        typeof(string),
        typeof(C1ComboBox),
        null);

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.SelectedValue"/> dependency property. 
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.SelectedValue"/> dependency property.
    /// 
    /// Setting the SelectedValue property will update the selected item to the item that has 
    /// a selected value matching the specified value. 
    /// Selecting an item will update the SelectedValue value to the value at the specified 
    /// SelectedValuePath within the selected item.
    /// For example, for an ItemsControl whose Items are all strings, the SelectedValuePath 
    /// would properly be "". In order to have the SelectedValue property show the Length of 
    /// the selected string, the proper SelectedValuePath would be "Length".
    /// 
    /// </remarks>    
    public static readonly DependencyProperty SelectedValueProperty =
      DependencyProperty.Register(
        "SelectedValue",
        typeof(object),
        typeof(C1ComboBox),
        new PropertyMetadata(OnSelectedValuePropertyChanged));

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.Text"/> dependency property.
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.Text"/> dependency property.
    /// 
    /// </remarks>    
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register(
            "Text",
            typeof(string),
            typeof(C1ComboBox),
            new PropertyMetadata(OnTextPropertyChanged));

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.ItemConverter"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ItemConverterProperty =
        DependencyProperty.Register(
            "ItemConverter",
            typeof(TypeConverter),
            typeof(C1ComboBox),
            new PropertyMetadata(OnItemConverterPropertyChanged));

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.AutoComplete"/> dependency property.
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.AutoComplete"/> dependency property.
    /// 
    /// </remarks>    
    public static readonly DependencyProperty AutoCompleteProperty =
      DependencyProperty.Register(
        "AutoComplete",
        typeof(bool),
        typeof(C1ComboBox),
        new PropertyMetadata(true, OnAutoCompletePropertyChanged));

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.MaxDropDownItems"/> dependency property.
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.MaxDropDownItems"/> dependency property. 
    /// 
    /// </remarks>
    /// <seealso cref="C1ComboBox.DefaultItemHeightProperty"/>    
    [System.Obsolete("Use MaxDropDownHeight")]
    public static readonly DependencyProperty MaxDropDownItemsProperty =
      DependencyProperty.Register(
        "MaxDropDownItems",
        typeof(int),
        typeof(C1ComboBox),
        new PropertyMetadata(-99));

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.DefaultItemHeight"/> dependency property.
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.DefaultItemHeight"/> dependency property.
    /// 
    /// </remarks>
    /// <seealso cref="C1ComboBox.MaxDropDownItemsProperty"/>    
    [System.Obsolete("Use ItemContainerStyle")]
    public static readonly DependencyProperty DefaultItemHeightProperty =
      DependencyProperty.Register(
        "DefaultItemHeight",
        typeof(double),
        typeof(C1ComboBox),
        null);

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.IsEditable"/> dependency property.
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.IsEditable"/> dependency property.
    /// 
    /// </remarks>    
    public static readonly DependencyProperty IsEditableProperty =
      DependencyProperty.Register(
        "IsEditable",
        typeof(bool),
        typeof(C1ComboBox),
        new PropertyMetadata(false, OnIsEditablePropertyChanged));

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.Watermark"/> dependency property.
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.Watermark"/> dependency property.
    /// 
    /// </remarks>    
    public static readonly DependencyProperty WatermarkProperty =
      DependencyProperty.Register(
        "Watermark",
        typeof(object),
        typeof(C1ComboBox),
         null);

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.ItemContainerStyle"/> dependency property. 
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.ItemContainerStyle"/> dependency property.
    /// 
    /// </remarks>    
    public static readonly DependencyProperty ItemContainerStyleProperty =
      DependencyProperty.Register(
        "ItemContainerStyle",
        typeof(Style),
        typeof(C1ComboBox),
        null);

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.TextAlignment"/> dependency property.
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.TextAlignment"/> dependency property.
    /// 
    /// </remarks>    
    public static readonly DependencyProperty TextAlignmentProperty =
      DependencyProperty.Register(
        "TextAlignment",
        typeof(TextAlignment),
        typeof(C1ComboBox),
        null);

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.IsDropDownOpen"/> dependency property.
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.IsDropDownOpen"/> dependency property.
    /// 
    /// </remarks>    
    public static readonly DependencyProperty IsDropDownOpenProperty =
      DependencyProperty.Register(
        "IsDropDownOpen",
        typeof(bool),
        typeof(C1ComboBox),
        new PropertyMetadata(false, OnIsDropDownOpenPropertyChanged));

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.DropDownHeight"/> dependency property.
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.DropDownHeight"/> dependency property.    
    /// 
    /// </remarks>           
    public static readonly DependencyProperty DropDownHeightProperty =
      DependencyProperty.Register(
        "DropDownHeight",
        typeof(double),
        typeof(C1ComboBox),
        new PropertyMetadata(double.NaN));

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.DropDownWidth"/> dependency property.
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.DropDownWidth"/> dependency property.    
    /// 
    /// </remarks>           
    public static readonly DependencyProperty DropDownWidthProperty =
      DependencyProperty.Register(
        "DropDownWidth",
        typeof(double),
        typeof(C1ComboBox),
        new PropertyMetadata(double.NaN));

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.MaxDropDownHeight"/> dependency property.
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.MaxDropDownHeight"/> dependency property.
    /// </remarks>
    public static readonly DependencyProperty MaxDropDownHeightProperty =
DependencyProperty.Register(
        "MaxDropDownHeight",
        typeof(double),
        typeof(C1ComboBox),
        new PropertyMetadata((double)226));

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.MaxDropDownWidth"/> dependency property.
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.MaxDropDownWidth"/> dependency property.
    /// </remarks>
    public static readonly DependencyProperty MaxDropDownWidthProperty =
      DependencyProperty.Register(
        "MaxDropDownWidth",
        typeof(double),
        typeof(C1ComboBox),
        new PropertyMetadata(double.PositiveInfinity));

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.DropDownDirection"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty DropDownDirectionProperty =
      DependencyProperty.Register(
        "DropDownDirection",
        typeof(DropDownDirection),
        typeof(C1ComboBox),
        new PropertyMetadata(DropDownDirection.BelowOrAbove));

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.ScrollBarStyle"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ScrollBarStyleProperty =
        DependencyProperty.Register(
            "ScrollBarStyle",
            typeof(Style),
            typeof(C1ComboBox),
            null);

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.CornerRadius"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty =
      DependencyProperty.Register(
        "CornerRadius",
        typeof(CornerRadius),
        typeof(C1ComboBox),
        null);

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.CaretBrush"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty CaretBrushProperty =
      DependencyProperty.Register(
        "CaretBrush",
        typeof(Brush),
        typeof(C1ComboBox),
        new PropertyMetadata(OnCaretBrushPropertyChanged));

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.Condition"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ConditionProperty =
DependencyProperty.Register(
        "Condition",
        typeof(Condition),
        typeof(C1ComboBox),
        new PropertyMetadata(Condition.StartWith, OnConditionPropertyChanged));

    /// <summary>
    /// Identifies the <c>FocusCuesVisibility</c> dependency property.
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <c>FocusCuesVisibility</c> dependency property.
    /// 
    /// </remarks>    
    public static readonly DependencyProperty FocusCuesVisibilityProperty =
      DependencyProperty.Register(
        "FocusCuesVisibility",
        typeof(Visibility),
        typeof(C1ComboBox),
        new PropertyMetadata(Visibility.Visible));

    /// <summary>
    /// Identifies the <c>DisabledCuesVisibility</c> dependency property.
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <c>DisabledCuesVisibility</c> dependency property.
    /// </remarks>    
    public static readonly DependencyProperty DisabledCuesVisibilityProperty =
      DependencyProperty.Register(
        "DisabledCuesVisibility",
        typeof(Visibility),
        typeof(C1ComboBox),
        new PropertyMetadata(Visibility.Visible));

    internal static readonly DependencyProperty ForceMouseOverProperty =
      DependencyProperty.Register(
        "ForceMouseOver",
        typeof(bool),
        typeof(C1ComboBox),
        new PropertyMetadata(OnForceMouseOverPropertyChanged));

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.ValidationDecoratorStyle"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ValidationDecoratorStyleProperty =
      DependencyProperty.Register(
        "ValidationDecoratorStyle",
        typeof(Style),
        typeof(C1ComboBox),
        null);

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.MouseOverBrush"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty MouseOverBrushProperty =
      DependencyProperty.Register(
        "MouseOverBrush",
        typeof(Brush),
        typeof(C1ComboBox),
        null);

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.SelectionBackground"/> dependency property.
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.SelectionBackground"/> dependency property.
    /// 
    /// </remarks>
    public static readonly DependencyProperty SelectionBackgroundProperty =
      DependencyProperty.Register(
        "SelectionBackground",
        typeof(Brush),
        typeof(C1ComboBox),
        null);

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.SelectionForeground"/> dependency property.
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.SelectionForeground"/> dependency property.
    /// 
    /// </remarks>    
    public static readonly DependencyProperty SelectionForegroundProperty =
      DependencyProperty.Register(
        "SelectionForeground",
        typeof(Brush),
        typeof(C1ComboBox),
        null);

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.SelectedBackground"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty SelectedBackgroundProperty =
      DependencyProperty.Register(
        "SelectedBackground",
        typeof(Brush),
        typeof(C1ComboBox),
        null);

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.PressedBrush"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty PressedBrushProperty =
      DependencyProperty.Register(
        "PressedBrush",
        typeof(Brush),
        typeof(C1ComboBox),
        null);

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.FocusBrush"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty FocusBrushProperty =
      DependencyProperty.Register(
        "FocusBrush",
        typeof(Brush),
        typeof(C1ComboBox),
        null);

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.ButtonBackground"/> dependency property.
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.ButtonBackground"/> dependency property.
    /// </remarks>    
    public static readonly DependencyProperty ButtonBackgroundProperty =
      DependencyProperty.Register(
        "ButtonBackground",
        typeof(Brush),
        typeof(C1ComboBox),
        null);

    /// <summary>
    /// Identifies the <see cref="C1ComboBox.ButtonForeground"/> dependency property.
    /// </summary>
    /// <remarks>
    /// 
    /// Identifies the <see cref="C1ComboBox.ButtonForeground"/> dependency property.
    /// 
    /// </remarks>    
    public static readonly DependencyProperty ButtonForegroundProperty =
      DependencyProperty.Register(
        "ButtonForeground",
        typeof(Brush),
        typeof(C1ComboBox),
        null);
    #endregion

    // constructor

    #region Constructor
    
    /// <summary>
    /// Initializes a new instance of the <see cref="C1ComboBox"/> class.
    /// </summary>
    public C1ComboBox()  
    {
      this._changed = false;
      this._setting = false;
      this._desiredIndex = -1;
      this._displayDDL = false;
      this._changeItemsInternal = false;
      this._tempItems = new List<object>();
      this._filterItems = new List<object>();
      this._filterItem = null;
      this._itemClick = false;
      this.lastDelete = 2;
      this.isFound = false;

      this._throwSelectedItemChanged = true;
      this._throwSelectedIndexChanged = true;
      this._throwSelectedValueChanged = true;
      this._throwIsDropDownOpenChanged = true;
      this._throwIsMouseOverChanged = true;

      this.DefaultStyleKey = typeof(C1ComboBox);

      this.Loaded += (s, e) =>
      {
        this.ChangeVisualStateDropDownOpen(false);
        this.ChangeVisualStateCommon(false);
        this.ChangeVisualStateFocus(false);
      };

      this.IsEnabledChanged += (s, a) =>
      {
        this.ChangeVisualStateCommon(true);
      };

      this.SetCustomDefaultValues();
    }
    #endregion

    // Template
    #region Template

    #region Template parts

    internal bool _isLoaded;
    internal C1TextEditableContentControl _elementComboHeader;
    internal ScrollViewer _elementScrollViewer;
    internal C1DropDown _elementDropDown;
    internal FrameworkElement _elementHeaderClickInterceptor;
    #endregion

    // Other code
    #region Additional members
    /// <summary>
    /// Builds the visual tree for the <see cref="C1ComboBox"/> control 
    /// when a new template is applied.
    /// </summary>
    /// <remarks>
    /// 
    /// In simplest terms, this method is called when the control is created. 
    /// Overriding this method is the best way to build the initial visual subtree 
    /// of the control.
    /// 
    /// </remarks>
    public override void OnApplyTemplate()
    {
      string errorMessage = string.Empty;
      
      base.OnApplyTemplate();
      this._isLoaded = true;

      this._elementComboHeader = this.GetTemplateChild<C1TextEditableContentControl>(ComboHeaderElementName, true, ref errorMessage);
      if (this._elementComboHeader != null)
        InitializeComboHeaderPart();

      this._elementScrollViewer = this.GetTemplateChild<ScrollViewer>(ScrollViewerElementName, true, ref errorMessage);
      if (this._elementScrollViewer != null)
        InitializeScrollViewerPart();

      this._elementDropDown = this.GetTemplateChild<C1DropDown>(DropDownElementName, true, ref errorMessage);
      if (this._elementDropDown != null)
        InitializeDropDownPart();

      this._elementHeaderClickInterceptor = this.GetTemplateChild<FrameworkElement>(HeaderClickInterceptorElementName, false, ref errorMessage);
      if (this._elementHeaderClickInterceptor != null)
        InitializeHeaderClickInterceptorPart();

      if (!string.IsNullOrEmpty(errorMessage))
      {
        this._isLoaded = false;
        if (this.Template == null)
          return;
        if (!PlatformIndependent.IsInDesignMode(this))
        {
          throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to C1ComboBox.\nDetails: {0}", errorMessage));
        }
      }
      else
      {
        this.ChangeVisualStateDropDownOpen(false);
        this.ChangeVisualStateCommon(false);
        this.ChangeVisualStateFocus(false);

        this.OnAfterApplyTemplate();
      }

    }

    private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
    {
      var child = base.GetTemplateChild(childName);
      ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, child, required, ref errors);
      return child as T;
    }

    private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
    {
      var resource = root.Resources[resourceName];
      ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, resource, required, ref errors);
      return resource as T;
    }

    private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
    {
      return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
    }
    #endregion

    #region UI behavior
    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      base.OnPropertyChanged(e);
      if (e.Property == FrameworkElement.IsMouseOverProperty) OnIsMouseOverPropertyChanged(this, e);
      else if (e.Property == FrameworkElement.IsFocusedProperty) OnIsFocusedPropertyChanged(this, e);
    }

    /// <summary>
    /// Change to the correct visual state for the <see cref="C1ComboBox"/>.
    /// </summary>
    /// <param name="useTransitions"><c>true</c> to use transitions when updating the visual state; otherwise, <c>false</c>.</param>
    /// <remarks>
    /// 
    /// This method may be called one or more times during the life of the control.
    /// It is used to change the visual state of the control when the control's 
    /// state changes.  
    /// An element in the style corresponding to each visual state will receive 
    /// visual property changes through the visual state manager, but the style 
    /// can also be changed with this method.  
    /// 
    /// </remarks>
    protected void ChangeVisualStateDropDownOpen(bool useTransitions)
    {
      if (!this.IsDropDownOpen)
      {
        VisualStateHelper.GoToState(this, "Closed", useTransitions);
      }

      if (this.IsDropDownOpen)
      {
        VisualStateHelper.GoToState(this, "Open", useTransitions);
      }
    }

    protected void ChangeVisualStateCommon(bool useTransitions)
    {
      if (!this.IsEnabled)
      {
        VisualStateHelper.GoToState(this, "Disabled", useTransitions);
      }

      if (this.IsEnabled)
      {
        VisualStateHelper.GoToState(this, "MouseOver", useTransitions);
      }

      if (this.IsEnabled && !this.IsMouseOver && !this.ForceMouseOver)
      {
        VisualStateHelper.GoToState(this, "Normal", useTransitions);
      }
    }

    protected void ChangeVisualStateFocus(bool useTransitions)
    {
      if (!this.IsFocused)
      {
        VisualStateHelper.GoToState(this, "Unfocused", useTransitions);
      }

      if (this.IsFocused)
      {
        VisualStateHelper.GoToState(this, "Focused", useTransitions);
      }
    }
    #endregion
    #endregion
  }

#endif
}
