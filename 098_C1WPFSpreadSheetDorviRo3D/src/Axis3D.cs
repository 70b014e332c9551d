using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
	/// <summary>
	/// An axis of the 3D chart. Its values are spread between the view's limits for the axis
	/// (Min and Max set the Z limits where they are not NaN). It is drawn twice: on the far faces
	/// of the cube as grid lines, and on the edges nearest the viewer with ticks and labels.
	/// </summary>
	public class Axis3D : DependencyObject
	{
		private const double TickLength = 5;
		private const double LabelGap = 2;

		public static readonly DependencyProperty MinProperty = DependencyProperty.Register(
			"Min", typeof(double), typeof(Axis3D), new PropertyMetadata(double.NaN, OnChanged));

		public static readonly DependencyProperty MaxProperty = DependencyProperty.Register(
			"Max", typeof(double), typeof(Axis3D), new PropertyMetadata(double.NaN, OnChanged));

		public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register(
			"Foreground", typeof(Brush), typeof(Axis3D), new PropertyMetadata(Brushes.Black, OnChanged));

		public static readonly DependencyProperty TickAppearanceProperty = DependencyProperty.Register(
			"TickAppearance", typeof(TickAppearance), typeof(Axis3D), new PropertyMetadata(TickAppearance.Line, OnChanged));

		/// <summary>The lowest value of the axis; NaN takes it from the data.</summary>
		public double Min
		{
			get { return (double)GetValue(MinProperty); }
			set { SetValue(MinProperty, value); }
		}

		/// <summary>The highest value of the axis; NaN takes it from the data.</summary>
		public double Max
		{
			get { return (double)GetValue(MaxProperty); }
			set { SetValue(MaxProperty, value); }
		}

		/// <summary>The brush of the axis line, ticks, labels and grid lines.</summary>
		public Brush Foreground
		{
			get { return (Brush)GetValue(ForegroundProperty); }
			set { SetValue(ForegroundProperty, value); }
		}

		/// <summary>Whether a tick shows as a short line or as a dot.</summary>
		public TickAppearance TickAppearance
		{
			get { return (TickAppearance)GetValue(TickAppearanceProperty); }
			set { SetValue(TickAppearanceProperty, value); }
		}

		/// <summary>Raised when a property that changes the drawing changes.</summary>
		public event EventHandler Changed;

		/// <summary>The view the axis measures; set by the chart.</summary>
		internal View3D View { get; set; }

		/// <summary>Which of the cube's axes this is; set by the chart.</summary>
		internal AxisType AxisType { get; set; }

		private static void OnChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			Axis3D axis = (Axis3D)obj;
			if (axis.Changed != null)
				axis.Changed(axis, EventArgs.Empty);
		}

		/// <summary>
		/// Draws the axis at the place. On a far place (isNear false) each value gives grid lines
		/// across the two far faces; on a near place the edge gets its line, ticks and labels,
		/// put on the side away from the cube's centre.
		/// </summary>
		internal void Render(DorviRo3D chart, AxisPlace place, UIElementCollection children, bool isNear)
		{
			double min, max;
			if (!this.GetRange(out min, out max))
				return;

			Brush brush = this.Foreground;
			Vector edge = place.Point2 - place.Point1;
			Vector outward = Outward(place);

			if (isNear)
			{
				children.Add(new Line { X1 = place.Point1.X, Y1 = place.Point1.Y, X2 = place.Point2.X, Y2 = place.Point2.Y, Stroke = brush, StrokeThickness = 1 });
			}

			foreach (double value in GetValues(min, max))
			{
				Point p = place.Point1 + edge * ((value - min) / (max - min));

				if (isNear == false)
				{
					Brush gridBrush = brush.CloneCurrentValue();
					gridBrush.Opacity = 0.3;
					children.Add(new Line { X1 = p.X, Y1 = p.Y, X2 = p.X + place.Offset1.X, Y2 = p.Y + place.Offset1.Y, Stroke = gridBrush, StrokeThickness = 1 });
					children.Add(new Line { X1 = p.X, Y1 = p.Y, X2 = p.X + place.Offset2.X, Y2 = p.Y + place.Offset2.Y, Stroke = gridBrush, StrokeThickness = 1 });
					continue;
				}

				if (this.TickAppearance == TickAppearance.Dot)
				{
					Ellipse dot = new Ellipse { Width = 3, Height = 3, Fill = brush };
					Canvas.SetLeft(dot, p.X - 1.5);
					Canvas.SetTop(dot, p.Y - 1.5);
					children.Add(dot);
				}
				else
				{
					Point end = p + outward * TickLength;
					children.Add(new Line { X1 = p.X, Y1 = p.Y, X2 = end.X, Y2 = end.Y, Stroke = brush, StrokeThickness = 1 });
				}

				TextBlock label = this.CreateLabel(value);
				label.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
				Size size = label.DesiredSize;
				Point at = p + outward * (TickLength + LabelGap + Math.Max(size.Width, size.Height) / 2);
				Canvas.SetLeft(label, at.X - size.Width / 2);
				Canvas.SetTop(label, at.Y - size.Height / 2);
				children.Add(label);
			}
		}

		/// <summary>The room the labels and ticks take beside the cube.</summary>
		internal double GetSize()
		{
			double min, max;
			if (!this.GetRange(out min, out max))
				return 0;

			double size = 0;
			foreach (double value in GetValues(min, max))
			{
				TextBlock label = this.CreateLabel(value);
				label.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
				size = Math.Max(size, Math.Max(label.DesiredSize.Width, label.DesiredSize.Height));
			}
			return size + TickLength + LabelGap;
		}

		private bool GetRange(out double min, out double max)
		{
			min = max = 0;
			if (this.View == null)
				return false;

			Point4D low = this.View.Min, high = this.View.Max;
			switch (this.AxisType)
			{
				case AxisType.X:
					min = low.X; max = high.X;
					break;
				case AxisType.Y:
					min = low.Y; max = high.Y;
					break;
				default:
					min = low.Z; max = high.Z;
					break;
			}
			return max > min;
		}

		private TextBlock CreateLabel(double value)
		{
			return new TextBlock { Text = value.ToString("G4", CultureInfo.CurrentCulture), Foreground = this.Foreground };
		}

		// The unit direction from the cube's centre to the middle of the edge.
		private static Vector Outward(AxisPlace place)
		{
			Point middle = place.Point1 + (place.Point2 - place.Point1) / 2;
			Vector outward = middle - place.Center;
			if (outward.Length == 0)
				return new Vector(0, 1);
			outward.Normalize();
			return outward;
		}

		/// <summary>
		/// Round values from min to max, about five of them, a step of 1, 2 or 5 times a power
		/// of ten apart.
		/// </summary>
		internal static IList<double> GetValues(double min, double max)
		{
			List<double> values = new List<double>();
			double raw = (max - min) / 5;
			double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
			double step = magnitude;
			foreach (double factor in new double[] { 1, 2, 5, 10 })
			{
				step = factor * magnitude;
				if (step >= raw)
					break;
			}

			for (double value = Math.Ceiling(min / step) * step; value <= max + step * 1e-9; value += step)
				values.Add(Math.Abs(value) < step * 1e-9 ? 0 : value);
			return values;
		}
	}
}
