/*
 * Caret contract: create and destroy it, show it at a position, handle a separate drag caret, and
 * control hiding and keeping it on focus loss.
 */
namespace VelneNo.Editor
{
    using System.Drawing;

    internal interface ICaret
    {
        void CreateCaret();
        void DestroyCaret();
        void DisplayDragCaret();
        Size GetCaretSize(Point position);
        void HideDragCaret();
        void KillFocus();
        void ResetHideCaret();
        void ResetKeepCaretOnLostFocus();
        void ShowCaret(int x, int y);
        void UpdateCaret();

        bool KeepCaretOnLostFocus { get; set; }
        bool HideCaret { get; set; }
    }
}
