/*
 * Offers one event, PropertyModified, which carries PropertyNotificationEventArgs arguments.
 */
using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal interface IPropertyNotification
    {
        event EventHandler<PropertyNotificationEventArgs> PropertyModified;
    }
}
