/*
 * Builds a theme stylesheet and serves logo and favicon images from UI settings stored in the
 * document engine. Every request reloads the settings through LoadUiSettings, which opens an
 * anonymous session and always returns an object whose CommonSiteSettings is non-null. GenerateCss
 * turns the admin, portal and common settings into CSS rules. The image routes map a name or
 * portal to a stored DocumentId and stream it through SendImage. The logo rules point at relative
 * customui/images/{name} URLs, which CustomUiImage answers, so the three logo names must match in
 * both methods. The handler keeps no copy of the settings between requests, so a change shows on
 * the next call.
 */
using System;
using QuaveRen.Server.Documents;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.Storage;
using Microsoft.Owin;
using Owin.Routing;
using TeslaDb.Common;

namespace QuaveRen.Server.RestApi.SiteHandlers
{
    /// <summary>
    /// HTTP handler that provides custom UI styles and images.
    /// </summary>
    internal sealed class CustomUiHttpHandler
    {
        /// <summary>
        /// Engine used to open a short-lived anonymous session for each settings load and each
        /// image send. It is the only state the handler holds.
        /// </summary>
        private readonly IDocumentEngine _engine;

        public CustomUiHttpHandler(IDocumentEngine engine)
        {
            _engine = engine;
        }

        /// <summary>
        /// GET: CustomUi.css
        /// </summary>
        [HttpGet]
        [Route("CustomUi.css")]
        public void GenerateCss(IOwinContext context) {
            // CommonSiteSettings is guaranteed non-null here, so only the admin and portal
            // sections need their own null checks below.
            var settings = LoadUiSettings();
            var customCss = new System.Text.StringBuilder();
            // When customization is disabled, the response is still a valid but empty text/css
            // body rather than a 404. Pages that always link the stylesheet therefore get a normal
            // response.
            if (!settings.Enabled) {
                context.Response.ContentType = "text/css";
                context.Response.Write(customCss.ToString());
                return;
            }

            // admin UI
            var adminSettings = settings.AdminSiteSettings;
            // Each admin colour adds rules only when it is non-null and non-empty, so an empty
            // AdminSiteSettings contributes no CSS. Every admin rule is scoped under
            // html.custom-theme and applies only when the page's root element carries that class.
            // The header rules use !important, so they win over normal declarations for the same
            // properties.
            if (adminSettings != null) {
                if (!adminSettings.HeaderBackgroundColor.IsNullOrEmpty()) {
                    // Doubled braces are format escapes and come out as single literal braces,
                    // while {0} receives the setting value. For example, HeaderBackgroundColor
                    // "#123456" yields `html.custom-theme #header { background: #123456
                    // !important; }`. Rules are appended back to back with no separator, which is
                    // still valid CSS.
                    customCss.AppendFormat("html.custom-theme #header {{ background: {0} !important; }}", settings.AdminSiteSettings.HeaderBackgroundColor);
                }
                if (!adminSettings.HeaderHighlightedBackgroundColor.IsNullOrEmpty()) {
                    customCss.AppendFormat("html.custom-theme #header ul li.active > a:not(:hover), html.custom-theme #header ul li.support.open > a {{ background: {0} !important; }}", settings.AdminSiteSettings.HeaderHighlightedBackgroundColor);
                }
                if (!adminSettings.HeaderHoverBackgroundColor.IsNullOrEmpty()) {
                    customCss.AppendFormat("html.custom-theme #header ul li > a:hover {{ background: {0} !important; }}", settings.AdminSiteSettings.HeaderHoverBackgroundColor);
                }
                if (!adminSettings.HeaderTextColor.IsNullOrEmpty()) {
                    // Text colour is set on the header itself and again, with !important, on the
                    // header's menu links.
                    customCss.AppendFormat("html.custom-theme #header {{ color: {0}; }}", settings.AdminSiteSettings.HeaderTextColor);
                    customCss.AppendFormat("html.custom-theme #header ul li > a {{ color: {0} !important; }}", settings.AdminSiteSettings.HeaderTextColor);
                }

                if (!adminSettings.SidebarBackgroundColor.IsNullOrEmpty()) {
                    customCss.AppendFormat("html.custom-theme #leftPaneContainer {{ background: {0}; }}", settings.AdminSiteSettings.SidebarBackgroundColor);
                }
                if (!adminSettings.SidebarActiveItemBackgroundColor.IsNullOrEmpty()) {
                    // One colour feeds four selector groups: active and hovered sidebar list
                    // items, hovered dashboard menu links, the active row of the pane list, and
                    // the active jstree node. In the pane list and the tree, it also covers
                    // buttons inside the active row or node that are not hovered.
                    customCss.AppendFormat("html.custom-theme #leftPaneContainer .list-group-item.active, html.custom-theme #leftPaneContainer .list-group-item:hover {{ background: {0}; }}", settings.AdminSiteSettings.SidebarActiveItemBackgroundColor);
                    customCss.AppendFormat("html.custom-theme .dash-view .dash-menu-item a:hover {{ background: {0}; }}", settings.AdminSiteSettings.SidebarActiveItemBackgroundColor);
                    customCss.AppendFormat("html.custom-theme #leftPaneContainer #paneList tr.active, html.custom-theme #leftPaneContainer #paneList tr.active .btn:not(:hover) {{ background: {0}; }}", settings.AdminSiteSettings.SidebarActiveItemBackgroundColor);
                    customCss.AppendFormat("html.custom-theme #leftPaneContainer #centerPaneContainer .jstree .jstree-active > .jstree-anchor, html.custom-theme #leftPaneContainer #centerPaneContainer .jstree .jstree-active > .jstree-anchor .btn:not(:hover) {{ background-color: {0}; }}", settings.AdminSiteSettings.SidebarActiveItemBackgroundColor);
                }
                if (!adminSettings.SidebarTextColor.IsNullOrEmpty()) {
                    customCss.AppendFormat("html.custom-theme #leftPaneContainer .panel-heading {{ color: {0}; }}", settings.AdminSiteSettings.SidebarTextColor);
                    customCss.AppendFormat("html.custom-theme #leftPaneContainer .list-group-item {{ color: {0}; }}", settings.AdminSiteSettings.SidebarTextColor);
                    customCss.AppendFormat("html.custom-theme #leftPaneContainer .list-group-item:hover {{ color: {0}; }}", settings.AdminSiteSettings.SidebarTextColor);
                }
                if (!adminSettings.SidebarActiveItemTextColor.IsNullOrEmpty()) {
                    // Mirrors the four selector groups of the active-item background so that text
                    // and background change together.
                    customCss.AppendFormat("html.custom-theme #leftPaneContainer .list-group-item.active {{ color: {0}; }}", settings.AdminSiteSettings.SidebarActiveItemTextColor);
                    customCss.AppendFormat("html.custom-theme .dash-view .dash-menu-item a:hover {{ color: {0}; }}", settings.AdminSiteSettings.SidebarActiveItemTextColor);
                    customCss.AppendFormat("html.custom-theme #leftPaneContainer #paneList tr.active, html.custom-theme #leftPaneContainer #paneList tr.active .btn:not(:hover) {{ color: {0}; }}", settings.AdminSiteSettings.SidebarActiveItemTextColor);
                    customCss.AppendFormat("html.custom-theme #leftPaneContainer #centerPaneContainer .jstree .jstree-active > .jstree-anchor, html.custom-theme #leftPaneContainer #centerPaneContainer .jstree .jstree-active > .jstree-anchor .btn:not(:hover) {{ color: {0}; }}", settings.AdminSiteSettings.SidebarActiveItemTextColor);
                }
            }

            //portal UI
            var portalSettings = settings.PortalSiteSettings;
            // Portal rules use a separate root class, html.custom-portal-theme, and the
            // #headerGlobal header. They therefore never mix with the admin rules even when both
            // sections are set.
            if (portalSettings != null) {
                if (!portalSettings.HeaderBackgroundColor.IsNullOrEmpty()) {
                    // The header background is also applied to the logo container in the left
                    // pane, and the header text colour below does the same.
                    customCss.AppendFormat("html.custom-portal-theme #headerGlobal {{ background: {0}; }}", portalSettings.HeaderBackgroundColor);
                    customCss.AppendFormat("html.custom-portal-theme #leftPaneContainer .logo-container {{ background: {0}; }}", portalSettings.HeaderBackgroundColor);
                }
                if (!portalSettings.HeaderHighlightedBackgroundColor.IsNullOrEmpty()) {
                    customCss.AppendFormat("html.custom-portal-theme #headerGlobal .user-navigation a.primary, html.custom-portal-theme #headerGlobal .user-functions li.open > a {{ background: {0}; }}", portalSettings.HeaderHighlightedBackgroundColor);
                }
                if (!portalSettings.HeaderHoverBackgroundColor.IsNullOrEmpty()) {
                    customCss.AppendFormat("html.custom-portal-theme #headerGlobal .user-navigation a:hover, html.custom-portal-theme #headerGlobal .user-functions a:hover {{ background: {0}; }}", portalSettings.HeaderHoverBackgroundColor);
                }
                if (!portalSettings.HeaderTextColor.IsNullOrEmpty()) {
                    customCss.AppendFormat("html.custom-portal-theme #headerGlobal {{ color: {0}; }}", portalSettings.HeaderTextColor);
                    customCss.AppendFormat("html.custom-portal-theme #leftPaneContainer .logo-container {{ color: {0}; }}", portalSettings.HeaderTextColor);
                    customCss.AppendFormat("html.custom-portal-theme #headerGlobal ul li > a {{ color: {0} !important; }}", portalSettings.HeaderTextColor);
                }

                if (!portalSettings.SidebarBackgroundColor.IsNullOrEmpty()) {
                    customCss.AppendFormat("html.custom-portal-theme #leftPaneContainer {{ background: {0}; }}", portalSettings.SidebarBackgroundColor);
                }
                if (!portalSettings.SidebarActiveItemBackgroundColor.IsNullOrEmpty()) {
                    // The portal sidebar highlight is drawn through the :before pseudo-element of
                    // clicked and hovered category-tree anchors, not on the anchors themselves.
                    customCss.AppendFormat("html.custom-portal-theme #reportsCategoriesContainer.jstree .jstree-anchor.jstree-clicked:before {{ background: {0}; }}", portalSettings.SidebarActiveItemBackgroundColor);
                    customCss.AppendFormat("html.custom-portal-theme #reportsCategoriesContainer.jstree .jstree-anchor.jstree-clicked.jstree-hovered:before {{ background: {0}; }}", portalSettings.SidebarActiveItemBackgroundColor);
                    customCss.AppendFormat("html.custom-portal-theme #reportsCategoriesContainer.jstree .jstree-anchor.jstree-hovered:before {{ background: {0}; }}", portalSettings.SidebarActiveItemBackgroundColor);
                }
                if (!portalSettings.SidebarTextColor.IsNullOrEmpty()) {
                    customCss.AppendFormat("html.custom-portal-theme #leftPaneContainer {{ color: {0}; }}", portalSettings.SidebarTextColor);
                }
                if (!portalSettings.SidebarActiveItemTextColor.IsNullOrEmpty()) {
                    customCss.AppendFormat("html.custom-portal-theme #reportsCategoriesContainer.jstree .jstree-anchor.jstree-clicked {{ color: {0}; }}", portalSettings.SidebarActiveItemTextColor);
                    customCss.AppendFormat("html.custom-portal-theme #reportsCategoriesContainer.jstree .jstree-anchor.jstree-hovered:before {{ color: {0}; }}", portalSettings.SidebarActiveItemTextColor);
                }
            }
            if (settings.CommonSiteSettings != null)
            {
                // A logo rule is emitted only when its document id is set. These rules carry no
                // custom-theme scope, so they apply on both sites whenever customization is
                // enabled. The relative url resolves against the stylesheet's location to the
                // customui/images route. The favicon gets no rule here because it is served
                // through GetFavicon.
                if (settings.CommonSiteSettings.LoginLogo != DocumentId.Null)
                {
                    customCss.Append(".logged-out .logo { background-image: url('customui/images/loginlogo'); }");
                }
                if (settings.CommonSiteSettings.HeaderLogo != DocumentId.Null)
                {
                    customCss.Append("#header .logo-container .logo-wrapper.logo { background-image: url('customui/images/headerlogo'); }");
                    customCss.Append("#headerGlobal .inner .logo-container .logo-inner .logo { background-image: url('customui/images/headerlogo'); }");
                }
                if (settings.CommonSiteSettings.MobileLogo != DocumentId.Null)
                {
                    customCss.Append("#header .logo-container-mini .logo-wrapper.logo  { background-image: url('customui/images/mobilelogo'); }");
                    customCss.Append("#headerGlobal .inner .logo-container .logo-inner .logo-mini { background-image: url('customui/images/mobilelogo'); }");
                }
            }
            // The disabled case and this normal case both set the same content type. Only the body
            // differs.
            context.Response.ContentType = "text/css";
            context.Response.Write(customCss.ToString());
        }

        /// <summary>
        /// GET: customui/images/{name}
        /// </summary>
        [HttpGet]
        [Route("customui/images/{name}")]
        public void CustomUiImage(string name, IOwinContext context)
        {
            var uiSettings = LoadUiSettings();

            DocumentId imageId;
            // Lower-casing makes the name case-insensitive, so "HeaderLogo" and "headerlogo"
            // select the same image. Any other name gets a 404 with an empty body.
            switch (name.ToLower())
            {
                case "loginlogo":
                    // No null check is needed because LoadUiSettings always fills
                    // CommonSiteSettings.
                    imageId = uiSettings.CommonSiteSettings.LoginLogo;
                    break;
                case "headerlogo":
                    imageId = uiSettings.CommonSiteSettings.HeaderLogo;
                    break;
                case "mobilelogo":
                    imageId = uiSettings.CommonSiteSettings.MobileLogo;
                    break;
                case "favicon":
                    imageId = uiSettings.CommonSiteSettings.Favicon;
                    break;
                default:
                    context.Response.StatusCode = 404;
                    return;
            }

            // An unset id means no image was stored for that slot, which is reported the same way
            // as an unknown name.
            if (imageId == DocumentId.Null)
            {
                context.Response.StatusCode = 404;
                return;
            }

            SendImage(imageId, context.Response);
        }

        /// <summary>
        /// GET: {portal}/favicon.ico
        /// </summary>
        [HttpGet]
        [Route("{portal}/favicon.ico")]
        public void GetFavicon(IOwinContext context, string portal) {
            var settings = LoadUiSettings();
            // The outcomes are as follows. If customization is enabled and ShowLogo is off, the
            // result is a 404. If customization is disabled, or no favicon is stored, the result
            // is a redirect to the built-in icon. If customization is enabled, ShowLogo is on and
            // a favicon is stored, the stored favicon is streamed.
            if (!settings.CommonSiteSettings.ShowLogo && settings.Enabled) {
                context.Response.StatusCode = 404;
                return;
            }

            if (!settings.Enabled || settings.CommonSiteSettings.Favicon == DocumentId.Null) {
                // The X-ARS-AppPath header supplies the application base path and defaults to "/".
                // A trailing slash is added unless the value is exactly "/". For example, "/ars"
                // becomes "/ars/", and the request is redirected to
                // "/ars/portal/img/icons/favicon.ico".
                var requestPath = context.Request.Headers["X-ARS-AppPath"] ?? "/";
                requestPath = string.Equals(requestPath, "/", StringComparison.OrdinalIgnoreCase) ? requestPath : requestPath + "/";
                // Only "portal" and "admin" are redirected. Any other portal value returns with
                // nothing written and no status set.
                if (portal == "portal") {
                    context.Response.Redirect(requestPath + "portal/img/icons/favicon.ico");
                }
                else if(portal == "admin") {
                    context.Response.Redirect(requestPath + "admin/img/icons/favicon.ico");
                }
                return;
            }

            SendImage(settings.CommonSiteSettings.Favicon, context.Response);
        }

        /// <summary>
        /// Falls back to a new UiSetting when the lookup yields null, and fills in an empty
        /// UiCommonSettings if it is missing. The session is disposed on return, so callers work
        /// with a detached settings object.
        /// </summary>
        private UiSetting LoadUiSettings() {
            using (var session = _engine.OpenSession(Users.Anonymous)) {
                var settings = ArsDocumentCollections.UiSettings(session).IfNotNull(u => u.Value) ?? new UiSetting();
                if (settings.CommonSiteSettings == null) {
                    settings.CommonSiteSettings = new UiCommonSettings();
                }
                return settings;
            }
        }

        /// <summary>
        /// A resource document that is not found yields a 404. Otherwise, the response content type
        /// comes from the stored MimeType, and the first attachment is streamed into the body. The
        /// resource is expected to have at least one attachment. The body is closed after copying,
        /// so nothing more can be written to this response.
        /// </summary>
        private void SendImage(DocumentId id, IOwinResponse response) {
            using (var session = _engine.OpenSession(Users.Anonymous)) {
                var resource = ArsDocumentCollections.Resources(session).Get(id);
                if (resource == null) {
                    response.StatusCode = 404;
                    return;
                }

                response.ContentType = resource.Value.MimeType;
                using (var stream = session.OpenAttachmentRead(resource.Attachments[0]))
                {
                    stream.CopyTo(response.Body);
                    response.Body.Close();
                }
            }
        }
    }
}
