using System.ComponentModel;
using C1.Win.Themes;
using C1.Win.Input.Styles;
using C1.Win.Input.Pickers.Styles;
using C1DescriptionAttribute = C1.Win.Input.Localization.C1DescriptionAttribute;

namespace C1.Win.Input.Pickers.Styles
{
    /// <summary>
    /// Drop-down style of the pickers: the drop-down's colors and corners plus the style of its list items.
    /// </summary>
    internal class PickerDropDownStyle : C1.Win.Input.Styles.DropDownStyle
    {
        public PickerDropDownStyle()
        {
            Item = new ComboBoxItemStyle();
        }

        [C1Description("ComboBoxStyles.Item", "The style containing display attributes that determine the drop down item on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ComboBoxItemStyle Item
        {
            get { return (ComboBoxItemStyle)GetProperty("Item"); }
            set { SetProperty(value, "Item"); }
        }

        protected bool ShouldSerializeItem() { return !Item.IsDefault; }

        protected void ResetItem() { Item.Reset(); }
    }

    /// <summary>
    /// Style of the numeric editors inside a picker's drop-down: the text box styles (font, border, padding, margins,
    /// state styles, button and underline), as ColorChannelHost copies them onto its editor.
    /// </summary>
    internal class PickerEditorStyle : TextBoxStyles
    {
        public PickerEditorStyle()
        {
        }
    }
}

namespace C1.Win.Input.Pickers.ColorPicker.Styles
{
    /// <summary>
    /// Drop-down style of the color picker: the picker drop-down plus its buttons, tabs and channel editors.
    /// </summary>
    internal class ColorPickerDropDownStyle : PickerDropDownStyle
    {
        public ColorPickerDropDownStyle()
        {
            Button = new PickerButtonStyle();
            Tab = new PickerButtonStyle();
            Editor = new PickerEditorStyle();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PickerButtonStyle Button
        {
            get { return (PickerButtonStyle)GetProperty("Button"); }
            set { SetProperty(value, "Button"); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PickerButtonStyle Tab
        {
            get { return (PickerButtonStyle)GetProperty("Tab"); }
            set { SetProperty(value, "Tab"); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PickerEditorStyle Editor
        {
            get { return (PickerEditorStyle)GetProperty("Editor"); }
            set { SetProperty(value, "Editor"); }
        }

        protected bool ShouldSerializeButton() { return !Button.IsDefault; }

        protected void ResetButton() { Button.Reset(); }

        protected bool ShouldSerializeTab() { return !Tab.IsDefault; }

        protected void ResetTab() { Tab.Reset(); }

        protected bool ShouldSerializeEditor() { return !Editor.IsDefault; }

        protected void ResetEditor() { Editor.Reset(); }
    }

    /// <summary>
    /// Color picker styles: the drop-down control styles with the color picker's drop-down.
    /// </summary>
    internal class ColorPickerStyles : DropDownControlStyles<ColorPickerDropDownStyle>
    {
        internal ColorPickerStyles(BaseThemeProvider themeProvider)
            : base(themeProvider)
        {
            Root = "C1Input\\C1ColorPicker";
        }
    }
}
