using System.ComponentModel;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win
{
    /// <summary>
    /// Defines the table of contents panel for the viewer.
    /// </summary>
    [ToolboxItem(false)]
    [TypeConverter(typeof(LabelStubConverter<TocPanel>))]
    public sealed class TocPanel : SidebarPanel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TocPanel"/> class.
        /// </summary>
        /// <param name="viewerViewModel">The viewer view model.</param>
        /// <param name="viewer">The viewer control.</param>
        internal TocPanel(ViewerViewModel viewerViewModel, Component viewer)
            : base(viewerViewModel, viewer)
        {
            // The TOC panel takes its default title from the bookmarks pane resource; the value is
            // kept in the TOC view model through the Text override.
            this.Text = Properties.Resources.BookmarksPane_Title;
        }

        /// <inheritdoc />
        protected override bool VisibleRuntime
        {
            // Visibility and enabled state are held by the sidebar view model, so this panel only
            // forwards them.
            get { return this.ViewerViewModel.Sidebar.TocPanelVisible; }
            set { this.ViewerViewModel.Sidebar.TocPanelVisible = value; }
        }

        /// <inheritdoc />
        protected override bool EnabledRuntime
        {
            get { return this.ViewerViewModel.Sidebar.TocPanelEnabled; }
            set { this.ViewerViewModel.Sidebar.TocPanelEnabled = value; }
        }

        /// <inheritdoc />
        public override void Clear()
        {
            ((ICommand)this.ViewerViewModel.Sidebar.Toc.ClearToc).Execute(null);
        }

        /// <inheritdoc />
        public override void Refresh()
        {
            ((ICommand)this.ViewerViewModel.Sidebar.Toc.RefreshToc).Execute(null);
        }

        /// <inheritdoc />
        public override System.Windows.Forms.ContextMenuStrip ContextMenu
        {
            // The view model holds the menu untyped, so the cast throws if something other than a
            // ContextMenuStrip was stored there.
            get { return (System.Windows.Forms.ContextMenuStrip)ViewerViewModel.Sidebar.Toc.ContextMenu; }
            set { ViewerViewModel.Sidebar.Toc.ContextMenu = value; }
        }

        /// <summary>
        /// Gets or sets the title of the panel.
        /// </summary>
        [DefaultValue("")]
        [DescriptionRes("Desc_BookmarksPaneTitle")]
        public override string Text
        {
            // Text and Expanded both live on the TOC view model; clearing or refreshing through
            // the commands above acts on the same state.
            get { return this.ViewerViewModel.Sidebar.Toc.Text; }
            set { this.ViewerViewModel.Sidebar.Toc.Text = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the TocItems is expanded.
        /// </summary>
        public bool Expanded
        {
            get { return this.ViewerViewModel.Sidebar.Toc.Expanded; }
            set { this.ViewerViewModel.Sidebar.Toc.Expanded = value; }
        }
    }
}
