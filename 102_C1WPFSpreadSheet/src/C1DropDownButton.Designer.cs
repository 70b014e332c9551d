using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using System.ComponentModel;
using System.Diagnostics;
namespace C1.WPF.SpreadSheet
{
    // Important note: Don't edit this file directly since it's auto generated

	public partial class C1DropDownButton
	{
		internal ToggleButton _elementArrowToggle;
		internal Popup _elementDropDownPopup;
		private bool _throwIsDropDownOpenChanged = true;
		private bool _throwIsMouseOverChanged = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="C1DropDownButton"/> class.
		/// </summary>
		public C1DropDownButton()
		{
			_relPopup = null;
			_isToggling = false;
			_root = null;
			DefaultStyleKey = typeof(C1DropDownButton);
			Loaded += (s, a) =>
			{
				ChangeVisualStateDropDownOpen(false);
				ChangeVisualStateCommon(false);
				ChangeVisualStateFocus(false);
			};
			IsEnabledChanged += (s, a) => { ChangeVisualStateCommon(true); };
			SetCustomDefaultValues();
		}

		/// <summary>
		/// Builds the visual tree for the control when a new template is applied.
		/// </summary>
		public override void OnApplyTemplate()
		{
			string errors = string.Empty;
			base.OnApplyTemplate();
			_isLoaded = true;

			_elementArrowToggle = GetTemplateChild<ToggleButton>(ArrowToggleElementName, true, ref errors);
			if (_elementArrowToggle != null) InitializeArrowTogglePart();

			_elementDropDownPopup = GetTemplateChild<Popup>(DropDownPopupElementName, true, ref errors);
			if (_elementDropDownPopup != null) InitializeDropDownPopupPart();

			if (!string.IsNullOrEmpty(errors))
			{
				_isLoaded = false;
				if (Template == null) return;
				if (!PlatformIndependent.IsInDesignMode(this))
				{
					throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to C1DropDownButton.\nDetails: {0}", errors));
				}
			}
			else
			{
				ChangeVisualStateDropDownOpen(false);
				ChangeVisualStateCommon(false);
				ChangeVisualStateFocus(false);
				OnAfterApplyTemplate();
			}
		}

		/// <summary>
		/// Called when a dependency property of the control changes.
		/// </summary>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			if (e.Property == UIElement.IsMouseOverProperty)
				OnIsMouseOverPropertyChanged(this, e);
			else if (e.Property == UIElement.IsFocusedProperty)
				OnIsFocusedPropertyChanged(this, e);
		}

		/// <summary>
		/// Gets or sets a value that indicates whether the drop-down element is open.
		/// </summary>
		public bool IsDropDownOpen
		{
			get { return (bool)GetValue(IsDropDownOpenProperty); }
			set { SetValue(IsDropDownOpenProperty, value);}
		}
#pragma warning disable 1591

		public event EventHandler<PropertyChangedEventArgs<bool>> IsDropDownOpenChanged;
		// Using a DependencyProperty as the backing store for IsDropDownOpen.  This enables animation, styling, binding, etc...
		/// <summary>Identifies the <see cref="C1DropDownButton.IsDropDownOpen"/> dependency property.</summary>
		public static readonly DependencyProperty IsDropDownOpenProperty =
			DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(C1DropDownButton),
				new PropertyMetadata(false, OnIsDropDownOpenPropertyChanged));
		private static void OnIsDropDownOpenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			C1DropDownButton element = d as C1DropDownButton;
			Debug.Assert(element != null);
			bool oldValue = (bool)e.OldValue;
			element.OnIsDropDownOpenChanged(oldValue);
			if (element.IsDropDownOpenChanged != null && element._throwIsDropDownOpenChanged)
				{
					element.IsDropDownOpenChanged(element, new PropertyChangedEventArgs<bool>
                		{
                			OldValue = (bool)e.OldValue,
                			NewValue = (bool)e.NewValue,
                		});
				}
				element.ChangeVisualStateDropDownOpen(true);
		}

		/// <summary>
		/// The preferred height of the <see cref="C1DropDownButton"/> drop-down element.
		/// The <see cref="C1DropDownButton"/> drop-down element will automatically determine and adjust its height if this value is not set.
		/// </summary>
		public double DropDownHeight
		{
			get { return (double)GetValue(DropDownHeightProperty); }
			set { SetValue(DropDownHeightProperty, value); }
		}

		// Using a DependencyProperty as the backing store for DropDownHeight.  This enables animation, styling, binding, etc...
		/// <summary>Identifies the <see cref="C1DropDownButton.DropDownHeight"/> dependency property.</summary>
		public static readonly DependencyProperty DropDownHeightProperty =
			DependencyProperty.Register("DropDownHeight", typeof(double), typeof(C1DropDownButton),
			new PropertyMetadata(double.NaN));

		/// <summary>
		/// The preferred width of the <see cref="C1DropDownButton"/> drop-down element.
		/// The <see cref="C1DropDownButton"/> drop-down element will automatically determine and adjust its width if this value is not set.
		/// </summary>
		public double DropDownWidth
		{
			get { return (double)GetValue(DropDownWidthProperty); }
			set { SetValue(DropDownWidthProperty, value); }
		}

		// Using a DependencyProperty as the backing store for DropDownWidth.  This enables animation, styling, binding, etc...
		/// <summary>Identifies the <see cref="C1DropDownButton.DropDownWidth"/> dependency property.</summary>
		public static readonly DependencyProperty DropDownWidthProperty =
			DependencyProperty.Register("DropDownWidth", typeof(double), typeof(C1DropDownButton),
			new PropertyMetadata(double.NaN));

		/// <summary>
		/// The maximum height of the <see cref="C1DropDownButton"/> drop-down element.
		/// </summary>
		public double MaxDropDownHeight
		{
			get { return (double)GetValue(MaxDropDownHeightProperty); }
			set { SetValue(MaxDropDownHeightProperty, value); }
		}

		// Using a DependencyProperty as the backing store for MaxDropDownHeight.  This enables animation, styling, binding, etc...
		/// <summary>Identifies the <see cref="C1DropDownButton.MaxDropDownHeight"/> dependency property.</summary>
		public static readonly DependencyProperty MaxDropDownHeightProperty =
			DependencyProperty.Register("MaxDropDownHeight", typeof(double), typeof(C1DropDownButton),
			new PropertyMetadata(double.PositiveInfinity));

		/// <summary>
		/// The maximum width of the <see cref="C1DropDownButton"/> drop-down element.
		/// </summary>
		public double MaxDropDownWidth
		{
			get { return (double)GetValue(MaxDropDownWidthProperty); }
			set { SetValue(MaxDropDownWidthProperty, value); }
		}

		// Using a DependencyProperty as the backing store for MaxDropDownWidth.  This enables animation, styling, binding, etc...
		/// <summary>Identifies the <see cref="C1DropDownButton.MaxDropDownWidth"/> dependency property.</summary>
		public static readonly DependencyProperty MaxDropDownWidthProperty =
			DependencyProperty.Register("MaxDropDownWidth", typeof(double), typeof(C1DropDownButton),
			new PropertyMetadata(double.PositiveInfinity));

		/// <summary>
		/// The minimum height of the <see cref="C1DropDownButton"/> drop-down element.
		/// </summary>
		public double MinDropDownHeight
		{
			get { return (double)GetValue(MinDropDownHeightProperty); }
			set { SetValue(MinDropDownHeightProperty, value); }
		}

		// Using a DependencyProperty as the backing store for MinDropDownHeight.  This enables animation, styling, binding, etc...
		/// <summary>Identifies the <see cref="C1DropDownButton.MinDropDownHeight"/> dependency property.</summary>
		public static readonly DependencyProperty MinDropDownHeightProperty =
			DependencyProperty.Register("MinDropDownHeight", typeof(double), typeof(C1DropDownButton),
			new PropertyMetadata((double)0));

		/// <summary>
		/// The minimum width of the <see cref="C1DropDownButton"/> drop-down element.
		/// </summary>
		public double MinDropDownWidth
		{
			get { return (double)GetValue(MinDropDownWidthProperty); }
			set { SetValue(MinDropDownWidthProperty, value); }
		}

		// Using a DependencyProperty as the backing store for MinDropDownWidth.  This enables animation, styling, binding, etc...
		/// <summary>Identifies the <see cref="C1DropDownButton.MinDropDownWidth"/> dependency property.</summary>
		public static readonly DependencyProperty MinDropDownWidthProperty =
			DependencyProperty.Register("MinDropDownWidth", typeof(double), typeof(C1DropDownButton),
			new PropertyMetadata((double)0));

        /// <summary>
        /// Gets or sets the direction a drop-down element should open in.
        /// </summary>
		public DropDownDirection DropDownDirection
		{
			get { return (DropDownDirection)GetValue(DropDownDirectionProperty); }
			set { SetValue(DropDownDirectionProperty, value); }
		}

		// Using a DependencyProperty as the backing store for DropDownDirection.  This enables animation, styling, binding, etc...
		/// <summary>Identifies the <see cref="C1DropDownButton.DropDownDirection"/> dependency property.</summary>
		public static readonly DependencyProperty DropDownDirectionProperty =
			DependencyProperty.Register("DropDownDirection", typeof(DropDownDirection), typeof(C1DropDownButton),
				new PropertyMetadata(DropDownDirection.BelowOrAbove, OnDropDownDirectionPropertyChanged));
		private static void OnDropDownDirectionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			C1DropDownButton element = d as C1DropDownButton;
			Debug.Assert(element != null);
			DropDownDirection oldValue = (DropDownDirection)e.OldValue;
			element.OnDropDownDirectionChanged(oldValue);
		}

		/// <summary>
		/// Gets or sets a value that indicates whether the drop-down element closes when the user is no longer using it.
		/// </summary>
		public bool AutoClose
		{
			get { return (bool)GetValue(AutoCloseProperty); }
			set { SetValue(AutoCloseProperty, value); }
		}

		// Using a DependencyProperty as the backing store for AutoClose.  This enables animation, styling, binding, etc...
		/// <summary>Identifies the <see cref="C1DropDownButton.AutoClose"/> dependency property.</summary>
		public static readonly DependencyProperty AutoCloseProperty =
			DependencyProperty.Register("AutoClose", typeof(bool), typeof(C1DropDownButton),
			new PropertyMetadata(false));

		/// <summary>
		/// Gets or sets the corner radius of the control.
		/// </summary>
		public CornerRadius CornerRadius
		{
			get { return (CornerRadius)GetValue(CornerRadiusProperty); }
			set { SetValue(CornerRadiusProperty, value); }
		}

		// Using a DependencyProperty as the backing store for CornerRadius.  This enables animation, styling, binding, etc...
		/// <summary>Identifies the <see cref="C1DropDownButton.CornerRadius"/> dependency property.</summary>
		public static readonly DependencyProperty CornerRadiusProperty =
			DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(C1DropDownButton), null);

		/// <summary>
		/// Gets or sets a value that describes whether a drop-down element will be sized to fit to content.
		/// </summary>
		public AutoSizeMode AutoSizeMode
		{
			get { return (AutoSizeMode)GetValue(AutoSizeModeProperty); }
			set { SetValue(AutoSizeModeProperty, value); }
		}

		// Using a DependencyProperty as the backing store for AutoSizeMode.  This enables animation, styling, binding, etc...
		/// <summary>Identifies the <see cref="C1DropDownButton.AutoSizeMode"/> dependency property.</summary>
		public static readonly DependencyProperty AutoSizeModeProperty =
			DependencyProperty.Register("AutoSizeMode", typeof(AutoSizeMode), typeof(C1DropDownButton),
			new PropertyMetadata(AutoSizeMode.GrowAndShrink));


        /// <summary>
        /// Occurs when the mouse-over state of the control changes.
        /// </summary>
		public event EventHandler<PropertyChangedEventArgs<bool>> IsMouseOverChanged;
		private static void OnIsMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			C1DropDownButton element = d as C1DropDownButton;
			Debug.Assert(element != null);
			if (element.IsMouseOverChanged != null && element._throwIsMouseOverChanged)
				{
					element.IsMouseOverChanged(element, new PropertyChangedEventArgs<bool>
                		{
                			OldValue = (bool)e.OldValue,
                			NewValue = (bool)e.NewValue,
                		});
				}
				element.ChangeVisualStateCommon(true);
		}
		/// <summary>
		/// Gets or sets a value indicating whether to prefer a Mouse Over visual state.
		/// </summary>
		internal bool ForceMouseOver
		{
			get { return (bool)GetValue(ForceMouseOverProperty); }
			set { SetValue(ForceMouseOverProperty, value); }
		}

		// Using a DependencyProperty as the backing store for ForceMouseOver.  This enables animation, styling, binding, etc...
		/// <summary>Identifies the <see cref="C1DropDownButton.ForceMouseOver"/> dependency property.</summary>
		internal static readonly DependencyProperty ForceMouseOverProperty =
			DependencyProperty.Register("ForceMouseOver", typeof(bool), typeof(C1DropDownButton),
				new PropertyMetadata(OnForceMouseOverPropertyChanged));
		private static void OnForceMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			C1DropDownButton element = d as C1DropDownButton;
			Debug.Assert(element != null);
				element.ChangeVisualStateCommon(true);
		}
		private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			C1DropDownButton element = d as C1DropDownButton;
			Debug.Assert(element != null);
				element.ChangeVisualStateFocus(true);
		}
        /// <summary>
        /// Gets or sets the style for the validation decorator.
        /// </summary>
		public Style ValidationDecoratorStyle
		{
			get { return (Style)GetValue(ValidationDecoratorStyleProperty); }
			set { SetValue(ValidationDecoratorStyleProperty, value); }
		}

		// Using a DependencyProperty as the backing store for ValidationDecoratorStyle.  This enables animation, styling, binding, etc...
		/// <summary>Identifies the <see cref="C1DropDownButton.ValidationDecoratorStyle"/> dependency property.</summary>
		public static readonly DependencyProperty ValidationDecoratorStyleProperty =
			DependencyProperty.Register("ValidationDecoratorStyle", typeof(Style), typeof(C1DropDownButton), null);


        /// <summary>
        /// Gets or sets the Brush used for a button in a MouseOver state.
        /// </summary>
		public Brush MouseOverBrush
		{
			get { return (Brush)GetValue(MouseOverBrushProperty); }
			set { SetValue(MouseOverBrushProperty, value); }
		}

		// Using a DependencyProperty as the backing store for MouseOverBrush.  This enables animation, styling, binding, etc...
		/// <summary>Identifies the <see cref="C1DropDownButton.MouseOverBrush"/> dependency property.</summary>
		public static readonly DependencyProperty MouseOverBrushProperty =
			DependencyProperty.Register("MouseOverBrush", typeof(Brush), typeof(C1DropDownButton), null);



        /// <summary>
        /// Gets or sets the Brush used for a Pressed button state.
        /// </summary>
		public Brush PressedBrush
		{
			get { return (Brush)GetValue(PressedBrushProperty); }
			set { SetValue(PressedBrushProperty, value); }
		}

		// Using a DependencyProperty as the backing store for PressedBrush.  This enables animation, styling, binding, etc...
		/// <summary>Identifies the <see cref="C1DropDownButton.PressedBrush"/> dependency property.</summary>
		public static readonly DependencyProperty PressedBrushProperty =
			DependencyProperty.Register("PressedBrush", typeof(Brush), typeof(C1DropDownButton), null);



        /// <summary>
        /// Gets or sets the Brush used for a Focused state.
        /// </summary>
		public Brush FocusBrush
		{
			get { return (Brush)GetValue(FocusBrushProperty); }
			set { SetValue(FocusBrushProperty, value); }
		}

		// Using a DependencyProperty as the backing store for FocusBrush.  This enables animation, styling, binding, etc...
		/// <summary>Identifies the <see cref="C1DropDownButton.FocusBrush"/> dependency property.</summary>
		public static readonly DependencyProperty FocusBrushProperty =
			DependencyProperty.Register("FocusBrush", typeof(Brush), typeof(C1DropDownButton), null);
#pragma warning restore 1591
	}
}
