using System.Collections.Generic;

namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// Document export options (and context).
    /// </summary>
    public class ExportOptions
    {
        /// <summary>
        /// Document export type.
        /// </summary>
        public readonly ExportType Type;

        /// <summary>
        /// Export type specific settings.
        /// </summary>
        public readonly IDictionary<string, string> Settings;

        /// <summary>
        /// Export options.
        /// </summary>
        /// <param name="type">The type of export.</param>
        public ExportOptions(ExportType type)
            : this(type, null)
        {
        }

        /// <summary>
        /// Export options.
        /// </summary>
        /// <param name="type">The type of export.</param>
        /// <param name="settings">Optional settings for export.</param>
        public ExportOptions(ExportType type, IDictionary<string, string> settings)
        {
            Type = type;
            // Settings may be null when the one-argument constructor is used; consumers must allow
            // for no settings.
            Settings = settings;
        }
    }
}
