using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win
{
    // The engine's own GrapeCity.QuaveRen.Resources would be found first.
    using Resources = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;
    /// <summary>
    /// Represents the bookmarks panel in the sidebar.
    /// </summary>
    [ToolboxItem(false)]
    [TypeConverter(typeof(LabelStubConverter<TocPanel>))]
    public sealed class TocPanel : SidebarPanel
    {
        internal TocPanel(ViewerViewModel viewerViewModel, Component viewer)
            : base(viewerViewModel, viewer)
        {
            // The resource title is stored in the table of contents view model.
            Text = Resources.BookmarksPane_Title;
        }

        /// <inheritdoc />
        protected override bool VisibleRuntime 
        {
            // Visibility and enabled state are held on the shared sidebar view model.
            get { return ViewerViewModel.Sidebar.TocPanelVisible; }
            set { ViewerViewModel.Sidebar.TocPanelVisible = value; }
        }

        /// <inheritdoc />
        protected override bool EnabledRuntime 
        {
            get { return ViewerViewModel.Sidebar.TocPanelEnabled; }
            set { ViewerViewModel.Sidebar.TocPanelEnabled = value; }
        }


        /// <summary>
        /// Clears the bookmarks.
        /// </summary>
        public override void Clear()
        {
            // The table of contents view model's command runs with a null parameter, and the panel
            // keeps no nodes of its own.
            ViewerViewModel.Sidebar.Toc.ClearToc.Execute(null);
        }

        /// <summary>
        /// Re-populates the bookmarks.
        /// </summary>
        public override void Refresh()
        {
            // Rebuilding is also done by a view-model command with a null parameter.
            ViewerViewModel.Sidebar.Toc.RefreshToc.Execute(null);
        }

        /// <summary>
        /// Specifies the context menu strip for the bookmarks.
        /// </summary>
        public override ContextMenuStrip ContextMenu
        {
            // A null menu passes through the cast. Any other type stored in the view model throws
            // InvalidCastException.
            get { return (ContextMenuStrip)ViewerViewModel.Sidebar.Toc.ContextMenu; }
            set { ViewerViewModel.Sidebar.Toc.ContextMenu = value; }
        }

        /// <summary>
        /// Gets or sets the title of the bookmarks panel.
        /// </summary>
        [DefaultValue("")]
        [DescriptionRes("Desc_BookmarksPaneTitle")]
        public override string Text
        {
            get { return ViewerViewModel.Sidebar.Toc.Text; }
            set { ViewerViewModel.Sidebar.Toc.Text = value; }
        }

        /// <summary>
        /// Gets ax expands all the tree nodes of panel's <see cref="TreeView"/> control.
        /// </summary>
        public bool Expanded
        {
            // Expanded is stored on the table of contents view model and is not tracked by the
            // panel.
            get { return ViewerViewModel.Sidebar.Toc.Expanded; }
            set { ViewerViewModel.Sidebar.Toc.Expanded = value; }
        }
    }
}
