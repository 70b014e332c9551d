/*
 * Records one animation's window handle, area, start time and element.
 */
using System;
using System.Drawing;

class AnimationState
{
    public IntPtr Handle;
    public Rectangle Bounds;
    public DateTime StartTime;
    public ElementAnimation Element;
}
