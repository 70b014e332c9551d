/*
 * Paints a multi-colour gradient over a rectangle according to a qs mode. With two or more
 * colours, FillRectangleCore first rewrites modes a, c, a|c and b|c as b, d, b|d and a|d on a
 * reversed copy of the colours. Only those four modes reach the drawing switch, and any other
 * value paints nothing. Modes b and d paint adjacent strips through dc.h. Modes b|d and a|d fold
 * the colours around a middle colour and paint two GradientBase triangle strips.
 */
using System;
using System.Drawing;

internal sealed class LinearGradientBrush : PathFillBase
{
    /// <summary>
    /// The array is kept by reference, so later edits by the caller show up on the next fill.
    /// </summary>
    private System.Drawing.Color[] colors;
    private qs blendMode;

    public LinearGradientBrush(System.Drawing.Color[] colors, qs blendMode)
    {
        this.colors = colors;
        this.blendMode = blendMode;
    }

    internal override void FillRectangleCore(DeviceContext dc, System.Drawing.Rectangle bounds)
    {
        int index;
        System.Drawing.Color[] firstHalf;
        System.Drawing.Color[] secondHalf;
        System.Drawing.Color[] colors = this.Colors;
        qs mode = this.BlendMode;
        if ((colors != null) && (colors.Length != 0))
        {
            // A single colour ignores the mode and fills bounds through a temporary ColorFill.
            if (colors.Length == 1)
            {
                ColorFill fill = new ColorFill(colors[0]);
                dc.pv(fill.fj, bounds);
                fill.Dispose();
            }
            else
            {
                switch (mode)
                {
                    case qs.a:
                        colors = GradientBase.ReverseColors(colors);
                        mode = qs.b;
                        break;

                    case qs.c:
                        colors = GradientBase.ReverseColors(colors);
                        mode = qs.d;
                        break;

                    case (qs.a | qs.c):
                        colors = GradientBase.ReverseColors(colors);
                        mode = qs.b | qs.d;
                        break;

                    case (qs.b | qs.c):
                        colors = GradientBase.ReverseColors(colors);
                        mode = qs.a | qs.d;
                        break;
                }
                switch (mode)
                {
                    case qs.b:
                        for (index = 0; index < (colors.Length - 2); index++)
                        {
                            // Strip index runs from Width·index/(n−1) to Width·(index+1)/(n−1)
                            // past bounds.X. Integer arithmetic makes neighbouring strips meet
                            // exactly: width 100 with four colours starts strips at 0, 33 and 66.
                            dc.h(colors[index], colors[index + 1], new System.Drawing.Rectangle(bounds.X + ((bounds.Width * index) / (colors.Length - 1)), bounds.Y, ((bounds.Width * (index + 1)) / (colors.Length - 1)) - ((bounds.Width * index) / (colors.Length - 1)), bounds.Height), false);
                        }
                        // The last strip takes the leftover width, 100 − 66 = 34 in that example,
                        // so it always ends at bounds.Right.
                        dc.h(colors[colors.Length - 2], colors[colors.Length - 1], new System.Drawing.Rectangle(bounds.X + ((bounds.Width * (colors.Length - 2)) / (colors.Length - 1)), bounds.Y, bounds.Width - ((bounds.Width * (colors.Length - 2)) / (colors.Length - 1)), bounds.Height), false);
                        break;

                    case qs.d:
                        for (index = 0; index < (colors.Length - 2); index++)
                        {
                            // Same split as mode b, applied along Y and Height.
                            dc.h(colors[index], colors[index + 1], new System.Drawing.Rectangle(bounds.X, bounds.Y + ((bounds.Height * index) / (colors.Length - 1)), bounds.Width, ((bounds.Height * (index + 1)) / (colors.Length - 1)) - ((bounds.Height * index) / (colors.Length - 1))), true);
                        }
                        dc.h(colors[colors.Length - 2], colors[colors.Length - 1], new System.Drawing.Rectangle(bounds.X, bounds.Y + ((bounds.Height * (colors.Length - 2)) / (colors.Length - 1)), bounds.Width, bounds.Height - ((bounds.Height * (colors.Length - 2)) / (colors.Length - 1))), true);
                        break;

                    case (qs.a | qs.d):
                    case (qs.b | qs.d):
                        // Each half holds n/2 colours from its end of the array plus one shared
                        // middle colour, which is stored last in firstHalf and first in
                        // secondHalf.
                        firstHalf = new System.Drawing.Color[(colors.Length / 2) + 1];
                        secondHalf = new System.Drawing.Color[(colors.Length / 2) + 1];
                        Array.Copy(colors, firstHalf, colors.Length / 2);
                        Array.Copy(colors, colors.Length - (colors.Length / 2), secondHalf, 1, colors.Length / 2);
                        if ((colors.Length % 2) == 0)
                        {
                            // An even count has no middle element, so the two central colours are
                            // averaged per channel, alpha included. Four colours c0..c3 give {c0,
                            // c1, m} and {m, c2, c3}, where m lies between c1 and c2.
                            System.Drawing.Color middle = System.Drawing.Color.FromArgb((colors[(colors.Length / 2) - 1].A + colors[colors.Length / 2].A) / 2, (colors[(colors.Length / 2) - 1].R + colors[colors.Length / 2].R) / 2, (colors[(colors.Length / 2) - 1].G + colors[colors.Length / 2].G) / 2, (colors[(colors.Length / 2) - 1].B + colors[colors.Length / 2].B) / 2);
                            firstHalf[firstHalf.Length - 1] = middle;
                            secondHalf[0] = middle;
                        }
                        else
                        {
                            // An odd count shares its middle element, so {c0, c1, c2} splits into
                            // {c0, c1} and {c1, c2}.
                            firstHalf[firstHalf.Length - 1] = secondHalf[0] = colors[colors.Length / 2];
                        }
                        // After reversing, secondHalf starts with the last colour. Each strip then
                        // starts at its own corner, and both end in the middle colour along the
                        // shared diagonal.
                        Array.Reverse(secondHalf);
                        if (mode == (qs.b | qs.d))
                        {
                            // Mode b|d runs from the top-left corner to the bottom-right, meeting
                            // on the top-right–bottom-left diagonal.
                            GradientBase.DrawGradientStrip(dc, new Point(bounds.X, bounds.Y), new Point(bounds.Right, bounds.Y), new Point(bounds.X, bounds.Bottom), firstHalf);
                            GradientBase.DrawGradientStrip(dc, new Point(bounds.Right, bounds.Bottom), new Point(bounds.X, bounds.Bottom), new Point(bounds.Right, bounds.Y), secondHalf);
                        }
                        else
                        {
                            // Mode a|d runs from the top-right corner to the bottom-left, meeting
                            // on the top-left–bottom-right diagonal.
                            GradientBase.DrawGradientStrip(dc, new Point(bounds.Right, bounds.Y), new Point(bounds.Right, bounds.Bottom), new Point(bounds.X, bounds.Y), firstHalf);
                            GradientBase.DrawGradientStrip(dc, new Point(bounds.X, bounds.Bottom), new Point(bounds.X, bounds.Y), new Point(bounds.Right, bounds.Bottom), secondHalf);
                        }
                        break;
                }
            }
        }
    }

    public System.Drawing.Color[] Colors
    {
        get
        {
            return this.colors;
        }
        set
        {
            this.colors = value;
        }
    }

    public qs BlendMode
    {
        get
        {
            return this.blendMode;
        }
        set
        {
            this.blendMode = value;
        }
    }
}
