/*
 * Holds a user control with two tabs, Layout and Watermark, each built from child editor controls.
 * BindToModel passes one PageSetupViewModel to every child, including both preview controls, so
 * they all edit and show the same settings.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Viewer.Common.ViewModel;
using GrapeCity.QuaveRen.Viewer.Common.Views.PageSetupViews.LayoutControls;
using GrapeCity.QuaveRen.Viewer.Common.Views.PageSetupViews.PageControls;
using GrapeCity.QuaveRen.Tools;

namespace GrapeCity.QuaveRen.Viewer.Common.Views.PageSetupViews
{
	internal partial class PageSetupControl : UserControl
	{
		static PageSetupControl()
		{
			// The static constructor runs once, before the first instance is built, so the
			// resources are registered before the constructor reads them.
			EmbeddedResourceManager.InjectTo(typeof(PageSetupResources));
		}

		public PageSetupControl()
		{
			InitializeComponent();
			// These run after InitializeComponent, whose ApplyResources calls set tab properties;
			// assigning here means these strings are the final tab captions.
			tpLayout.Text = PageSetupResources.PageSetupControl_PageSetupControl_Layout;
			tpWatermark.Text = PageSetupResources.PageSetupControl_PageSetupControl_Watermark;
		}

		public void BindToModel(PageSetupViewModel model)
		{
			// The check happens before any child is touched, so a null model leaves every child
			// unbound.
			if (model == null)
				throw new ArgumentNullException(nameof(model));
			pageHandlingControl1.BindToModel(model);
			watermarkControl1.BindToModel(model);
			marginsControl1.BindToModel(model);
			previewControl2.BindToModel(model);
			previewControl3.BindToModel(model);
		}

		protected override void Dispose(bool disposing)
		{
			// Only the designer's components container is disposed here; the base call disposes
			// the child controls.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
