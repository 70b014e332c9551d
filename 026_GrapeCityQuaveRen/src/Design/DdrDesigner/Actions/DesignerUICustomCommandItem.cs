using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Actions
{
    /// <summary>
    /// Designer action item for UI Custom command items.
    /// It extends the DesignerUICommandItem with custom properties,
    /// so that it could be a new menu item of the Context Menu
    /// i.e. this will support actions like adding a new items
    /// at any arbitrary position in the context menu
    /// </summary>
    internal sealed class DesignerUICustomCommandItem : DesignerUICommandItem
    {
        /// <summary>
        /// Zero means no parent command was set; InferCommandItems assigns it only from a non-zero
        /// attribute value.
        /// </summary>
        private int _parentCommandID;
        /// <summary>
        /// Null unless an image attribute supplied a bitmap.
        /// </summary>
        private Image _image;

        public DesignerUICustomCommandItem( DesignerActionList actionList, string memberName, string displayName,
                                           Guid guidCommandGroup, int id, MenuCommandHandler methodHandler )
            : base( actionList, memberName, displayName, guidCommandGroup, id, methodHandler )
        {
        }

        public DesignerUICustomCommandItem( DesignerActionList actionList, string memberName, string displayName,
                                           Guid guidCommandGroup, int id, MenuCommandHandler methodHandler, MenuStatusCheck statusUpdater )
            : base( actionList, memberName, displayName, guidCommandGroup, id, methodHandler, statusUpdater )
        {
        }

        public int ParentCommandID
        {
            get { return _parentCommandID; }
            set { _parentCommandID = value; }
        }

        public Image Icon
        {
            get { return _image; }
            set { _image = value; }
        }
    }
}
