/*
 * Carries an optional strict-mode flag, fixed at construction and null when omitted.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _JsonDeserializerSettings
    {
        public bool? strictMode { get; private set; }
        public _JsonDeserializerSettings(bool? strictMode = null)
        {
            this.strictMode = strictMode;
        }
    }
}
