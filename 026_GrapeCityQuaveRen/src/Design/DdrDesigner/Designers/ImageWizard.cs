/*
 * Builds the smart-panel wizards for an image report item. Each factory takes an ImageDesigner and
 * creates a root WizardGroup that uses the report item's Site as its service provider. It then
 * adds WizardStep entries, each with a page, titles and a 16-pixel icon from the ImageSmartPanel
 * resources. The home wizard gets the general, visibility and navigation pages in that order, and
 * the action wizard gets only the navigation page. Each page builds its editors in its
 * constructor, adds them while layout is suspended, and reports a help context Guid through
 * UserContext.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    sealed class ImageWizard
    {
        public static IWizardNavigator CreateHomePageWizard(ImageDesigner designer)
        {
            var serviceProvider = designer.ReportItem.Site;
            var root = new WizardGroup(null, null, serviceProvider);
            root.Steps.Add(new WizardStep(root, new GeneralPage(designer), ImageSmartPanel.ImageSmartPanelGeneralPageTitle, ImageSmartPanel.ImageSmartPanelGeneralTitle, ImageSmartPanel.General_16));
            root.Steps.Add(new WizardStep(root, new VisibilityPage(designer), ImageSmartPanel.ImageSmartPanelVisibilityPageTitle, ImageSmartPanel.ImageSmartPanelVisibilityTitle, ImageSmartPanel.Visibility_16));
            root.Steps.Add(new WizardStep(root, new NavigationPage(designer), ImageSmartPanel.ImageSmartPanelNavigationPageTitle, ImageSmartPanel.ImageSmartPanelNavigationTitle, ImageSmartPanel.Navigation_16));
            return root;
        }

        public static IWizardNavigator CreateActionPageWizard(ImageDesigner designer)
        {
            var serviceProvider = designer.ReportItem.Site;
            var root = new WizardGroup(null, null, serviceProvider);
            root.Steps.Add(new WizardStep(root, new NavigationPage(designer), ImageSmartPanel.ImageSmartPanelNavigationPageTitle, ImageSmartPanel.ImageSmartPanelNavigationTitle, ImageSmartPanel.Navigation_16));
            return root;
        }

        /// <summary>
        /// Shared base for the image-specific pages. It keeps the designer's report item, typed as
        /// an image, in Image so derived pages can bind editors to it.
        /// </summary>
        private class ImagePageBase : ReportItemPageBase
        {
            protected PageReportModel.Image Image { get; private set; }

            protected ImagePageBase(ImageDesigner designer, string panelName) : this(designer, true, panelName)
            {
            }

            /// <summary>
            /// The protected constructor always passes true for useStackLayoutManager, so derived
            /// pages cannot opt out of the stack layout.
            /// </summary>
            ImagePageBase(ImageDesigner designer, bool useStackLayoutManager, string panelName) : base(designer, useStackLayoutManager, panelName)
            {
                Image = designer.ReportItem;
            }
        }

        sealed class GeneralPage : ImagePageBase
        {
            ReportItemNameAndToolTipEditor _reportItemNameAndToolTipEditor;
            TypedValueEditor _imageMimeTypeEditor;
            TypedValueEditor _imageSourceEditor;
            TypedValueEditor _imageValueEditor;

            public GeneralPage(ImageDesigner designer) : base(designer, "General_Panel")
            {
                // Each editor is bound to a ComponentProperty on the same Image instance, looked
                // up by name through nameof. A renamed model property therefore fails to compile
                // instead of failing at run time.
                var mimeProp = ComponentProperty.Create(Image, nameof(Image.MIMEType));
                var sourceProp = ComponentProperty.Create(Image, nameof(Image.Source));
                var valueProp = ComponentProperty.Create(Image, nameof(Image.Value));
                _imageMimeTypeEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ImageSmartPanel.ImageMimeType, mimeProp);
                _imageSourceEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ImageSmartPanel.ImageSource, sourceProp);
                _imageValueEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ImageSmartPanel.ImageValue, valueProp);
                _reportItemNameAndToolTipEditor = new ReportItemNameAndToolTipEditor(ServiceProvider, ReportItem);

                // The controls are added with layout suspended: name and tooltip first, then
                // value, source and MIME type. This is the order they take in the collection.
                using (new SuspendLayoutTransaction(this, true))
                {
                    Controls.Add(_reportItemNameAndToolTipEditor);
                    Controls.Add(_imageValueEditor);
                    Controls.Add(_imageSourceEditor);
                    Controls.Add(_imageMimeTypeEditor);
                }
            }

            /// <summary>
            /// Gives the help system the general-page context for image smart panels.
            /// </summary>
            public override Guid UserContext => SmartPanelHelpConstants.ImageSPGeneralContext;
        }

        sealed class VisibilityPage : ImagePageBase
        {
            VisibilityEditor _visibilityEditor;

            public VisibilityPage(ImageDesigner designer) : base(designer, "Visibility_Panel")
            {
                // The editor works on a wrapper that pairs the item's Visibility with the item
                // itself, not on the Visibility object alone.
                _visibilityEditor = new VisibilityEditor(ServiceProvider, new GrapeCity.QuaveRen.Design.DdrDesigner.Tools.VisibilityWrapper(ReportItem.Visibility, ReportItem));
                using (new SuspendLayoutTransaction(this, true))
                {
                    Controls.Add(_visibilityEditor);
                }
            }

            public override Guid UserContext => SmartPanelHelpConstants.ImageSPVisibilityContext;
        }

        /// <summary>
        /// Derives directly from ReportItemPageBase and accepts any ReportItemDesigner, so it has
        /// no Image property. Both wizards reuse it.
        /// </summary>
        sealed class NavigationPage : ReportItemPageBase
        {
            DocumentMapLabelBookmarkIdAction _documentMapLabelBookmarkIdAction;

            public NavigationPage(ReportItemDesigner designer) : base(designer, "Navigation_Panel")
            {
                _documentMapLabelBookmarkIdAction = new DocumentMapLabelBookmarkIdAction(ServiceProvider, ReportItem);

                using (new SuspendLayoutTransaction(this, true))
                {
                    Controls.Add(_documentMapLabelBookmarkIdAction);
                }
            }

            /// <summary>
            /// It reports the image navigation help context whatever designer it was built with.
            /// </summary>
            public override Guid UserContext => SmartPanelHelpConstants.ImageSPNavigationContext;
        }

    }
}
