using System;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    /// <summary>
    /// Handles the mouse, keyboard and touch input a view routes to it.
    /// </summary>
    internal interface IBehavior
    {
        void OnMouseMove(BehaviorMouseEventArgs e);
        void OnMouseUp(BehaviorMouseEventArgs e);
        void OnMouseDown(BehaviorMouseEventArgs e);
        void OnMouseWheel(BehaviorMouseEventArgs e);
        void OnDoubleClick(BehaviorMouseEventArgs e);
        void ProcessCmdKey(BehaviorKeyboardEventArgs e);
        void OnGesture(GestureEventArgs e);
        void OnGestureNotify(EventArgs e);
    }

    /// <summary>
    /// Hands the input to one behavior alone while that behavior holds the capture; the mouse is
    /// captured too unless asked otherwise. IsCaptured without a behavior asks whether any holds it.
    /// </summary>
    internal interface IBehaviorsHost
    {
        void Capture(IBehavior behavior, bool data = true);
        void Release(IBehavior behavior);
        bool IsCaptured(IBehavior behavior = null);
    }
}
