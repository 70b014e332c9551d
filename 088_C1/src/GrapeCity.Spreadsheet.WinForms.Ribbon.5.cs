/// <summary>
/// Declares the contracts that the ribbon, input, picker and theme code of this assembly is written
/// against: interfaces, enums, one delegate, and static classes that hold only string constants,
/// with no executable logic. Several interfaces refer to one another to form structures. A split
/// button control is itself a drop-down node whose Owner is typed as the control and whose Parent
/// is another node. Popup locators hand back an IPopupContainer, which the registration interface
/// extends, and the ribbon window host attaches to an IProductLicensing object. Other groups, such
/// as the pattern, mask and validator contracts, repeat members instead of inheriting, so an object
/// typed as one cannot be used where another is expected. Behaviour, call order and event timing
/// belong to the implementing classes.
/// </summary>
internal interface IValueComparer
{
  /// <summary>
  /// Both parameters are typed object, so value types arrive boxed, and the handling of null and of
  /// mismatched types belongs to the implementation.
  /// </summary>
  bool AreEqual(object first, object second);
}

internal interface INamedItem
{
  string Label
  {
    get;
    set;
  }
}

internal interface IComparerProvider
{
  /// <summary>
  /// Looks up a comparer by a string key; the result for an unknown key is set by the
  /// implementation, not by this contract.
  /// </summary>
  IValueComparer GetComparer(string key);
}

/// <summary>
/// None is 0, so a field of this type that was never assigned reads as None.
/// </summary>
internal enum ListSortMode : int
{
  None = 0,
  Ascending = 1,
  Descending = 2,
}

/// <summary>
/// Off is 0, so default(ToggleState2) is Off.
/// </summary>
internal enum ToggleState2 : int
{
  Off = 0,
  On = 1,
}

/// <summary>
/// Inherits INotifyPropertyChanged, so every implementer exposes PropertyChanged alongside the font
/// selection members.
/// </summary>
internal interface IFontFamilyPicker : System.ComponentModel.INotifyPropertyChanged
{
  string SelectedFontFamily
  {
    get;
    set;
  }

  void RefreshFonts();

  void ResetFonts();

  /// <summary>
  /// Returns an int for a family name, not the matched name; the value that marks no match is set
  /// by the implementation.
  /// </summary>
  int FindFontFamily(
  string fontFamily
  );

  /// <summary>
  /// IsValidFontFamily has a setter as well as a getter, so code outside the picker can change it
  /// along with AllowInvalidFontFamily.
  /// </summary>
  bool IsValidFontFamily
  {
    get;
    set;
  }

  bool AllowInvalidFontFamily
  {
    get;
    set;
  }
}

internal interface IColorPickerOptions : System.ComponentModel.INotifyPropertyChanged
{
  bool AllowTransparent
  {
    get;
    set;
  }

  bool AllowEmpty
  {
    get;
    set;
  }

  bool AllowSpinLoop
  {
    get;
    set;
  }

  System.Drawing.Color Color
  {
    get;
    set;
  }

  string EmptyColorCaption
  {
    get;
    set;
  }

  C1.Win.Input.Pickers.ColorPicker.ColorFormatType Format
  {
    get;
    set;
  }

  /// <summary>
  /// Returns Nullable&lt;Color&gt;, so parsing text can yield no color; reading Value on an empty
  /// nullable throws InvalidOperationException, so callers test HasValue first.
  /// </summary>
  System.Nullable<
  System.Drawing.Color
  >
  ParseColor(
  string text
  );

  /// <summary>
  /// Takes a Color and returns text, the reverse direction of ParseColor.
  /// </summary>
  string FormatColor(
  System.Drawing.Color color
  );

  /// <summary>
  /// ResetColor and ClearColor are separate members, so an implementation can give them different
  /// results; AllowEmpty and EmptyColorCaption are the members here that deal with an empty color.
  /// </summary>
  void ResetColor();

  void ClearColor();
}

/// <summary>
/// The image can come from Icon, Image, or an ImageList slot chosen by ImageIndex or ImageKey, and
/// all of them are settable together, so the source that takes precedence is decided by the
/// implementer.
/// </summary>
internal interface ITextElement
{
  C1.Framework.C1Icon Icon
  {
    get;
    set;
  }

  System.Drawing.Image Image
  {
    get;
    set;
  }

  int ImageIndex
  {
    get;
    set;
  }

  string ImageKey
  {
    get;
    set;
  }

  System.Windows.Forms.ImageList ImageList
  {
    get;
    set;
  }

  string Text
  {
    get;
    set;
  }

  System.Windows.Forms.TextImageRelation TextImageRelation
  {
    get;
    set;
  }

  System.Drawing.ContentAlignment ImageAlign
  {
    get;
    set;
  }

  System.Drawing.ContentAlignment TextAlign
  {
    get;
    set;
  }

  System.Drawing.StringTrimming Trimming
  {
    get;
    set;
  }

  /// <summary>
  /// PreferredHeight and PreferredWidth have no setter and report sizes, while GetPreferredSize
  /// works from a proposed Size passed in.
  /// </summary>
  int PreferredHeight
  {
    get;
  }

  int PreferredWidth
  {
    get;
  }

  bool AutoSize
  {
    get;
    set;
  }

  System.Windows.Forms.ErrorProvider ErrorProvider
  {
    get;
    set;
  }

  bool UseMnemonic
  {
    get;
    set;
  }

  System.Drawing.Size GetPreferredSize(
  System.Drawing.Size proposedSize
  );

  /// <summary>
  /// TextAlign is the only member here with a change event; setting the other properties raises
  /// nothing through this contract.
  /// </summary>
  event System.EventHandler TextAlignChanged;
}

/// <summary>
/// MaskInfo is get-only, so callers cannot replace the MaskInfo instance through this interface.
/// </summary>
internal interface IMaskedInputOptions
{
  C1.Win.Input.Formating.MaskInfo MaskInfo
  {
    get;
  }

  bool ExitOnLastChar
  {
    get;
    set;
  }
}

/// <summary>
/// Increment is typed object and DataType is a System.Type, so the spin step is not tied to one
/// numeric type; keeping Increment consistent with DataType is up to callers and implementers.
/// </summary>
internal interface ISpinnableInput
{
  System.Type DataType
  {
    get;
    set;
  }

  object Increment
  {
    get;
    set;
  }

  C1.Win.Input.NumericInputKeys NumericInputKeys
  {
    get;
    set;
  }

  event System.EventHandler<
  C1.Win.Input.UpDownButtonClickEventArgs
  > UpDownButtonClick;

  void SpinUp();

  /// <summary>
  /// Each direction has a parameterless overload and one that takes an increment object as the
  /// step.
  /// </summary>
  void SpinUp(
  object increment
  );

  void SpinDown();

  void SpinDown(
  object increment
  );
}

/// <summary>
/// OnUpDownButtonClick2 takes UpDownButtonClickEventArgs, the same argument type as
/// ISpinnableInput.UpDownButtonClick, so a handler can pass that event's argument straight on.
/// </summary>
internal interface IUpDownSupport : IEditorHost
{
  System.Globalization.CultureInfo CultureInfo
  {
    get;
  }

  void OnUpDownButtonClick2(
  C1.Win.Input.UpDownButtonClickEventArgs e
  );
}

internal interface IVisibilityToggle
{
  /// <summary>
  /// Both are void methods rather than properties, so this interface offers no way to read the
  /// current visibility or enabled state back.
  /// </summary>
  void SetVisibility(
  bool visible
  );

  void SetEnabledState(
  bool enabled
  );
}

/// <summary>
/// ImageChanged is this contract's only event; no event is declared for DataSource or DataMember
/// changes.
/// </summary>
internal interface IImageSource
{
  event System.EventHandler ImageChanged;

  object DataSource
  {
    get;
    set;
  }

  string DataMember
  {
    get;
    set;
  }

  System.Drawing.Image Image
  {
    get;
    set;
  }
}

/// <summary>
/// FullVersion writes out MajorVersion followed by BuildSuffix ("8.0" + ".20242.688" gives
/// "8.0.20242.688") as its own literal, and FileVersion holds the same text. Because these are
/// const, each use is copied into the calling code at compile time, so editing a part does not
/// change the whole.
/// </summary>
internal static class VersionInfo
{
  private const string BuildSuffix = ".20242.688";

  private const string MajorVersion = "8.0";

  internal const string FullVersion = "8.0.20242.688";

  internal const string FileVersion = "8.0.20242.688";
}

internal interface ICheckBoxBase
{
  bool Checked
  {
    get;
    set;
  }

  System.Drawing.ContentAlignment CheckAlign
  {
    get;
    set;
  }

  System.Windows.Forms.Appearance Appearance
  {
    get;
    set;
  }

  bool AutoCheck
  {
    get;
    set;
  }

  event System.EventHandler CheckedChanged;

  event System.Windows.Forms.MouseEventHandler MouseDoubleClick;

  event System.EventHandler AppearanceChanged;

  event System.EventHandler DoubleClick;

  void PerformClick();
}

/// <summary>
/// Browsable(false) keeps the class out of property grids and EditorBrowsable(Never) hides it from
/// editor completion lists; neither changes how the constants are read at run time.
/// </summary>
[
System.ComponentModel.Browsable(
false
)
]

[
System.ComponentModel.EditorBrowsable(
System.ComponentModel.EditorBrowsableState.Never
)
]

internal static class LibraryInfo
{
  /// <summary>
  /// Both members are const strings, so each use embeds the literal at compile time.
  /// </summary>
  public const string RootNamespace = "C1.Win";

  public const string ProductDescription = "Basic Library for .NET";
}

/// <summary>
/// Lower and upper values, bounds and step sizes are doubles, and separate events are declared for
/// lower, upper and overall value changes, so a listener can follow one thumb or the whole range.
/// </summary>
internal interface IRangeSlider
{
  event System.EventHandler LowerValueChanged;

  event System.EventHandler UpperValueChanged;

  event System.EventHandler ValueChanged;

  event System.EventHandler OrientationChanged;

  event System.EventHandler DirectionChanged;

  double LowerValue
  {
    get;
    set;
  }

  double UpperValue
  {
    get;
    set;
  }

  double Minimum
  {
    get;
    set;
  }

  double Maximum
  {
    get;
    set;
  }

  double SmallChange
  {
    get;
    set;
  }

  double LargeChange
  {
    get;
    set;
  }

  System.Windows.Forms.Orientation Orientation
  {
    get;
    set;
  }

  bool IsDirectionReversed
  {
    get;
    set;
  }

  C1.Win.Input.RangeSliderScrollBehavior ScrollBehavior
  {
    get;
    set;
  }

  /// <summary>
  /// Thumb shapes are GraphicsPath objects, which implement IDisposable; the contract does not say
  /// who disposes a path assigned here.
  /// </summary>
  System.Drawing.Drawing2D.GraphicsPath LowerThumbPath
  {
    get;
    set;
  }

  System.Drawing.Drawing2D.GraphicsPath UpperThumbPath
  {
    get;
    set;
  }

  C1.Win.Input.Styles.RangeSliderStyles Styles
  {
    get;
    set;
  }

  C1.Framework.Element OwnerElement
  {
    get;
    set;
  }
}

/// <summary>
/// Holds display text for product metadata as consts; as with the version classes, each use embeds
/// the literal at compile time.
/// </summary>
internal static class ProductInfo
{
  public const string CompanyName = "SOLDENIX inc.";

  public const string ProductName =
  "VelteNor Studio for WinForms";

  public const string Copyright =
  "©️ SOLDENIX inc. All rights reserved.";
}

/// <summary>
/// Inherits ISplitButtonDropDown, whose Owner is typed ISplitButtonControl, so the control is both
/// a drop-down node and the type that nodes refer back to.
/// </summary>
internal interface ISplitButtonControl : IAutoSizeButton, System.Windows.Forms.IButtonControl,
ISplitButtonDropDown, C1.Framework.IDropDownOwner, C1.Framework.IDropDownOwnerExtended
{
  DropDownController ItemsContainer
  {
    get;
  }

  /// <summary>
  /// DeviceDpi is an int, the same type as the dpi argument taken by the ApplyStyle and
  /// ApplyThemeStyle methods elsewhere in these contracts.
  /// </summary>
  int DeviceDpi
  {
    get;
  }

  C1.Win.Input.Styles.SplitButtonStyles Styles
  {
    get;
  }

  System.Windows.Forms.ImageList ItemsImageList
  {
    get;
    set;
  }

  /// <summary>
  /// ItemClicked and OnItemClicked2 share ItemClickedEventArgs, and the method is public on the
  /// contract, so code outside the control can call into the click path.
  /// </summary>
  event System.EventHandler<
  C1.Win.Input.ItemClickedEventArgs
  > ItemClicked;

  void OnItemClicked2(
  C1.Win.Input.ItemClickedEventArgs e
  );
}

/// <summary>
/// Owner is typed ISplitButtonControl and Parent ISplitButtonDropDown, and both are settable, so a
/// node links to a control and to another node of its own kind; moving a node means updating both.
/// </summary>
internal interface ISplitButtonDropDown : C1.Framework.IDropDownOwner, C1.Framework.IDropDownOwnerExtended
{
  ISplitButtonControl Owner
  {
    get;
    set;
  }

  ISplitButtonDropDown Parent
  {
    get;
    set;
  }

  /// <summary>
  /// Items is get-only, so the collection is changed in place, and as an ObservableCollection it
  /// raises CollectionChanged on each add, remove, replace or move.
  /// </summary>
  System.Collections.ObjectModel.ObservableCollection<
  C1.Win.Input.SplitButtonItem
  > Items
  {
    get;
  }

  /// <summary>
  /// DroppedDown is the only settable open state here; IsOpen and HasItems are read-only.
  /// </summary>
  bool DroppedDown
  {
    get;
    set;
  }

  bool IsOpen
  {
    get;
  }

  bool HasItems
  {
    get;
  }

  void PerformClick();

  event System.EventHandler DropDownOpened;

  event System.EventHandler DropDownClosed;
}

/// <summary>
/// Adds menu-item state to a drop-down node: Checked with CheckOnClick, a DialogResult, icon
/// members and a Click event. Its ImageList is read-only, unlike the settable one on ITextElement.
/// </summary>
internal interface ISplitMenuItem : ISplitButtonDropDown, C1.Framework.IDropDownOwner, C1.Framework.IDropDownOwnerExtended
{
  bool CheckOnClick
  {
    get;
    set;
  }

  string Text
  {
    get;
    set;
  }

  bool Checked
  {
    get;
    set;
  }

  /// <summary>
  /// Uses the WinForms DialogResult enum, the type a modal form returns from ShowDialog.
  /// </summary>
  System.Windows.Forms.DialogResult DialogResult
  {
    get;
    set;
  }

  C1.Framework.C1Icon Icon
  {
    get;
    set;
  }

  int ImageIndex
  {
    get;
    set;
  }

  string ImageKey
  {
    get;
    set;
  }

  System.Windows.Forms.ImageList ImageList
  {
    get;
  }

  bool Enabled
  {
    get;
    set;
  }

  bool Visible
  {
    get;
    set;
  }

  object Tag
  {
    get;
    set;
  }

  event System.EventHandler Click;
}

internal interface ICultureProvider
{
  System.Globalization.CultureInfo CultureInfo
  {
    get;
  }
}

internal interface ISuperTooltipPreview
{
  C1.Win.SuperTooltip.C1SuperLabelBase PreviewLabel
  {
    get;
  }

  C1.Win.SuperTooltip.ImageEntry GetNewImage();
}

/// <summary>
/// Declares every member of IPatternSource and IPatternProvider plus formatting members, but
/// inherits from neither, so an IMaskFormatter reference cannot be passed where those interfaces
/// are expected unless the class implements them too.
/// </summary>
internal interface IMaskFormatter
{
  C1.Win.Input.TypeRestriction GetRestriction();

  bool CaseSensitive
  {
    get;
  }

  C1.Win.Input.FormatType FormatType
  {
    get;
  }

  string CustomFormat
  {
    get;
  }

  string NullText
  {
    get;
  }

  bool EmptyAsNull
  {
    get;
  }

  string GetPattern();

  void Update();

  bool TrimStart
  {
    get;
  }

  bool TrimEnd
  {
    get;
  }

  System.Globalization.CultureInfo CultureInfo
  {
    get;
  }
}

/// <summary>
/// The smallest of the three pattern contracts: case sensitivity, culture and the pattern string.
/// </summary>
internal interface IPatternSource
{
  bool CaseSensitive
  {
    get;
  }

  System.Globalization.CultureInfo CultureInfo
  {
    get;
  }

  string GetPattern();
}

/// <summary>
/// Adds the trim flags and Update to IPatternSource's three members; the two interfaces share no
/// inheritance.
/// </summary>
internal interface IPatternProvider
{
  bool CaseSensitive
  {
    get;
  }

  System.Globalization.CultureInfo CultureInfo
  {
    get;
  }

  string GetPattern();

  bool TrimEnd
  {
    get;
  }

  bool TrimStart
  {
    get;
  }

  void Update();
}

/// <summary>
/// Exposes a get-only UI Automation provider object, typed IRawElementProviderSimple.
/// </summary>
internal interface IUiaElementHost
{
  System.Windows.Automation.Provider.IRawElementProviderSimple UiaElement
  {
    get;
  }
}

/// <summary>
/// Same member names and literals as VersionInfo; the classes are separate, so editing one leaves
/// the others unchanged.
/// </summary>
internal static class ComponentVersion
{
  private const string BuildSuffix = ".20242.688";

  private const string MajorVersion = "8.0";

  internal const string FullVersion = "8.0.20242.688";

  internal const string FileVersion = "8.0.20242.688";
}

internal static class ProductVersionInfo
{
  private const string BuildSuffix = ".20242.688";

  private const string MajorVersion = "8.0";

  internal const string FullVersion = "8.0.20242.688";

  internal const string FileVersion = "8.0.20242.688";
}

/// <summary>
/// Vertical and Horizontal are 1 and 2, so any nonzero value names a direction, and 0 is None.
/// </summary>
internal enum GripStyle : int
{
  None = 0,
  Vertical = 1,
  Horizontal = 2,
}

internal interface ICustomStyleHost
{
  C1.Win.Themes.StyledPropertyCollection GetStyledProperties();
}

/// <summary>
/// Shares its name with the generic interface below; C# tells them apart by generic arity, so
/// DropDownMode is this enum and DropDownMode&lt;T&gt; the interface.
/// </summary>
internal enum DropDownMode : int
{
  Simple = 0,
  DropDown2 = 1,
  DropDownList = 2,
}

/// <summary>
/// TStyle is covariant (out), so a DropDownMode&lt;SomeDerivedStyle&gt; converts to
/// DropDownMode&lt;DropDownStyle&gt; without a cast; the constraint limits TStyle to DropDownStyle
/// and its subclasses.
/// </summary>
internal interface DropDownMode<
out TStyle
>
where TStyle : C1.Win.Input.Styles.DropDownStyle
{
  TStyle DropDown
  {
    get;
  }
}

namespace C1.Framework
{
/// <summary>
/// Declared inside its own namespace block, so code outside that namespace reaches it through a
/// using directive or a qualified name.
/// </summary>
internal enum SelectionMode : int
{
  None = 0,
  Single = 1,
  Multiple = 2,
  Extended = 3,
}
}

/// <summary>
/// Never is 0, so an unassigned trigger reads as Never.
/// </summary>
internal enum ValidationTrigger : int
{
  Never = 0,
  OnLeave = 1,
  OnType = 2,
}

/// <summary>
/// Validate returns a bool, and GetErrorProvider and GetOwnerControl2 return a WinForms
/// ErrorProvider and Control, the two objects that ErrorProvider.SetError(control, text) works
/// with.
/// </summary>
internal interface IInputValidator
{
  System.Globalization.CultureInfo CultureInfo
  {
    get;
  }

  bool TrimStart
  {
    get;
  }

  bool TrimEnd
  {
    get;
  }

  string CustomFormat
  {
    get;
  }

  bool EmptyAsNull
  {
    get;
  }

  C1.Win.Input.FormatType FormatType
  {
    get;
  }

  string NullText
  {
    get;
  }

  C1.Win.Input.Formating.MaskInfo MaskInfo
  {
    get;
  }

  bool Validate();

  void Update();

  System.Windows.Forms.ErrorProvider GetErrorProvider();

  System.Windows.Forms.Control GetOwnerControl2();
}

/// <summary>
/// None through All are 0 to 3 in a plain enum, not a flags type.
/// </summary>
internal enum TextSelectionMode : int
{
  None = 0,
  Word = 1,
  Line = 2,
  All = 3,
}

// 094 declares its own GrapeCity.Win.Views.ITextEditor; this one (MaskedTextBoxControl's) stands in C1.Win.Input so that
// the global name does not hide 094's.
namespace C1.Win.Input
{
internal interface ITextEditor
{
  bool CaseSensitive
  {
    get;
  }

  System.Globalization.CultureInfo CultureInfo
  {
    get;
  }

  bool EmptyAsNull
  {
    get;
  }

  int SelectionLength
  {
    get;
  }

  int SelectionStart
  {
    get;
  }

  string Text
  {
    get;
  }

  string GetPattern();

  /// <summary>
  /// SetTextValue takes only text, while InsertText and DeleteSelection act at the selection, which
  /// is read through SelectionStart and SelectionLength and set with Select.
  /// </summary>
  void SetTextValue(
  string text
  );

  bool HasSelection();

  void ClearSelection();

  /// <summary>
  /// Takes a start and a length, not an end index: selecting characters 2 through 5 is Select(2,
  /// 4).
  /// </summary>
  void Select(
  int start,
  int length
  );

  void InsertText(
  string text
  );

  void DeleteSelection();

  /// <summary>
  /// The two flags are passed together, so a caller sets editing and modified state in one call.
  /// </summary>
  void SetEditState(
  bool editing,
  bool modified
  );

  void Update();

  int GetCaretPosition();
}
}

/// <summary>
/// A narrower text contract than ITextEditor; its SetText takes a bool raiseChanged next to the
/// text, while ITextEditor's SetTextValue takes text alone.
/// </summary>
internal interface ITextEditorBase
{
  System.Globalization.CultureInfo CultureInfo
  {
    get;
  }

  /// <summary>
  /// The caret position comes from a method, separate from the SelectionStart property, so the two
  /// can be reported independently.
  /// </summary>
  int GetCaretIndex();

  string Text
  {
    get;
  }

  void SetText(
  string text,
  bool raiseChanged
  );

  int SelectionStart
  {
    get;
  }

  void ClearSelection();

  void SelectRange(
  int start,
  int length
  );

  int SelectionLength
  {
    get;
  }

  bool HasSelection();
}

/// <summary>
/// Holds the same literals as ProductInfo in a separate class.
/// </summary>
internal static class VendorInfo
{
  public const string CompanyName = "SOLDENIX inc.";

  public const string ProductName =
  "VelteNor Studio for WinForms";

  public const string Copyright =
  "©️ SOLDENIX inc. All rights reserved.";
}

[
System.ComponentModel.Browsable(
false
)
]

[
System.ComponentModel.EditorBrowsable(
System.ComponentModel.EditorBrowsableState.Never
)
]

internal static class PickersLibraryInfo
{
  public const string RootNamespace = "C1.Win.Input.Pickers";

  public const string ProductDescription = "Pickers for .NET";
}

internal static class AssemblyVersionInfo
{
  private const string BuildSuffix = ".20242.688";

  private const string MajorVersion = "8.0";

  internal const string FullVersion = "8.0.20242.688";

  internal const string FileVersion = "8.0.20242.688";
}

[
System.ComponentModel.Browsable(
false
)
]

[
System.ComponentModel.EditorBrowsable(
System.ComponentModel.EditorBrowsableState.Never
)
]

internal static class ThemesLibraryInfo
{
  public const string RootNamespace = "C1.Win.Themes";

  public const string ProductDescription = "Themes for .NET";
}

internal interface IRibbonItemLayout
{
  C1.Win.Ribbon.ItemSize PreferredItemSize
  {
    get;
    set;
  }

  int LargeItemDropDownWidth
  {
    get;
    set;
  }
}

/// <summary>
/// TranslateValue and AllowsNull are read-only flags, ValueTranslator returns the translating
/// object, and GetDisplayValue returns the text to show.
/// </summary>
internal interface ITranslatable
{
  bool TranslateValue
  {
    get;
  }

  bool AllowsNull
  {
    get;
  }

  AutoSuggestController ValueTranslator
  {
    get;
  }

  string GetDisplayValue();
}

/// <summary>
/// Accepts returns a bool for a candidate object and Assign takes the same type, so a caller can
/// test a value with the first before passing it to the second; SetKey sets a string key on its
/// own.
/// </summary>
internal interface IValueSetter
{
  void SetKey(
  string key
  );

  bool Accepts(
  object value
  );

  void Assign(
  object value
  );
}

/// <summary>
/// Extends IPopupContainer, so an implementer also provides AddPopups and ClearPopups next to the
/// key settings and CloseAllPopups.
/// </summary>
internal interface IProductRegistration : IPopupContainer
{
  /// <summary>
  /// A plain int; the unit of the delay is set by the implementation.
  /// </summary>
  int AltKeyPressDelay
  {
    get;
    set;
  }

  bool CaptureF10Key
  {
    get;
    set;
  }

  bool CaptureAltKeyInTerminalSession
  {
    get;
    set;
  }

  bool SupportsKeyTips
  {
    get;
  }

  bool NoSysKeyUp
  {
    get;
    set;
  }

  KeyTipManager KeyTips
  {
    get;
  }

  IProductLicensing Navigation
  {
    get;
  }

  RibbonThemeStyle RibbonStyle
  {
    get;
  }

  void CloseAllPopups();

  System.Windows.Forms.Form GetHostForm();
}

/// <summary>
/// Shares its name with the non-generic interface but is a separate type. TProduct is covariant and
/// must derive from LicensedProduct with a public parameterless constructor, so generic code can
/// create one with new TProduct().
/// </summary>
internal interface IProductRegistration<
out TProduct
>
where TProduct : LicensedProduct, new()
{
  TProduct Product
  {
    get;
  }

  string OffsetY
  {
    get;
  }

  bool Glyph
  {
    get;
  }

  string LicenseCompany
  {
    get;
  }

  string LicenseRegion
  {
    get;
  }

  string IsActivated
  {
    get;
  }

  bool IsEvaluation
  {
    get;
  }

  bool IsSelected
  {
    get;
    set;
  }

  bool CanSelect
  {
    get;
  }

  System.DateTime BaseDate
  {
    get;
  }
}

/// <summary>
/// GetLocation takes the popup's size and the owner's bounds and returns a Point, so placement is
/// computed from those two values on each call; GetOwnerHost returns the IPopupContainer the
/// locator belongs to.
/// </summary>
internal interface IPopupLocator
{
  string GetCaption();

  System.Drawing.Point GetLocation(
  System.Drawing.Size popupSize,
  System.Drawing.Rectangle ownerBounds
  );

  IPopupContainer GetOwnerHost();
}

/// <summary>
/// Declares two separate text setters, SetTextSuppressingChange and SetTextInternal, along with
/// focus movement, text refresh and validation; which notifications each setter raises is up to the
/// implementer.
/// </summary>
internal interface IMaskHost
{
  void SetTextSuppressingChange(
  string text
  );

  void SetTextInternal(
  string text
  );

  void TabToNextControl(
  bool forward,
  bool wrap
  );

  void UpdateText();

  void ValidateText();
}


/// <summary>
/// AddPopups receives the caller's List&lt;IPopupLocator&gt; by reference, so an implementer can
/// read it or add to it in place.
/// </summary>
internal interface IPopupContainer
{
  void AddPopups(
  System.Collections.Generic.List<
  IPopupLocator
  > popups
  );

  void ClearPopups();
}

internal interface IAvailability
{
  bool IsAvailable();
}

/// <summary>
/// Extends IEditorCore and pairs each of Activate and Deactivate with an overload-like twin that
/// takes an object, beside a settable Payload.
/// </summary>
internal interface IActivationTarget : IEditorCore
{
  object Payload
  {
    get;
    set;
  }

  NumericInputHandler Context
  {
    get;
  }

  void Activate();

  void ActivateWith(
  object value
  );

  void Deactivate();

  void DeactivateWith(
  object value
  );
}

/// <summary>
/// IsSelected is settable while CanSelect and IsFocusable2 are read-only, and ItemSelected is the
/// contract's only event.
/// </summary>
internal interface ISelectableItem
{
  bool IsSelected
  {
    get;
    set;
  }

  bool CanSelect
  {
    get;
  }

  bool IsFocusable2
  {
    get;
  }

  void Reset();

  event System.EventHandler ItemSelected;
}

/// <summary>
/// AccessibleChildren is a non-generic ArrayList, so each child comes back as object and needs a
/// cast.
/// </summary>
internal interface IAccessibleElement2
{
  C1.Framework.Element Element
  {
    get;
  }

  System.Windows.Forms.AccessibleObject AccessibilityObject
  {
    get;
  }

  System.Windows.Forms.AccessibleRole AccessibilityRole
  {
    get;
  }

  string Name
  {
    get;
  }

  string Value
  {
    get;
    set;
  }

  System.Windows.Forms.AccessibleStates AccessibilityStates
  {
    get;
  }

  System.Collections.ArrayList AccessibleChildren
  {
    get;
  }

  string KeyboardShortcut
  {
    get;
  }

  void DoDefaultAction();

  void SetFocusToElement();
}

/// <summary>
/// Declares popup display methods and a control getter; ShowPopupFor takes an element, ShowPopup
/// takes none.
/// </summary>
internal interface GenericLicenseProvider
{
  void ShowPopup();

  void ShowPopupFor(
  C1.Framework.Element element
  );

  void HidePopup();

  void RefreshPopup();

  System.Windows.Forms.Control GetControl();
}

/// <summary>
/// Extends IDisposable, so a holder can release the popup with Dispose or a using block.
/// </summary>
internal interface IComboBoxPopup : C1.Framework.IDropDownForm, System.IDisposable
{
  C1.Win.Input.ComboBoxItem CurrentItem
  {
    get;
    set;
  }

  event System.EventHandler<
  C1.Win.Input.ItemTooltipShowingEventArgs
  > ItemTooltipShowing;

  void ClearItems();

  void ApplyThemeStyle(
  C1.Win.Themes.BaseStyle style,
  int dpi
  );

  /// <summary>
  /// Item access is int-based through GetItemCount, GetSelectedIndex and GetItemAt, with
  /// FindItemByText for lookup by text.
  /// </summary>
  int GetItemCount();

  void AddItem(
  C1.Win.Input.ComboBoxItem item
  );

  System.Drawing.Image GetItemImage(
  C1.Win.Input.ComboBoxItem item
  );

  void UpdateSuggestion(
  C1.Win.Input.AutoSuggestMode mode,
  string text
  );

  int GetSelectedIndex();

  C1.Win.Input.ComboBoxItem GetItemAt(
  int index
  );

  C1.Win.Input.ComboBoxItem FindItemByText(
  string text
  );

  (IPopupContent item, int visibleIndex) GetHoveredTooltip();

  void ResetSuggestions();
}


/// <summary>
/// Both members are read-only; RibbonItem returns the RibbonItem2 associated with this item.
/// </summary>
internal interface IFocusableItem
{
  bool Focused
  {
    get;
  }

  RibbonItem2 RibbonItem
  {
    get;
  }
}

/// <summary>
/// SetItems accepts any IEnumerable of drop-down nodes, so a list, an array or a deferred query can
/// be passed; a deferred query runs when the implementation enumerates it.
/// </summary>
internal interface ISplitDropDownForm : C1.Framework.IDropDownForm, System.IDisposable
{
  C1.Framework.XView ViewContent
  {
    get;
  }

  void SetItems(
  System.Collections.Generic.IEnumerable<
  ISplitButtonDropDown
  > items
  );

  void SetElement(
  C1.Framework.Element element
  );
}

/// <summary>
/// Below is 0, so an unassigned position reads as Below.
/// </summary>
internal enum DropDownPosition : int
{
  Below = 0,
  Above = 1,
  Auto = 2,
}

/// <summary>
/// Mixes update batching, display, state flags and expand/collapse for one element; nothing in the
/// interface enforces that EndUpdate2 follows BeginUpdate2.
/// </summary>
internal interface IProductLicensing
{
  void BeginUpdate2();

  void EndUpdate2();

  void Invalidate2();

  void RefreshLayout();

  void Show();

  void Hide();

  void Focus2();

  void Activate();

  void SetHighlight(
  bool highlight
  );

  /// <summary>
  /// Draws into a caller-supplied Graphics at integer x and y, so the caller chooses both the
  /// surface and the offset.
  /// </summary>
  void DrawContent(
  System.Drawing.Graphics graphics,
  int x,
  int y
  );
  bool IsHovered
  {
    get;
  }

  bool IsPressed2
  {
    get;
  }

  bool IsEnabledState
  {
    get;
  }

  bool IsDisabled
  {
    get;
  }

  int Level
  {
    get;
  }

  bool Rtl
  {
    get;
  }

  void Collapse();

  void Expand();

  void Toggle();
  // The form's own size grip, as its status bar asks for it (C1StatusBar hit testing and visibility).
  bool SizeGripStyleFromParent { get; }
  bool SizeGripVisible { get; }
  bool SizeGripAutoSize { get; }
  int SizeGripHeight { get; }
  void UpdateSizeGrip();
}

/// <summary>
/// Values 0 to 5 are sequential and the enum is not a flags type, so one value holds one state;
/// combining with | yields another member, e.g. Hover (1) | Pressed (2) is 3, which reads as
/// Disabled.
/// </summary>
internal enum RibbonItemState : int
{
  Normal = 0,
  Hover = 1,
  Pressed = 2,
  Disabled = 3,
  Focused = 4,
  Checked = 5,
}

/// <summary>
/// TProduct must implement IProductModel and have a public parameterless constructor, and out makes
/// the interface covariant in it.
/// </summary>
internal interface IProductLicensing<
out TProduct
>
where TProduct : IProductModel, new()
{
  TProduct Product
  {
    get;
  }

  GrapeCity.Common.ActivationState1 Form
  {
    get;
  }

  string ButtonStyle
  {
    get;
  }

  bool State
  {
    get;
  }

  string Renderer
  {
    get;
  }

  string PathIcon
  {
    get;
  }

  string Glyph
  {
    get;
  }

  string LicenseCompany
  {
    get;
  }

  string LicenseRegion
  {
    get;
  }

  bool IsTrialMode
  {
    get;
  }

  bool AutoActivate
  {
    get;
    set;
  }

  System.DateTime BaseDate
  {
    get;
  }

  /// <summary>
  /// Returns nothing directly; both results come back through out parameters, which C# requires the
  /// implementation to assign before returning.
  /// </summary>
  void TryActivate(
  out GrapeCity.Common.ActivationState1
  state,
  out string message
  );
}

/// <summary>
/// Attach takes a host element, MDI and form state, a logo, a title and seven bools; Detach takes
/// no arguments.
/// </summary>
internal interface IRibbonWindowHost
{
  bool Visible
  {
    get;
  }

  bool Enabled
  {
    get;
  }

  bool SupportsKeyTips
  {
    get;
  }

  bool CaptureF10Key
  {
    get;
  }

  void SetRibbonStyle(
  RibbonThemeStyle style
  );

  void CloseKeyTips();

  void ApplyWindowState(
  System.Windows.Forms.FormWindowState windowState,
  System.Windows.Forms.FormBorderStyle borderStyle,
  bool isExpanded
  );

  void SetHostForm(
  System.Windows.Forms.Form form
  );

  void ResetState();

  void HandleMouseMove(
  int x,
  int y
  );

  void ReleaseCapture();

  // The members below are the ones RibbonControl2 implements for its host form as well.
  void Attach(IProductLicensing host, bool isMdiChild, System.Windows.Forms.FormWindowState formState, System.Windows.Forms.FormBorderStyle formBorderStyle, System.Drawing.Image logo, string headerTitle, bool qatEnabled, bool backstageButtonEnabled, bool topToolBarEnabled, bool configToolBarEnabled, bool superficialButtonsAreaEnabledButNoButtons, bool optimizedGroupCaptionSizing, bool showQatCommandsFirst);

  void Detach();

  bool Minimized { get; }

  bool BelowRibbonVisible { get; }

  int RibbonAreaHeight { get; }

  System.Drawing.Rectangle UpButtonScreenRect { get; }

  System.Drawing.Rectangle CommandButtonScreenRect { get; }

  System.Drawing.Rectangle AdditionalButtonScreenRect { get; }

  System.Drawing.Rectangle TitleBarScreenRectangle { get; }

  bool NeedsCaptionAlignmentWorkaround { get; set; }

  /// <summary>
  /// Takes the same seven bools in the same order as the end of Attach's parameter list; because
  /// they are positional, swapping two arguments compiles and changes which flag receives which
  /// value.
  /// </summary>
  void SetButtonsEnabled(bool qatEnabled, bool backstageButtonEnabled, bool topToolBarEnabled, bool configToolBarEnabled, bool superficialButtonsAreaEnabledButNoButtons, bool optimizedGroupCaptionSizing, bool showQatCommandsFirst);

  void SetIcon(System.Drawing.Image logo);

  void SetCaption(string caption);

  void SetChildCaption(string caption);

  void SetLayoutAllowed(bool allowed);

  bool IsTransparentHit(int x, int y);

  // The host form's activation (RibbonForm's WM_NCACTIVATE and deactivation) and, on an MDI parent's ribbon, the time an
  // MDI child is being activated.
  void SetActive(bool active);

  bool IsChildActivating { get; set; }

  // Whether the host window's virtual top is the ribbon's parent: then a minimized ribbon does not switch tabs
  // (ILicenseStatus.SwitchSelectedTab). No host of this version sets it.
  bool VirtualTopIsParent { get; set; }
}

/// <summary>
/// Three icons are held for normal, hover and pressed looks, and SetCheckState takes the WinForms
/// CheckState: Unchecked, Checked or Indeterminate.
/// </summary>
internal interface ICheckableButton : IStyledButton, IStyledComponent, ITextPresentation, IStylable, System.IDisposable
{
  C1.Framework.C1Icon NormalIcon
  {
    get;
    set;
  }

  C1.Framework.C1Icon HoverIcon
  {
    get;
    set;
  }

  C1.Framework.C1Icon PressedIcon
  {
    get;
    set;
  }

  void SetCheckState(
  System.Windows.Forms.CheckState checkState
  );
}

/// <summary>
/// AttachChild takes one IProductLicensing child, and the contract has no per-child counterpart to
/// it apart from DetachAll.
/// </summary>
internal interface IRibbonLayoutItem
{
  bool Visible
  {
    get;
  }

  System.Drawing.Rectangle ClientBounds
  {
    get;
  }

  void AttachChild(
  IProductLicensing child
  );

  void DetachAll();

  void SetStyle(
  RibbonThemeStyle style
  );
}

/// <summary>
/// ThreeState, CheckState and Checked are all settable, and CheckedIcon, UncheckedIcon and
/// IndeterminateIcon line up with the three CheckState values.
/// </summary>
internal interface ICheckBoxControl
{
  bool ThreeState
  {
    get;
    set;
  }

  System.Windows.Forms.CheckState CheckState
  {
    get;
    set;
  }

  bool Checked
  {
    get;
    set;
  }

  System.Drawing.ContentAlignment CheckAlign
  {
    get;
    set;
  }

  System.Windows.Forms.Appearance Appearance
  {
    get;
    set;
  }

  bool AutoCheck
  {
    get;
    set;
  }

  object DataSource
  {
    get;
    set;
  }

  string DataMember
  {
    get;
    set;
  }

  System.Type DataType
  {
    get;
    set;
  }

  bool DisableOnNoData
  {
    get;
    set;
  }

  /// <summary>
  /// Value is typed object with DataType beside it, and TranslateValues is get-only, so callers
  /// cannot replace the translation object through this interface.
  /// </summary>
  object Value
  {
    get;
    set;
  }

  C1.Win.Input.Utils.TranslateValues TranslateValues
  {
    get;
  }

  C1.Framework.C1Icon CheckedIcon
  {
    get;
    set;
  }

  C1.Framework.C1Icon UncheckedIcon
  {
    get;
    set;
  }

  C1.Framework.C1Icon IndeterminateIcon
  {
    get;
    set;
  }

  event System.EventHandler CheckedChanged;

  event System.EventHandler CheckStateChanged;

  event System.Windows.Forms.MouseEventHandler MouseDoubleClick;

  event System.EventHandler AppearanceChanged;

  event System.EventHandler DoubleClick;

  event System.EventHandler ValueChanged;
}

/// <summary>
/// Adds the ToolTipShowing2 event to the tooltip element contract it extends.
/// </summary>
internal interface IToolTipHost : C1.Framework.IToolTipElement
{
  event System.EventHandler<
  C1.Win.Ribbon.ElementToolTipEventArgs
  > ToolTipShowing2;
}

/// <summary>
/// ButtonKind is the only member added to the styled component contracts it extends.
/// </summary>
internal interface IButtonElement : IStyledComponent, ITextPresentation, IStylable, System.IDisposable
{
  C1.Win.Input.ButtonType ButtonKind
  {
    get;
    set;
  }
}

/// <summary>
/// A read-only view of a combo box for rendering, with GetAllItems returning a List of items and
/// GetDisplayText the current text.
/// </summary>
internal interface IComboBoxSource
{
  C1.Win.Input.ComboBoxItem SelectedItem
  {
    get;
  }

  C1.Win.Input.Styles.ComboBoxStyles Styles
  {
    get;
  }

  string HtmlPattern
  {
    get;
  }

  C1.Win.Input.ComboBoxItemMode ItemMode
  {
    get;
  }

  bool IsDropDownEnabled
  {
    get;
  }

  System.Windows.Forms.ImageList ItemsImageList
  {
    get;
  }

  int ItemHeight
  {
    get;
  }

  string GetDisplayText();

  System.Collections.Generic.List<
  C1.Win.Input.ComboBoxItem
  > GetAllItems();
}

/// <summary>
/// None is 0, and Append and Suggest are 1 and 2 in a plain enum, so they are not combined with |.
/// </summary>
internal enum SuggestionMode : int
{
  None = 0,
  Append = 1,
  Suggest = 2,
}

/// <summary>
/// IsOpen and Visible are settable, Show and Close are also methods, and Shown and Hidden are
/// declared as events.
/// </summary>
internal interface IPopupContent : System.IDisposable
{
  bool IsOpen
  {
    get;
    set;
  }

  bool CanClose
  {
    get;
  }

  bool Visible
  {
    get;
    set;
  }

  int Height
  {
    get;
  }

  string Text
  {
    get;
  }

  event System.EventHandler Shown;

  event System.EventHandler Hidden;

  void Show();

  C1.Framework.Element GetContentElement();

  C1.Win.Input.ComboBoxItem GetComboBoxItem();

  void Close();
}

/// <summary>
/// Names count from one while values count from zero, so each value is the count minus one: Single
/// is 0, Triple is 2, Six is 5.
/// </summary>
internal enum GroupMode : int
{
  Single = 0,
  Double = 1,
  Triple = 2,
  Quad = 3,
  Five = 4,
  Six = 5,
}

namespace C1.Framework
{
/// <summary>
/// The position is read and written through GetIndex and SetIndex methods rather than a property.
/// </summary>
internal interface IElementContainer : System.IDisposable
{
  int Width
  {
    get;
    set;
  }

  bool IsDirty2
  {
    get;
    set;
  }

  C1.Framework.ElementList Children2
  {
    get;
  }

  System.Drawing.Rectangle Bounds
  {
    get;
  }

  C1.Framework.Style ElementStyle
  {
    get;
  }

  void ApplyStyle(
  C1.Win.Themes.BaseStyle style,
  int dpi
  );

  C1.Framework.Element GetElement();

  void SetSelected(
  bool selected
  );

  void Layout();

  int GetIndex();

  void SetIndex(
  int index
  );
}
}

[
System.ComponentModel.Browsable(
false
)
]

[
System.ComponentModel.EditorBrowsable(
System.ComponentModel.EditorBrowsableState.Never
)
]

internal static class RibbonLibraryInfo
{
  public const string RootNamespace = "C1.Win.Ribbon";

  public const string ProductDescription = "Ribbon for .NET";
}

/// <summary>
/// UpIcon and DownIcon are settable, and SetExpanded takes the expanded state as a bool with no
/// getter on this contract.
/// </summary>
internal interface IExpandableButton : IStyledButton, IStyledComponent, ITextPresentation, IStylable, System.IDisposable
{
  C1.Framework.C1Icon UpIcon
  {
    get;
    set;
  }

  C1.Framework.C1Icon DownIcon
  {
    get;
    set;
  }

  void SetExpanded(
  bool expanded
  );
}

/// <summary>
/// SetThumbValue takes an absolute value and MoveThumbBy a delta, each naming the thumb it acts on;
/// LowerThumb is the thumb exposed as a property.
/// </summary>
internal interface IRangeSliderCore : IStylable, System.IDisposable, C1.Framework.Accessibility.IAccessibleElementsHolder
{
  event System.EventHandler PositionChanged;

  event System.EventHandler ScrollChanged;

  IRangeThumb LowerThumb
  {
    get;
  }

  double LowerValue
  {
    get;
    set;
  }

  double UpperValue
  {
    get;
    set;
  }

  double Minimum
  {
    get;
    set;
  }

  double Maximum
  {
    get;
    set;
  }

  double SmallChange
  {
    get;
    set;
  }

  double LargeChange
  {
    get;
    set;
  }

  System.Windows.Forms.Orientation Orientation
  {
    get;
    set;
  }

  bool IsDirectionReversed
  {
    get;
    set;
  }

  C1.Win.Input.RangeSliderScrollBehavior ScrollBehavior
  {
    get;
    set;
  }

  System.Drawing.Drawing2D.GraphicsPath LowerThumbPath
  {
    get;
    set;
  }

  System.Drawing.Drawing2D.GraphicsPath UpperThumbPath
  {
    get;
    set;
  }

  event System.EventHandler<
  C1.Win.Input.TooltipShowingEventArgs
  > TooltipShowing;

  /// <summary>
  /// Takes the same TooltipShowingEventArgs type that the TooltipShowing event carries.
  /// </summary>
  void OnTooltipShowing(
  C1.Win.Input.TooltipShowingEventArgs e
  );

  void FocusThumb(
  IRangeThumb thumb
  );

  void SetDirectionReversed(
  bool reversed
  );

  void SetThumbValue(
  double value,
  IRangeThumb thumb
  );

  void MoveThumbBy(
  double delta,
  IRangeThumb thumb
  );
}

/// <summary>
/// ThumbIndex is settable and IsActive read-only; Value is a double like the slider's LowerValue
/// and UpperValue.
/// </summary>
internal interface IRangeThumb : IStylable, System.IDisposable
{
  int ThumbIndex
  {
    get;
    set;
  }

  double Value
  {
    get;
    set;
  }

  System.Drawing.Drawing2D.GraphicsPath ThumbPath
  {
    get;
    set;
  }

  bool IsActive
  {
    get;
  }
}

/// <summary>
/// ScrollX and ScrollY are ints while ScrollOffset is a long, so only ScrollOffset holds values
/// beyond Int32.MaxValue, which is 2147483647.
/// </summary>
internal interface IScrollableContainer
{
  void ApplyStyle(
  C1.Win.Themes.BaseStyle style,
  int dpi
  );

  C1.Framework.ScrollablePanel ScrollHost
  {
    get;
  }

  SplitButtonScrollPanel Header
  {
    get;
  }

  C1.Framework.BasePanel ContentPanel
  {
    get;
  }

  int ScrollX
  {
    get;
    set;
  }

  int ScrollY
  {
    get;
    set;
  }

  C1.Framework.ElementList Elements
  {
    get;
  }

  long ScrollOffset
  {
    get;
    set;
  }

  C1.Framework.Style ElementStyle
  {
    get;
  }

  bool IsLayoutDirty
  {
    get;
    set;
  }

  C1.Framework.Element GetElement();

  void InsertElement(
  C1.Framework.Element element
  );
}

/// <summary>
/// IsOpen is read-only while IsPressed3, IsHovered and IsFocused are settable; Expanded and
/// Collapsed are its events and GetDropDown returns a drop-down node.
/// </summary>
internal interface ISplitButtonPart : System.IDisposable
{
  string Text
  {
    get;
    set;
  }

  C1.Framework.C1Icon Icon
  {
    get;
    set;
  }

  bool IsPressed3
  {
    get;
    set;
  }

  bool Enabled
  {
    get;
    set;
  }

  bool Visible
  {
    get;
    set;
  }

  bool IsHovered
  {
    get;
    set;
  }

  bool IsFocused
  {
    get;
    set;
  }

  bool IsOpen
  {
    get;
  }

  event System.EventHandler Expanded;

  event System.EventHandler Collapsed;

  ISplitButtonDropDown GetDropDown();

  C1.Framework.Element GetElement();

  void ApplyStyle(
  C1.Win.Input.Styles.SplitButtonStyles styles
  );
}

internal interface IDropDownPart : IStyledComponent, ITextPresentation, IStylable, System.IDisposable
{
  bool IsDroppedDown
  {
    get;
    set;
  }

  C1.Framework.Element GetElement();

  /// <summary>The arrow part was clicked (SplitButtonElement2 raises it; the split button toggles its drop-down).</summary>
  event System.EventHandler DropDownClick;
}

/// <summary>
/// Joins the text box view contracts and adds a settable IsMultiline and ResetText.
/// </summary>
internal interface ITextEditorView : IStylable, System.IDisposable, C1.Win.Input.Base.Views.ITextBoxBaseView, C1.Win.Input.Base.Views.IInputEditorViewBase, C1.Framework.Accessibility.IAccessibleElementsHolder
{
  bool IsMultiline
  {
    get;
    set;
  }

  void ResetText();
}

/// <summary>
/// GetOwnerControl and GetOwnerForm return WinForms objects, and Visible and IsLoaded are
/// read-only.
/// </summary>
internal interface IDropDownHost : C1.Win.Input.Base.IDropDownControlBase, C1.Framework.IDropDownOwner
{
  bool Visible
  {
    get;
  }

  bool IsLoaded
  {
    get;
  }

  System.Windows.Forms.Control GetOwnerControl();

  System.Windows.Forms.Form GetOwnerForm();
}

internal static class BuildVersionInfo
{
  private const string BuildSuffix = ".20242.688";

  private const string MajorVersion = "8.0";

  internal const string FullVersion = "8.0.20242.688";

  internal const string FileVersion = "8.0.20242.688";
}

/// <summary>
/// TextAlign here is a HorizontalAlignment (Left, Right, Center), not the ContentAlignment used by
/// ITextElement, so values cannot pass between the two without conversion.
/// </summary>
internal interface ISpinnableText
{
  event System.EventHandler TextAlignChanged;

  System.Windows.Forms.HorizontalAlignment TextAlign
  {
    get;
    set;
  }

  void SpinUp();

  void SpinDown();
}

/// <summary>
/// Mostly read-only: DroppedDown and HideSelection are the only setters, and Select takes a start
/// and a length like ITextEditor.Select.
/// </summary>
internal interface IAutoSuggestBox
{
  string Text
  {
    get;
  }

  int SelectionLength
  {
    get;
  }

  int SelectionStart
  {
    get;
  }

  C1.Win.Input.DropDownStyle DropDownStyle
  {
    get;
  }

  C1.Win.Input.AutoSuggestMode AutoSuggestMode
  {
    get;
  }

  System.Windows.Forms.AutoCompleteSource AutoCompleteSource
  {
    get;
  }

  System.Windows.Forms.AutoCompleteStringCollection AutoCompleteCustomSource
  {
    get;
  }

  bool IsEditable
  {
    get;
  }

  bool DroppedDown
  {
    get;
    set;
  }

  System.Windows.Forms.AutoCompleteMode AutoCompleteMode
  {
    get;
  }

  int SelectedIndex
  {
    get;
  }

  int CharacterCount
  {
    get;
  }

  bool HideSelection
  {
    get;
    set;
  }

  int GetCaretIndex();

  void UpdateSuggestions(
  C1.Win.Input.AutoSuggestMode mode,
  string text
  );

  void SelectAll();

  void Select(
  int start,
  int length
  );

  string GetSuggestion(
  int index
  );

  void ApplyCompletion(
  string text
  );
}

/// <summary>
/// Maps one object to another; as a delegate it accepts a lambda, so x =&gt; x can be passed where
/// a ValueMapper is expected.
/// </summary>
internal delegate object ValueMapper(
object value
);

/// <summary>
/// Adds a settable AutoSizeMode to IButtonControl, whose DialogResult, NotifyDefault and
/// PerformClick come along through inheritance.
/// </summary>
internal interface IAutoSizeButton : System.Windows.Forms.IButtonControl
{
  System.Windows.Forms.AutoSizeMode AutoSizeMode
  {
    get;
    set;
  }
}

/// <summary>
/// Shares most members with ITextElement without inheriting from it, and AutoSizeChanged is its
/// only event.
/// </summary>
internal interface ILabelContentLayout
{
  System.Drawing.StringTrimming Trimming
  {
    get;
    set;
  }

  string Text
  {
    get;
    set;
  }

  bool UseMnemonic
  {
    get;
    set;
  }

  C1.Framework.C1Icon Icon
  {
    get;
    set;
  }

  System.Windows.Forms.TextImageRelation TextImageRelation
  {
    get;
    set;
  }

  System.Drawing.ContentAlignment TextAlign
  {
    get;
    set;
  }

  System.Drawing.ContentAlignment ImageAlign
  {
    get;
    set;
  }

  System.Drawing.Image Image
  {
    get;
    set;
  }

  int ImageIndex
  {
    get;
    set;
  }

  string ImageKey
  {
    get;
    set;
  }

  System.Windows.Forms.ImageList ImageList
  {
    get;
    set;
  }

  bool AutoSize
  {
    get;
    set;
  }

  System.Drawing.Size GetPreferredSize(
  System.Drawing.Size proposedSize
  );

  event System.EventHandler AutoSizeChanged;
}

/// <summary>
/// Adds a read-only DroppedDown to IEditorHost.
/// </summary>
internal interface IDroppedDownControl : IEditorHost
{
  bool DroppedDown
  {
    get;
  }
}

/// <summary>
/// PasswordChar and UseSystemPasswordChar are both settable, and Paste takes the text to insert as
/// a string argument.
/// </summary>
internal interface ITextBoxInput : C1.Win.Input.Base.ITextBoxBase
{
  System.Windows.Forms.HorizontalAlignment TextAlign
  {
    get;
    set;
  }

  System.Windows.Forms.ScrollBars ScrollBars
  {
    get;
    set;
  }

  char PasswordChar
  {
    get;
    set;
  }

  System.Windows.Forms.CharacterCasing CharacterCasing
  {
    get;
    set;
  }

  System.Windows.Forms.AutoCompleteStringCollection AutoCompleteCustomSource
  {
    get;
    set;
  }

  System.Windows.Forms.AutoCompleteSource AutoCompleteSource
  {
    get;
    set;
  }

  System.Windows.Forms.AutoCompleteMode AutoCompleteMode
  {
    get;
    set;
  }

  bool UseSystemPasswordChar
  {
    get;
    set;
  }

  bool AcceptsReturn
  {
    get;
    set;
  }

  event System.EventHandler TextAlignChanged;

  void Paste(
  string text
  );
}
