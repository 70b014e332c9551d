#region Usings

using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Media = System.Windows.Media;

#endregion

namespace C1.WPF.SpreadSheet {
	#region Helpers

	/// <summary>
	/// Represents an interactive tree line.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "False positive (Dispose is called).")]
	[TemplatePart(Name = LineElementName, Type = typeof(Shape))]
	public class C1TreeViewLine : Control {

		#region ** fields

		/// <summary>
		/// Must match the name of the Shape in the control template. If it is missing or is not a
		/// Shape, OnApplyTemplate records an error.
		/// </summary>
		internal const string LineElementName = "Line";

		/// <summary>
		/// Identifies <see cref="Stroke"/> instances
		/// </summary>
		public static readonly DependencyProperty StrokeProperty =
			DependencyProperty.Register("Stroke", typeof(Brush), typeof(C1TreeViewLine),
				new PropertyMetadata(new SolidColorBrush(Colors.Black)));
		
		/// <summary>
		/// Identifies <see cref="StrokeThickness"/> instances
		/// </summary>
		public static readonly DependencyProperty StrokeThicknessProperty =
			DependencyProperty.Register("StrokeThickness", typeof(double), typeof(C1TreeViewLine), new PropertyMetadata(1.0));

		/// <summary>
		/// Identifies <see cref="StrokeDashArray"/> instances.
		/// </summary>
		public static readonly DependencyProperty StrokeDashArrayProperty =
			DependencyProperty.Register(
				"StrokeDashArray",
				typeof(DoubleCollection),
				typeof(C1TreeViewLine),
				new PropertyMetadata(
					null,
					new PropertyChangedCallback(OnStrokeDashArrayPropertyChanged)));

		/// <summary>
		/// True only after a template has been applied without part errors.
		/// </summary>
		internal bool _isLoaded;
		internal Shape _elementLine;
		/// <summary>
		/// Gates the StrokeDashArrayChanged event. It starts true, and this class never clears it.
		/// </summary>
		private bool _throwStrokeDashArrayChanged = true;

		#endregion

		#region ** initializing and apply template

		/// <summary>
		/// Initializes a new instance of the <see cref="C1TreeViewLine"/> class.
		/// </summary>
		public C1TreeViewLine() {
			DefaultStyleKey = typeof(C1TreeViewLine);
			SetCustomDefaultValues();
		}

		private void SetCustomDefaultValues() {
			// The control subscribes to its own event so that every dash array change is copied to
			// the template's Shape.
			StrokeDashArrayChanged += new EventHandler<PropertyChangedEventArgs<DoubleCollection>>(C1TreeViewLine_StrokeDashArrayChanged);
		}

		private void C1TreeViewLine_StrokeDashArrayChanged(object sender, PropertyChangedEventArgs<DoubleCollection> e) {
			C1TreeViewLine parent = sender as C1TreeViewLine;
			// The static change callback always passes this control as the sender.
			parent.SetLineDashArray();
		}

		/// <summary>
		/// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
		/// </summary>
		public override void OnApplyTemplate() {
			string errors = string.Empty;
			base.OnApplyTemplate();
			// Set before the part lookup and cleared below if the lookup reports errors.
			_isLoaded = true;

			_elementLine = GetTemplateChild<Shape>(LineElementName, true, ref errors);

			// Dash array changes made before the template existed had no Shape to reach, so the
			// current value is pushed here.
			if (_elementLine != null) InitializeLinePart();

			if (!string.IsNullOrEmpty(errors)) {
				_isLoaded = false;
				// With no template at all, the method returns quietly and leaves the control
				// marked as not loaded.
				if (Template == null)
					return;
				// for design-time
				if (!PlatformIndependent.IsInDesignMode(this)) {
					// Outside the designer, a missing or mistyped part throws. In design mode the
					// error is swallowed.
					throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to C1TreeViewLine.\nDetails: {0}", errors));
				}
			}
		}

		private void InitializeLinePart() {
			SetLineDashArray();
		}

		private void SetLineDashArray() {
			if (_elementLine != null) {
				// The values go into a fresh collection instead of sharing the bound instance. A
				// null StrokeDashArray gives an empty collection, which WPF draws as a solid line.
				DoubleCollection dashArray = new DoubleCollection();
				if (StrokeDashArray != null) {
					double dValue;
					foreach (double d in StrokeDashArray) {
						dValue = (double)d;
						dashArray.Add(dValue);
					}
				}
				_elementLine.StrokeDashArray = dashArray;
			}
		}

		#endregion

		#region ** props

		/// <summary>
		/// Gets or sets the color of the line.
		/// </summary>
		public Brush Stroke {
			get { return (Brush)GetValue(C1TreeViewLine.StrokeProperty); }
			set { SetValue(C1TreeViewLine.StrokeProperty, value); }
		}

		/// <summary>
		/// Gets or sets the thickness of the line.
		/// </summary>
		public double StrokeThickness {
			get { return (double)GetValue(C1TreeViewLine.StrokeThicknessProperty); }
			set { SetValue(C1TreeViewLine.StrokeThicknessProperty, value); }
		}

		/// <summary>
		/// Gets or sets a collection of Double values that indicates the pattern of dashes and gaps that is used to draw the line.
		/// </summary>
		public DoubleCollection StrokeDashArray {
			get { return (DoubleCollection)this.GetValue(StrokeDashArrayProperty); }
			set { this.SetValue(StrokeDashArrayProperty, value); }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="StrokeDashArray"/> property changes.
		/// </summary>
		public event EventHandler<PropertyChangedEventArgs<DoubleCollection>> StrokeDashArrayChanged;

		/// <summary>
		/// 'StrokeDashArrayProperty' property changed handler.
		/// </summary>
		/// <param name="d">C1TreeViewLine that changed its StrokeDashArray.</param>
		/// <param name="e">DependencyPropertyChangedEventArgs.</param>
		private static void OnStrokeDashArrayPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			C1TreeViewLine c1c1TreeViewLine = d as C1TreeViewLine;
			System.Diagnostics.Debug.Assert(c1c1TreeViewLine != null);
			// Raised only when there are subscribers and the gate flag is set.
			if (c1c1TreeViewLine.StrokeDashArrayChanged != null && c1c1TreeViewLine._throwStrokeDashArrayChanged) {
				c1c1TreeViewLine.StrokeDashArrayChanged(c1c1TreeViewLine, new PropertyChangedEventArgs<DoubleCollection>() { OldValue = (DoubleCollection)e.OldValue, NewValue = (DoubleCollection)e.NewValue });
			}
		}
		#endregion

		#region ** other stuff

		/// <summary>
		/// Missing or wrongly typed parts are appended to errors. The method then returns null
		/// because of the "as" cast.
		/// </summary>
		private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class {
			DependencyObject child = GetTemplateChild(childName);
			ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, child, required, ref errors);
			return child as T;
		}
		private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class {
			object resource = root.Resources[resourceName];
			ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, resource, required, ref errors);
			return resource as T;
		}
		private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors) {
			return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
		}

		#endregion
	}
	#endregion
}
