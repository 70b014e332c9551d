/*
 * Serves the site's custom look as HTTP GET endpoints: a generated stylesheet, the uploaded logo
 * images and the favicon. Every endpoint starts by reading the stored UI settings through
 * LoadUiSettings, which opens its own anonymous document session. Colour settings become CSS
 * rules, and set logo ids become CSS that points back at the customui/images route. Image bytes
 * are sent by SendImage, which opens a second session, finds the resource by id and streams its
 * first attachment.
 */
using System;
using System.Text;
using Microsoft.Owin;
using Owin.Routing;
using TeslaDb.Common;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Storage;
using QuaveRen.Server.RestApi.Extensions;

namespace QuaveRen.Server.RestApi.SiteHandlers
{
    sealed class CustomUiHttpHandler
    {
        private readonly IDocumentEngine _engine;

        public CustomUiHttpHandler(IDocumentEngine engine)
        {
            _engine = engine;
        }

        /// <summary>
        /// Builds the stylesheet from the settings on each request. Each colour that is non-null
        /// and non-empty adds one or more rules, and its text goes into the CSS exactly as stored.
        /// Rules are appended with no separator, which CSS accepts because each one ends with '}'.
        /// </summary>
        [Route("CustomUi.css")]
        [HttpGet]
        public void GenerateCss(IOwinContext context)
        {
            var customUi = LoadUiSettings();
            var builder = new StringBuilder();

            // When custom UI is off, the response is still a valid stylesheet, only an empty one,
            // so the page's link to it still loads.
            if (!customUi.Enabled)
            {
                context.Response.ContentType = "text/css";
                context.Response.Write(builder.ToString());
                return;
            }

            // Admin rules sit under html.custom-theme, so they only take effect on pages whose
            // html element has that class.
            var admin = customUi.AdminSiteSettings;
            if (admin != null)
            {
                if (!admin.HeaderBackgroundColor.IsNullOrEmpty())
                {
                    // The doubled braces are escapes for AppendFormat; for "#123456" this writes
                    // "html.custom-theme #header { background: #123456 !important; }".
                    builder.AppendFormat("html.custom-theme #header {{ background: {0} !important; }}", customUi.AdminSiteSettings.HeaderBackgroundColor);
                }
                if (!admin.HeaderHighlightedBackgroundColor.IsNullOrEmpty())
                {
                    builder.AppendFormat("html.custom-theme #header ul li.active > a:not(:hover), html.custom-theme #header ul li.support.open > a {{ background: {0} !important; }}", customUi.AdminSiteSettings.HeaderHighlightedBackgroundColor);
                }
                if (!admin.HeaderHoverBackgroundColor.IsNullOrEmpty())
                {
                    builder.AppendFormat("html.custom-theme #header ul li > a:hover {{ background: {0} !important; }}", customUi.AdminSiteSettings.HeaderHoverBackgroundColor);
                }
                if (!admin.HeaderTextColor.IsNullOrEmpty())
                {
                    // The header text colour is set on the header and again, with !important, on
                    // its menu links.
                    builder.AppendFormat("html.custom-theme #header {{ color: {0}; }}", customUi.AdminSiteSettings.HeaderTextColor);
                    builder.AppendFormat("html.custom-theme #header ul li > a {{ color: {0} !important; }}", customUi.AdminSiteSettings.HeaderTextColor);
                }
                if (!admin.SidebarBackgroundColor.IsNullOrEmpty())
                {
                    builder.AppendFormat("html.custom-theme #leftPaneContainer {{ background: {0}; }}", customUi.AdminSiteSettings.SidebarBackgroundColor);
                }
                // One colour is written to four selectors: active and hovered sidebar list items,
                // dashboard menu links on hover, active pane-list rows, and active tree anchors.
                if (!admin.SidebarActiveItemBackgroundColor.IsNullOrEmpty())
                {
                    builder.AppendFormat("html.custom-theme #leftPaneContainer .list-group-item.active, html.custom-theme #leftPaneContainer .list-group-item:hover {{ background: {0}; }}", customUi.AdminSiteSettings.SidebarActiveItemBackgroundColor);
                    builder.AppendFormat("html.custom-theme .dash-view .dash-menu-item a:hover {{ background: {0}; }}", customUi.AdminSiteSettings.SidebarActiveItemBackgroundColor);
                    builder.AppendFormat("html.custom-theme #leftPaneContainer #paneList tr.active, html.custom-theme #leftPaneContainer #paneList tr.active .btn:not(:hover) {{ background: {0}; }}", customUi.AdminSiteSettings.SidebarActiveItemBackgroundColor);
                    builder.AppendFormat("html.custom-theme #leftPaneContainer #centerPaneContainer .jstree .jstree-active > .jstree-anchor, html.custom-theme #leftPaneContainer #centerPaneContainer .jstree .jstree-active > .jstree-anchor .btn:not(:hover) {{ background-color: {0}; }}", customUi.AdminSiteSettings.SidebarActiveItemBackgroundColor);
                }
                if (!admin.SidebarTextColor.IsNullOrEmpty())
                {
                    builder.AppendFormat("html.custom-theme #leftPaneContainer .panel-heading {{ color: {0}; }}", customUi.AdminSiteSettings.SidebarTextColor);
                    builder.AppendFormat("html.custom-theme #leftPaneContainer .list-group-item {{ color: {0}; }}", customUi.AdminSiteSettings.SidebarTextColor);
                    builder.AppendFormat("html.custom-theme #leftPaneContainer .list-group-item:hover {{ color: {0}; }}", customUi.AdminSiteSettings.SidebarTextColor);
                }
                if (!admin.SidebarActiveItemTextColor.IsNullOrEmpty())
                {
                    builder.AppendFormat("html.custom-theme #leftPaneContainer .list-group-item.active {{ color: {0}; }}", customUi.AdminSiteSettings.SidebarActiveItemTextColor);
                    builder.AppendFormat("html.custom-theme .dash-view .dash-menu-item a:hover {{ color: {0}; }}", customUi.AdminSiteSettings.SidebarActiveItemTextColor);
                    builder.AppendFormat("html.custom-theme #leftPaneContainer #paneList tr.active, html.custom-theme #leftPaneContainer #paneList tr.active .btn:not(:hover) {{ color: {0}; }}", customUi.AdminSiteSettings.SidebarActiveItemTextColor);
                    builder.AppendFormat("html.custom-theme #leftPaneContainer #centerPaneContainer .jstree .jstree-active > .jstree-anchor, html.custom-theme #leftPaneContainer #centerPaneContainer .jstree .jstree-active > .jstree-anchor .btn:not(:hover) {{ color: {0}; }}", customUi.AdminSiteSettings.SidebarActiveItemTextColor);
                }
            }

            // Portal rules sit under html.custom-portal-theme, a separate class from the admin
            // rules above, so each site's colours are set on their own.
            var portal = customUi.PortalSiteSettings;
            if (portal != null)
            {
                if (!portal.HeaderBackgroundColor.IsNullOrEmpty())
                {
                    // The portal header background is also used for the logo container in the left
                    // pane.
                    builder.AppendFormat("html.custom-portal-theme #headerGlobal {{ background: {0}; }}", portal.HeaderBackgroundColor);
                    builder.AppendFormat("html.custom-portal-theme #leftPaneContainer .logo-container {{ background: {0}; }}", portal.HeaderBackgroundColor);
                }
                if (!portal.HeaderHighlightedBackgroundColor.IsNullOrEmpty())
                {
                    builder.AppendFormat("html.custom-portal-theme #headerGlobal .user-navigation a.primary, html.custom-portal-theme #headerGlobal .user-functions li.open > a {{ background: {0}; }}", portal.HeaderHighlightedBackgroundColor);
                }
                if (!portal.HeaderHoverBackgroundColor.IsNullOrEmpty())
                {
                    builder.AppendFormat("html.custom-portal-theme #headerGlobal .user-navigation a:hover, html.custom-portal-theme #headerGlobal .user-functions a:hover {{ background: {0}; }}", portal.HeaderHoverBackgroundColor);
                }
                if (!portal.HeaderTextColor.IsNullOrEmpty())
                {
                    builder.AppendFormat("html.custom-portal-theme #headerGlobal {{ color: {0}; }}", portal.HeaderTextColor);
                    builder.AppendFormat("html.custom-portal-theme #leftPaneContainer .logo-container {{ color: {0}; }}", portal.HeaderTextColor);
                    builder.AppendFormat("html.custom-portal-theme #headerGlobal ul li > a {{ color: {0} !important; }}", portal.HeaderTextColor);
                }
                if (!portal.SidebarBackgroundColor.IsNullOrEmpty())
                {
                    builder.AppendFormat("html.custom-portal-theme #leftPaneContainer {{ background: {0}; }}", portal.SidebarBackgroundColor);
                }
                if (!portal.SidebarActiveItemBackgroundColor.IsNullOrEmpty())
                {
                    // In the reports category tree, the highlight is drawn on the :before
                    // pseudo-element of clicked and hovered anchors, not on the anchor.
                    builder.AppendFormat("html.custom-portal-theme #reportsCategoriesContainer.jstree .jstree-anchor.jstree-clicked:before {{ background: {0}; }}", portal.SidebarActiveItemBackgroundColor);
                    builder.AppendFormat("html.custom-portal-theme #reportsCategoriesContainer.jstree .jstree-anchor.jstree-clicked.jstree-hovered:before {{ background: {0}; }}", portal.SidebarActiveItemBackgroundColor);
                    builder.AppendFormat("html.custom-portal-theme #reportsCategoriesContainer.jstree .jstree-anchor.jstree-hovered:before {{ background: {0}; }}", portal.SidebarActiveItemBackgroundColor);
                }
                if (!portal.SidebarTextColor.IsNullOrEmpty())
                {
                    builder.AppendFormat("html.custom-portal-theme #leftPaneContainer {{ color: {0}; }}", portal.SidebarTextColor);
                }
                if (!portal.SidebarActiveItemTextColor.IsNullOrEmpty())
                {
                    builder.AppendFormat("html.custom-portal-theme #reportsCategoriesContainer.jstree .jstree-anchor.jstree-clicked {{ color: {0}; }}", portal.SidebarActiveItemTextColor);
                    builder.AppendFormat("html.custom-portal-theme #reportsCategoriesContainer.jstree .jstree-anchor.jstree-hovered:before {{ color: {0}; }}", portal.SidebarActiveItemTextColor);
                }
            }

            // LoadUiSettings always fills in CommonSiteSettings, so this test passes. The logo
            // rules have no theme class in front of them, and they are written only when custom UI
            // is enabled.
            if (customUi.CommonSiteSettings != null)
            {
                if (customUi.CommonSiteSettings.LoginLogo != DocumentId.Null)
                {
                    // The url is relative, so the browser resolves it against the stylesheet's
                    // address, and the request comes back to CustomUiImage as "loginlogo". The
                    // favicon gets no CSS rule; it has its own endpoint.
                    builder.Append(".logged-out .logo { background-image: url('customui/images/loginlogo'); }");
                }

                if (customUi.CommonSiteSettings.HeaderLogo != DocumentId.Null)
                {
                    builder.Append("#header .logo-container .logo-wrapper.logo { background-image: url('customui/images/headerlogo'); }");
                    builder.Append("#headerGlobal .inner .logo-container .logo-inner .logo { background-image: url('customui/images/headerlogo'); }");
                }

                if (customUi.CommonSiteSettings.MobileLogo != DocumentId.Null)
                {
                    builder.Append("#header .logo-container-mini .logo-wrapper.logo  { background-image: url('customui/images/mobilelogo'); }");
                    builder.Append("#headerGlobal .inner .logo-container .logo-inner .logo-mini { background-image: url('customui/images/mobilelogo'); }");
                }
            }

            context.Response.ContentType = "text/css";
            context.Response.Write(builder.ToString());
        }

        /// <summary>
        /// Sends one uploaded logo by name. The name is lower-cased, so "HeaderLogo" and
        /// "headerlogo" both work. The Enabled flag is not checked here.
        /// </summary>
        [Route("customui/images/{name}")]
        [HttpGet]
        public void CustomUiImage(string name, IOwinContext context)
        {
            var customUi = LoadUiSettings();
            DocumentId id;
            switch (name.ToLower())
            {
                case "loginlogo":
                    id = customUi.CommonSiteSettings.LoginLogo;
                    break;
                case "headerlogo":
                    id = customUi.CommonSiteSettings.HeaderLogo;
                    break;
                case "mobilelogo":
                    id = customUi.CommonSiteSettings.MobileLogo;
                    break;
                case "favicon":
                    id = customUi.CommonSiteSettings.Favicon;
                    break;
                // Any name other than the four known ones gets 404, and nothing is read from
                // storage.
                default:
                    context.Response.StatusCode = 404;
                    return;
            }

            // A known name whose id is DocumentId.Null means no image was uploaded, so the reply
            // is 404.
            if (id == DocumentId.Null)
            {
                context.Response.StatusCode = 404;
                return;
            }

            SendImage(id, context.Response);
        }

        /// <summary>
        /// Answers {portal}/favicon.ico with the uploaded favicon, a 404, or a redirect to the
        /// built-in icon, depending on the settings.
        /// </summary>
        [HttpGet]
        [Route("{portal}/favicon.ico")]
        public void GetFavicon(IOwinContext context, string portal)
        {
            var customUi = LoadUiSettings();
            
            // If custom UI is enabled and ShowLogo is off, the reply is 404, with no fallback to
            // the built-in icon.
            if (!customUi.CommonSiteSettings.ShowLogo && customUi.Enabled)
            {
                context.Response.StatusCode = 404;
                return;
            }

            // Custom UI being off, or having no favicon uploaded, leads to a redirect to the icon
            // in the site's own files.
            if (!customUi.Enabled || customUi.CommonSiteSettings.Favicon == DocumentId.Null)
            {
                // The app path comes from a request header, with "/" as the default. With no
                // header the target is "/portal/img/icons/favicon.ico"; with "/reports" it is
                // "/reports/portal/img/icons/favicon.ico".
                var appPath = context.Request.Headers["X-ARS-AppPath"] ?? "/";
                appPath = string.Equals(appPath, "/", StringComparison.OrdinalIgnoreCase)
                    ? appPath
                    : appPath + "/";
                // Only "portal" and "admin" are redirected; for any other segment nothing is
                // written before the return.
                switch (portal)
                {
                    case "portal":
                        context.Response.Redirect(appPath + "portal/img/icons/favicon.ico");
                        break;
                    case "admin":
                        context.Response.Redirect(appPath + "admin/img/icons/favicon.ico");
                        break;
                }
                return;
            }
            // This point is reached only when custom UI is enabled, ShowLogo is on and a favicon
            // id is set.
            SendImage(customUi.CommonSiteSettings.Favicon, context.Response);
        }

        /// <summary>
        /// Reads the current settings in a short anonymous session; nothing is cached, so each
        /// request sees the latest stored values.
        /// </summary>
        private UiSetting LoadUiSettings()
        {
            using (IDocumentSession session = _engine.OpenSession(Users.Anonymous))
            {
                // With no settings document a default UiSetting is used. CommonSiteSettings is
                // always filled in, so callers can read its members without a null check.
                var ui = session.UiSettings().IfNotNull(a => a.Value) ?? new UiSetting();
                if (ui.CommonSiteSettings == null)
                    ui.CommonSiteSettings = new UiCommonSettings();
                return ui;
            }
        }

        /// <summary>
        /// Streams the resource with the given id, using its stored MIME type as the content type.
        /// A missing resource gets 404.
        /// </summary>
        private void SendImage(DocumentId id, IOwinResponse response)
        {
            using (IDocumentSession session = _engine.OpenSession(Users.Anonymous))
            {
                var resource = session.Resources().Get(id);
                if (resource == null)
                {
                    response.StatusCode = 404;
                    return;
                }

                response.ContentType = resource.Value.MimeType;
                // Only the first attachment of the resource is sent. The stream and the session
                // stay open until the copy is done, and then the response body is closed.
                using (var stream = session.OpenAttachmentRead(resource.Attachments[0]))
                {
                    stream.CopyTo(response.Body);
                    response.Body.Close();
                }
            }
        }
    }
}
