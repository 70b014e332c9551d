/*
 * Message severities; EnumMember serializes each member as its own name, for example Warning.
 */
using System.Runtime.Serialization;

namespace QuaveRen.Server.RestApi.DataContracts
{
    internal enum MessageType
    {
        [EnumMember(Value = nameof(Message))]
        Message,

        [EnumMember(Value = nameof(Warning))]
        Warning,

        [EnumMember(Value = nameof(Error))]
        Error
    }
}
