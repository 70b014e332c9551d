using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win
{
    /// <summary>
    /// Represents the base class for the sidebar, e.g. bookmarks panel, parameters panel etc.
    /// </summary>
    public abstract class SidebarPanel : Component
    {
        /// <summary>
        /// Design-time values are kept locally, default to true, and are never pushed to the view
        /// model.
        /// </summary>
        private bool _visible = true;
        private bool _enabled = true;

        private readonly Component _viewer;
        
        /// <summary>
        /// Represents the proper viewer panel view model.
        /// </summary>
        protected ViewerViewModel ViewerViewModel;
        
        internal SidebarPanel(ViewerViewModel viewerViewModel, Component viewer)
        {
            ViewerViewModel = viewerViewModel;
            _viewer = viewer;
        }

        /// <summary>
        /// Design mode is taken from the viewer's site, not this component's, and is false while
        /// the viewer has no site.
        /// </summary>
        private bool DesignMode
        {
            get
            {
                // _viewer must be non-null, or every read and write of Visible and Enabled throws.
                var viewerSite = _viewer.Site;
                return viewerSite != null && viewerSite.DesignMode;
            }
        }

        /// <summary>
        /// Determines if the panel is visible.
        /// </summary>
        /// <returns>True if the panel is visible.</returns>
        /// <remarks>The <see cref="P:System.Windows.Forms.Control.Visible" /> property overrides <see cref="P:System.Windows.Forms.Control.Visible" />, so even if a parent control is not visible, the control will be processed as though its <see cref="P:System.Windows.Forms.Control.Visible" /> property returns true.</remarks>
        [DefaultValue(true)]
        public bool Visible
        {
            // In the designer this reads the local field. At run time it reads the subclass's
            // view-model-backed property.
            get { return DesignMode ? _visible : VisibleRuntime; }
            set
            {
                // A design-time set returns early and never reaches the view model.
                if (DesignMode)
                {
                    _visible = value;
                    return;
                }
                VisibleRuntime = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control can respond to user interaction.
        /// </summary>
        /// <returns>true if the control is enabled; otherwise, false.</returns>
        [DefaultValue(true)]
        public bool Enabled
        {
            get { return DesignMode ? _enabled : EnabledRuntime; }
            set
            {
                if (DesignMode)
                {
                    _enabled = value;
                    return;
                }
                EnabledRuntime = value;
            }
        }

        /// <summary>
        /// Gets or sets the Width.
        /// </summary>
        [Browsable(false)]
        public int Width
        {
            // Unlike Sidebar.Width, there is no clamping here. The value goes straight into the
            // same SidebarWidth.
            get { return ViewerViewModel.SidebarWidth; }
            set { ViewerViewModel.SidebarWidth = value; }
        }

        /// <summary>
        /// Re-populates the panel.
        /// </summary>
        public virtual void Refresh()
        {
        }

        /// <summary>
        /// Clears the sidebar panel.
        /// </summary>
        public virtual void Clear()
        {
        }

        /// <summary>
        /// Gets or sets the associated context menu.
        /// </summary>
        public virtual ContextMenuStrip ContextMenu { get; set; }

        /// <summary>
        /// Gets or sets the text associated with the panel.
        /// </summary>
        public virtual string Text { get; set; }

        /// <summary>
        /// Where the <see cref="P:Visible"/> property derivative is hidden  
        /// </summary>
        protected abstract bool VisibleRuntime { get; set; }

        /// <summary>
        /// Where the <see cref="P:Enabled"/> property derivative is hidden  
        /// </summary>
        protected abstract bool EnabledRuntime { get; set; }
    }
}
