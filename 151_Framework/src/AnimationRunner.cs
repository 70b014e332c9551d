/*
 * Starts element animations and tracks the one currently running. Each AnimateImage call builds a
 * fresh Animator whose start and end events make the element paint its first and last frames. It
 * then stores an AnimationState as the active animation and hands the window handle, graphics and
 * bounds to the Animator. ActiveAnimation reports that state only until the element's Duration in
 * milliseconds has passed since it started. SyncedAnimation exposes the second stored state only
 * while the active one is still live.
 */
using System;

class AnimationRunner
{
    AnimationState activeAnimation;
    /// <summary>
    /// Second animation state; AnimateImage2 paints its element alongside the main one, using this
    /// state's own Bounds rather than the event's clip rectangle.
    /// </summary>
    AnimationState animation2;
    private void AnimateImage(IntPtr handle, ElementAnimation element, System.Drawing.Graphics g, System.Drawing.Rectangle bounds)
    {
        ElementAnimation element1 = element;
        Animator animation = new Animator();
        animation.AnimationStart += delegate(object sender, Animator.AnimationEventArgs e) {
            element1.PaintAnimationStart(e.Graphics, e.ClipRectangle);
        };
        animation.AnimationEnd += delegate(object sender, Animator.AnimationEventArgs e) {
            element1.PaintAnimationEnd(e.Graphics, e.ClipRectangle);
        };
        AnimationState info = new AnimationState();
        info.Handle = handle;
        info.Bounds = bounds;
        info.StartTime = System.DateTime.Now;
        info.Element = element1;
        // Replaces any earlier active state, so only the latest call is tracked.
        this.activeAnimation = info;
        animation.Duration = info.Element.Duration;
        animation.Animate(handle, g, bounds);
    }
    private void AnimateImage2(IntPtr handle, ElementAnimation element, System.Drawing.Graphics g, System.Drawing.Rectangle bounds)
    {
        ElementAnimation element1 = element;
        AnimationRunner manager1 = this;
        Animator animation = new Animator();
        animation.AnimationStart += delegate(object sender, Animator.AnimationEventArgs e) {
            element1.PaintAnimationStart(e.Graphics, e.ClipRectangle);
            manager1.animation2.Element.PaintAnimationStart(e.Graphics, manager1.animation2.Bounds);
        };
        animation.AnimationEnd += delegate(object sender, Animator.AnimationEventArgs e) {
            element1.PaintAnimationEnd(e.Graphics, e.ClipRectangle);
            manager1.animation2.Element.PaintAnimationEnd(e.Graphics, manager1.animation2.Bounds);
        };
        AnimationState info1 = new AnimationState();
        info1.Handle = handle;
        info1.Bounds = bounds;
        info1.StartTime = DateTime.Now;
        info1.Element = element1;
        this.activeAnimation = info1;
        animation.Duration = element1.Duration;
        animation.Animate(handle, g, bounds);
    }

    public AnimationState ActiveAnimation
    {
        get
        {
            TimeSpan span;
          
            if (this.activeAnimation == null)
            {
                return null;
            }
            // Example: with Duration 200 and a start 150 ms ago the state is returned; at 200 ms
            // or later the result is null, so callers treat an expired animation as none.
            span = (DateTime.Now.Subtract(this.activeAnimation.StartTime));
            if (span.TotalMilliseconds >= this.activeAnimation.Element.Duration)
            {
                return null;
            }
            return this.activeAnimation;
        }
    }
    public AnimationState SyncedAnimation
    {
        get
        {
            if (this.ActiveAnimation == null)
            {
                return null;
            }
            return this.animation2;
        }
    }

}
