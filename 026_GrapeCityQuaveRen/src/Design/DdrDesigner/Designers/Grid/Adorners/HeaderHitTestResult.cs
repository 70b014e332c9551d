/*
 * Carries one header hit: the state that was found and the column or row index, with Empty and -1
 * as the no-hit default.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Adorners
{
    /// <summary>
    /// Encapsulates the result returned from the various Grid HitTest functions.
    /// </summary>
    internal sealed class HeaderHitTestResult
    {
        #region Public Properties

        public HeaderHitStates HitState { get; set; }
        public int Index { get; set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Builds the no-hit result that the glyphs return when nothing matches.
        /// </summary>
        public HeaderHitTestResult()
        {
            HitState = HeaderHitStates.Empty;
            Index = -1;
        }

        public HeaderHitTestResult(HeaderHitStates state, int index)
        {
            HitState = state;
            Index = index;
        }

        #endregion
    }
}
