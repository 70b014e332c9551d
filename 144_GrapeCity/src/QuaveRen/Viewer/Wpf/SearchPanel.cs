using System.ComponentModel;
using System.Threading;
using System.Windows;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;
using GrapeCity.Viewer.Common.Model;
namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    /// <summary>
    /// SeachPanel of the sidebar
    /// </summary>
    [DesignTimeVisible(false)]
    public sealed class SearchPanel : SidebarPanel
    {
        private readonly DisposablesCollection _listeners;

        internal SearchPanel(ViewerViewModel viewerViewModel, SynchronizationContext context)
            : base(viewerViewModel)
        {
            // The view model's state is sent back to the dependency properties on the UI thread, as
            // Sidebar does for its Width; the equality check stops the echo through OnVisible/OnEnabled.
            _listeners = new DisposablesCollection();
            _listeners.Add(ViewerViewModel.Sidebar.Listen(m => m.SearchPanelVisible, () =>
            {
                if (VisibleRuntime != Visible)
                    context.Send(x => Visible = VisibleRuntime, null);
            }));
            _listeners.Add(ViewerViewModel.Sidebar.Listen(m => m.SearchPanelEnabled, () =>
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
        /// Indicates if the SearchPanel is Visible
        /// </summary>
        protected internal override bool VisibleRuntime
        {
            // The panel keeps no visibility of its own. The sidebar view model holds the value, so
            // Visible is only a request passed on to it.
            get { return ViewerViewModel.Sidebar.SearchPanelVisible; }
            set { ViewerViewModel.Sidebar.SearchPanelVisible = value; }
        }
        /// <summary>
        /// Indicates if the SearchPanel is Enabled
        /// </summary>
        protected internal override bool EnabledRuntime
        {
            get { return ViewerViewModel.Sidebar.SearchPanelEnabled; }
            set { ViewerViewModel.Sidebar.SearchPanelEnabled = value; }
        }
        /// <summary>
        /// Clears the search results
        /// </summary>
        public override void Clear()
        {
            // Clears by running the pane's command rather than resetting Text, so the search pane
            // does its own clearing.
            ViewerViewModel.Sidebar.SearchPane.Clear.Execute(null);
        }

        /// <summary>
        /// Identifies the Visible dependency property.
        /// </summary>
        public static readonly DependencyProperty VisibleProperty =
            DependencyProperty.Register("Visible", typeof(bool), typeof(SearchPanel),
                new PropertyMetadata(true, OnVisible));
        private static void OnVisible(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SearchPanel panel = (SearchPanel)d;
            // e.NewValue is always a bool here, because the property is registered with
            // typeof(bool).
            bool isVisible = (bool)e.NewValue;
            panel.VisibleRuntime = isVisible;
            // The view model may keep a different value than the one asked for. If so, the
            // property is set back to the model's value. That re-enters this callback with a value
            // the model already holds, so the second pass makes no further change.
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
            DependencyProperty.Register("Enabled", typeof(bool), typeof(SearchPanel),
                new PropertyMetadata(true, OnEnabled));
        private static void OnEnabled(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SearchPanel panel = (SearchPanel)d;
            bool isEnabled = (bool)e.NewValue;
            panel.EnabledRuntime = isEnabled;
            // Same write-back as for Visible: a value the model refuses is replaced with the
            // model's value, so Enabled never differs from the model after this callback.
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
        /// Gets or Sets a text to find
        /// </summary>
        [DefaultValue("")]
        public override string Text
        {
            // Text is stored only in the search pane of the view model. Reading it returns
            // whatever the pane holds, including changes made from the UI.
            get { return ViewerViewModel.Sidebar.SearchPane.Text; }
            set { ViewerViewModel.Sidebar.SearchPane.Text = value; }
        }
    }
}
