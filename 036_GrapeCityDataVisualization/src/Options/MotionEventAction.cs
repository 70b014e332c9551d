/*
 * Pointer and drag event kinds: drag events take 0 to 3, mouse events 5 to 8, and Click and the
 * later members 10 to 14, so 4 and 9 have no name.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum MotionEventAction
    {
        DragStart,
        DragEnd,
        DragMove,
        DragCancel,
        MouseDown = 5,
        MouseMove,
        MouseUp,
        MouseOver,
        Click = 10,
        MouseEnter,
        MouseLeave,
        MouseWheel,
        DoubleClick
    }
}
