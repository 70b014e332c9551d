/*
 * Exposes a map size rule's start and end sizes, and works even when the layer has no size rule.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class SizeRuleDesigner : AppearanceRuleDesigner
	{
		public readonly ShadowProperty StartSizeProperty;
		public readonly ShadowProperty EndSizeProperty;
		/// <summary>
		/// A null sizeRule is swapped for a new MapSizeRule, and false is passed as the third
		/// argument, so the properties have an object to bind to.
		/// </summary>
		public SizeRuleDesigner(MapSizeRule sizeRule, Action<MapAppearanceRule> ruleSetter)
			: base(sizeRule ?? new MapSizeRule(), ruleSetter, sizeRule != null)
		{
			// Both properties join StateDependentProperties, which the base class keeps.
			StateDependentProperties.Add(StartSizeProperty = this.AddProperty((MapSizeRule)AppearanceRule, rule => rule.StartSize));
			StateDependentProperties.Add(EndSizeProperty = this.AddProperty((MapSizeRule)AppearanceRule, rule => rule.EndSize));
		}
	}
}
