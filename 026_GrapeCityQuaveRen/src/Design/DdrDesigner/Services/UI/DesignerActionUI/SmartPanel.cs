using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
    /// <summary>Event delegate for the SmartPanel</summary>
    internal delegate void SmartPanelCompletedEventHandler(object sender, SmartPanelCompletedEventArgs e);

    /// <summary>Describes the style of smart panel appearance</summary>
    internal enum SmartPanelStyle
    {
        /// <summary>
        /// Default Smart Panel Style
        /// </summary>
        Default,

        /// <summary>
        /// Document View
        /// </summary>
        DocumentView
    }

    /// <summary>The result that it was closed.</summary>
    /// <remarks>
    /// This enum describes how the smart panel was closed, either by being Accepted
    /// or Canceled.
    /// </remarks>
    internal enum SmartPanelResult
    {
        /// <summary>
        /// Canceled is the first member, value 0, so a default SmartPanelResult reads as Canceled
        /// until the panel is accepted.
        /// </summary>
        Canceled,
        Accepted,
    }
}
