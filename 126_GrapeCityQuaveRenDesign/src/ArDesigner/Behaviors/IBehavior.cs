/*
 * Defines the callbacks a designer behavior receives for mouse, drag-drop, feedback, keyboard and
 * command-key input, and the host contract that lets a behavior capture input, release it and
 * check whether it holds it. Only the mouse callbacks also receive the glyph involved.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
    internal interface IBehavior
    {
        void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e);
        void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs e);
        void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e);
        void OnDoubleClick(Glyph glyph, BehaviorEventArgs e);
        void OnDragEnter(BehaviorDragEventArgs e);
        void OnDragOver(BehaviorDragEventArgs drgevent);
        void OnGiveFeedback(BehaviorGiveFeedbackEventArgs e);
        void OnDragLeave(BehaviorEventArgs e);
        void OnDragDrop(BehaviorDragEventArgs drgevent);
        void OnCommandKey(BehaviorCommandKeyArgs e);
        void OnKeyDown(KeyEventArgs e);
        void OnKeyUp(KeyEventArgs e);
    }

    internal interface IBehaviorsHost
    {
        void Capture(IBehavior behavior, bool captureMouse);
        void Release(IBehavior behavior);
        bool IsCaptured(IBehavior behavior);
    }
}
