/*
 * A transformable figure that can be cloned, reversed and flattened into points, and that exposes
 * its transformed points along with their minimum and maximum coordinates.
 */
using System.ComponentModel;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Imaging
{
    public interface IFigure
    {
        bool Closed { get; }

        Matrix3x2 Transform { get; set; }

        int MaxIntersections { get; }

        IFigure Clone();

        void Reverse();

        /// <summary>
        /// Flattening takes a world transform and returns a bool result; the overload without a
        /// transform is hidden from editors.
        /// </summary>
        bool Flatten(Matrix3x2 worldTransform);

        [EditorBrowsable(EditorBrowsableState.Never)]
        bool Flatten();

        PointF[] TransformedPoints { get; }

        float TransformedMinX { get; }

        float MinXMinY { get; }

        float MinXMaxY { get; }

        float TransformedMaxX { get; }

        float MaxXMinY { get; }

        float MaxXMaxY { get; }

        float TransformedMinY { get; }

        float MinYMinX { get; }

        float MinYMaxX { get; }

        float TransformedMaxY { get; }

        float MaxYMinX { get; }

        float MaxYMaxX { get; }
    }
}
