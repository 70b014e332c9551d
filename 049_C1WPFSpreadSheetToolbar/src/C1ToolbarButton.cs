using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.ComponentModel;

namespace C1.WPF.SpreadSheet.Toolbar
{
    /// <summary>
    /// Represents a button control in the C1Toolbar that can respond to user input and raise a Click event. It displays images and captions in different ways based on the size.
    /// </summary>
    [LicenseProvider]
    public class C1ToolbarButton : Button, IC1ToolbarControl
    {
        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="C1ToolbarButton"/> class.
        /// </summary>
        public C1ToolbarButton()
        {
            this.DefaultStyleKey = typeof(C1ToolbarButton);
        }

        #endregion

        #region Dependency Property

        /// <summary>
        /// Identifies the <see cref="LabelTitle"/> dependency property.
        /// </summary> 
        public static readonly DependencyProperty LabelTitleProperty =
            DependencyProperty.Register(
            "LabelTitle",
            typeof(string),
            typeof(C1ToolbarButton),
            new PropertyMetadata("", OnButtonChanged));

        /// <summary>
        /// Identifies the <see cref="SmallImageSource"/> dependency property.
        /// </summary> 
        public static readonly DependencyProperty SmallImageSourceProperty =
            DependencyProperty.Register("SmallImageSource", typeof(ImageSource), typeof(C1ToolbarButton),
            new PropertyMetadata(null, OnButtonChanged));

        /// <summary>
        /// Identifies the <see cref="LargeImageSource"/> dependency property.
        /// </summary> 
        public static readonly DependencyProperty LargeImageSourceProperty =
            DependencyProperty.Register("LargeImageSource", typeof(ImageSource), typeof(C1ToolbarButton),
            new PropertyMetadata(null, OnButtonChanged));

        /// <summary>
        /// Identifies the <see cref="MouseOverBrush"/> dependency property.
        /// </summary> 
        public static readonly DependencyProperty MouseOverBrushProperty =
            DependencyProperty.Register("MouseOverBrush", typeof(Brush), typeof(C1ToolbarButton), null);

        /// <summary>
        /// Identifies the <see cref="PressedBrush"/> dependency property.
        /// </summary> 
        public static readonly DependencyProperty PressedBrushProperty =
            DependencyProperty.Register("PressedBrush", typeof(Brush), typeof(C1ToolbarButton), null);

        #endregion

        #region Dependency Property Implementation

        private static void OnButtonChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var element = (FrameworkElement)obj;
            element.InvalidateMeasure();
        }

        #endregion

        #region Public Property

        /// <summary>
        /// Gets or sets the title after image.
        /// </summary>
        public string LabelTitle
        {
            get { return (string)GetValue(LabelTitleProperty); }
            set { SetValue(LabelTitleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the small <see cref="ImageSource"/> to be displayed on the button 
        /// when the button is in normal size.
        /// </summary>
        public ImageSource SmallImageSource
        {
            get { return (ImageSource)GetValue(SmallImageSourceProperty); }
            set { SetValue(SmallImageSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the large <see cref="ImageSource"/> to be displayed on the button 
        /// when the button is in large size.
        /// </summary>
        public ImageSource LargeImageSource
        {
            get { return (ImageSource)GetValue(LargeImageSourceProperty); }
            set { SetValue(LargeImageSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color used to fill the button when the mouse is over the button.
        /// </summary>
        public Brush MouseOverBrush
        {
            get { return (Brush)GetValue(MouseOverBrushProperty); }
            set { SetValue(MouseOverBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color used to fill the button when the button is pressed.
        /// </summary>
        public Brush PressedBrush
        {
            get { return (Brush)GetValue(PressedBrushProperty); }
            set { SetValue(PressedBrushProperty, value); }
        }

        #endregion

        #region Accompany Code

        #region IC1ToolbarControl

        /// <summary>
        /// Raises the Click event.
        /// </summary>
        void IC1ToolbarControl.FireClick()
        {
            this.OnClick();
        }

        /// <summary>
        /// The requested state is passed through GetState, so "Large" falls back to a small-image
        /// layout when only a small image exists. The new state takes effect at the next measure.
        /// </summary>
        void IC1ToolbarControl.ChangeState(string state)
        {
            this._state = ButtonHelper.GetState(state, LargeImageSource, SmallImageSource, LabelTitle);
            this.InvalidateMeasure();
        }

        #endregion

        private string _state;
        private ButtonHelper _helper = new ButtonHelper();

        #region override

        protected override Size MeasureOverride(Size availableSize)
        {
            // Until ChangeState sets a state, the layout comes from the images and the label. For
            // example, a small image alone gives "Small".
            string state = _state ?? ButtonHelper.GetDefaultState(LargeImageSource, SmallImageSource, LabelTitle);

            var size = _helper.Measure(state, availableSize);

            // The Padding is added to the size of the visible view. A view that is 32x20 with a
            // Padding of 2 on every side gives 36x24.
            return new Size(size.Width + this.Padding.Left + this.Padding.Right,
                size.Height + this.Padding.Top + this.Padding.Bottom);
        }

        #endregion

        #region OnApplyTemplate

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // 1. layout partss
            IEnumerable<string> parts = new[] { "img1", "img2", "img3" };
            foreach (var name in parts)
                this._helper.UpdateImage(GetTemplateChild(name) as Image);

            // Any part may be missing from a custom template. The fields are then null, and
            // UpdateState skips them.
            this._helper.InitParts(
                this.GetTemplateChild("LargeView") as Panel,
                this.GetTemplateChild("MediumView") as Panel,
                this.GetTemplateChild("SmallView") as Panel,
                this.GetTemplateChild("LargeText") as TextBlock,
                this.GetTemplateChild("MediumText") as TextBlock,
                this.GetTemplateChild("contentPresenter") as ContentPresenter);
        }

        #endregion

        #endregion
    }

    internal class ButtonHelper
    {
        #region members

        private Panel largeView;
        private Panel mediumView;
        private Panel smallView;
        private TextBlock largeText;
        private TextBlock mediumText;
        private ContentPresenter presenter;

        #endregion

        #region static util methods

        /// <summary>
        /// "Large" is the default whenever a large image exists or no image exists. Without a large
        /// image, a null label gives "Small", and any other label, even an empty string, gives
        /// "Medium".
        /// </summary>
        public static string GetDefaultState(ImageSource largeImageSource, ImageSource smallImageSource, string labelTitle)
        {
            if (largeImageSource == null && smallImageSource != null)
                return labelTitle == null ? "Small" : "Medium";

            return "Large";
        }

        /// <summary>
        /// Only a "Large" request is changed, and only to fall back when the large image is
        /// missing. Any other string, including an unknown name or null, is returned as it is.
        /// </summary>
        public static string GetState(string state, ImageSource largeImageSource, ImageSource smallImageSource, string labelTitle)
        {
            if (state == "Large")
            {
                if (largeImageSource == null && smallImageSource != null)
                    return labelTitle == null ? "Small" : "Medium";
            }

            return state;
        }

        #endregion

        #region util methods

        public Size Measure(string state, Size availableSize)
        {
            // Each caption is hidden when its text is empty, so that an empty caption adds no
            // height or width to the view.
            SetTextVisiblity(largeText);
            SetTextVisiblity(mediumText);

            // A null or empty state leaves the view visibility unchanged from the previous
            // measure.
            if (!string.IsNullOrEmpty(state))
                UpdateState(state);

            Size size1 = MeasureView(availableSize);

            var size2 = new Size();
            if (presenter != null)
            {
                presenter.Measure(availableSize);
                size2 = presenter.DesiredSize;
            }

            // The result is the larger of the view size and the content presenter size in each
            // dimension. For example, a 40x60 view and a 50x20 presenter give 50x60.
            return new Size(Math.Max(size1.Width, size2.Width), Math.Max(size1.Height, size2.Height));
        }

        /// <summary>
        /// The checks run in the order small, medium, large, so the first visible view is measured.
        /// The large view is also the fallback when neither of the other two is visible. A view
        /// missing from the template is skipped, and an empty size is returned if none is found.
        /// </summary>
        private Size MeasureView(Size availableSize)
        {
            if (smallView != null && smallView.Visibility == Visibility.Visible)
            {
                smallView.Measure(availableSize);
                return smallView.DesiredSize;
            }
            else if (mediumView != null && mediumView.Visibility == Visibility.Visible)
            {
                mediumView.Measure(availableSize);
                return mediumView.DesiredSize;
            }
            else if (largeView != null)
            {
                largeView.Measure(availableSize);
                return largeView.DesiredSize;
            }
            else
            {
                return new Size();
            }
        }

        private void SetTextVisiblity(TextBlock tb)
        {
            if (tb != null)
                tb.Visibility = string.IsNullOrEmpty(tb.Text) ? Visibility.Collapsed : Visibility.Visible;
        }

        private void UpdateState(string state)
        {
            // An unknown state name matches no case, so every view keeps its current visibility.
            switch (state)
            {
                case "Small":
                    if (smallView != null) smallView.Visibility = Visibility.Visible;
                    if (mediumView != null) mediumView.Visibility = Visibility.Collapsed;
                    if (largeView != null) largeView.Visibility = Visibility.Collapsed;

                    break;
                case "Medium":
                    if (smallView != null) smallView.Visibility = Visibility.Collapsed;
                    if (mediumView != null) mediumView.Visibility = Visibility.Visible;
                    if (largeView != null) largeView.Visibility = Visibility.Collapsed;

                    break;
                case "Large":
                    if (smallView != null) smallView.Visibility = Visibility.Collapsed;
                    if (mediumView != null) mediumView.Visibility = Visibility.Collapsed;
                    if (largeView != null) largeView.Visibility = Visibility.Visible;

                    break;
            }
        }

        #region methods to handle panel and textblock

        public void InitParts(Panel lv, Panel mv, Panel sv, TextBlock ltb, TextBlock mtb, ContentPresenter pr)
        {
            this.largeView = lv;
            this.mediumView = mv;
            this.smallView = sv;
            this.largeText = ltb;
            this.mediumText = mtb;
            this.presenter = pr;
        }

        public void UpdateImage(Image img)
        {
            if (img != null)
            {
                UpdateImageSource(img);
                // SourceUpdated is raised only for bindings that have NotifyOnSourceUpdated turned
                // on. A source that changes any other way keeps the old size.
                img.SourceUpdated += img_SourceUpdated;
            }
        }

        private void img_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            var img = sender as Image;
            if (img != null) UpdateImageSource(img);
        }

        /// <summary>
        /// The image is sized to the bitmap's pixel dimensions, so a 16x16-pixel bitmap shows at
        /// 16x16 device-independent units whatever its DPI. Sources that are not bitmaps keep their
        /// layout size.
        /// </summary>
        private void UpdateImageSource(Image img)
        {
            var bs = img.Source as BitmapSource;
            if (bs != null)
            {
                img.Width = bs.PixelWidth;
                img.Height = bs.PixelHeight;
                img.Stretch = Stretch.Uniform;
            }
        }

        #endregion

        #endregion
    }
}
