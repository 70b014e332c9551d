/*
 * Serves ReportStyle documents under api/reportstyles through the generic collection handler,
 * passing false to its base and reusing the base JSON serializer settings.
 */
using QuaveRen.Server.Documents;
using QuaveRen.Server.Storage;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/reportstyles")]
    class StylesApi : BaseCollectionApi<ReportStyle>
    {
        public StylesApi(IOwinContext owinContext) : base(owinContext, false) { }

        [ResponseSerializerSettings]
        public new static JsonSerializerSettings JsonSettings => BaseJsonSettings;
    }
}
