/*
 * Base designer for a map appearance rule. It exposes the rule's fields as shadow properties and
 * switches them between editable, read-only, visible and hidden as Enabled, DataValue and
 * DistributionType change. Enabled passes the rule or null to a setter callback, so disabling
 * detaches the rule from its owner while the designer keeps it. The rule's buckets are wrapped in
 * a MapBucketCollection that reports list changes to the component change service. Each bucket is
 * edited through a MapBucketDesigner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	/// <summary>
	/// Subclasses can add properties to LegendNameTextProperties and StateDependentProperties,
	/// which the update methods lock or unlock together.
	/// </summary>
	internal abstract class AppearanceRuleDesigner : ItemDesignerBase
	{
		public readonly ShadowProperty EnabledProperty;
		public readonly ShadowProperty DistributionTypeProperty;
		public readonly ShadowProperty StartValueProperty;
		public readonly ShadowProperty EndValueProperty;
		public readonly ShadowProperty BucketCountProperty;
		public readonly ShadowProperty DataValueProperty;
		public readonly ShadowProperty LegendNameProperty;
		public readonly ShadowProperty LegendTextProperty;
		protected MapAppearanceRule AppearanceRule;
		private readonly ShadowProperty _bucketsProperty;
		private bool _enabled;
		protected readonly Action<MapAppearanceRule> RuleSetter;
		protected List<ShadowProperty> LegendNameTextProperties = new List<ShadowProperty>();
		protected List<ShadowProperty> StateDependentProperties = new List<ShadowProperty>();

		protected AppearanceRuleDesigner(MapAppearanceRule appearanceRule, Action<MapAppearanceRule> ruleSetter,
			bool enabledInitialState)
		{
			RuleSetter = ruleSetter;
			_enabled = enabledInitialState;
			if (appearanceRule == null)
			{
				throw new ArgumentNullException(nameof(appearanceRule));
			}
			AppearanceRule = appearanceRule;
			DataValueProperty =
				AddProperty(this, x => x.DataValue, new TypeConverterAttribute(typeof (CombinedFieldListTypeConverter)));
			// DataValue is made read-only whenever the rule is disabled.
			StateDependentProperties.Add(DataValueProperty);
			LegendNameTextProperties.Add(
				LegendNameProperty = AddProperty(appearanceRule, rule => rule.LegendName,
					new TypeConverterAttribute(typeof (LegendsNamesConverter))));
			LegendNameTextProperties.Add(LegendTextProperty = AddProperty(appearanceRule, rule => rule.LegendText));
			StartValueProperty = AddProperty(appearanceRule, rule => rule.StartValue);
			EndValueProperty = AddProperty(appearanceRule, rule => rule.EndValue);
			Buckets = MapBucketCollection.New(appearanceRule);
			// Each bucket list change is reported as a change of the Buckets property. Nothing
			// happens when there is no site or no change service. _bucketsProperty is read when
			// the event fires, by which time it has been assigned.
			Buckets.ListChanged += (sender, args) =>
			{
				if (Site == null) return;
				var compSvc = Site.GetService(typeof (IComponentChangeService)) as IComponentChangeService;
				if (compSvc == null) return;
				compSvc.OnComponentChanged(this, _bucketsProperty, null, null);
			};
			_bucketsProperty = AddProperty(this, rule => rule.Buckets);
			BucketCountProperty = AddProperty(appearanceRule, rule => rule.BucketCount);
			DistributionTypeProperty = AddProperty(this, rule => rule.DistributionType);
			EnabledProperty = AddProperty(this, rule => rule.Enabled);
			// Both the distribution update and the data-value update set StartValue and EndValue
			// read-only. The data-value update runs later, so its result decides their initial
			// state.
			UpdateDistributionTypeDependentProperties();
			UpdateDataValueDependentProperties();
			UpdateStateDependentProperties();
		}

		public MapBucketCollection Buckets { get; private set; }

		[RefreshProperties(RefreshProperties.All),
		 ExpressionBaseType(typeof (MapRuleDistributionType)),
		 DefaultValue(MapRuleDistributionType.Optimal)]
		public ExpressionInfo DistributionType
		{
			get { return AppearanceRule.DistributionType; }
			set
			{
				AppearanceRule.DistributionType = value;
				UpdateDistributionTypeDependentProperties();
			}
		}

		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				// The rule object is kept while disabled, so enabling again hands the same
				// settings back to the owner.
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

		private bool IsScalarDataValue()
		{
			return true;
		}

		/// <summary>
		/// Read-only when the data value equals a blank expression or the rule is disabled.
		/// </summary>
		private bool IsReadOnly => ExpressionInfo.FromString(string.Empty) == DataValue || !Enabled;

		protected void UpdateStateDependentProperties()
		{
			foreach (var property in StateDependentProperties)
			{
				property.SetReadonly(!Enabled);
			}
			UpdateDataValueDependentProperties();
		}

		private void UpdateDataValueDependentProperties()
		{
			var isReadOnly = IsReadOnly || !IsScalarDataValue() || !Enabled;
			StartValueProperty.SetReadonly(isReadOnly);
			EndValueProperty.SetReadonly(isReadOnly);
			BucketCountProperty.SetReadonly(isReadOnly);
			DistributionTypeProperty.SetReadonly(isReadOnly);
			foreach (var property in LegendNameTextProperties)
			{
				// Legend name and text follow only IsReadOnly, that is, a missing data value or a
				// disabled rule.
				property.SetReadonly(IsReadOnly);
			}
		}

		/// <summary>
		/// The comparison ignores case, so "custom" also selects Custom. Custom makes start and end
		/// values read-only, shows the explicit bucket list and hides the bucket count; any other
		/// value does the reverse.
		/// </summary>
		private void UpdateDistributionTypeDependentProperties()
		{
			var isCustom = string.Compare(DistributionType.Expression, MapRuleDistributionType.Custom.ToString(),
				StringComparison.InvariantCultureIgnoreCase) == 0;
			StartValueProperty.SetReadonly(isCustom);
			EndValueProperty.SetReadonly(isCustom);
			_bucketsProperty.SetVisibility(isCustom);
			BucketCountProperty.SetVisibility(!isCustom);
		}
	}

	/// <summary>
	/// The constructor is private, so instances come only from New, which binds the collection to a
	/// rule's MapBuckets.
	/// </summary>
	internal sealed class MapBucketCollection : DesignCollection<MapBucket, MapBucketDesigner>
	{
		MapBucketCollection()
		{
		}

		public static MapBucketCollection New(MapAppearanceRule rule)
		{
			var designers = new MapBucketCollection();
			designers.Initialize(rule.MapBuckets);
			return designers;
		}

		public override MapBucketDesigner CreateDesigner(MapBucket item)
		{
			return new MapBucketDesigner(item);
		}
	}

	internal class MapBucketDesigner : ItemDesignerBase, IItemDesigner<MapBucket>
	{
		public PropertyDescriptor StartValueProperty { get; private set; }
		public PropertyDescriptor EndValueProperty { get; private set; }

		public MapBucketDesigner(MapBucket mapBucket)
		{
			Component = mapBucket;
			StartValueProperty = AddProperty(mapBucket, x => x.StartValue);
			EndValueProperty = AddProperty(mapBucket, x => x.EndValue);
		}

		/// <summary>
		/// Every bucket shows the same fixed label in lists.
		/// </summary>
		public override string ToString()
		{
			return "MapBucket";
		}

		[Browsable(false)]
		public MapBucket Component { get; private set; }
	}
}
