using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
	/// <summary>
	/// The legend of a 3D chart: one swatch and value for each contour level the chart colours
	/// its surface by. It is rebuilt each time it is measured, which the chart asks for after
	/// every render.
	/// </summary>
	public class DorviRo3DLegend : Decorator
	{
		public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(
			"Position", typeof(LegendPosition), typeof(DorviRo3DLegend), new PropertyMetadata(LegendPosition.Right, OnPositionChanged));

		public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
			"Orientation", typeof(LegendOrientation), typeof(DorviRo3DLegend), new FrameworkPropertyMetadata(LegendOrientation.Auto, FrameworkPropertyMetadataOptions.AffectsMeasure));

		public static readonly DependencyProperty LabelPositionProperty = DependencyProperty.Register(
			"LabelPosition", typeof(LegendLabelPosition), typeof(DorviRo3DLegend), new FrameworkPropertyMetadata(LegendLabelPosition.Far, FrameworkPropertyMetadataOptions.AffectsMeasure));

		/// <summary>The side of the chart the legend is shown on; None hides it.</summary>
		public LegendPosition Position
		{
			get { return (LegendPosition)GetValue(PositionProperty); }
			set { SetValue(PositionProperty, value); }
		}

		/// <summary>How the entries run; Auto stacks them on the left or right and lines them up above or below.</summary>
		public LegendOrientation Orientation
		{
			get { return (LegendOrientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}

		/// <summary>Whether an entry's value comes after (Far) or before (Near) its swatch.</summary>
		public LegendLabelPosition LabelPosition
		{
			get { return (LegendLabelPosition)GetValue(LabelPositionProperty); }
			set { SetValue(LabelPositionProperty, value); }
		}

		/// <summary>The chart whose colours are shown; set by the chart.</summary>
		internal DorviRo3D Chart { get; set; }

		private static void OnPositionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			DorviRo3DLegend legend = (DorviRo3DLegend)obj;
			if (legend.Chart != null)
				legend.Chart.UpdateLegendPosition();
		}

		protected override Size MeasureOverride(Size constraint)
		{
			this.Child = this.BuildEntries();
			return base.MeasureOverride(constraint);
		}

		private UIElement BuildEntries()
		{
			bool vertical = this.Orientation == LegendOrientation.Vertical
				|| (this.Orientation == LegendOrientation.Auto && (this.Position == LegendPosition.Left || this.Position == LegendPosition.Right));

			StackPanel panel = new StackPanel { Orientation = vertical ? System.Windows.Controls.Orientation.Vertical : System.Windows.Controls.Orientation.Horizontal };

			object values;
			ColorValues colors = null;
			if (this.Chart != null && this.Chart.View3D.RenderOptions.TryGetValue("ColorValues", out values))
				colors = values as ColorValues;

			if (colors == null)
				return panel;

			foreach (ColorValue colorValue in colors)
			{
				StackPanel entry = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal, Margin = new Thickness(2) };
				Rectangle swatch = new Rectangle { Width = 12, Height = 12, Fill = new SolidColorBrush(colorValue.Color), Margin = new Thickness(2) };
				TextBlock text = new TextBlock { Text = colorValue.Value.ToString("G4", CultureInfo.CurrentCulture), VerticalAlignment = VerticalAlignment.Center };

				if (this.LabelPosition == LegendLabelPosition.Near)
				{
					entry.Children.Add(text);
					entry.Children.Add(swatch);
				}
				else
				{
					entry.Children.Add(swatch);
					entry.Children.Add(text);
				}
				panel.Children.Add(entry);
			}
			return panel;
		}
	}
}
