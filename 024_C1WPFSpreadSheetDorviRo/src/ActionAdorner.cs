/*
 * Draws a dashed, translucent gray rectangle over the chart of an ActionCollection. The rectangle
 * is the adorner's only visual child, and it is placed at the collection's Rect each time the
 * adorner is arranged.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace C1.WPF.SpreadSheet.DorviRo
{
	internal class ActionAdorner : Adorner
	{
		private ActionCollection  _actions;
		private VisualCollection _children;

		public Shape Shape { get { return _rectangle; } }

		private Rectangle _rectangle = new Rectangle();

		public ActionAdorner(ActionCollection actions)
			: base (actions.Chart)
		{
			_actions = actions;
			{
				var r = _rectangle;
				r.StrokeThickness = 1;
				r.Stroke = new SolidColorBrush(Colors.DarkGray);
				r.StrokeDashArray = new DoubleCollection();
				r.StrokeDashArray.Add(4);
				r.StrokeDashArray.Add(4);
				// Alpha 32 of 255 makes the fill faint, so the chart stays visible underneath.
				r.Fill = new SolidColorBrush(System.Windows.Media.Color.FromArgb(32, 128, 128, 128));
			}

			_children = new VisualCollection(this);
			_children.Add(_rectangle);
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			// arrange only if there is a rect
			if (!_actions.Rect.IsEmpty)
			{
				// When Rect is empty, the rectangle is not arranged at all.
				foreach (FrameworkElement fe in _children)
					fe.Arrange(_actions.Rect);
			}
			return base.ArrangeOverride(finalSize);
		}

		/// <summary>
		/// This count and GetVisualChild let WPF find and render the rectangle in _children.
		/// </summary>
		protected override int VisualChildrenCount
		{
			get { return _children.Count; }
		}
		protected override Visual GetVisualChild(int index)
		{
			return _children[index];
		}
		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);
		}
	}
}
