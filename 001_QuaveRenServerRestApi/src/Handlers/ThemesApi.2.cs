/*
 * Serves the REST endpoints under api/themes for reading, counting and patching themes and for
 * choosing the default theme. Every read returns the theme as JSON with an added IsDefault flag,
 * set by comparing the theme's id with the DefaultThemeId of the first ResourceSetting found.
 * PatchDocument checks that the theme exists, strips IsDefault from the patch body and passes the
 * rest to the base patch. The default can change only through UpdateDefaultTheme, which first
 * calls EnsureAdminUser.
 */
using QuaveRen.Server.Documents;
using QuaveRen.Server.Extensions;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.Storage;
using Microsoft.Owin;
using Newtonsoft.Json.Linq;
using Owin.Routing;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using TeslaDb.Common;
using TeslaDb.Server;
using TeslaDb.Server.Tools;

namespace QuaveRen.Server.RestApi.Handlers
{
  [RoutePrefix("api/themes")]
  internal class ThemesApi : BaseCollectionApi<Theme>
  {
    public ThemesApi(IOwinContext owinContext) : base(owinContext, false)
    {
    }
    [ResponseSerializerSettings]
    public static Newtonsoft.Json.JsonSerializerSettings JsonSettings => BaseApi.BaseJsonSettings;
    [HttpPatch, Route("/{id}")]
    public override void PatchDocument([FromRoute] string id, [FromUri] string comment, Stream patchStream)
    {
      // The existence check runs in its own session before the body is read, so a missing id fails
      // as not-found even when the body would not parse.
      OwinContext.OpenDocumentSession(session =>
      {
        var doc = session.Themes().Get(id);
        if (doc == null)
        {
          throw new DocumentNotFoundException(session.Themes().Name, id);
        }
      });

      var jobj = JObject.Parse(Encoding.UTF8.GetString(patchStream.ToByteArray()));
      // IsDefault is derived on read from the setting, so it cannot be patched; a body of
      // {"IsDefault":true} becomes empty and returns 204 without calling the base patch.
      jobj.Remove("IsDefault");
      if (!jobj.Properties().Any())
      {
        SetStatusCode(HttpStatusCode.NoContent);
        return;
      }
      // The remaining properties are serialized into a new stream because the original stream has
      // already been read.
      var st = new MemoryStream(Encoding.UTF8.GetBytes(jobj.ToString()));
      base.PatchDocument(id, comment, st);
    }
    [Route("/count")]
    public CountResponse GetCount()
    {
      var count = OwinContext.OpenDocumentSession(session => session.Themes().Count);
      return new CountResponse { Count = count };
    }
    [Route("/")]
    public JObject[] GetThemes()
    {
      return OwinContext.OpenDocumentSession(session =>
      {
        var coll = session.GetCollection<Theme>();
        var selector = OwinContext.Request.Query["selector"];
        // A missing or empty selector becomes an empty JObject filter; a selector that is not JSON
        // makes JObject.Parse throw.
        var jsel = string.IsNullOrEmpty(selector) ? new JObject() : JObject.Parse(selector);
        // ExtendThemeObject scans the settings again for each theme returned.
        return coll.Find(jsel).Select(doc => ExtendThemeObject(doc, session)).ToArray();
      });
    }
    [Route("/default")]
    public object GetDefaultTheme()
    {
      return OwinContext.OpenDocumentSession(session =>
      {
        // Only the first setting found is used; without one, the endpoint reports not-found rather
        // than picking a theme.
        var settings = session.GetCollection<ResourceSetting>().Scan().FirstOrDefault();
        if (settings == null)
        {
          throw new DocumentNotFoundException("Default theme setting not found");
        }
        var doc = session.Themes().Get(settings.Value.DefaultThemeId);
        if (doc == null)
        {
          throw new DocumentNotFoundException(session.Themes().Name, settings.Value.DefaultThemeId);
        }

        return (ExtendThemeObject(doc, session));
      });
    }
    [Route("/default")]
    public void UpdateDefaultTheme(string id)
    {
      // EnsureAdminUser runs before any session opens, so the lookup and update happen only after
      // it returns.
      EnsureAdminUser();
      OwinContext.OpenDocumentSession(session =>
      {
        var doc = session.Themes().Get(id);
        if (doc == null)
        {
          throw new DocumentNotFoundException(session.Themes().Name, id);
        }
        // The id is checked first, so this endpoint cannot point the default at a missing theme.
        session.UpdateDefaultTheme(id);
        SetStatusCode(HttpStatusCode.NoContent);
      });
    }

    [Route("/{id}")]
    public JObject GetTheme([FromRoute] string id)
    {
      return OwinContext.OpenDocumentSession(session =>
      {
        var coll = session.GetCollection<Theme>();
        // The id may carry a version, which is split out for Get, while the not-found error
        // reports the raw id.
        var versionedId = id.ParseVersion();
        var doc = coll.Get(versionedId.DocumentId, versionedId.Version);
        if (doc == null)
        {
          throw new DocumentNotFoundException(coll.Name, id);
        }
        return ExtendThemeObject(doc, session);
      });
    }

    private JObject ExtendThemeObject(IDocumentEnvelope<Theme> doc, IDocumentSession session)
    {
      var settings = session.GetCollection<ResourceSetting>().Scan().FirstOrDefault();
      var result = doc.ToJObject();
      // IsDefault is false when no setting exists.
      result["IsDefault"] = settings != null && doc.Id == settings.Value.DefaultThemeId;
      return result;
    }
  }
}
