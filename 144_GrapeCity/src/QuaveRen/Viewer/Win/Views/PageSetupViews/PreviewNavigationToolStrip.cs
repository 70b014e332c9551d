/*
 * A toolbar for paging through the preview. Binding shows the model's current-page-and-count text
 * in the box, sends edited text back to the model only when Enter is pressed, and links the four
 * buttons to the model's first, previous, next and last page commands.
 */
using System.Windows.Forms;
using System.Linq.Expressions;
using SmartAssembly.Attributes;

using System;
using System.Drawing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews
{
    [DoNotObfuscate]
    partial class PreviewNavigationToolStrip : ToolStrip
    {
        /// <summary>
        /// Icons are set after InitializeComponent, since the buttons do not exist before it runs.
        /// </summary>
        public PreviewNavigationToolStrip()
        {
            InitializeComponent();
            tsbFirstPage.Image = Properties.Resources.CmdIcon_firstpage;
            tsbPrevPage.Image = Properties.Resources.CmdIcon_previouspage;
            tsbNextPage.Image = Properties.Resources.CmdIcon_nextpage;
            tsbLastPage.Image = Properties.Resources.CmdIcon_lastpage;
        }
        
        public void BindToModel(PageSetupViewModel viewModel)
        {
            // Checked first, so a null model fails before any binding or key handler is attached.
            if (viewModel == null) throw new ArgumentNullException(nameof(viewModel));
            tstbCurrent
                .Bind(viewModel, m => m.CurrentPageAndCount, (box, s) => box.Text = s);
            // Text is written back only on Return, so the model does not see half-typed input
            // while the user edits.
            this.tstbCurrent.KeyDown += (_, e) =>
                {
                    if (e.KeyCode == Keys.Return)
                    {
                        viewModel.CurrentPageAndCount = this.tstbCurrent.Text;
                    }
                };
            this.tsbFirstPage.Bind(viewModel.GoFirstPage);
            this.tsbPrevPage.Bind(viewModel.GoPreviousPage);
            this.tsbNextPage.Bind(viewModel.GoNextPage);
            this.tsbLastPage.Bind(viewModel.GoLastPage);
        }
    }
}
