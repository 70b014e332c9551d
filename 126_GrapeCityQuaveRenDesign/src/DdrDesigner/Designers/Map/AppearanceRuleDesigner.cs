/*
 * Builds a property-grid designer over a map appearance rule, exposing fields of the rule and its
 * own Enabled, DataValue, DistributionType and Buckets as shadow properties. The setters of those
 * three write through to the rule, then recompute which shadow properties are read-only or visible
 * so the grid follows the current state. Edits to the bucket list are reported to the component
 * change service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Maps;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal abstract class AppearanceRuleDesigner : ItemDesignerBase
	{
		#region Constructor
		/// <summary>
		/// Throws ArgumentNullException for a null appearanceRule, but only after the setter and
		/// the initial enabled flag are stored. The three update calls at the end run once every
		/// shadow property exists and set the starting read-only and visibility state.
		/// </summary>
		protected AppearanceRuleDesigner(MapAppearanceRule appearanceRule, Action<MapAppearanceRule> ruleSetter, bool enabledInitialState)
		{
			RuleSetter = ruleSetter;
			_enabled = enabledInitialState;
			if (appearanceRule == null){ throw new ArgumentNullException("appearanceRule"); }
			AppearanceRule = appearanceRule;
			DataValueProperty = AddProperty(this, x => x.DataValue, new TypeConverterAttribute(typeof(CombinedFieldListTypeConverter)));
			// Placing DataValue in this list makes it read-only whenever the rule is disabled.
			StateDependentProperties.Add(DataValueProperty);
			LegendNameTextProperties.Add(LegendNameProperty = AddProperty(appearanceRule, rule => rule.LegendName, new TypeConverterAttribute(typeof(LegendsNamesConverter))));
			LegendNameTextProperties.Add(LegendTextProperty = AddProperty(appearanceRule, rule => rule.LegendText));
			StartValueProperty = AddProperty(appearanceRule, rule => rule.StartValue);
			EndValueProperty = AddProperty(appearanceRule, rule => rule.EndValue);
			Buckets = MapBucketCollection.New(appearanceRule);
			// The handler reads _bucketsProperty only when it fires. It does nothing when the
			// designer has no Site or the site offers no IComponentChangeService.
			Buckets.ListChanged += (sender, args) =>
			{
				if (Site == null){ return; }
				var designerHost = Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (designerHost == null){ return; }
				// Passing null old and new values reports that Buckets changed without saying how.
				designerHost.OnComponentChanged(this, _bucketsProperty, null, null);
			};
			_bucketsProperty = AddProperty(this, rule => rule.Buckets);
			BucketCountProperty = AddProperty(appearanceRule, rule => rule.BucketCount);
			DistributionTypeProperty = AddProperty(this, rule => rule.DistributionType);
			EnabledProperty = AddProperty(this, rule => rule.Enabled);
			// Order matters here, because UpdateDataValueDependentProperties runs after this call
			// and sets the read-only state of the start and end values again, so its result is the
			// one that stands.
			UpdateDistributionTypeDependentProperties();
			UpdateDataValueDependentProperties();
			UpdateStateDependentProperties();
		}
		#endregion
		#region Properties

		public readonly ShadowProperty EnabledProperty, DistributionTypeProperty, StartValueProperty, EndValueProperty,
			BucketCountProperty, DataValueProperty, LegendNameProperty, LegendTextProperty;

		protected MapAppearanceRule AppearanceRule;
		protected List<ShadowProperty> LegendNameTextProperties = new List<ShadowProperty>();
		protected List<ShadowProperty> StateDependentProperties = new List<ShadowProperty>();
		private readonly ShadowProperty _bucketsProperty;
		public MapBucketCollection Buckets { get; private set; }

		[ExpressionBaseType(typeof(MapRuleDistributionType))]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(MapRuleDistributionType.Optimal)]
		public ExpressionInfo DistributionType
		{
			get { return AppearanceRule.DistributionType; }
			set
			{
				AppearanceRule.DistributionType = value;
				UpdateDistributionTypeDependentProperties();
			}
		}

		private bool _enabled;
		protected readonly Action<MapAppearanceRule> RuleSetter;
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(false)]
		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				// The setter receives the rule when enabled and null when disabled.
				RuleSetter(_enabled ? AppearanceRule : null);
				UpdateStateDependentProperties();
			}
		}

		[RefreshProperties(RefreshProperties.Repaint)]
		public ExpressionInfo DataValue
		{
			get { return AppearanceRule.DataValue; }
			set
			{
				AppearanceRule.DataValue = value;
				UpdateDataValueDependentProperties();
			}
		}

		#endregion
		
		#region Shadow State Logic
		private bool IsScalarDataValue()
		{
			return true; 
		}

		private bool IsReadOnly
		{
			// True when DataValue equals the expression built from an empty string, or when the
			// rule is disabled.
			get { return ExpressionInfo.FromString(string.Empty) == DataValue || !Enabled; }
		}

		protected void UpdateStateDependentProperties()
		{
			foreach (var stateDependentProperty in StateDependentProperties)
			{
				stateDependentProperty.SetReadonly(!Enabled);
			}
			UpdateDataValueDependentProperties();
		}

		private void UpdateDataValueDependentProperties()
		{
			var isReadOnly = IsReadOnly;
			var isStateDependentReadOnly = isReadOnly || (IsScalarDataValue() ? !Enabled : true);

			StartValueProperty.SetReadonly(isStateDependentReadOnly);
			EndValueProperty.SetReadonly(isStateDependentReadOnly);
			BucketCountProperty.SetReadonly(isStateDependentReadOnly);
			DistributionTypeProperty.SetReadonly(isStateDependentReadOnly);

			// Legend name and text follow IsReadOnly alone, so they stay editable for an enabled
			// rule with a data value whatever the distribution type.
			foreach (var legendNameTextProperty in LegendNameTextProperties)
			{
				legendNameTextProperty.SetReadonly(IsReadOnly);
			}
		}

		private void UpdateDistributionTypeDependentProperties()
		{
			// The comparison ignores case, so an expression of "customintervals" also turns
			// buckets on. Any other expression leaves the start and end values writable here,
			// hides Buckets and shows BucketCount.
			var useBuckets = string.Compare(
				DistributionType.Expression,
				MapRuleDistributionType.CustomIntervals.ToString(),
				StringComparison.InvariantCultureIgnoreCase) == 0;

			// if bucket distribution type | make start and end values read-only and show buckets
			StartValueProperty.SetReadonly(useBuckets);
			EndValueProperty.SetReadonly(useBuckets);
			_bucketsProperty.SetVisibility(useBuckets);

			// else | hide bucket count
			BucketCountProperty.SetVisibility(!useBuckets);
		}
		#endregion
	}
}
