/*
 * Adds the web viewer's script and stylesheet controls to a page's server-side head, picking the
 * full viewer files or the headless script by viewer type. Each control's ID is its resource name,
 * and IDs are matched ignoring case. Checking for an ID before adding keeps each resource in the
 * head at most once, and the full viewer script takes the place of the headless one.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Linq;

namespace GrapeCity.QuaveRen.Web.Internal
{
    internal static class JsViewerExtensions
    {
        public static void RegisterJsViewer(this Page page, ViewerType viewerType)
        {
            var head = page.Header;
            // Header is null when the page has no server-side head, so there is nowhere to add the
            // controls.
            if (head == null)
                throw new System.InvalidOperationException("Cannot add web control to page without <head> tag. Maybe miss 'runat=\"server\"' attribute?");
            switch (viewerType)
            {
                case ViewerType.JsViewer:
                    // The full viewer replaces the headless script so that both scripts are never
                    // loaded together.
                    if (head.Controls.TryFind(ViewerResourceNames.JsViewerHeadlessJsName, out var headlessScriptControl))
                        head.Controls.Remove(headlessScriptControl);
                    head.RegisterScript<ScriptElement>(ViewerResourceNames.JsViewerJsName);
                    head.RegisterScript<StylesheetLink>(ViewerResourceNames.JsViewerCssName);
                    break;
                case ViewerType.RawHtml:
                case ViewerType.AcrobatReader:
                    // If the full viewer script is already registered, it is kept and the headless
                    // script is not added; viewer types not listed here add nothing.
                    if (!head.Controls.ContainsId(ViewerResourceNames.JsViewerJsName))
                        head.RegisterScript<ScriptElement>(ViewerResourceNames.JsViewerHeadlessJsName);
                    break;
            }
        }

        private static void RegisterScript<T>(this HtmlHead head, string resourceName)
            where T : HtmlControl
        {
            // Repeated calls for the same resource do nothing after the first.
            if (head.Controls.ContainsId(resourceName))
                return;
            var url = head.Page.ClientScript.GetWebResourceUrl(typeof(JsViewerExtensions), resourceName);
            // Creates T through a constructor taking (id, url); both nested control classes have
            // that shape.
            if (Activator.CreateInstance(typeof(T), resourceName, url) is T htmlControl)
                head.Controls.Add(htmlControl);
        }

        private static bool TryFind(this ControlCollection controls, string id, out Control control)
        {
            // OfType turns the untyped ControlCollection into Control items for LINQ.
            control = controls.OfType<Control>().FirstOrDefault(x => string.Equals(x.ID, id, System.StringComparison.OrdinalIgnoreCase));
            return control != null;
        }

        private static bool ContainsId(this ControlCollection controls, string id)
        {
            return controls.OfType<Control>().Any(x => string.Equals(x.ID, id, System.StringComparison.OrdinalIgnoreCase));
        }

        private sealed class ScriptElement : HtmlGenericControl
        {
            public ScriptElement(string id, string src) : base("script")
            {
                ID = id;
                Attributes["type"] = "text/javascript";
                Attributes["src"] = src;
            }
        }

        private sealed class StylesheetLink : HtmlLink
        {
            public StylesheetLink(string id, string href)
            {
                ID = id;
                Attributes["rel"] = "stylesheet";
                Attributes["type"] = "text/css";
                Attributes["href"] = href;
            }
        }
    }
}
