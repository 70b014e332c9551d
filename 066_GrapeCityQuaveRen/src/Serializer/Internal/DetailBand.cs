/*
 * Marks the band that holds the repeated per-row items.
 */
namespace GrapeCity.QuaveRen.Serializer.Internal
{
    internal class DetailBand : ReportBand
    {
        public DetailBand() : base() { }
    }
}
