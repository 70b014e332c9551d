/*
 * Colors text box content with a theme's negative color whenever the entered text starts with a
 * minus sign. ApplyStyle renames the view style to NumericEdit and stores the theme's
 * NegativeColor. UpdateStyle then serves that name by copying the background, border and fore
 * color from the TextBox style, and replaces the fore color for negative text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Input;
using C1.Win.Input.Base;
using C1.Win.Input.Base.Views;

internal class TextBoxBaseView : TextBoxView {
    private InputTextBoxElement textBoxElement;
    private System.Drawing.Color negativeColor = System.Drawing.Color.Empty;

    public TextBoxBaseView() : base(new ButtonsSettings(true, false, false, false)) {
    }

    /// <summary>
    /// Leading whitespace is trimmed, so " -5" counts as negative. It reads the element made by
    /// GetEditorElement, which must have run first.
    /// </summary>
    public bool IsNegativeValue => this.textBoxElement.TextBox.Text.Trim().StartsWith("-");

    public override void ApplyStyle(C1.Win.Themes.BaseStyle style) {
        base.ApplyStyle(style);
        C1.Win.Input.Styles.NumericEditStyles numericStyles = style as C1.Win.Input.Styles.NumericEditStyles;
        base.Style.Name = "NumericEdit";
        this.negativeColor = numericStyles.NegativeColor;
    }

    protected override IInputEditorElement GetEditorElement() {
        this.textBoxElement = new TextBoxElement2(this);
        return this.textBoxElement;
    }

    protected override bool UpdateStyle(C1.Framework.DynamicStyle dynamicStyle, C1.Framework.Element element) {
        if (dynamicStyle.Name == "NumericEdit") {
            C1.Framework.Style textBoxStyle = base.GetActualStyle("TextBox");
            dynamicStyle.BackBrushProvider = textBoxStyle.BackBrushProvider;
            // An empty color means the theme set none, so the TextBox fore color is kept.
            if (!this.negativeColor.IsEmpty && this.IsNegativeValue) {
                dynamicStyle.ForeColor = this.negativeColor;
            }
            else {
                dynamicStyle.ForeColor = textBoxStyle.ForeColor;
            }
            dynamicStyle.Border = textBoxStyle.Border;
            dynamicStyle.BorderBrush = textBoxStyle.BorderBrush;
            return true;
        }
        return base.UpdateStyle(dynamicStyle, element);
    }
}
