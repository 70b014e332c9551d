/*
 * Keeps one designer for each map color-rule kind (range, palette, custom) and exposes the
 * properties of whichever one matches Type. Each inner designer reports rule changes through
 * SetRule, which passes them on only for the current designer. Changing Type swaps the exposed
 * properties and carries the enabled state and common fields over to the new designer. Type stays
 * read-only while the current designer is disabled.
 */
using System;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class ColorRuleDesignerSwitcher : ItemDesignerBase
	{
		public ColorRuleDesignerBase CurrentDesigner { get; private set; }

		public readonly ShadowProperty TypeProperty;

		private readonly Action<MapAppearanceRule> _ruleSetter;

		private readonly ColorRangeRuleDesigner _rangeRuleDesigner;
		private readonly ColorRulePaletteDesigner _paletteRuleDesigner;
		private readonly CustomColorRuleDesigner _customRuleDesigner;

		private ColorRuleType _colorRuleType;

		public ColorRuleDesignerSwitcher(MapColorRule colorRule, Action<MapAppearanceRule> ruleSetter)
		{
			_ruleSetter = ruleSetter;

			// Each designer gets the given rule cast to its own kind. Only a designer whose kind
			// matches receives it; the others start on new rules and disabled.
			_rangeRuleDesigner = new ColorRangeRuleDesigner(colorRule as MapColorRangeRule, r =>
			{
				SetRule(_rangeRuleDesigner, r);
			});

			_paletteRuleDesigner = new ColorRulePaletteDesigner(colorRule as MapColorPaletteRule, r =>
			{
				SetRule(_paletteRuleDesigner, r);
			});

			_customRuleDesigner = new CustomColorRuleDesigner(colorRule as MapCustomColorRule, r =>
			{
				SetRule(CustomColorRule, r);
			});

			// The starting type follows which designer received the rule, checking palette first.
			// If none did, the field keeps its default value.
			if (_paletteRuleDesigner.Enabled)
				_colorRuleType = ColorRuleType.ColorPalette;
			else if (_rangeRuleDesigner.Enabled)
				_colorRuleType = ColorRuleType.ColorRange;
			else if (_customRuleDesigner.Enabled)
				_colorRuleType = ColorRuleType.Custom;

			TypeProperty = AddProperty(this, t => t.Type);

			SetCurrentDesigner();

			TypeProperty.SetReadonly(!CurrentDesigner.Enabled);

			AddProperty(this, t => t.ColorRangeRule, new BrowsableAttribute(false));
			AddProperty(this, t => t.ColorPaletteRule, new BrowsableAttribute(false));
			AddProperty(this, t => t.CustomColorRule, new BrowsableAttribute(false));
		}

		public ColorRangeRuleDesigner ColorRangeRule => _rangeRuleDesigner;

		public ColorRulePaletteDesigner ColorPaletteRule => _paletteRuleDesigner;

		public CustomColorRuleDesigner CustomColorRule => _customRuleDesigner;

		public bool Enabled
		{
			get { return CurrentDesigner.Enabled; }
			set { CurrentDesigner.EnabledProperty.SetValue(CurrentDesigner, value); }
		}

		/// <summary>
		/// Changes from designers that are not current are dropped, so only the shown rule kind
		/// reaches the outer setter.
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
		[DefaultValue(ColorRuleType.ColorRange)]
		public ColorRuleType Type
		{
			get { return _colorRuleType; }
			set
			{
				_colorRuleType = value;
				SetCurrentDesigner();
			}
		}

		private void SetCurrentDesigner()
		{
			var oldDesigner = CurrentDesigner;

			switch (_colorRuleType)
			{
				case ColorRuleType.ColorPalette:
					CurrentDesigner = _paletteRuleDesigner;
					break;

				case ColorRuleType.ColorRange:
					CurrentDesigner = _rangeRuleDesigner;
					break;

				case ColorRuleType.Custom:
					CurrentDesigner = _customRuleDesigner;
					break;

				default:
					throw new Exception(@"Unknown color rule type");
			}

			// On a real switch, the old designer's properties are removed and its enabled state is
			// passed on if set. Its common fields are copied before the new properties are
			// grabbed. On the first call oldDesigner is null, so only the grab happens.
			if (oldDesigner != CurrentDesigner)
			{
				if (oldDesigner != null)
				{
					foreach (PropertyDescriptor property in oldDesigner.GetProperties())
					{
						RemoveProperty(property.Name);
					}
					
					if (oldDesigner.Enabled)
						CurrentDesigner.Enabled = true;

					CurrentDesigner.FillBaseFieldsFrom(oldDesigner);
				}

				GrabProperties(CurrentDesigner);
			}
		}
	}
}
