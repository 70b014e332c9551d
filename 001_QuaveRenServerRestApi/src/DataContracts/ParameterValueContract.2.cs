/*
 * Pairs one parameter value with the label displayed for it.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    internal sealed class ParameterValueContract
    {
        #region Public Properties

        public ValueContract Value { get; set; }

        public string Label { get; set; }

        #endregion
    }
}
