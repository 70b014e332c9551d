/*
 * Holds how a chart label is positioned: either fixed at an ItemLayout alignment, or floating at
 * an item Alignment with non-negative margins.
 */
using System;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal struct FloatingLabelOptions
    {
        /// <summary>
        /// Starts at 0 from both constructors and changes only through this setter.
        /// </summary>
        public float MaxWidthRatio
        {
            get { return maxWidthRatio; }
            set { maxWidthRatio = value; }
        }

        /// <summary>
        /// Non-floating: FloatingAlignment defaults to Auto and both margins to 0.
        /// </summary>
        public FloatingLabelOptions(ItemLayout.Alignment alignment)
        {
            this.IsFloating = false;
            this.Alignment = alignment;
            this.FloatingAlignment = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Auto;
            MarginX = MarginY = 0;
            this.maxWidthRatio = 0;
        }

        /// <summary>
        /// Floating: negative margins are raised to 0, so -5 becomes 0, and the fixed alignment is
        /// set to Near.
        /// </summary>
        public FloatingLabelOptions(Alignment alignment, int marginX, int marginY)
        {
            this.IsFloating = true;
            this.FloatingAlignment = alignment;
            MarginX = Math.Max(0, marginX);
            MarginY = Math.Max(0, marginY);
            this.Alignment = ItemLayout.Alignment.Near;
            this.maxWidthRatio = 0;
        }

        public bool IsFloating;
        public ItemLayout.Alignment Alignment;
        public Alignment FloatingAlignment;
        public int MarginX;
        public int MarginY;
        private float maxWidthRatio;
    }
}
