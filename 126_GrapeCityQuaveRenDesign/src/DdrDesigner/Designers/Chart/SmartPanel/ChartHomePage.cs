/*
 * Builds the chart smart panel's home page: a chart name editor at the top and, below it, a list
 * of six entries (gallery, data, appearance, axes, legend, data output). Picking an entry makes
 * the step group jump to the step number stored in that entry. The base is told not to create a
 * stack layout manager, so this page sizes its own controls in DoLayout. DoLayout runs from
 * OnLayout and from GetDesiredSize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.UI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartHomePage : ChartPageBase, ILayoutElement
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ChartHomePage"/> class.
		/// </summary>
		public ChartHomePage(ChartDesigner chartDesigner) :
			base(chartDesigner, false, "Home_Panel")
		{
			InitializeComponent();
		}

		/// <summary>
		/// This name editor use the chart report item as context.
		/// </summary>
		private ReportItemNameEditor nameEditor;

		/// <summary>
		/// Pagelist for chart design actions
		/// </summary>
		private ListBoxEx pageList;

		/// <summary>
		/// Puts the name editor at the top at its desired height, then starts the list one standard
		/// spacing below it and lets the list fill the rest of the client area. The titles,
		/// subtitles and images arrays are matched by index, so they must keep the same length and
		/// order. Each item's value is its index plus one, so gallery maps to 1 and data output
		/// maps to 6.
		/// </summary>
		private void InitializeComponent()
		{
			using (new SuspendLayoutTransaction(this))
			{
				// Name editor will use the chart as context
				nameEditor = new ReportItemNameEditor(this.ServiceProvider, this.Chart);

				this.nameEditor.Top = 0;
				this.nameEditor.Left = 0;
				this.nameEditor.Width = this.ClientSize.Width;
				this.nameEditor.Height = this.nameEditor.GetDesiredSize(this.ClientSize).Height;
				this.nameEditor.Anchor = (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
				this.Controls.Add(this.nameEditor);

				// Page list setup
				this.pageList = new ListBoxEx(this.ServiceProvider, null/*no context*/);
				int pageListSpacer = pageList.ControlInfo.ControlSpacingInfo.BetweenStandardControls;
				this.pageList.Left = 0;
				this.pageList.Top = this.nameEditor.Bottom + pageListSpacer;
				this.pageList.Width = this.ClientSize.Width;
				this.pageList.Height = this.ClientSize.Height - this.pageList.Top;
				this.pageList.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
				this.pageList.TabStop = true;
				this.pageList.TabIndex = 0;
				this.pageList.Font = ControlRendering.Fonts.PageListItemTitle;
				this.pageList.SubtitleFont = ControlRendering.Fonts.PageListItemSubtitle;
				this.pageList.SelectedIndexChanged += new EventHandler(this.OnPageListItemSelected);
				this.Controls.Add(this.pageList);
				string[] titles = new string[] { ChartHomeSmartPanel.ChartGalleryTitle, ChartDataSmartPanel.ChartDataTitle, ChartAppearanceSmartPanel.ChartAppearanceTitle,
					ChartAxesSmartPanel.ChartAxesTitle, ChartLegendSmartPanel.ChartLegendTitle, ChartDataSmartPanel.ChartSmartPanelDataOutputTitle };
				string[] subtitles = new string[] { ChartHomeSmartPanel.ChartGalleryLabelSubtitle, ChartDataSmartPanel.ChartDataSubtitle, ChartAppearanceSmartPanel.ChartAppearanceSubTitle,
					ChartAxesSmartPanel.ChartAxesSubTitle, ChartLegendSmartPanel.ChartLegnedSubTitle, ChartDataSmartPanel.ChartSmartPanelDataOutputSubtitle };
				Image[] images = new Image[] { ChartHomeSmartPanel.Chart_Gallery_32, ChartHomeSmartPanel.Data_32, ChartHomeSmartPanel.Appearance_32, ChartHomeSmartPanel.Axes_32,
					ChartHomeSmartPanel.Legend_32, CommonSmartPanel.Data_Output_32};

				pageList.BeginUpdate();
				for (int i = 0; i < titles.Length; i++)
				{
					ListItemEx item = new ListItemEx(images[i], titles[i], subtitles[i], i + 1);
					pageList.AddItem(item);
				}
				pageList.EndUpdate();
			}
		}

		/// <summary>
		/// Page list item selected.
		/// </summary>
		private void OnPageListItemSelected(object sender, EventArgs e)
		{
			ListItemEx item = ((ListBoxEx)sender).SelectedItem as ListItemEx;

			// The cast gives null when nothing is selected, for example after OnIsActiveChanged
			// clears the selection.
			if (item != null)
			{
				int index = (int)item.Value;
				Step.Group.CurrentStepIndex = index;
			}
		}

		/// <summary>
		/// Override IsActiveProperty
		/// </summary>
		protected override void OnIsActiveChanged()
		{
			base.OnIsActiveChanged();
			// Clearing the selection means no entry is still highlighted when the page is shown
			// again.
			this.pageList.SelectedItem = null;
		}

		/// <summary>
		/// Override user context
		/// </summary>
		public override Guid UserContext
		{
			get { return BarcodeContexts.ChartSPHomeContext; }
		}

		/// <summary>
		/// Layout
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			// OnLayout can run before InitializeComponent has created the list.
			if (this.pageList != null)
				DoLayout();

		}

		#region ILayoutElement Members
		/// <summary>
		/// Gets the desired size.
		/// </summary>
		/// <param name="availableSize">Size of the available.</param>
		public Size GetDesiredSize(Size availableSize)
		{
			// Measuring also resizes the list as a side effect.
			return DoLayout();
		}

		private Size DoLayout()
		{
			using (new SuspendLayoutTransaction(this, true))
			{

				// adjust the size of the page list.
				this.pageList.Height = this.Height - (this.nameEditor.GetDesiredSize(this.Size).Height + this.pageList.ControlInfo.ControlSpacingInfo.BetweenStandardControls);
				// For example, with Height 300, an editor height of 24 and spacing 6, the list
				// height becomes 270. With the list's Top at 30, the method returns the page width
				// by 300.
				return new Size(this.Width, this.pageList.Bottom);
			}
		}
		#endregion
	}
}
