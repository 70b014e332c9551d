/*
 * Colour-array helpers plus a triangle painter for the gradient brushes. ReverseColors and
 * ConcatenateColors build new arrays and leave their inputs untouched. DrawGradientStrip cuts the
 * triangle origin–first–second into one band per neighbouring colour pair and paints each band
 * through dc.i. LinearGradientBrush calls it for its diagonal modes and RadialGradientBrush calls
 * it for each side.
 */
using System;
using System.Drawing;

internal abstract class GradientBase : ColorValue
{
    protected GradientBase()
    {
    }

    public static System.Drawing.Color[] ReverseColors(System.Drawing.Color[] colors)
    {
        if (colors == null)
        {
            return null;
        }
        // Reverses a clone, so {Red, Green, Blue} comes back as {Blue, Green, Red} while the
        // argument keeps its order.
        colors = (System.Drawing.Color[]) colors.Clone();
        Array.Reverse(colors);
        return colors;
    }

    public static System.Drawing.Color[] ConcatenateColors(params System.Drawing.Color[][] colorSets)
    {
        int index;
        if (colorSets == null)
        {
            return null;
        }
        // The first pass sizes the result from non-null sets only, and both passes skip null sets,
        // so {A, B}, null, {C} gives {A, B, C}.
        int length = 0;
        for (index = 0; index < colorSets.Length; index++)
        {
            if (colorSets[index] != null)
            {
                length += colorSets[index].Length;
            }
        }
        System.Drawing.Color[] destinationArray = new System.Drawing.Color[length];
        int destinationIndex = 0;
        for (index = 0; index < colorSets.Length; index++)
        {
            if (colorSets[index] != null)
            {
                Array.Copy(colorSets[index], 0, destinationArray, destinationIndex, colorSets[index].Length);
                destinationIndex += colorSets[index].Length;
            }
        }
        return destinationArray;
    }

    public static void DrawGradientStrip(DeviceContext dc, Point origin, Point first, Point second, System.Drawing.Color[] colors)
    {
        // A null or empty array paints nothing. One colour fills the whole triangle with it, and
        // two colours put colors[0] at origin and colors[1] at both far points.
        if ((colors != null) && (colors.Length != 0))
        {
            if (colors.Length == 1)
            {
                dc.i(colors[0], colors[0], colors[0], origin, first, second);
            }
            else if (colors.Length == 2)
            {
                dc.i(colors[0], colors[1], colors[1], origin, first, second);
            }
            else
            {
                Point firstEdge;
                Point secondEdge;
                int index;
                Point nextFirstEdge;
                Point nextSecondEdge;
                // With n colours, step k on each edge lies at origin + delta·k/(n−1) in integer
                // arithmetic. Every dc.i call lists its colours in the same order as its points,
                // so a vertex on step k carries colors[k]. For example, origin (0, 0), first (9,
                // 0) and four colours put the steps at (3, 0) and (6, 0).
                firstEdge = new Point(origin.X + ((first.X - origin.X) / (colors.Length - 1)), origin.Y + ((first.Y - origin.Y) / (colors.Length - 1)));
                secondEdge = new Point(origin.X + ((second.X - origin.X) / (colors.Length - 1)), origin.Y + ((second.Y - origin.Y) / (colors.Length - 1)));
                dc.i(colors[0], colors[1], colors[1], origin, firstEdge, secondEdge);
                // Middle bands are drawn as two triangles that share the line
                // firstEdge–nextSecondEdge. With three colours this loop is skipped.
                for (index = 1; index < (colors.Length - 2); index++)
                {
                    nextFirstEdge = new Point(origin.X + (((first.X - origin.X) * (index + 1)) / (colors.Length - 1)), origin.Y + (((first.Y - origin.Y) * (index + 1)) / (colors.Length - 1)));
                    nextSecondEdge = new Point(origin.X + (((second.X - origin.X) * (index + 1)) / (colors.Length - 1)), origin.Y + (((second.Y - origin.Y) * (index + 1)) / (colors.Length - 1)));
                    dc.i(colors[index], colors[index + 1], colors[index + 1], firstEdge, nextFirstEdge, nextSecondEdge);
                    dc.i(colors[index], colors[index], colors[index + 1], secondEdge, firstEdge, nextSecondEdge);
                    firstEdge = nextFirstEdge;
                    secondEdge = nextSecondEdge;
                }
                // The last band ends on first and second themselves, so truncation in the step
                // arithmetic cannot leave a gap at the far edge.
                dc.i(colors[colors.Length - 2], colors[colors.Length - 1], colors[colors.Length - 1], firstEdge, first, second);
                dc.i(colors[colors.Length - 2], colors[colors.Length - 2], colors[colors.Length - 1], secondEdge, firstEdge, second);
            }
        }
    }
}
