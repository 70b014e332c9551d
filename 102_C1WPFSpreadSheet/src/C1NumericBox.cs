/*
 * Keeps a double Value and a templated text box in step with each other, and keeps Value inside
 * Minimum and Maximum according to RangeValidationMode. User edits arrive through the text box's
 * TextTranslation event. ElementText_TextTranslation compares the new text with the last accepted
 * text and parses it with TryParseValue, or rejects it. It then calls SetValue, whose property
 * callback OnValueChanged clamps or reverts the value and rewrites the text through
 * UpdateTextFromValue. Programmatic text writes raise the counter in _textUpdateCounter so that
 * the translation handler ignores them. UpdateFormat turns the public Format into an editing
 * format, a decimal limit and a value scale, which parsing, stepping and rendering all share. Text
 * and selection work only takes effect once OnApplyTemplate has found the text part.
 */
namespace C1.WPF.SpreadSheet
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Text;
  using System.Text.RegularExpressions;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Input;
  using System.Windows.Media.Animation;
  using System.Windows.Threading;
  using System.Windows.Interop;
  using System.Globalization;
  using C1.Util.Licensing;

  ///<summary>
  /// Represents a control in which the user can specify numbers. 
  ///</summary>
  /// 
  [TemplatePart(Name = TextElementName, Type = typeof(C1TextBoxBase))]
  [TemplatePart(Name = IncreaseElementName, Type = typeof(System.Windows.Controls.Primitives.RepeatButton))]
  [TemplatePart(Name = DecreaseElementName, Type = typeof(System.Windows.Controls.Primitives.RepeatButton))]
  [TemplateVisualState(Name = "ShowButtons", GroupName = "ButtonsVisibilityStates")]
  [TemplateVisualState(Name = "HideButtons", GroupName = "ButtonsVisibilityStates")]
  [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
  [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
  [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
  [TemplateVisualState(Name = "Focused", GroupName = "FocusStates")]
  [TemplateVisualState(Name = "Unfocused", GroupName = "FocusStates")]
  [TemplateVisualState(Name = "Valid", GroupName = "ValidationStatesStates")]
  [TemplateVisualState(Name = "InvalidUnfocused", GroupName = "ValidationStatesStates")]
  [TemplateVisualState(Name = "InvalidFocused", GroupName = "ValidationStatesStates")]
  [StyleTypedProperty(Property = "ValidationDecoratorStyle", StyleTargetType = typeof(C1ValidationDecorator))]
  [LicenseProviderAttribute()]
  public partial class C1NumericBox : Control
  {
    /// <summary>
    /// Matches an exponent block at the start of the rest of a custom format: 'e' or 'E', an
    /// optional sign, then one or more zeros. For "0.00E+000", matching from the 'E' yields
    /// "E+000".
    /// </summary>
    private static readonly Regex ExpFormatRegex = new Regex("^(e|E)(\\+|\\-)?0+");

    #region internal constants

    // template elements' names
    internal const string TextElementName = "Text";
    internal const string IncreaseElementName = "Increase";
    internal const string DecreaseElementName = "Decrease";

    #endregion internal constants

    #region fields

    // Parameters of current culture
    private string _numberGroupSeparator;
    /// <summary>
    /// Cached from Culture.NumberFormat by OnCultureChanged. Cursor and normalisation code compares
    /// only the first character of the decimal and group separators.
    /// </summary>
    private string _numberDecimalSeparator;
    private string _percentSymbol;
    private string _perMilleSymbol;
    private string _currencySymbol;

    // Format string used while the text box is focused
    private string _format;

    // Number of decimal places in format string
    private int _decimals;

    // Coefficient that depends on scaling symbols of format string (for example, '%' or '‰' symbols).
    private double _valueScale;

    /// <summary>
    /// Nesting depth of SuspendTextUpdate calls. While it is above zero,
    /// ElementText_TextTranslation returns at once, so text written by code is never parsed back as
    /// user input.
    /// </summary>
    private int _textUpdateCounter;

    // Whether value is represented as 32-bit binary with a signed integer
    private bool _isHex;

    // Contains the last values of text box, corrected by adjusting function
    private IList<string> _lastCorrectSymbols;

    // Whether a typed decimal separator is kept in the text while editing
    private bool _retainDecimalSeparator;

    // Last key typed
    private Key _lastInputKey;

    /// <summary>
    /// Number of coming SelectionChanged events for which the text box's selection is overridden by
    /// the stored SelectionStart/SelectionLength; ElementText_GotFocus sets it to 2.
    /// </summary>
    private int _selectAfterGotFocus;

    // template elements
    internal C1TextBoxBase _elementText;
    internal RepeatButton _elementIncrease;
    internal RepeatButton _elementDecrease;

    #endregion fields

    #region Construction and template

    /// <summary>
    /// Starting _valueScale at 1 keeps divisions by it neutral until UpdateFormat has run.
    /// </summary>
    public C1NumericBox()
    {
      _format = string.Empty;
      _valueScale = 1;
      _lastCorrectSymbols = new List<string>();
      _lastInputKey = Key.None;

      // Handlers are attached here because they only react to state changes; the format and
      // culture caches are filled at the end by SetCustomDefaultValues.
      DefaultStyleKey = typeof(C1NumericBox);
      // Visual states are set again without transitions once loaded, because a state set before
      // loading may not have shown.
      Loaded += (s, e) =>
      {
        ChangeVisualStateButtonsVisibility(false);
        ChangeVisualStateCommon(false);
        ChangeVisualStateFocus(false);
      };
      IsEnabledChanged += (s, e) => ChangeVisualStateCommon(true);
      SetCustomDefaultValues();
    }

    /// <summary>
    /// Errors from all three lookups are gathered in one string. Only the text part is required;
    /// either button may be absent.
    /// </summary>
    public override void OnApplyTemplate()
    {
      string errors = string.Empty;
      base.OnApplyTemplate();

      _elementText = GetTemplateChild<C1TextBoxBase>(TextElementName, true, ref errors);
      if (_elementText != null)
        InitializeTextPart();

      _elementIncrease = GetTemplateChild<RepeatButton>(IncreaseElementName, false, ref errors);
      if (_elementIncrease != null)
        InitializeIncreasePart();

      _elementDecrease = GetTemplateChild<RepeatButton>(DecreaseElementName, false, ref errors);
      if (_elementDecrease != null)
        InitializeDecreasePart();

      // Missing parts throw only when a template exists and the control is not in a designer.
      // Visual states and read-only handling run only when every lookup succeeded.
      if (!string.IsNullOrEmpty(errors))
      {
        if (Template == null)
          return;
        if (!PlatformIndependent.IsInDesignMode(this))
        {
          throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
            "Template cannot be applied to C1NumericBox.\nDetails: {0}", errors));
        }
      }
      else
      {
        ChangeVisualStateButtonsVisibility(false);
        ChangeVisualStateCommon(false);
        ChangeVisualStateFocus(false);
        OnAfterApplyTemplate();
      }
    }

    /// <summary>
    /// Passes the child, the required flag and the shared errors string to
    /// ApplyTemplateHelper.VerifyTemplateChild. It then returns the child as T, or null when it is
    /// absent or of another type.
    /// </summary>
    private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
    {
      DependencyObject child = base.GetTemplateChild(childName);
      ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, child, required, ref errors);
      return child as T;
    }

    /// <summary>
    /// Same check as GetTemplateChild, but it looks the name up in the resources of root instead of
    /// among the template parts.
    /// </summary>
    private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
    {
      object resource = root.Resources[resourceName];
      ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, resource, required, ref errors);
      return resource as T;
    }

    private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
    {
      return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
    }

    /// <summary>
    /// IsMouseOver and IsFocused are not registered by this class, so their changes are routed here
    /// to the static handlers that raise IsMouseOverChanged and update visual states.
    /// </summary>
    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      base.OnPropertyChanged(e);
      if (e.Property == IsMouseOverProperty)
        OnIsMouseOverPropertyChanged(this, e);
      else if (e.Property == IsFocusedProperty)
        OnIsFocusedPropertyChanged(this, e);
    }

    #endregion Construction and template

    #region Methods

    #region private methods

    /// <summary>
    /// Validation's error template is cleared so that no adorner is drawn around the control.
    /// IsTabStop is false because keyboard focus belongs on the inner text box. UpdateFormat runs
    /// before OnCultureChanged, and OnCultureChanged then caches the culture symbols and runs
    /// UpdateFormat again with them in place.
    /// </summary>
    private void SetCustomDefaultValues()
    {
      LicenseHelper.License(typeof(C1NumericBox), this);
      
      Validation.SetErrorTemplate(this, null);
      IsTabStop = false;
      UpdateFormat(Format);
      OnCultureChanged(Culture);
    }

    /// <summary>
    /// Left-to-right flow keeps digits, signs and separators in numeric order whatever the parent's
    /// direction. The inner text box's own SelectOnFocus is set to Never so that
    /// ElementText_GotFocus alone decides what is selected.
    /// </summary>
    private void InitializeTextPart()
    {
      _elementText.FlowDirection = FlowDirection.LeftToRight;
      
      GotFocus += C1NumericBox_GotFocus;
      LostFocus += C1NumericBox_LostFocus;
      MouseEnter += C1NumericBox_MouseEnter;
      MouseLeave += C1NumericBox_MouseLeave;

      _elementText.GotFocus += new RoutedEventHandler(ElementText_GotFocus);
      _elementText.LostFocus += new RoutedEventHandler(ElementText_LostFocus);
      _elementText.TextTranslation += new EventHandler(ElementText_TextTranslation);
      _elementText.SelectOnFocus = SelectOnFocusCondition.Never;
      // PreviewKeyDown is used so that arrow and page keys are seen, and marked handled, before
      // the text box acts on them.
      _elementText.PreviewKeyDown += new KeyEventHandler(ElementText_KeyDown);

      _elementText.BindInputMethodProperties(this);

      UpdateTextFromValue();
      UpdateSelection();
      // Subscribed last, so the first text and selection writes are not copied back into
      // SelectionStart/SelectionLength.
      _elementText.SelectionChanged += new RoutedEventHandler(ElementText_SelectionChanged);
    }

    private void InitializeDecreasePart()
    {
      _elementDecrease.Click += new RoutedEventHandler(ElementDecrease_Click);
    }

    private void InitializeIncreasePart()
    {
      _elementIncrease.Click += new RoutedEventHandler(ElementIncrease_Click);
    }

    private void OnIntervalChanged(int oldValue)
    {

    }

    /// <summary>
    /// When UpdateFormat returns false, the previous Format is put back before the exception, so
    /// the control keeps a format it can use.
    /// </summary>
    private void OnFormatChanged(string oldValue)
    {
      if (!UpdateFormat(Format))
      {
        string lastFormat = Format;
        Format = oldValue;
        throw new ArgumentException(string.Format("Invalid format {0}", lastFormat));
      }
    }

    /// <summary>
    /// Raised only for the duration of one Value assignment in SetValue, so that OnValueChanged
    /// stores the value without clamping.
    /// </summary>
    private bool AllowOutOfRangeValues { get; set; }

    /// <summary>
    /// The in-range value closest to zero, used in place of NaN when AllowNull is false. For
    /// example, Minimum -5 and Maximum 10 give 0; Minimum -10 and Maximum -3 give -3; Minimum 2 and
    /// Maximum 8 give 2.
    /// </summary>
    private double DefaultValue
    {
      get
      {
        if (Minimum <= 0)
        {
          if (Maximum >= 0)
          {
            return 0;
          }
          else
          {
            return Maximum;
          }
        }
        else
        {
          return Minimum;
        }
      }
    }

    /// <summary>
    /// With checkRange set and an out-of-range value, the value is assigned normally so that
    /// OnValueChanged clamps or reverts it. When Value ends up equal to its old value (no change at
    /// all, or a change that was undone), OnValueChanged is called directly so that the text is
    /// rewritten. Otherwise the value is stored exactly as given, even when checkRange is false and
    /// it lies outside the range.
    /// </summary>
    internal void SetValue(double value, bool checkRange)
    {
      if (checkRange && !IsInRange(value))
      {
        double oldValue = Value;
        Value = value;
        if (Value == oldValue)
        {
          // OnValueChanged was not called
          OnValueChanged(oldValue);
        }
      }
      else
      {
        AllowOutOfRangeValues = true;
        Value = value;
        AllowOutOfRangeValues = false;
      }
    }

    /// <summary>
    /// Raised once for each settled value, after the text has been updated.
    /// </summary>
    public event EventHandler<PropertyChangedEventArgs<double>> ValueChanged;

    protected virtual void OnValueChanged(PropertyChangedEventArgs<double> e)
    {
      if (ValueChanged != null) ValueChanged(this, e);
    }

    /// <summary>
    /// NaN becomes DefaultValue unless AllowNull is set. In Always mode an out-of-range value
    /// reverts to oldValue; in the other modes it is clamped. For example, with Minimum 0 and
    /// Maximum 100, 150 becomes 42 in Always mode when 42 was the previous value, and becomes 100
    /// in the other modes.
    /// </summary>
    private void OnValueChanged(double oldValue)
    {
      System.Diagnostics.Debug.WriteLine("OnValueChanged: " + 
        (_elementText != null ? _elementText.Text : "null") + ";" + Value.ToString());
      double value = Value;
      if (!AllowOutOfRangeValues)
      {
        if (double.IsNaN(value))
        {
          if (!AllowNull)
            value = DefaultValue;
        }
        else
        {
          if (RangeValidationMode == RangeValidationMode.Always)
          {
            if (!IsInRange(value))
            {
              value = oldValue;
            }
          }
          else
          {
            if (value < Minimum)
              value = Minimum;
            if (value > Maximum)
              value = Maximum;
          }
        }
      }

      // Writing a corrected value re-enters this method. Only that inner pass updates the text and
      // raises ValueChanged, so its OldValue is the rejected value (150 above). The NaN test stops
      // an endless loop, because NaN never equals NaN.
      if ((!double.IsNaN(value) || !double.IsNaN(Value)) && value != Value)
      {
        SetValue(ValueProperty, value); // Triggers "OnValueChanged()" again
      }
      else
      {
        UpdateTextFromValue();

        OnValueChanged(new PropertyChangedEventArgs<double>() { OldValue = oldValue, NewValue = Value });
      }
    }

    /// <summary>
    /// A Maximum below Minimum is raised to Minimum, which re-enters this method. In OnLostFocus
    /// mode an out-of-range Value is left alone until focus is lost; otherwise it is set to
    /// Maximum. For example, with Value 80, setting Maximum to 50 gives Value 50.
    /// </summary>
    private void OnMaximumChanged(double oldValue)
    {
      if (Maximum < Minimum)
      {
        Maximum = Minimum;
      }
      else
        if (RangeValidationMode != RangeValidationMode.OnLostFocus && !IsInRange(Value))
          Value = Maximum;
    }

    /// <summary>
    /// Mirror of OnMaximumChanged: a Minimum above Maximum is lowered to Maximum, and an
    /// out-of-range Value becomes Minimum unless the mode is OnLostFocus.
    /// </summary>
    private void OnMinimumChanged(double oldValue)
    {
      if (Minimum > Maximum)
      {
        Minimum = Maximum;
      }
      else
        if (RangeValidationMode != RangeValidationMode.OnLostFocus && !IsInRange(Value))
          Value = Minimum;
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||. NaN counts as in range only when AllowNull is set, because
    /// every comparison with NaN is false.
    /// </summary>
    private bool IsInRange(double value)
    {
      return AllowNull && double.IsNaN(value) || (value >= Minimum) && (value <= Maximum);
    }

    /// <summary>
    /// Assigning null puts the old culture back, which re-enters this method. Otherwise the symbols
    /// are cached and the format is rebuilt, since standard specifiers take their decimal counts
    /// from the culture and custom formats insert its percent symbols.
    /// </summary>
    private void OnCultureChanged(CultureInfo oldValue)
    {
      if (Culture == null)
      {
        Culture = oldValue;
      }
      else
      {
        System.Globalization.NumberFormatInfo format = Culture.NumberFormat;
        _numberGroupSeparator = format.NumberGroupSeparator;
        _numberDecimalSeparator = format.NumberDecimalSeparator;
        _percentSymbol = format.PercentSymbol;
        _perMilleSymbol = format.PerMilleSymbol;
        _currencySymbol = format.CurrencySymbol;
        if (Format != null)
        {
          UpdateFormat(Format);
        }
      }
    }

    private void OnAfterApplyTemplate()
    {
      HandleIsReadOnlyProperty();
    }

    /// <summary>
    /// Sets up a one-time handler that, on focus, replaces the text with the typed
    /// character that started editing. The handler removes itself after its first run.
    /// </summary>
    internal bool BeginEdit(TextCompositionEventArgs inputEventArgs)
    {
      string keyChar = inputEventArgs.Text;

      RoutedEventHandler getFocus = null;
      // The delegate is declared as null first so that it can refer to itself and unsubscribe on
      // its first run.
      getFocus = delegate(object s, RoutedEventArgs innerArgs)
      {
        GotFocus -= getFocus;
        Select(keyChar.Length, 0);
        _elementText.Text = keyChar;
      };

      GotFocus += getFocus;

      return true;
    }

    /// <summary>
    /// Reads the template part directly, so it needs OnApplyTemplate to have found the text
    /// element.
    /// </summary>
    private string GetTextValue()
    {
      return _elementText.Text;
    }

    #region Key events

    /// <summary>
    /// Returns true (handled) for Up, Down, PageUp and PageDown whenever HandleUpDownKeys is set,
    /// even when Increment is 0. Page keys step ten times Increment. The step is divided by
    /// _valueScale: with Format "P" (scale 100) and Increment 1, Up adds 0.01, which shows as one
    /// percent. A NaN value becomes DefaultValue instead of being stepped.
    /// </summary>
    private bool ProcessInputKey(Key key)
    {
      if (key == Key.Up || key == Key.Down || key == Key.PageUp || key == Key.PageDown)
      {
        // These keys increase or decrease value
        if (!HandleUpDownKeys)
          return false;

        if (Increment != 0)
        {
          double increment = 0;
          switch (key)
          {
            case Key.Up:
              increment = Increment;
              break;
            case Key.PageUp:
              increment = Increment * 10;
              break;
            case Key.Down:
              increment = -Increment;
              break;
            case Key.PageDown:
              increment = -Increment * 10;
              break;
          }

          if (increment != 0)
          {
            increment /= _valueScale;
            if (double.IsNaN(Value))
            {
              SetValue(DefaultValue, true);
            }
            else
            {
              SetValue(Value + increment, true);
            }

            SelectDefaultText();
          }
        }
        
        return true;
      }

      return false;
    }

    /// <summary>
    /// Counts the digits, minus signs and decimal-separator characters before position, ignoring
    /// group separators and symbols. In "1,234.5", position 4 gives 3.
    /// </summary>
    private int GetCursorPositionWithoutSymbols(string text, int position)
    {
      int newposition = 0;
      for (int i = 0; i < position; i++)
      {
        if (char.IsDigit(text[i]) || text[i] == '-' || text[i] == _numberDecimalSeparator[0])
        {
          newposition++;
        }
      }

      return newposition;
    }

    /// <summary>
    /// The out flag is true when the caret sits right after the separator. When there is no
    /// separator, IndexOf returns -1, the count is 0, and the caret test compares SelectionStart
    /// with 0.
    /// </summary>
    private int GetDecimalSeparatorPosition(out bool afterDecimalSeparator)
    {
      string text = _elementText.Text;
      afterDecimalSeparator = text.IndexOf(_numberDecimalSeparator) + 1 == SelectionStart;
      return GetCursorPositionWithoutSymbols(text, text.IndexOf(_numberDecimalSeparator));
    }

    /// <summary>
    /// Inverse of GetCursorPositionWithoutSymbols: it places the caret after position significant
    /// characters, with trailing percent symbols trimmed off. In "1,234" with position 1, the flag
    /// puts the caret at 1, before the comma; without it the caret goes to 2, after the comma. When
    /// the text has fewer characters, the caret goes to its end.
    /// </summary>
    private void SetCursorPosition(int position, bool beforeThousandSeparator)
    {
      int newposition = 0;
      string text = _elementText.Text;
      if (!string.IsNullOrEmpty(text))
        text = text.TrimEnd(_percentSymbol[0]);
      _elementText.SelectionLength = 0;
      for (int i = 0; i < text.Length; i++)
      {
        if (char.IsDigit(text[i]) || text[i] == '-' || text[i] == _numberDecimalSeparator[0])
        {
          newposition++;
          if (newposition > position)
          {
            _elementText.SelectionStart = i;
            return;
          }
        }
        if (((newposition == position && beforeThousandSeparator == true) && text[i] == _numberGroupSeparator[0]))
        {
          _elementText.SelectionStart = i;
          return;
        }
      }

      _elementText.SelectionStart = text.Length;
    }

    #endregion

    #region Value->Text

    /// <summary>
    /// Runs under suspension so that writing the text is not parsed again. While the text box holds
    /// logical focus and is editable, the editing format _format is used; otherwise the display
    /// Format is used. NaN renders as empty text.
    /// </summary>
    private void UpdateTextFromValue()
    {
      System.Diagnostics.Debug.WriteLine("UpdateTextFromValue:" + 
        (_elementText != null ? _elementText.Text : "null") + "; " + Value.ToString());
      SuspendTextUpdate();
      try
      {
        if (_elementText != null)
        {
          bool focused = PlatformIndependent.C1GetLogicalFocusedElement(this) == _elementText && !IsReadOnly;
          bool retainDecimalSeparator = _retainDecimalSeparator && focused;
          string format = focused ? _format : Format;
          string newValue;
          if (double.IsNaN(Value))
            newValue = "";
          else
            newValue = _isHex ? ((int)Value).ToString(format, Culture.NumberFormat) : Value.ToString(format, Culture.NumberFormat);

          if (focused)
          {
            // While editing, a lone leading zero before the separator is dropped: with format
            // "0.00", 0.5 shows as ".50".
            if (!retainDecimalSeparator && newValue.Length > 1 && char.IsDigit(newValue[0]) && char.GetNumericValue(newValue[0]) == 0 && newValue[1] == _numberDecimalSeparator[0])
            {
              newValue = newValue.Substring(1);
            }

            // In free-text editing a separator the user typed (either the culture's or '.') is
            // kept even when the formatted value has none, so "12" plus a typed separator stays
            // "12." and the next digit can follow.
            if (retainDecimalSeparator && (_elementText.Text.Contains(_numberDecimalSeparator) || _elementText.Text.Contains(".")) && !newValue.Contains(_numberDecimalSeparator))
            {
              newValue += _numberDecimalSeparator;
            }
            // The rendered text becomes the baseline that the next edit is compared with; it is
            // recorded only while focused, because only focused edits are translated.
            _lastCorrectSymbols = CompositeTextUtils.ConvertToSymbolList(newValue);
          }

          _elementText.Text = newValue;

          UpdateSelection();
        }
      }
      finally
      {
        ResumeTextUpdate();
      }
    }

    /// <summary>
    /// Writes text as given, without formatting, and makes it the new baseline. It is used in
    /// free-text mode to restore or normalise what the user typed.
    /// </summary>
    private void UpdateText(string newText)
    {
      if (_elementText == null) return;

      SuspendTextUpdate();
      try
      {
        _elementText.Text = newText;
        _lastCorrectSymbols = CompositeTextUtils.ConvertToSymbolList(newText);
      }
      finally
      {
        ResumeTextUpdate();
      }
    }

    #endregion Value->Text

    #region Percents and Decimals

    /// <summary>
    /// Derives four things from Format: _format (the format used while editing), _decimals (the
    /// most fractional digits kept when parsing, with -1 meaning no limit), _isHex, and
    /// _valueScale. It then re-renders the text. There are three paths: an empty format, a standard
    /// letter with at most one digit, and a custom pattern.
    /// </summary>
    private bool UpdateFormat(string format)
    {
      _format = "0";
      _isHex = false;
      int percentSymbolCount = 0;
      int perMilleSymbolCount = 0;

      int thousandSeparatorsCount = 0;

      // An empty _format is what ElementText_TextTranslation treats as free-text mode, where typed
      // text is kept rather than reformatted.
      if (format.Length == 0)
      {
        _decimals = -1;
        _format = string.Empty;
      }
      else if (Regex.IsMatch(format, "^(F|N|C|P|D|E|G|R|X)\\d?$", RegexOptions.IgnoreCase))
      {
        char formatChar = char.ToUpper(format[0]);

        // Standard specifiers take their decimal counts from the culture; "P" adds one percent
        // symbol (scale 100), "E" defaults to 6 decimals, and "G"/"R" clear the format so that
        // editing is free-text with no decimal limit.
        switch (formatChar)
        {
          case 'C':
            _decimals = Culture.NumberFormat.CurrencyDecimalDigits;
            break;
          case 'P':
            _decimals = Culture.NumberFormat.PercentDecimalDigits;
            percentSymbolCount = 1;
            break;
          case 'E':
            _decimals = 6;
            break;
          case 'G':
          case 'R':
            _decimals = -1;
            format = string.Empty;
            break;
          default:
            _decimals = Culture.NumberFormat.NumberDecimalDigits;
            break;
        }

        // An explicit digit overrides the default, so "F3" keeps 3 decimals.
        if (format.Length > 1 && char.IsDigit(format[1]))
        {
          try
          {
            _decimals = int.Parse(format.Substring(1));
          }
          catch
          {
          }
        }

        // Exponential specifiers become a custom editing pattern that keeps the letter's case:
        // "E2" becomes "#.00E0", "e3" becomes "#.000e0", and "E0" becomes "0E0".
        if (formatChar == 'E')
        {
          format = (_decimals > 0 ? "#." + new string('0', _decimals) : "0") + format[0] + "0";
        }

        _isHex = (formatChar == 'X');
        _format = format;
      }
      else
      {
        // Scans the first section of a custom pattern. It counts the digit placeholders after the
        // point, marks grouping when a comma lies between placeholders before the point, counts
        // the commas just before the point or exponent as scaling commas, and counts % and ‰. From
        // these it builds a simpler editing pattern.
        _decimals = 0;
        bool hasThousandSeparator = false;
        string expString = null;
        bool decimalSeparatorFound = false;
        bool isDecimal = false;
        bool isExpFormat = false;
        bool decimalDigitFound = false;
        int skippedDecimals = 0;

        for (int i = 0; i < format.Length; i += 1)
        {
          int step = 1;

          // The flag set by a backslash makes the escaped character that follows be skipped.
          if (decimalSeparatorFound)
          {
            decimalSeparatorFound = false;
            continue;
          }

          char ch = format[i];

          if (ch == ';')
            break;

          switch (ch)
          {
            case '0':
            case '#':
              // Placeholders inside the exponent are ignored. Before the point, a placeholder that
              // follows pending commas after an earlier placeholder marks grouping and clears the
              // pending count.
              if (!isExpFormat)
              {
                if (isDecimal)
                  _decimals += 1;
                else
                {
                  if (decimalDigitFound)
                  {
                    if (skippedDecimals > 0)
                    {
                      hasThousandSeparator = true;
                      skippedDecimals = 0;
                    }
                  }
                  else
                    decimalDigitFound = true;
                }
              }
              break;
            // Commas still pending at the first point divide the value by 1000 each, so "0,.0"
            // scales by 0.001.
            case '.':
              if (!isDecimal && !isExpFormat)
              {
                thousandSeparatorsCount = skippedDecimals;
                isDecimal = true;
              }
              break;
            case ',':
              skippedDecimals += 1;
              break;
            case '%':
              percentSymbolCount += 1;
              break;
            case '‰':
              perMilleSymbolCount++;
              break;
            case '\\':
              decimalSeparatorFound = true;
              break;
            // The exponent is only taken when the regex matches here; step then skips the rest of
            // the exponent text, and the pending commas count as scaling when no point came first.
            case 'E':
            case 'e':
              if (!isExpFormat)
              {
                Match m = ExpFormatRegex.Match(format.Substring(i));
                if (m.Success)
                {
                  if (!isDecimal)
                    thousandSeparatorsCount = skippedDecimals;
                  expString = m.Value;
                  step = expString.Length;
                  isExpFormat = true;
                }
              }
              break;
          }

          i += step - 1;
        }

        // needDecimalSeparator is true when there are no decimals. Grouping is dropped when there
        // is an exponent. For example, "#,##0.00%" rebuilds as "#,#.00%" with scale 100, and
        // "#,##0" rebuilds as "#,0".
        var needDecimalSeparator = (_decimals == 0);
        hasThousandSeparator = hasThousandSeparator && expString == null;

        var formatStringBuilder = new StringBuilder(needDecimalSeparator && !hasThousandSeparator ? "0" : "#");
        if (hasThousandSeparator)
          formatStringBuilder.Append(needDecimalSeparator ? ",0" : ",#");
        // Trailing scaling commas are copied into the editing pattern, so the displayed number
        // stays scaled the same way.
        if (thousandSeparatorsCount > 0)
          formatStringBuilder.Append(',', thousandSeparatorsCount);
        if (!needDecimalSeparator)
        {
          formatStringBuilder.Append('.');
          formatStringBuilder.Append('0', _decimals);
        }
        if (expString != null)
          formatStringBuilder.Append(expString);
        if (percentSymbolCount > 0)
          formatStringBuilder.Insert(formatStringBuilder.Length, _percentSymbol, percentSymbolCount);
        if (perMilleSymbolCount > 0)
          formatStringBuilder.Insert(formatStringBuilder.Length, _perMilleSymbol, perMilleSymbolCount);

        _format = formatStringBuilder.ToString();
      }

      // Each percent symbol multiplies by 100, each per-mille symbol by 1000, and each scaling
      // comma divides by 1000. Parsing divides by this scale, and so do the increment steps:
      // "0.0%" gives 100, and "0,.0" gives 0.001.
      int scalePower = percentSymbolCount * 2 + (perMilleSymbolCount - thousandSeparatorsCount) * 3;
      _valueScale = scalePower == 0 ? 1 : Math.Pow(10, scalePower);

      UpdateTextFromValue();
      return true;
    }

    #endregion Percents and Decimals

    #region Selection

    /// <summary>
    /// Selects the whole text; it needs the text part to exist, because _elementText is used
    /// without a null check.
    /// </summary>
    internal void SelectDefaultText()
    {
      SelectionStart = 0;
      SelectionLength = _elementText.Text.Length;
      UpdateSelection();
    }

    public void Select(int start, int length)
    {
      SelectionStart = start;
      SelectionLength = length;
      UpdateSelection();
    }

    /// <summary>
    /// Pushes the stored selection to the text box only when it differs. Outside a browser host, it
    /// waits until the text box is connected to a PresentationSource.
    /// </summary>
    private void UpdateSelection()
    {
      if (_elementText != null && (_elementText.SelectionStart != SelectionStart || _elementText.SelectionLength != SelectionLength))
      {
        if (!BrowserInteropHelper.IsBrowserHosted)
        {
          // When running out-of-browser application we may not be loaded and thus can't update selection
          PresentationSource ps = PresentationSource.FromVisual(_elementText);
          if (ps == null || ps.RootVisual == null)
            return;
        }
        _elementText.Select(SelectionStart, SelectionLength);
      }
    }

    #endregion Selection

    #region EventHandlers

    private void C1NumericBox_MouseEnter(object sender, MouseEventArgs e)
    {
      
    }

    private void C1NumericBox_MouseLeave(object sender, MouseEventArgs e)
    {
      
    }

    /// <summary>
    /// Forwards focus to the inner text box, since the control itself is not a tab stop.
    /// </summary>
    private void C1NumericBox_GotFocus(object sender, RoutedEventArgs e)
    {
      if (_elementText != null)
        _elementText.Focus();
    }

    private void C1NumericBox_LostFocus(object sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// In read-only mode every key is swallowed. Otherwise the key is recorded for
    /// ElementText_TextTranslation, which uses it to tell Delete from Backspace and to recognise
    /// the numeric keypad's Decimal key.
    /// </summary>
    private void ElementText_KeyDown(object sender, KeyEventArgs e)
    {
      if (IsReadOnly)
        e.Handled = true;
      else
      {
        _lastInputKey = e.Key;
        e.Handled = ProcessInputKey(e.Key);
      }
    }

    private bool _textTranslationNoMatterFocus; // ensures prior to setting Value by user, TextTranslation still works.
    /// <summary>
    /// Main editing pipeline. It consumes the last key once, and ignores suppressed writes and
    /// changes made while the text box lacks focus. It finds the single change against the last
    /// accepted text, then reformats, restores or parses depending on the mode and the kind of
    /// change.
    /// </summary>
    private void ElementText_TextTranslation(object sender, EventArgs e)
    {
      System.Diagnostics.Debug.WriteLine("ElementText_TextTranslation: " + _elementText.Text);

      Key lastInputKey = _lastInputKey;
      _lastInputKey = Key.None;

      if (IsTextUpdateSuspended)
        return;

      if (!_textTranslationNoMatterFocus && PlatformIndependent.C1GetLogicalFocusedElement(this) != _elementText)
        return;

      string newText = _elementText.Text;

      // "-", "-0", "-." and "-0.00" and similar forms are accepted as the new baseline without
      // touching Value, so that a negative number can be typed one character at a time.
      if (System.Text.RegularExpressions.Regex.IsMatch(newText, "^-0*(\\.|\\"+_numberDecimalSeparator +")?0*$"))
      {
        // '-', '-0', '-.', etc
        _lastCorrectSymbols = CompositeTextUtils.ConvertToSymbolList(newText);
        return;
      }

      string lastCorrectText = CompositeTextUtils.ConvertSymbolListToString(_lastCorrectSymbols);

      // An empty editing format (Format empty, "G" or "R") means free-text mode; otherwise the
      // text is always re-rendered from Value.
      var hasEmbeddedFormat = _format == "";
      var newSymbolList = CompositeTextUtils.ConvertToSymbolList(newText);
      TextChangeInfo change = CompositeTextUtils.GetTextChange(_lastCorrectSymbols, newSymbolList, _elementText.SelectionStart);

      _retainDecimalSeparator = hasEmbeddedFormat;

      bool validationRequired = RangeValidationMode != RangeValidationMode.OnLostFocus;

      try
      {
        // Deleting the decimal separator in formatted mode is undone: the text is restored, and
        // the caret moves across the separator, landing before it for Backspace and after it for
        // Delete. For "12.50" with Backspace just after the '.', the caret ends at 2.
        if (!hasEmbeddedFormat && change.AddedLength == 0 && change.RemovedLength == 1 && _lastCorrectSymbols[change.Offset] == _numberDecimalSeparator
          && (lastInputKey == Key.Delete || lastInputKey == Key.Back))
        {
          UpdateTextFromValue();
          Select(
            Text.IndexOf(_numberDecimalSeparator) + (lastInputKey == Key.Back ? 0 : 1),
            0);
          return;
        }

        string[] exponentalStrings = null;
        // The whole text is just a separator (for example, everything was selected and '.' typed):
        // Value becomes 0, and the caret goes after the separator, before an exponent letter, or
        // to the end.
        if (IsDecimalSeparatorTyped(newText, lastInputKey))
        {
          if (Value == 0)
            UpdateTextFromValue();
          else
            SetValue(0, validationRequired);
           int selectionPos = _elementText.Text.IndexOf(_numberDecimalSeparator);
          if (selectionPos >=0)
            selectionPos = selectionPos + 1;
          else
          {
            selectionPos = _elementText.Text.IndexOfAny(new char[] { 'E', 'e' });
            if (selectionPos < 0)
              selectionPos = _elementText.Text.Length;
          }
          Select(selectionPos, 0);
          return;
        }
        else if (change.AddedLength == 1)
        {
          string addedSymbol = newSymbolList[change.Offset];
          int index;

          // A separator or an exponent letter inserted into existing text re-renders the text and
          // puts the caret just after that symbol's existing copy. Formatted mode stops there.
          // Free-text mode goes on to parsing, where any text containing 'e' or 'E' is rejected.
          if (IsDecimalSeparatorTyped(addedSymbol, lastInputKey))
          {
            exponentalStrings = new[] { _numberDecimalSeparator };
          }
          else if (!_isHex && (addedSymbol.ToLower() == "e" || lastInputKey == Key.E))
          {
            exponentalStrings = new[] { "E", "e" };
          }

          if (exponentalStrings != null)
          {
            if (hasEmbeddedFormat && exponentalStrings[0] == _numberDecimalSeparator && !_lastCorrectSymbols.Contains(exponentalStrings[0]))
            {
              // In free-text mode a '.' typed under a culture with another separator is converted
              // to the culture separator before parsing.
              if (addedSymbol == ".")
                newText = newText.Replace(".", _numberDecimalSeparator);
            }
            UpdateTextFromValue();
            foreach (var str in exponentalStrings)
            { 
              index = _lastCorrectSymbols.IndexOf(str);
              if (index >= 0)
              {
                Select(index + 1, 0); // select after the symbol
                break;
              }
            }

            if (hasEmbeddedFormat)
            {
              if (newText == _numberDecimalSeparator)
                newText = lastCorrectText + _numberDecimalSeparator;
            }
            else
              return; // ignore exponential characters
          }
        }

        // Invalid input disappears: free-text mode restores the last accepted text verbatim, while
        // formatted mode re-renders from Value.
        double newValue;
        // For NaN values and empty format string, we have to use c# parsing functions
        if (hasEmbeddedFormat && newText.IndexOfAny(new char[] { 'e', 'E' }) >= 0 || !TryParseValue(newText, out newValue))
        {
          // Invalid value
          if (hasEmbeddedFormat)
          {
            UpdateText(lastCorrectText);
            UpdateSelection();
          }
          else
            UpdateTextFromValue();
        }
        else
        {
          // Valid value (or empty)
          if (double.IsNaN(newValue) && !AllowNull)
            newValue = DefaultValue;

          // When the value changes, range checking applies only outside OnLostFocus mode. If the
          // value is kept, the caret is mapped from the typed text onto the reformatted text; if
          // it is rejected, OnValueChanged has already rewritten the text.
          if (newValue != Value)
          {
            string oldText = newText;
            int oldCursorPos = _elementText.SelectionStart;
            SetValue(newValue, validationRequired);
            if (!validationRequired || IsInRange(newValue))
            {
              // Value can be clamped by RangeValidationMode.OnLostFocusproperty
              int selectionPos;
              if (hasEmbeddedFormat && exponentalStrings != null && exponentalStrings[0] == _numberDecimalSeparator)
                selectionPos = _elementText.Text.IndexOf(_numberDecimalSeparator) + 1;
              else
              {
                selectionPos = GetTranslatedCursorPosition(oldText, _elementText.Text, oldCursorPos);
              }
              Select(selectionPos, 0);
            }
          }
          else
          {
            // An unchanged value, such as a zero typed in a position that does not change the
            // number, keeps the typed text in free-text mode apart from collapsing its leading
            // zeros. In formatted mode the text is re-rendered and the caret keeps its index.
            if (hasEmbeddedFormat)
              UpdateText(NormalizeEmptyFormatText(newText));
            else
            {
              int oldSel = _elementText.SelectionStart;
              UpdateTextFromValue();
              Select(oldSel, 0);
            }
          }
        }
      }
      finally
      {
        _retainDecimalSeparator = false;
      }
    }
    
    /// <summary>
    /// Focus is taken first, so the re-render uses the editing format. The step is divided by
    /// _valueScale as with the Up key, and NaN becomes DefaultValue. HandleIsReadOnlyProperty
    /// disables the button when read-only.
    /// </summary>
    internal void ElementIncrease_Click(object sender, RoutedEventArgs e)
    {
      Focus();
      if (double.IsNaN(Value))
      {
        SetValue(DefaultValue, true);
      }
      else
      {
        SetValue(Value + Increment/_valueScale, true);
      }

      SelectDefaultText();
    }

    /// <summary>
    /// Mirror of ElementIncrease_Click, subtracting the scaled Increment.
    /// </summary>
    internal void ElementDecrease_Click(object sender, RoutedEventArgs e)
    {
      Focus();
      if (double.IsNaN(Value))
      {
        SetValue(DefaultValue, true);
      }
      else
      {
        SetValue(Value - Increment/_valueScale, true);
      }

      SelectDefaultText();
    }

    /// <summary>
    /// During the counted events after focus, the stored selection is applied again so that the
    /// select-all made on focus survives. Afterwards the text box's selection is mirrored into
    /// SelectionStart/SelectionLength.
    /// </summary>
    private void ElementText_SelectionChanged(object sender, RoutedEventArgs e)
    {
      if (_selectAfterGotFocus > 0)
      {
        _selectAfterGotFocus--;
        UpdateSelection();
      }
      else
      {
        SelectionStart = _elementText.SelectionStart;
        SelectionLength = _elementText.SelectionLength;
      }
    }

    /// <summary>
    /// The text is re-rendered first, because focus now decides the format. Then everything is
    /// selected when SelectOnFocus is Always, or when it is OnDefaultSelection and nothing was
    /// selected.
    /// </summary>
    private void ElementText_GotFocus(object sender, RoutedEventArgs e)
    {
      System.Diagnostics.Debug.WriteLine("ElementText_GotFocus: " + _elementText.Text);
      UpdateTextFromValue();
      if (SelectOnFocus == SelectOnFocusCondition.Always ||
        (SelectOnFocus == SelectOnFocusCondition.OnDefaultSelection && SelectionStart == 0 && SelectionLength == 0))
      {
        SelectDefaultText();
        _selectAfterGotFocus = 2;
      }
    }

    /// <summary>
    /// Reruns the range check on the current Value; in OnLostFocus mode this is where out-of-range
    /// input gets clamped. The text is then re-rendered from the settled value.
    /// </summary>
    private void ElementText_LostFocus(object sender, RoutedEventArgs e)
    {
      SetValue(Value, true);
      UpdateTextFromValue();
    }

    private void OnIsReadOnlyChanged(bool oldValue)
    {
      HandleIsReadOnlyProperty();
    }

    /// <summary>
    /// Applied after the template loads and on each IsReadOnly change; parts that are absent are
    /// skipped.
    /// </summary>
    private void HandleIsReadOnlyProperty()
    {
      if (_elementDecrease != null)
      {
        _elementDecrease.IsEnabled = !IsReadOnly;
      }
      if (_elementIncrease != null)
      {
        _elementIncrease.IsEnabled = !IsReadOnly;
      }
      if (_elementText != null)
        _elementText.IsReadOnly = IsReadOnly;
    }

    #endregion EventHandlers

    #region Update conditions

    /// <summary>
    /// Calls nest, and each must be paired with ResumeTextUpdate in a finally block; the counter
    /// never drops below zero.
    /// </summary>
    private void SuspendTextUpdate()
    {
      _textUpdateCounter++;
      System.Diagnostics.Debug.WriteLine(string.Format("Suspended {0}", _textUpdateCounter));
    }

    private void ResumeTextUpdate()
    {
      ResumeTextUpdateImpl();
    }

    private void ResumeTextUpdateImpl()
    {
      System.Diagnostics.Debug.WriteLine("Resume impl " + _textUpdateCounter.ToString());
      if (_textUpdateCounter > 0)
        _textUpdateCounter--;
    }

    private bool IsTextUpdateSuspended
    {
      get
      {
        return _textUpdateCounter > 0;
      }
    }

    #endregion Update conditions

    #region Parsing and with numbers

    /// <summary>
    /// Empty text parses to NaN, hex text goes through int parsing, and a lone separator parses to
    /// 0. Any other text is parsed, cut to _decimals digits by truncation and parsed again, then
    /// divided by _valueScale. With "0.0%", "12.34%" becomes 12.34, then 12.3, then 0.123.
    /// </summary>
    private bool TryParseValue(string value, out double result)
    {
      result = 0;
      value = PrepareForParsing(value);
      bool success;
      if (string.IsNullOrEmpty(value))
      {
        success = true;
        result = double.NaN;
      }
      else if (_isHex)
      {
        int intValue;
        // HexNumber parsing into an int reads "FFFFFFFF" as -1, matching how a negative value is
        // rendered.
        success = int.TryParse(value, NumberStyles.HexNumber, Culture.NumberFormat, out intValue);
        if (success)
          result = intValue;
      }
      else if (value == _numberDecimalSeparator)
      {
        success = true;
        result = 0;
      }
      else
      {
        success = double.TryParse(value, NumberStyles.Any, Culture.NumberFormat, out result);
        if (success)
        {
          // Ensure decimal digits are not more then we need
          string cutted = CutDecimals(value);
          if (value == "")
            result = 0;
          else
          {
            double result2;
            if (double.TryParse(cutted, NumberStyles.Any, Culture.NumberFormat, out result2))
            {
              result = result2;
            }
          }
        }
      }

      if (success)
        result = result / _valueScale;

      return success;
    }

    /// <summary>
    /// Strips percent, per-mille and currency symbols and group separators, maps '.' to the culture
    /// separator, converts native digits, and turns "-,5" into "-0,5". Group separators are removed
    /// before '.' is mapped, so where the group separator is '.', a typed '.' is dropped.
    /// </summary>
    private string PrepareForParsing(string value)
    {
      if (string.IsNullOrEmpty(value))
        return value;

      value = value.Replace(_percentSymbol, "").Replace(_perMilleSymbol, "").Replace(_currencySymbol, "").Replace(_numberGroupSeparator, "").Replace(".", _numberDecimalSeparator);
      value = ConvertToInvariantNumber(value);

      if (value.StartsWith("-" + _numberDecimalSeparator))
        value = value.Insert(1, "0");
      return value;
    }

    /// <summary>
    /// Keeps at most _decimals digits after the separator and copies everything from the first
    /// non-digit onward unchanged. With 2 decimals, "1.2345E3" becomes "1.23E3". The separator is
    /// written only once a digit is kept, so with 0 decimals "3.75" becomes "3".
    /// </summary>
    private string CutDecimals(string value)
    {
      if (string.IsNullOrEmpty(value) || _decimals < 0)
        return value;

      value = value.Trim();

      int commaPosition = value.IndexOf(_numberDecimalSeparator);
      if (commaPosition < 0)
        return value;

      StringBuilder sb = new StringBuilder(value.Length);
      sb.Append(value.Substring(0, commaPosition));

      int newDecimals = _decimals;
      int decimalsReaded = 0;
      for (int i = commaPosition + _numberDecimalSeparator.Length; i < value.Length; i++)
      {
        char ch = value[i];
        if (char.IsDigit(ch))
        {
          decimalsReaded += 1;

          if (decimalsReaded > newDecimals)
            continue;

          if (decimalsReaded == 1)
            sb.Append(_numberDecimalSeparator);

          sb.Append(ch);
        }
        else
        {
          sb.Append(value.Substring(i));
          break;
        }
      }

      return sb.ToString();
    }

    /// <summary>
    /// Maps Unicode decimal digits outside '0'–'9' (such as Arabic-Indic digits) to ASCII through
    /// their numeric values, leaving other characters alone.
    /// </summary>
    private string ConvertToInvariantNumber(string str)
    {
      if (string.IsNullOrEmpty(str))
        return str;

      var result = new StringBuilder(str.Length);

      foreach (char ch in str)
      {
        result.Append(char.IsDigit(ch) && ch > '9' ? (char)('0' + char.GetNumericValue(ch)) : ch);
      }
      return result.ToString();
    }

    /// <summary>
    /// Compares substr with the slice of str of the same length starting at idx; a slice cut short
    /// by the end of str does not match.
    /// </summary>
    private static bool SubstrEqual(string substr, string str, int idx)
    {
      return string.Compare(substr, 0, str, idx, substr != null ? substr.Length : 0) == 0;
    }

    /// <summary>
    /// Finds the character just after the caret (or the last one when the caret is at the end),
    /// counts the significant digits up to it, and places the caret before the matching digit in
    /// the new text. For "12345" with the caret at 2 and new text "12,345", the caret ends at 3;
    /// for the caret at the end of "1234" and new text "1,234", it ends at 5.
    /// </summary>
    private int GetTranslatedCursorPosition(string originalText, string translatedText, int originalPosition)
    {
      if (string.IsNullOrEmpty(originalText) || string.IsNullOrEmpty(translatedText) || originalPosition == 0)
      {
        return originalPosition;
      }

      int calculatedPosition = originalPosition;
      // exponentPos is reused below to hold the index of the matching digit in the translated
      // text.
      int exponentPos = translatedText.ToUpper().IndexOf("E");
      // When only one of the texts has an exponent, or the text before the caret has one, the
      // original index is kept.
      if ((originalText.ToUpper().IndexOf("E") >= 0) != (exponentPos >= 0))
        return originalPosition;

      originalText = originalText.Trim();
      translatedText = translatedText.Trim();
      bool eofposition = originalPosition == originalText.Length;
      int chp = Math.Min(originalPosition + 1, originalText.Length);
      originalText = originalText.Substring(0, chp);
      char ch = originalText[chp - 1];

      int origETextPos = originalText.ToUpper().IndexOf("E");
      if (origETextPos >= 0)
      {
        // Exponential format keeps the original position
      }
      else
      {
        if (IsSign(ch))
        {
          return IsSign(translatedText[0]) ? 1 : 0;
        }
        // Caclculate map for fixed format
        int digitCount, digitIndex;
        CalculateDigits(originalText, true, -1, out digitCount, out digitIndex);
        if (digitCount > 0)
        {
          int translatedDigitCount;
          CalculateDigits(translatedText, true, digitCount, out translatedDigitCount, out exponentPos);
          if (exponentPos >= 0)
          {
            calculatedPosition = exponentPos;
            // The caret moves past the matched digit at the end of the text, after a non-digit, or
            // when the new text has fewer digits (for example, after decimals were cut).
            if (eofposition || !char.IsDigit(ch) || (translatedDigitCount < digitCount))
              calculatedPosition++;
          }
        }
      }            

      return calculatedPosition;
    }

    private static bool IsSign(char ch)
    {
      return ch == '+' || ch == '-';
    }


    /// <summary>
    /// Index of the first nonzero digit or separator; zeros and other characters before it, such as
    /// a sign, are skipped. "00.5" gives 2 and "-007" gives 3.
    /// </summary>
    private int SkipLeadingZeros(string str)
    {
      if (string.IsNullOrEmpty(str))
        return 0;
      for (int i = 0; i < str.Length; i++)
      {
        if (SubstrEqual(_numberDecimalSeparator, str, i) || SubstrEqual(".", str, i))
          return i;
        char c = str[i];
        if (char.IsDigit(c) && char.GetNumericValue(c) != 0)
          return i;
      }

      return str.Length;
    }

    /// <summary>
    /// Counts digits from the start (after leading zeros when asked). digitIdx is the index of the
    /// last digit counted, and counting stops when stopAtDigitCount (if positive) is reached. Empty
    /// input gives 0 and -1.
    /// </summary>
    private void CalculateDigits(string str, bool skipLeadingZeros, int stopAtDigitCount, out int digitCount, out int digitIdx)
    {
      digitCount = 0;
      digitIdx = -1;

      if (string.IsNullOrEmpty(str))
        return;

      int si = 0;
      if (skipLeadingZeros)
        si = SkipLeadingZeros(str);

      for (; si < str.Length; si++)
      {
        if (char.IsDigit(str[si]))
        {
          digitCount += 1;
          digitIdx = si;
          if (stopAtDigitCount > 0 && digitCount == stopAtDigitCount)
            return;
        }
      }
    }

    /// <summary>
    /// Collapses leading zeros to one and keeps a leading '-', then copies the rest verbatim from
    /// the first nonzero digit or separator. Other characters before that point are dropped. "007"
    /// becomes "07", "-0005" becomes "-05", and "000.25" becomes "0.25".
    /// </summary>
    private string NormalizeEmptyFormatText(string strVal)
    {
      if (string.IsNullOrEmpty(strVal))
        return strVal;

      strVal = strVal.Trim();
      var result = new StringBuilder(strVal.Length);

      bool zeroFound = false;
      bool canCopyRest = true;

      for (int i = 0; i < strVal.Length && canCopyRest; i++)
      {
        char ch = strVal[i];

        if (i == 0 && ch == '-')
        {
          canCopyRest = true;
          result.Append(ch);
        }
        else if (char.IsDigit(ch))
        {
          canCopyRest = char.GetNumericValue(ch) == 0;
          if (canCopyRest)
          {
            if (!zeroFound)
            {
              result.Append(ch);
              zeroFound = true;
            }
          }
        }
        else
          canCopyRest = ch != _numberDecimalSeparator[0];

        if (!canCopyRest)
          result.Append(strVal.Substring(i));

      }

      return result.ToString();
    }

    /// <summary>
    /// The keypad Decimal key counts as typing the separator even under a culture whose separator
    /// is not '.', so it always inserts a decimal point.
    /// </summary>
    private bool IsDecimalSeparatorTyped(string symbol, Key lastKey)
    {
      return lastKey == Key.Decimal && symbol == "." || symbol == _numberDecimalSeparator;
    }
    #endregion Parsing and with numbers

    #endregion private methods

    #region visual state methods
    /// <summary>
    /// Change to the correct visual state for the control.
    /// </summary>
    /// <param name="useTransitions">when true, the visual state group transition.</param>
    protected void ChangeVisualStateButtonsVisibility(bool useTransitions)
    {
      // Switch to the correct buttons visibility state state
      if (ShowButtons == false)
      {
        // The two tests are complementary, so exactly one buttons state is applied.
        VisualStateHelper.GoToState(this, "HideButtons", useTransitions);
      }
      if (ShowButtons == true)
      {
        VisualStateHelper.GoToState(this, "ShowButtons", useTransitions);
      }

    }
    
    /// <summary>
    /// Change to the correct visual state for the control.
    /// </summary>
    /// <param name="useTransitions">when true, the visual state group transition.</param>
    protected void ChangeVisualStateCommon(bool useTransitions)
    {
      // Switch to the correct visual state common state
      if (IsEnabled == false)
      {
        VisualStateHelper.GoToState(this, "Disabled", useTransitions);
      }
      if (IsEnabled == true)
      {
        // An enabled control first goes to MouseOver and then falls back to Normal unless the
        // mouse is over it or ForceMouseOver is set.
        VisualStateHelper.GoToState(this, "MouseOver", useTransitions);

      }
      if (IsEnabled == true && IsMouseOver == false && ForceMouseOver == false)
      {
        VisualStateHelper.GoToState(this, "Normal", useTransitions);
      }

    }
    /// <summary>
    /// Change to the correct visual state for the control.
    /// </summary>
    /// <param name="useTransitions">when true, the visual state group transition.</param>
    protected void ChangeVisualStateFocus(bool useTransitions)
    {
      // Switch to the correct visual state focus state
      if (IsFocused == false)
      {
        // The two tests are complementary, so exactly one focus state is applied.
        VisualStateHelper.GoToState(this, "Unfocused", useTransitions);
      }
      if (IsFocused == true)
      {
        VisualStateHelper.GoToState(this, "Focused", useTransitions);
      }

    }


  #endregion visual state methods
    #endregion Methods
  }
}
