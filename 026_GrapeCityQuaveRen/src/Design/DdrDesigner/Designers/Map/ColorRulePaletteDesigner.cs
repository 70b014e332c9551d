/*
 * Exposes the palette of a map color-palette rule as a designer property tied to the enabled
 * state; with no rule given, it edits a new one and starts disabled.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class ColorRulePaletteDesigner : ColorRuleDesignerBase
	{
		public ShadowProperty PaletteProperty { get; private set; }

		public ColorRulePaletteDesigner(MapColorPaletteRule colorRule, System.Action<MapAppearanceRule> ruleSetter)
			: base(colorRule ?? new MapColorPaletteRule(), ruleSetter, colorRule != null)
		{
			PaletteProperty = AddProperty((MapColorPaletteRule)AppearanceRule, rule => rule.Palette);
			StateDependentProperties.Add(PaletteProperty);
			UpdateStateDependentProperties();
		}
	}
}
