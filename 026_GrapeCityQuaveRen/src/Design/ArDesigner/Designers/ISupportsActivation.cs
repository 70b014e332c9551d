using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
    /// <summary>
    /// A designer that opens in place over a control and raises events while it opens, while it
    /// closes and when its selection changes.
    /// </summary>
    internal interface ISupportsActivation
    {
        event EventHandler SelectionChanged;
        event EventHandler Opening;
        event EventHandler<EditModeExitEventArgs> Closing;

        void OpenDesigner(Control parent, IControlItem controlItem);
        bool IsActive { get; }
        /// <summary>
        /// Set to true to keep the designer from closing when it would otherwise exit.
        /// </summary>
        bool SuppressExit { set; }

        /// <summary>
        /// Closes designer with applying changes.
        /// </summary>
        void CloseDesigner();

        /// <summary>
        /// Closes designer immediately without applying changes.
        /// </summary>
        void CloseImmediate();
    }
}
