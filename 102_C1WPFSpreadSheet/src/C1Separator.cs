/*
 * Draws a separator whose template offers a vertical part and a horizontal part, showing only the
 * one that matches Orientation, and switches between the Normal, MouseOver and Disabled visual
 * states. OnApplyTemplate finds the two optional parts and binds each part's Visibility to
 * Orientation through a converter. It also collects template errors, throwing them at run time but
 * not in the designer. Visual state is recomputed on Loaded, on IsEnabled changes, on IsMouseOver
 * changes caught in OnPropertyChanged, and on changes to the internal ForceMouseOver property.
 * IsMouseOver changes also raise IsMouseOverChanged while _throwIsMouseOverChanged is set.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Represents a control that visually separates groups of items.
    /// </summary>
    [TemplateVisualState(GroupName = "CommonStates", Name = "Normal")]
    [TemplateVisualState(GroupName = "CommonStates", Name = "Disabled")]
    [TemplateVisualState(GroupName = "CommonStates", Name = "MouseOver")]
    [TemplatePart(Name = VerticalTemplateElementName, Type = typeof(FrameworkElement))]
    [TemplatePart(Name = HorizontalTemplateElementName, Type = typeof(FrameworkElement))]
    public class C1Separator : Control
    {
        #region string constants

        /// <summary>
        /// Names that OnApplyTemplate looks up; a template element must carry one of these names to
        /// be shown or hidden by Orientation.
        /// </summary>
        internal const string VerticalTemplateElementName = "VerticalTemplate";
        internal const string HorizontalTemplateElementName = "HorizontalTemplate";

        #endregion

        #region static fields

        /// <summary>
        /// Identifies the <see cref="FirstLevelTemplate"/> dependency property.
        /// </summary>
        [Obsolete("Use C1Menu.SeparatorStyle instead.")]
        public static readonly DependencyProperty FirstLevelTemplateProperty = DependencyProperty.Register(
            "FirstLevelTemplate",
            typeof(ControlTemplate),
            typeof(C1Separator),
            null);
        /// <summary>
        /// Identifies the <see cref="Orientation"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            "Orientation",
            typeof(Orientation),
            typeof(C1Separator),
            new PropertyMetadata(Orientation.Horizontal));

        /// <summary>
        /// While set, this internal flag keeps the separator out of the Normal state even when the
        /// pointer is not over it; changing it re-evaluates the visual state with transitions.
        /// </summary>
        internal static readonly DependencyProperty ForceMouseOverProperty = DependencyProperty.Register(
            "ForceMouseOver",
            typeof(bool),
            typeof(C1Separator),
            new PropertyMetadata(
                new PropertyChangedCallback(OnForceMouseOverPropertyChanged)));
        #endregion

        #region instance fields

        /// <summary>
        /// Template parts found in OnApplyTemplate. Either may be null when the template lacks it,
        /// and then no Visibility binding is made for it.
        /// </summary>
        internal FrameworkElement _elementVerticalTemplate;
        internal FrameworkElement _elementHorizontalTemplate;

        #endregion

        #region ctors
        //-----------------------------------

        /// <summary>
        /// Initializes a new instance of the <see cref="C1Separator"/> class.
        /// </summary>
        public C1Separator()
        {
            // Lets IsMouseOverChanged fire; when false, IsMouseOver changes still update the
            // visual state but raise no event.
            this._throwIsMouseOverChanged = true;
            this.DefaultStyleKey = typeof(C1Separator);

            // The first state is applied without transitions, so the control appears directly in
            // its starting state.
            this.Loaded += delegate
            {
                this.ChangeVisualStateCommon(false);
            };

            // Enabling or disabling the control animates into the new state.
            this.IsEnabledChanged += delegate(object s, DependencyPropertyChangedEventArgs a)
            {
                this.ChangeVisualStateCommon(true);
            };

            this.SetCustomDefaultValues();
        }
        //----------------------------------- ctors

        #endregion

        #region private methods
        //-----------------------------------

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Case-by-case basis (ignore).")]
        private void SetCustomDefaultValues()
        {
            // A separator is not a focus target, so Tab navigation skips it.
            this.IsTabStop = false;
        }

        private void InitializeHorizontalTemplatePart()
        {
            // Shows this part only for Horizontal orientation and collapses it otherwise, so
            // switching Orientation swaps which part takes layout space.
            this._elementHorizontalTemplate.SetBinding(UIElement.VisibilityProperty, new Binding
            {
                Converter = CustomConverter.Create((object value, Type type, object parameter, CultureInfo culture) => ((Orientation)value) == Orientation.Horizontal 
                    ? Visibility.Visible 
                    : Visibility.Collapsed)
            }.From(this, x => x.Orientation));
        }

        private void InitializeVerticalTemplatePart()
        {
            // Counterpart of the horizontal binding: this part is visible only for Vertical and
            // collapsed, taking no space, otherwise.
            this._elementVerticalTemplate.SetBinding(UIElement.VisibilityProperty, new Binding
            {
                Converter = CustomConverter.Create((object value, Type type, object parameter, CultureInfo culture) => ((Orientation)value) == Orientation.Vertical 
                    ? Visibility.Visible 
                    : Visibility.Collapsed)
            }.From(this, x => x.Orientation));
        }

        /// <summary>
        /// C1Separator-specific code for changing visual state.
        /// </summary>
        /// <param name="useTransitions">True to use transitions when updating visual state, false to snap directly to the new visual state.</param>
        protected void ChangeVisualStateCommon(bool useTransitions)
        {
            // Disabled
            if (!this.IsEnabled)
            {
                // The three checks run in order and a later GoToState overrides an earlier one, so
                // the last matching state wins.
                VisualStateHelper.GoToState(this, "Disabled", useTransitions);
            }

            // MouseOver
            if (this.IsEnabled)
            {
                // Any enabled separator first goes to MouseOver; the Normal check below moves it
                // back out unless the pointer is over it or ForceMouseOver is set.
                VisualStateHelper.GoToState(this, "MouseOver", useTransitions);
            }

            // Normal
            if (this.IsEnabled && !this.IsMouseOver && !this.ForceMouseOver)
            {
                // For example, an enabled separator with IsMouseOver and ForceMouseOver both false
                // ends in Normal. With ForceMouseOver true it stays in MouseOver, and a disabled
                // one stays in Disabled.
                VisualStateHelper.GoToState(this, "Normal", useTransitions);
            }
        }
        #endregion

        #region public properties
        //-----------------------------------

        /// <summary>
        /// Gets or sets a <see cref="ControlTemplate"/> that is applied to the first level Separator.
        /// </summary>
        [Obsolete("Use C1Menu.SeparatorStyle instead.")]
        public ControlTemplate FirstLevelTemplate
        {
            get
            {
                return (ControlTemplate)this.GetValue(FirstLevelTemplateProperty);
            }
            set
            {
                this.SetValue(FirstLevelTemplateProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the orientation of the <see cref="C1Separator"/>.
        /// </summary>
        /// <value><see cref="Orientation"/> indicating the current alignment of a <see cref="C1Separator"/>.</value>
        public Orientation Orientation
        {
            get
            {
                return (Orientation)this.GetValue(OrientationProperty);
            }

            set
            {
                this.SetValue(OrientationProperty, value);
            }
        }
        //----------------------------------- public properties

        #endregion

        #region Specific behavior

        /// <summary>
        /// Occurs when a new value is checked in <see cref="UIElement.IsMouseOver"/> property.
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs<bool>> IsMouseOverChanged;

        private bool _throwIsMouseOverChanged = true;

        /// <summary>
        /// Called from OnPropertyChanged, because IsMouseOver is a base class property with no
        /// callback registered here. It raises IsMouseOverChanged with the old and new values, then
        /// refreshes the visual state with transitions.
        /// </summary>
        private static void OnIsMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1Separator t = d as C1Separator;
            Debug.Assert(t != null);

            // Raises the IsMouseOverChanged event.
            if (t.IsMouseOverChanged != null && t._throwIsMouseOverChanged)
            {
                t.IsMouseOverChanged(t, new PropertyChangedEventArgs<bool>
                {
                    OldValue = (bool)e.OldValue,
                    NewValue = (bool)e.NewValue
                });
            }

            t.ChangeVisualStateCommon(true);
        }

        internal bool ForceMouseOver
        {
            get
            {
                return (bool)this.GetValue(ForceMouseOverProperty);
            }
            set
            {
                this.SetValue(ForceMouseOverProperty, value);
            }
        }

        private static void OnForceMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1Separator t = d as C1Separator;
            Debug.Assert(t != null);
            t.ChangeVisualStateCommon(true);
        }
        #endregion

        #region overrides
        //-----------------------------------

        /// <summary>
        /// Builds the visual tree for the <see cref="C1Separator"/> control when a new template is applied.
        /// </summary>
        /// <seealso cref="FrameworkElement.OnApplyTemplate"/>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Overrides some of the base members.")]
        public override void OnApplyTemplate()
        {
            // Each VerifyTemplateChild call adds its messages to errors; both parts are requested
            // as not required.
            string errors = string.Empty;
            base.OnApplyTemplate();

            // Parts:
            this._elementVerticalTemplate = this.GetTemplateChild<FrameworkElement>(VerticalTemplateElementName, /*required:*/false, ref errors);
            if (this._elementVerticalTemplate != null) InitializeVerticalTemplatePart();
            this._elementHorizontalTemplate = this.GetTemplateChild<FrameworkElement>(HorizontalTemplateElementName, /*required:*/false, ref errors);
            if (this._elementHorizontalTemplate != null) InitializeHorizontalTemplatePart();

            // Error handled:
            if (!string.IsNullOrEmpty(errors))
            {
                // With no template, the collected errors are ignored and no visual state is
                // applied.
                if (this.Template == null) return;
                // In design mode the errors are dropped; at run time they are thrown as an
                // InvalidOperationException that lists the details.
                if (!PlatformIndependent.IsInDesignMode(this))
                {
                    throw new InvalidOperationException(
                        string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to C1Separator.\nDetails: {0}", errors));
                }
            }
            else
            {
                // Only a template that applied without errors gets its initial state, with no
                // transitions.
                this.ChangeVisualStateCommon(false);
            }
        }
        //----------------------------------- overrides

        #endregion

        #region helper methods
        //-----------------------------------

        private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
        {
            // Fetches the named element from the applied template, lets VerifyTemplateChild record
            // any problem in errors, and returns null when the element is missing or is not a T.
            DependencyObject o = base.GetTemplateChild(childName);
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, o, required, ref errors);
            return o as T;
        }

        private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
        {
            // Runs the same check on an entry in root's Resources dictionary; the non-generic
            // overload below fixes T to Storyboard.
            object o = root.Resources[resourceName];
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, o, required, ref errors);
            return o as T;
        }

        private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
        {
            return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
        }
        //----------------------------------- helper methods

        #endregion

        #region base property changed
        //-----------------------------------

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Routes IsMouseOver changes into OnIsMouseOverPropertyChanged after the base handler
            // has run.
            if (e.Property == IsMouseOverProperty) OnIsMouseOverPropertyChanged(this, e);
        }
        //----------------------------------- base property changed
        #endregion
    }
}
