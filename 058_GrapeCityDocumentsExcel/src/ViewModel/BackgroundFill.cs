using System;
using System.Collections.Generic;
using System.Numerics;

namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// A filled rectangle (cell background, data bar, icon part, chart label box), optionally
    /// clipped, turned by its rotation handles (angle, flip bits: 1 vertical, 2 horizontal; centre).
    /// Written from its callers.
    /// </summary>
    internal class BackgroundFill : DrawingElement
    {
        public DoubleRect Bounds;
        public Color2 Fill;
        public DoubleRect? Clip;
        public List<Tuple<double, int, Vector2>> Handles = new List<Tuple<double, int, Vector2>>();

        /// <summary>A translucent fill is blended with what lies below it rather than painted over.</summary>
        public bool MergeTranslucent;

        public BackgroundFill(DoubleRect bounds, Color2 fill, DoubleRect? clip = null) : base(false)
        {
            Bounds = bounds;
            Fill = fill;
            Clip = clip;
        }

        public override DrawingElement Clone()
        {
            var clone = (BackgroundFill)MemberwiseClone();
            clone.Handles = new List<Tuple<double, int, Vector2>>(Handles);
            return clone;
        }

        protected override void Offset(double dx, double dy)
        {
            Bounds.Offset(dx, dy);
            if (Clip.HasValue)
            {
                DoubleRect clip = Clip.Value;
                clip.Offset(dx, dy);
                Clip = clip;
            }
            for (int index = 0; index < Handles.Count; index++)
            {
                Tuple<double, int, Vector2> handle = Handles[index];
                Handles[index] = Tuple.Create(handle.Item1, handle.Item2, new Vector2(handle.Item3.X + (float)dx, handle.Item3.Y + (float)dy));
            }
        }

        protected override void Scale(double sx, double sy)
        {
            Bounds.Scale(sx, sy);
            if (Clip.HasValue)
            {
                DoubleRect clip = Clip.Value;
                clip.Scale(sx, sy);
                Clip = clip;
            }
            for (int index = 0; index < Handles.Count; index++)
            {
                Tuple<double, int, Vector2> handle = Handles[index];
                Handles[index] = Tuple.Create(handle.Item1, handle.Item2, new Vector2(handle.Item3.X * (float)sx, handle.Item3.Y * (float)sy));
            }
        }
    }
}
