/*
 * Declares the contracts of the input editors. IDropDownControlBase carries the drop-down, image,
 * button and data-binding members, IDropDownEditorBase extends it with text editing, validation,
 * parsing and formatting, and ITextBoxBase describes a separate text box surface. ITextBoxBase
 * inherits neither of the other two. It does share exact signatures with IDropDownEditorBase
 * (Text, Select, SelectAll, and the selection and undo members), so a class implementing both
 * meets each pair with one member unless it uses explicit implementation.
 */
using System;
using System.ComponentModel;

namespace C1.Win.Input.Base
{
    internal interface IDropDownControlBase
    {
        bool AutoOpen { get; set; }
        /// <summary>
        /// Settable as well as readable, so assigning it is a way to open or close the drop-down,
        /// not only to query it.
        /// </summary>
        bool DroppedDown { get; set; }
        int DropDownWidth { get; set; }
        int GapHeight { get; set; }
        C1.Framework.DropDownAlignment DropDownAlign { get; set; }
        C1.Framework.C1Icon Icon { get; set; }
        System.Drawing.Image Image { get; set; }
        int ImageIndex { get; set; }
        string ImageKey { get; set; }
        System.Windows.Forms.ImageList ImageList { get; set; }
        /// <summary>
        /// Get-only, so button settings are changed on the returned object and the object itself
        /// cannot be replaced.
        /// </summary>
        ButtonsSettings ButtonsSettings { get; }
        string DataMember { get; set; }
        object DataSource { get; set; }

        /// <summary>
        /// DropDownOpening alone uses CancelEventHandler, so its handlers can set Cancel on the
        /// CancelEventArgs; the opened and closed events carry no cancel flag.
        /// </summary>
        event CancelEventHandler DropDownOpening;
        event EventHandler DropDownOpened;
        event EventHandler DropDownClosed;
        /// <summary>
        /// UpDownButtonClick is the only button event with its own argument type; the drop-down,
        /// modal and custom button events pass plain EventArgs.
        /// </summary>
        event EventHandler<UpDownButtonClickEventArgs> UpDownButtonClick;
        event EventHandler DropDownButtonClick;
        event EventHandler ModalButtonClick;
        event EventHandler CustomButtonClick;
    }

    /// <summary>
    /// PrenvoZoation, ParseInfo, PostValidation, ErrorInfo, DisplayFormat and EditFormat are
    /// get-only. Callers configure these objects in place and cannot swap them out.
    /// </summary>
    internal interface IDropDownEditorBase : IDropDownControlBase
    {
        DropDownStyle DropDownStyle { get; set; }
        string Placeholder { get; set; }
        C1.Win.Input.Validation.PrenvoZoation PrenvoZoation { get; }
        C1.Win.Input.Validation.ParseInfo ParseInfo { get; }
        C1.Win.Input.Validation.PostValidation PostValidation { get; }
        C1.Win.Input.Validation.ErrorInfo ErrorInfo { get; }
        Type DataType { get; set; }
        object Value { get; set; }
        System.Globalization.CultureInfo CultureInfo { get; set; }
        bool MarkEmpty { get; set; }
        bool AcceptsEscape { get; set; }
        InitialSelection InitialSelection { get; set; }
        bool DisableOnNoData { get; set; }
        System.Windows.Forms.VisualStyles.VerticalAlignment VerticalAlign { get; set; }
        ExitOnLeftRightKey ExitOnLeftRightKey { get; set; }
        bool TrimEnd { get; set; }
        bool TrimStart { get; set; }
        LengthUnit MaxLengthUnit { get; set; }
        bool CaseSensitive { get; set; }
        C1.Win.Input.Formating.FormatInfo DisplayFormat { get; }
        C1.Win.Input.Formating.FormatInfo EditFormat { get; }
        string CustomFormat { get; set; }
        FormatType FormatType { get; set; }
        string NullText { get; set; }
        bool EmptyAsNull { get; set; }
        System.Windows.Forms.HorizontalAlignment TextAlign { get; set; }
        char PasswordChar { get; set; }
        System.Windows.Forms.CharacterCasing CharacterCasing { get; set; }
        System.Windows.Forms.AutoCompleteStringCollection AutoCompleteCustomSource { get; set; }
        System.Windows.Forms.AutoCompleteSource AutoCompleteSource { get; set; }
        System.Windows.Forms.AutoCompleteMode AutoCompleteMode { get; set; }
        bool UseSystemPasswordChar { get; set; }
        string Text { get; set; }
        bool ShortcutsEnabled { get; set; }
        bool CanUndo { get; }
        bool HideSelection { get; set; }
        int MaxLength { get; set; }
        int SelectionStart { get; set; }
        int SelectionLength { get; set; }
        string SelectedText { get; set; }
        int TextLength { get; }
        System.Windows.Forms.BorderStyle BorderStyle { get; set; }

        event EventHandler HideSelectionChanged;
        event EventHandler TextAlignChanged;
        event EventHandler VerticalAlignChanged;
        event EventHandler DataTypeChanged;
        event EventHandler ValueChanged;
        event EventHandler<PrenvoZoationEventArgs> PrenvoZoating;
        event EventHandler<PrenvoZoationEventArgs> PrenvoZoated;
        event EventHandler<PostValidationEventArgs> PostValidating;
        event EventHandler<PostValidationEventArgs> PostValidated;
        event EventHandler<ValidationErrorEventArgs> ValidationError;
        event EventHandler<ParseEventArgs> Parsing;
        event EventHandler<ParseEventArgs> Parsed;
        event EventHandler<C1.Win.Input.Formating.FormatErrorEventArgs> FormatError;
        event EventHandler<C1.Win.Input.Formating.FormatEventArgs> Formatting;

        void ValidateText();
        bool UpdateValueWithCurrentText();
        /// <summary>
        /// The signatures chain together: ParseContent returns an ErrorReason and hands the parsed
        /// value out through an out parameter, while CheckValidationResult takes an ErrorReason and
        /// the value by ref, so it can replace the value before returning its bool; both take an
        /// ErrorInfo of the same type.
        /// </summary>
        bool CheckValidationResult(ErrorReason reason, ref object parsedValue, C1.Win.Input.Validation.ErrorInfo errorInfo);
        ErrorReason ParseContent(out object parsedValue, C1.Win.Input.Validation.ErrorInfo errorInfo);
        void Select(int start, int length);
        void SelectAll();
    }

    /// <summary>
    /// Members share names and signatures with System.Windows.Forms.TextBoxBase, so a class derived
    /// from TextBox can satisfy most of this interface with members it inherits.
    /// </summary>
    internal interface ITextBoxBase
    {
        string Text { get; set; }
        bool ShortcutsEnabled { get; set; }
        bool AcceptsTab { get; set; }
        bool CanUndo { get; }
        bool HideSelection { get; set; }
        string[] Lines { get; set; }
        int MaxLength { get; set; }
        bool Modified { get; set; }
        bool Multiline { get; set; }
        bool ReadOnly { get; set; }
        string SelectedText { get; set; }
        int PreferredHeight { get; }
        int SelectionStart { get; set; }
        int SelectionLength { get; set; }
        bool WordWrap { get; set; }
        int TextLength { get; }
        System.Windows.Forms.BorderStyle BorderStyle { get; set; }

        event EventHandler HideSelectionChanged;
        event EventHandler ModifiedChanged;
        event EventHandler MultilineChanged;
        event EventHandler Click;
        event EventHandler AcceptsTabChanged;
        event EventHandler ReadOnlyChanged;

        void AppendText(string text);
        void Clear();
        void ClearUndo();
        void Copy();
        void Cut();
        void DeselectAll();
        /// <summary>
        /// GetCharIndexFromPosition and GetPositionFromCharIndex convert in opposite directions
        /// between a point and a character index.
        /// </summary>
        char GetCharFromPosition(System.Drawing.Point pt);
        int GetCharIndexFromPosition(System.Drawing.Point pt);
        int GetFirstCharIndexFromLine(int lineNumber);
        int GetFirstCharIndexOfCurrentLine();
        int GetLineFromCharIndex(int index);
        System.Drawing.Point GetPositionFromCharIndex(int index);
        void Paste();
        void ScrollToCaret();
        void Select(int start, int length);
        void SelectAll();
        void Undo();
    }
}
