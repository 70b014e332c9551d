/*
 * Templated content control that shows a second piece of content, the Header, in a template part
 * named HeaderPresenter, alongside its ordinary Content. Header changes go from the dependency
 * property callback into that presenter and into the control's logical children. OnApplyTemplate
 * rebinds the presenter each time a template is applied. One method computes the Disabled,
 * MouseOver and Normal states; it runs on load, on IsEnabled, IsMouseOver and ForceMouseOver
 * changes, and after a template applies.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using C1.Util.Licensing;


namespace C1.WPF.SpreadSheet
{
	[TemplatePart(Name = HeaderPresenterElementName, Type = typeof(ContentPresenter))]
	[TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
	[TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
	[TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
	[LicenseProvider]
	public class C1HeaderedContentControl : ContentControl
	{
		#region Constants

		internal const string HeaderPresenterElementName = "HeaderPresenter";

		#endregion

		#region Fields

		/// <summary>
		/// Presenter from the current template; it stays null until OnApplyTemplate finds a part
		/// named HeaderPresenter, so each writer checks it for null first, except
		/// InitializeHeaderPresenterPart, whose caller already checked.
		/// </summary>
		internal ContentPresenter _elementHeaderPresenter;

		#endregion

		#region Constructors

		public C1HeaderedContentControl()
		{
			DefaultStyleKey = typeof(C1HeaderedContentControl);
			// The first state is set on Loaded without transitions, so nothing animates on first
			// display, while later IsEnabled changes do animate.
			Loaded += (s, e) => ChangeVisualStateCommon(false);
			IsEnabledChanged += (s, a) => ChangeVisualStateCommon(true);

			SetCustomDefaultValues(); ;
		}

		#endregion

		#region Methods

		#region Private

		private void SetCustomDefaultValues()
		{
			//license check
			LicenseCheck();
			// The control itself is not a tab stop, so Tab moves past it to focusable elements
			// inside it.
			IsTabStop = false;
			IsEnabled = true;
		}

		/// <summary>
		/// Virtual so a derived type can replace the check; it is called from the base constructor,
		/// so an override runs before the derived constructor body.
		/// </summary>
		internal virtual void LicenseCheck()
		{
			LicenseHelper.License(typeof(C1HeaderedContentControl), this);
		}

		/// <summary>
		/// Puts the new Header into the presenter if a template is applied, then swaps old for new
		/// in the logical children, so the logical tree always holds the current header.
		/// </summary>
		private void OnHeaderChanged(object oldValue)
		{
			if (_elementHeaderPresenter != null)
				_elementHeaderPresenter.Content = Header;

			RemoveLogicalChild(oldValue);
			AddLogicalChild(Header);
		}

		private void InitializeHeaderPresenterPart()
		{
			_elementHeaderPresenter.Content = Header;
		}

		/// <summary>
		/// A UI element can have only one visual parent, so a header that is an element must be
		/// released from the outgoing presenter before a new presenter can take it.
		/// </summary>
		private void OnBeforeApplyTemplate()
		{
			if (_elementHeaderPresenter != null)
				_elementHeaderPresenter.Content = null;
		}

		#endregion

		#region Protected

		/// <summary>
		/// The last GoToState call decides the state: disabled gives Disabled; enabled with the
		/// pointer over it or ForceMouseOver set ends on MouseOver; any other enabled case passes
		/// MouseOver and ends on Normal.
		/// </summary>
		protected void ChangeVisualStateCommon(bool useTransitions)
		{
			if (!IsEnabled)
			{
				VisualStateHelper.GoToState(this, "Disabled", useTransitions);
			}
			if (IsEnabled)
			{
				VisualStateHelper.GoToState(this, "MouseOver", useTransitions);
			}
			if (IsEnabled && !IsMouseOver && !ForceMouseOver)
			{
				VisualStateHelper.GoToState(this, "Normal", useTransitions);
			}
		}

		#endregion

		#endregion

		#region Properties

		#region Dependency

		public object Header
		{
			get
			{
				return GetValue(HeaderProperty);
			}
			set
			{
				SetValue(HeaderProperty, value);
			}
		}

		/// <summary>
		/// Forwards the old value so that OnHeaderChanged can remove it from the logical children.
		/// </summary>
		private static void OnHeaderPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var c = d as C1HeaderedContentControl;
			Debug.Assert(c != null);

			var oldValue = e.OldValue;
			c.OnHeaderChanged(oldValue);
		}

		public DataTemplate HeaderTemplate
		{
			get
			{
				return (DataTemplate)GetValue(HeaderTemplateProperty);
			}
			set
			{
				SetValue(HeaderTemplateProperty, value);
			}
		}

		public FontFamily HeaderFontFamily
		{
			get
			{
				return (FontFamily)GetValue(HeaderFontFamilyProperty);
			}
			set
			{
				SetValue(HeaderFontFamilyProperty, value);
			}
		}

		public double HeaderFontSize
		{
			get
			{
				return (double)GetValue(HeaderFontSizeProperty);
			}
			set
			{
				SetValue(HeaderFontSizeProperty, value);
			}
		}

		public FontStretch HeaderFontStretch
		{
			get
			{
				return (FontStretch)GetValue(HeaderFontStretchProperty);
			}
			set
			{
				SetValue(HeaderFontStretchProperty, value);
			}
		}

		public FontStyle HeaderFontStyle
		{
			get
			{
				return (FontStyle)GetValue(HeaderFontStyleProperty);
			}
			set
			{
				SetValue(HeaderFontStyleProperty, value);
			}
		}

		public FontWeight HeaderFontWeight
		{
			get
			{
				return (FontWeight)GetValue(HeaderFontWeightProperty);
			}
			set
			{
				SetValue(HeaderFontWeightProperty, value);
			}
		}

		public Thickness HeaderPadding
		{
			get
			{
				return (Thickness)GetValue(HeaderPaddingProperty);
			}
			set
			{
				SetValue(HeaderPaddingProperty, value);
			}
		}

		public HorizontalAlignment HorizontalHeaderAlignment
		{
			get
			{
				return (HorizontalAlignment)GetValue(HorizontalHeaderAlignmentProperty);
			}
			set
			{
				SetValue(HorizontalHeaderAlignmentProperty, value);
			}
		}

		public VerticalAlignment VerticalHeaderAlignment
		{
			get
			{
				return (VerticalAlignment)GetValue(VerticalHeaderAlignmentProperty);
			}
			set
			{
				SetValue(VerticalHeaderAlignmentProperty, value);
			}
		}

		public Brush HeaderBackground
		{
			get
			{
				return (Brush)GetValue(HeaderBackgroundProperty);
			}
			set
			{
				SetValue(HeaderBackgroundProperty, value);
			}
		}

		public Brush HeaderForeground
		{
			get
			{
				return (Brush)GetValue(HeaderForegroundProperty);
			}
			set
			{
				SetValue(HeaderForegroundProperty, value);
			}
		}

		#endregion

		#region Native

		/// <summary>
		/// Gate for raising IsMouseOverChanged; while it is false, mouse-over changes still update
		/// the visual state but call no handlers.
		/// </summary>
		private bool _throwIsMouseOverChanged = true;
		private EventHandler<PropertyChangedEventArgs<bool>> _isMouseOverChanged;

		/// <summary>
		/// Occurs when the <see cref="IsMouseOver"/> property identifier is changed.
		/// </summary>
		public event EventHandler<PropertyChangedEventArgs<bool>> IsMouseOverChanged
		{
			add
			{
				_isMouseOverChanged += value;
			}
			remove
			{
				_isMouseOverChanged -= value;
			}
		}

		/// <summary>
		/// Handlers run only when at least one is attached and the gate is open, and they get the
		/// old and new values as bool; the visual state is recomputed with transitions in every
		/// case.
		/// </summary>
		private static void OnIsMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var c = d as C1HeaderedContentControl;
			Debug.Assert(c != null);

			if (c._isMouseOverChanged != null && c._throwIsMouseOverChanged)
			{
				c._isMouseOverChanged(c, new PropertyChangedEventArgs<bool>()
				{
					OldValue = (bool)e.OldValue,
					NewValue = (bool)e.NewValue
				});
			}
			c.ChangeVisualStateCommon(true);
		}

		#endregion

		#region Private

		/// <summary>
		/// While true it holds the MouseOver state with the pointer elsewhere; it defaults to
		/// false, and each change re-evaluates the state.
		/// </summary>
		internal bool ForceMouseOver
		{
			get
			{
				return (bool)GetValue(ForceMouseOverProperty);
			}
			set
			{
				SetValue(ForceMouseOverProperty, value);

			}
		}


		private static void OnForceMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var c = d as C1HeaderedContentControl;
			Debug.Assert(c != null);

			c.ChangeVisualStateCommon(true);
		}

		#endregion

		#endregion

		#region Template parts

		public override void OnApplyTemplate()
		{
			// Runs before base.OnApplyTemplate so the outgoing presenter is emptied while
			// _elementHeaderPresenter still refers to it.
			OnBeforeApplyTemplate();

			string errorDescription = string.Empty;

			base.OnApplyTemplate();

			// Required is false, so a template without this part leaves the presenter null;
			// whatever VerifyTemplateChild writes into errorDescription decides the branch below.
			_elementHeaderPresenter = GetTemplateChild<ContentPresenter>(HeaderPresenterElementName, false, ref errorDescription);

			if (_elementHeaderPresenter != null)
				InitializeHeaderPresenterPart();

			// With errors recorded, the method returns quietly when there is no template, ignores
			// them in the designer, and throws at run time; only an error-free apply sets the
			// state here.
			if (!string.IsNullOrEmpty(errorDescription))
			{
				if (Template == null) return;

				if (!PlatformIndependent.IsInDesignMode(this))
				{
					throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to C1HeaderedContentControl.\nDetails: {0}", errorDescription));
				}
			}
			else
			{
				ChangeVisualStateCommon(false);
			}
		}

		/// <summary>
		/// Casts with as, so a missing part, or one of another type, comes back as null instead of
		/// throwing.
		/// </summary>
		private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
		{
			var result = GetTemplateChild(childName);
			ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, result, required, ref errors);
			return result as T;
		}

		/// <summary>
		/// Same check for an entry looked up by key in root's resource dictionary; the overload
		/// below fixes T to Storyboard.
		/// </summary>
		private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
		{
			var result = root.Resources[resourceName];
			ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, result, required, ref errors);
			return result as T;
		}

		private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
		{
			return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
		}

		#endregion

		#region Overrides

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			// IsMouseOverProperty is registered by the base classes with no callback here, so its
			// changes are caught in this override.
			if (e.Property == IsMouseOverProperty)
				OnIsMouseOverPropertyChanged(this, e);
		}

		#endregion

		#region Dependency Properties

		/// <summary>
		/// Only Header and ForceMouseOver have change callbacks; the other header properties are
		/// plain values for the template, defaulting to font size 11.0, a named font family,
		/// Stretch alignments, and type defaults where the metadata is null.
		/// </summary>
		public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(C1HeaderedContentControl), new PropertyMetadata(new PropertyChangedCallback(OnHeaderPropertyChanged)));
		public static readonly DependencyProperty HeaderTemplateProperty = DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(C1HeaderedContentControl), null);
		public static readonly DependencyProperty HeaderFontFamilyProperty = DependencyProperty.Register("HeaderFontFamily", typeof(FontFamily), typeof(C1HeaderedContentControl), new PropertyMetadata(new FontFamily("Portable User Interface")));
		public static readonly DependencyProperty HeaderFontSizeProperty = DependencyProperty.Register("HeaderFontSize", typeof(double), typeof(C1HeaderedContentControl), new PropertyMetadata(11.0));
		public static readonly DependencyProperty HeaderFontStretchProperty = DependencyProperty.Register("HeaderFontStretch", typeof(FontStretch), typeof(C1HeaderedContentControl), null);
		public static readonly DependencyProperty HeaderFontStyleProperty = DependencyProperty.Register("HeaderFontStyle", typeof(FontStyle), typeof(C1HeaderedContentControl), null);
		public static readonly DependencyProperty HeaderFontWeightProperty = DependencyProperty.Register("HeaderFontWeight", typeof(FontWeight), typeof(C1HeaderedContentControl), null);
		public static readonly DependencyProperty HeaderPaddingProperty = DependencyProperty.Register("HeaderPadding", typeof(Thickness), typeof(C1HeaderedContentControl), null);
		public static readonly DependencyProperty HorizontalHeaderAlignmentProperty = DependencyProperty.Register("HorizontalHeaderAlignment", typeof(HorizontalAlignment), typeof(C1HeaderedContentControl), new PropertyMetadata(HorizontalAlignment.Stretch));
		public static readonly DependencyProperty VerticalHeaderAlignmentProperty = DependencyProperty.Register("VerticalHeaderAlignment", typeof(VerticalAlignment), typeof(C1HeaderedContentControl), new PropertyMetadata(VerticalAlignment.Stretch));
		public static readonly DependencyProperty HeaderBackgroundProperty = DependencyProperty.Register("HeaderBackground", typeof(Brush), typeof(C1HeaderedContentControl), null);
		public static readonly DependencyProperty HeaderForegroundProperty = DependencyProperty.Register("HeaderForeground", typeof(Brush), typeof(C1HeaderedContentControl), null);

		internal static readonly DependencyProperty ForceMouseOverProperty = DependencyProperty.Register("ForceMouseOver", typeof(bool), typeof(C1HeaderedContentControl), new PropertyMetadata(new PropertyChangedCallback(OnForceMouseOverPropertyChanged)));

		#endregion
	}
}
