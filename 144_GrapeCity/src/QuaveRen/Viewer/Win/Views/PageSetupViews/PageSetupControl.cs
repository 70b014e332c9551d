/*
 * Hosts the page setup tabs (layout and watermark) and gives every child editor and both preview
 * panes the same view model, so edits on either tab show in both previews.
 */
using System.Windows.Forms;
using SmartAssembly.Attributes;

using System;
using GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews.LayoutControls;
using GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews.PageControls;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews
{
    [DoNotObfuscate]
    partial class PageSetupControl : UserControl
    {
        public PageSetupControl()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Rejects a null model before any child is bound; afterwards the page handling, watermark,
        /// margins and both preview controls all share this one model instance.
        /// </summary>
        public void BindToModel(PageSetupViewModel model)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));
            this.pageHandlingControl1.BindToModel(model);
            this.watermarkControl1.BindToModel(model);
            this.marginsControl1.BindToModel(model);
            this.previewControl2.BindToModel(model);
            this.previewControl3.BindToModel(model);
        }
    }
}
