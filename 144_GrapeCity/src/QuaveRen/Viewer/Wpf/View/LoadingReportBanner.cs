using System;
using System.Windows;
using System.Windows.Controls;
using GrapeCity.QuaveRen.Viewer.Wpf.Framework.Toolkit;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    /// <summary>
    /// Intializing report banner.
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    [TemplatePart(Name = WaitMessageElementName, Type = typeof(GifImage))]
    public class LoadingReportBanner : UserControl
    {
        private const string WaitMessageElementName = "WaitMessageElement";

        private GifImage _media;

        /// <summary>
        /// Initializes static members of the <see cref="LoadingReportBanner"/> class.
        /// </summary>
        static LoadingReportBanner()
        {
            // Overriding the metadata lets the banner start or stop the animation whenever it is
            // shown or hidden, with no extra handler.
            VisibilityProperty.OverrideMetadata(
                typeof(LoadingReportBanner),
                new FrameworkPropertyMetadata(VisibilityPropertyChanged));
        }

        private static void VisibilityPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {            
            var countinueReportBanner = (LoadingReportBanner)sender;
            countinueReportBanner.PlayMedia();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadingReportBanner"/> class.
        /// </summary>
        public LoadingReportBanner()
        {
            DefaultStyleKey = typeof(LoadingReportBanner);
        }

        /// <summary>
        /// Builds the visual tree for this instance when overridden in a derived class.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template may lack the part or hold another type; PlayMedia then does nothing.
            _media = GetTemplateChild(WaitMessageElementName) as GifImage;
            // Visibility may have changed before the template existed, so the current state is
            // applied here.
            PlayMedia();
        }

        private void PlayMedia()
        {
            if (_media == null)
            {
                return;
            }
            
            // Hidden and Collapsed both stop the animation, so a hidden banner keeps no animation
            // running.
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
