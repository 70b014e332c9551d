using GrapeCity.Common;

// Moved from GrapeCity.Spreadsheet.WinForms.Ribbon.5.cs (an interface file of the ribbon framework), so that what uses them
// builds without the ribbon framework: the licence status interface and the two enums the licence dialog reads; the
// bindable-property interface of the styles (StyledPropertyCollection); NumericKeyCode; ToolbarItemKind (the HTML list
// element's marker type); ToolbarDensity (the HTML input element's size).

/// <summary>
/// TProduct is covariant ("out"), so an ILicenseStatus&lt;Derived&gt; can be used where an
/// ILicenseStatus&lt;Base&gt; is expected. Because of that, TProduct may only appear in output
/// positions. The new() constraint requires the product type to have a public parameterless
/// constructor.
/// </summary>
internal interface ILicenseStatus<
out TProduct
>
where TProduct : ProductInfo2, new()
{
  TProduct Product
  {
    get;
  }

  string LicenseKey
  {
    get;
  }

  string LicenseOwner
  {
    get;
  }

  string LicenseType
  {
    get;
  }

  bool IsTrial
  {
    get;
  }

  bool IsActivated
  {
    get;
    set;
  }

  bool IsExpired
  {
    get;
  }

  System.DateTime BaseDate
  {
    get;
  }

  // Members that the licence resolver, ProviderInfo and the licence dialog read (CalendarGrid holds them).
  ActivationState State
  {
    get;
  }

  string Message
  {
    get;
  }

  bool IsTrial2
  {
    get;
  }

  string Edition
  {
    get;
  }

  int EnsureTabSelection();

  void Evaluate(out ActivationState state, out string message);
}

internal enum ColorMode : int
{
  Normal = 0,
  Compact = 1,
  Hidden = 2,
}

/// <summary>
/// None is 0, the state of an item that has never been set. Each member is a single state rather
/// than a flag, so the values cannot be combined.
/// </summary>
internal enum ToolState : int
{
  None = 0,
  Hover = 1,
  Pressed = 2,
  Focused = 3,
  Disabled = 4,
  Selected = 5,
}

internal interface IBindableProperty
{
  System.Type PropertyType
  {
    get;
  }

  string Name
  {
    get;
  }
}

internal enum NumericKeyCode : int
{
  Escape = 6,
  Delete = 8,
  Insert = 9,
  Home = 4,
  End = 5,
  Tab = 7,
  Left = 3,
  Up = 1,
  Down = 2,

  // The units of a CSS length (CssLength.Unit, HtmlStyleConverter.ToPoints/ToPixels) carry this name too: None is a
  // length without a unit.
  None = 0,
  Point2 = 10,
  Inch2 = 11,
  Centimeter = 12,
  Millimeter2 = 13,
  Pica = 14,
  Em = 15,
  Ex = 16,
  Pixel2 = 17,
  Percent2 = 18,
}

internal enum ToolbarItemKind : int
{
  None = 0,
  Button = 1,
  Separator = 2,
  Label = 3,
  Checkbox = 4,
  Dropdown = 5,
  Textbox = 6,
  Image = 7,
  Progress = 8,
  Spacer = 9,
}

internal enum ToolbarDensity : int
{
  Default = 0,
  Small = 1,
  Medium = 2,
  Large = 3,
  Wide = 4,
  Compact = 5,
  Tall = 6,
  Huge = 7,
}
