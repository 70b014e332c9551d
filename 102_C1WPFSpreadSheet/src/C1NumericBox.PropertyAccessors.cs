using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Globalization;

namespace C1.WPF.SpreadSheet
{
  public partial class C1NumericBox
  {
    #region Public members

    /// <summary>
    /// Gets or sets the culture used for parsing and formatting.
    /// </summary>
    public CultureInfo Culture
    {
      get { return (System.Globalization.CultureInfo)this.GetValue(CultureProperty); }
      set { SetValue(CultureProperty, value); }
    }
    /// <summary>
    /// Every callback in this file recovers the instance from d; the assert documents that these
    /// properties are registered only on C1NumericBox.
    /// </summary>
    private static void OnCulturePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = d as C1NumericBox;
      System.Diagnostics.Debug.Assert(control != null);
      
      var oldValue = (CultureInfo)e.OldValue;
      control.OnCultureChanged(oldValue);
    }

    /// <summary>
    /// Gets or sets custom formatting string.
    /// </summary>
    public string Format
    {
      get { return (string)this.GetValue(FormatProperty); }
      set { SetValue(FormatProperty, value); }
    }
    private static void OnFormatPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = d as C1NumericBox;
      System.Diagnostics.Debug.Assert(control != null);

      var oldValue = (string)e.OldValue;
      control.OnFormatChanged(oldValue);
    }

    /// <summary>
    /// Gets or sets the maximum value for the control.
    /// </summary>
    public double Maximum
    {
      get { return (double)this.GetValue(MaximumProperty); }
      set { SetValue(MaximumProperty, value); }
    }
    private static void OnMaximumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = d as C1NumericBox;
      System.Diagnostics.Debug.Assert(control != null);

      var oldValue = (double)e.OldValue;
      control.OnMaximumChanged(oldValue);
    }

    /// <summary>
    /// Gets or sets the minimum value for the control.
    /// </summary>
    /// <value>The minimum.</value>
    public double Minimum
    {
      get { return (double)this.GetValue(MinimumProperty); }
      set { SetValue(MinimumProperty, value); }
    }
    private static void OnMinimumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = d as C1NumericBox;
      System.Diagnostics.Debug.Assert(control != null);

      var oldValue = (double)e.OldValue;
      control.OnMinimumChanged(oldValue);
    }

    /// <summary>
    /// Gets or sets the value to increment or decrement the spinner when
    /// the up or down arrows are clicked.   
    /// </summary>
    public double Increment
    {
      get { return (double)this.GetValue(IncrementProperty); }
      set { SetValue(IncrementProperty, value); }
    }

    /// <summary>
    /// Gets or sets the value assigned to the control.
    /// </summary>
    public double Value
    {
      get { return (double)this.GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
    }
    private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = d as C1NumericBox;
      System.Diagnostics.Debug.Assert(control != null);

      var oldValue = (double)e.OldValue;
      control.OnValueChanged(oldValue);

    }

    /// <summary>
    /// Gets or sets a value that indicates whether arrow buttons should be displayed.     
    /// </summary>
    public bool ShowButtons
    {
      get { return (bool)this.GetValue(ShowButtonsProperty); }
      set { SetValue(ShowButtonsProperty, value); }
    }
    private static void OnShowButtonsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = d as C1NumericBox;
      System.Diagnostics.Debug.Assert(control != null);

      control.ChangeVisualStateButtonsVisibility(true);
    }

    /// <summary>
    /// 
    /// Gets or sets the value that indicates whether an editor is read-only.
    /// </summary>
    public bool IsReadOnly
    {
      get { return (bool)this.GetValue(IsReadOnlyProperty); }
      set { SetValue(IsReadOnlyProperty, value); }
    }
    private static void OnIsReadOnlyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = d as C1NumericBox;
      System.Diagnostics.Debug.Assert(control != null);

      var oldValue = (bool)e.OldValue;
      control.OnIsReadOnlyChanged(oldValue);
    }

    /// <summary>
    /// Gets or sets how the text is horizontally aligned in the control.
    /// </summary>
    public TextAlignment TextAlignment
    {
      get { return (TextAlignment)this.GetValue(TextAlignmentProperty); }
      set { SetValue(TextAlignmentProperty, value); }
    }

    /// <summary>
    /// Reads the live text of the template text box, but writes go to a separate dependency
    /// property, so setting Text does not change what is shown. Reading it throws before the
    /// template is applied.
    /// </summary>
    internal string Text
    {
      get { return GetTextValue(); }
      set { SetValue(TextProperty, value); }
    }

    /// <summary>
    /// Gets or sets a value that represents the position of the first selected character in the control's text box.      
    /// </summary>
    public int SelectionStart
    {
      get { return (int)this.GetValue(SelectionStartProperty); }
      set { SetValue(SelectionStartProperty, value); }
    }

    /// <summary>
    /// Gets or sets a value representing the number of characters selected in the input box.
    /// </summary>
    public int SelectionLength
    {
      get { return (int)this.GetValue(SelectionLengthProperty); }
      set { SetValue(SelectionLengthProperty, value); }
    }

    /// <summary>
    /// Gets or sets a value that indicates whether null (empty) values are allowed.
    /// </summary>
    public bool AllowNull
    {
      get { return (bool)this.GetValue(AllowNullProperty); }
      set { SetValue(AllowNullProperty, value); }
    }

    /// <summary>
    /// Specifies the delay, in milliseconds, until a property changes once
    /// the user presses or holds down one of the buttons.
    /// </summary>
    public int Delay
    {
      get
      {
        return (int)this.GetValue(DelayProperty);
      }

      set
      {
        SetValue(DelayProperty, value);
      }
    }

    /// <summary>
    /// Specifies the interval, in milliseconds, that the property changes once
    /// the user presses or holds down one of the buttons.
    /// </summary>
    public int Interval
    {
      get
      {
        return (int)this.GetValue(IntervalProperty);
      }

      set
      {
        SetValue(IntervalProperty, value);
      }
    }
    private static void OnIntervalPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = d as C1NumericBox;
      System.Diagnostics.Debug.Assert(control != null);

      var oldValue = (int)e.OldValue;
      control.OnIntervalChanged(oldValue);
    }

    /// <summary>
    /// Gets or sets the watermark.
    /// </summary>
    /// <value>The watermark.</value>
    public object Watermark
    {
      get
      {
        return GetValue(WatermarkProperty);
      }
      set
      {
        SetValue(WatermarkProperty, value);
      }
    }

    /// <summary>
    /// Gets or sets a value that indicates whether  the Up and Down keys are handled.
    /// </summary>
    public bool HandleUpDownKeys
    {
      get { return (bool)this.GetValue(HandleUpDownKeysProperty); }
      set { SetValue(HandleUpDownKeysProperty, value); }
    }

    /// <summary>
    /// Gets or sets a value that indicates whether range check is applied not only on value change but
    /// on each key typed.
    /// </summary>
    public RangeValidationMode RangeValidationMode
    {
      get { return (RangeValidationMode)this.GetValue(RangeValidationModeProperty); }
      set { SetValue(RangeValidationModeProperty, value); }
    }

    /// <summary>
    /// Gets or sets the corner radius of an input box.
    /// </summary>
    public CornerRadius CornerRadius
    {
      get { return (CornerRadius)this.GetValue(CornerRadiusProperty); }
      set { SetValue(CornerRadiusProperty, value); }
    }

    #region shared code

    /// <summary>
    /// Specifies under what conditions the text in the control is selected when
    /// focus is received.
    /// </summary>
    public SelectOnFocusCondition SelectOnFocus
    {
      get
      {
        return (SelectOnFocusCondition)GetValue(SelectOnFocusProperty);
      }
      set
      {
        SetValue(SelectOnFocusProperty, value);
      }
    }

    /// <summary>
    /// Gets or sets a value that indicates whether the focus cues in the visual states are visible or collapsed.
    /// </summary>
    public Visibility FocusCuesVisibility
    {
      get
      {
        return (Visibility)this.GetValue(FocusCuesVisibilityProperty);
      }
      set
      {
        SetValue(FocusCuesVisibilityProperty, value);
      }
    }

    /// <summary>
    /// Gets or sets a value that indicates whether the disabled cue visual states are visible or collapsed.
    /// </summary>
    public Visibility DisabledCuesVisibility
    {
      get
      {
        return (Visibility)this.GetValue(DisabledCuesVisibilityProperty);
      }
      set
      {
        SetValue(DisabledCuesVisibilityProperty, value);
      }
    }
    /// <summary>
    /// Occurs when the IsMouseOver property is changed.
    /// </summary>
    public event EventHandler<PropertyChangedEventArgs<bool>> IsMouseOverChanged;
    /// <summary>
    /// Always true in this code, so IsMouseOverChanged is raised on every change.
    /// </summary>
    private bool _throwIsMouseOverChanged = true;
    /// <summary>
    /// Called from the OnPropertyChanged override rather than from registered metadata, because
    /// IsMouseOver belongs to UIElement.
    /// </summary>
    private static void OnIsMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = d as C1NumericBox;
      System.Diagnostics.Debug.Assert(control != null);

      // The event fires before the visual state changes, so handlers see the old visual state.
      if (control.IsMouseOverChanged != null && control._throwIsMouseOverChanged)
      {
        control.IsMouseOverChanged(control, new PropertyChangedEventArgs<bool>() { OldValue = (bool)e.OldValue, NewValue = (bool)e.NewValue });
      }

      control.ChangeVisualStateCommon(true);
    }

    /// <summary>
    /// Gets or sets whether the mouse is over
    /// </summary>
    internal bool ForceMouseOver
    {
      get { return (bool)this.GetValue(ForceMouseOverProperty); }
      set { SetValue(ForceMouseOverProperty, value); }
    }
    private static void OnForceMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = d as C1NumericBox;
      System.Diagnostics.Debug.Assert(control != null);

      control.ChangeVisualStateCommon(true);
    }

    /// <summary>
    /// IsFocused is true only while the outer control itself has focus; focus given to the inner
    /// text box does not set it.
    /// </summary>
    private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = d as C1NumericBox;
      System.Diagnostics.Debug.Assert(control != null);

      control.ChangeVisualStateFocus(true);
    }

    #endregion shared code

    #region custom properties

    /// <summary>
    /// Gets or sets the style for the C1ValidationDecorator used for error notification.
    /// </summary>
    public Style ValidationDecoratorStyle
    {
      get { return (Style)this.GetValue(ValidationDecoratorStyleProperty); }
      set { SetValue(ValidationDecoratorStyleProperty, value); }
    }

    /// <summary>
    /// Gets or sets the brush used for the mouse over interaction.
    /// </summary>
    public Brush MouseOverBrush
    {
      get { return (Brush)this.GetValue(MouseOverBrushProperty); }
      set { SetValue(MouseOverBrushProperty, value); }
    }

    /// <summary>
    /// Gets or sets the brush used for the selection background.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Brush SelectionBackground
    {
      get { return (Brush)this.GetValue(SelectionBackgroundProperty); }
      set { SetValue(SelectionBackgroundProperty, value); }
    }

    /// <summary>
    /// Gets or sets the brush used for the selection foreground.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Brush SelectionForeground
    {
      get { return (Brush)this.GetValue(SelectionForegroundProperty); }
      set { SetValue(SelectionForegroundProperty, value); }
    }

    /// <summary>
    /// Gets or sets the text cursor brush.
    /// </summary>
    public Brush CaretBrush
    {
      get { return (Brush)this.GetValue(CaretBrushProperty); }
      set { SetValue(CaretBrushProperty, value); }
    }

    /// <summary>
    /// Gets or sets the brush used for the pressed interaction.
    /// </summary>
    public Brush PressedBrush
    {
      get { return (Brush)this.GetValue(PressedBrushProperty); }
      set { SetValue(PressedBrushProperty, value); }
    }

    /// <summary>
    /// Gets or sets the brush used for focus cues.
    /// </summary>
    public Brush FocusBrush
    {
      get { return (Brush)this.GetValue(FocusBrushProperty); }
      set { SetValue(FocusBrushProperty, value); }
    }

    /// <summary>
    /// Gets or sets the brush used for the button background.
    /// </summary>
    public Brush ButtonBackground
    {
      get { return (Brush)this.GetValue(ButtonBackgroundProperty); }
      set { SetValue(ButtonBackgroundProperty, value); }
    }

    /// <summary>
    /// Gets or sets the brush used for the button foreground.
    /// </summary>
    public Brush ButtonForeground
    {
      get { return (Brush)this.GetValue(ButtonForegroundProperty); }
      set { SetValue(ButtonForegroundProperty, value); }
    }

    #endregion custom properties
    #endregion Public members
  }
}
