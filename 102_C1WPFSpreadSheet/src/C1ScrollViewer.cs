using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// A control derived from the <see cref="T:System.Windows.Controls.ContentControl" /> control that allows
    /// the display of content that is larger than the available display area.
    /// </summary>
    [TemplatePart(Name = ScrollViewerElementName, Type = typeof(ScrollViewer))]
    [System.ComponentModel.LicenseProvider(typeof(C1.Util.Licensing.ProviderInfo))]
    public class C1ScrollViewer : ContentControl
    {
        /// <summary>
        /// Identifies the the control part with the name "ScrollViewer". This field references the
        /// name of ScrollViewer part within its template. You can use the name of the ScrollViewer part by
        /// calling the GetTemplateChild method.
        /// </summary>
        internal const string ScrollViewerElementName = "ScrollViewer";

        /// <summary>
        /// Command that moves the content up the vertical axis when fired.
        /// </summary>
        public static readonly RoutedCommand MoveUpCommand = new RoutedCommand("MoveUp", typeof(C1ScrollViewer));

        /// <summary>
        /// Command that moves the content down the vertical axis when fired.
        /// </summary>
        public static readonly RoutedCommand MoveDownCommand = new RoutedCommand("MoveDown", typeof(C1ScrollViewer));

        /// <summary>
        /// Command that moves the content right on the horizontal axis when fired.
        /// </summary>
        public static readonly RoutedCommand MoveRightCommand = new RoutedCommand("MoveRight", typeof(C1ScrollViewer));

        /// <summary>
        /// Command that moves the content left on the horizontal axis when fired.
        /// </summary>
        public static readonly RoutedCommand MoveLeftCommand = new RoutedCommand("MoveLeft", typeof(C1ScrollViewer));

        /// <summary>
        /// Command that scrolls the content to top - start position when fired.
        /// </summary>
        public static readonly RoutedCommand MoveTopCommand = new RoutedCommand("MoveTop", typeof(C1ScrollViewer));

        /// <summary>
        /// Command that scrolls the content to bottom - end position when fired.
        /// </summary>
        public static readonly RoutedCommand MoveBottomCommand = new RoutedCommand("MoveBottom", typeof(C1ScrollViewer));

        /// <summary>
        /// Command that scrolls the content right-end position on the horizontal axis when fired.
        /// </summary>
        public static readonly RoutedCommand MoveRightEndCommand = new RoutedCommand("MoveRightEnd", typeof(C1ScrollViewer));

        /// <summary>
        /// Command that scrolls the content left-end position on the horizontal axis when fired.
        /// </summary>
        public static readonly RoutedCommand MoveLeftEndCommand = new RoutedCommand("MoveLeftEnd", typeof(C1ScrollViewer));

        #region requare part fields

        internal ScrollViewer _elementScrollViewer;

        #endregion

        #region Registration
        /// <summary>
        /// Identifies the the <see cref="P:ExtentHeight" /> dependency property.
        /// This dependency property indicates the vertical size of the content.
        /// </summary>
        public static readonly DependencyProperty ExtentHeightProperty =
            DependencyProperty.Register("ExtentHeight", typeof(double),
            typeof(C1ScrollViewer), null);

        /// <summary>
        /// Identifies the the <see cref="P:ExtentWidth" /> dependency property.
        /// This dependency property indicates the horizontal size of the content.
        /// </summary>
        public static readonly DependencyProperty ExtentWidthProperty =
            DependencyProperty.Register("ExtentWidth", typeof(double),
            typeof(C1ScrollViewer), null);

        /// <summary>
        /// Identifies the the <see cref="P:HorizontalOffset" /> dependency property.
        /// This dependency property indicates the current horizontal offset.
        /// </summary>
        public static readonly DependencyProperty HorizontalOffsetProperty =
            DependencyProperty.Register("HorizontalOffset", typeof(double),
            typeof(C1ScrollViewer), null);

        /// <summary>
        /// Identifies the the <see cref="P:ScrollableHeight" /> dependency property.
        /// This dependency property indicates how high content can be scrolled along the vertical axis,
        /// which essentially represents: ExtentHeight - ViewportHeight, or 0. 0 is returned if the difference is negative.
        /// </summary>
        public static readonly DependencyProperty ScrollableHeightProperty =
            DependencyProperty.Register("ScrollableHeight", typeof(double),
            typeof(C1ScrollViewer), null);

        /// <summary>
        /// Identifies the the <see cref="P:ScrollableWidth" /> dependency property.
        /// This dependency property indicates how far content can be scrolled along the horizontal axis,
        /// which essentially represents: ExtentWidth - ViewportWidth, or 0. 0 is returned if the difference is negative.
        /// </summary>
        public static readonly DependencyProperty ScrollableWidthProperty =
            DependencyProperty.Register("ScrollableWidth", typeof(double),
            typeof(C1ScrollViewer), null);

        /// <summary>
        /// Identifies the the <see cref="P:VerticalOffset" /> dependency property.
        /// This dependency property indicates the current vertical offset.
        /// </summary>
        public static readonly DependencyProperty VerticalOffsetProperty =
            DependencyProperty.Register("VerticalOffset", typeof(double),
            typeof(C1ScrollViewer), null);

        /// <summary>
        /// Identifies the the <see cref="P:ViewportHeight" /> dependency property.
        /// This dependency property indicates how much of the content is
        /// visible along the vertical axis, and can be thought of as the height of the viewable content.
        /// </summary>
        public static readonly DependencyProperty ViewportHeightProperty =
            DependencyProperty.Register("ViewportHeight", typeof(double),
            typeof(C1ScrollViewer), null);

        /// <summary>
        /// Identifies the the <see cref="P:ViewportWidth" /> dependency property.
        /// This dependency property indicates how much of the content is
        /// visible along the horizontal axis, and can be thought of as the width of the viewable content.
        /// </summary>
        public static readonly DependencyProperty ViewportWidthProperty =
            DependencyProperty.Register("ViewportWidth", typeof(double),
            typeof(C1ScrollViewer), null);

        /// <summary>
        /// Identifies the the <see cref="P:CanScrollUp" /> dependency property.
        /// This dependency property indicates that information whether the content can be scrolled up.
        /// </summary>
        public static readonly DependencyProperty CanScrollUpProperty =
            DependencyProperty.Register("CanScrollUp", typeof(bool),
            typeof(C1ScrollViewer), null);

        /// <summary>
        /// Identifies the the <see cref="P:CanScrollRight" /> dependency property.
        /// This dependency property indicates that information whether the content can be scrolled right.
        /// </summary>
        public static readonly DependencyProperty CanScrollRightProperty =
            DependencyProperty.Register("CanScrollRight", typeof(bool),
            typeof(C1ScrollViewer), null);

        /// <summary>
        /// Identifies the the <see cref="P:CanScrollLeft" /> dependency property.
        /// This dependency property indicates that information whether the content can be scrolled left.
        /// </summary>
        public static readonly DependencyProperty CanScrollLeftProperty =
            DependencyProperty.Register("CanScrollLeft", typeof(bool),
            typeof(C1ScrollViewer), null);

        /// <summary>
        /// Identifies the the <see cref="P:CanScrollDown" /> dependency property.
        /// This dependency property indicates that information whether the content can be scrolled down.
        /// </summary>
        public static readonly DependencyProperty CanScrollDownProperty =
            DependencyProperty.Register("CanScrollDown", typeof(bool),
            typeof(C1ScrollViewer), null);

        /// <summary>
        /// Identifies the <see cref="P:HorizontalSmallChange" /> dependency property. This dependency property
        /// indicates value of "small change" horizontal scrolling.
        /// </summary>
        public static readonly DependencyProperty HorizontalSmallChangeProperty =
            DependencyProperty.Register("HorizontalSmallChange", typeof(double),
            typeof(C1ScrollViewer), new PropertyMetadata(20.0));

        /// <summary>
        /// Identifies the <see cref="P:VerticalSmallChange" /> dependency property. This dependency property
        /// indicates value of "small change" vertical scrolling.
        /// </summary>
        public static readonly DependencyProperty VerticalSmallChangeProperty =
            DependencyProperty.Register("VerticalSmallChange", typeof(double),
            typeof(C1ScrollViewer), new PropertyMetadata(20.0));

        /// <summary>
        /// Identifies the the <see cref="P:VerticalScrollBarVisibility" /> dependency property.
        /// This dependency property indicates whether a design-time
        /// vertical scroll bar is shown.
        /// </summary>
        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty =
            DependencyProperty.Register("VerticalScrollBarVisibility", typeof(Visibility),
            typeof(C1ScrollViewer), null);

        /// <summary>
        /// Identifies the the <see cref="P:HorizontalScrollBarVisibility" /> dependency property.
        /// This dependency property indicates whether a design-time
        /// horizontal scroll bar is shown.
        /// </summary>
        public static readonly DependencyProperty HorizontalScrollBarVisibilityProperty =
            DependencyProperty.Register("HorizontalScrollBarVisibility", typeof(Visibility),
            typeof(C1ScrollViewer), null);

        /// <summary>
        /// Identifies the the <see cref="P:ScrollMode" /> dependency property.
        /// This dependency property indicates the scroll mode.
        /// </summary>
        public static readonly DependencyProperty ScrollModeProperty =
            DependencyProperty.Register("ScrollMode", typeof(ClickMode),
                typeof(C1ScrollViewer), null);

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the vertical size of the content.
        /// </summary>
        public double ExtentHeight
        {
            get { return (double)GetValue(ExtentHeightProperty); }
        }

        /// <summary>
        /// Gets the horizontal size of the content.
        /// </summary>
        public double ExtentWidth
        {
            get { return (double)GetValue(ExtentWidthProperty); }
        }
        /// <summary>
        /// Gets the current horizontal offset.
        /// </summary>
        public double HorizontalOffset
        {
            get { return (double)GetValue(HorizontalOffsetProperty); }
        }


        /// <summary>
        /// Gets a value indicating how high content can be scrolled along the vertical axis.
        /// This essentially represents: (ExtentHeight - ViewportHeight), or 0 if the difference is negative.
        /// </summary>
        public double ScrollableHeight
        {
            get { return (double)GetValue(ScrollableHeightProperty); }
        }

        /// <summary>
        /// Gets a value indicating how far content can be scrolled along the horizontal axis.
        /// This essentially represents: (ExtentWidth - ViewportWidth), or 0 if the difference is negative.
        /// </summary>
        public double ScrollableWidth
        {
            get { return (double)GetValue(ScrollableWidthProperty); }
        }

        /// <summary>
        /// Gets the current vertical offset.
        /// </summary>
        public double VerticalOffset
        {
            get { return (double)GetValue(VerticalOffsetProperty); }
        }

        /// <summary>
        /// Gets a value that indicates how much of the content is
        /// visible along the vertical axis, and can be thought of as the height of the viewable content.
        /// </summary>
        public double ViewportHeight
        {
            get { return (double)GetValue(ViewportHeightProperty); }
        }

        /// <summary>
        /// Gets a value that indicates how much of the content is
        /// visible along the horizontal axis, and can be thought of as the width of the viewable content.
        /// </summary>
        public double ViewportWidth
        {
            get { return (double)GetValue(ViewportWidthProperty); }
        }

        /// <summary>
        /// Gets a value indicating whether content can be scrolled up.
        /// </summary>
        public bool CanScrollUp
        {
            get { return (bool)GetValue(CanScrollUpProperty); }
            internal set { SetValue(CanScrollUpProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether content can be scrolled right.
        /// </summary>

        public bool CanScrollRight
        {
            get { return (bool)GetValue(CanScrollRightProperty); }
            internal set { SetValue(CanScrollRightProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether content can be scrolled left.
        /// </summary>
        public bool CanScrollLeft
        {
            get { return (bool)GetValue(CanScrollLeftProperty); }
            internal set { SetValue(CanScrollLeftProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether content can be scrolled down.
        /// </summary>
        public bool CanScrollDown
        {
            get { return (bool)GetValue(CanScrollDownProperty); }
            internal set { SetValue(CanScrollDownProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating value for "small change" horizontal
        /// scrolling.
        /// </summary>
        public double HorizontalSmallChange
        {
            get { return (double)GetValue(HorizontalSmallChangeProperty); }
            set { SetValue(HorizontalSmallChangeProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating value for "small change" vertical
        /// scrolling.
        /// </summary>
        public double VerticalSmallChange
        {
            get { return (double)GetValue(VerticalSmallChangeProperty); }
            set { SetValue(VerticalSmallChangeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the behavior of the vertical scroll bar.
        /// </summary>
        public Visibility VerticalScrollBarVisibility
        {
            get
            {
                return (Visibility)GetValue(VerticalScrollBarVisibilityProperty);

            }
            set
            {
                SetValue(VerticalScrollBarVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the behavior of the horizontal scroll bar.
        /// </summary>
        public Visibility HorizontalScrollBarVisibility
        {
            get
            {
                return (Visibility)GetValue(HorizontalScrollBarVisibilityProperty);
            }
            set
            {
                SetValue(HorizontalScrollBarVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that represents the scroll mode: Press, Release, Hover
        /// </summary>
        public ClickMode ScrollMode
        {
            get
            {
                return (ClickMode)GetValue(ScrollModeProperty);
            }
            set
            {
                SetValue(ScrollModeProperty, value);
            }
        }

        #endregion

        #region ScrollViewer part support

        /// <summary>
        /// Вызывает предварительные действия перед применением шаблона.
        /// </summary>
        private void OnBeforeApplyTemplate()
        {
            DataTemplate temp = null;

            if (ContentTemplateSelector != null)
            {
                temp = ContentTemplateSelector.SelectTemplate(Content, this);
            }
            if (ContentTemplate != null)
            {
                temp = ContentTemplate;
            }
            ContentTemplate = temp;

            if (_elementScrollViewer != null)
            {
                _elementScrollViewer.LayoutUpdated -= _elementScrollViewer_LayoutUpdated;
            }
        }

        #region Инициализация шаблона элемента управления

        /// <summary>
        /// Инициализация элемента _elementScrollViewer (control parts).
        /// </summary>
        private void InitializeScrollViewerPart()
        {
            this.SetBinding(VerticalOffsetProperty, Extensions.From(new Binding(), _elementScrollViewer, x => x.VerticalOffset));
            this.SetBinding(HorizontalOffsetProperty, Extensions.From(new Binding(), _elementScrollViewer, x => x.HorizontalOffset));
            this.SetBinding(ExtentHeightProperty, Extensions.From(new Binding(), _elementScrollViewer, x => x.ExtentHeight));
            this.SetBinding(ExtentWidthProperty, Extensions.From(new Binding(), _elementScrollViewer, x => x.ExtentWidth));
            this.SetBinding(ScrollableHeightProperty, Extensions.From(new Binding(), _elementScrollViewer, x => x.ScrollableHeight));
            this.SetBinding(ScrollableWidthProperty, Extensions.From(new Binding(), _elementScrollViewer, x => x.ScrollableWidth));
            this.SetBinding(ViewportHeightProperty, Extensions.From(new Binding(), _elementScrollViewer, x => x.ViewportHeight));
            this.SetBinding(ViewportWidthProperty, Extensions.From(new Binding(), _elementScrollViewer, x => x.ViewportWidth));
            
            _elementScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            _elementScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;

            _elementScrollViewer.LayoutUpdated += _elementScrollViewer_LayoutUpdated;
        }
        
        #endregion

        /// <summary>
        /// Inherited
        /// </summary>
        public override void OnApplyTemplate()
        {
            this.OnBeforeApplyTemplate();
            string errors = string.Empty;
            base.OnApplyTemplate();

            _elementScrollViewer = this.GetTemplateChild<ScrollViewer>(ScrollViewerElementName, true, ref errors);

            if (_elementScrollViewer != null)
                this.InitializeScrollViewerPart();

            if (!string.IsNullOrEmpty(errors))
            {
                if (this.Template == null)
                    return;

                if (!PlatformIndependent.IsInDesignMode(this))
                {
                    throw new InvalidOperationException(string.Format(
                        CultureInfo.InvariantCulture,
                        "Template cannot be applied to C1ScrollViewer.\nDetails: {0}",
                        /*0*/errors));
                }
            }
        }

        #region Методы получения parts, resource
        /// <summary>
        /// Returns a template child element. Checks its type casting and existence.
        /// </summary>
        /// <param name="childName">The name of the element to add to the TemplatedControl.</param>
        /// <param name="required">Indicates that the element must exist.
        /// If it is true and the element does not exist, the errors variable will receive an error message.</param>
        /// <param name="errors">In this variable will be saved occurred errors.</param>
        /// <returns>Returns the object if thereis one with the specified name and the requared type. Otherwise returns null.</returns>
        private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
        {
            DependencyObject child = base.GetTemplateChild(childName);

            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, child, required, ref errors);

            return child as T;
        }

        private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
        {
            object o = root.Resources[resourceName];

            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, o, required, ref errors);

            return o as T;
        }

        private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
        {
            return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
        }
        #endregion

        #endregion

        #region Methods
        
        /// <summary>
        /// Scrolls the content that is within the <see cref="extent of content Vertical Offset"/> to a specified vertical position.
        /// This method is called in the handlers of "Command" (Up, Down, Bottom and etc.), when they are fired.
        /// </summary>
        /// <param name="offset"> A value that represents a vertical position/offset of the content that you would like to scroll to.</param>
        public void ScrollToVerticalOffset(double offset)
        {
            EnsureIsLoaded();
            _elementScrollViewer.ScrollToVerticalOffset(offset);
        }

        /// <summary>
        /// Scrolls the content that is within <see cref="extent of content Horizontal offsett"/> to a specified horizontal position.
        /// This method is called in the handlers of "Command" (Right, Left, etc.), when they are fired.
        /// </summary>
        /// <param name="offset"> A value that represents a horizontal position/offset of the content that you would like to scroll to.</param>
        public void ScrollToHorizontalOffset(double offset)
        {
            EnsureIsLoaded();
            _elementScrollViewer.ScrollToHorizontalOffset(offset);
        }

        /// <summary>
        /// Invokes the <see cref="ScrollViewer.ScrollToVerticalOffset" /> method by passing the current vertical
        /// offset minus the <see cref="VerticalSmallChange" /> value as the parameter.
        /// </summary>
        public void ScrollUp()
        {
            ScrollToVerticalOffset(VerticalOffset - VerticalSmallChange);
        }

        /// <summary>
        /// Invokes the <see cref="ScrollViewer.ScrollToVerticalOffset" /> method by passing the current vertical
        /// offset plus the <see cref="VerticalSmallChange" /> value as the parameter.
        /// </summary>
        public void ScrollDown()
        {
            ScrollToVerticalOffset(VerticalOffset + VerticalSmallChange);
        }

        /// <summary>
        /// Invokes the <see cref="ScrollViewer.ScrollToHorizontalOffset" /> method by passing the current
        /// horizontal offset plus the <see cref="HorizontalSmallChange" /> value as the parameter.
        /// </summary>
        public void ScrollRight()
        {
            ScrollToHorizontalOffset(HorizontalOffset + HorizontalSmallChange);
        }

        /// <summary>
        /// Invokes the <see cref="ScrollViewer.ScrollToHorizontalOffset" /> method by passing the current
        /// horizontal offset minus the <see cref="HorizontalSmallChange" /> value as the parameter.
        /// </summary>
        public void ScrollLeft()
        {
            ScrollToHorizontalOffset(HorizontalOffset - HorizontalSmallChange);
        }


        /// <summary>
        /// Scrolls content to upper left position.
        /// </summary>
        public void ScrollToHome()
        {
            ScrollToTop();
            ScrollToLeftEnd();
        }


        /// <summary>
        /// Scrolls content to bottom-right position.
        /// </summary>
        public void ScrollToEnd()
        {
            ScrollToBottom();
            ScrollToRightEnd();
        }


        /// <summary>
        /// Takes vertical offset to zero value (top).
        /// </summary>
        public void ScrollToTop()
        {
            ScrollToVerticalOffset(0);
        }

        /// <summary>
        /// Takes vertical offset to maimum value (bottom).
        /// </summary>
        public void ScrollToBottom()
        {
            ScrollToVerticalOffset(ExtentHeight - ViewportHeight);
        }

        /// <summary>
        /// Takes horizontal offset to right end value.
        /// </summary>
        public void ScrollToRightEnd()
        {
            ScrollToHorizontalOffset(ExtentWidth - ViewportWidth);
        }

        /// <summary>
        /// Takes horizontal offset to left end value.
        /// </summary>
        public void ScrollToLeftEnd()
        {
            ScrollToHorizontalOffset(0);
        }

        #endregion


        /// <summary>
        /// Creates a <see cref="C1.WPF.SpreadSheet.C1ScrollViewer" /> control.
        /// </summary>
        public C1ScrollViewer()
        {
            this.DefaultStyleKey = typeof(C1ScrollViewer);
        }

        static C1ScrollViewer()
        {

            CommandManager.RegisterClassCommandBinding(typeof(C1ScrollViewer),new CommandBinding(MoveUpCommand, OnCommand));
            CommandManager.RegisterClassCommandBinding(typeof(C1ScrollViewer), new CommandBinding(MoveDownCommand, OnCommand));
            CommandManager.RegisterClassCommandBinding(typeof(C1ScrollViewer), new CommandBinding(MoveRightCommand, OnCommand));
            CommandManager.RegisterClassCommandBinding(typeof(C1ScrollViewer), new CommandBinding(MoveLeftCommand, OnCommand));
            CommandManager.RegisterClassCommandBinding(typeof(C1ScrollViewer), new CommandBinding(MoveTopCommand, OnCommand));
            CommandManager.RegisterClassCommandBinding(typeof(C1ScrollViewer), new CommandBinding(MoveBottomCommand, OnCommand));
            CommandManager.RegisterClassCommandBinding(typeof(C1ScrollViewer), new CommandBinding(MoveRightEndCommand, OnCommand));
            CommandManager.RegisterClassCommandBinding(typeof(C1ScrollViewer), new CommandBinding(MoveLeftEndCommand, OnCommand));
        }

        private static void OnCommand(object target, ExecutedRoutedEventArgs args)
        {
            C1ScrollViewer scrollViewer = (C1ScrollViewer)target;

            if (args.Command == MoveUpCommand)
                scrollViewer.ScrollUp();
            else if (args.Command == MoveDownCommand)
                scrollViewer.ScrollDown();
            else if (args.Command == MoveRightCommand)
                scrollViewer.ScrollRight();
            else if (args.Command == MoveLeftCommand)
                scrollViewer.ScrollLeft();
            else if (args.Command == MoveTopCommand)
                scrollViewer.ScrollToTop();
            else if (args.Command == MoveBottomCommand)
                scrollViewer.ScrollToBottom();
            else if (args.Command == MoveRightEndCommand)
                scrollViewer.ScrollToRightEnd();
            else if (args.Command == MoveLeftEndCommand)
                scrollViewer.ScrollToLeftEnd();
        }

        void _elementScrollViewer_LayoutUpdated(object sender, EventArgs e)
        {
            bool canScrollVertically = VerticalScrollBarVisibility.ToBool() &&
                (_elementScrollViewer.ComputedVerticalScrollBarVisibility.ToBool());

            CanScrollUp = canScrollVertically &&
                VerticalOffset > 0 &&
                ScrollableHeight > 0;

            CanScrollDown = canScrollVertically &&
                VerticalOffset < ExtentHeight - ViewportHeight &&
                ScrollableHeight > 0;

            bool canScrollHorizontally = HorizontalScrollBarVisibility.ToBool() &&
                (_elementScrollViewer.ComputedHorizontalScrollBarVisibility.ToBool());

            CanScrollLeft = canScrollHorizontally &&
                HorizontalOffset > 0 &&
                ScrollableWidth > 0;

            CanScrollRight = canScrollHorizontally &&
                HorizontalOffset < ExtentWidth - ViewportWidth &&
                ScrollableWidth > 0;
        }

        private void EnsureIsLoaded()
        {
            if (_elementScrollViewer == null)
                throw new Exception("Template not applied");
        }
    }
}
