using System.Drawing;

using GrapeCity.QuaveRen.Chart.Axes;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Serie;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>
	/// Base class for legend items classes.
	/// </summary>
	internal abstract class AbstractLegendItem : Region
    {
        #region constructor

        /// <summary>
        /// Base for legend entries that hold a fixed, non-stretching size inside the legend
        /// columns.
        /// </summary>
        protected AbstractLegendItem() {
        }
        #endregion

        #region elasticities properties overrides

        /// <summary>
        /// Returns curren legend item elasticity, which must be unelastic.
        /// </summary>
        public override float VerticalElasticity
        {
            get
            {
                // Zero elasticity makes the layout give each item exactly its minimum size.
                return 0;
            }
        }

        /// <summary>
        /// Returns curren legend item elasticity, which must be unelastic.
        /// </summary>
        public override float HorizontalElasticity
        {
            get
            {
                return 0;
            }
        }
        #endregion
    }
}
