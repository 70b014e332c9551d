using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System;
using System.Windows.Markup;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Globalization;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Represents a control with drop-down behaviors.
    /// </summary>
    [LicenseProvider]
    public class C1DropDown : C1DropDownButton
    {
        internal bool _isLoaded;

        internal override void LicenseCheck()
        {
            // Licensing is checked against C1DropDown itself, so a derived type is checked under
            // this control's license.
            C1.Util.Licensing.LicenseHelper.License(typeof(C1DropDown), this);
        }

        private void OnAfterApplyTemplate()
        {
            // Reapplies ShowButton now that the template has been applied, because a value set
            // before then found no toggle to update and would otherwise stay unapplied.
            UpdateShowButton();
        }

        private void OnShowButtonChanged(bool oldValue)
        {
            UpdateShowButton();
        }

        private void UpdateShowButton()
        {
            // The toggle can be null when ShowButton changes before any template is applied; the
            // value is then applied later from OnAfterApplyTemplate.
            if ((_elementArrowToggle != null))
            {
                // Collapsed rather than Hidden, so a hidden button also gives up its layout space.
                _elementArrowToggle.Visibility = ShowButton ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets whether to show drop-down button or not.
        /// The default value is true.
        /// </summary>
        public bool ShowButton
        {
            get
            {
                return (bool)GetValue(ShowButtonProperty);
            }

            set
            {
                SetValue(ShowButtonProperty, value);
            }
        }

        /// <summary>
        /// ShowButton property.
        /// </summary>
        public static readonly DependencyProperty ShowButtonProperty =
                DependencyProperty.Register(
                "ShowButton",
                typeof(bool),
                typeof(C1DropDown),
                new PropertyMetadata(
                    true,
                    new PropertyChangedCallback(OnShowButtonPropertyChanged)));

        private static void OnShowButtonPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1DropDown obj = d as C1DropDown;
            // The property is registered with C1DropDown as owner, so d is expected to be one; the
            // assert runs only in debug builds.
            Debug.Assert(obj != null);
            bool oldValue = (bool)e.OldValue;
            // The old value is passed on but not used; the visibility update reads the current
            // ShowButton value instead.
            obj.OnShowButtonChanged(oldValue);
        }

        /// <summary>
        /// Use this property to modify the visibility of the focus cues displayed on the form.
        /// </summary>
        public Visibility FocusCuesVisibility
        {
            get { return (Visibility)GetValue(FocusCuesVisibilityProperty); }
            set { SetValue(FocusCuesVisibilityProperty, value); }
        }

        /// <summary>
        /// FocusCuesVisibility property
        /// </summary>
        public static readonly DependencyProperty FocusCuesVisibilityProperty =
            DependencyProperty.Register(
                "FocusCuesVisibility",
                typeof(Visibility),
                typeof(C1DropDown),
                new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Use this property to modify the visibility of the focus cues displayed on the form when the control is in the disabled state.
        /// </summary>
        public Visibility DisabledCuesVisibility
        {
            get { return (Visibility)GetValue(DisabledCuesVisibilityProperty); }
            set { SetValue(DisabledCuesVisibilityProperty, value); }
        }

        /// <summary>
        /// DisabledCuesVisibility property
        /// </summary>
        public static readonly DependencyProperty DisabledCuesVisibilityProperty =
            DependencyProperty.Register(
                "DisabledCuesVisibility",
                typeof(Visibility),
                typeof(C1DropDown),
                new PropertyMetadata(Visibility.Visible));

        #endregion

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="C1DropDown"/> class.
        /// </summary>
        public C1DropDown()
        {
            // Makes WPF look up the default style keyed to C1DropDown rather than the one
            // inherited from C1DropDownButton.
            DefaultStyleKey = typeof(C1DropDown);
        }

        #endregion

        /// <summary>
        /// Called after the System.Windows.Controls.Control.Template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            string msg = String.Empty;

            base.OnApplyTemplate();
            // Marks that a template has been applied; it stays true unless the error path below
            // resets it.
            _isLoaded = true;

            if(!String.IsNullOrEmpty(msg))
            {
                _isLoaded = false;

                // Skip the exception if no template is set
                if (Template == null)
                    return;

                if(!PlatformIndependent.IsInDesignMode(this))
                {
                    throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, "Template cannot be applied to C1DropDown.\nDetails: {0}", msg));
                }
            }
            else
            {
                OnAfterApplyTemplate();
            }
        }
    }

    /// <summary>
    /// Provides data for the PrepareDropDown event.
    /// </summary>
    public class PrepareDropDownEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the drop drop down width.
        /// </summary>
        /// <value>
        /// The drop drop down width.
        /// </value>
        public double DropDownWidth { get; set; }

        /// <summary>
        /// Gets or sets the drop drop down height.
        /// </summary>
        /// <value>
        /// The drop drop down height.
        /// </value>
        public double DropDownHeight { get; set; }
    }
}
