/*
 * Holds one snap outcome as an immutable value: a snap point and a float delta for each of the
 * horizontal and vertical axes, all set once by the constructor.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.SnapLines
{
    internal struct SnapResult
    {
        public readonly SnapPoint HorizontalSnapPoint;
        public readonly float HorizontalDelta;
        public readonly SnapPoint VerticalSnapPoint;
        public readonly float VerticalDelta;

        /// <summary>
        /// Stores the arguments as given with no checks, so either snap point may be null.
        /// </summary>
        internal SnapResult(SnapPoint horizontalSnapPoint, float horizontalDelta, SnapPoint verticalSnapPoint,
            float verticalDelta)
        {
            HorizontalSnapPoint = horizontalSnapPoint;
            HorizontalDelta = horizontalDelta;
            VerticalSnapPoint = verticalSnapPoint;
            VerticalDelta = verticalDelta;
        }
    }
}
