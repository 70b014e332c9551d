using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win
{
    /// <summary>
    /// Takes the mouse and keyboard input that a report pane passes on, so it is raised as the
    /// consumer's own input.
    /// </summary>
    internal interface IUserInputConsumer
    {
        void ConsumeClick(EventArgs e);
        void ConsumeDoubleClick(EventArgs e);
        void ConsumeMouseUp(MouseEventArgs e);
        void ConsumeMouseMove(MouseEventArgs e);
        void ConsumeMouseDown(MouseEventArgs e);
        void ConsumeKeyUp(KeyEventArgs e);
        void ConsumeKeyPress(KeyPressEventArgs e);
        void ConsumeKeyDown(KeyEventArgs e);
    }
}
