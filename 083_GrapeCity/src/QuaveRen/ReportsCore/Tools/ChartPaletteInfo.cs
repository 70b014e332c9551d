/*
 * Immutable value pairing a palette key and name with its ChartPaletteType.
 */
namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
    public struct ChartPaletteInfo
    {
        /// <summary>
        /// Chaining to this() zero-initializes the struct so the auto-property setters can be
        /// called in the constructor.
        /// </summary>
        public ChartPaletteInfo(string key, string name, ChartPaletteType type) : this()
        {
            Key = key;
            Name = name;
            Type = type;
        }

        public string Key { get; private set; }

        public string Name { get; private set; }

        public ChartPaletteType Type { get; private set; }
    }
}
