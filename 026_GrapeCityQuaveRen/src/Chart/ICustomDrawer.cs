using GrapeCity.QuaveRen.Chart.Core;

namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// Provides events for performing custom drawing.
    /// </summary>
    public interface ICustomDrawer
    {
        /// <summary>
        /// Occurs in customized draw pahse, before default drawing takes place.
        /// </summary>
        event CustomDrawEventHandler PreDraw;

        /// <summary>
        /// Occurs in customized draw pahse, after default drawing took place.
        /// </summary>
        event CustomDrawEventHandler PostDraw;
    }
}
