using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>A shape a renderer draws a data series with: it draws itself from a <see cref="RenderContext"/>.</summary>
	public interface IPlotElement
	{
		bool IsClustered { get; }

		Style Style { get; set; }

		bool Render(RenderContext rc);
	}

	/// <summary>
	/// The base of the shapes that show data: symbols, lines and areas. A renderer fills a
	/// <see cref="RenderContext"/> for the element and calls <see cref="Render"/>; the element
	/// then builds its geometry. An element may carry a label, and the label a line to it.
	/// </summary>
	public abstract class PlotElement : Shape, IPlotElement
	{
		/// <summary>The style the renderer's colour generator gave the element; applied once.</summary>
		internal ShapeStyle autoStyle;

		/// <summary>Whether the mouse is over the element as the chart's hit test found it.</summary>
		internal bool _ismo;

		private Geometry _geometry;

		public static readonly DependencyProperty LabelLineProperty = DependencyProperty.RegisterAttached(
			"LabelLine", typeof(UIElement), typeof(PlotElement), new PropertyMetadata(null));

		/// <summary>The line drawn from a label to its element, if any.</summary>
		public static UIElement GetLabelLine(DependencyObject label)
		{
			return label == null ? null : (UIElement)label.GetValue(LabelLineProperty);
		}

		public static void SetLabelLine(DependencyObject label, UIElement line)
		{
			label.SetValue(LabelLineProperty, line);
		}

		/// <summary>Raised when the chart has put the element in its plot.</summary>
		public event RoutedEventHandler PlotElementLoaded;

		/// <summary>The label shown for the element, made from the series' point label template.</summary>
		public Visual Label { get; set; }

		/// <summary>The data point the element shows.</summary>
		public DataPoint DataPoint { get; set; }

		/// <summary>The geometry the element draws; a path geometry that Render fills.</summary>
		protected Geometry geometry
		{
			get
			{
				if (_geometry == null)
					_geometry = new PathGeometry();
				return _geometry;
			}
		}

		protected override Geometry DefiningGeometry
		{
			get { return this.geometry; }
		}

		/// <summary>Whether the element shares its slot with the other series' elements.</summary>
		protected virtual bool IsClustered
		{
			get { return false; }
		}

		internal virtual bool IsMouseOverInternal
		{
			get { return _ismo; }
			set { _ismo = value; }
		}

		/// <summary>Builds the element's geometry; false where it has nothing to draw.</summary>
		protected virtual bool Render(RenderContext rc)
		{
			return false;
		}

		/// <summary>Whether the renderer can draw this kind of element.</summary>
		protected virtual bool IsCompatible(IRenderer rend)
		{
			return true;
		}

		internal bool IsCompatibleInternal(IRenderer renderer)
		{
			return this.IsCompatible(renderer);
		}

		internal virtual void UpdateLabelPosition()
		{
		}

		internal void FirePlotElementLoaded(object sender, RoutedEventArgs e)
		{
			if (this.PlotElementLoaded != null)
				this.PlotElementLoaded(sender, e);
		}

		bool IPlotElement.IsClustered
		{
			get { return this.IsClustered; }
		}

		Style IPlotElement.Style
		{
			get { return this.Style; }
			set { this.Style = value; }
		}

		bool IPlotElement.Render(RenderContext rc)
		{
			if (_geometry is PathGeometry)
				((PathGeometry)_geometry).Figures.Clear();

			bool drawn = this.Render(rc);
			this.InvalidateVisual();
			return drawn;
		}
	}

	/// <summary>The fill and outline a renderer's colour generator gives a series or point.</summary>
	public class ShapeStyle
	{
		public Brush Fill { get; set; }

		public Brush Stroke { get; set; }

		public double StrokeThickness { get; set; }

		/// <summary>Sets the brushes on the shape where its own style leaves them unset.</summary>
		public void Apply(Shape shape)
		{
			if (shape.ReadLocalValue(Shape.FillProperty) == DependencyProperty.UnsetValue && this.Fill != null)
				shape.Fill = this.Fill;
			if (shape.ReadLocalValue(Shape.StrokeProperty) == DependencyProperty.UnsetValue && this.Stroke != null)
				shape.Stroke = this.Stroke;
			if (shape.ReadLocalValue(Shape.StrokeThicknessProperty) == DependencyProperty.UnsetValue)
				shape.StrokeThickness = this.StrokeThickness;
		}
	}

	/// <summary>How a point of a 3D series is shown: as a bar from the base, or as a cube at the point.</summary>
	public enum PlotStyle
	{
		Bar,
		Point,
	}
}
