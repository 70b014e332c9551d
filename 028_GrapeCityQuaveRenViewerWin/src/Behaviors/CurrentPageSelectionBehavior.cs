/*
 * Makes a clicked page the current page. A mouse-down arms the behavior and records a small box
 * around the press, and the matching mouse-up asks the index callback which page is under the
 * pointer.
 */
using GrapeCity.Viewer.Common.ViewModel;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	internal sealed class CurrentPageSelectionBehavior : BehaviorBase
	{
		private readonly MultiPageViewModel _model;
		private readonly Func<int, int, int> _getIndex;
		private bool _isActive;
		private Rectangle _clickBox;

		public CurrentPageSelectionBehavior(MultiPageViewModel model, Func<int, int, int> getIndex)
		{
			_model = model;
			_getIndex = getIndex;
		}

		public override void OnMouseDown(BehaviorMouseEventArgs e)
		{
			if (e.Handled)
				return;
			_isActive = true;
			_clickBox = GetClickBox(e.Location);
		}

		public override void OnMouseMove(BehaviorMouseEventArgs e)
		{
			if (!_isActive)
				return;
			// The press is dropped only when the pointer has left the box and the move was already
			// handled.
			if (_clickBox.Contains(e.Location) || !e.Handled)
				return;
			_isActive = false;
			_clickBox = Rectangle.Empty;
		}

		public override void OnMouseUp(BehaviorMouseEventArgs e)
		{
			if (!_isActive)
				return;
			var pageIndex = _getIndex(e.X, e.Y);
			// A negative index means no page is under the pointer, so the current page stays
			// unchanged.
			if (pageIndex >= 0)
				_model.CurrentPageIndex = pageIndex;
			_isActive = false;
			_clickBox = Rectangle.Empty;
		}

		private static Rectangle GetClickBox(Point mousePosition)
		{
			var size = SystemInformation.DoubleClickSize;
			var result = new Rectangle(mousePosition, Size.Empty);
			// With a double-click size of 4 by 4, the box reaches two pixels to each side of the
			// press.
			result.Inflate(size.Width / 2, size.Height / 2);
			return result;
		}
	}
}
