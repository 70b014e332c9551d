/*
 * Provides a templated content control that picks one of four named shape visual states from its
 * Shape value, plus two one-way converters that turn a padding Thickness into clip and margin
 * geometry. A Shape change goes through the property callback into ChangeVisualStateShape with
 * transitions. Loaded and OnApplyTemplate call the same method without transitions, so the state
 * matches the current value once the template exists. Both converters read only the Top of the
 * incoming Thickness.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// The template is expected to define these four states in the ShapeStates group;
    /// ChangeVisualStateShape switches between them by name.
    /// </summary>
    [TemplateVisualState(Name = "Sloped", GroupName = "ShapeStates")]
    [TemplateVisualState(Name = "Ribbon", GroupName = "ShapeStates")]
    [TemplateVisualState(Name = "Rounded", GroupName = "ShapeStates")]
    [TemplateVisualState(Name = "Rectangle", GroupName = "ShapeStates")]
    public class C1TabItemBorder : ContentControl
    {

        // Fields
        internal bool _isLoaded;

        // Methods
        protected void ChangeVisualStateShape(bool useTransitions)
        {
            // Each branch matches a different enum value, so at most one state is requested per
            // call; a Shape value outside these four leaves the current state as it was.
            if (this.Shape == C1TabItemShape.Sloped)
            {
                VisualStateHelper.GoToState(this, "Sloped", useTransitions);
            }
            if (this.Shape == C1TabItemShape.Ribbon)
            {
                VisualStateHelper.GoToState(this, "Ribbon", useTransitions);
            }
            if (this.Shape == C1TabItemShape.Rectangle)
            {
                VisualStateHelper.GoToState(this, "Rectangle", useTransitions);
            }
            if (this.Shape == C1TabItemShape.Rounded)
            {
                VisualStateHelper.GoToState(this, "Rounded", useTransitions);
            }
        }

      

        // Properties
        public C1TabItemShape Shape
        {
            get
            {
                return (C1TabItemShape)this.GetValue(C1TabItemBorder.ShapeProperty);
            }
            set
            {
                this.SetValue(C1TabItemBorder.ShapeProperty, value);
            }
        }

        // Callbacks
        private static void OnShapePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered on this class, so d is expected to be a C1TabItemBorder;
            // transitions are used because this is a live change.
            C1TabItemBorder element = d as C1TabItemBorder;
            System.Diagnostics.Debug.Assert(element != null);
            element.ChangeVisualStateShape(true);
        }

        // Fields
        public static readonly DependencyProperty ShapeProperty = DependencyProperty.Register(
            "Shape",
            typeof(C1TabItemShape),
            typeof(C1TabItemBorder),
            new PropertyMetadata(C1TabItemShape.Rectangle, new PropertyChangedCallback(C1TabItemBorder.OnShapePropertyChanged)));

        //---------------------------------
        // CornerRadius - double
        public double CornerRadius
        {
            get { return (double)this.GetValue(CornerRadiusProperty); }
            set { this.SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Defaults to 15 and has no change callback, so setting it changes no visual state from
        /// code.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(double), typeof(C1TabItemBorder),
                new PropertyMetadata((double)15));


        // Methods
        public C1TabItemBorder()
        {
            RoutedEventHandler loadedHandler = null;
            // Makes the control look up its default style by its own type rather than by
            // ContentControl.
            this.DefaultStyleKey = typeof(C1TabItemBorder);
            if (loadedHandler == null) loadedHandler = (sender, args) =>
            {
                // Sets the shape state without animation when the control is loaded, so the first
                // look matches Shape.
                ChangeVisualStateShape(false);
            };
            this.Loaded += loadedHandler;
        }

        public override void OnApplyTemplate()
        {
            string res = string.Empty;
            base.OnApplyTemplate();
            this._isLoaded = true;
            if (!string.IsNullOrEmpty(res))
            {
                this._isLoaded = false;
                if (this.Template == null) return;
                if (!PlatformIndependent.IsInDesignMode(this))
                {
                    throw new System.InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Template cannot be applied to C1TabItemBorder.\nDetails: {0}", new object[] { res }));
                }
            }
            else
            {
                // Puts the newly built template into the state for the current Shape without
                // transitions.
                this.ChangeVisualStateShape(false);
            }
        }
    }

    public class C1TabItemBorderClipConverter : IValueConverter
    {
        // Methods
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed Thickness, or this unboxing throws. Example: a Top padding
            // of 4 gives Rect(0, 4, 999, 999), hiding everything above y = 4.
            Thickness padding = (Thickness)value;
            return new Rect(0, padding.Top, 999, 999);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }

    public class C1SlopedBorderAdjustConverter : System.Windows.Data.IValueConverter
    {
        // Methods
        object System.Windows.Data.IValueConverter.Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Thickness padding = (Thickness)value;
            // Example: a Top padding of 8 gives d = -4 and a Thickness of (-4, 0, -4, -4),
            // reaching out by half the top padding on the left, right and bottom while the top
            // stays at 0.
            double d = padding.Top * -0.5;
            return new Thickness(d, 0, d, d);
        }

        object System.Windows.Data.IValueConverter.ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
