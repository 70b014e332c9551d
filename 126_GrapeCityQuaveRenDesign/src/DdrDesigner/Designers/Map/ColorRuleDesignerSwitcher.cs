/*
 * Lets the user choose among palette, range and custom color rules for one map appearance rule. It
 * keeps a designer for each of the three kinds and exposes the properties of only the current one.
 * When the type changes, it carries the enabled state and shared fields over to the new designer.
 * Each designer's rule-change callback goes through SetRule, so only changes from the current
 * designer reach the outer setter.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class ColorRuleDesignerSwitcher : ItemDesignerBase
	{
		/// <summary>
		/// Each designer receives the rule only if it has the matching type; the as-cast gives the
		/// others null, so they edit a new rule and start disabled.
		/// </summary>
		public ColorRuleDesignerSwitcher(MapColorRule colorRule, Action<MapAppearanceRule> ruleSetter)
		{
			_ruleSetter = ruleSetter;
			_rangeRuleDesigner = new ColorRangeRuleDesigner(
				colorRule as MapColorRangeRule,
				r => SetRule(_rangeRuleDesigner, r));
			_paletteRuleDesigner = new ColorRulePaletteDesigner(
				colorRule as MapColorPaletteRule,
				r => SetRule(_paletteRuleDesigner, r));
			_customRuleDesigner = new CustomColorRuleDesigner(
				colorRule as MapCustomColorRule,
				r => SetRule(CustomColorRule, r));

			// The starting type comes from whichever designer is enabled, with palette checked
			// before range and custom.
			if (_paletteRuleDesigner.Enabled)
				_colorRuleType = ColorRuleType.ColorPalette;
			else if (_rangeRuleDesigner.Enabled)
				_colorRuleType = ColorRuleType.ColorRange;
			else if (_customRuleDesigner.Enabled)
				_colorRuleType = ColorRuleType.Custom;

			TypeProperty = AddProperty(this, t => t.Type);
			SetCurrentDesigner();
			// The type selector is read-only while the current designer is disabled.
			TypeProperty.SetReadonly(!CurrentDesigner.Enabled);

			// All three designers are still registered, but as hidden properties.
			AddProperty(this, t => t.ColorRangeRule, new BrowsableAttribute(false));
			AddProperty(this, t => t.ColorPaletteRule, new BrowsableAttribute(false));
			AddProperty(this, t => t.CustomColorRule, new BrowsableAttribute(false));
		}

		public readonly ShadowProperty TypeProperty;
		private readonly Action<MapAppearanceRule> _ruleSetter;
		private readonly ColorRangeRuleDesigner _rangeRuleDesigner;
		private readonly ColorRulePaletteDesigner _paletteRuleDesigner;
		private readonly CustomColorRuleDesigner _customRuleDesigner;
		private ColorRuleType _colorRuleType;
		public ColorRuleDesignerBase CurrentDesigner { get; private set; }
		public ColorRangeRuleDesigner ColorRangeRule => _rangeRuleDesigner;
		public ColorRulePaletteDesigner ColorPaletteRule => _paletteRuleDesigner;
		public CustomColorRuleDesigner CustomColorRule => _customRuleDesigner;

		public bool Enabled
		{
			get => CurrentDesigner.Enabled;
			set => CurrentDesigner.EnabledProperty.SetValue(CurrentDesigner, value);
		}

		/// <summary>
		/// Changes from designers that are not current are ignored, so rules edited in the
		/// background never replace the live rule.
		/// </summary>
		private void SetRule(ColorRuleDesignerBase sender, MapAppearanceRule obj)
		{
			if (sender == CurrentDesigner)
			{
				_ruleSetter(obj);
				TypeProperty.SetReadonly(!CurrentDesigner.Enabled);
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(ColorRuleType), "ColorRange")]
		public ColorRuleType Type
		{
			get => _colorRuleType;
			set
			{
				_colorRuleType = value;
				SetCurrentDesigner();
			}
		}

		/// <summary>
		/// On the first call there is no previous designer, so the current designer's properties
		/// are simply grabbed. On later switches, such as from an enabled range rule to custom, the
		/// range properties are removed, the custom designer is enabled, and it receives the shared
		/// fields.
		/// </summary>
		private void SetCurrentDesigner()
		{
			ColorRuleDesignerBase previousDesigner = CurrentDesigner;
			switch (_colorRuleType)
			{
				case ColorRuleType.ColorPalette:
					CurrentDesigner = _paletteRuleDesigner; break;
				case ColorRuleType.ColorRange:
					CurrentDesigner = _rangeRuleDesigner; break;
				case ColorRuleType.Custom:
					CurrentDesigner = _customRuleDesigner; break;
				default:
					// Any value outside the three known types throws.
					throw new Exception("Unknown color rule type");
			}
			if (previousDesigner != CurrentDesigner)
			{
				if (previousDesigner != null)
				{
					foreach (var p in previousDesigner.GetProperties())
						RemoveProperty(p.Name);
					if (previousDesigner.Enabled)
						CurrentDesigner.Enabled = true;
					CurrentDesigner.FillBaseFieldsFrom(previousDesigner);
				}

				GrabProperties(CurrentDesigner);
			}
		}
	}
}
