// Stand-in for Microsoft.DotNet.DesignTools.Protocol.Notifications: one-way named messages.
using System;
using System.Composition;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;

namespace Microsoft.DotNet.DesignTools.Protocol.Notifications
{
    public abstract class NotificationData : IDataPipeObject
    {
        protected NotificationData() { }
        protected NotificationData(IDataPipeReader reader) => ReadProperties(reader);
        protected virtual void ReadProperties(IDataPipeReader reader) { }
        protected virtual void WriteProperties(IDataPipeWriter writer) { }
        void IDataPipeObject.ReadProperties(IDataPipeReader reader) => ReadProperties(reader);
        void IDataPipeObject.WriteProperties(IDataPipeWriter writer) => WriteProperties(writer);
    }

    public abstract class Notification
    {
        public abstract string Name { get; }
        internal abstract NotificationData ReadData(IDataPipeReader reader);
    }

    public abstract class Notification<TData> : Notification where TData : NotificationData
    {
        protected abstract TData CreateNotificationData(IDataPipeReader reader);
        internal override NotificationData ReadData(IDataPipeReader reader) => CreateNotificationData(reader);
    }

    [MetadataAttribute, AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportNotificationAttribute : ExportAttribute
    {
        public ExportNotificationAttribute() : base(typeof(Notification)) { }
    }
}
