/*
 * Contracts that split an input editor into a control-facing surface, a core and a host.
 * IInputEditor2 exposes the editor's properties, checking objects and events. IEditorCore holds
 * value, text, parsing and binding members and receives its host through AttachHost. IEditorHost
 * exposes the host's state and Handle methods for enter, leave, text, value, errors and window
 * messages. Further interfaces cover styling, placeholders, text layout, splitting, IME
 * composition, colour and font pickers, and one COM text service.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// Each checking object is paired with events: PrenvoZoation with PrenvoZoating and PrenvoZoated,
/// ParseInfo with Parsing and Parsed, and PostValidation with PostValidating and PostValidated.
/// CheckValidationResult takes the value by ref, so an implementer can replace the value the caller
/// goes on with.
/// </summary>
internal interface IInputEditor2 : ITextBoxInput, C1.Win.Input.Base.ITextBoxBase
{
    C1.Win.Input.ButtonsSettings ButtonsSettings { get; }
    string Placeholder { get; set; }
    string DataMember { get; set; }
    object DataSource { get; set; }
    Type DataType { get; set; }
    object Value { get; set; }
    CultureInfo CultureInfo { get; set; }
    bool MarkEmpty { get; set; }
    bool AcceptsEscape { get; set; }
    C1.Win.Input.InitialSelection InitialSelection { get; set; }
    bool DisableOnNoData { get; set; }
    System.Windows.Forms.VisualStyles.VerticalAlignment VerticalAlign { get; set; }
    C1.Win.Input.ExitOnLeftRightKey ExitOnLeftRightKey { get; set; }
    bool TrimEnd { get; set; }
    bool TrimStart { get; set; }
    C1.Win.Input.LengthUnit MaxLengthUnit { get; set; }
    int MaxLineCount { get; set; }
    bool CaseSensitive { get; set; }
    C1.Win.Input.Validation.PrenvoZoation PrenvoZoation { get; }
    C1.Win.Input.Validation.ParseInfo ParseInfo { get; }
    C1.Win.Input.Validation.PostValidation PostValidation { get; }
    C1.Win.Input.Validation.ErrorInfo ErrorInfo { get; }
    string CustomFormat { get; set; }
    C1.Win.Input.Formating.FormatInfo DisplayFormat { get; }
    C1.Win.Input.Formating.FormatInfo EditFormat { get; }
    C1.Win.Input.CharCategories CharCategories { get; set; }
    C1.Win.Input.FormatType FormatType { get; set; }
    string NullText { get; set; }
    bool EmptyAsNull { get; set; }
    C1.Framework.C1Icon Icon { get; set; }
    Image Image { get; set; }
    int ImageIndex { get; set; }
    string ImageKey { get; set; }
    ImageList ImageList { get; set; }
    void ValidateText();
    bool UpdateValueWithCurrentText();
    bool CheckValidationResult(C1.Win.Input.ErrorReason reason, ref object value, C1.Win.Input.Validation.ErrorInfo errorInfo);
    event EventHandler VerticalAlignChanged;
    event EventHandler DataTypeChanged;
    event EventHandler ValueChanged;
    event EventHandler<C1.Win.Input.PrenvoZoationEventArgs> PrenvoZoating;
    event EventHandler<C1.Win.Input.PrenvoZoationEventArgs> PrenvoZoated;
    event EventHandler<C1.Win.Input.PostValidationEventArgs> PostValidating;
    event EventHandler<C1.Win.Input.PostValidationEventArgs> PostValidated;
    event EventHandler<C1.Win.Input.ValidationErrorEventArgs> ValidationError;
    event EventHandler<C1.Win.Input.ParseEventArgs> Parsing;
    event EventHandler<C1.Win.Input.ParseEventArgs> Parsed;
    event EventHandler<C1.Win.Input.UpDownButtonClickEventArgs> UpDownButtonClick;
    event EventHandler DropDownButtonClick;
    event EventHandler ModalButtonClick;
    event EventHandler CustomButtonClick;
    event EventHandler<C1.Win.Input.Formating.FormatErrorEventArgs> FormatError;
    event EventHandler<C1.Win.Input.Formating.FormatEventArgs> Formatting;
}

/// <summary>
/// Repeats the checking and format objects of IInputEditor2 as read-only members, so a core
/// attached to this host can read the same settings. Each Handle method takes the args an event
/// would carry.
/// </summary>
internal interface IEditorHost
{
    bool IsActive { get; }
    ControlBindingsCollection DataBindings { get; }
    bool Enabled { get; set; }
    C1.Win.Input.Validation.ErrorInfo ErrorInfo { get; }
    C1.Win.Input.Validation.PrenvoZoation PrenvoZoation { get; }
    C1.Win.Input.Validation.PostValidation PostValidation { get; }
    C1.Win.Input.Validation.ParseInfo ParseInfo { get; }
    C1.Win.Input.Formating.FormatInfo EditFormat { get; }
    C1.Win.Input.Formating.FormatInfo DisplayFormat { get; }
    bool Visible { get; }
    bool IsLoaded { get; }
    void HandleEnter(EventArgs e);
    void HandleLeave(EventArgs e);
    void HandleValidationError(C1.Win.Input.ValidationErrorEventArgs e);
    void HandleUpDownClick(C1.Win.Input.UpDownButtonClickEventArgs e);
    void HandleTextChanged(EventArgs e);
    void HandleValueChanged(EventArgs e);
    void InternalWndProc(ref Message m);
}

/// <summary>
/// AttachHost takes the IEditorHost whose settings and handlers the core works with. ParseContent
/// reports the outcome as an ErrorReason and fills errorInfo. Because value is an out parameter,
/// the method must assign it on every normal return, including when parsing fails.
/// </summary>
internal interface IEditorCore
{
    bool AcceptsEscape { get; set; }
    C1.Win.Input.InitialSelection InitialSelection { get; set; }
    C1.Win.Input.InitialSelection DefaultInitialSelection { get; }
    CultureInfo CultureInfo { get; set; }
    Type DataType { get; set; }
    bool EmptyAsNull { get; set; }
    bool ErrorState { get; }
    string DataMember { get; set; }
    object DataSource { get; set; }
    object Value { get; set; }
    bool DisableOnNoData { get; set; }
    string NullText { get; set; }
    bool TrimStart { get; set; }
    bool TrimEnd { get; set; }
    C1.Win.Input.LengthUnit MaxLengthUnit { get; set; }
    int MaxLineCount { get; set; }
    bool CaseSensitive { get; set; }
    C1.Win.Input.FormatType FormatType { get; set; }
    string CustomFormat { get; set; }
    string PlaceHolder { get; set; }
    bool InternalModified { get; set; }
    C1.Win.Input.ExitOnLeftRightKey ExitOnLeftRightKey { get; set; }
    object BoundValue { get; set; }
    bool IsUpdating { get; set; }
    Color PlaceHolderColor { get; set; }
    bool IsImeCharComposition { get; }
    C1.Win.Input.CharCategories CharCategories { get; set; }
    void AttachHost(IEditorHost host);
    C1.Win.Input.ErrorReason ParseContent(out object value, C1.Win.Input.Validation.ErrorInfo errorInfo);
    void ValidateText();
    bool UpdateValueWithCurrentText();
    bool CheckValidationResult(C1.Win.Input.ErrorReason reason, ref object value, C1.Win.Input.Validation.ErrorInfo errorInfo);
    void UpdateDataBinding(CollectionChangeEventArgs e);
    void UpdateText();
    void VisibleStateUpdated();
    void UpdateSelection();
    void BeginInit();
    void EndInit();
    void Initialize(object value, IDictionary attributes);
    bool HandleFinishEdit(KeyEventArgs e);
    void RaiseWndProc(ref Message m);
    void SetProposedValue(object value);
}

/// <summary>
/// Re-lists ITextPresentation, IStylable and IDisposable, as IStyledButton does after
/// IStyledComponent; since an interface already inherits its bases' lists, repeating them adds no
/// members.
/// </summary>
internal interface IStyledComponent : ITextPresentation, IStylable, IDisposable
{
    C1.Framework.Style AppliedStyle { get; set; }
    bool UseThemeStyles { get; set; }
    bool IsThemed { get; set; }
    bool AllowStyling { get; set; }
    void ResetStyle();
}

internal interface IStyledButton : IStyledComponent, ITextPresentation, IStylable, IDisposable
{
    ContentAlignment ContentAlign { get; set; }
    Appearance ButtonAppearance { get; set; }
}

internal interface IPlaceholderEditor
{
    object Tag { get; set; }
    Color PlaceHolderColor { get; set; }
    string PlaceHolder { get; set; }
}

internal interface ITextPresentation
{
    StringTrimming Trimming { get; set; }
    System.Drawing.Text.HotkeyPrefix Prefix { get; set; }
    string Text { get; set; }
    C1.Framework.C1Icon Icon { get; set; }
    TextImageRelation ImageRelation { get; set; }
    ContentAlignment TextAlign { get; set; }
    ContentAlignment ImageAlign { get; set; }
    void UpdateLayout(bool value);
}

/// <summary>
/// This ApplyStyle takes no dpi argument, unlike the ones in IDpiStyleable and IStyleApplicable.
/// </summary>
internal interface IStylable : IDisposable
{
    void ApplyStyle(C1.Win.Themes.BaseStyle style);
}

internal interface ITextSplitter
{
    void Reset();
    char[] Delimiters { get; }
    bool TryAdvance();
}

/// <summary>
/// StartComposition and UpdateComposition both take an Ime object, while EndComposition and
/// ResetComposition take none. CompositionText and Composition expose the current composition as a
/// string and as a SegmentCollection. The interface extends IDisposable, so whoever holds a handler
/// can dispose it.
/// </summary>
internal interface IImeHandler : IDisposable
{
    string CompositionText { get; }
    Control TargetControl { get; }
    SegmentCollection Composition { get; }
    void StartComposition(C1.Win.Input.GrapeCity.Framework.Input.Ime ime);
    void EndComposition();
    void UpdateComposition(C1.Win.Input.GrapeCity.Framework.Input.Ime ime);
    void ResetComposition();
}

/// <summary>
/// Declares the same ApplyStyle(BaseStyle, int) signature as IStyleApplicable, but the two are
/// separate types, so implementing one does not satisfy the other. A single public method can
/// implement both at once.
/// </summary>
internal interface IDpiStyleable
{
    void ApplyStyle(C1.Win.Themes.BaseStyle style, int dpi);
}

internal interface IStyleHost : IDpiStyleable
{
    C1.Framework.Style Style2 { get; set; }
}

internal interface IStyleApplicable
{
    void ApplyStyle(C1.Win.Themes.BaseStyle style, int dpi);
}

/// <summary>
/// TElement must derive from Element and also implement IStyleApplicable, so a host can pass a
/// style and dpi straight to the element it holds.
/// </summary>
internal interface IElementHost<TElement> : IComponentBase where TElement : C1.Framework.Element, IStyleApplicable
{
    TElement DefaultValue { get; set; }
    void AttachElement22222(TElement element);
    void DetachElement();
}

internal interface IColorPickerOptions2 : ISpinnableText
{
    bool AllowTransparent { get; set; }
    bool AllowEmpty { get; set; }
    bool AllowSpinLoop { get; set; }
    Color Color { get; set; }
    string EmptyColorCaption { get; set; }
    C1.Win.Input.Pickers.ColorPicker.Styles.ColorPickerStyles Styles { get; set; }
    C1.Win.Input.Pickers.ColorPicker.ColorFormatType Format { get; set; }
}

internal interface IFontPicker : ISpinnableText
{
    string SelectedFontFamily { get; set; }
    C1.Win.Input.Pickers.FontPicker.Styles.FontPickerStyles Styles { get; set; }
}

/// <summary>
/// A COM interface tied to its Guid attribute and derived from IUnknown, so the declared order of
/// its methods fixes their slots and must not change. Without PreserveSig, the runtime turns a
/// failing HRESULT into an exception and treats the int result as a returned out value. Query keeps
/// the raw HRESULT as its return value and passes its data through result.
/// </summary>
[ComImport]
[Guid("019F7152-E6DB-11d0-83C3-00C04FDDB82E")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface INativeTextService
{
    int Initialize();
    int Release();
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int Query(int code, int offset, int count, nint source, nint reserved, out nint result);
    int GetStatus(out int status);
    int ReadText(string text, int start, int length, out string result);
    int WriteText(string text, int start, int length, out string result);
}
