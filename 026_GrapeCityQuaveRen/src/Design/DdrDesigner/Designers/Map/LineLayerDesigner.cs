/*
 * Provides the design-time editing surface for a map line layer and the lines it contains.
 * LineLayerDesigner builds on VectorLayerDesigner, wrapping the layer's line rules and its shared
 * line template in sub-designers and exposing them beside a line-specific spatial data designer.
 * Each MapLine gets a LineDesigner that can switch the line to a template of its own, seeded by
 * copying the layer template. LinesCollection pairs the layer's MapLines with LineDesigners, and
 * CreateWizard assembles the panel steps, most of which edit the layer-wide template.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.CommonPages;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.MapLineLayerPages;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.LayerPages;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using WizardGroup = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.WizardGroup;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	[Editor(typeof(SmartPanelComponentEditor), typeof(ComponentEditor))]
	internal sealed class LineLayerDesigner : VectorLayerDesigner
	{
		public LineLayerDesigner(MapLineLayer layer, PageReportModel.Map map) : base(layer, map)
		{
			LineRules = new LineRulesDesigner(layer.MapLineRules);
			AddProperty(this, x => x.LineRules, Categories.Appearance);

			LineTemplate = new LineTemplateDesigner(layer.MapLineTemplate);
			AddProperty(this, t => t.LineTemplate, Categories.Appearance);

			AddProperty(this, x => x.SpatialData, Categories.Spatial);
		}

		[Browsable(false)]
		public new MapLineLayer Component => (MapLineLayer)base.Component;

		public LineRulesDesigner LineRules { get; private set; }
		/// <summary>
		/// The cast cannot fail: _spatialData is only ever assigned a LineLayerSpatialDataDesigner,
		/// in the getter below.
		/// </summary>
		public LineLayerSpatialDataDesigner LineSpatialData => (LineLayerSpatialDataDesigner)SpatialData;
		public LineTemplateDesigner LineTemplate { get; private set; }

		SpatialDataDesigner _spatialData;
		/// <summary>
		/// The designer is created on first read rather than in the constructor, so the getter
		/// returns a valid designer whenever it is first called, even before this constructor's
		/// body runs.
		/// </summary>
		public override SpatialDataDesigner SpatialData => _spatialData ?? (_spatialData = new LineLayerSpatialDataDesigner(this));

		internal sealed class LineDesigner : SpatialElementDesigner, IItemDesigner<MapLine>
		{
			private readonly MapLineLayer _layer;

			public LineDesigner(LineLayerDesigner layerDesigner, MapLine line, MapFieldDefinitionCollection fieldDefinitions) : base(layerDesigner, line, fieldDefinitions)
			{
				// The layer model is captured so that a line enabling its own template can copy
				// the layer's template.
				_layer = layerDesigner.Component;

				Component = line;
				// Name is hidden from the grid and always returns the fixed text MapLine.
				AddProperty(this, x => x.Name).SetVisibility(false);
				var pdUseCustomLineTemplate = AddProperty(this, x => x.UseCustomLineTemplate, Categories.Appearance);
				// The callback keys off UseCustomLineTemplate. When it evaluates to true, a line
				// without a template receives a clone of the layer's, so its settings start from
				// the layer; an existing custom template is kept and rewrapped. When it is false,
				// only the LineTemplate property is removed: Component.MapLineTemplate stays set,
				// so turning the option back on restores the earlier custom settings.
				RegisterDependencyProperty(pdUseCustomLineTemplate, delegate
				{
					if (SpatialElementDesigner.EvaluateToBool(UseCustomLineTemplate))
					{
						if (Component.MapLineTemplate == null)
						{
							Component.MapLineTemplate = (MapLineTemplate)_layer.MapLineTemplate.Clone();
						}

						LineTemplate = new LineTemplateDesigner(Component.MapLineTemplate);
						AddProperty(this, t => t.LineTemplate, Categories.Appearance);
					}
					else
					{
						RemoveProperty("LineTemplate");
					}
				});
				// This is called after the dependency is registered, because whether LineTemplate
				// is shown depends on the value the line already holds.
				InvalidateDependencyProperties();
			}

			public LineTemplateDesigner LineTemplate { get; private set; }

			[ExpressionBaseType(typeof(bool))]
			[DefaultValue(typeof(ExpressionInfo), "False")]
			public ExpressionInfo UseCustomLineTemplate
			{
				get => Component.UseCustomLineTemplate;
				set => Component.UseCustomLineTemplate = value;
			}

			[Browsable(false)]
			public MapLine Component { get; private set; }
			[Browsable(false)]
			public string Name => "MapLine";
		}

		internal sealed class LinesCollection : DesignCollection<MapLine, LineDesigner>
		{
			private LinesCollection()
			{
			}

			/// <summary>
			/// This is the only way to build the collection: both fields are set in the initializer
			/// before Initialize runs, since CreateDesigner passes them to each LineDesigner.
			/// </summary>
			public static LinesCollection New(LineLayerDesigner layer, MapFieldDefinitionCollection fieldDefinitions)
			{
				var col = new LinesCollection { _layer = layer, _fieldDefinitions = fieldDefinitions };
				col.Initialize(layer.Component.MapLines);
				return col;
			}

			protected override MapLine CreateItem(Type type)
			{
				return new MapLine();
			}

			LineLayerDesigner _layer;
			MapFieldDefinitionCollection _fieldDefinitions;
			public override LineDesigner CreateDesigner(MapLine item)
			{
				return new LineDesigner(_layer, item, _fieldDefinitions);
			}
		}

		/// <summary>
		/// The visibility and size rule pages bind to the layer designer and the color rule page
		/// binds to LineRules; every other page edits the layer's LineTemplate or its Style or
		/// Action. Steps are added in this order: General, Color rule, Size rule, Visibility,
		/// Navigation, Appearance, Font, Data output. The size rule page receives line-width
		/// captions for its default, custom, minimum and maximum options.
		/// </summary>
		public override IWizardNavigator CreateWizard()
		{
			string wizardTitle = MapSmartPanel.LineLayerPanelCaption;

			DesignerActionPage generalPage = new Designers.Map.SmartPanel.MapLineLayerPages.GeneralPage(Site).Attach(LineTemplate);
			DesignerActionPage appearancePage = new Designers.Map.SmartPanel.MapLineLayerPages.AppearancePage(Site).Attach(LineTemplate);	
			DesignerActionPage fontPage = new GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.CommonPages.FontPage(Site).Attach(LineTemplate.Style);
			DesignerActionPage visibilityPage = new Designers.Map.SmartPanel.LayerPages.VisibilityPage(Site).Attach(this);	
			DesignerActionPage navigationPage = new GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.CommonPages.NavigationPage(Site).Attach(LineTemplate.Action);
			DesignerActionPage dataOutputPage = new DataOutputPage(Site, DataOutputOptions.HasAuto | DataOutputOptions.HasElementLabel).Attach(LineTemplate);

			WizardGroup wizard = new WizardGroup(null, null, Site);

			wizard.AddStep(generalPage, wizardTitle, MapSmartPanel.StepGeneral, MapSmartPanel.General_16);
			wizard.AddStep(new Designers.Map.SmartPanel.LayerPages.ColorRulePage(Site).Attach(LineRules.ColorRule), wizardTitle, MapSmartPanel.StepColorRule, MapSmartPanel.ColorRule_16);
			wizard.AddStep(new Designers.Map.SmartPanel.LayerPages.SizeRulePage(Site, MapSmartPanel.LineLayerSizeRuleUseDefaultLabel, MapSmartPanel.LineLayerSizeRuleUseCustomLabel,
				MapSmartPanel.LineLayerSizeRuleMinimumWidthLabel, MapSmartPanel.LineLayerSizeRuleMaximumWidthLabel).Attach(this),
				wizardTitle, MapSmartPanel.StepSizeRule, MapSmartPanel.SizeRule_16);
			wizard.AddStep(visibilityPage, wizardTitle, MapSmartPanel.StepVisibility, MapSmartPanel.Visibility_16);
			wizard.AddStep(navigationPage, wizardTitle, MapSmartPanel.StepNavigation, MapSmartPanel.Navigation_16);
			wizard.AddStep(appearancePage, wizardTitle, MapSmartPanel.StepAppearance, MapSmartPanel.Appearance_16);
			wizard.AddStep(fontPage, wizardTitle, MapSmartPanel.StepFont, MapSmartPanel.Font_16);
			wizard.AddStep(dataOutputPage, wizardTitle, MapSmartPanel.StepDataOutput, MapSmartPanel.DataOutput_16);

			return wizard;
		}
	}
}
