/*
 * Builds the design-time property model for a map polygon layer and for each polygon in it. The
 * layer designer wraps the layer's rules and templates in child designers and registers them as
 * Appearance or Spatial properties. It then builds a hidden center-point designer from the
 * center-point template and rules. PolygonsCollection creates a PolygonDesigner per polygon, which
 * can switch to its own template copies when its UseCustom flags evaluate to true. CreateWizard
 * puts together the smart panel steps, most of them bound to the layer's polygon template.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq.Expressions;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.LayerPages;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.PolygonLayerPages;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.CommonPages;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using WizardGroup = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.WizardGroup;
using MapSmartPanelRes = GrapeCity.QuaveRen.Design.Resources.MapSmartPanel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	using VisibilityPage = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.LayerPages.VisibilityPage;
	[Editor(typeof(SmartPanelComponentEditor), typeof(ComponentEditor))]
	internal sealed class PolygonLayerDesigner : VectorLayerDesigner
	{
		public PolygonLayerDesigner(MapPolygonLayer layer, PageReportModel.Map map)
			: base(layer, map)
		{
			CenterPointRules = new PointRulesDesigner(layer.MapCenterPointRules);
			PolygonRules = new PolygonRulesDesigner(layer.MapPolygonRules);
			AddProperty(this, x => x.CenterPointRules, Categories.Appearance);
			AddProperty(this, x => x.PolygonRules, Categories.Appearance);

			PolygonTemplate = new PolygonTemplateDesigner(layer.MapPolygonTemplate);
			CenterPointTemplate = new MarkerTemplateDesigner(layer.MapCenterPointTemplate);
			AddProperty(this, x => x.PolygonTemplate, Categories.Appearance);

			AddProperty(this, x => x.CenterPointTemplate, Categories.Appearance);
			AddProperty(this, x => x.SpatialData, Categories.Spatial);
			// Must run after CenterPointTemplate and CenterPointRules are assigned, because both
			// are passed in here; moving it earlier would pass nulls.
			CenterPoint = new CenterPointDesigner(this, CenterPointTemplate, CenterPointRules);
			// Registered but hidden from the property grid by BrowsableAttribute(false).
			AddProperty(this, x => x.CenterPoint, new BrowsableAttribute(false));
		}
		[Browsable(false)]
		public new MapPolygonLayer Component => (MapPolygonLayer)base.Component;

		public PolygonLayerSpatialDataDesigner PolygonSpatialData => (PolygonLayerSpatialDataDesigner)SpatialData;

		public PointRulesDesigner CenterPointRules { get; private set; }

		public PolygonRulesDesigner PolygonRules { get; private set; }

		public CenterPointDesigner CenterPoint { get; private set; }

		private PolygonLayerSpatialDataDesigner _spatialData;
		/// <summary>
		/// Created on first read and then cached in _spatialData; the cast in PolygonSpatialData
		/// depends on this override always producing a PolygonLayerSpatialDataDesigner.
		/// </summary>
		public override SpatialDataDesigner SpatialData => _spatialData ?? (_spatialData = new PolygonLayerSpatialDataDesigner(this));

		public MarkerTemplateDesigner CenterPointTemplate { get; private set; }

		public PolygonTemplateDesigner PolygonTemplate { get; private set; }

		internal sealed class PolygonDesigner : SpatialElementDesigner, IItemDesigner<MapPolygon>
		{
			/// <summary>
			/// The layer model, used as the source when a polygon first needs its own template.
			/// </summary>
			private readonly MapPolygonLayer _layer;

			public PolygonDesigner(PolygonLayerDesigner layerDesigner, MapPolygon polygon, MapFieldDefinitionCollection fieldDefinitions)
				: base(layerDesigner, polygon, fieldDefinitions)
			{
				_layer = layerDesigner.Component;
				Component = polygon;

				// Hidden from the grid; the value is the fixed string "MapPolygon".
				AddProperty(this, x => x.Name, new BrowsableAttribute(false));


				var usePolygonTemplateProp = AddProperty(this, x => x.UseCustomPolygonTemplate, Categories.Appearance);
				var useCenterPointTemplateProp = AddProperty(this, x => x.UseCustomCenterPointTemplate, Categories.Appearance);

				RegisterDependencyProperty(usePolygonTemplateProp, () =>
				{
					// The flag is an expression defaulting to "False", so it is evaluated to a
					// bool rather than read directly.
					if (EvaluateToBool(UseCustomPolygonTemplate))
					{
						// A template that already exists is kept: if the flag goes true, then
						// false (only the property is removed), then true again, earlier
						// per-polygon edits come back instead of being reseeded from the layer.
						if (Component.MapPolygonTemplate == null)
						{
							Component.MapPolygonTemplate = (MapPolygonTemplate)_layer.MapPolygonTemplate.Clone();
						}
						PolygonTemplate = new PolygonTemplateDesigner(Component.MapPolygonTemplate);
						AddProperty(this, x => x.PolygonTemplate, Categories.Appearance);
					}
					else
					{
						RemoveProperty(nameof(PolygonTemplate));
					}
				});

				RegisterDependencyProperty(useCenterPointTemplateProp, () =>
				{
					if (EvaluateToBool(UseCustomCenterPointTemplate))
					{
						if (Component.MapCenterPointTemplate == null)
						{
							Component.MapCenterPointTemplate = (MapMarkerTemplate)_layer.MapCenterPointTemplate.Clone();
						}
						CenterPointTemplate = new MarkerTemplateDesigner(Component.MapCenterPointTemplate);
						AddProperty(this, x => x.CenterPointTemplate, Categories.Appearance);
					}
					else
					{
						RemoveProperty(nameof(CenterPointTemplate));
					}
				});

				// Placed after both RegisterDependencyProperty calls so the invalidation covers
				// both dependencies.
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

			[DefaultValue(typeof(ExpressionInfo), "False")]
			[ExpressionBaseType(typeof(bool))]
			public ExpressionInfo UseCustomCenterPointTemplate
			{
				get => Component.UseCustomCenterPointTemplate;
				set => Component.UseCustomCenterPointTemplate = value;
			}

			[Browsable(false)]
			public MapPolygon Component { get; }

			[Browsable(false)]
			public string Name => "MapPolygon";
		}

		internal sealed class PolygonsCollection : DesignCollection<MapPolygon, PolygonDesigner>
		{
			private PolygonLayerDesigner _layer;
			private MapFieldDefinitionCollection _fieldDefinitions;
			/// <summary>
			/// Private so that instances come only from New, which sets the fields.
			/// </summary>
			private PolygonsCollection() { }
			public static PolygonsCollection New(PolygonLayerDesigner layer, MapFieldDefinitionCollection fieldDefinitions)
			{
				// The fields are set in the initializer before Initialize runs, so any
				// CreateDesigner call made from Initialize already has the layer and field
				// definitions.
				var designs = new PolygonsCollection { _layer = layer, _fieldDefinitions = fieldDefinitions };
				designs.Initialize(layer.Component.MapPolygons);
				return designs;
			}

			protected override MapPolygon CreateItem(Type type)
			{
				// The requested type is ignored; every new item is a plain MapPolygon.
				return new MapPolygon();
			}

			public override PolygonDesigner CreateDesigner(MapPolygon item)
			{
				return new PolygonDesigner(_layer, item, _fieldDefinitions);
			}
		}

		/// <summary>
		/// Steps appear in the order they are added: General, Color Rule, Visibility, Navigation,
		/// Appearance, Font, Data Output. Visibility binds to this layer designer and Color Rule
		/// binds to PolygonRules.ColorRule. The other steps bind to PolygonTemplate or its Action
		/// and Style parts, so center-point settings have no wizard step.
		/// </summary>
		public override IWizardNavigator CreateWizard()
		{
			var caption = MapSmartPanelRes.PolygonLayerPanelCaption;
			var wizardGroup = new WizardGroup(null, null, Site);
			wizardGroup.AddStep(new GeneralPage(Site).Attach(PolygonTemplate), caption, MapSmartPanelRes.StepGeneral, MapSmartPanelRes.General_16);
			wizardGroup.AddStep(new ColorRulePage(Site).Attach(PolygonRules.ColorRule), caption, MapSmartPanelRes.StepColorRule, MapSmartPanelRes.ColorRule_16);
			wizardGroup.AddStep(new VisibilityPage(Site).Attach(this), caption, MapSmartPanelRes.StepVisibility, MapSmartPanelRes.Visibility_16);
			wizardGroup.AddStep(new NavigationPage(Site).Attach(PolygonTemplate.Action), caption, MapSmartPanelRes.StepNavigation, MapSmartPanelRes.Navigation_16);
			wizardGroup.AddStep(new AppearancePage(Site).Attach(PolygonTemplate), caption, MapSmartPanelRes.StepAppearance, MapSmartPanelRes.Appearance_16);
			wizardGroup.AddStep(new FontPage(Site).Attach(PolygonTemplate.Style), caption, MapSmartPanelRes.StepFont, MapSmartPanelRes.Font_16);
			// The two DataOutputOptions flags are combined with a bitwise OR, giving the page both
			// the Auto choice and the element label choice.
			wizardGroup.AddStep(new DataOutputPage(Site, DataOutputOptions.HasAuto | DataOutputOptions.HasElementLabel).Attach(PolygonTemplate), caption, MapSmartPanelRes.StepDataOutput, MapSmartPanelRes.DataOutput_16);
			return wizardGroup;
		}
	}
}
