using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Provides event data for the <see cref="C1Ribbon.ControlHostFromXmlNode"/> method.
    /// Use the <see cref="ControlHost"/> property to return the <see cref="ControlHost"/> object that contains the control.
    /// </summary>
    public class ControlHostFromXmlNodeEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlHostFromXmlNodeEventArgs"/> class.
        /// </summary>
        /// <param name="node">The node that contains information about the control.</param>
        public ControlHostFromXmlNodeEventArgs(XmlNode node)
        {
            // The node is kept as given; NodeName reads through it, so a null node makes NodeName
            // throw.
            XmlNode = node;
        }

        /// <summary>
        /// Gets the name of the XmlNode element.
        /// </summary>
        public string NodeName
        {
            // This is the element name, which a handler can use to pick the type of control to
            // build.
            get { return this.XmlNode.Name; }
        }

        /// <summary>
        /// Gets the node that contains information about the control.
        /// </summary>
        public XmlNode XmlNode
        {
            get;
        }

        /// <summary>
        /// Gets or sets the ControlHost object.
        /// </summary>
        public RibbonControlHost2 ControlHost
        {
            // The handler sets this to supply the host it built from the node; it stays null if no
            // handler does.
            get;
            set;
        }
    }

    /// <summary>
    /// Provides event data for events that relate to <see cref="RibbonItem2"/> instances.
    /// Use the <see cref="Item"/> property to return the <see cref="RibbonItem2"/> object in question.
    /// </summary>
    public class ItemDeserializedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemDeserializedEventArgs"/> class.
        /// </summary>
        /// <param name="item">The item to use.</param>
        public ItemDeserializedEventArgs(RibbonItem2 item)
        {
            Item = item;
        }

        /// <summary>
        /// Gets the <see cref="RibbonItem2"/> instance in question.
        /// </summary>
        public RibbonItem2 Item
        {
            get;
        }
    }

    /// <summary>
    /// Provides event data for events that relate to <see cref="RibbonGroup2"/> instances.
    /// Use the <see cref="Group"/> property to return the <see cref="RibbonGroup2"/> object in question.
    /// </summary>
    public class GroupDeserializedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupDeserializedEventArgs"/> class.
        /// </summary>
        /// <param name="group">The group to use.</param>
        public GroupDeserializedEventArgs(RibbonGroup2 group)
        {
            Group = group;
        }

        /// <summary>
        /// Gets the <see cref="RibbonGroup2"/> instance in question.
        /// </summary>
        public RibbonGroup2 Group
        {
            get;
        }
    }

    /// <summary>
    /// Provides event data for events that relate to <see cref="RibbonTabItem"/> instances.
    /// Use the <see cref="Tab"/> property to return the <see cref="RibbonTabItem"/> object in question.
    /// </summary>
    public class TabDeserializedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TabDeserializedEventArgs"/> class.
        /// </summary>
        /// <param name="tab">The tab to use.</param>
        public TabDeserializedEventArgs(RibbonTabItem tab)
        {
            Tab = tab;
        }

        /// <summary>
        /// Gets the <see cref="RibbonTabItem"/> instance in question.
        /// </summary>
        public RibbonTabItem Tab
        {
            get;
        }
    }

    /// <summary>
    /// Provides event data for events that relate to <see cref="ContextualTabGroup"/> instances.
    /// Use the <see cref="TabGroup"/> property to return the <see cref="ContextualTabGroup"/> object in question.
    /// </summary>
    public class TabGroupDeserializedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TabGroupDeserializedEventArgs"/> class.
        /// </summary>
        /// <param name="tabGroup">The tab group to use.</param>
        public TabGroupDeserializedEventArgs(ContextualTabGroup tabGroup)
        {
            TabGroup = tabGroup;
        }

        /// <summary>
        /// Gets the <see cref="ContextualTabGroup"/> instance in question.
        /// </summary>
        public ContextualTabGroup TabGroup
        {
            get;
        }
    }

    /// <summary>
    /// Internal carrier for a single gallery item model; the item is fixed at construction.
    /// </summary>
    internal class GalleryEventArgs : EventArgs
    {
        internal GalleryEventArgs(GalleryItemModel item)
        {
            GalleryItem = item;
        }

        public GalleryItemModel GalleryItem
        {
            get;
        }
    }

    /// <summary>
    /// Provides event data for the MeasureItem event.
    /// </summary>
    public class MeasureItemEventArgs : EventArgs
    {
        /// <summary>
        /// The owner passes in the starting size; handlers may overwrite the height and width, and
        /// the caller reads them back afterwards.
        /// </summary>
        internal MeasureItemEventArgs(Graphics graphics, RibbonItem2 item, int itemHeight, int itemWidth)
        {
            Graphics = graphics;
            Item = item;
            ItemHeight = itemHeight;
            ItemWidth = itemWidth;
        }
        /// <summary>
        /// Gets the Graphics object being used to calculate the item size.
        /// </summary>
        public Graphics Graphics
        {
            get;
        }

        /// <summary>
        /// Gets the instance of <see cref="RibbonItem2"/> subclass for which the item size is being calculated.
        /// </summary>
        public RibbonItem2 Item
        {
            get;
        }

        /// <summary>
        /// Gets or sets the height of the item in pixels.
        /// </summary>
        public int ItemHeight
        {
            // Settable so that a handler can report the measured height back to the caller.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the width of the item in pixels.
        /// </summary>
        public int ItemWidth 
        {
            get;
            set;
        }
    }
}
