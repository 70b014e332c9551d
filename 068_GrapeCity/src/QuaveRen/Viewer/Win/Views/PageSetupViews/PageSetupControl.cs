/*
 * Hosts the page setup tabs: a layout tab with page handling, margins and preview controls, and a
 * watermark tab with watermark and preview controls. BindToModel hands the same PageSetupViewModel
 * instance to all five child controls.
 */
using GrapeCity.QuaveRen.Tools;
using GrapeCity.Viewer.Common.ViewModel;
using System;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews
{
    /// <summary>
    /// Main page setup interface.
    /// </summary>
    internal partial class PageSetupControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Runs once, before the first instance is built, so PageSetupResources is set up before
        /// the constructor reads tab titles from it.
        /// </summary>
        static PageSetupControl()
        {
            EmbeddedResourceManager.InjectTo(typeof(PageSetupResources));
        }

        /// <summary>
        /// Create control.
        /// </summary>
        public PageSetupControl()
        {
            this.InitializeComponent();

            // Set after InitializeComponent, so these titles replace any tab text applied from the
            // designer resources.
            this.tpLayout.Text = PageSetupResources.PageSetupControl_PageSetupControl_Layout;
            this.tpWatermark.Text = PageSetupResources.PageSetupControl_PageSetupControl_Watermark;
        }

        /// <summary>
        /// Bind control to a page setup model.
        /// </summary>
        /// <param name="model">Page setup model.</param>
        public void BindToModel(PageSetupViewModel model)
        {
            // Checked first, so no child control is bound before a null model fails.
            if (model == null)
                throw new ArgumentNullException("model");

            this.pageHandlingControl1.BindToModel(model);
            this.watermarkControl1.BindToModel(model);
            this.marginsControl1.BindToModel(model);
            this.previewControl2.BindToModel(model);
            this.previewControl3.BindToModel(model);
        }
    }
}
