/*
 * Exposes the start, middle and end colors of a map color-range rule as designer properties, added
 * on top of the shared color-rule properties of the base class.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class ColorRangeRuleDesigner : ColorRuleDesignerBase
	{
		public ShadowProperty StartColorProperty { get; private set; }

		public ShadowProperty MiddleColorProperty { get; private set; }

		public ShadowProperty EndColorProperty { get; private set; }

		/// <summary>
		/// A null rule is replaced by a new MapColorRangeRule and passes enabled as false, so the
		/// designer always has a rule object to edit.
		/// </summary>
		public ColorRangeRuleDesigner(MapColorRangeRule colorRule, System.Action<MapAppearanceRule> ruleSetter)
			: base(colorRule ?? new MapColorRangeRule(), ruleSetter, colorRule != null)
		{
			StartColorProperty = AddProperty((MapColorRangeRule)AppearanceRule, rule => rule.StartColor);
			MiddleColorProperty = AddProperty((MapColorRangeRule)AppearanceRule, rule => rule.MiddleColor);
			EndColorProperty = AddProperty((MapColorRangeRule)AppearanceRule, rule => rule.EndColor);

			StateDependentProperties.AddRange(new ShadowProperty[] { StartColorProperty, MiddleColorProperty, EndColorProperty });
			UpdateStateDependentProperties();
		}
	}
}
