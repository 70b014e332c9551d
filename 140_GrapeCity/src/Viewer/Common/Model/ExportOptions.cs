/*
 * Pairs an export type with an optional string dictionary of settings; the one-argument
 * constructor leaves Settings null, so readers must allow for null.
 */
namespace GrapeCity.Viewer.Common.Model
{
    public class ExportOptions
    {
        public readonly ExportType Type;
        public readonly System.Collections.Generic.IDictionary<string, string> Settings;

        public ExportOptions(ExportType type) : this(type, null)
        {
        }

        public ExportOptions(ExportType type, System.Collections.Generic.IDictionary<string, string> settings)
        {
            this.Type = type;
            this.Settings = settings;
        }
    }
}
