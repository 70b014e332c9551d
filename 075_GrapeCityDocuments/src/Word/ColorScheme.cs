using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Theme color scheme. Depending on how colors are accessed, they may be interpreted differently.
    /// </summary>
    public class ColorScheme
    {
        Dictionary<ThemeColorSchemeId, ThemeColor> colors;
        string name;
        AdjustValueCollection mcKey;

        /// <summary>
        /// One color is created for every value of the enum, so the indexer never misses a defined
        /// id.
        /// </summary>
        internal ColorScheme(DocumentBase document)
        {
            colors = new Dictionary<ThemeColorSchemeId, ThemeColor>();
            foreach (ThemeColorSchemeId id in Enum.GetValues(typeof(ThemeColorSchemeId)))
            {
                colors.Add(id, new ThemeColor(document, id));
            }
        }

        internal ColorScheme(DocumentBase document, ColorScheme colorScheme)
        {
            Name = colorScheme.Name;
            // Each color is rebuilt for the target document instead of sharing instances with the
            // source scheme.
            colors = colorScheme.colors.ToDictionary(kp => kp.Key, kp => new ThemeColor(document, kp.Value));
            mcKey = colorScheme.mcKey?.Clone();
        }

        /// <summary>
        /// The name of the color scheme.
        /// </summary>
        public string Name
        {
            get => this.name;
            internal set => this.name = value;
        }

        /// <summary>
        ///  Gets the color by its ID.
        /// </summary>
        /// <param name="id">Color id.</param>
        /// <returns>The theme color.</returns>
        /// <seealso cref="ThemeColorSchemeId"/>
        public ThemeColor this[ThemeColorSchemeId id]
        {
            // An id outside the enum throws KeyNotFoundException.
            get => this.colors[id];
        }

        internal AdjustValueCollection Extensions
        {
            get => this.mcKey;
            set => this.mcKey = value;
        }
    }
}
