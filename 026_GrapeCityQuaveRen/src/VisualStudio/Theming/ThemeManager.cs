/*
 * Applies Visual Studio theme colors to registered colorable controls and re-applies them when the
 * theme changes, through one shared instance. AddControl wires the handlers and the icon inverter
 * through the whole child tree, colors every element, and registers the top control once. A theme
 * change raises each registered control's ReApplyColors event, which re-wires and recolors that
 * control's subtree. RemoveControl detaches the handlers and unregisters.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.PlatformUI;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.VisualStudio.Theming
{
    internal sealed class ThemeManager : IThemeManager
    {
        /// <summary>
        /// Lazy&lt;T&gt; built from a factory defaults to thread-safe creation, so the constructor
        /// and its ThemeChanged subscription run once.
        /// </summary>
        private static readonly Lazy<ThemeManager> Lazy = new Lazy<ThemeManager>(() => new ThemeManager());
        private readonly IList<IColorableControl> _controls = new List<IColorableControl>();

        private ThemeManager()
        {
            // Each control is passed to its own ReApplyColors event; null controls and events
            // without handlers are skipped.
            VSColorTheme.ThemeChanged += args => _controls.ForEach(c => c?.ReApplyColors?.Invoke(c));
        }

        public void AddControl(IColorableControl control)
        {
            InitControl(control);
            ApplyControlColors(control);
            if (!_controls.Contains(control))
            {
                _controls.Add(control);
            }
        }

        public void RemoveControl(IColorableControl control)
        {
            if (!_controls.Contains(control))
            {
                return;
            }

            control.GetElements().ForEach(e => e.ReApplyColor -= OnReApplyElementColors);
            control.ReApplyColors -= OnReApplyControlColors;
            control.GetChildControls().ForEach(RemoveControl);
            _controls.Remove(control);
        }

        private static void InitControl(IColorableControl control)
        {
            SubscribeControl(control);
            if (control is IIconicControl icon)
            {
                // Lets icon controls produce inverted bitmaps for themes that need them.
                icon.InvertIcon = ColorHelper.CreateInvertedBitmap;
            }
            control.GetChildControls().ForEach(InitControl);
        }

        private static void SubscribeElement(ColorableElement element)
        {
            // Removing before adding keeps a single subscription, because InitControl runs again
            // on every theme change.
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

        /// <summary>
        /// Elements are colored before child subtrees, and ColorsChanged fires last, so observers
        /// see the fully colored tree.
        /// </summary>
        private static void ApplyControlColors(IColorableControl control)
        {
            control?.GetElements().ForEach(ApplyElementColor);
            control?.GetChildControls().ForEach(ApplyControlColors);
            (control as IObservableColorableControl)?.ColorsChanged?.Invoke();
        }

        private static void ApplyElementColor(ColorableElement element)
        {
            // The color is looked up from the element's control type and element type pair.
            element.ApplyColor(ColorHelper.GetVsColor(element.ControlType, element.ElementType));
        }

        public static ThemeManager Instance => Lazy.Value;
    }
}
