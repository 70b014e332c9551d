using System;
using System.ComponentModel;
using System.Windows;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using System.Threading;
using TocPanelView = GrapeCity.QuaveRen.Viewer.Wpf.View.TocPanel;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    /// <summary>
    /// Viewer's sidebar with panels for search, params, TOC and thumbnails.
    /// </summary>
    [DesignTimeVisible(false)]
    public sealed class Sidebar : DependencyObject, IDisposable
    {
        private readonly ViewerViewModel _viewerViewModel;
        private readonly DisposablesCollection _listeners;

        /// <summary>
        /// The panels are created before _viewerViewModel is assigned. None of them reads it from
        /// this object.
        /// </summary>
        internal Sidebar(ViewerViewModel viewerViewModel, SynchronizationContext context)
        {
            _listeners = new DisposablesCollection();
            TocPanel = new TocPanel(viewerViewModel, context);
            SearchPanel = new SearchPanel(viewerViewModel, context);
            ParametersPanel = new ParametersPanel(viewerViewModel, context);
            ThumbnailsPanel = new ThumbnailsPanel(viewerViewModel, context);
            this._viewerViewModel = viewerViewModel;

            // The comparison breaks the loop. Setting Width writes SidebarWidth back through
            // OnWidth, which raises this listener again. That second time the values are equal, so
            // nothing is set.
            _listeners.Add(_viewerViewModel.Listen(m => m.SidebarWidth, () =>
            {
                context.Send(x =>
                {
                    if (_viewerViewModel.SidebarWidth != Width)
                        Width = _viewerViewModel.SidebarWidth;
                }, null);
            }));

            // Same pattern for the active tab: SelectedIndex writes ActiveTabIndex in
            // OnSelectedIndex, and the equality check stops the echo back.
            _listeners.Add(_viewerViewModel.Sidebar.Listen(m => m.ActiveTab, () =>
            {
                context.Send(x =>
                {
                    if (_viewerViewModel.Sidebar.ActiveTabIndex != SelectedIndex)
                        SelectedIndex = _viewerViewModel.Sidebar.ActiveTabIndex;
                }, null);
            }));
        }

        /// <summary>
        /// Removes all listeners
        /// </summary>
        public void Dispose()
        {
            // Listeners are disposed first, so no view-model change can marshal a Width or
            // SelectedIndex update onto a sidebar whose panels are being torn down.
            _listeners.Dispose();
            TocPanel.Dispose();
            SearchPanel.Dispose();
            ParametersPanel.Dispose();
            ThumbnailsPanel.Dispose();
        }

        internal TocPanelView TocView
        {
            get { return TocPanel.TocView; }
            set { TocPanel.TocView = value; }
        }

        /// <summary>
        /// Gets <see cref="TocPanel"/> of the sidebard.
        /// </summary>
        public TocPanel TocPanel { get; private set; }

        /// <summary>
        /// Gets <see cref="SearchPanel"/> of the sidebard.
        /// </summary>
        public SearchPanel SearchPanel { get; private set; }

        /// <summary>
        ///Gets <see cref="ParametersPanel "/> of the sidebard.
        /// </summary>
        public ParametersPanel ParametersPanel { get; private set; }

        /// <summary>
        /// Gets <see cref="ThumbnailsPanel "/> of the sidebard.
        /// </summary>
        public ThumbnailsPanel ThumbnailsPanel { get; private set; }

        /// <summary>
        /// Identifies the SelectedIndex dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int), typeof(Sidebar),
                new PropertyMetadata(0, OnSelectedIndex));
        private static void OnSelectedIndex(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Sidebar bar = (Sidebar)d;
            int selectedIndex = (int)e.NewValue;
            // No range check is made here. Any int is passed to the view model as the active tab
            // index.
            bar._viewerViewModel.Sidebar.ActiveTabIndex = selectedIndex;
        }
        /// <summary>
        /// Gets or sets selected index of the sidebar.
        /// </summary>
        [DefaultValue(0)]
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        /// <summary>
        /// Identifies the Width dependency property.
        /// </summary>
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(int), typeof(Sidebar),
                new PropertyMetadata(200, OnWidth));

        private static void OnWidth(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Sidebar bar = (Sidebar)d;
            int width = (int)e.NewValue;
            // The width is forwarded as is, and the view model decides what to keep. The listener
            // above then syncs Width back if the view model changes it.
            bar._viewerViewModel.SidebarWidth = width;
        }

        /// <summary>
        /// Gets or sets width of the sidebar.
        /// </summary>
        [DefaultValue(200)]
        public int Width
        {
            get { return (int)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        /// <summary>
        /// Toggles visibility of the pane with the current index.
		/// </summary>	 
        public void ToggleVisibility()
        {
            // Only flips the collapsed state in the view model. SelectedIndex and Width are left
            // unchanged.
            _viewerViewModel.SidebarCollapsed = !_viewerViewModel.SidebarCollapsed;
        }

        /// <summary>
        /// Occurs when <see cref="SelectedIndex"/> is changed.
        /// </summary>
        public event EventHandler SelectedIndexChanged;

        internal void RaiseSelectedIndexChanged(object sender)
        {
            // The sender is whatever the caller passes, not necessarily this Sidebar.
            if (SelectedIndexChanged != null) SelectedIndexChanged(sender, EventArgs.Empty);
        }
    }
}
