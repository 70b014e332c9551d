using System;
using System.Windows.Forms;
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    /// <summary>
    /// Provides data for <see cref="LinkLabel.LinkClicked"/> event.
    /// </summary>
    internal class LinkLabelLinkClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LinkLabelLinkClickedEventArgs"/> class.
        /// </summary>
        /// <param name="linkData">
        /// An <see cref="object"/> representing user data associated with link.
        /// </param>
        public LinkLabelLinkClickedEventArgs(object linkData) : this(linkData, MouseButtons.None)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinkLabelLinkClickedEventArgs"/> class.
        /// </summary>
        /// <param name="linkData">
        /// An <see cref="object"/> representing user data associated with link.
        /// </param>
        /// <param name="button">
        /// One of the <see cref="MouseButtons"/> values.
        /// </param>
        public LinkLabelLinkClickedEventArgs(object linkData, MouseButtons button)
        {
            // Button is None when the click came from the keyboard.
            _linkData  = linkData;
            _button    = button;
        }
        
        /// <summary>
        /// Gets the <see cref="MouseButtons"/> that was clicked.
        /// </summary>
        /// <value>
        /// One of the <see cref="MouseButtons"/> values.
        /// </value>
        public MouseButtons Button
        {
            get {return _button;}
        }
        
        /// <summary>
        /// Gets the link data.
        /// </summary>
        /// <value>
        /// An <see cref="object"/> representing user data associated with link.
        /// </value>
        public object LinkData
        {
            get {return _linkData;}
        }

        private readonly MouseButtons   _button;
        private readonly object         _linkData;
    }
}
