/*
 * Designer for a palette-based color rule that adds the palette choice as a state-dependent
 * property.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class ColorRulePaletteDesigner : ColorRuleDesignerBase
	{
		/// <summary>
		/// A null rule is replaced by a new palette rule, and the designer then starts disabled.
		/// </summary>
		public ColorRulePaletteDesigner(MapColorPaletteRule colorRule, Action<MapAppearanceRule> ruleSetter) : base(colorRule ?? new MapColorPaletteRule(), ruleSetter, colorRule != null)
		{
			PaletteProperty = AddProperty((MapColorPaletteRule)AppearanceRule, rule => rule.Palette);
			StateDependentProperties.Add(PaletteProperty);
			UpdateStateDependentProperties();
		}

		public ShadowProperty PaletteProperty { get; private set; }
	}
}
