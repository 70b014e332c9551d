/*
 * Provides a themed text box whose look comes from a theme provider rather than from fields of its
 * own. The constructor requests a license, builds an InputTextBox view, installs it through
 * SetView and then applies the style. Styles exposes the provider's current theme, and assigning
 * to it copies values into that theme. Initialize clears the border and takes colors and font from
 * an attribute dictionary before base initialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input.Base;
using C1.Win.Input.Styles;
using C1.Win.Input.UIAutomation;
using C1.Win.Themes;
using C1.Win.C1Themes;

[C1.Win.Input.Localization.C1Description("C1TextBox", "Represents a Windows textbox control.")]
[ToolboxItem(true)]
[ToolboxBitmap(typeof(TextBoxControl), "C1TextBox.png")]
[Designer("C1.Win.Input.Design.C1TextBoxDesigner")]
internal class TextBoxControl : C1TextBoxBase, C1.Win.Input.IInputEditor, C1.Win.IEmbeddedEditor
{
    /// <summary>
    /// The view built in the constructor, the same object that is passed to SetView.
    /// </summary>
    private readonly ITextEditorView _styles;

    #region Constructors.
    public TextBoxControl() : base(new TextBoxThemeProvider())
    {
        C1.Util.Licensing.ProviderInfo2.RequestLicense(typeof(TextBoxControl), this);

        // Create editor adapters.
        this._styles = new InputTextBox();
        SetView((C1.Win.Input.Base.Views.ITextBoxBaseView)_styles);

        ApplyStyle();
    }
    #endregion
    #region Properties.
    [C1.Win.Input.Localization.C1Category("Appearance")]
    [C1.Win.Input.Localization.C1Description("C1TextBox.Styles", "The C1TextBox styles.")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public TextBoxStyles Styles
    {
        get { return ThemeProvider.CurrentTheme as TextBoxStyles; }
        set
        {
            // The reference check skips self-assignment; otherwise values are copied so the
            // provider keeps its own theme instance.
            if ((object)ThemeProvider.CurrentTheme != (object)value)
                ThemeProvider.CurrentTheme.Copy(value);
        }
    }
    #endregion

    #region Hidden base class overrides
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Initialize(object value, IDictionary attrs)
    {
        Styles.Border = C1.Framework.Thickness.Empty;
        // Only keys that are present override the style, and a value of the wrong type makes the
        // cast throw.
        if (attrs.Contains("BackColor"))
            Styles.Default.BackColor = (Color)attrs["BackColor"];

        if (attrs.Contains("ForeColor"))
            Styles.Default.ForeColor = (Color)attrs["ForeColor"];

        if (attrs.Contains("Font"))
            Styles.Font = (Font)attrs["Font"];
        base.Initialize(value, attrs);
    }
    #endregion
    /// <summary>
    /// Returns the same Styles object, typed as BaseStyle for the interface.
    /// </summary>
    BaseStyle C1.Win.Input.IInputEditor.GetStyles()
    {
        return Styles;
    }

    protected override C1.Win.Input.UIAutomation.UiaControl CreateUiaControl()
    {
        return new EditorProviderBase(this);
    }
}
