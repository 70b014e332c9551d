using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win
{
    /// <summary>
    /// Serves as a source of information for the <see cref="GrapeCity.QuaveRen.Viewer.Win.Viewer.Hyperlink"/>.
    /// </summary>
    public sealed class HyperLinkEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HyperLinkEventArgs"/> class
        /// </summary>
        /// <param name="button">Indicates the mouse button that is pressed.</param>
        /// <param name="hyperLink">Hyperlink value. Sets <see cref="HyperLink"/> property.</param>
        public HyperLinkEventArgs(MouseButtons button, string hyperLink)
        {
            // Both flags start as false, so the viewer handles the link itself unless a handler
            // changes them.
            CreateNewTab = false;
            Handled = false;

            Button = button;
            HyperLink = hyperLink;
        }

        /// <summary>
        /// Indicates the mouse button that is being pressed.
        /// </summary>
        public MouseButtons Button { get; private set; }
        
        /// <summary>
        /// Gets or sets hyperlink value.
        /// </summary>
        public string HyperLink { get; set; }

        /// <summary>
        /// Gets or sets if the user handled the event.
        /// </summary>
        /// <remarks>
        /// If true, the QuaveRen Viewer control does nothing with hyperlink. 
        /// If false, QuaveRen Viewer control handles hyperlink by itself (jumps to page, opens shell associated link or 
        /// raises <see cref="GrapeCity.ActiveReport.Viewer.Win.Viewer.ReportPreviewEvents.Hyperlink"/> event.)
        /// </remarks>
        public bool Handled { get; set; }

        /// <summary>
        /// Gets or sets CreateNewTab flag.
        /// </summary>
        /// <remarks>
        /// When <see cref="Handled"/> is set to true and CreateNewTab is set to true hyperlink opened in the new tab.
        /// When <see cref="Handled"/> is set to false CreateNewTab does nothing.
        /// </remarks>
        public bool CreateNewTab { get; set; }
    }
}
