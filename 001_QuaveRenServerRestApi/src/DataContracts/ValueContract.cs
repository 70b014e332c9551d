/*
 * Holds a value as a string plus a flag that marks it as special.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    sealed class ValueContract
    {
        public string StringValue { get; set; }
        public bool IsSpecial { get; set; }
    }
}
