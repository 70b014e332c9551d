using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    /// <summary>
    /// The ReportParameters list; reading and writing of each item is delegated to the surrogate
    /// registered for ReportParameter.
    /// </summary>
    internal sealed class ReportParametersSurrogate : CollectionSurrogateBase<ReportParameterCollection, ReportParameter>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportParametersSurrogate"/> class.
        /// </summary>
        /// <param name="manager">Reference to report persistence manager</param>
        public ReportParametersSurrogate(Manager manager) : base(manager)
        {
        }
        #endregion Constructor

        public override string ElementName => "ReportParameters";
    }
}
