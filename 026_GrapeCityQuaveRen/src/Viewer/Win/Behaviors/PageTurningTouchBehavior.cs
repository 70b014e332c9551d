/*
 * Turns a pan gesture that ends fast enough into a page change. The base class tracks the pan and
 * scrolls the view. At pan end this subclass decides whether the release velocity is a flick and,
 * if it is, calls the previous-page or next-page callback for the dominant direction.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    internal class PageTurningTouchBehavior : PanFlickTouchBehaviorBase
    {
        private Action _previousPage;
        private Action _nextPage;
        /// <summary>
        /// A flick needs a velocity component whose magnitude exceeds 2, so a velocity of exactly 2
        /// on both axes is not a flick.
        /// </summary>
        private const int VelocityThreshold = 2;

        public PageTurningTouchBehavior(Action previousPage, Action nextPage, Func<bool> canPanActivate, ScrollableView view, IBehaviorsHost host)
            : base (canPanActivate, view, host)
        {
            _previousPage = previousPage;
            _nextPage = nextPage;
        }

        [ExcludeFromCodeCoverage]
        internal PageTurningTouchBehavior(Action previousPage, Action nextPage, Func<bool> canActivate, ScrollableView view)
            : this(previousPage, nextPage, canActivate, view, new NullBehaviorsHost())
        { }

        /// <summary>
        /// Always true, so flick handling runs at every pan end, even for a pan this behavior did
        /// not begin.
        /// </summary>
        protected override bool CanFlick
        {
            get
            {
                return true;
            }
        }

        protected override bool ProcessFlick(GestureEventArgs e)
        {
            if (!IsFlick(e.PanVelocity))
                return false;
            View.ResetOverscrollCalc();
            View.CanOverscroll = false;
            // Vertical motion wins when its magnitude is at least the horizontal one, with a
            // positive height going back and a negative height going forward. For velocity (−5, 3)
            // neither vertical test holds, so the negative width selects the next page.
            if (e.PanVelocity.Height > 0 && e.PanVelocity.Height >= Math.Abs(e.PanVelocity.Width))
                _previousPage();
            else if (e.PanVelocity.Height < 0 && -e.PanVelocity.Height >= Math.Abs(e.PanVelocity.Width))
                _nextPage();
            else if (e.PanVelocity.Width < 0)
                _nextPage();
            else
                _previousPage();
            return true;
        }

        private static bool IsFlick(Size panVelocity)
        {
            return Math.Abs(panVelocity.Width) > VelocityThreshold || Math.Abs(panVelocity.Height) > VelocityThreshold;
        }
    }
}
