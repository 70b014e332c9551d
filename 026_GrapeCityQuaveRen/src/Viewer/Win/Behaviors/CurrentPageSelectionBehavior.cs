/*
 * Makes a clicked page the current page. A press arms the behavior and records a tolerance box
 * around the point; a release while armed asks the given function for the page index under the
 * pointer and sets it if it is zero or more. A move outside the box disarms only when another
 * behavior has handled that move, so a small unclaimed drift still counts as a click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	internal sealed class CurrentPageSelectionBehavior : BehaviorBase
	{
		private readonly MultiPageViewModel _model;
	    private readonly Func<int, int, int> _getIndex;
		private bool _isActive;
		private Rectangle _clickBox;

		public CurrentPageSelectionBehavior (MultiPageViewModel model, Func<int, int, int> getIndex)
		{
			_model = model;
		    _getIndex = getIndex;
		}

		#region Overrides of IBehaviorBase

		public override void OnMouseDown(BehaviorMouseEventArgs e)
		{
			if (e.Handled)
				return;
			_isActive = true;
			// A press of any button arms the behavior; only a press already handled elsewhere is
			// ignored.
			_clickBox = GetClickBox (e.Location);
		}

		public override void OnMouseMove(BehaviorMouseEventArgs e)
		{
			if (_isActive == false)
				return;
			if (_clickBox.Contains(e.Location))
				return;
			if (e.Handled)
			{
				_isActive = false;
				_clickBox = Rectangle.Empty;
			}
		}

		public override void OnMouseUp(BehaviorMouseEventArgs e)
		{
			if (_isActive == false)
				return;
			int index = _getIndex (e.X, e.Y);
			if (index >= 0)
				_model.CurrentPageIndex = index;
			_isActive = false;
			_clickBox = Rectangle.Empty;
		}

		#endregion

		/// <summary>
		/// Centers a rectangle of the system double-click size on the point; a 4 × 4 size at (100,
		/// 50) gives (98, 48, 4, 4).
		/// </summary>
		private static Rectangle GetClickBox(Point mousePosition)
		{
			var result = new Rectangle(mousePosition, Size.Empty);
			var clickSize = SystemInformation.DoubleClickSize;
            result.Inflate(clickSize.Width / 2, clickSize.Height / 2);
			return result;
		}
	}
}
