/*
 * Builds the design-time property model for a map polygon layer. The layer designer wraps a
 * MapPolygonLayer, creates designers for its center-point and polygon rules and templates, and
 * registers them as property descriptors under the Appearance or Spatial categories. CreateWizard
 * builds the smart-panel steps, attaching each page to the polygon template, its rules, its action
 * or its style. The nested PolygonDesigner stands for a single MapPolygon: it exposes the
 * polygon's custom-template flags and adds or removes per-polygon template properties as those
 * flags change. PolygonsCollection pairs the layer's MapPolygons with PolygonDesigner instances
 * that share the layer and its field definitions.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.CommonPages;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.LayerPages;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.DesignerFramework;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	[Editor(typeof(SmartPanelComponentEditor), typeof(ComponentEditor))]
	internal sealed class PolygonLayerDesigner : VectorLayerDesigner
	{
		private PolygonLayerSpatialDataDesigner _spatialData;

		public PolygonLayerDesigner(MapPolygonLayer layer, PageReportModel.Map map) : base(layer, map)
		{
			CenterPointRules = new PointRulesDesigner(layer.MapCenterPointRules);
			PolygonRules = new PolygonRulesDesigner(layer.MapPolygonRules);
			var centerPointRulesDescriptor = this.AddProperty(this, x => x.CenterPointRules, Categories.Appearance);
			var polygonRulesDescriptor = this.AddProperty(this, x => x.PolygonRules, Categories.Appearance);
			PolygonTemplate = new PolygonTemplateDesigner(layer.MapPolygonTemplate);
			CenterPointTemplate = new MarkerTemplateDesigner(layer.MapCenterPointTemplate);
			this.AddProperty(this, x => x.PolygonTemplate, Categories.Appearance);
			this.AddProperty(this, x => x.CenterPointTemplate, Categories.Appearance);
			this.AddProperty(this, x => x.SpatialData, Categories.Spatial);
			// CenterPoint must be built after CenterPointTemplate and CenterPointRules are
			// assigned, because its constructor receives both; moving it above them would pass
			// nulls.
			CenterPoint = new CenterPointDesigner(this, CenterPointTemplate, CenterPointRules);
			// The property is registered but marked non-browsable, so it stays hidden from
			// property browsing.
			this.AddProperty(this, x => x.CenterPoint, new BrowsableAttribute(false));
		}

		[Browsable(false)]
		public new MapPolygonLayer Component => (MapPolygonLayer)base.Component;

		/// <summary>
		/// The cast always succeeds because the SpatialData override below only ever creates a
		/// PolygonLayerSpatialDataDesigner.
		/// </summary>
		public PolygonLayerSpatialDataDesigner PolygonSpatialData => (PolygonLayerSpatialDataDesigner)SpatialData;
		public PointRulesDesigner CenterPointRules { get; private set; }
		public PolygonRulesDesigner PolygonRules { get; private set; }
		public CenterPointDesigner CenterPoint { get; private set; }
		/// <summary>
		/// The designer is created on first access and cached in _spatialData, so every later read
		/// returns the same instance.
		/// </summary>
		public sealed override SpatialDataDesigner SpatialData => _spatialData ??= new PolygonLayerSpatialDataDesigner(this);
		public MarkerTemplateDesigner CenterPointTemplate { get; private set; }
		public PolygonTemplateDesigner PolygonTemplate { get; private set; }

		public override IWizardNavigator CreateWizard()
		{
			// All seven steps share the polygon layer caption and are added in this order:
			// general, color rule, visibility, navigation, appearance, font and data output.
			string caption = MapSmartPanel.PolygonLayerPanelCaption;
			var group = new WizardGroup(null, null, Site);
			group.AddStep(new SmartPanel.PolygonLayerPages.GeneralPage(Site).Attach(PolygonTemplate, forDesign: true), caption, MapSmartPanel.StepGeneral, MapSmartPanel.General_16);
			// The color rule page edits PolygonRules.ColorRule, not the center-point rules.
			group.AddStep(new ColorRulePage(Site).Attach(PolygonRules.ColorRule, forDesign: true), caption, MapSmartPanel.StepColorRule, MapSmartPanel.ColorRule_16);
			group.AddStep(new VisibilityPage(Site, this), caption, MapSmartPanel.StepVisibility, MapSmartPanel.Visibility_16);
			group.AddStep(new NavigationPage(Site).Attach(PolygonTemplate.Action, forDesign: true), caption, MapSmartPanel.StepNavigation, MapSmartPanel.Navigation_16);
			group.AddStep(new AppearancePage(Site).Attach(PolygonTemplate, forDesign: true), caption, MapSmartPanel.StepAppearance, MapSmartPanel.Appearance_16);
			group.AddStep(new FontPage(Site).Attach(PolygonTemplate.Style, forDesign: true), caption, MapSmartPanel.StepFont, MapSmartPanel.Font_16);
			group.AddStep(new DataOutputPage(Site, DataOutputOptions.HasAuto | DataOutputOptions.HasElementLabel).Attach(PolygonTemplate, forDesign:true), caption, MapSmartPanel.StepDataOutput, MapSmartPanel.DataOutput_16);
			return group;
		}

		internal sealed class PolygonDesigner : SpatialElementDesigner, IItemDesigner<MapPolygon>
		{
			private readonly MapPolygonLayer _layer;

			public PolygonDesigner(PolygonLayerDesigner layerDesigner, MapPolygon polygon, MapFieldDefinitionCollection fieldDefinitions) : base(layerDesigner, polygon, fieldDefinitions)
			{
				// The layer component is stored so the dependency callbacks below can clone the
				// layer's templates.
				_layer = layerDesigner.Component;
				Component = polygon;
				this.AddProperty(this, x => x.Name, new BrowsableAttribute(false));
				var polygonTemplateDescr = this.AddProperty(this, x => x.UseCustomPolygonTemplate, Categories.Appearance);
				var centerTemplateDescr = this.AddProperty(this, x => x.UseCustomCenterPointTemplate, Categories.Appearance);
				RegisterDependencyProperty(
					polygonTemplateDescr,
					() =>
					{
						// When the flag evaluates to true and the polygon has no template of its
						// own yet, it starts from a clone of the layer's template. An existing
						// template is kept, because turning the flag off only removes the
						// descriptor and does not clear Component.MapPolygonTemplate.
						if (EvaluateToBool(UseCustomPolygonTemplate))
						{
							if (Component.MapPolygonTemplate == null)
							{
								Component.MapPolygonTemplate = (MapPolygonTemplate)_layer.MapPolygonTemplate.Clone();
							}
							PolygonTemplate = new PolygonTemplateDesigner(Component.MapPolygonTemplate);
							this.AddProperty(this, x => x.PolygonTemplate, Categories.Appearance);
						}
						else
						{
							RemoveProperty(nameof(PolygonTemplate));
						}
					});
				RegisterDependencyProperty(
					centerTemplateDescr,
					() =>
					{
						// Follows the same rule as the polygon template, applied to the
						// center-point marker template.
						if (EvaluateToBool(UseCustomCenterPointTemplate))
						{
							if (Component.MapCenterPointTemplate == null)
							{
								Component.MapCenterPointTemplate = (MapMarkerTemplate)_layer.MapCenterPointTemplate.Clone();
							}
							CenterPointTemplate = new MarkerTemplateDesigner(Component.MapCenterPointTemplate);
							this.AddProperty(this, x => x.CenterPointTemplate, Categories.Appearance);
						}
						else
						{
							RemoveProperty(nameof(CenterPointTemplate));
						}
					});
				// This call comes after both callbacks are registered, so the polygon's current
				// flag values are reflected in its initial properties.
				InvalidateDependencyProperties();
			}

			public PolygonTemplateDesigner PolygonTemplate { get; private set; }

			[ExpressionBaseType(typeof(bool))]
			[DefaultValue(typeof(ExpressionInfo), "False")]
			public ExpressionInfo UseCustomPolygonTemplate
			{
				get => Component.UseCustomPolygonTemplate;
				set => Component.UseCustomPolygonTemplate = value;
			}

			public MarkerTemplateDesigner CenterPointTemplate { get; private set; }

			[ExpressionBaseType(typeof(bool))]
			[DefaultValue(typeof(ExpressionInfo), "False")]
			public ExpressionInfo UseCustomCenterPointTemplate
			{
				get => Component.UseCustomCenterPointTemplate;
				set => Component.UseCustomCenterPointTemplate = value;
			}

			[Browsable(false)]
			public new MapPolygon Component { get; private set; }

			[Browsable(false)]
			public new string Name => "MapPolygon";
		}

		internal sealed class PolygonsCollection : DesignCollection<MapPolygon, PolygonDesigner>
		{
			private PolygonLayerDesigner _layer;
			private MapFieldDefinitionCollection _fieldDefinitions;

			/// <summary>
			/// The private constructor forces callers through New, which sets the layer and field
			/// definitions that CreateDesigner passes to each PolygonDesigner.
			/// </summary>
			private PolygonsCollection() { }

			public static PolygonsCollection New(PolygonLayerDesigner layer, MapFieldDefinitionCollection fieldDefinitions)
			{
				var result = new PolygonsCollection
				{
					_layer = layer,
					_fieldDefinitions = fieldDefinitions
				};
				// The fields are assigned in the initializer above, so they are already set when
				// Initialize binds the layer's MapPolygons.
				result.Initialize(layer.Component.MapPolygons);
				return result;
			}

			/// <summary>
			/// The requested type is ignored, and a plain MapPolygon is always created.
			/// </summary>
			protected override MapPolygon CreateItem(Type type) => new MapPolygon();

			public override PolygonDesigner CreateDesigner(MapPolygon item) => new PolygonDesigner(_layer, item, _fieldDefinitions);
		}
	}
}
