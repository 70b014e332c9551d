/*
 * Groups an integer X and Y position with a Color tint in one value.
 */
using System.Drawing;

internal struct ColoredOffset
{
    public int X;

    public int Y;

    public Color Tint;

    public ColoredOffset(int x, int y, Color tint)
    {
        X = x;
        Y = y;
        Tint = tint;
    }
}
