/*
 * Color samplers return a packed 32-bit color for a point, with alpha in the top byte and the
 * other channels in the low 24 bits. Four mask samplers apply one solid color through a byte array
 * of coverage levels. They differ only in whether the point is mirrored inside the area and
 * whether the mask is read with rows and columns swapped. Two bitmap samplers stretch a GcBitmap
 * over a rectangle and clamp points outside it to the edge pixels. One scales each pixel's alpha
 * by an opacity, and the other replaces that alpha with a fixed value.
 */
using System;
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType;

/// <summary>
/// Base class for samplers that return the fill color at a point.
/// </summary>
internal abstract class ColorSampler
{
    /// <summary>
    /// Returns the color at p, with alpha in bits 24 to 31.
    /// </summary>
    internal abstract uint GetColor(PointF p);

    /// <summary>
    /// Does nothing by default; a subclass that keeps state between uses can override it.
    /// </summary>
    internal virtual void Reset()
    {
    }
}

/// <summary>
/// Samples a solid color through a coverage mask.
/// </summary>
internal class MaskColorSampler : ColorSampler
{
    /// <summary>
    /// Raw pointer to the coverage levels. The sampler neither owns nor pins this memory, so it
    /// must stay valid for as long as GetColor is called.
    /// </summary>
    private readonly unsafe byte* levels;

    /// <summary>
    /// Bytes per mask row; levelX and levelY give the mask position of the area's first cell.
    /// </summary>
    private readonly int pitch;

    private readonly int levelX;

    private readonly int levelY;

    /// <summary>
    /// Device position of the area's top-left corner, which is subtracted from each sampled point.
    /// </summary>
    private readonly int originX;

    private readonly int originY;

    private readonly int areaWidth;

    private readonly int areaHeight;

    private readonly uint solidColor;

    /// <summary>
    /// Same RGB as solidColor with alpha zero; it is returned for points outside the area or with
    /// no coverage.
    /// </summary>
    private readonly uint transparentColor;

    private readonly float alphaScale;

    private readonly int maxLevel;

    internal unsafe MaskColorSampler(byte* level, int levelPitch, int levelXOffset, int levelYOffset, int xOffset, int yOffset, int width, int height, uint color, int antialiasLevel)
    {
        levels = level;
        pitch = levelPitch;
        levelX = levelXOffset;
        levelY = levelYOffset;
        originX = xOffset;
        originY = yOffset;
        areaWidth = width;
        areaHeight = height;
        solidColor = color;
        transparentColor = (color & 0xFFFFFF);
        // The alpha factor for one level is the PixelOps.iks entry for the color's alpha byte
        // divided by antialiasLevel. This makes the alpha of a partial level grow in proportion to
        // the level.
        alphaScale = PixelOps.iks[color >> 24] / antialiasLevel;
        maxLevel = antialiasLevel;
    }

    internal override unsafe uint GetColor(PointF p)
    {
        // p.X is truncated before the origin is subtracted. For example, p (12.7, 5.2) with origin
        // (10, 5) reads column levelX + 2 of row levelY + 0.
        int x = (int)p.X - originX;
        int y = (int)p.Y - originY;
        uint result = transparentColor;
        if (x >= 0 && y >= 0 && x < areaWidth && y < areaHeight)
        {
            int level = levels[(levelY + y) * pitch + levelX + x];
            // Level 0 keeps the transparent result. A level at or above maxLevel returns the solid
            // color with its own alpha. Anything in between gets a scaled, rounded alpha over the
            // same RGB.
            if (level != 0)
            {
                if (level >= maxLevel)
                {
                    result = solidColor;
                }
                else
                {
                    level *= 255;
                    level = (int)(alphaScale * (float)level + 0.5f);
                    result |= (uint)(level << 24);
                }
            }
        }
        return result;
    }
}

/// <summary>
/// Samples a solid color through a coverage mask mirrored horizontally and vertically.
/// </summary>
internal class MaskColorSamplerFlipXY : ColorSampler
{
    private readonly unsafe byte* levels;

    private readonly int pitch;

    private readonly int levelX;

    private readonly int levelY;

    private readonly int originX;

    private readonly int originY;

    private readonly int areaWidth;

    private readonly int areaHeight;

    private readonly uint solidColor;

    private readonly uint transparentColor;

    private readonly float alphaScale;

    private readonly int maxLevel;

    internal unsafe MaskColorSamplerFlipXY(byte* level, int levelPitch, int levelXOffset, int levelYOffset, int xOffset, int yOffset, int width, int height, uint color, int antialiasLevel)
    {
        levels = level;
        pitch = levelPitch;
        levelX = levelXOffset;
        levelY = levelYOffset;
        originX = xOffset;
        originY = yOffset;
        areaWidth = width;
        areaHeight = height;
        solidColor = color;
        transparentColor = (color & 0xFFFFFF);
        alphaScale = PixelOps.iks[color >> 24] / antialiasLevel;
        maxLevel = antialiasLevel;
    }

    internal override unsafe uint GetColor(PointF p)
    {
        // Both axes are mirrored inside the area. With originX 10 and areaWidth 20, p.X 10.5 maps
        // to column 19 and p.X 30 maps to column 0, while p.X 10 maps to 20 and falls outside.
        int x = (int)((float)originX + (float)areaWidth - p.X);
        int y = (int)((float)originY + (float)areaHeight - p.Y);
        uint result = transparentColor;
        if (x >= 0 && y >= 0 && x < areaWidth && y < areaHeight)
        {
            int level = levels[(levelY + y) * pitch + levelX + x];
            if (level != 0)
            {
                if (level >= maxLevel)
                {
                    result = solidColor;
                }
                else
                {
                    level *= 255;
                    level = (int)(alphaScale * (float)level + 0.5f);
                    result |= (uint)(level << 24);
                }
            }
        }
        return result;
    }
}

/// <summary>
/// Samples a solid color through a transposed coverage mask mirrored horizontally.
/// </summary>
internal class MaskColorSamplerFlipX : ColorSampler
{
    private readonly unsafe byte* levels;

    private readonly int pitch;

    private readonly int levelX;

    private readonly int levelY;

    private readonly int originX;

    private readonly int originY;

    private readonly int areaWidth;

    private readonly int areaHeight;

    private readonly uint solidColor;

    private readonly uint transparentColor;

    private readonly float alphaScale;

    private readonly int maxLevel;

    internal unsafe MaskColorSamplerFlipX(byte* level, int levelPitch, int levelXOffset, int levelYOffset, int xOffset, int yOffset, int width, int height, uint color, int antialiasLevel)
    {
        levels = level;
        pitch = levelPitch;
        levelX = levelXOffset;
        levelY = levelYOffset;
        originX = xOffset;
        originY = yOffset;
        areaWidth = width;
        areaHeight = height;
        solidColor = color;
        transparentColor = (color & 0xFFFFFF);
        alphaScale = PixelOps.iks[color >> 24] / antialiasLevel;
        maxLevel = antialiasLevel;
    }

    internal override unsafe uint GetColor(PointF p)
    {
        // Only x is mirrored here; y is offset directly from the origin.
        int x = (int)((float)originX + (float)areaWidth - p.X);
        int y = (int)p.Y - originY;
        uint result = transparentColor;
        if (x >= 0 && y >= 0 && x < areaWidth && y < areaHeight)
        {
            // The mask is read with rows and columns swapped: the mirrored x selects row levelY +
            // x, and y selects column levelX + y.
            int level = levels[(levelY + x) * pitch + levelX + y];
            if (level != 0)
            {
                if (level >= maxLevel)
                {
                    result = solidColor;
                }
                else
                {
                    level *= 255;
                    level = (int)(alphaScale * (float)level + 0.5f);
                    result |= (uint)(level << 24);
                }
            }
        }
        return result;
    }
}

/// <summary>
/// Samples a solid color through a transposed coverage mask mirrored vertically.
/// </summary>
internal class MaskColorSamplerFlipY : ColorSampler
{
    private readonly unsafe byte* levels;

    private readonly int pitch;

    private readonly int levelX;

    private readonly int levelY;

    private readonly int originX;

    private readonly int originY;

    private readonly int areaWidth;

    private readonly int areaHeight;

    private readonly uint solidColor;

    private readonly uint transparentColor;

    private readonly float alphaScale;

    private readonly int maxLevel;

    internal unsafe MaskColorSamplerFlipY(byte* level, int levelPitch, int levelXOffset, int levelYOffset, int xOffset, int yOffset, int width, int height, uint color, int antialiasLevel)
    {
        levels = level;
        pitch = levelPitch;
        levelX = levelXOffset;
        levelY = levelYOffset;
        originX = xOffset;
        originY = yOffset;
        areaWidth = width;
        areaHeight = height;
        solidColor = color;
        transparentColor = (color & 0xFFFFFF);
        alphaScale = PixelOps.iks[color >> 24] / antialiasLevel;
        maxLevel = antialiasLevel;
    }

    internal override unsafe uint GetColor(PointF p)
    {
        int x = (int)p.X - originX;
        // Only y is mirrored here, by the same rule: with originY 0 and areaHeight 10, p.Y 0.5
        // maps to 9.
        int y = (int)((float)originY + (float)areaHeight - p.Y);
        uint result = transparentColor;
        if (x >= 0 && y >= 0 && x < areaWidth && y < areaHeight)
        {
            // As in MaskColorSamplerFlipX, x picks the mask row and y picks the column.
            int level = levels[(levelY + x) * pitch + levelX + y];
            if (level != 0)
            {
                if (level >= maxLevel)
                {
                    result = solidColor;
                }
                else
                {
                    level *= 255;
                    level = (int)(alphaScale * (float)level + 0.5f);
                    result |= (uint)(level << 24);
                }
            }
        }
        return result;
    }
}

/// <summary>
/// Samples a bitmap stretched over a rectangle, scaling its alpha by an opacity.
/// </summary>
internal class AlphaBitmapColorSampler : ColorSampler
{
    /// <summary>
    /// Raw pointer to the bitmap's pixels, taken at construction. The bitmap must stay alive and
    /// unchanged in size while the sampler is used.
    /// </summary>
    private readonly unsafe uint* pixels;

    private readonly float boundsX;

    private readonly float boundsY;

    private readonly float boundsWidth;

    private readonly float boundsHeight;

    private readonly float opacity;

    private readonly int pixelWidth;

    private readonly int pixelHeight;

    internal unsafe AlphaBitmapColorSampler(GcBitmap fillBrushImage, RectangleF rectangleF, float alpha)
    {
        pixelWidth = fillBrushImage.PixelWidth;
        pixelHeight = fillBrushImage.PixelHeight;
        pixels = fillBrushImage.PixelPointer;
        boundsX = rectangleF.X;
        boundsY = rectangleF.Y;
        boundsWidth = rectangleF.Width;
        boundsHeight = rectangleF.Height;
        opacity = alpha;
    }

    internal override unsafe uint GetColor(PointF p)
    {
        int width = pixelWidth;
        int height = pixelHeight;
        int column = 0;
        int row = 0;
        float dx = p.X - boundsX;
        if (dx > 0f)
        {
            // The point's offset is mapped into pixel columns and clamped to the edge. With
            // boundsX 0, boundsWidth 100 and 50 pixels, p.X 99.9 gives column 49, p.X 150 also
            // gives 49, and a point left of the rectangle gives column 0.
            column = Math.Min((int)(Math.Min(dx / boundsWidth, 1f) * (float)width), width - 1);
        }
        float dy = p.Y - boundsY;
        if (dy > 0f)
        {
            row = Math.Min((int)(Math.Min(dy / boundsHeight, 1f) * (float)height), height - 1);
        }
        uint pixel = pixels[width * row + column];
        // An opacity at or above 0.99808 leaves the pixel untouched. Below it, alpha is scaled and
        // rounded, so alpha 201 at opacity 0.5 becomes 101.
        if (opacity < 0.99808f)
        {
            uint pixelAlpha = (uint)((float)(pixel >> 24) * opacity + 0.5f);
            pixel = (pixelAlpha << 24) | (pixel & 0xFFFFFFu);
        }
        return pixel;
    }
}

/// <summary>
/// Samples a bitmap stretched over a rectangle, replacing its alpha with a fixed opacity.
/// </summary>
internal class TintedBitmapColorSampler : ColorSampler
{
    private readonly unsafe uint* pixels;

    private readonly float boundsX;

    private readonly float boundsY;

    private readonly float boundsWidth;

    private readonly float boundsHeight;

    private readonly uint alpha;

    private readonly int pixelWidth;

    private readonly int pixelHeight;

    internal unsafe TintedBitmapColorSampler(GcBitmap fillBrushImage, RectangleF rectangleF, float costumAlpha)
    {
        pixels = fillBrushImage.PixelPointer;
        // The fixed alpha is rounded and shifted into the top byte ahead of time; for example, 0.5
        // gives 128, which is stored as 0x80000000.
        alpha = (uint)(int)(costumAlpha * 255f + 0.5f) << 24;
        pixelWidth = fillBrushImage.PixelWidth;
        pixelHeight = fillBrushImage.PixelHeight;
        boundsX = rectangleF.X;
        boundsY = rectangleF.Y;
        boundsWidth = rectangleF.Width;
        boundsHeight = rectangleF.Height;
    }

    internal override unsafe uint GetColor(PointF p)
    {
        int width = pixelWidth;
        int height = pixelHeight;
        int column = 0;
        int row = 0;
        float dx = p.X - boundsX;
        if (dx > 0f)
        {
            // Mapping and clamping follow the same rule as in AlphaBitmapColorSampler, so points
            // outside the rectangle take edge pixels.
            column = Math.Min((int)(Math.Min(dx / boundsWidth, 1f) * (float)width), width - 1);
        }
        float dy = p.Y - boundsY;
        if (dy > 0f)
        {
            row = Math.Min((int)(Math.Min(dy / boundsHeight, 1f) * (float)height), height - 1);
        }
        uint pixel = pixels[width * row + column];
        // The pixel's own alpha is dropped and replaced by the fixed one, whatever its original
        // value.
        return (pixel & 0xFFFFFFu) | alpha;
    }
}
