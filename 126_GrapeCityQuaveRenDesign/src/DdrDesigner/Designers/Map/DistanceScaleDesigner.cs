/*
 * Designs a map distance scale: registers its scale colors and a border, background, shadow and
 * font style set. It offers a five-page wizard covering general, appearance, font, visibility and
 * navigation settings. Unlike the color scale, it passes its own SizeDesigner to the base
 * constructor instead of null.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.CommonPages;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.DistanceScalePages;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.SubitemPages;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class DistanceScaleDesigner : DockableSubItemDesigner, IWizardProvider
	{
		public DistanceScaleDesigner(MapDistanceScale scale) :
			base(scale, new SizeDesigner(scale, false))
		{
			ScaleColorProperty = AddProperty(scale, m => m.ScaleColor, Categories.Appearance);
			ScaleBorderColorProperty = AddProperty(scale, m => m.ScaleBorderColor, Categories.Appearance);
			Style.SetBordersNotExpandableTypeConverters();
			RegisterStyles(this, Style, Styles.BorderStyle, Styles.BorderWidth, Styles.BorderColor, Styles.BackgroundColor, Styles.BackgroundGradientType, Styles.BackgroundGradientEndColor, Styles.ShadowOffset, Styles.Font, Styles.TextDecoration, Styles.Color);

			// Action is created by the DockableSubItemDesigner constructor, which runs before this
			// body, so it can be titled here.
			Action.SmartPanelTitle = MapSmartPanel.MapDistanceScalePagesTitle;
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Many classes used in the method")]
		public IWizardNavigator CreateWizard()
		{
			string wizardTitle = MapSmartPanel.MapDistanceScalePagesTitle;
			var wizard = new WizardGroup(null, null, Site);

			DesignerActionPage page = new GeneralPage(Site).Attach(this);
			wizard.AddStep(page,
				wizardTitle,
				MapSmartPanel.StepGeneral,
				MapSmartPanel.General_16);

			page = new AppearancePage(Site).Attach(this);
			wizard.AddStep(page,
				wizardTitle,
				MapSmartPanel.StepAppearance,
				MapSmartPanel.Appearance_16);

			page = new FontPage(Site).Attach(Style);
			wizard.AddStep(page,
				wizardTitle,
				MapSmartPanel.StepFont,
				MapSmartPanel.Font_16);

			page = new VisibilityPage(Site).Attach(this);
			wizard.AddStep(page,
				wizardTitle,
				MapSmartPanel.StepVisibility,
				MapSmartPanel.Visibility_16);

			page = new NavigationPage(Site).Attach(Action);
			wizard.AddStep(page,
				wizardTitle,
				MapSmartPanel.StepNavigation,
				MapSmartPanel.Navigation_16);

			return wizard;
		}

		public readonly PropertyDescriptor ScaleColorProperty;

		public readonly PropertyDescriptor ScaleBorderColorProperty;
	}
}
