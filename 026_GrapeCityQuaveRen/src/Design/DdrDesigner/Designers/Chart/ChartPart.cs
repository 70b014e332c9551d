/*
 * Wraps chart model parts in designer objects so a property grid can show and edit them.
 * DesignStaticMemberCollection mirrors a StaticMemberCollection as DesignStaticMember wrappers and
 * copies each add, insert, remove or replace back to the wrapped collection through its Commit
 * overrides. ChartPartDescriptor is initialized from a ChartDesigner, takes that designer's chart,
 * and reports edits through the chart site's IComponentChangeService. StyledPartDescriptor finds
 * the part's "Style" property by reflection and lazily builds a StyleDesigner limited to the style
 * kinds each subclass lists. The title, legend and plot area descriptors set the part they edit
 * after base initialization, and the plot area adds a second style designer for series lines.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.ChartUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.PageReportModel;


namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	#region Collections

    /// <summary>
    /// Keeps DesignStaticMember wrappers in step with a wrapped StaticMemberCollection and writes
    /// its changes back through the Commit overrides below.
    /// </summary>
    internal sealed class DesignStaticMemberCollection : CompositeDesignCollectionBase
	{
		public DesignStaticMemberCollection(object owner, string name, StaticMemberCollection wrappedInstance) : base(wrappedInstance, name, owner)
		{
			// Fills InnerList rather than List, so the existing members are wrapped in their
			// current order.
			foreach(StaticMember staticMember in wrappedInstance)
			{
				InnerList.Add(new DesignStaticMember(this, staticMember));
			}
		}

		/// <summary>
		/// Wraps the raw member with this collection as its owner before adding it.
		/// </summary>
		public int Add(StaticMember staticMember)
		{
			return Add(new DesignStaticMember(this, staticMember));
		}

		public int Add(DesignStaticMember staticMember)
		{
			return this.List.Add(staticMember);
		}

		public void Insert(int index, StaticMember staticMember)
		{
			Insert(index, new DesignStaticMember(this, staticMember));
		}

		public void Insert(int index, DesignStaticMember designStaticMember)
		{
			List.Insert(index, designStaticMember);
		}

		public DesignStaticMember this[int index]
		{
			get
			{
				return this.List[index] as DesignStaticMember;
			}
		}

		public int IndexOf(DesignStaticMember designStaticMember)
		{
			return List.IndexOf(designStaticMember);
		}

		/// <summary>
		/// Moves by removing and then inserting. Both indexes are checked against the count before
		/// removal. For example, with [a, b, c], Move(0, 2) removes a to leave [b, c] and inserts
		/// it at 2, giving [b, c, a].
		/// </summary>
		public void Move(int currentIndex, int newIndex)
		{
			if(currentIndex < 0 || currentIndex >= Count)
			{
				throw new ArgumentOutOfRangeException("currentIndex");
			}
			if(newIndex < 0 || newIndex >= Count)
			{
				throw new ArgumentOutOfRangeException("newIndex");
			}
			object tempItem = InnerList[currentIndex];
			// A null slot is left where it is.
			if(tempItem == null)
			{
				return;
			}
			List.RemoveAt(currentIndex);
			List.Insert(newIndex, tempItem);
		}

		/// <summary>
		/// Rebuilds the wrapped collection from scratch: clears it, then adds every member this
		/// collection holds, unwrapped, in this collection's order.
		/// </summary>
		protected override void CommitAll()
		{
			(((ICompositeDesignProperty)this).WrappedInstance as StaticMemberCollection).Clear();
			foreach(DesignStaticMember designStaticMember in this)
			{
				(((ICompositeDesignProperty)this).WrappedInstance as StaticMemberCollection).Add((StaticMember)designStaticMember);
			}
		}

		/// <summary>
		/// Inserts the unwrapped member at the same index, so both collections keep matching
		/// positions.
		/// </summary>
		protected override void CommitInsert(int index)
		{
			(((ICompositeDesignProperty)this).WrappedInstance as StaticMemberCollection).Insert(index, (StaticMember)this[index]);
		}

		/// <summary>
		/// Removes the model member that the given wrapper holds.
		/// </summary>
		protected override void CommitRemove(object value)
		{
			(((ICompositeDesignProperty)this).WrappedInstance as StaticMemberCollection).Remove((StaticMember)(value as DesignStaticMember));
		}

		/// <summary>
		/// Replaces only a slot that already exists in the wrapped collection. An index at or past
		/// its count is ignored rather than appended.
		/// </summary>
		protected override void CommitSet(int index)
		{
			if((((ICompositeDesignProperty)this).WrappedInstance as StaticMemberCollection).Count <= index)
			{
				return;
			}
			(((ICompositeDesignProperty)this).WrappedInstance as StaticMemberCollection)[index] = (StaticMember)this[index];
		}
	}

    /// <summary>
    /// Shows one StaticMember in the designer, exposing its Label as an expression-edited shadow
    /// property.
    /// </summary>
    internal sealed class DesignStaticMember : CompositeDesignPropertyBase
	{
		public DesignStaticMember(DesignStaticMemberCollection ownerInstance, StaticMember wrappedInstance) : base(wrappedInstance, "StaticMember", ownerInstance)
		{
			AddReflectedShadowProperty("Label");
		}

		/// <summary>
		/// Returns the wrapped StaticMember, or null if the wrapped instance is of some other type.
		/// </summary>
		public static explicit operator StaticMember(DesignStaticMember designStaticMember)
		{
			return (designStaticMember as ICompositeDesignProperty).WrappedInstance as StaticMember;
		}

		private StaticMember WrappedInstance
		{
			get
			{
				return (StaticMember)base.WrappedInstance;
			}
		}

		[TypeConverter(typeof(StringExpressionInfoConverter))]
		[
		Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor)
		)]
		public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Label
		{
			get
			{
				return WrappedInstance.Label;
			}
			set
			{
				WrappedInstance.Label = value;
			}
		}
	}

	#endregion Collections

	#region Descriptor

    /// <summary>
    /// Base descriptor for one selectable part of a chart, sited through ChartPartDesigner and
    /// bound to the ChartDesigner that owns the chart.
    /// </summary>
    [Designer(typeof(ChartPartDesigner), typeof(IDesigner))]
	internal class ChartPartDescriptor : ReportItemCustomTypeDescriptor, IReportItemChild
	{
		private ChartDesigner _chartDesigner;
		private GrapeCity.QuaveRen.PageReportModel.Chart _chart;
		private ChartParts _partType;

		/// <summary>
		/// Resolved lazily from the chart's site and cached only once found. While the chart has no
		/// site it returns null and tries again on the next access.
		/// </summary>
		private IComponentChangeService ComponentChangeService
		{
			get
			{
				if(_componentChangeService == null)
				{
					var site = this.Chart.Site;
					if(site != null)
					{
						_componentChangeService = (IComponentChangeService)site.GetService(typeof(IComponentChangeService));
					}
				}
				return _componentChangeService;
			}
		}

		private IComponentChangeService _componentChangeService;
		private int _numberGliph;

		public GrapeCity.QuaveRen.PageReportModel.ReportItem Parent { get { return Chart; } }

		internal GrapeCity.QuaveRen.PageReportModel.Chart Chart { get { return _chart; } }

		internal ChartDesigner Designer { get { return _chartDesigner; } }

		/// <summary>
		/// Reports the whole chart as changed, with no member or old and new values, and does
		/// nothing when no change service can be found.
		/// </summary>
		protected void RaiseComponentChanged()
		{
			if(ComponentChangeService != null)
			{
				ComponentChangeService.OnComponentChanged(Chart, null, null, null);
			}
		}

		/// <summary>
		/// Runs the two-argument overload first, so the designer, chart and action list are in
		/// place before the number is stored.
		/// </summary>
		internal virtual void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
		{
			Initialize(chartDesigner, partType);
			_numberGliph = numberGliph;
		}

		/// <summary>
		/// Takes the chart from the designer's ReportItem and then builds the action list.
		/// Subclasses assign the part they edit only after this base call returns, so action lists
		/// are constructed before that part is set.
		/// </summary>
		internal virtual void Initialize(ChartDesigner chartDesigner, ChartParts partType)
		{
			_chartDesigner = chartDesigner;
			_chart = _chartDesigner.ReportItem;

			InitActionList();
		}

		protected virtual void InitActionList()
		{
		}
	}

    /// <summary>
    /// Minimal designer for a chart part. It keeps the part descriptor and takes its verbs from the
    /// owning chart designer, so a part offers the same verbs as its chart.
    /// </summary>
    internal sealed class ChartPartDesigner : IDesigner
	{
		private ChartPartDescriptor _chartPart;
		public void Dispose()
		{
		}

		public void DoDefaultAction()
		{
		}

		public void Initialize(IComponent component)
		{
			// Any component that is not a ChartPartDescriptor leaves the stored part null.
			_chartPart = component as ChartPartDescriptor;
		}

		public IComponent Component { get { return _chartPart; } }

		public DesignerVerbCollection Verbs { get { return _chartPart.Designer.Verbs; } }
	}

    internal class StyledPartDescriptor : ChartPartDescriptor
	{
		protected override void InitActionList()
		{
			ActionLists.Add(new ChartPartActionList(this));
		}

		/// <summary>
		/// The model object this part edits, assigned by each subclass's Initialize. Reflection on
		/// its runtime type finds the Style and series-line Style properties.
		/// </summary>
		protected object _realPart;
		private PropertyInfo _styleProperty;
		private StyleDesigner _styleDesigner;

		/// <summary>
		/// Looks up the "Style" property on the runtime type of the current part and caches it
		/// after the first lookup.
		/// </summary>
		protected PropertyInfo StylePropertyInfo
		{
			get
			{
				if(_styleProperty == null)
				{
					_styleProperty = _realPart.GetType().GetProperty("Style");
				}
				return _styleProperty;
			}
		}

		/// <summary>
		/// Reads and writes the part's Style by reflection. The setter skips equal values and
		/// otherwise assigns within a ComponentUpdate scope on the chart designer's component, then
		/// raises a change.
		/// </summary>
		public virtual Style Style
		{
			get
			{
				return (Style)StylePropertyInfo.GetValue(_realPart, null);
			}
			set
			{
				if(Style == value)
					return;

				using(new ComponentUpdate(Designer.Component))
				{
					StylePropertyInfo.SetValue(_realPart, value, null);
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>
		/// Ensures the style designer exists and has registered its styles before the shadow
		/// properties are handed out.
		/// </summary>
		public override ShadowPropertyCollection ShadowProperties
		{
			get
			{
				EnsureStyleDesignerInitialized();
				return base.ShadowProperties;
			}
		}

		public override StyleDesigner StyleDesigner
		{
			get
			{
				EnsureStyleDesignerInitialized();
				return _styleDesigner;
			}
		}

		/// <summary>
		/// Built once from the part's current Style, the chart and the subclass's StyleProperties.
		/// A null list becomes an empty array, so no style kinds are exposed.
		/// </summary>
		private void EnsureStyleDesignerInitialized()
		{
			if(_styleDesigner != null)
				return;

			_styleDesigner = new StyleDesigner(Style, Chart, StyleProperties ?? new Styles[0]);
			RegisterStyles(this);
		}
	}

	#region Descriptors

	#region ChartTitleDescriptor

    internal sealed class ChartTitleDescriptor : StyledPartDescriptor
	{
		/// <summary>
		/// The base call must come first because it sets Chart, which is read here.
		/// </summary>
		internal override void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
		{
			base.Initialize(chartDesigner, partType, numberGliph);
			_realPart = Chart.Title;
		}

		/// <summary>
		/// A private property that the grid reaches through its ShadowProperty attribute. Setting
		/// it writes the title caption, skipping values equal to the current one.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyChartTitle, ResourceKey.PropertyChartTitleDescription)]
		[
		LocalizedCategory("Title"),
		TypeConverter(typeof(StringExpressionInfoConverter))
		]
		[
		Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor)
		)]
		GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Caption
		{
			get
			{
				return Chart.Title.Caption;
			}
			set
			{
				if(Chart.Title.Caption == value)
					return;
				using(new ComponentUpdate(Designer.Component))
				{
					Chart.Title.Caption = value;
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>
		/// The title's style is limited to font, colour and text decoration.
		/// </summary>
		private static readonly Styles[] StylesArray = {
				Styles.Font,
				Styles.Color,
				Styles.TextDecoration
														  };

		protected override Styles[] StyleProperties
		{
			get
			{
				return StylesArray;
			}
		}
	}

	#endregion ChartTitleDescriptor

	#region LegendAreaDescriptor

    internal sealed class LegendAreaDescriptor : StyledPartDescriptor
	{
		/// <summary>
		/// Legend text styles plus background colour, gradient end colour and gradient type.
		/// </summary>
		private static readonly Styles[] ChartLegendStyles = {
			Styles.Font,
			Styles.Color,
			Styles.TextDecoration,

			Styles.BackgroundColor,
			Styles.BackgroundGradientEndColor,
			Styles.BackgroundGradientType,
											  };

		/// <summary>
		/// Null until Initialize runs. A style designer built before then falls back to an empty
		/// style list.
		/// </summary>
		private Styles[] _stylesArray;

		protected override Styles[] StyleProperties
		{
			get
			{
				return _stylesArray;
			}
		}

		protected override void InitActionList()
		{
			ActionLists.Add(new AreaActionList(this));
		}

		internal override void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
		{
			base.Initialize(chartDesigner, partType, numberGliph);
			_stylesArray = ChartLegendStyles;
			_realPart = Chart.Legend;
		}

		#region Properties

		#region Border group

		/// <summary>
		/// The border properties read the default value from the computed style and replace it with
		/// a new single-value border designer, then raise a change. A value equal to the current
		/// default is ignored.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyBorderColor, ResourceKey.PropertyBorderColorDescription)]
		[Category("Appearance")]
		[Editor(typeof(ColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(ColorExpressionInfoConverter))]
		GrapeCity.Enterprise.Data.Expressions.ExpressionInfo BorderColor
		{
			get
			{
				return StyleDesigner.ComputedStyle.BorderColor.Default;
			}
			set
			{
				if(StyleDesigner.ComputedStyle.BorderColor.Default == value)
					return;

				StyleDesigner.BorderColor = new BorderColorDesigner(value);
				RaiseComponentChanged();
			}
		}

		[ShadowProperty(ResourceKey.PropertyBorderWidth, ResourceKey.PropertyBorderWidthDescription)]
		[Category("Appearance")]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(LengthExpressionInfoConverter))]
		public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo BorderWidth
		{
			get
			{
				return StyleDesigner.ComputedStyle.BorderWidth.Default;
			}
			set
			{
				if(StyleDesigner.ComputedStyle.BorderWidth.Default == value)
					return;

				StyleDesigner.BorderWidth = new BorderWidthDesigner(value);
				RaiseComponentChanged();
			}
		}

		[ShadowProperty(ResourceKey.PropertyBorderStyle, ResourceKey.PropertyBorderStyleDescription)]
		[Category("Appearance")]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		[ExpressionBaseType(typeof(Tools.Enums.BorderStyle))]
		public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo BorderStyle
		{
			get
			{
				return StyleDesigner.ComputedStyle.BorderStyle.Default;
			}
			set
			{
				if(StyleDesigner.ComputedStyle.BorderStyle.Default == value)
					return;

				StyleDesigner.BorderStyle = new BorderStyleDesigner(value);
				RaiseComponentChanged();
			}
		}

		#endregion Border group

		#endregion Properties
	}

	#endregion LegendAreaDescriptor

	#region PlotAreaDescriptor

    internal sealed class PlotAreaDescriptor : StyledPartDescriptor
	{
		private Styles[] _stylesArray;

		/// <summary>
		/// Only the background settings are styled directly on the plot area. Border settings are
		/// exposed through the border properties below.
		/// </summary>
		private static readonly Styles[] PlotAreaStyles = {
				Styles.BackgroundColor,
				Styles.BackgroundGradientEndColor,
				Styles.BackgroundGradientType
													  };

		/// <summary>
		/// Kinds used by the separate series-line style designer.
		/// </summary>
		private static readonly Styles[] SeriesLineStyles = {
			Styles.BorderColor,
			Styles.BorderStyle,
			Styles.BorderWidth
													  };

		protected override Styles[] StyleProperties
		{
			get
			{
				return _stylesArray;
			}
		}

		protected override void InitActionList()
		{
			ActionLists.Add(new AreaActionList(this));
		}

		internal override void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
		{
			base.Initialize(chartDesigner, partType, numberGliph);
			_stylesArray = PlotAreaStyles;
			_realPart = Chart.PlotArea;
		}

		/// <summary>
		/// Keeps the three series-line properties only when the chart type is Bar or has the value
		/// 0, and the subtype has the value 0 or is PercentStacked. For example, Bar with
		/// PercentStacked shows them, while any other type has them removed by name.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			PropertyDescriptorCollection properties = base.GetProperties(attributes);
			if(((Chart.Type == ChartType.Bar)||((int)Chart.Type == 0)) &&
				(((int)Chart.Subtype == 0 || Chart.Subtype == ChartSubtype.PercentStacked)))
			{
				return properties;
			}

			return Utils.ExcludeByName(properties, new[] { "SeriesLineColor", "SeriesLineWidth", "SeriesLineStyle" });
		}

		#region Properties

		#region Series line properties

		private PropertyInfo _seriesLineStyleProperty;

		/// <summary>
		/// Looks up "SeriesLineStyle" on the runtime type of the plot area and caches it after the
		/// first lookup.
		/// </summary>
		private PropertyInfo SeriesLineStylePropertyInfo
		{
			get
			{
				if(_seriesLineStyleProperty == null)
				{
					_seriesLineStyleProperty = _realPart.GetType().GetProperty("SeriesLineStyle");
				}
				return _seriesLineStyleProperty;
			}
		}

		/// <summary>
		/// Setting a different Style also clears the cached series-line designer, so the next
		/// access rebuilds it around the new Style.
		/// </summary>
		public Style StyleForSeriesLine
		{
			get
			{
				return (Style)SeriesLineStylePropertyInfo.GetValue(_realPart, null);
			}
			set
			{
				if(StyleForSeriesLine == value)
					return;

				using(new ComponentUpdate(Designer.Component))
				{
					SeriesLineStylePropertyInfo.SetValue(_realPart, value, null);
					_seriesLineStyleDesigner = null;
					RaiseComponentChanged();
				}
			}
		}

		#region Child styledesigner

		private StyleDesigner _seriesLineStyleDesigner;

		public StyleDesigner SeriesLineStyleDesigner
		{
			get
			{
				EnsureSeriesLineStyleDesignerInitialized();
				return _seriesLineStyleDesigner;
			}
		}

		/// <summary>
		/// Built from the series line Style on first access, again after a new Style is assigned, and limited to
		/// border colour, style and width.
		/// </summary>
		private void EnsureSeriesLineStyleDesignerInitialized()
		{
			if(_seriesLineStyleDesigner != null)
				return;

			// The field is assigned before registration because RegisterSeriesLineStyles reads the
			// SeriesLineStyleDesigner getter, which calls back here and now returns at once.
			_seriesLineStyleDesigner = new StyleDesigner(StyleForSeriesLine, Chart, SeriesLineStyles ?? new Styles[0]);
			RegisterSeriesLineStyles(this);
		}

		/// <summary>
		/// Sites the series-line designer under the given owner and copies its property descriptors
		/// onto this descriptor.
		/// </summary>
		protected void RegisterSeriesLineStyles(IComponent owner)
		{
			if(SeriesLineStyleDesigner == null)
			{
				Trace.TraceError("Unable to resolve StyleDesigner");
				return;
			}

			SeriesLineStyleDesigner.Site = new ItemSite(owner, SeriesLineStyleDesigner, string.Empty);

			if(SeriesLineStyles == null)
				return;

			GrabSeriesLineProperties(SeriesLineStyleDesigner);
		}

		/// <summary>
		/// Adds every property descriptor of the item to this descriptor as foreign properties.
		/// </summary>
		private void GrabSeriesLineProperties<T>(T item) where T : ItemDesignerBase
		{
			var properties = item.GetProperties().OfType<PropertyDescriptor>();
			AddForeignProperties(item, properties);
		}

		#endregion Child styledesigner

		/// <summary>
		/// The three series-line properties work like the border properties but go through
		/// SeriesLineStyleDesigner, so they change the series-line Style rather than the plot
		/// area's own Style.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertySeriesLineColor, ResourceKey.PropertySeriesLineColorDescription)]
		[Category("Appearance")]
		[Editor(typeof(ColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(ColorExpressionInfoConverter))]
		public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo SeriesLineColor
		{
			get
			{
				return SeriesLineStyleDesigner.ComputedStyle.BorderColor.Default;
			}
			set
			{
				if(SeriesLineStyleDesigner.ComputedStyle.BorderColor.Default == value)
					return;

				SeriesLineStyleDesigner.BorderColor = new BorderColorDesigner(value);
				RaiseComponentChanged();
			}
		}

		[ShadowProperty(ResourceKey.PropertySeriesLineWidth, ResourceKey.PropertySeriesLineWidthDescription)]
		[Category("Appearance")]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(LengthExpressionInfoConverter))]
		public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo SeriesLineWidth
		{
			get
			{
				return SeriesLineStyleDesigner.ComputedStyle.BorderWidth.Default;
			}
			set
			{
				if(SeriesLineStyleDesigner.ComputedStyle.BorderWidth.Default == value)
					return;

				SeriesLineStyleDesigner.BorderWidth = new BorderWidthDesigner(value);
				RaiseComponentChanged();
			}
		}

		[ShadowProperty(ResourceKey.PropertySeriesLineStyle, ResourceKey.PropertySeriesLineStyleDescription)]
		[Category("Appearance")]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		[ExpressionBaseType(typeof(Tools.Enums.BorderStyle))]
		public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo SeriesLineStyle
		{
			get
			{
				return SeriesLineStyleDesigner.ComputedStyle.BorderStyle.Default;
			}
			set
			{
				if(SeriesLineStyleDesigner.ComputedStyle.BorderStyle.Default == value)
					return;

				SeriesLineStyleDesigner.BorderStyle = new BorderStyleDesigner(value);
				RaiseComponentChanged();
			}
		}

		#endregion Series line properties

		#region Border group

		/// <summary>
		/// Plot-area border properties: the default value comes from the main style designer's
		/// computed style, and a new value is stored as a single-value border designer before a
		/// change is raised.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyBorderColor, ResourceKey.PropertyBorderColorDescription)]
		[Category("Appearance")]
		[Editor(typeof(ColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(ColorExpressionInfoConverter))]
		GrapeCity.Enterprise.Data.Expressions.ExpressionInfo BorderColor
		{
			get
			{
				return StyleDesigner.ComputedStyle.BorderColor.Default;
			}
			set
			{
				if(StyleDesigner.ComputedStyle.BorderColor.Default == value)
					return;

				StyleDesigner.BorderColor = new BorderColorDesigner(value);
				RaiseComponentChanged();
			}
		}

		[ShadowProperty(ResourceKey.PropertyBorderWidth, ResourceKey.PropertyBorderWidthDescription)]
		[Category("Appearance")]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(LengthExpressionInfoConverter))]
		public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo BorderWidth
		{
			get
			{
				return StyleDesigner.ComputedStyle.BorderWidth.Default;
			}
			set
			{
				if(StyleDesigner.ComputedStyle.BorderWidth.Default == value)
					return;

				StyleDesigner.BorderWidth = new BorderWidthDesigner(value);
				RaiseComponentChanged();
			}
		}

		[ShadowProperty(ResourceKey.PropertyBorderStyle, ResourceKey.PropertyBorderStyleDescription)]
		[Category("Appearance")]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		[ExpressionBaseType(typeof(Tools.Enums.BorderStyle))]
		public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo BorderStyle
		{
			get
			{
				return StyleDesigner.ComputedStyle.BorderStyle.Default;
			}
			set
			{
				if(StyleDesigner.ComputedStyle.BorderStyle.Default == value)
					return;

				StyleDesigner.BorderStyle = new BorderStyleDesigner(value);
				RaiseComponentChanged();
			}
		}

		#endregion Border group

		#endregion Properties
	}

	#endregion PlotAreaDescriptor

	#endregion Descriptors

	#endregion Descriptor
}
