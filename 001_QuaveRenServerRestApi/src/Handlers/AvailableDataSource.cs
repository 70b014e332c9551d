/*
 * Four data source choices whose EnumMember strings equal the member names, so they serialize as
 * Nothing, DataSet, DataSource or Model.
 */
using System.Runtime.Serialization;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal enum AvailableDataSource
    {
        [EnumMember(Value = "Nothing")]
        Nothing,

        [EnumMember(Value = "DataSet")]
        DataSet,

        [EnumMember(Value = "DataSource")]
        DataSource,

        [EnumMember(Value = "Model")]
        Model
    }
}
