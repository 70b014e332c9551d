using QuaveRen.Server.Documents;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Servicing;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin.Routing;

namespace QuaveRen.Server.RestApi.Handlers
{
    /// <summary>
    /// API for interacting with styles.
    /// </summary>
    [RoutePrefix("api/reportstyles")]
    internal class StylesApi : BaseCollectionApi<ReportStyle>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owinContext">owin context</param>
        public StylesApi(IOwinContext owinContext)
            : base(owinContext, false)
        {
        }

        /// <summary>
        /// Settings for Json serialization.
        /// </summary>
        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings => BaseJsonSettings;
    }
}
