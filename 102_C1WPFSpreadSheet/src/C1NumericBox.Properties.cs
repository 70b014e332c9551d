using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Globalization;

namespace C1.WPF.SpreadSheet
{
  public partial class C1NumericBox
  {
    #region DependencyProperties

    /// <summary>
    /// Identifies the C1NumericBox's Culture dependency property.
    /// </summary>
    public static readonly DependencyProperty CultureProperty =
        DependencyProperty.Register("Culture", typeof(CultureInfo), typeof(C1NumericBox), new PropertyMetadata(CultureInfo.CurrentCulture, OnCulturePropertyChanged));
    /// <summary>
    /// Identifies the C1NumericBox's Format dependency property.
    /// </summary>
    public static readonly DependencyProperty FormatProperty =
        DependencyProperty.Register("Format", typeof(string), typeof(C1NumericBox), new PropertyMetadata("F0", OnFormatPropertyChanged));
    /// <summary>
    /// Identifies the C1NumericBox's Maximum dependency property.
    /// </summary>
    public static readonly DependencyProperty MaximumProperty =
        DependencyProperty.Register("Maximum", typeof(double), typeof(C1NumericBox), new PropertyMetadata(double.PositiveInfinity, OnMaximumPropertyChanged));
    /// <summary>
    /// Identifies the C1NumericBox's Minimum dependency property.
    /// </summary>
    public static readonly DependencyProperty MinimumProperty =
        DependencyProperty.Register("Minimum", typeof(double), typeof(C1NumericBox), new PropertyMetadata(double.NegativeInfinity, OnMinimumPropertyChanged));
    /// <summary>
    /// Identifies the C1NumericBox's Increment dependency property.
    /// </summary>
    public static readonly DependencyProperty IncrementProperty =
        DependencyProperty.Register("Increment", typeof(double), typeof(C1NumericBox), new PropertyMetadata(1.0));
    /// <summary>
    /// Identifies the C1NumericBox's Value dependency property.
    /// </summary>
    public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register("Value", typeof(double), typeof(C1NumericBox), new PropertyMetadata(0.0, OnValuePropertyChanged));
    /// <summary>
    /// Identifies the C1NumericBox's ShowButtons dependency property.
    /// </summary>
    public static readonly DependencyProperty ShowButtonsProperty =
        DependencyProperty.Register("ShowButtons", typeof(bool), typeof(C1NumericBox), new PropertyMetadata(true, OnShowButtonsPropertyChanged));
    /// <summary>
    /// Identifies the C1NumericBox's IsReadOnly dependency property.
    /// </summary>
    public static readonly DependencyProperty IsReadOnlyProperty =
        DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(C1NumericBox), new PropertyMetadata(OnIsReadOnlyPropertyChanged));
    /// <summary>
    /// Identifies the C1NumericBox's TextAlignment dependency property.
    /// </summary>
    public static readonly DependencyProperty TextAlignmentProperty =
        DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(C1NumericBox), new PropertyMetadata(TextAlignment.Right));

    internal static readonly DependencyProperty TextProperty =
        DependencyProperty.Register("Text", typeof(string), typeof(C1NumericBox), null);

    /// <summary>
    /// Identifies the C1NumericBox's SelectionStart dependency property.
    /// </summary>
    public static readonly DependencyProperty SelectionStartProperty =
        DependencyProperty.Register("SelectionStart", typeof(int), typeof(C1NumericBox), new PropertyMetadata(0));
    /// <summary>
    /// Identifies the C1NumericBox's SelectionLength dependency property.
    /// </summary>
    public static readonly DependencyProperty SelectionLengthProperty =
        DependencyProperty.Register("SelectionLength", typeof(int), typeof(C1NumericBox), new PropertyMetadata(0));
    /// <summary>
    /// Identifies the C1NumericBox's AllowNull dependency property.
    /// </summary>
    public static readonly DependencyProperty AllowNullProperty =
        DependencyProperty.Register("AllowNull", typeof(bool), typeof(C1NumericBox), new PropertyMetadata(false));
    /// <summary>
    /// Identifies the C1NumericBox's Delay dependency property.
    /// </summary>
    public static readonly DependencyProperty DelayProperty =
        DependencyProperty.Register("Delay", typeof(int), typeof(C1NumericBox), new PropertyMetadata(300));
    /// <summary>
    /// Identifies the C1NumericBox's Interval dependency property.
    /// </summary>
    public static readonly DependencyProperty IntervalProperty =
        DependencyProperty.Register("Interval", typeof(int), typeof(C1NumericBox), new PropertyMetadata(50, OnIntervalPropertyChanged));
    /// <summary>
    /// Identifies the C1NumericBox's Watermark dependency property.
    /// </summary>
    public static readonly DependencyProperty WatermarkProperty =
        DependencyProperty.Register("Watermark", typeof(object), typeof(C1NumericBox), null);
    /// <summary>
    /// Identifies the C1NumericBox's HandleUpDownKeys dependency property.
    /// </summary>
    public static readonly DependencyProperty HandleUpDownKeysProperty =
        DependencyProperty.Register("HandleUpDownKeys", typeof(bool), typeof(C1NumericBox), new PropertyMetadata(true));

    /// <summary>
    /// Identifies the C1NumericBox's RangeValidationMode dependency property.
    /// </summary>
    public static readonly DependencyProperty RangeValidationModeProperty =
        DependencyProperty.Register("RangeValidationMode", typeof(RangeValidationMode), typeof(C1NumericBox), new PropertyMetadata(RangeValidationMode.OnLostFocus));

    /// <summary>
    /// Identifies the C1NumericBox's CornerRadius dependency property.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty =
        DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(C1NumericBox), null);

    #region Shared code

    /// <summary>
    /// Identifies the SelectOnFocus dependency property.
    /// </summary>
    public static readonly DependencyProperty SelectOnFocusProperty =
      DependencyProperty.Register("SelectOnFocus", typeof(SelectOnFocusCondition), typeof(C1NumericBox), new PropertyMetadata(SelectOnFocusCondition.OnDefaultSelection));

    /// <summary>
    /// Identifies the C1NumericBox's FocusCuesVisibility dependency property.
    /// </summary>
    public static readonly DependencyProperty FocusCuesVisibilityProperty =
       DependencyProperty.Register("FocusCuesVisibility", typeof(Visibility), typeof(C1NumericBox), new PropertyMetadata(Visibility.Visible));

    /// <summary>
    /// Identifies the C1NumericBox's DisabledCuesVisibility dependency property.
    /// </summary>
    public static readonly DependencyProperty DisabledCuesVisibilityProperty =
       DependencyProperty.Register("DisabledCuesVisibility", typeof(Visibility), typeof(C1NumericBox), new PropertyMetadata(Visibility.Visible));

    /// <summary>
    /// Identifies the C1NumericBox's ForceMouseOver dependency property.
    /// </summary>
    internal static readonly DependencyProperty ForceMouseOverProperty =
       DependencyProperty.Register("ForceMouseOver", typeof(bool), typeof(C1NumericBox), new PropertyMetadata(OnForceMouseOverPropertyChanged));

    #endregion Shared code
    #region custom dependency properties

    /// <summary>
    /// Identifies the C1NumericBox's ValidationDecoratorStyle dependency property.
    /// </summary>
    public static readonly DependencyProperty ValidationDecoratorStyleProperty =
        DependencyProperty.Register("ValidationDecoratorStyle", typeof(Style), typeof(C1NumericBox), null);

    /// <summary>
    /// Identifies the C1NumericBox's MouseOverBrush dependency property.
    /// </summary>
    public static readonly DependencyProperty MouseOverBrushProperty =
        DependencyProperty.Register("MouseOverBrush", typeof(Brush), typeof(C1NumericBox), null);

    /// <summary>
    /// Identifies the C1NumericBox's SelectionBackground dependency property.
    /// </summary>
    public static readonly DependencyProperty SelectionBackgroundProperty =
        DependencyProperty.Register("SelectionBackground", typeof(Brush), typeof(C1NumericBox), null);

    /// <summary>
    /// Identifies the C1NumericBox's SelectionForeground dependency property.
    /// </summary>
    public static readonly DependencyProperty SelectionForegroundProperty =
        DependencyProperty.Register("SelectionForeground", typeof(Brush), typeof(C1NumericBox), null);

    /// <summary>
    /// Identifies the C1NumericBox's CaretBrush dependency property.
    /// </summary>
    public static readonly DependencyProperty CaretBrushProperty =
        DependencyProperty.Register("CaretBrush", typeof(Brush), typeof(C1NumericBox), null);

    /// <summary>
    /// Identifies the C1NumericBox's PressedBrush dependency property.
    /// </summary>
    public static readonly DependencyProperty PressedBrushProperty =
        DependencyProperty.Register("PressedBrush", typeof(Brush), typeof(C1NumericBox), null);

    /// <summary>
    /// Identifies the C1NumericBox's FocusBrush dependency property.
    /// </summary>
    public static readonly DependencyProperty FocusBrushProperty =
        DependencyProperty.Register("FocusBrush", typeof(Brush), typeof(C1NumericBox), null);

    /// <summary>
    /// Identifies the C1NumericBox's ButtonBackground dependency property.
    /// </summary>
    public static readonly DependencyProperty ButtonBackgroundProperty =
        DependencyProperty.Register("ButtonBackground", typeof(Brush), typeof(C1NumericBox), null);

    /// <summary>
    /// Identifies the C1NumericBox's ButtonForeground dependency property.
    /// </summary>
    public static readonly DependencyProperty ButtonForegroundProperty =
        DependencyProperty.Register("ButtonForeground", typeof(Brush), typeof(C1NumericBox), null);

    #endregion custom_dependency_properties
    #endregion DependencyProperties
  }
}
