using System.Drawing;

namespace GrapeCity.Documents.Imaging
{
    // The state of one fill that is split into four bands of rows (Bound0..Bound1, Bound1..Bound2,
    // Bound2..Bound3, Bound3..the end), each band drawn by its own task.
    public partial class BitmapRenderer
    {
        /// <summary>A region fill (FillRegion2): columns OffsetX..OffsetY of rows Bound0..BoundEnd.</summary>
        private sealed class BitmapTileJob
        {
            public uint FillColor;
            public Region Clip;
            public GcBitmap ColorBitmap;
            public GcBitmap AlphaBitmap;
            public GrayscaleBitmap GrayBitmap;
            public BilevelBitmap BilevelMask;
            public bool ClipEnabled;
            public bool SmoothEdges;
            public int OffsetX, OffsetY;
            public int Bound0, Bound1, Bound2, Bound3, BoundEnd;

            private void Draw(int top, int bottom)
                => RenderRows(top, bottom, OffsetX, OffsetY, FillColor, ColorBitmap, AlphaBitmap, GrayBitmap, BilevelMask, Clip, ClipEnabled, SmoothEdges);

            public void DrawFirstQuadrant() => Draw(Bound0, Bound1);
            public void DrawSecondQuadrant() => Draw(Bound1, Bound2);
            public void DrawThirdQuadrant() => Draw(Bound2, Bound3);
            public void DrawFourthQuadrant() => Draw(Bound3, BoundEnd);
        }

        /// <summary>A path fill (FillPath): the flattened figures over rows Bound0..Bound4.</summary>
        private sealed class PathFillState
        {
            public BitmapRenderer Owner;
            public uint FillColor;
            public GcBitmap ColorBitmap;
            public GcBitmap AlphaBitmap;
            public GrayscaleBitmap GrayBitmap;
            public BilevelBitmap BilevelMask;
            public bool ClipEnabled;
            public bool Clip;
            public bool IsFilled;
            public bool SmoothEdges;
            public bool Antialias;
            public PointF[][] Points;
            public int Depth;
            public int OffsetX, OffsetY;
            public int Bound0, Bound1, Bound2, Bound3, Bound4;

            private void Draw(int top, int bottom)
                => RenderScanlines(top, bottom, OffsetX, OffsetY, Points, FillColor, IsFilled, ColorBitmap, AlphaBitmap, GrayBitmap, BilevelMask, ClipEnabled, Clip, Depth, Owner.blendMode, SmoothEdges, Antialias);

            public void DrawFirstQuadrant() => Draw(Bound0, Bound1);
            public void DrawSecondQuadrant() => Draw(Bound1, Bound2);
            public void DrawThirdQuadrant() => Draw(Bound2, Bound3);
            public void DrawFourthQuadrant() => Draw(Bound3, Bound4);
        }
    }
}
