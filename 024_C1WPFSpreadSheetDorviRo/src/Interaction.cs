using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>Which way turning the mouse wheel works an action, if at all.</summary>
	public enum MouseWheelDirection
	{
		None,
		X,
		Y,
		XY,
	}

	/// <summary>
	/// Something the user can do to the chart with the mouse: zoom into a dragged rectangle,
	/// scale or move the view with the wheel, or turn a 3D view.
	/// </summary>
	public abstract class Action : DependencyObject
	{
		private readonly ActionType _actionType;

		internal Action(ActionType actionType)
		{
			_actionType = actionType;
		}

		internal ActionType ActionType
		{
			get { return _actionType; }
		}

		/// <summary>Whether the action is worked by the mouse wheel.</summary>
		internal virtual bool SupportMouseWheel
		{
			get { return false; }
		}
	}

	/// <summary>
	/// The actions of a chart. It follows the chart's mouse: a left drag with a
	/// <see cref="ZoomAction"/> draws the rectangle and zooms into it, the wheel works the scale
	/// and translate actions; turning a 3D view is left to its trackball.
	/// </summary>
	public class ActionCollection : ObservableCollection<Action>
	{
		private readonly DorviRo _chart;
		private Point _dragStart;
		private bool _dragging;
		private ActionAdorner _adorner;

		internal ActionCollection(DorviRo chart)
		{
			_chart = chart;
			chart.MouseLeftButtonDown += this.OnMouseLeftButtonDown;
			chart.MouseMove += this.OnMouseMove;
			chart.MouseLeftButtonUp += this.OnMouseLeftButtonUp;
			chart.MouseWheel += this.OnMouseWheel;
		}

		/// <summary>The chart the actions work on.</summary>
		internal DorviRo Chart
		{
			get { return _chart; }
		}

		/// <summary>The zoom rectangle being dragged, in the chart's coordinates; empty when none is.</summary>
		internal Rect Rect { get; private set; }

		/// <summary>The action that turns 3D views, if the chart has one.</summary>
		internal Rotate3DAction GetRotate3DAction()
		{
			foreach (Action action in this)
			{
				Rotate3DAction rotate = action as Rotate3DAction;
				if (rotate != null)
					return rotate;
			}
			return null;
		}

		protected override void InsertItem(int index, Action item)
		{
			Rotate3DAction rotate = item as Rotate3DAction;
			if (rotate != null)
				rotate.Parent = this;
			base.InsertItem(index, item);
		}

		private T Find<T>() where T : Action
		{
			foreach (Action action in this)
			{
				if (action is T)
					return (T)action;
			}
			return null;
		}

		private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (this.Find<ZoomAction>() == null || _chart.Is3D)
				return;

			_dragStart = e.GetPosition(_chart);
			_dragging = true;
			this.Rect = new Rect(_dragStart, _dragStart);
			_chart.CaptureMouse();

			AdornerLayer layer = AdornerLayer.GetAdornerLayer(_chart);
			if (layer != null)
			{
				_adorner = new ActionAdorner(this);
				ZoomAction zoom = this.Find<ZoomAction>();
				if (zoom.Stroke != null)
					_adorner.Shape.Stroke = zoom.Stroke;
				if (zoom.Fill != null)
					_adorner.Shape.Fill = zoom.Fill;
				layer.Add(_adorner);
			}
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			if (!_dragging)
				return;

			this.Rect = new Rect(_dragStart, e.GetPosition(_chart));
			if (_adorner != null)
				_adorner.InvalidateArrange();
		}

		private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (!_dragging)
				return;

			_dragging = false;
			_chart.ReleaseMouseCapture();
			if (_adorner != null)
			{
				AdornerLayer layer = AdornerLayer.GetAdornerLayer(_chart);
				if (layer != null)
					layer.Remove(_adorner);
				_adorner = null;
			}

			Rect rect = this.Rect;
			this.Rect = Rect.Empty;
			if (rect.Width > 2 && rect.Height > 2)
				_chart.ZoomTo(rect);
		}

		private void OnMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
		{
			double turns = e.Delta / 120.0;
			ScaleAction scale = this.Find<ScaleAction>();
			if (scale != null && scale.SupportMouseWheel)
			{
				_chart.ScaleView(Math.Pow(1 - scale.MouseWheelFactor, turns), scale.MouseWheelDirection);
				e.Handled = true;
				return;
			}

			TranslateAction translate = this.Find<TranslateAction>();
			if (translate != null && translate.SupportMouseWheel)
			{
				_chart.TranslateView(turns * translate.MouseWheelFactor, translate.MouseWheelDirection);
				e.Handled = true;
			}
		}
	}

	/// <summary>
	/// Turns 3D views as the mouse drags over the element it is attached to, as if rolling a
	/// ball under the mouse. The views it turns are its slaves.
	/// </summary>
	internal class Trackball
	{
		private readonly List<Viewport3D> _slaves = new List<Viewport3D>();
		private FrameworkElement _element;
		private Point _previous;
		private bool _rotating;

		/// <summary>The views the trackball turns.</summary>
		internal List<Viewport3D> Slaves
		{
			get { return _slaves; }
		}

		/// <summary>Whether dragging turns the views.</summary>
		internal bool Enabled { get; set; }

		/// <summary>Follows the mouse over the element; the chart's rotate action, if any, lets the user turn the view.</summary>
		internal void Attach(FrameworkElement element, Rotate3DAction action)
		{
			if (element == null || action == null)
				return;

			_element = element;
			element.MouseLeftButtonDown += this.OnMouseDown;
			element.MouseMove += this.OnMouseMove;
			element.MouseLeftButtonUp += this.OnMouseUp;
		}

		internal void Detach(FrameworkElement element)
		{
			if (element == null)
				return;

			element.MouseLeftButtonDown -= this.OnMouseDown;
			element.MouseMove -= this.OnMouseMove;
			element.MouseLeftButtonUp -= this.OnMouseUp;
			if (_element == element)
				_element = null;
		}

		private void OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (!this.Enabled)
				return;

			_previous = e.GetPosition(_element);
			_rotating = true;
			_element.CaptureMouse();
		}

		private void OnMouseUp(object sender, MouseButtonEventArgs e)
		{
			if (!_rotating)
				return;

			_rotating = false;
			_element.ReleaseMouseCapture();
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			if (!_rotating || _element.ActualWidth == 0 || _element.ActualHeight == 0)
				return;

			Point current = e.GetPosition(_element);
			Vector3D from = this.ProjectToSphere(_previous);
			Vector3D to = this.ProjectToSphere(current);
			_previous = current;

			Vector3D axis = Vector3D.CrossProduct(from, to);
			if (axis.Length < 1e-9)
				return;

			double angle = Vector3D.AngleBetween(from, to);
			Quaternion delta = new Quaternion(axis, -angle);

			foreach (Viewport3D slave in _slaves)
			{
				ChartViewport viewport = slave as ChartViewport;
				Transform3DGroup group = viewport != null && viewport._mv3 != null ? viewport._mv3.Transform as Transform3DGroup : null;
				if (group == null || group.Children.Count < 2)
					continue;

				RotateTransform3D rotate = group.Children[1] as RotateTransform3D;
				if (rotate == null)
					continue;

				QuaternionRotation3D rotation = rotate.Rotation as QuaternionRotation3D;
				Quaternion q = rotation != null ? rotation.Quaternion : Quaternion.Identity;
				rotate.Rotation = new QuaternionRotation3D(delta * q);
			}
		}

		// The point of the unit ball under the mouse; outside the ball, its rim.
		private Vector3D ProjectToSphere(Point p)
		{
			double x = p.X / (_element.ActualWidth / 2) - 1;
			double y = 1 - p.Y / (_element.ActualHeight / 2);
			double z2 = 1 - x * x - y * y;
			return new Vector3D(x, y, z2 > 0 ? Math.Sqrt(z2) : 0);
		}
	}
}
