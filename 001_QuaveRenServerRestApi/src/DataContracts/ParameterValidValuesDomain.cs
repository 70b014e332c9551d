/*
 * Sources of a parameter's valid values; EnumMember makes each serialize as its own member name.
 */
using System.Runtime.Serialization;

namespace QuaveRen.Server.RestApi.DataContracts
{
    internal enum ParameterValidValuesDomain
    {
        [EnumMember(Value = nameof(AnyValue))]
        AnyValue,

        [EnumMember(Value = nameof(FromTheDatabase))]
        FromTheDatabase,

        [EnumMember(Value = nameof(FromAList))]
        FromAList
    }
}
