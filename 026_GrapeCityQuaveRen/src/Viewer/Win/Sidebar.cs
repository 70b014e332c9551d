using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win
{
    /// <summary>
    /// Represents the inner sidebar control of the <see cref="GrapeCity.QuaveRen.Viewer.Win.Viewer"/> control.
    /// </summary>
    [TypeConverter(typeof(LabelStubConverter<Sidebar>))]
    [ToolboxItem(false)]
    public sealed class Sidebar : Component
    {
        private readonly ViewerViewModel _viewerViewModel;
        private readonly SplitContainer _sidebarSplitContainer;

        /// <summary>
        /// All four panels share one view model and viewer. They are created before the fields are
        /// set, which is possible only because their constructors do not read this Sidebar.
        /// </summary>
        internal Sidebar(ViewerViewModel viewerViewModel, Component viewer, SplitContainer sidebarSplitContainer)
        {
            TocPanel = new TocPanel(viewerViewModel, viewer);
            SearchPanel = new SearchPanel(viewerViewModel, viewer);
            ParametersPanel = new ParametersPanel(viewerViewModel, viewer);
            ThumbnailsPanel = new ThumbnailsPanel(viewerViewModel, viewer);
            _viewerViewModel = viewerViewModel;
            _sidebarSplitContainer = sidebarSplitContainer;
        }

        /// <summary>
        /// Occurs when <see cref="SelectedIndex"/> property is changed.
        /// </summary>
        public event EventHandler SelectedIndexChanged;

        /// <summary>
        /// Occurs from ViewerViewModel.
        /// </summary>
        /// <param name="sender">
        /// The instance of ViewerViewModel.
        /// </param>
        internal void RaiseSelectedIndexChanged(object sender)
        {
            // With no subscribers this does nothing. The sender passed on is the caller's
            // argument, not this Sidebar.
            if (SelectedIndexChanged != null)
            {
                SelectedIndexChanged(sender, EventArgs.Empty);
            }
        }
        
        
        /// <summary>
        /// Gets the Table of Contents panel. 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DescriptionRes("Desc_Viewer_Sidebar_TocPanel")]
        public TocPanel TocPanel { get; private set; }

        /// <summary>
        /// Gets the Search panel.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DescriptionRes("Desc_Viewer_Sidebar_SearchPanel")]
        public SearchPanel SearchPanel { get; private set; }

        /// <summary>
        /// Gets the Parameters panel.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DescriptionRes("Desc_Viewer_Sidebar_ParametersPanel")]
        public ParametersPanel ParametersPanel { get; private set; }

        /// <summary>
        /// Gets the thumbnails panel.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DescriptionRes("Desc_Viewer_Sidebar_ThumbnailsPanel")]
        public ThumbnailsPanel ThumbnailsPanel { get; private set; }

        /// <summary>
        /// Gets or sets the index of the selected tab.
        /// </summary>
        [DefaultValue(0)]
        [DescriptionRes("Desc_Viewer_Sidebar_SelectedIndex")]
        public int SelectedIndex
        {
            // The index is passed to the view model without a range check here.
            get { return _viewerViewModel.Sidebar.ActiveTabIndex; }
            set { _viewerViewModel.Sidebar.ActiveTabIndex = value; }
        }

        /// <summary>
        /// Gets or sets the Width.
        /// </summary>
        public int Width
        {
            get { return _viewerViewModel.SidebarWidth; }
            set
            {
                // The width is clamped to the split container's limits. With width 800, splitter 4
                // and Panel2MinSize 25, the maximum is 771, so 900 is stored as 771. The minimum
                // is checked first, so it wins if the container is too narrow for both.
                if (value < MinSidebarWidth)
                {
                    _viewerViewModel.SidebarWidth = MinSidebarWidth;
                }
                else if (value > MaxSidebarWidth)
                {
                    _viewerViewModel.SidebarWidth = MaxSidebarWidth;
                }
                else
                {
                    _viewerViewModel.SidebarWidth = value;
                }
            }
        }

        private int MinSidebarWidth 
        {
            // Both limits are read from the container on each set, so they follow its current
            // size.
            get { return _sidebarSplitContainer.Panel1MinSize; }
        }

        private int MaxSidebarWidth
        {
            get
            {
                return _sidebarSplitContainer.Width - _sidebarSplitContainer.SplitterWidth - _sidebarSplitContainer.Panel2MinSize;
            }

        }

        /// <summary>
        /// Hides or restore the parent sidebar control in a viewer.
        /// </summary>
        [DefaultValue(false)]
        [DescriptionRes("Desc_SidebarVisible")]
        public bool Visible
        {
            // Visible is the inverse of SidebarCollapsed, with no separate field.
            get  { return !_viewerViewModel.SidebarCollapsed; }
            set  { _viewerViewModel.SidebarCollapsed = !value; }
        }


        /// <summary>
        /// Inverts the value of the Visible property.
        /// </summary>
        [Obsolete("Please use property Visible instead.")]
        public void ToggleVisibility()
        {
            // This flips the same flag that Visible wraps.
            _viewerViewModel.SidebarCollapsed = !_viewerViewModel.SidebarCollapsed;
        }
    }
}
