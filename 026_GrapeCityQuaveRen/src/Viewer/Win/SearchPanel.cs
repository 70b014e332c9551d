using System.ComponentModel;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win
{
	// The engine's own GrapeCity.QuaveRen.Resources would be found first.
	using Resources = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;
	/// <summary>
    /// Represents the search panel in the sidebar.
	/// </summary>
    [ToolboxItem(false)]
    [TypeConverter(typeof(LabelStubConverter<SearchPanel>))]
    public sealed class SearchPanel : SidebarPanel
    {
        internal SearchPanel(ViewerViewModel viewerViewModel, Component viewer)
            : base(viewerViewModel, viewer)
        {
            // The resource title is stored in the search pane view model, not in the panel.
            Text = Resources.SearchPane_Title;
        }

        /// <inheritdoc />
        protected override bool VisibleRuntime 
        {
            // Visibility and enabled state are held on the sidebar view model that all panels
            // share.
            get { return ViewerViewModel.Sidebar.SearchPanelVisible; }
            set { ViewerViewModel.Sidebar.SearchPanelVisible = value; }
        }

        /// <inheritdoc />
        protected override bool EnabledRuntime 
        {
            get { return ViewerViewModel.Sidebar.SearchPanelEnabled; }
            set { ViewerViewModel.Sidebar.SearchPanelEnabled = value; }
        }
        
		/// <summary>
        /// Clears the search.
		/// </summary>
        public override void Clear()
        {
            // Clearing runs the view model's Clear command with a null parameter. The panel keeps
            // no search state to reset.
            ViewerViewModel.Sidebar.SearchPane.Clear.Execute(null);
        }

        /// <summary>
        /// Gets or sets the title of the serach panel.
        /// </summary>
        [DefaultValue("")]
        [DescriptionRes("Desc_SearchPaneTitle")]
        public override string Text
        {
            // The title lives on the search pane view model. With DefaultValue(""), any non-empty
            // title is treated as changed in the designer.
            get { return ViewerViewModel.Sidebar.SearchPane.Text; }
            set { ViewerViewModel.Sidebar.SearchPane.Text = value; }
        }
    }
}
