/*
 * Keeps flat designer colors applied to a tree of colorable controls through one shared, lazily
 * created instance. AddControl walks the control and its child controls, hooking each element's
 * ReApplyColor event and each control's ReApplyColors event, then paints each element with the
 * color FlatDesignerColorHelper returns for its control type and element type. When a control
 * raises ReApplyColors, its subtree is hooked again and repainted, which also covers elements or
 * children added since. RemoveControl unhooks the same tree.
 */
using System;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.Theming
{
    internal sealed class FlatDesignerThemeManager : IThemeManager
    {
        private static readonly Lazy<FlatDesignerThemeManager> Lazy = new Lazy<FlatDesignerThemeManager>(() => new FlatDesignerThemeManager());
        public static FlatDesignerThemeManager Instance => Lazy.Value;

        public void AddControl(IColorableControl control)
        {
            InitControl(control);
            ApplyControlColors(control);
        }

        public void RemoveControl(IColorableControl control)
        {
            control.GetElements().ForEach(e => e.ReApplyColor -= OnReApplyElementColors);
            control.ReApplyColors -= OnReApplyControlColors;
            control.GetChildControls().ForEach(RemoveControl);
        }

        private static void InitControl(IColorableControl control)
        {
            SubscribeControl(control);
            control.GetChildControls().ForEach(InitControl);
        }

        private static void SubscribeElement(ColorableElement element)
        {
            // Removing the handler before adding it keeps one handler per element, because
            // InitControl runs again on every ReApplyColors and would otherwise stack duplicate
            // handlers.
            element.ReApplyColor -= OnReApplyElementColors;
            element.ReApplyColor += OnReApplyElementColors;
        }

        private static void SubscribeControl(IColorableControl control)
        {
            control.GetElements().ForEach(SubscribeElement);
            control.ReApplyColors -= OnReApplyControlColors;
            control.ReApplyColors += OnReApplyControlColors;
        }

        private static void OnReApplyElementColors(ColorableElement sender)
        {
            ApplyElementColor(sender);
        }

        private static void OnReApplyControlColors(IColorableControl sender)
        {
            InitControl(sender);
            ApplyControlColors(sender);
        }

        private static void ApplyControlColors(IColorableControl control)
        {
            control?.GetElements().ForEach(ApplyElementColor);
            // Children are painted before ColorsChanged fires, so a control that observes it sees
            // its whole subtree already colored.
            control?.GetChildControls().ForEach(ApplyControlColors);
            (control as IObservableColorableControl)?.ColorsChanged?.Invoke();
        }

        private static void ApplyElementColor(ColorableElement element)
        {
            var color = FlatDesignerColorHelper.GetColor(element.ControlType, element.ElementType);
            // A null color leaves the element's current color untouched.
            if (color.HasValue)
                element.ApplyColor(color.Value);
        }
    }
}
