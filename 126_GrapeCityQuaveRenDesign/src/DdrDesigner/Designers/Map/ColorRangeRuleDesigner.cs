/*
 * Designer for a color range rule that exposes its start, middle and end colors as editable shadow
 * properties.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class ColorRangeRuleDesigner : ColorRuleDesignerBase
	{
		/// <summary>
		/// When no rule is given, a new empty range rule is edited and the designer starts
		/// disabled, since enabled is passed as colorRule != null.
		/// </summary>
		public ColorRangeRuleDesigner(MapColorRangeRule colorRule, Action<MapAppearanceRule> ruleSetter) : base(colorRule ?? new MapColorRangeRule(), ruleSetter, colorRule != null)
		{
			StartColorProperty = AddProperty((MapColorRangeRule)AppearanceRule, rule => rule.StartColor);
			MiddleColorProperty = AddProperty((MapColorRangeRule)AppearanceRule, rule => rule.MiddleColor);
			EndColorProperty = AddProperty((MapColorRangeRule)AppearanceRule, rule => rule.EndColor);
			// The three color properties are state dependent, so the refresh that follows applies
			// the current enabled state to them.
			StateDependentProperties.AddRange(new ShadowProperty[]
			{
				StartColorProperty, MiddleColorProperty, EndColorProperty
			});
			UpdateStateDependentProperties();
		}

		public ShadowProperty StartColorProperty { get; private set; }
		public ShadowProperty MiddleColorProperty { get; private set; }
		public ShadowProperty EndColorProperty { get; private set; }
	}
}
