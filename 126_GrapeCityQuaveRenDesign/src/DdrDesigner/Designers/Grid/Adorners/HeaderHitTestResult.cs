/*
 * Holds a grid header hit-test result: the kind of hit and an index.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Adorners
{
    internal sealed class HeaderHitTestResult
    {
        public HeaderHitStates HitState { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// Defaults mean no hit: state Empty and index -1.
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
    }
}
