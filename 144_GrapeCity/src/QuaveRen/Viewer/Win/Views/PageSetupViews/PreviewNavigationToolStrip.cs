using System.Windows.Forms;
using System.Linq.Expressions;
using SmartAssembly.Attributes;

using System;
using System.Drawing;
using GrapeCity.QuaveRen.Viewer.Wpf;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews
{
    [DoNotObfuscate]
    partial class PreviewNavigationToolStrip : ToolStrip
    {
        public PreviewNavigationToolStrip()
        {
            InitializeComponent();
            tsbFirstPage.Image = Image.FromStream(WpfResources.CmdIcon_firstpage);
            tsbPrevPage.Image = Image.FromStream(WpfResources.CmdIcon_previouspage);
            tsbNextPage.Image = Image.FromStream(WpfResources.CmdIcon_nextpage);
            tsbLastPage.Image = Image.FromStream(WpfResources.CmdIcon_lastpage);
        }
        
        public void BindToModel(PageSetupViewModel viewModel)
        {
            if (viewModel == null) throw new ArgumentNullException(nameof(viewModel));
            tstbCurrent
                .Bind(viewModel, m => m.CurrentPageAndCount, (box, s) => box.Text = s);
            // The typed page text goes to the model only on Return. Typing alone never changes the
            // page.
            this.tstbCurrent.KeyDown += (_, e) =>
                {
                    if (e.KeyCode == Keys.Return)
                    {
                        viewModel.CurrentPageAndCount = this.tstbCurrent.Text;
                    }
                };
            // Each button is bound to its model command.
            this.tsbFirstPage.Bind(viewModel.GoFirstPage);
            this.tsbPrevPage.Bind(viewModel.GoPreviousPage);
            this.tsbNextPage.Bind(viewModel.GoNextPage);
            this.tsbLastPage.Bind(viewModel.GoLastPage);
        }
    }
}
