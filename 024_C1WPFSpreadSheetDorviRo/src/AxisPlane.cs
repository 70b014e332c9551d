using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>An axis whose value labels a renderer clears and sets.</summary>
	public interface IAxis
	{
		void ClearLabels();
	}

	/// <summary>The transform all value labels of an axis share, so they turn together.</summary>
	internal sealed class AnnoTransform
	{
		private readonly RotateTransform _transform = new RotateTransform();

		internal Transform Transform
		{
			get { return _transform; }
		}

		internal double Angle
		{
			get { return _transform.Angle; }
			set { _transform.Angle = value; }
		}
	}

	/// <summary>
	/// An axis of the 3D view. Its values run along one edge of the view's box, from -Extension
	/// to +Extension; its labels are drawn on a canvas that a strip beside that edge shows as its
	/// texture. The strip moves to the edge best seen from the camera.
	/// </summary>
	internal class AxisPlane : IAxis
	{
		private const double TexturePixelsPerUnit = 200;

		private readonly Axis _axis;
		private readonly View _view;
		private readonly AxisType _type;
		private readonly Canvas _canvas = new Canvas();
		private readonly AnnoTransform _annoTransform = new AnnoTransform();
		private readonly List<ValueLabel> _labels = new List<ValueLabel>();
		private readonly Plane _axPlane;
		private string[] _names;
		private double _extension = 1;
		private double _axisSize = 0.2;
		private int _edge;

		/// <summary>The size of a screen pixel in view units; set by the viewport.</summary>
		internal double _pix2coord;

		internal AxisPlane(Axis axis, View view, AxisType type)
		{
			_axis = axis;
			_view = view;
			_type = type;
			this.Min = double.NaN;
			this.Max = double.NaN;
			_axPlane = new Plane(new Point3D(), new Point3D(), new Point3D(), new Point3D(), null);
		}

		internal Axis Axis { get { return _axis; } }

		internal AxisType AxisType { get { return _type; } }

		internal DorviRo Chart { get; set; }

		/// <summary>The lowest value of the axis.</summary>
		internal double Min { get; set; }

		/// <summary>The highest value of the axis.</summary>
		internal double Max { get; set; }

		/// <summary>Half the length of the axis in view units.</summary>
		internal double Extension
		{
			get { return _extension; }
			set { _extension = value; }
		}

		/// <summary>The width of the label strip in view units.</summary>
		internal double AxisSize
		{
			get { return _axisSize; }
			set { _axisSize = value; }
		}

		internal Visibility Visibility
		{
			get { return _axis != null ? _axis.Visibility : Visibility.Visible; }
		}

		/// <summary>The labels the strip shows.</summary>
		internal UIElementCollection Children
		{
			get { return _canvas.Children; }
		}

		internal AnnoTransform AnnoTransform
		{
			get { return _annoTransform; }
		}

		/// <summary>The strip beside the axis that shows its labels.</summary>
		internal Plane AxPlane
		{
			get { return _axPlane; }
		}

		/// <summary>Takes the limits set on the axis again; NaN leaves them to the data.</summary>
		internal void ResetLimits()
		{
			this.Min = _axis != null ? _axis.Min : double.NaN;
			this.Max = _axis != null ? _axis.Max : double.NaN;
		}

		public void ClearLabels()
		{
			_canvas.Children.Clear();
			_labels.Clear();
			_names = null;
		}

		/// <summary>The view coordinate of the value.</summary>
		internal double Convert(double value)
		{
			double min = this.Min, max = this.Max;
			if (double.IsNaN(min) || double.IsNaN(max) || max == min)
				return 0;
			return -_extension + (value - min) / (max - min) * 2 * _extension;
		}

		/// <summary>Where each label value lies along the axis, from its low end, in view units.</summary>
		internal double[] GetNormalValues()
		{
			List<double> values = new List<double>();
			foreach (double v in this.GetLabelValues())
				values.Add(this.Convert(v) + _extension);
			return values.ToArray();
		}

		/// <summary>
		/// Makes the value labels: with names, one per whole value naming the item there;
		/// otherwise about five round values.
		/// </summary>
		internal void CreateLabels(string[] names)
		{
			this.ClearLabels();
			_names = names;
			int index = 0;
			foreach (double v in this.GetLabelValues())
			{
				object text = null;
				if (names != null)
				{
					int i = (int)Math.Round(v);
					text = i >= 0 && i < names.Length ? names[i] : null;
				}
				ValueLabel label = new ValueLabel(v, text, this, index++);
				label.Value = v;
				_labels.Add(label);
			}
		}

		/// <summary>
		/// The element of a label: the text, or the value in the axis' format; the axis'
		/// AnnoCreated handlers may replace or cancel it.
		/// </summary>
		internal UIElement CreateAnno(double value, object s)
		{
			string format = _axis != null ? _axis.AnnoFormat : "G4";
			TextBlock text = new TextBlock
			{
				Text = s as string ?? value.ToString(format, CultureInfo.CurrentCulture),
				Foreground = _axis != null ? _axis.Foreground : Brushes.Black
			};

			if (_axis == null)
				return text;

			AnnoCreatedEventArgs args = new AnnoCreatedEventArgs(_canvas, text, _labels.Count, value);
			return _axis.RaiseAnnoCreated(args) ? args.Label : null;
		}

		/// <summary>Places the labels on the strip's canvas along the axis.</summary>
		internal void Build()
		{
			double pixelsPerUnit = _pix2coord > 0 ? 1 / _pix2coord : TexturePixelsPerUnit;
			double width = 2 * _extension * pixelsPerUnit;
			double height = _axisSize * pixelsPerUnit;
			_canvas.Width = width;
			_canvas.Height = height;

			foreach (ValueLabel label in _labels)
			{
				Viewbox box = label.Viewbox;
				if (box == null)
					continue;

				Size size = label.GetSize();
				double x = (this.Convert(label.Value) + _extension) / (2 * _extension) * width;
				Canvas.SetLeft(box, x - 0.5 * size.Width);
				Canvas.SetTop(box, 0.5 * (height - size.Height));
			}

			this.PlaceStrip();
		}

		/// <summary>
		/// Puts the strip on the edge of the box nearest the camera: the bottom edge facing it
		/// for X and Y, and the leftmost upright edge on the screen for Z.
		/// </summary>
		internal void SelectBestPosition(Matrix3D sm, Point3D campos)
		{
			Point3D[] cube = _view.Cube;
			int best = _edge;
			double bestScore = double.MaxValue;
			for (int edge = 0; edge < 4; edge++)
			{
				Point3D a, b;
				this.GetEdge(edge, out a, out b);
				Point3D middle = new Point3D(0.5 * (a.X + b.X), 0.5 * (a.Y + b.Y), 0.5 * (a.Z + b.Z));
				double score = _type == AxisType.Z
					? sm.Transform(middle).X
					: (middle - campos).Length - (this.IsBottomEdge(edge) ? 1e6 : 0);
				if (score < bestScore)
				{
					bestScore = score;
					best = edge;
				}
			}

			if (best != _edge)
			{
				_edge = best;
				this.PlaceStrip();
			}
		}

		private IEnumerable<double> GetLabelValues()
		{
			double min = this.Min, max = this.Max;
			if (double.IsNaN(min) || double.IsNaN(max) || max <= min)
				yield break;

			if (_names != null)
			{
				for (double v = Math.Ceiling(min); v <= max; v++)
					yield return v;
				yield break;
			}

			double raw = (max - min) / 5;
			double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
			double step = magnitude;
			foreach (double factor in new double[] { 1, 2, 5, 10 })
			{
				step = factor * magnitude;
				if (step >= raw)
					break;
			}

			for (double v = Math.Ceiling(min / step) * step; v <= max + step * 1e-9; v += step)
				yield return Math.Abs(v) < step * 1e-9 ? 0 : v;
		}

		// The edges along the axis: the two signs of the other two coordinates. Edges 0 and 1
		// lie on the bottom of the box (for X and Y).
		private void GetEdge(int edge, out Point3D a, out Point3D b)
		{
			double ex = _view.AxisX.Extension, ey = _view.AxisY.Extension, ez = _view.AxisZ.Extension;
			double s1 = (edge & 1) == 0 ? -1 : 1;
			double s2 = (edge & 2) == 0 ? -1 : 1;
			switch (_type)
			{
				case AxisType.X:
					a = new Point3D(-ex, s1 * ey, s2 * ez);
					b = new Point3D(ex, s1 * ey, s2 * ez);
					break;
				case AxisType.Y:
					a = new Point3D(s1 * ex, -ey, s2 * ez);
					b = new Point3D(s1 * ex, ey, s2 * ez);
					break;
				default:
					a = new Point3D(s1 * ex, s2 * ey, -ez);
					b = new Point3D(s1 * ex, s2 * ey, ez);
					break;
			}
		}

		private bool IsBottomEdge(int edge)
		{
			return (edge & 2) == 0;
		}

		// Builds the strip on the chosen edge, reaching outward from the box.
		private void PlaceStrip()
		{
			Point3D a, b;
			this.GetEdge(_edge, out a, out b);
			Vector3D outward;
			switch (_type)
			{
				case AxisType.X:
					outward = new Vector3D(0, Math.Sign(a.Y), 0);
					break;
				case AxisType.Y:
					outward = new Vector3D(Math.Sign(a.X), 0, 0);
					break;
				default:
					outward = new Vector3D(Math.Sign(a.X), 0, 0);
					break;
			}
			outward *= _axisSize;

			Material material = new DiffuseMaterial(new VisualBrush(_canvas));
			Plane strip = new Plane(a, b, b + outward, a + outward, material) { BackMaterial = material };
			Model3DGroup group = _axPlane.ModelGroup;
			group.Children.Clear();
			GeometryModel3D model = strip.Model;
			if (model != null)
				group.Children.Add(model);
		}
	}
}
