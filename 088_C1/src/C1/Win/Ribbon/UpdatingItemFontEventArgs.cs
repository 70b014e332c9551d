using System;
using System.Drawing;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Provides data for <see cref="RibbonForm.UpdatingItemFont"/> event.
    /// </summary>
    public class UpdatingItemFontEventArgs: EventArgs
    {
        private readonly Element ewf;

        /// <summary>
        /// Font and padding are copied from the rendered element's style at construction; later
        /// changes to that style are not reflected here.
        /// </summary>
        internal UpdatingItemFontEventArgs(RibbonItem2 item, Element renderedElement)
        {
            RibbonItem = item;
            ewf = renderedElement;
            // Font is the current value and NewFont is where a handler puts a replacement; NewFont
            // stays null unless set.
            Font = renderedElement.Style.Font;
            FontPadding = renderedElement.Style.FontPadding;
        }

        internal Element HostElement => ewf;

        /// <summary>
        /// Gets the ribbon item.
        /// </summary>
        public RibbonItem2 RibbonItem { get; }

        /// <summary>
        /// Gets the font of the UI element.
        /// </summary>
        public Font Font { get; internal set; }

        /// <summary>
        /// Gets or sets the font of the UI element.
        /// </summary>
        public Font NewFont { get; set; }

        public bool FontPadding { get; set; }

        /// <summary>
        /// The hosting flags are filled in only by the library, after construction.
        /// </summary>
        public bool IsHostedInGroup { get; internal set; }

        public bool IsHostedInToolBar { get; internal set; }

        public bool IsHostedInMenu { get; internal set; }

        public bool IsHostedInComboBox { get; internal set; }
    }
}
