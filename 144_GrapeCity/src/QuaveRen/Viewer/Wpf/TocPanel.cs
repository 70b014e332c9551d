using System.ComponentModel;
using System.Threading;
using System.Windows;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using TocPanelView = GrapeCity.QuaveRen.Viewer.Wpf.View.TocPanel;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    /// <summary>
    /// TocPanel of the sidebar
    /// </summary>
    [DesignTimeVisible(false)]
    public sealed class TocPanel : SidebarPanel
    {
        private readonly DisposablesCollection _listeners;

        internal TocPanel(ViewerViewModel viewerViewModel, SynchronizationContext context)
            : base(viewerViewModel)
        {
            // The view model's state is sent back to the dependency properties on the UI thread, as
            // Sidebar does for its Width; the equality check stops the echo through OnVisible/OnEnabled.
            _listeners = new DisposablesCollection();
            _listeners.Add(ViewerViewModel.Sidebar.Listen(m => m.TocPanelVisible, () =>
            {
                if (VisibleRuntime != Visible)
                    context.Send(x => Visible = VisibleRuntime, null);
            }));
            _listeners.Add(ViewerViewModel.Sidebar.Listen(m => m.TocPanelEnabled, () =>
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
        /// Displays <see cref="TocPanelView"/> in the panel
        /// </summary>
        internal TocPanelView TocView { get; set; }

        /// <summary>
        /// Indicates if the panel is visible
        /// </summary>
        protected internal override bool VisibleRuntime
        {
            get { return ViewerViewModel.Sidebar.TocPanelVisible; }
            set { ViewerViewModel.Sidebar.TocPanelVisible = value; }
        }
        /// <summary>
        /// Indicates if the panel is enabled
        /// </summary>
        protected internal override bool EnabledRuntime
        {
            get { return ViewerViewModel.Sidebar.TocPanelEnabled; }
            set { ViewerViewModel.Sidebar.TocPanelEnabled = value; }
        }
        /// <summary>
        /// Clears the Toc
        /// </summary>
        public override void Clear()
        {
            // Runs the TOC's clear command. The Text property and the TocView reference are left
            // untouched.
            ViewerViewModel.Sidebar.Toc.ClearToc.Execute(null);
        }
        /// <summary>
        /// Refreshes the Toc
        /// </summary>
        public override void Refresh()
        {
            // Runs the refresh command of the TOC view model. Nothing is rebuilt directly in this
            // panel.
            ViewerViewModel.Sidebar.Toc.RefreshToc.Execute(null);
        }


        /// <summary>
        /// Identifies the Expanded dependency property.
        /// </summary>
        public static readonly DependencyProperty ExpandedProperty =
            DependencyProperty.Register("Expanded", typeof(bool), typeof(TocPanel),
                new PropertyMetadata(false, OnExpanded));
        private static void OnExpanded(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TocPanel tocPanel = (TocPanel)d;
            bool expanded = (bool)e.NewValue;
            // Passed to the TOC view model on every change. No value is read back, so a model that
            // ignores it leaves Expanded out of step.
            tocPanel.ViewerViewModel.Sidebar.Toc.Expanded = expanded;
        }
        /// <summary>
        /// Identifies if all Toc nodes are Expanded
        /// </summary>
        [DefaultValue(true)]
        public bool Expanded
        {
            get { return (bool)GetValue(ExpandedProperty); }
            set { SetValue(ExpandedProperty, value); }
        }
        /// <summary>
        /// Identifies the Visible dependency property.
        /// </summary>
        public static readonly DependencyProperty VisibleProperty =
            DependencyProperty.Register("Visible", typeof(bool), typeof(TocPanel),
                new PropertyMetadata(false, OnVisible));
        /// <summary>
        /// Unlike the other panels, Visible and Enabled are registered here with a default of
        /// false.
        /// </summary>
        private static void OnVisible(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TocPanel tocPanel = (TocPanel)d;
            bool isVisible = (bool)e.NewValue;
            tocPanel.VisibleRuntime = isVisible;
            // If the view model rejects the new visibility, Visible is set to the model's value.
            // The nested callback sees the model already agreeing and stops.
            if (tocPanel.VisibleRuntime != isVisible) tocPanel.Visible = tocPanel.VisibleRuntime;
        }
        /// <summary>
        /// Indicates if the panel is visible
        /// </summary>
        [DefaultValue(false)]
        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        /// <summary>
        /// Identifies the Enabled dependency property.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.Register("Enabled", typeof(bool), typeof(TocPanel),
                new PropertyMetadata(false, OnEnabled));
        private static void OnEnabled(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TocPanel tocPanel = (TocPanel)d;
            bool isEnabled = (bool)e.NewValue;
            tocPanel.EnabledRuntime = isEnabled;
            // Same write-back for Enabled, so the property always ends up matching
            // TocPanelEnabled.
            if (tocPanel.EnabledRuntime != isEnabled) tocPanel.Enabled = tocPanel.EnabledRuntime;
        }

        /// <summary>
        /// Indicates if the panel is enabled
        /// </summary>
        [DefaultValue(false)]
        public bool Enabled
        {
            get { return (bool)GetValue(EnabledProperty); }
            set { SetValue(EnabledProperty, value); }
        }

        /// <summary>
        /// Gets the selected node of the Toc
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public object SelectedItem
        {
            // TocView is assigned from outside (through Sidebar.TocView) and may still be null. In
            // that case there is no selection, so null is returned.
            get { if (TocView == null) return null; return TocView.SelectedItem; }
        }

        /// <summary>
        /// Gets or Sets a text to jump to the node
        /// </summary>
        [DefaultValue("")]
        public override string Text
        {
            // Text is kept in the TOC view model. Setting it hands the text to the model to find
            // the matching node.
            get { return ViewerViewModel.Sidebar.Toc.Text; }
            set { ViewerViewModel.Sidebar.Toc.Text = value; }
        }
    }
}
