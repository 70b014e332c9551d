/*
 * Serves theme documents over REST, including read, count and patch, and marks which theme is the
 * default. The default is not stored on the theme: every theme sent out gets a computed IsDefault
 * flag, found by comparing its id with DefaultThemeId in the first ResourceSetting document. A
 * patch drops any IsDefault a client sends, and the default changes only through the admin-only
 * default endpoint.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.Owin;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Server;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Extensions;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.Storage;

namespace QuaveRen.Server.RestApi.Handlers
{
	[RoutePrefix("api/themes")]
    internal class ThemesApi : BaseCollectionApi<Theme>
    {
		public ThemesApi(IOwinContext owinContext)
            : base(owinContext, false)
        { }

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

        [Route("/{id}")]
        [HttpPatch]
        public override void PatchDocument([FromRoute] string id, [FromUri] string comment, Stream patchStream)
        {
            // The existence check runs in its own session before the body is read, so a missing
            // theme gives not-found even when the patch is empty or invalid.
            OwinContext.OpenDocumentSession(session =>
            {
                var theme = session.Themes().Get((DocumentId)id);
                if (theme == null)
                {
                    throw new DocumentNotFoundException(session.Themes().Name, (DocumentId)id);
                }
            });

            var patch = JObject.Parse(System.Text.Encoding.UTF8.GetString(patchStream.ToByteArray()));
            // IsDefault is computed on output, so a client may not write it here. For example, a
            // body of {"IsDefault":true} ends up empty and gets 204 with nothing changed.
            patch.Remove("IsDefault");
            if (!patch.Properties().Any())
            {
                SetStatusCode(HttpStatusCode.NoContent);
                return;
            }

            // The edited JSON is written back to a UTF-8 stream, because the base patch method
            // reads the patch from a stream.
            var patchContent = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(patch.ToString()));
            base.PatchDocument(id, comment, patchContent);
        }

        [Route("/count")]
        public CountResponse GetCount()
        {
            return new CountResponse { Count = OwinContext.OpenDocumentSession(session => session.Themes().Count) };
        }

        [Route("/")]
        public JObject[] GetThemes()
        {
            return OwinContext.OpenDocumentSession(session =>
            {
                var collection = session.GetCollection<Theme>();
                var selectorParam = OwinContext.Request.Query["selector"];
                // A missing or empty selector query value becomes an empty JSON object; any other
                // value must be valid JSON, or JObject.Parse throws.
                var selector = string.IsNullOrEmpty(selectorParam) ? new JObject() : JObject.Parse(selectorParam);
                // ExtendThemeObject scans the ResourceSetting collection again for each theme
                // returned.
                return collection.Find(selector).Select(doc => ExtendThemeObject(doc, session)).ToArray();
            });
        }

        [Route("/default")]
        public object GetDefaultTheme()
        {
            return OwinContext.OpenDocumentSession(session =>
            {
                // Only the first ResourceSetting document found by the scan is used to find the
                // default theme id.
                var resourceSetting = session.GetCollection<ResourceSetting>().Scan().FirstOrDefault();
                if (resourceSetting == null)
                {
                    throw new DocumentNotFoundException("Default theme setting not found");
                }

                var theme = session.Themes().Get(resourceSetting.Value.DefaultThemeId);
                if (theme == null)
                {
                    throw new DocumentNotFoundException(session.Themes().Name, resourceSetting.Value.DefaultThemeId);
                }

                return ExtendThemeObject(theme, session);
            });
        }

        [Route("/default")]
        public void UpdateDefaultTheme(string id)
        {
            EnsureAdminUser();

            OwinContext.OpenDocumentSession(session =>
                {
                    var theme = session.Themes().Get((DocumentId)id);
                    if (theme == null)
                    {
                        throw new DocumentNotFoundException(session.Themes().Name, (DocumentId)id);
                    }
                    // The theme is checked to exist first, so the default can never be set to an
                    // unknown id.
                    session.UpdateDefaultTheme((DocumentId)id);
                    SetStatusCode(HttpStatusCode.NoContent);
                });
        }

        [Route("/{id}")]
        public JObject GetTheme([FromRoute] string id)
        {
            return OwinContext.OpenDocumentSession(session =>
            {
                var collection = session.GetCollection<Theme>();
                // The route id is split into a document id and a version, and that exact version
                // is then fetched.
                var docVersion = Tools.ParseVersion(id, false);

                var doc = collection.Get(docVersion.DocumentId, docVersion.Version);
                if (doc == null)
                {
                    throw new DocumentNotFoundException(collection.Name, (DocumentId)id);
                }

                return ExtendThemeObject(doc, session);
            });
        }

        /// <summary>
        /// Turns the theme into JSON and adds IsDefault. The flag is false when there is no
        /// ResourceSetting document.
        /// </summary>
        JObject ExtendThemeObject(IDocumentEnvelope<Theme> doc, IDocumentSession session)
        {
            var resourceSetting = session.GetCollection<ResourceSetting>().Scan().FirstOrDefault();

            var theme = doc.ToJObject();
            theme["IsDefault"] = resourceSetting != null && doc.Id == resourceSetting.Value.DefaultThemeId;
            return theme;
        }
	}
}
