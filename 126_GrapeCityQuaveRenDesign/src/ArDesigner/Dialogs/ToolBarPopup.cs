/*
 * Base for controls whose window is created as a top-level, visible popup; each subclass decides
 * how ShowPopup displays it.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
    internal abstract class ToolBarPopup : Control
    {
        public ToolBarPopup()
            : base()
        {
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams parms = base.CreateParams;
                parms.ClassStyle |= 0x00000800;	// CS_SAVEBITS
                // The assignment replaces every style the base class set.
                parms.Style = unchecked((int)0x90000000);	// WS_POPUP | WS_VISIBLE
                return parms;
            }
        }


        public abstract bool ShowPopup();
    }
}
