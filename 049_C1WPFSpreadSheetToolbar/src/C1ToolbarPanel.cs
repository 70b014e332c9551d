using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.SpreadSheet.Toolbar
{
	/// <summary>
	/// custom panel that will set max
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1ToolbarPanel : Panel
	{
		public C1ToolbarPanel()
		{ }

		/// <summary>
		/// Each child is measured with whatever width is left after reserving the MinWidth of all
		/// the children that follow it, but never less than its own MinWidth. For example, with 300
		/// available and later MinWidths of 50 and 40, the first child gets 210. A child that is
		/// not a FrameworkElement makes fe null, which would throw here.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize)
		{
			// count children
			int count = Children.Count;

			// take minimal required sizes
			double minRequiredSizes = 0;
			for (int i = 0; i < count; i++)
			{
				var fe = Children[i] as FrameworkElement;
				if (fe != null)
					minRequiredSizes += fe.MinWidth;
			}

			// measure all children in balance
			Size size = new Size();
			for (int i = 0; i < count; i++)
			{
				// decrease availableSize by already scaled child
				var fe = Children[i] as FrameworkElement;
				if (fe != null)
					minRequiredSizes -= fe.MinWidth;

				var element = Children[i];
				double width = Math.Max(fe.MinWidth, availableSize.Width - minRequiredSizes - size.Width);
				Size s = new Size(width, double.PositiveInfinity);
				element.Measure(s);

				size.Width += element.DesiredSize.Width;
				size.Height = Math.Max(size.Height, element.DesiredSize.Height);
			}
			return size;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			// count children
			int count = Children.Count;
			double totalWidth = 0;
			double totalHeight = 0;

			// arrange children in X position
			for (int i = 0; i < count; i++)
			{
				var element = Children[i];
				// Every child is given the panel's own desired height rather than the height
				// passed to arrange.
				element.Arrange(new Rect(totalWidth, totalHeight, element.DesiredSize.Width, DesiredSize.Height));
				totalWidth += element.DesiredSize.Width;
			}
			return finalSize;
		}
	}
}
