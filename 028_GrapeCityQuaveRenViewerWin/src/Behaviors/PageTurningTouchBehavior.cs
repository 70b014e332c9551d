using System;
using System.Drawing;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	/// <summary>
	/// Provides page turning for scrollable view.
	/// </summary>
	internal class PageTurningTouchBehavior : PanFlickTouchBehaviorBase
	{
		private Action _previousPage;
		private Action _nextPage;

		// flick to go to next/previous page or to stay on the current
		private const int VelocityThreshold = 2;

		/// <summary>
		/// Initializes new instance of the <see cref="PageTurningTouchBehavior"/> class.
		/// </summary>
		public PageTurningTouchBehavior(Action previousPage, Action nextPage, Func<bool> canPanActivate, ScrollableView view, IBehaviorsHost host)
			:base(canPanActivate, view, host)
		{
			_previousPage = previousPage;
			_nextPage = nextPage;
		}

		/// <summary>
		/// Initializes new instance of the <see cref="PageTurningTouchBehavior"/> class.
		/// </summary>
		internal PageTurningTouchBehavior(Action previousPage, Action nextPage, Func<bool> canActivate, ScrollableView view)
			:this(previousPage, nextPage, canActivate, view, new NullBehaviorsHost())
		{
		}


		/// <summary>
		/// Flicks are checked at every pan end, even when this behavior never went active.
		/// </summary>
		protected override bool CanFlick
		{
			get { return true; }
		}

		
		/// <summary>
		/// Checks if any flick could be processed and process it
		/// </summary>
		/// <param name="e">The gesture event.</param>
		/// <returns>If flick is processed then returns true, in all other cases returns false.</returns>
		protected override bool ProcessFlick(GestureEventArgs e)
		{
			if (!IsFlick(e.PanVelocity))
				return false;

			// Overscroll is reset and disabled before turning pages so the new page does not
			// inherit the pan's overscroll.
			View.ResetOverscrollCalc();
			View.CanOverscroll = false;

			// The vertical direction wins when its magnitude is at least the horizontal one; a
			// downward flick goes back, an upward flick goes forward.
			if (e.PanVelocity.Height > 0 && e.PanVelocity.Height >= Math.Abs(e.PanVelocity.Width)) // y
				_previousPage();
			else if (e.PanVelocity.Height < 0 && -e.PanVelocity.Height >= Math.Abs(e.PanVelocity.Width))
				_nextPage();
			else
			{
				// Mostly horizontal flicks: leftward goes to the next page, rightward or zero goes
				// to the previous page.
				if (e.PanVelocity.Width < 0) // x
					_nextPage();
				else
					_previousPage();
			}
			return true;

		}

		private static bool IsFlick(Size panVelocity)
		{
			return Math.Abs(panVelocity.Width) > VelocityThreshold
			|| Math.Abs(panVelocity.Height) > VelocityThreshold;
		}
	}
}
