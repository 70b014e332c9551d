/*
 * Supplies the design-surface behaviour for a web viewer control, along with a resource manager
 * that can also serve localized resources embedded in the main assembly. The static constructor
 * replaces the Resources class's manager before any designer text is read. Initialize checks the
 * component, gives it a default size and, when a ProjectItem is available, updates the containing
 * project's Global.asax, references, config and licenses file. GetDesignTimeHtml then renders a
 * placeholder div that describes the viewer, falling back to an error placeholder.
 * EmbeddedResourceManager caches, per culture name, whether a satellite assembly holds resources
 * and which embedded manager serves the culture.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Web.UI.WebControls;
using EnvDTE;
using GrapeCity.QuaveRen.Web.Design.Tools;
using VsWebSite;

namespace GrapeCity.QuaveRen.Web.Design
{
    public sealed class WebViewerDesigner : System.Web.UI.Design.ControlDesigner
    {
        /// <summary>
        /// Value of the control's ViewerType property that selects the Acrobat hint instead of the
        /// HTML hint in GetDesignTimeHtml.
        /// </summary>
        private const int AcrobatViewerType = 2;

        private WebControl _viewer;

        /// <summary>
        /// Runs once before the first designer instance, so every later Resources lookup goes
        /// through EmbeddedResourceManager.
        /// </summary>
        static WebViewerDesigner()
        {
            EmbeddedResourceManager.InjectTo(typeof(Resources));
        }

        public WebViewerDesigner()
        {
        }

        /// <summary>
        /// Marking the designer dirty and rebuilding the HTML before the base handler makes
        /// property edits appear on the design surface immediately.
        /// </summary>
        public override void OnComponentChanged(object sender, ComponentChangedEventArgs ce)
        {
            IsDirty = true;
            UpdateDesignTimeHtml();
            base.OnComponentChanged(sender, ce);
        }

        /// <summary>
        /// Any exception while building, such as _viewer being null before Initialize or the
        /// control lacking a ViewerType property, is turned into the error placeholder rather than
        /// propagating.
        /// </summary>
        public override string GetDesignTimeHtml()
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                builder // <div>
                    .Append("<div name=\"").Append(_viewer.ID).Append("\" ") // <div name="_viewer.ID" 
                    .Append("id=\"").Append(_viewer.ClientID).Append("\" ") //     id="_viewer.ClientID"
                    .Append("style=\"");                                    //     style="
                builder.Append("width: ").Append(_viewer.Width.ToString()).Append("; ");
                builder.Append("height: ").Append(_viewer.Height.ToString()).Append("; ");
                builder.Append("overflow: hidden;");
                // Custom style entries are appended after the fixed width, height and overflow, so
                // a Style entry for the same property appears later in the attribute.
                foreach (var styleKey in _viewer.Style.Keys)
                {
                    string key = styleKey.ToString();
                    string val = _viewer.Style[key];
                    builder.Append(key + ": " + val + "; ");
                }
                builder.Append("\">"); // > (end tag <div>)

                var buffer = new StringBuilder();
                buffer.Append(Resources.WebViewerDesigner_SpeicifyReport).Append("<br>");
                // The ViewerType property is read through reflection, so GetProperty returns null
                // for a type without it and the unboxing cast needs an int value; either failure
                // lands in the catch.
                if ((int)_viewer.GetType().GetProperty("ViewerType").GetValue(_viewer) == AcrobatViewerType)
                {
                    buffer.Append(Resources.WebViewerDesigner_HintAcrobatViewer);
                }
                else
                {
                    buffer.Append(Resources.WebViewerDesigner_HintHtmlViewer);
                }

                // {0} is the runtime type name, {1} the site name and {2} the hint buffer; doubled
                // quotes in the verbatim string produce literal quotes in the HTML.
                builder.AppendFormat(@"<table cellpadding=4 cellspacing=0 style=""height:100%;width:100%;font:messagebox;color:buttontext;background-color:buttonface;"">
<tr><td><span style=""font-weight:bold"">{0}</span> - {1}</td></tr>
<tr style=""height: 100%;""><td style=""vertical-align: top;"">{2}</td></tr>
</table>", _viewer.GetType().Name, _viewer.Site.Name, buffer);
                builder.Append("</div>");
                return builder.ToString();
            }
            catch (Exception ex)
            {
                return GetErrorDesignTimeHtml(ex);
            }
        }

        protected override string GetErrorDesignTimeHtml(Exception exception)
        {
            // The exception message is wrapped in bold and shown inside the base class's
            // placeholder box.
            return CreatePlaceHolderDesignTimeHtml(string.Format("<b>{0}</b>", new object[] { exception.Message }));
        }

        /// <summary>
        /// Gets a value indicating whether control resizing is enabled.
        /// </summary>
        public override bool AllowResize
        {
            get { return true; }
        }

        /// <summary>
        /// Initializes the WebViewerDesigner instance.
        /// </summary>
        /// <param name="component">The component to set as the user control designer.</param>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            _viewer = component as WebControl;
            if (_viewer == null)
                throw new ArgumentException(Resources.WebViewerDesigner_InvalidControl, "component");
            // Empty sizes get defaults of 345px by 100px so the control always has visible area on
            // the design surface.
            if (_viewer.Width.IsEmpty)
                _viewer.Width = new Unit("345px");
            if (_viewer.Height.IsEmpty)
                _viewer.Height = new Unit("100px");
            // The ProjectItem service is present only when the page belongs to a project; without
            // it the project edits are skipped and only the resize event runs.
            var item = _viewer.Site.GetService(typeof(ProjectItem)) as ProjectItem;
            if (item != null)
            {
                var project = item.ContainingProject;
                (project.Object as VSWebSite)?.WaitUntilReady();
                GlobalAsaxEditor.AddBackendInitialization(project, new FileSystem());
                // References are added only when ComponentAddedFromGAC says so, and the config
                // edit is told whether this designer assembly was loaded from the GAC.
                if (ProjectReferenceHelper.ComponentAddedFromGAC(project))
                {
                    ReferencesEditor.AddReferences(project, null);
                }
                WebConfigEditor.EditConfig(project, this.GetType().Assembly.GlobalAssemblyCache, null);
                LicensesLicxEditor.EditLicx(project);
            }
            // Raised after the default size is applied so the host picks up the final dimensions.
            RaiseResizeEvent();
        }
    }
}

namespace GrapeCity.QuaveRen.Web.Design.Tools
{
    /// <summary>
    /// Resource manager that, for cultures with no satellite assembly, first looks for .resources
    /// embedded in the main assembly under a culture-suffixed name and otherwise falls back to
    /// normal lookup.
    /// </summary>
    internal sealed class EmbeddedResourceManager : ResourceManager
    {
        /// <summary>
        /// Finds the ResourceManager property by name or by type, reads the current manager for its
        /// BaseName, and stores a new EmbeddedResourceManager in the private static resourceMan
        /// field; calling it again once injected changes nothing.
        /// </summary>
        public static void InjectTo(Type resourceDesignerType)
        {
            var bindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
            var descriptor = resourceDesignerType.GetProperty("ResourceManager", bindingFlags) ??
                resourceDesignerType.GetProperties(bindingFlags).FirstOrDefault(x => x.PropertyType == typeof(ResourceManager));

            if (descriptor == null)
                throw new ArgumentOutOfRangeException("resourceDesignerType", "Specified type '" + resourceDesignerType.Name + "' does not contain ResourceManager property.");

            var field = resourceDesignerType.GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static);
            if (field == null)
                throw new ArgumentOutOfRangeException("resourceDesignerType", "Specified type '" + resourceDesignerType.Name + "' does not contain resourceMan private field");

            var currentResourceManager = (ResourceManager)descriptor.GetValue(null);
            if (!(currentResourceManager is EmbeddedResourceManager))
            {
                var embeddedResourceManager = new EmbeddedResourceManager(currentResourceManager.BaseName, resourceDesignerType.Assembly);
                field.SetValue(null, embeddedResourceManager);
            }
        }

        public static void InjectTo(params Type[] types)
        {
            foreach (var type in types)
                InjectTo(type);
        }

        /// <summary>
        /// Keys are culture names after GetCultureName's mapping, so zh-Hans and zh-CN share
        /// entries; concurrent dictionaries let several threads read and add at once.
        /// </summary>
        private readonly ConcurrentDictionary<string, bool> _customSatellitesPresence = new ConcurrentDictionary<string, bool>();
        private readonly ConcurrentDictionary<string, ResourceManager> _localizedManagers = new ConcurrentDictionary<string, ResourceManager>();

        internal EmbeddedResourceManager(string baseName, Assembly assembly)
            : base(baseName, assembly)
        {
        }

        /// <summary>
        /// The embedded lookup runs only when no satellite exists for the culture; a null result,
        /// from a missing manager or missing key, falls back to the base lookup.
        /// </summary>
        public override string GetString(string name, System.Globalization.CultureInfo culture)
        {
            if (!SatelliteAssemblyExists(culture))
            {
                var resourceManager = GetResourceManager(ref culture);
                string result = resourceManager?.GetString(name);
                if (result != null)
                    return result;
            }
            return base.GetString(name, culture);
        }

        /// <summary>
        /// Follows the same order as GetString, for non-string resources.
        /// </summary>
        public override object GetObject(string name, System.Globalization.CultureInfo culture)
        {
            if (!SatelliteAssemblyExists(culture))
            {
                var resourceManager = GetResourceManager(ref culture);
                var result = resourceManager?.GetObject(name);
                if (result != null)
                    return result;
            }
            return base.GetObject(name, culture);
        }

        /// <summary>
        /// A null culture means the current UI culture. The lookup tries the cache, then BaseName
        /// plus the culture name, then, for specific cultures only, BaseName plus the parent's
        /// name. Example: with BaseName "X.Resources" and culture de-AT it tries
        /// "X.Resources.de-AT" and then "X.Resources.de". A neutral culture with no match returns
        /// null uncached, so the search repeats on each call.
        /// </summary>
        private ResourceManager GetResourceManager(ref System.Globalization.CultureInfo culture)
        {
            if (culture == null)
                culture = System.Threading.Thread.CurrentThread.CurrentUICulture;

            ResourceManager result;
            if (_localizedManagers.TryGetValue(GetCultureName(culture), out result))
                return result;
            if (FindResourceManager(culture, BaseName + '.' + GetCultureName(culture), out result))
                return result;
            if (culture.IsNeutralCulture)
                return result;
            FindResourceManager(culture, BaseName + '.' + GetCultureName(culture.Parent), out result);
            return result;
        }

        /// <summary>
        /// zh-Hans is looked up and cached under the name zh-CN; every other culture keeps its own
        /// name.
        /// </summary>
        private static string GetCultureName(System.Globalization.CultureInfo culture)
        {
            var result = culture.Name;
            if (result.Equals("zh-Hans", StringComparison.InvariantCultureIgnoreCase))
                return "zh-CN";
            return result;
        }

        /// <summary>
        /// Results are cached per culture name. If loading the satellite throws, a specific culture
        /// inherits its parent's answer; neutral cultures and the invariant culture (its own parent) answer false.
        /// </summary>
        private bool SatelliteAssemblyExists(System.Globalization.CultureInfo cultureInfo)
        {
            if (cultureInfo == null)
                cultureInfo = System.Threading.Thread.CurrentThread.CurrentUICulture;

            bool result;
            if (_customSatellitesPresence.TryGetValue(GetCultureName(cultureInfo), out result))
                return result;
            try
            {
                // A satellite counts as present when it lists at least one manifest resource that
                // starts with BaseName and ends in ".resources".
                result = MainAssembly.GetSatelliteAssembly(cultureInfo).GetManifestResourceNames().Any(x => x.EndsWith(".resources") && x.StartsWith(BaseName));
            }
            catch
            {
                result = !cultureInfo.IsNeutralCulture && !cultureInfo.Equals(System.Globalization.CultureInfo.InvariantCulture) && SatelliteAssemblyExists(cultureInfo.Parent);
            }
            // TryAdd keeps whichever result was stored first if two threads compute the same
            // culture at once.
            _customSatellitesPresence.TryAdd(GetCultureName(cultureInfo), result);
            return result;
        }

        private bool FindResourceManager(System.Globalization.CultureInfo culture, string localBaseName, out ResourceManager resourceManager)
        {
            var expectedName = localBaseName;
            // Takes the first manifest name, matched case-insensitively, that starts with the
            // culture-suffixed name and ends in ".resources"; the suffix is stripped because
            // ResourceManager adds ".resources" to its base name, e.g. "X.Resources.de.resources"
            // becomes "X.Resources.de".
            string name = MainAssembly.GetManifestResourceNames().FirstOrDefault(x => x.StartsWith(expectedName, StringComparison.InvariantCultureIgnoreCase) && x.EndsWith(".resources", StringComparison.InvariantCultureIgnoreCase));
            if (name != null)
            {
                var realName = name.Remove(name.Length - ".resources".Length);
                resourceManager = new ResourceManager(realName, MainAssembly);
                // The manager is cached under the requested culture's name, so one found via the
                // parent name also serves that child culture on later calls.
                _localizedManagers.TryAdd(GetCultureName(culture), resourceManager);
                return true;
            }
            resourceManager = null;
            return false;
        }
    }
}

internal static class VersionInfo
{
    public const string Version = "15.0.3.0";
    public const string PackageVersion = "15.0.3";
}

internal static class AssemblyInfo
{
    public const string MajorVersion = "15";
    public const string ProductName = "QuaveRen";
    public const string CompanyName = "GrapeCity";
    /// <summary>
    /// Joins CompanyName, ProductName and "v" plus MajorVersion with backslashes; the two prefixes
    /// are registry paths under SOFTWARE, the second under the Wow6432Node view.
    /// </summary>
    public const string QuaveRenKey = CompanyName + "\\" + ProductName + "\\v" + MajorVersion;
    public const string SoftwareKeyPrefix = "SOFTWARE\\";
    public const string Software64KeyPrefix = SoftwareKeyPrefix + "Wow6432Node\\";
}
