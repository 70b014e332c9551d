using System.ComponentModel;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win
{
    /// <summary>
    /// Defines the thumbnails panel for the viewer.
    /// </summary>
    [ToolboxItem(false)]
    [TypeConverter(typeof(LabelStubConverter<ThumbnailsPanel>))]
    public sealed class ThumbnailsPanel : SidebarPanel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThumbnailsPanel"/> class.
        /// </summary>
        /// <param name="viewerViewModel">The viewer view model.</param>
        /// <param name="viewer">The viewer control.</param>
        internal ThumbnailsPanel(ViewerViewModel viewerViewModel, Component viewer)
            : base(viewerViewModel, viewer)
        {
            // The title is stored in the view model, so this assignment goes through the Text
            // override below and seeds the pane's view-model text with the localized default.
            this.Text = Properties.Resources.ThumbnailsPage_Title;
        }

        /// <inheritdoc />
        protected override bool VisibleRuntime
        {
            // Visibility is held by the sidebar view model, not by this object, so every panel
            // bound to the same view model sees the same value.
            get { return this.ViewerViewModel.Sidebar.ThumbnailPanelVisible; }
            set { this.ViewerViewModel.Sidebar.ThumbnailPanelVisible = value; }
        }

        /// <inheritdoc />
        protected override bool EnabledRuntime
        {
            get { return this.ViewerViewModel.Sidebar.ThumbnailPanelEnabled; }
            set { this.ViewerViewModel.Sidebar.ThumbnailPanelEnabled = value; }
        }

        /// <summary>
        /// Gets or sets the title of the panel.
        /// </summary>
        [DefaultValue("")]
        [DescriptionRes("Desc_ThumbnailsPaneTitle")]
        public override string Text
        {
            get { return this.ViewerViewModel.Sidebar.ThumbnailsPane.Text; }
            set { this.ViewerViewModel.Sidebar.ThumbnailsPane.Text = value; }
        }

        /// <summary>
        /// Get or set zoom of thumbnails.
        /// </summary>
        [Browsable(true)]
        [DescriptionRes("Desc_ThumbnailsZoom")]
        public double Zoom
        {
            // Zoom is read and written straight through to the thumbnails pane view model; this
            // property keeps no copy of its own.
            get { return this.ViewerViewModel.Sidebar.ThumbnailsPane.ZoomValue; }
            set { this.ViewerViewModel.Sidebar.ThumbnailsPane.ZoomValue = value; }
        }

        /// <summary>
        /// Occurs when the zoom of thumbnails change.
        /// </summary>
        [Browsable(true)]
        [DescriptionRes("Desc_ThumbnailsZoomChanged")]
        public event ZoomChangedEventHandler ZoomChanged;

        /// <summary>
        /// Does nothing when no handler is attached; the zoom passed in is what handlers receive,
        /// not a value re-read from Zoom.
        /// </summary>
        internal void RaiseZoomChanged(double zoom)
        {
            if (this.ZoomChanged != null)
                this.ZoomChanged(this, new ZoomChangedEventArgs(zoom));
        }
    }
}
