using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A named look of the whole grid: the frame of its active cell and the renderer of its
    /// context menus. A grid without a skin of its own shows the default one.
    /// </summary>
    public class SpreadSkin : ICloneable
    {
        public string Name { get; set; }

        /// <summary>Draws the active cell's frame where the grid has no FocusRenderer of its own; null draws the default frame.</summary>
        public IFocusIndicatorRenderer FocusRenderer { get; set; }

        /// <summary>The renderer of the grid's context menus; null leaves the menus' own.</summary>
        public ToolStripRenderer ContextMenuRenderer { get; set; }

        /// <summary>A copy that can be changed without changing this skin (the renderers are shared).</summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>The skins that come with the grid: the grid's own default look.</summary>
    public static class DefaultSpreadSkins
    {
        private static readonly List<SpreadSkin> skins = new List<SpreadSkin> { new SpreadSkin() };

        internal static SpreadSkin Default => skins[0];

        public static int Count => skins.Count;

        public static SpreadSkin GetAt(int index) => skins[index];

        public static bool Contains(SpreadSkin skin) => skin != null && skins.Contains(skin);
    }

    public partial class RalraNo
    {
        private SpreadSkin skin;

        /// <summary>The grid's skin; null shows the default skin.</summary>
        public SpreadSkin Skin
        {
            get { return skin; }
            set { skin = value; Invalidate(); }
        }

        /// <summary>The skin in effect: Skin, or the default skin.</summary>
        public SpreadSkin ActiveSkin => skin ?? DefaultSpreadSkins.Default;
    }
}
