/*
 * Contract for a designer that opens on a control item inside a parent WinForms control. It raises
 * events on opening, on closing and on selection change.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
    internal interface ISupportsActivation
    {
        event EventHandler SelectionChanged;
        event EventHandler Opening;
        event EventHandler<EditModeExitEventArgs> Closing;

        void OpenDesigner(Control parent, IControlItem controlItem);

        bool IsActive { get; }

        /// <summary>
        /// Suppress exit from the designer in some cases
        /// </summary>
        bool SuppressExit { set; }

        void CloseDesigner();

        /// <summary>
        /// A second way to close, alongside CloseDesigner.
        /// </summary>
        void CloseImmediate();
    }
}
