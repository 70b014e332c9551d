/*
 * Receiver of notifications through one method with an event-handler signature.
 */
namespace VelneNo.Common
{
    using System;

    internal interface INotifier
    {
        // Methods
        void Notification(object sender, EventArgs e);
    }
}
