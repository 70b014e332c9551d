/*
 * Declares the view-side contracts of the input editors. IInputEditorViewBase is the shared view
 * with placeholder, icons, buttons and styling, ITextBoxBaseView and IDropDownControlViewBase each
 * extend it, and IDropDownEditorViewBase joins the two, so its implementers supply the shared base
 * members once. IInputEditorElement and IInputTextBoxElement describe the inner element a view
 * hands out through EditorElement.
 */
using System;

namespace C1.Win.Input.Base.Views
{
    internal interface IDropDownControlViewBase : IInputEditorViewBase, C1.Framework.Accessibility.IAccessibleElementsHolder
    {
        bool IsDroppedDown { get; set; }
    }

    internal interface IInputEditorElement
    {
        C1.Framework.Style Style { get; set; }
        System.Drawing.Rectangle Bounds { get; }
        C1.Framework.Element GetElement();
        void ApplyStyle();
    }

    internal interface IInputEditorViewBase : C1.Framework.Accessibility.IAccessibleElementsHolder
    {
        IInputEditorElement EditorElement { get; }
        string PlaceHolder { get; set; }
        bool FloatingPlaceHolderEnabled { get; set; }
        C1.Framework.C1Icon Icon { get; set; }
        /// <summary>
        /// A get-only ObservableCollection, so extra icons are added or removed in place and each
        /// change raises CollectionChanged for any subscriber.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<C1.Framework.C1Icon> ExtraIcons { get; }
        System.Drawing.ContentAlignment ImageAlign { get; set; }
        ButtonsSettings ButtonsSettings { get; }
        bool IsEnabled { get; }

        event EventHandler<UpDownButtonClickEventArgs> UpDownButtonClick;
        event EventHandler ModalButtonClick;
        event EventHandler CustomButtonClick;
        event EventHandler DropDownButtonClick;

        void ApplyStyle(C1.Win.Themes.BaseStyle currentTheme);
        C1.Framework.Element GetElement();
        /// <summary>
        /// IsEnabled is read-only, so the enabled state of the buttons is pushed through this
        /// method rather than set by assignment.
        /// </summary>
        void ChangeEnabledButtonState(bool isEnabled);
    }

    internal interface IInputTextBoxElement : IInputEditorElement
    {
        System.Windows.Forms.TextBox TextBox { get; }
        bool ReadOnly { get; set; }
        /// <summary>
        /// IsReadOnlyStyle is get-only while ReadOnly is settable, so only ReadOnly can be changed
        /// through this interface.
        /// </summary>
        bool IsReadOnlyStyle { get; }
        System.Drawing.Color PlaceHolderColor { get; set; }
    }

    internal interface ITextBoxBaseView : IInputEditorViewBase, C1.Framework.Accessibility.IAccessibleElementsHolder
    {
        bool MarkEmpty { get; set; }
        System.Windows.Forms.HorizontalAlignment HorizontalAlignment { get; set; }
        System.Windows.Forms.VisualStyles.VerticalAlignment VerticalAlignment { get; set; }
        System.Windows.Forms.TextBox GetTextBox();
        bool ReadOnly { get; set; }
        bool Focused { get; }
        System.Windows.Forms.BorderStyle BorderStyle { get; set; }
        void OnGotFocus(EventArgs e);
        void OnMouseEnter(EventArgs e);
        void OnMouseLeave(EventArgs e);
        void OnLostFocus(EventArgs e);
    }

    /// <summary>
    /// The view of a drop-down editor: a text box view with a drop-down part (DropDownEditorViewBase, ColorPickerEditorView).
    /// </summary>
    internal interface IDropDownEditorViewBase : ITextBoxBaseView, IDropDownControlViewBase
    {
    }
}
