/*
 * A parameter value held as a string, with a flag marking special values.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    internal sealed class ValueContract
    {
        #region Public Properties

        public string StringValue { get; set; }

        public bool IsSpecial { get; set; }

        #endregion
    }
}
