/*
 * Makes SectionDocument usable with ISerializable: the protected constructor restores state
 * through the base deserialization constructor, and GetObjectData forwards to the base while
 * demanding serialization-formatter permission from callers.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using GrapeCity.QuaveRen.Document;

namespace GrapeCity.QuaveRen
{
    [Serializable]
    internal class SerializableSectionDocument : SectionDocument, ISerializable
    {
        public SerializableSectionDocument() { }

        protected SerializableSectionDocument(SerializationInfo info, StreamingContext context) : base(info, context) { }

        [SecurityCritical]
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) => base.GetObjectData(info, context);
    }
}
