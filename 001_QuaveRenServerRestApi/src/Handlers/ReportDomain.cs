/*
 * Report scope filter; EnumMember serializes each as its name: Reports, Templates or All.
 */
using System.Runtime.Serialization;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal enum ReportDomain
    {
        [EnumMember(Value = "Reports")]
        Reports,
        [EnumMember(Value = "Templates")]
        Templates,
        [EnumMember(Value = "All")]
        All
    }
}
