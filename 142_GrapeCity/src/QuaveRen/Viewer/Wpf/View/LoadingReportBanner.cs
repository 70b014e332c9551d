/*
 * Starts the animated wait image from the control template while the banner is visible and stops
 * it otherwise. The Visibility change callback and template application both call PlayMedia, so
 * whichever runs last sets the animation state.
 */
namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using Framework.Toolkit;

    /// <summary>
    /// Implements a component for display while a report is loading
    /// </summary>
    [DesignTimeVisible(false)]
    [TemplatePart(Name = WaitMessageElementName, Type = typeof(GifImage))]
    public class LoadingReportBanner : UserControl
    {
        private const string WaitMessageElementName = "WaitMessageElement";

        private GifImage _media;

        static LoadingReportBanner()
        {
            // Overriding the metadata for this type alone hooks its Visibility changes without
            // affecting other controls.
            VisibilityProperty.OverrideMetadata(typeof(LoadingReportBanner), new FrameworkPropertyMetadata(VisibilityPropertyChanged));
        }

        private static void VisibilityPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var b = (LoadingReportBanner)sender;
            b.PlayMedia();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadingReportBanner"/>
        /// </summary>
        public LoadingReportBanner()
        {
            DefaultStyleKey = typeof(LoadingReportBanner);
        }

        /// <inheritdoc/>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _media = GetTemplateChild(WaitMessageElementName) as GifImage;
            PlayMedia();
        }

        private void PlayMedia()
        {
            // Visibility can change before OnApplyTemplate runs, or the template may have no
            // GifImage part; then there is nothing to animate.
            if (_media == null)
            {
                return;
            }

            if (Visibility == Visibility.Visible)
            {
                _media.StartAnimation();
            }
            else
            {
                _media.StopAnimation();
            }
        }
    }
}
