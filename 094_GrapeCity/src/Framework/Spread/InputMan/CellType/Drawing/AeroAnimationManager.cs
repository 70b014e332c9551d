/*
 * Decides, for each element that needs a fade, whether to start a fresh buffered animation or
 * merge it with one already running in the same window. Animate checks the active animation
 * record, which lapses on its own once its element's Duration in milliseconds has passed. It then
 * takes one of two painting paths. Each path builds an AeroAnimator, hooks its start and end
 * events to the element's paint methods, and stores a new record as the active one. The merged
 * path also repaints the earlier element from the synced record inside the same handlers, which
 * run during the animator's Animate call.
 */
using System;
using System.Linq;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
    internal class AeroAnimationManager
    {
        /// <summary>
        /// Most recently started animation; read it through ActiveAnimation, which hides it once it
        /// has run for its full duration.
        /// </summary>
        private AeroAnimation _activeAnimation;
        /// <summary>
        /// Animation being merged with the current one; cleared at the start of every Animate call
        /// and read by the handlers that DoAnimation attaches.
        /// </summary>
        private AeroAnimation _syncedAnimation;

        public void Animate(IntPtr handle, IAnimatable element, Graphics graphics, Rectangle bounds)
        {
            _syncedAnimation = null;
            if (ActiveAnimation == null)
            {
                DoAnimationDirectly(handle, element, graphics, bounds);
                return;
            }

            // The handle must match and the element must differ from the active animation's for the
            // two to be combined.
            if (handle == ActiveAnimation.Handle && element != ActiveAnimation.Element)
            {
                // The two bounds must nest, one inside the other, so that one buffered region
                // covers both elements.
                if (bounds.Contains(ActiveAnimation.Bounds) || ActiveAnimation.Bounds.Contains(bounds))
                {
                    TimeSpan span = DateTime.Now.Subtract(ActiveAnimation.StartTime);
                    int elapsedMilliSeconds = (int)span.TotalMilliseconds;

                    // Merge only early in the active animation: with Duration 400, a request 80 ms
                    // after it started gives 80 < 100 and is merged, while a request at 150 ms
                    // starts on its own.
                    if (elapsedMilliSeconds < ActiveAnimation.Element.Duration / 4)
                    {
                        _syncedAnimation = ActiveAnimation;
                        DoAnimation(handle, element, graphics, bounds);
                        return;
                    }
                    else
                    {
                        DoAnimationDirectly(handle, element, graphics, bounds);
                        return;
                    }
                }
            }

            DoAnimationDirectly(handle, element, graphics, bounds);
        }

        private void DoAnimationDirectly(IntPtr handle, IAnimatable element, Graphics graphics, Rectangle bounds)
        {
            AeroAnimator animator = new AeroAnimator();
            animator.AnimationStart += delegate(object sender, AeroAnimator.AnimationEventArgs e)
                {
                    element.PaintAnimationStart(e.Graphics, e.ClipRectangle);
                };
            animator.AnimationEnd += delegate(object sender, AeroAnimator.AnimationEventArgs e)
                {
                    element.PaintAnimationEnd(e.Graphics, e.ClipRectangle);
                };

            AeroAnimation animation = new AeroAnimation();
            animation.Handle = handle;
            animation.Bounds = bounds;
            animation.StartTime = DateTime.Now;
            animation.Element = element;
            _activeAnimation = animation;
            animator.Duration = element.Duration;
            animator.Animate(handle, graphics, bounds);
        }

        private void DoAnimation(IntPtr handle, IAnimatable element, Graphics graphics, Rectangle bounds)
        {
            AeroAnimator animator = new AeroAnimator();
            animator.AnimationStart += delegate(object sender, AeroAnimator.AnimationEventArgs e)
                {
                    element.PaintAnimationStart(e.Graphics, e.ClipRectangle);
                    // The earlier element is painted with its own stored bounds, not with the clip
                    // rectangle of the new animation.
                    _syncedAnimation.Element.PaintAnimationStart(e.Graphics, _syncedAnimation.Bounds);
                };

            animator.AnimationEnd += delegate(object sender, AeroAnimator.AnimationEventArgs e)
            {
                element.PaintAnimationEnd(e.Graphics, e.ClipRectangle);
                _syncedAnimation.Element.PaintAnimationEnd(e.Graphics, _syncedAnimation.Bounds);
            };

            AeroAnimation animation = new AeroAnimation();
            animation.Handle = handle;
            animation.Bounds = bounds;
            animation.StartTime = DateTime.Now;
            animation.Element = element;
            // The merged request becomes the active one, so its start time restarts the window in
            // which later requests may be merged.
            _activeAnimation = animation;
            animator.Duration = element.Duration;
            animator.Animate(handle, graphics, bounds);
        }

        public AeroAnimation ActiveAnimation
        {
            get
            {
                if (_activeAnimation == null)
                    return null;

                TimeSpan span = DateTime.Now.Subtract(_activeAnimation.StartTime);
                // Expiry is by time alone: after Duration milliseconds the record counts as gone,
                // though the field still holds it.
                if (span.TotalMilliseconds >= _activeAnimation.Element.Duration)
                    return null;

                return _activeAnimation;
            }
        }
        public AeroAnimation SyncedAnimation
        {
            get
            {
                // SyncedAnimation is reported only while the active animation has not lapsed.
                if (ActiveAnimation == null)
                    return null;

                return _syncedAnimation;
            }
        }

    }

    /// <summary>
    /// Record of one started animation: target window, painted area, start time, and the element
    /// whose Duration sets how long the record stays active.
    /// </summary>
    internal class AeroAnimation
    {
        public IntPtr Handle;
        public Rectangle Bounds;
        public DateTime StartTime;
        public IAnimatable Element;
    }
}
