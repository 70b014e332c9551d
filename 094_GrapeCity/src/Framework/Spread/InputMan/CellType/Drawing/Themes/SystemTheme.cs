using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes
{
    /// <summary>
    /// Draws buttons, check boxes, radio buttons and borders with the Windows visual styles; other
    /// elements, sizes and edges follow the classic theme, which it falls back to where visual
    /// styles are off. It is supported only where visual styles are on.
    /// </summary>
    internal class SystemTheme : ClassicTheme
    {
        public override bool IsSupported => VisualStyleRenderer.IsSupported;

        public override void Draw(Graphics graphics, ThemeElement element, Rectangle bounds)
        {
            VisualStyleElement visualStyle = IsSupported ? GetVisualStyleElement(element) : null;
            if (visualStyle != null && VisualStyleRenderer.IsElementDefined(visualStyle))
                new VisualStyleRenderer(visualStyle).DrawBackground(graphics, bounds);
            else
                base.Draw(graphics, element, bounds);
        }

        private static VisualStyleElement GetVisualStyleElement(ThemeElement element)
        {
            if (element is CheckButtonThemeElement)
            {
                CheckButtonThemeElement check = (CheckButtonThemeElement)element;
                return check.CheckState != CheckState.Unchecked ? VisualStyleElement.Button.PushButton.Pressed : PushButton(check.State, check.IsDefault);
            }
            if (element is PushButtonThemeElement)
            {
                PushButtonThemeElement push = (PushButtonThemeElement)element;
                return PushButton(push.State, push.IsDefault);
            }
            if (element is CheckBoxThemeElement)
                return CheckBox((CheckBoxThemeElement)element);
            if (element is RadioButtonThemeElement)
            {
                RadioButtonThemeElement radio = (RadioButtonThemeElement)element;
                ThemeState state = NormalizeThemeState(radio.State);
                if (radio.Checked)
                    return state == ThemeState.Disabled ? VisualStyleElement.Button.RadioButton.CheckedDisabled
                        : state == ThemeState.Pressed ? VisualStyleElement.Button.RadioButton.CheckedPressed
                        : state == ThemeState.Hot ? VisualStyleElement.Button.RadioButton.CheckedHot
                        : VisualStyleElement.Button.RadioButton.CheckedNormal;
                return state == ThemeState.Disabled ? VisualStyleElement.Button.RadioButton.UncheckedDisabled
                    : state == ThemeState.Pressed ? VisualStyleElement.Button.RadioButton.UncheckedPressed
                    : state == ThemeState.Hot ? VisualStyleElement.Button.RadioButton.UncheckedHot
                    : VisualStyleElement.Button.RadioButton.UncheckedNormal;
            }
            return null;
        }

        private static VisualStyleElement PushButton(ThemeState state, bool isDefault)
        {
            switch (NormalizeThemeState(state))
            {
                case ThemeState.Disabled:
                    return VisualStyleElement.Button.PushButton.Disabled;
                case ThemeState.Pressed:
                    return VisualStyleElement.Button.PushButton.Pressed;
                case ThemeState.Hot:
                case ThemeState.Hover:
                    return VisualStyleElement.Button.PushButton.Hot;
                default:
                    return isDefault ? VisualStyleElement.Button.PushButton.Default : VisualStyleElement.Button.PushButton.Normal;
            }
        }

        private static VisualStyleElement CheckBox(CheckBoxThemeElement element)
        {
            ThemeState state = NormalizeThemeState(element.State);
            switch (element.CheckState)
            {
                case CheckState.Checked:
                    return state == ThemeState.Disabled ? VisualStyleElement.Button.CheckBox.CheckedDisabled
                        : state == ThemeState.Pressed ? VisualStyleElement.Button.CheckBox.CheckedPressed
                        : state == ThemeState.Hot ? VisualStyleElement.Button.CheckBox.CheckedHot
                        : VisualStyleElement.Button.CheckBox.CheckedNormal;
                case CheckState.Indeterminate:
                    return state == ThemeState.Disabled ? VisualStyleElement.Button.CheckBox.MixedDisabled
                        : state == ThemeState.Pressed ? VisualStyleElement.Button.CheckBox.MixedPressed
                        : state == ThemeState.Hot ? VisualStyleElement.Button.CheckBox.MixedHot
                        : VisualStyleElement.Button.CheckBox.MixedNormal;
                default:
                    return state == ThemeState.Disabled ? VisualStyleElement.Button.CheckBox.UncheckedDisabled
                        : state == ThemeState.Pressed ? VisualStyleElement.Button.CheckBox.UncheckedPressed
                        : state == ThemeState.Hot ? VisualStyleElement.Button.CheckBox.UncheckedHot
                        : VisualStyleElement.Button.CheckBox.UncheckedNormal;
            }
        }
    }
}
