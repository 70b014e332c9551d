/*
 * Chart smart-panel home page: a name editor at the top and, below it, a list of six entries
 * (gallery, data, appearance, axes, legend, data output), each with a title, subtitle and image.
 * Picking an entry makes that entry's stored value the current step, and the value is its position
 * plus one. The selection is cleared whenever activation changes, so picking the same entry again
 * raises a change. Layout stretches the list to fill the height under the name editor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartHomePage : ChartPageBase, ILayoutElement
	{
		private ReportItemNameEditor nameEditor;
		private ListBoxEx pageList;
		public ChartHomePage( ChartDesigner chartDesigner )
			: base( chartDesigner, false, "Home_Panel" )
		{
			InitializeComponent();
		}

		#region ComponentDesigner generated code

		private void InitializeComponent()
		{
			using ( new SuspendLayoutTransaction( this ) )
			{
				nameEditor = new ReportItemNameEditor( ServiceProvider, Chart );
				nameEditor.Top = 0;
				nameEditor.Left = 0;
				nameEditor.Width = this.ClientSize.Width;
				nameEditor.Height = nameEditor.GetDesiredSize( ClientSize ).Height;
				nameEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				Controls.Add( nameEditor );
				pageList = new ListBoxEx( ServiceProvider );
				int spacing = pageList.ControlInfo.ControlSpacingInfo.BetweenStandardControls;
				pageList.Left = 0;
				pageList.Top = nameEditor.Bottom + spacing;
				pageList.Width = ClientSize.Width;
				pageList.Height = ClientSize.Height - pageList.Top;
				pageList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				pageList.TabStop = true;
				pageList.TabIndex = 0;
				pageList.Font = ControlRendering.Fonts.PageListItemTitle;
				pageList.SubtitleFont = ControlRendering.Fonts.PageListItemSubtitle;
				pageList.SelectedIndexChanged += OnPageListItemSelected;
				Controls.Add( pageList );

				var titles = new[]
								{
									ChartHomeSmartPanel.ChartGalleryTitle, ChartDataSmartPanel.ChartDataTitle,
									ChartAppearanceSmartPanel.ChartAppearanceTitle, ChartAxesSmartPanel.ChartAxesTitle, ChartLegendSmartPanel.ChartLegendTitle, ChartDataSmartPanel.ChartSmartPanelDataOutputTitle
								};
				var subtitles = new[]
								{
									ChartHomeSmartPanel.ChartGalleryLabelSubtitle, ChartDataSmartPanel.ChartDataSubtitle,
									ChartAppearanceSmartPanel.ChartAppearanceSubTitle, ChartAxesSmartPanel.ChartAxesSubTitle, ChartLegendSmartPanel.ChartLegnedSubTitle, ChartDataSmartPanel.ChartSmartPanelDataOutputSubtitle
								};
				var images = new[]
								{
									ChartHomeSmartPanel.Chart_Gallery_32, ChartHomeSmartPanel.Data_32,
									ChartHomeSmartPanel.Appearance_32, ChartHomeSmartPanel.Axes_32, ChartHomeSmartPanel.Legend_32, CommonSmartPanel.Data_Output_32
								};
				pageList.BeginUpdate();
				for (int i = 0; i < titles.Length; ++i)
				{
					var listItem = new ListItemEx(images[i], titles[i], subtitles[i], i + 1);
					pageList.AddItem(listItem);
				}
				pageList.EndUpdate();
			}
		}
		#endregion

		/// <summary>
		/// Values are the ints set in InitializeComponent: Axes, the fourth entry, stores 4, so
		/// step 4 becomes current.
		/// </summary>
		private void OnPageListItemSelected( object sender, EventArgs e )
		{
			var item = ( ( ListBoxEx )sender ).SelectedItem as ListItemEx;
			if ( item != null )
			{
				var index = ( int )item.Value;
				Step.Group.CurrentStepIndex = index;
			}
		}

		protected override void OnIsActiveChanged()
		{
			base.OnIsActiveChanged();
			pageList.SelectedItem = null;
		}

		public override Guid UserContext => SmartPanelHelpConstants.ChartSPHomeContext;

	    /// <summary>
	    /// Skipped until pageList exists.
	    /// </summary>
	    protected override void OnLayout(LayoutEventArgs levent)
	    {
	        base.OnLayout(levent);
	        if (pageList != null)
	            DoLayout();
	    }

	    /// <summary>
	    /// Ignores availableSize and lays out against the current size.
	    /// </summary>
	    public Size GetDesiredSize( Size availableSize )
	    {
	        return DoLayout();
	    }

        /// <summary>
        /// List height is the page height minus the name editor's desired height and the standard
        /// spacing: height 400, editor 40 and spacing 6 give 354. The result has the full width and
        /// the list's bottom edge as height.
        /// </summary>
        private Size DoLayout()
        {
            Size result;
            using ( new SuspendLayoutTransaction( this, true ) )
            {
                pageList.Height = Height - ( nameEditor.GetDesiredSize( Size ).Height + pageList.ControlInfo.ControlSpacingInfo.BetweenStandardControls );
                result = new Size( Width, pageList.Bottom );
            }
            return result;
        }
	}
}
