using System.ComponentModel;
using System.Threading;
using System.Windows;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    /// <summary>
    /// ThumbnailPanel of the sidebad
    /// </summary>
    [DesignTimeVisible(false)]
    public sealed class ThumbnailsPanel : SidebarPanel
    {
        private readonly DisposablesCollection _listeners;

        internal ThumbnailsPanel(ViewerViewModel viewerViewModel, SynchronizationContext context)
            : base(viewerViewModel)
        {
            // The view model's state is sent back to the dependency properties on the UI thread, as
            // Sidebar does for its Width; the equality check stops the echo through OnVisible/OnEnabled.
            _listeners = new DisposablesCollection();
            _listeners.Add(ViewerViewModel.Sidebar.Listen(m => m.ThumbnailPanelVisible, () =>
            {
                if (VisibleRuntime != Visible)
                    context.Send(x => Visible = VisibleRuntime, null);
            }));
            _listeners.Add(ViewerViewModel.Sidebar.Listen(m => m.ThumbnailPanelEnabled, () =>
            {
                if (EnabledRuntime != Enabled)
                    context.Send(x => Enabled = EnabledRuntime, null);
            }));
        }

        /// <summary>
        /// Removes all listeners
        /// </summary>
        public override void Dispose()
        {
            _listeners.Dispose();
        }

        /// <summary>
        /// Indicates if the panel is visible
        /// </summary>
        protected internal override bool VisibleRuntime
        {
            // Reads straight from the sidebar view model, so changes made there show up here
            // without any listener.
            get { return ViewerViewModel.Sidebar.ThumbnailPanelVisible; }
            set { ViewerViewModel.Sidebar.ThumbnailPanelVisible = value; }
        }
        /// <summary>
        /// Indicates if the panel is enabled
        /// </summary>
        protected internal override bool EnabledRuntime
        {
            get { return ViewerViewModel.Sidebar.ThumbnailPanelEnabled; }
            set { ViewerViewModel.Sidebar.ThumbnailPanelEnabled = value; }
        }

        /// <summary>
        /// Identifies the Visible dependency property.
        /// </summary>
        public static readonly DependencyProperty VisibleProperty =
            DependencyProperty.Register("Visible", typeof(bool), typeof(ThumbnailsPanel),
                new PropertyMetadata(true, OnVisible));
        private static void OnVisible(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ThumbnailsPanel panel = (ThumbnailsPanel)d;
            bool isVisible = (bool)e.NewValue;
            // The view model is the single source of truth. This dependency property only mirrors
            // ThumbnailPanelVisible.
            panel.VisibleRuntime = isVisible;
            // If the view model does not accept the requested visibility, Visible is reset to the
            // model's value. The re-entered callback then sets a value the model already has,
            // which ends the round trip.
            if (panel.VisibleRuntime != isVisible) panel.Visible = panel.VisibleRuntime;
        }
        /// <summary>
        /// Indicates if the panel is visible
        /// </summary>
        [DefaultValue(true)]
        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        /// <summary>
        /// Identifies the Enabled dependency property.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.Register("Enabled", typeof(bool), typeof(ThumbnailsPanel),
                new PropertyMetadata(true, OnEnabled));
        private static void OnEnabled(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ThumbnailsPanel panel = (ThumbnailsPanel)d;
            bool isEnabled = (bool)e.NewValue;
            panel.EnabledRuntime = isEnabled;
            // Keeps Enabled equal to ThumbnailPanelEnabled even when the model overrides the
            // requested value.
            if (panel.EnabledRuntime != isEnabled) panel.Enabled = panel.EnabledRuntime;
        }
        /// <summary>
        /// Indicates if the panel is enabled
        /// </summary>
        [DefaultValue(true)]
        public bool Enabled
        {
            get { return (bool)GetValue(EnabledProperty); }
            set { SetValue(EnabledProperty, value); }
        }

        /// <summary>
        /// Gets or Sets the text of the thumbnails pane
        /// </summary>
        [DefaultValue("")]
        public override string Text
        {
            // The text lives in the thumbnails pane of the view model, and this property holds no
            // copy of it.
            get { return ViewerViewModel.Sidebar.ThumbnailsPane.Text; }
            set { ViewerViewModel.Sidebar.ThumbnailsPane.Text = value; }
        }

    }
}
