/*
 * Wraps one timed animation over a window and reports its start and end through events that carry
 * the graphics, clip rectangle and status. Callers subscribe to AnimationStart and AnimationEnd,
 * set Duration, then call an Animate overload. The overloads taking a context-menu container or a
 * control resolve a window handle and forward to the handle-based overload. Static helpers count
 * buffered-paint initialisation per thread and tell whether the system can animate at all.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

partial class Animator : IDisposable
{
    /// <summary>
    /// Per-thread count of InitBufferedPaint calls not yet matched by UninitBufferedPaint;
    /// InitializedBuffer is true while it is above zero.
    /// </summary>
    [ThreadStatic]
    static int initCount;
    uint duration;

    public event AnimationEventHandler AnimationStart;
    public event AnimationEventHandler AnimationEnd;

    void IDisposable.Dispose()
    {
        this.Dispose(true);
    }
    public uint Duration
    {
        get
        {
            return this.duration;
        }
        set
        {
            this.duration = value;
        }
    }
    public static bool CanAnimate
    {
        get
        {
            // Requires an OS major version of 6 or higher and visual styles in use.
            return (((Environment.OSVersion.Version.Major >= 6) && Application.RenderWithVisualStyles));
        }
    }
    public static bool InitializedBuffer
    {
        get
        {
            return (Animator.initCount > 0);
        }
    }

    public void Animate(ContextMenuContainer container, Graphics g, Rectangle bounds)
    {
        GrapeCity.Framework.Views.Windows.ElementContainerControl control = container.Container as GrapeCity.Framework.Views.Windows.ElementContainerControl;
        if (control != null)
        {
            this.Animate(control.Handle, g, bounds);
            return;
        }
        // With no usable control, AnimationEnd is raised at once with Idle status, so subscribers
        // still paint the final state.
        this.OnAnimationEnd(g, bounds, AnimationStatus.Idle);
    }

    public void Animate(Control control, Graphics g, Rectangle bounds)
    {
        if (control == null)
        {
            // A null control returns without raising either event.
            return;
        }
        this.Animate(control.Handle, g, bounds);
    }

    private static bool InitBufferedPaint()
    {
        Animator.initCount++;
        // A native result of zero or more counts as success; the count is raised before the call,
        // whatever the call returns.
        return (NativeMethods.BufferedPaintInit() >= 0);
    }

    private static bool UninitBufferedPaint()
    {
        Animator.initCount--;
        return (NativeMethods.BufferedPaintUnInit() >= 0);
    }

    protected void OnAnimationStart(Graphics g, Rectangle bounds, AnimationStatus status)
    {
        // With no subscribers nothing is raised and no event arguments are built.
        if (this.AnimationStart != null)
        {
            this.AnimationStart(this, new AnimationEventArgs(g, bounds, status));
        }
    }
    protected void OnAnimationEnd(Graphics g, Rectangle bounds, AnimationStatus status)
    {
        if (this.AnimationEnd != null)
        {
            this.AnimationEnd(this, new AnimationEventArgs(g, bounds, status));
        }
    }

    internal class AnimationEventArgs : EventArgs
    {
        private Graphics graphics;
        private Rectangle clipRectangle;
        private AnimationStatus status;

        public Graphics Graphics
        {
            get { return this.graphics; }
        }

        public Rectangle ClipRectangle
        {
            get { return this.clipRectangle; }
        }

        public AnimationStatus Status
        {
            get { return this.status; }
        }

        public AnimationEventArgs(Graphics graphics, Rectangle clipRectangle, AnimationStatus status)
        {
            this.graphics = graphics;
            this.clipRectangle = clipRectangle;
            this.status = status;
        }
    }

    public delegate void AnimationEventHandler(object sender, AnimationEventArgs e);

    internal enum AnimationStatus
    {
        Idle = 0,
        Running = 1,
        Finished = 2,
    }
}
