/*
 * Declares one event that an implementer raises when one of its properties is modified.
 */
using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal interface IPropertyNotification
    {
        event EventHandler<PropertyNotificationEventArgs> PropertyModified;
    }
}
