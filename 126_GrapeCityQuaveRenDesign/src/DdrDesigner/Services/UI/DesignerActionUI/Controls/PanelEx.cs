/*
 * Empty Panel subclass implementing IPanelEx, kept out of the Toolbox by ToolboxItem(false).
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    [ToolboxItem(false)]
    public class PanelEx : Panel, IPanelEx
    {
        public PanelEx()
        {
        }
    }
}
