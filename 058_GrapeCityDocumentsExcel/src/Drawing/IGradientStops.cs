/*
 * An indexed list of gradient stops that can be removed by index or inserted from an int RGB
 * value.
 */
using System.Collections;

namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IGradientStops : IEnumerable
    {
        int Count { get; }
        IGradientStop this[int index] { get; }
        void Delete(int index);
        /// <summary>
        /// Only rgb and position are required; transparency and brightness default to 0.0, and
        /// index defaults to -1.
        /// </summary>
        void Insert(int rgb, double position, double transparency = 0.0, int index = -1, double brightness = 0.0);
    }
}
