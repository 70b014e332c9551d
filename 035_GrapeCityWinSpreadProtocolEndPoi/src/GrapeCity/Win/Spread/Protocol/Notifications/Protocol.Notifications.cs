/*
 * Declares two notifications that carry no payload and are found through the MEF export
 * attributes, one for the start of a modal message loop and one for its end. Each pairs a
 * Notification subclass with a nested Data class. CreateNotificationData rebuilds that data from
 * an incoming reader, and the Name string is the only thing that tells the two messages apart.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Notifications;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.Notifications
{
    /// <summary>
    /// Shared makes the composition container reuse one instance of this type instead of creating a
    /// new one per import.
    /// </summary>
    [Shared]
    [ExportNotification]
    public class BeginModalMessageLoopNotification : Notification<BeginModalMessageLoopNotification.Data>
    {
        protected override Data CreateNotificationData(IDataPipeReader reader)
        {
            return new Data(reader);
        }

        public override string Name => "FarPoint.Win.Spread.RalraNo/BeginModalMessageLoop";

        public class Data : NotificationData
        {
            public Data() { }

            public Data(IDataPipeReader reader) : base(reader) { }

            /// <summary>
            /// Both overrides are empty, so a Data instance built from a reader holds the same
            /// state as one built with the parameterless constructor.
            /// </summary>
            protected override void ReadProperties(IDataPipeReader reader) { }

            protected override void WriteProperties(IDataPipeWriter writer) { }
        }
    }

    [Shared]
    [ExportNotification]
    public class EndModalMessageLoopNotification : Notification<EndModalMessageLoopNotification.Data>
    {
        protected override Data CreateNotificationData(IDataPipeReader reader)
        {
            return new Data(reader);
        }

        /// <summary>
        /// This differs from the begin notification's Name only in its last segment, and that
        /// segment is what separates the end signal from the start signal.
        /// </summary>
        public override string Name => "FarPoint.Win.Spread.RalraNo/EndModalMessageLoop";

        public class Data : NotificationData
        {
            public Data() { }

            public Data(IDataPipeReader reader) : base(reader) { }

            protected override void ReadProperties(IDataPipeReader reader) { }

            protected override void WriteProperties(IDataPipeWriter writer) { }
        }
    }
}
