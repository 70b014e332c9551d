/*
 * A page-navigation toolbar with first, previous, next and last buttons around a text box that
 * shows the current page and count. After construction, BindToModel connects the box and buttons
 * to a PageSetupViewModel. Model text flows into the box, and typed text returns to the model only
 * when Return is pressed.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Common.Views.PageSetupViews
{
	internal class PreviewNavigationToolStrip : ToolStrip
	{
		private IContainer components;
		private ToolStripButton tsbFirstPage;
		private ToolStripButton tsbPrevPage;
		private ToolStripTextBox tstbCurrent;
		private ToolStripButton tsbNextPage;
		private ToolStripButton tsbLastPage;

		public PreviewNavigationToolStrip()
		{
			// The buttons are created inside InitializeComponent, so their images can only be
			// assigned after it runs.
			InitializeComponent();
			tsbFirstPage.Image = Properties.Resources.CmdIcon_firstpage;
			tsbPrevPage.Image = Properties.Resources.CmdIcon_previouspage;
			tsbNextPage.Image = Properties.Resources.CmdIcon_nextpage;
			tsbLastPage.Image = Properties.Resources.CmdIcon_lastpage;
		}

		public void BindToModel(PageSetupViewModel viewModel)
		{
			// Rejecting null here stops the bindings and the key handler from capturing a missing
			// model.
			if (viewModel == null)
				throw new ArgumentNullException(nameof(viewModel));

			tstbCurrent.Bind(viewModel, m => m.CurrentPageAndCount, (box, s) => box.Text = s);
			tstbCurrent.KeyDown += (a, e) =>
			{
				// Edits stay in the box until Return, and then the box's raw text is assigned to
				// the model property.
				if (e.KeyCode == Keys.Return)
					viewModel.CurrentPageAndCount = tstbCurrent.Text;
			};
			tsbFirstPage.Bind(viewModel.GoFirstPage);
			tsbPrevPage.Bind(viewModel.GoPreviousPage);
			tsbNextPage.Bind(viewModel.GoNextPage);
			tsbLastPage.Bind(viewModel.GoLastPage);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PreviewNavigationToolStrip));
			tsbFirstPage = new ToolStripButton();
			tsbPrevPage = new ToolStripButton();
			tstbCurrent = new ToolStripTextBox();
			tsbNextPage = new ToolStripButton();
			tsbLastPage = new ToolStripButton();
			SuspendLayout();
			// 
			// tsbFirstPage
			// 
			tsbFirstPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(tsbFirstPage, "tsbFirstPage");
			tsbFirstPage.Name = "tsbFirstPage";
			// 
			// tsbPrevPage
			// 
			tsbPrevPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(tsbPrevPage, "tsbPrevPage");
			tsbPrevPage.Name = "tsbPrevPage";
			// 
			// tstbCurrent
			// 
			resources.ApplyResources(tstbCurrent, "tstbCurrent");
			tstbCurrent.Name = "tstbCurrent";
			// 
			// tsbNextPage
			// 
			tsbNextPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(tsbNextPage, "tsbNextPage");
			tsbNextPage.Name = "tsbNextPage";
			// 
			// tsbLastPage
			// 
			tsbLastPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(tsbLastPage, "tsbLastPage");
			tsbLastPage.Name = "tsbLastPage";
			// 
			// PreviewNavigationToolStrip
			// 
			Items.AddRange(new ToolStripItem[] { tsbFirstPage, tsbPrevPage, tstbCurrent, tsbNextPage, tsbLastPage });
			ResumeLayout(false);
		}
	}
}
