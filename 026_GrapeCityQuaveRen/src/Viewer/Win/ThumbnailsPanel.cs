using System.ComponentModel;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win
{
	// The engine's own GrapeCity.QuaveRen.Resources would be found first.
	using Resources = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;
	/// <summary>
    /// Represents the thumbnails panel in the sidebar.
	/// </summary>
    [ToolboxItem(false)]
    [TypeConverter(typeof(LabelStubConverter<ThumbnailsPanel>))]
	public sealed class ThumbnailsPanel : SidebarPanel
	{
        internal ThumbnailsPanel(ViewerViewModel viewerViewModel, Component viewer)
            : base(viewerViewModel, viewer)
        {
            // The resource title is stored in the thumbnails pane view model.
            Text = Resources.ThumbnailsPage_Title;
        }
        
        /// <inheritdoc />
        protected override bool VisibleRuntime 
        {
            // Visibility and enabled state are held on the shared sidebar view model.
            get { return ViewerViewModel.Sidebar.ThumbnailPanelVisible; }
            set { ViewerViewModel.Sidebar.ThumbnailPanelVisible = value; }
        }

        /// <inheritdoc />
        protected override bool EnabledRuntime
        {
            get { return ViewerViewModel.Sidebar.ThumbnailPanelEnabled; }
            set { ViewerViewModel.Sidebar.ThumbnailPanelEnabled = value; }
        }

        /// <summary>
        /// Gets or sets the title of the thumbnails panel.
        /// </summary>
        [DefaultValue("")]
        [DescriptionRes("Desc_ThumbnailsPaneTitle")]
        public override string Text
        {
            get { return ViewerViewModel.Sidebar.ThumbnailsPane.Text; }
            set { ViewerViewModel.Sidebar.ThumbnailsPane.Text = value; }
        }

        /// <summary>
        /// Gets or sets the thumbnail visualization zoom factor.
        /// </summary>
        [Browsable(true)]
        [DescriptionRes("Desc_ThumbnailsZoom")]
        public double Zoom
        {
            // Zoom is passed to the view model without a range check here.
            get { return ViewerViewModel.Sidebar.ThumbnailsPane.ZoomValue; }
            set { ViewerViewModel.Sidebar.ThumbnailsPane.ZoomValue = value; }
        }

        /// <summary>
        /// Fires when the thumbnail zoom changes.
        /// </summary>
        [Browsable(true)]
        [DescriptionRes("Desc_ThumbnailsZoomChanged")]
        public event ZoomChangedEventHandler ZoomChanged;

        /// <summary>
        /// This is raised from inside the assembly. The sender is always this panel, and with no
        /// subscribers nothing happens.
        /// </summary>
        internal void RaiseZoomChanged(double zoom)
        {
            if (ZoomChanged != null)
            {
                ZoomChanged(this, new ZoomChangedEventArgs(zoom));
            }
        }
	}    
}
