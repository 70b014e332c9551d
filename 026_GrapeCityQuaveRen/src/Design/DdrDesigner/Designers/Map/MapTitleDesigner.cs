/*
 * Exposes a map title's settings to the property grid and to a smart-panel wizard. The constructor
 * adds Name plus appearance properties for shadow offset, text and angle, and registers six style
 * properties on the inherited Style. CreateWizard builds five pages and adds them to one wizard in
 * a fixed order. Every page but navigation is bound to this designer; navigation is bound to the
 * inherited Action.
 */
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.CommonPages;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.MapTitlePages;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Resources;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    using FontPage = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.MapTitlePages.FontPage;
    /// <summary>
    /// The attribute makes the smart-panel editor the component editor for this designer.
    /// </summary>
    [Editor(typeof(SmartPanelComponentEditor), typeof(ComponentEditor))]
    internal sealed class MapTitleDesigner : DockableSubItemDesigner, IItemDesigner<PageReportModel.MapTitle>, IWizardProvider
    {
        public MapTitleDesigner(PageReportModel.MapTitle title) : base(title)
        {
            Component = title;
            AddProperty(title, p => p.Name);
            TextShadowOffsetProperty = AddProperty(title, p => p.TextShadowOffset, Categories.Appearance);
            TextProperty = AddProperty(title, p => p.Text, Categories.Appearance);
            AngleProperty = AddProperty(title, p => p.Angle, Categories.Appearance);
            RegisterStyles(this, Style, Styles.VerticalAlign, Styles.TextJustify, Styles.Font, Styles.Color, Styles.TextDecoration, Styles.TextAlign);
        }

        public PropertyDescriptor TextShadowOffsetProperty { get; private set; }
        public PropertyDescriptor TextProperty { get; private set; }
        public PropertyDescriptor AngleProperty { get; private set; }
        public PropertyDescriptor TextAlignProperty { get; private set; }

        public PageReportModel.MapTitle Component { get; set; }

        public IWizardNavigator CreateWizard()
        {
            string panelCaption = MapSmartPanel.MapTitlePanelCaption;

            var generalPage = new GeneralPage(Site).Attach(this);
            var appearancePage = new AppearancePage(Site).Attach(this);
            var fontPage = new FontPage(Site).Attach(this);
            var visibilityPage = new VisibilityPage(Site).Attach(this);
            // Unlike the other pages, navigation attaches to the inherited Action rather than to
            // this designer.
            var navigationPage = new NavigationPage(Site).Attach(Action);

            var wizard = new WizardGroup(null, null, Site);
            // Steps are added in display order, all under the same title-panel caption, each with
            // its own label and icon.
            wizard.AddStep(generalPage, panelCaption, MapSmartPanel.StepGeneral, MapSmartPanel.General_16);
            wizard.AddStep(appearancePage, panelCaption, MapSmartPanel.StepAppearance, MapSmartPanel.Appearance_16);
            wizard.AddStep(fontPage, panelCaption, MapSmartPanel.StepFont, MapSmartPanel.Font_16);
            wizard.AddStep(visibilityPage, panelCaption, MapSmartPanel.StepVisibility, MapSmartPanel.Visibility_16);
            wizard.AddStep(navigationPage, panelCaption, MapSmartPanel.StepNavigation, MapSmartPanel.Navigation_16);

            return wizard;
        }
    }
}
