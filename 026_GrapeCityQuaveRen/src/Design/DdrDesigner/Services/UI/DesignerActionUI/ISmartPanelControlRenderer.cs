using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
    /// <summary>
    /// The bounds properties drive layout and the Render methods draw. The Graphics they receive
    /// belongs to the caller's paint, so it must not be kept past the call.
    /// </summary>
    internal interface ISmartPanelControlRenderer
    {
        /// <summary>
        /// Access to where the title is supposed to be rendered.
        /// </summary>
        Rectangle TitleBounds { get; }

        /// <summary>
        /// Access to where the Navigation Bar is supposed to be rendered.
        /// </summary>
        Rectangle NavigationBarBounds { get; }

        /// <summary>
        /// Access to where the panel is supposed to be positioned.
        /// </summary>
        /// <remarks>Use the panel that is passed in to Initialize.</remarks>
        Rectangle PanelBounds { get; }

        /// <summary>
        /// Render the title on the primary control.
        /// </summary>
        void RenderTitle(Graphics g);

        /// <summary>
        /// Render the background of the primary control.
        /// </summary>
        void RenderControlBackground(Graphics g, Rectangle bounds);

        /// <summary>
        /// Render the background of the DesignerActionPanel that is hosted
        /// by the primary control.
        /// </summary>
        void RenderPanelBackground(PaintEventArgs e);

        /// <summary>
        /// Get the Renderer for the Navigation Bar (that toolbar ribbon that is just
        /// in-between the title and the panel).
        /// </summary>
        IToolbarExRenderer GetToolbarRenderer();
    }
}
