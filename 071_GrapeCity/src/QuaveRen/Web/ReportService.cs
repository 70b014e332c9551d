using System.ComponentModel;
using GrapeCity.QuaveRen.Web.Internal;

namespace GrapeCity.QuaveRen.Web
{
    /// <summary>
    /// Represents the report service the WebViewer will use when it hosts the report designer.  
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ReportService
    {
        /// <summary>
        /// Gets or sets the URI of the report service.
        /// </summary>
        [Browsable(true)]
        [LocalizedCategory("Categories_WebViewer")]
        [ResourceDescription("Properties_ReportServiceUrl")]
        [NotifyParentProperty(true)]
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the security token for the service.
        /// </summary>
        [Browsable(true)]
        [LocalizedCategory("Categories_WebViewer")]
        [ResourceDescription("Properties_ReportServiceSecurityToken")]
        [NotifyParentProperty(true)]
        public string SecurityToken { get; set; }

        /// <summary>
        /// Returns an empty string so the property grid shows no summary text next to the
        /// expandable Url and SecurityToken node.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }
    }
}
