/*
 * Builds the step-by-step wizard that edits the center points of a polygon map layer. The
 * constructor rejects null arguments and stores the polygon layer designer, the center-point
 * marker template designer and the point rules designer. CreateWizard then binds eight pages to
 * these designers and places every step under one group title. Most pages bind to the template
 * designer or its Marker, Action and Style members. The size rule page binds to the layer
 * designer, and the marker and color rule pages draw on the rules designer.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.CommonPages;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.PointLayerPages;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.LayerPages;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class CenterPointDesigner : ItemDesignerBase, IWizardProvider
	{
		/// <summary>
		/// All three designers are required because CreateWizard dereferences each of them; passing
		/// null fails here rather than later while the wizard is being built.
		/// </summary>
		public CenterPointDesigner(PolygonLayerDesigner polygonLayerDesigner, MarkerTemplateDesigner centerPointTemplate, PointRulesDesigner centerPointRules)
		{
			if (polygonLayerDesigner == null)
				throw new ArgumentNullException("polygonLayerDesigner");
			if (centerPointTemplate == null)
				throw new ArgumentNullException("centerPointTemplate");
			if (centerPointRules == null)
				throw new ArgumentNullException("centerPointRules");
			LayerDesigner = polygonLayerDesigner;
			TemplateDesigner = centerPointTemplate;
			Rules = centerPointRules;
		}

		private PolygonLayerDesigner LayerDesigner { get; set; }
		private MarkerTemplateDesigner TemplateDesigner { get; set; }
		private PointRulesDesigner Rules { get; set; }

		/// <summary>
		/// Each call builds a new wizard group, and steps are registered in the order of the
		/// AddStep calls, General first and Data Output last.
		/// </summary>
		public IWizardNavigator CreateWizard()
		{
			// Every step shares this title, so all eight pages fall under one center-point group.
			var GroupName = Resources.MapSmartPanel.MapPolygonLayerCenterPointPageTitle;

			var wg = new WizardGroup(null, null, Site);

			var page = new GeneralPage(Site).Attach(TemplateDesigner, true);
			wg.AddStep(page, GroupName, Resources.MapSmartPanel.StepGeneral, Resources.MapSmartPanel.General_16);

			// The marker rule page takes both the template's marker and the rules' marker rule, so
			// it edits the two together rather than attaching to one designer.
			var page_2 = new MarkerRulePage(Site, TemplateDesigner.Marker, Rules.MarkerRule);
			wg.AddStep(page_2, GroupName, Resources.MapSmartPanel.StepMarkerRule, Resources.MapSmartPanel.MarkerRule_16);

			// Size rules are attached to the polygon layer designer, not the template, and use the
			// point-layer label texts for the default, custom, start and end size choices.
			var page_3 = new SizeRulePage(Site,
				Resources.MapSmartPanel.PointLayerSizeRuleUseDefaultLabel,
				Resources.MapSmartPanel.PointLayerSizeRuleUseCustomLabel,
				Resources.MapSmartPanel.PointLayerSizeRuleStartSizeLabel,
				Resources.MapSmartPanel.PointLayerSizeRuleEndSizeLabel).Attach(LayerDesigner, true);
			wg.AddStep(page_3, GroupName, Resources.MapSmartPanel.StepSizeRule, Resources.MapSmartPanel.SizeRule_16);

			var page_4 = new ColorRulePage(Site).Attach(Rules.ColorRule, true);
			wg.AddStep(page_4, GroupName, Resources.MapSmartPanel.StepColorRule, Resources.MapSmartPanel.ColorRule_16);

			var page_5 = new NavigationPage(Site).Attach(TemplateDesigner.Action, true);
			wg.AddStep(page_5, GroupName, Resources.MapSmartPanel.StepNavigation, Resources.MapSmartPanel.Navigation_16);

			var page_6 = new AppearancePage(Site).Attach(TemplateDesigner, true);
			wg.AddStep(page_6, GroupName, Resources.MapSmartPanel.StepAppearance, Resources.MapSmartPanel.Appearance_16);

			var page_7 = new FontPage(Site).Attach(TemplateDesigner.Style, true);
			wg.AddStep(page_7, GroupName, Resources.MapSmartPanel.StepFont, Resources.MapSmartPanel.Font_16);

			// The data output page is limited to the Auto and element-label options by the flags
			// passed here.
			var page_8 = new DataOutputPage(Site, DataOutputOptions.HasAuto | DataOutputOptions.HasElementLabel).Attach(TemplateDesigner, true);
			wg.AddStep(page_8, GroupName, Resources.MapSmartPanel.StepDataOutput, Resources.MapSmartPanel.General_16);
			return wg;
		}
	}
}
