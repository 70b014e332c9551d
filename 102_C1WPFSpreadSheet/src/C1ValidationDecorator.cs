/*
 * Control that moves between the visual states Valid, InvalidFocused and InvalidUnfocused to match
 * its ValidationState property, which defaults to Valid. The state is reapplied without
 * transitions on Loaded, after layout updates and after a template is applied, and with
 * transitions whenever ValidationState changes. Target and CornerRadius are plain values for the
 * template.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using C1.WPF;
using C1.Util.Licensing;

namespace C1.WPF.SpreadSheet
{
    [TemplateVisualState(Name = "InvalidFocused", GroupName = "ValidationStatesStates")]
    [TemplateVisualState(Name = "InvalidUnfocused", GroupName = "ValidationStatesStates")]
    [TemplateVisualState(Name = "Valid", GroupName = "ValidationStatesStates")]
    public class C1ValidationDecorator : Control
    {
        #region Constructors

		public C1ValidationDecorator()
        {
			DefaultStyleKey = typeof(C1ValidationDecorator);
			Loaded += (s, e) => ChangeVisualStateValidationStates(false);

			SetCustomDefaultValues();
		}

		#endregion

		#region Methods

		#region Private

		private void SetCustomDefaultValues()
		{
			// Reapplies the state without transitions after layout passes, so the template shows
			// the current state even if it was applied after the last change.
			LayoutUpdated += (s, e) => ChangeVisualStateValidationStates(false);
		}

		#endregion

		#region Protected

		/// <summary>
		/// Three independent checks, of which at most one matches; a ValidationState value other
		/// than these three leaves the current visual state as it is.
		/// </summary>
		protected void ChangeVisualStateValidationStates(bool useTransitions)
		{
			if (ValidationState == ValidationState.InvalidUnfocused)
				VisualStateHelper.GoToState(this, "InvalidUnfocused", useTransitions);
			if (ValidationState == ValidationState.InvalidFocused)
				VisualStateHelper.GoToState(this, "InvalidFocused", useTransitions);
			if (ValidationState == ValidationState.Valid)
				VisualStateHelper.GoToState(this, "Valid", useTransitions);
        }

        #endregion

        #endregion

        #region Properties

        #region Dependency

		public ValidationState ValidationState
		{
			get
			{
				return (ValidationState)GetValue(ValidationStateProperty);
			}
			set
			{
				SetValue(ValidationStateProperty, value);
			}
		}

		/// <summary>
		/// Only a real change of ValidationState animates, because this callback passes
		/// useTransitions as true.
		/// </summary>
		private static void OnValidationStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var c = d as C1ValidationDecorator;
			Debug.Assert(c != null);

			c.ChangeVisualStateValidationStates(true);
		}

		public FrameworkElement Target
		{
			get
			{
				return (FrameworkElement)GetValue(TargetProperty);
			}
			set
			{
				SetValue(TargetProperty, value);
			}
		}

        public CornerRadius CornerRadius
        {
            get
            {
                return (CornerRadius)GetValue(CornerRadiusProperty);
            }
            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }

        #endregion

        #endregion

        #region Template parts

		public override void OnApplyTemplate()
		{
            string errorDescription = string.Empty;
			base.OnApplyTemplate();

			// errorDescription is not passed to any lookup in this method, so it stays empty,
			// _isLoaded stays true, and the else branch sets the state without transitions.
			this._isLoaded = true;

			if (!string.IsNullOrEmpty(errorDescription))
			{
				_isLoaded = false;

                if (Template == null) return;

				if (!PlatformIndependent.IsInDesignMode(this))
				{
					throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to C1ValidationDecorator.\nDetails: {0}", errorDescription));
				}
			}
			else
			{
				ChangeVisualStateValidationStates(false);
			}
		}

        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty ValidationStateProperty = DependencyProperty.Register("ValidationState", typeof(ValidationState), typeof(C1ValidationDecorator), new PropertyMetadata(ValidationState.Valid, new PropertyChangedCallback(OnValidationStatePropertyChanged)));
		public static readonly DependencyProperty TargetProperty = DependencyProperty.Register("Target", typeof(FrameworkElement), typeof(C1ValidationDecorator), null);
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(C1ValidationDecorator), null);

        #endregion

        #region Fields

        /// <summary>
        /// True once a template has been applied without errors; the error path resets it to false
        /// before any return or throw.
        /// </summary>
        internal bool _isLoaded;

        #endregion
    }
}
