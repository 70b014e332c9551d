/*
 * Keeps one lazily created instance that registers colorable controls and their child controls
 * recursively, subscribing to their reapply events and painting each element with the color its
 * control type returns for its element type. Adding a control subscribes its whole tree, then
 * applies colors. A control's reapply event subscribes and repaints its subtree, while an
 * element's event repaints only that element. Removing a control unsubscribes its tree.
 */
using System;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal sealed class ColorThemeManager : IThemeManager
	{
		private static readonly Lazy<ColorThemeManager> Lazy = new Lazy<ColorThemeManager>(() => new ColorThemeManager());
		public static ColorThemeManager Instance => Lazy.Value;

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
			// Removing before adding keeps a single handler when a control is initialized again,
			// as happens on every control reapply event.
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
			// Initializing again subscribes elements and child controls added since registration
			// before they are repainted.
			InitControl(sender);
			ApplyControlColors(sender);
		}

		private static void ApplyControlColors(IColorableControl control)
		{
			control?.GetElements().ForEach(ApplyElementColor);
			// Children are colored before the notification below, so its listeners see the whole
			// subtree updated.
			control?.GetChildControls().ForEach(ApplyControlColors);
			(control as IObservableColorableControl)?.ColorsChanged?.Invoke();
		}

		private static void ApplyElementColor(ColorableElement element)
		{
			var color = element.ControlType.GetColor(element.ElementType);
			// A null color leaves the element's current color unchanged.
			if (color != null) element.ApplyColor(color.Value);
		}
	}
}
