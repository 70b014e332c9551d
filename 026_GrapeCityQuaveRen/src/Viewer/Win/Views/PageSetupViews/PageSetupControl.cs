/*
 * Builds a two-tab page setup view, one tab for layout and one for watermark, and passes a single
 * PageSetupViewModel to every child editor and to both previews, so they all share one set of
 * settings.
 */
using System;
using GrapeCity.QuaveRen.Tools;
using System.Windows.Forms;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews
{
    partial class PageSetupControl : UserControl
    {
        static PageSetupControl()
        {
            // A static constructor runs once, before the first instance's constructor reads the
            // tab captions from PageSetupResources.
            EmbeddedResourceManager.InjectTo(typeof(PageSetupResources));
        }

        public PageSetupControl()
        {
            InitializeComponent();

            tpLayout.Text = PageSetupResources.PageSetupControl_PageSetupControl_Layout;
            tpWatermark.Text = PageSetupResources.PageSetupControl_PageSetupControl_Watermark;
        }

        public void BindToModel(PageSetupViewModel model)
        {
            if (model == null) throw new ArgumentNullException("model");
            pageHandlingControl1.BindToModel(model);

            watermarkControl1.BindToModel(model);

            marginsControl1.BindToModel(model);

            previewControl2.BindToModel(model);
            previewControl3.BindToModel(model);
        }
    }
}
