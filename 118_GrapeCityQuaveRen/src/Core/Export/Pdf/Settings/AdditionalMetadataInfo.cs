using System.ComponentModel;
namespace GrapeCity.QuaveRen.Core.Export.Pdf.Settings
{
    /// <summary>
    /// Specifies information about additional metadata item.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class AdditionalMetadataInfo
    {
        /// <summary>
        /// Gets and sets the namespace of the property.
        /// </summary>
        public AdditionalMetadataNamespace Namespace { get; set; }
        /// <summary>
        /// Gets and sets the key of the property.
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// Gets and sets the value of the property.
        /// </summary>
        public string Value { get; set; }
    }
}
