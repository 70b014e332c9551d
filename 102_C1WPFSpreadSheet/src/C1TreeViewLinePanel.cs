#region Usings

using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Media = System.Windows.Media;
using System.Linq.Expressions;
#endregion

namespace C1.WPF.SpreadSheet {
	#region Helpers

	/// <summary>
	/// Represents an interactive tree line panel.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "False positive (Dispose is called).")]
	public class C1TreeViewLinePanel : Canvas {

		#region ** fields

		/// <summary>
		/// Identifies <see cref="LineStroke"/> instances
		/// </summary>
		public static readonly DependencyProperty LineStrokeProperty =
			DependencyProperty.Register("LineStroke", typeof(Brush), typeof(C1TreeViewLinePanel),
				new PropertyMetadata(new SolidColorBrush(Colors.Black), new PropertyChangedCallback(OnLineStrokePropertyChanged)));

		/// <summary>
		/// Handles changes in the LineStroke property
		/// </summary>
		/// <param name="d">The dependency obje</param>
		/// <param name="e">RoutedPropertyChangedEventArgs</param>
		private static void OnLineStrokePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {

			C1TreeViewLinePanel element = d as C1TreeViewLinePanel;
			System.Diagnostics.Debug.Assert(element != null);
			Brush oldValue = (Brush)e.OldValue;
			Brush newValue = (Brush)e.NewValue;

			// Reference comparison: assigning a new but equivalent brush or collection still
			// triggers a re-measure.
			if (newValue != oldValue) {
				element.InvalidateMeasure();
			}
		}

		/// <summary>
		/// Gets or sets the color of the line.
		/// </summary>
		public Brush LineStroke {
			get { return (Brush)this.GetValue(LineStrokeProperty); }
			set { this.SetValue(LineStrokeProperty, value); }
		}

		/// <summary>
		/// Identifies <see cref="LineThickness"/> instances
		/// </summary>
		public static readonly DependencyProperty LineThicknessProperty =
			DependencyProperty.Register("LineThickness", typeof(double), typeof(C1TreeViewLinePanel),
				new PropertyMetadata(1.0, new PropertyChangedCallback(OnLineThicknessPropertyChanged)));

		/// <summary>
		/// Handles changes in the LineThickness property
		/// </summary>
		/// <param name="d">The dependency obje</param>
		/// <param name="e">RoutedPropertyChangedEventArgs</param>
		private static void OnLineThicknessPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {

			C1TreeViewLinePanel element = d as C1TreeViewLinePanel;
			System.Diagnostics.Debug.Assert(element != null);
			double oldValue = (double)e.OldValue;
			double newValue = (double)e.NewValue;

			if (newValue != oldValue) {
				element.InvalidateMeasure();
			}
		}

		/// <summary>
		/// Gets or sets the thickness of the line.
		/// </summary>
		public double LineThickness {
			get { return (double)this.GetValue(LineThicknessProperty); }
			set { this.SetValue(LineThicknessProperty, value); }
		}

		/// <summary>
		/// Identifies <see cref="LineDashArray"/> instances.
		/// </summary>
		public static readonly DependencyProperty LineDashArrayProperty =
			DependencyProperty.Register("LineDashArray", typeof(DoubleCollection), typeof(C1TreeViewLinePanel),
				new PropertyMetadata(null, new PropertyChangedCallback(OnLineDashArrayPropertyChanged)));

		/// <summary>
		/// Handles changes in the LineDashArray property
		/// </summary>
		/// <param name="d">The dependency obje</param>
		/// <param name="e">RoutedPropertyChangedEventArgs</param>
		private static void OnLineDashArrayPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {

			C1TreeViewLinePanel element = d as C1TreeViewLinePanel;
			System.Diagnostics.Debug.Assert(element != null);
			DoubleCollection oldValue = (DoubleCollection)e.OldValue;
			DoubleCollection newValue = (DoubleCollection)e.NewValue;

			if (newValue != oldValue) {
				element.InvalidateMeasure();
			}
		}

		/// <summary>
		/// Gets or sets a collection of Double values that indicates the pattern of dashes and gaps that is used to draw the line.
		/// </summary>
		public DoubleCollection LineDashArray {
			get { return (DoubleCollection)this.GetValue(LineDashArrayProperty); }
			set { this.SetValue(LineDashArrayProperty, value); }
		}

		/// <summary>
		/// Identifies <see cref="LineStyle"/> instances
		/// </summary>
		public static readonly DependencyProperty LineStyleProperty =
			DependencyProperty.Register("LineStyle", typeof(Style), typeof(C1TreeViewLinePanel),
				new PropertyMetadata(new PropertyChangedCallback(OnLineStylePropertyChanged)));

		/// <summary>
		/// Handles changes in the LineStyle property
		/// </summary>
		/// <param name="d">The dependency obj</param>
		/// <param name="e">RoutedPropertyChangedEventArgs</param>
		private static void OnLineStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {

			C1TreeViewLinePanel element = d as C1TreeViewLinePanel;
			System.Diagnostics.Debug.Assert(element != null);
			Style oldValue = (Style)e.OldValue;
			Style newValue = (Style)e.NewValue;

			if (newValue != oldValue) {
				element.InvalidateMeasure();
			}
		}

		/// <summary>
		/// Gets or sets the style General for the C1TreeViewLine panel used on this TreeView.
		/// </summary>
		public Style LineStyle {
			get { return (Style)this.GetValue(LineStyleProperty); }
			set { this.SetValue(LineStyleProperty, value); }
		}

		#endregion fields

		#region ** initializing and apply template

		/// <summary>
		/// Initializes a new instance of the <see cref="C1TreeViewLinePanel"/> class.
		/// </summary>
		public C1TreeViewLinePanel() {
			SetCustomDefaultValues();
		}

		private void SetCustomDefaultValues() {
			// The lines are rebuilt only when the size changes. Property changes reach existing
			// lines through the bindings set below.
			this.SizeChanged += new SizeChangedEventHandler(LinePanel_SizeChanged);
		}

		private void LinePanel_SizeChanged(object sender, SizeChangedEventArgs e) {
			RectangleGeometry rect = new RectangleGeometry();
			// Clips to the panel's bounds so the last line, which may run past the bottom, is cut
			// off.
			rect.Rect = new Rect(0, 0, ActualWidth, ActualHeight);
			this.Clip = rect;

			// Every resize discards the old lines and refills the panel from the top.
			this.Children.Clear();
			double top = 0;
			// A panel with zero height gets no lines. Otherwise lines are stacked until the height
			// is covered.
			while (ActualHeight > 0) {
				C1TreeViewLine line = new C1TreeViewLine();
				// Each line is bound to the panel's properties, so later changes to LineStyle,
				// LineStroke, LineThickness or LineDashArray reach every line without a rebuild.
				Extensions.SetBinding<C1TreeViewLinePanel>(line, FrameworkElement.StyleProperty, this, x => x.LineStyle);
				Extensions.SetBinding<C1TreeViewLinePanel>(line, C1TreeViewLine.StrokeProperty, this, x => x.LineStroke);
				Extensions.SetBinding<C1TreeViewLinePanel>(line, C1TreeViewLine.StrokeThicknessProperty, this, x => x.LineThickness);
				Extensions.SetBinding<C1TreeViewLinePanel>(line, C1TreeViewLine.StrokeDashArrayProperty, this, x => x.LineDashArray);
				Children.Add(line);
				line.SetValue(Canvas.TopProperty, top);
				// The line has not been laid out yet, so it is measured here to read its
				// DesiredSize. For example, with a panel height of 50 and a line height of 20,
				// lines sit at 0, 20 and 40, and the third is clipped at 50.
				line.Measure(new Size(ActualWidth, ActualHeight));
				top = top + line.DesiredSize.Height;
				// Stops once the bottom is reached or passed. The zero-height check prevents an
				// endless loop when a line has no size.
				if (top >= ActualHeight || line.DesiredSize.Height == 0) break;
			}
		}
		#endregion
	}
	#endregion
}
