using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
    /// <summary>
    /// Describes a chart palette.
    /// </summary>
    public struct ChartPaletteInfo
    {
        private string key;
        private string name;
        private ChartPaletteType type;
        
        /// <summary>
        /// Initializes a new instance of <see cref="ChartPaletteInfo"/>.
        /// </summary>
        /// <param name="key">Describes the key of the palette.</param>
        /// <param name="name">Describes the unique name of the palette.</param>
        /// <param name="type">Describes the type of the palette.</param>
        public ChartPaletteInfo(string key, string name, ChartPaletteType type) : this()
        {
            Key = key;
            Name = name;
            Type = type;
        }

        /// <summary>
        /// Gets the key of the palette.
        /// </summary>
        public string Key
        {
            [RenderingFlag]
            get => this.key;
            private set => this.key = value;
        }

        /// <summary>
        /// Gets the name of the palette.
        /// </summary>
        public string Name
        {
            [RenderingFlag]
            get => this.name;
            private set => this.name = value;
        }

        /// <summary>
        /// Gets the type of the palette.
        /// </summary>
        public ChartPaletteType Type
        {
            [RenderingFlag]
            get => this.type;
            private set => this.type = value;
        }
    }
}
