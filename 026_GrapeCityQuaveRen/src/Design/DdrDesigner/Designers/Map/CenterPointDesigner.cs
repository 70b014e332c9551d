/*
 * Shows a polygon layer's center-point settings as a multi-step wizard. It brings together the
 * layer designer, the marker template designer and the point rules designer, all three required at
 * construction. CreateWizard adds eight pages in a fixed order under one shared title. Each page
 * is tied to whichever designer or sub-object holds its settings: general, appearance and data
 * output to the template; marker and color rules to the rules; size to the layer; navigation to
 * the template's action; font to the template's style.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.CommonPages;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.LayerPages;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class CenterPointDesigner : ItemDesignerBase, IWizardProvider
	{
		private PolygonLayerDesigner LayerDesigner { get; set; }
		private MarkerTemplateDesigner TemplateDesigner { get; set; }
		private PointRulesDesigner Rules { get; set; }

		public CenterPointDesigner(PolygonLayerDesigner polygonLayerDesigner, MarkerTemplateDesigner centerPointTemplate, PointRulesDesigner centerPointRules)
		{
			if (polygonLayerDesigner == null)
			{
				throw new ArgumentNullException(nameof(polygonLayerDesigner));
			}
			if (centerPointTemplate == null)
			{
				throw new ArgumentNullException(nameof(centerPointTemplate));
			}
			if (centerPointRules == null)
			{
				throw new ArgumentNullException(nameof(centerPointRules));
			}

			LayerDesigner = polygonLayerDesigner;
			TemplateDesigner = centerPointTemplate;
			Rules = centerPointRules;
		}

		public IWizardNavigator CreateWizard()
		{
			var title = MapSmartPanel.MapPolygonLayerCenterPointPageTitle;
			var group = new WizardGroup(null, null, Site);
			// The general page is the point layer's page, attached to the center-point marker
			// template.
			DesignerActionPage page = new SmartPanel.PointLayerPages.GeneralPage(Site).Attach(TemplateDesigner);
			group.AddStep(page, title, MapSmartPanel.StepGeneral, MapSmartPanel.General_16);
			// The marker rule page takes the marker and rule in its constructor instead of through
			// Attach.
			page = new MarkerRulePage(Site, TemplateDesigner.Marker, Rules.MarkerRule);
			group.AddStep(page, title, MapSmartPanel.StepMarkerRule, MapSmartPanel.MarkerRule_16);
			// Size rules are attached to the polygon layer designer, not the template, and use the
			// point layer's label texts.
			page = new SizeRulePage(
				Site,
				MapSmartPanel.PointLayerSizeRuleUseDefaultLabel,
				MapSmartPanel.PointLayerSizeRuleUseCustomLabel,
				MapSmartPanel.PointLayerSizeRuleStartSizeLabel,
				MapSmartPanel.PointLayerSizeRuleEndSizeLabel).Attach(LayerDesigner);
			group.AddStep(page, title, MapSmartPanel.StepSizeRule, MapSmartPanel.SizeRule_16);
			page = new ColorRulePage(Site).Attach(Rules.ColorRule);
			group.AddStep(page, title, MapSmartPanel.StepColorRule, MapSmartPanel.ColorRule_16);
			page = new NavigationPage(Site).Attach(TemplateDesigner.Action);
			group.AddStep(page, title, MapSmartPanel.StepNavigation, MapSmartPanel.Navigation_16);
			page = new AppearancePage(Site).Attach(TemplateDesigner);
			group.AddStep(page, title, MapSmartPanel.StepAppearance, MapSmartPanel.Appearance_16);
			page = new FontPage(Site).Attach(TemplateDesigner.Style);
			group.AddStep(page, title, MapSmartPanel.StepFont, MapSmartPanel.Font_16);
			// The data output page offers an automatic choice and the element label. This step
			// reuses the general icon.
			page = new DataOutputPage(
				Site,
				DataOutputOptions.HasAuto | DataOutputOptions.HasElementLabel).Attach(TemplateDesigner);
			group.AddStep(page, title, MapSmartPanel.StepDataOutput, MapSmartPanel.General_16);
			return group;
		}
	}
}
