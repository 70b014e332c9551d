/*
 * Fills shapes with a handle built from a byte[,] pattern table, where dimension 0 is rows and
 * dimension 1 is bytes per row. UpdateHandle rebuilds fj and its bitmap on construction and
 * whenever Pattern, ForeColor or BackColor changes value. At paint time, Color.Transparent as the
 * fore or back colour switches to two passes: the first with fixed White and Black settings and
 * CopyMode p, the second with CopyMode q. Color.Empty leaves the dc's current colour in place.
 * Each static Pattern getter returns a newly allocated table of eight rows with one byte each.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

internal sealed class PatternBrush : ColorValue
{
    /// <summary>
    /// Color.Empty means keep whatever the dc holds, and Color.Transparent selects the two-pass
    /// paint. Comparisons use System.Drawing.Color equality, which also compares the name and
    /// known-colour state, so FromArgb(0, 255, 255, 255) does not count as Transparent.
    /// </summary>
    private System.Drawing.Color foreColor;
    private System.Drawing.Color backColor;
    private byte[,] pattern;
    /// <summary>
    /// Bitmap made by NativeMethods.cu for the current fj, kept so UpdateHandle can pass it to
    /// DeleteObject once a replacement exists.
    /// </summary>
    private IntPtr bitmapHandle;

    /// <summary>
    /// The shorter overloads pass Color.Empty for each colour they omit, so painting keeps the dc's
    /// own colour for it.
    /// </summary>
    public PatternBrush(byte[,] pattern) : this(pattern, System.Drawing.Color.Empty)
    {
    }

    public PatternBrush(byte[,] pattern, System.Drawing.Color foreColor) : this(pattern, foreColor, System.Drawing.Color.Empty)
    {
    }

    public PatternBrush(byte[,] pattern, System.Drawing.Color foreColor, System.Drawing.Color backColor)
    {
        this.pattern = pattern;
        this.foreColor = foreColor;
        this.backColor = backColor;
        // The handle is built at once, so a table that NativeMethods.cu or NativeMethods.de reject
        // makes the constructor throw FontCreationException.
        this.UpdateHandle();
    }

    private void UpdateHandle()
    {
        IntPtr bitmap;
        // The old bitmap is read first and deleted only after bitmapHandle holds its replacement.
        // If CreateBrushHandle throws, fj and bitmapHandle keep their previous values and nothing
        // is deleted.
        IntPtr oldBitmap = this.bitmapHandle;
        this.fj = this.CreateBrushHandle(out bitmap);
        this.bitmapHandle = bitmap;
        // Setting fj already deletes the previous brush; the bitmap behind it is deleted here.
        if (oldBitmap != IntPtr.Zero)
            DeleteObject(oldBitmap);
    }

    /// <summary>
    /// The gdi32 DeleteObject frees a GDI object; here it only receives bitmaps that UpdateHandle
    /// has just replaced.
    /// </summary>
    [DllImport("gdi32.dll")]
    private static extern bool DeleteObject(IntPtr hObject);

    private IntPtr CreateBrushHandle(out IntPtr bitmap)
    {
        IntPtr brush;
        // A null or zero-length table falls back to PatternSolidWhite, so an empty Pattern still
        // produces a handle.
        byte[,] bits = ((this.pattern == null) || (this.pattern.Length == 0)) ? PatternSolidWhite : this.pattern;
        int rowBytes = bits.GetLength(1);
        int rows = bits.GetLength(0);
        // Rows with an odd byte count get one extra byte, so every row in buffer spans an even
        // number of bytes. The built-in one-byte tables have 8 rows, giving a 16-byte buffer with
        // data at offsets 0, 2, …, 14. A two-byte-wide table gets no padding.
        bool padded = (rowBytes % 2) != 0;
        byte[] buffer = new byte[bits.Length + (padded ? rows : 0)];
        int row = 0;
        int offset = 0;
        while (row < rows)
        {
            for (int column = 0; column < rowBytes; column++)
            {
                buffer[offset + column] = bits[row, column];
            }
            row++;
            // offset advances by the full padded stride while column covers only real bytes, so
            // each padding byte keeps the zero it got when buffer was allocated.
            offset += rowBytes + (padded ? 1 : 0);
        }
        // The width argument is rowBytes × 8 and the height is the row count, which is 8 by 8 for
        // the built-in tables. A zero return from this call or from NativeMethods.de raises
        // FontCreationException.
        bitmap = NativeMethods.cu(rowBytes * 8, rows, 1, 1, buffer);
        if (bitmap == System.IntPtr.Zero)
        {
            throw new FontCreationException();
        }
        brush = NativeMethods.de(bitmap);
        if (brush == System.IntPtr.Zero)
        {
            throw new FontCreationException();
        }
        return brush;
    }

    /// <summary>
    /// Runs paint zero, one or two times: not at all when both colours are Transparent, twice when
    /// exactly one is, and once otherwise. The values returned by the first dc.d, dc.c and dc.pq
    /// calls are kept for resetting the dc at the end.
    /// </summary>
    private void PaintWithColors(DeviceContext dc, PaintCallback paint)
    {
        if ((this.ForeColor == System.Drawing.Color.Transparent) && (this.BackColor == System.Drawing.Color.Transparent))
        {
            return;
        }
        if (this.ForeColor == System.Drawing.Color.Transparent)
        {
            // With the fore colour Transparent, the first pass uses White, Black and CopyMode.p.
            // The second pass uses Black and BackColor, or the saved value when BackColor is
            // Empty, with CopyMode.q. The two passes differ only in the colours and mode set on dc
            // just before each, so the order of these calls matters.
            System.Drawing.Color oldForeColor = dc.d(System.Drawing.Color.White);
            System.Drawing.Color oldBackColor = dc.c(System.Drawing.Color.Black);
            CopyMode oldMode = dc.pq(CopyMode.p);
            paint.Invoke();
            dc.d(System.Drawing.Color.Black);
            if (this.BackColor != System.Drawing.Color.Empty)
            {
                dc.c(this.BackColor);
            }
            else
            {
                dc.c(oldBackColor);
            }
            dc.pq(CopyMode.q);
            paint.Invoke();
            dc.c = oldForeColor;
            if (this.BackColor != System.Drawing.Color.Empty)
            {
                dc.b = oldBackColor;
            }
            dc.f = oldMode;
        }
        else if (this.BackColor == System.Drawing.Color.Transparent)
        {
            // Mirrors the branch above with White and Black swapped. The second pass uses
            // ForeColor, or the saved value when ForeColor is Empty, together with Black and
            // CopyMode.q.
            System.Drawing.Color oldForeColor = dc.d(System.Drawing.Color.Black);
            System.Drawing.Color oldBackColor = dc.c(System.Drawing.Color.White);
            CopyMode oldMode = dc.pq(CopyMode.p);
            paint.Invoke();
            if (this.ForeColor != System.Drawing.Color.Empty)
            {
                dc.d(this.ForeColor);
            }
            else
            {
                dc.d(oldForeColor);
            }
            dc.c(System.Drawing.Color.Black);
            dc.pq(CopyMode.q);
            paint.Invoke();
            if (this.ForeColor != System.Drawing.Color.Empty)
            {
                dc.c = oldForeColor;
            }
            dc.b = oldBackColor;
            dc.f = oldMode;
        }
        else
        {
            // With neither colour Transparent, there is one pass that sets only the colours that
            // are not Empty and leaves the copy mode as it is.
            System.Drawing.Color oldForeColor = System.Drawing.Color.Empty;
            System.Drawing.Color oldBackColor = System.Drawing.Color.Empty;
            if (this.ForeColor != System.Drawing.Color.Empty)
            {
                oldForeColor = dc.d(this.ForeColor);
            }
            if (this.BackColor != System.Drawing.Color.Empty)
            {
                oldBackColor = dc.c(this.BackColor);
            }
            paint.Invoke();
            if (this.ForeColor != System.Drawing.Color.Empty)
            {
                dc.c = oldForeColor;
            }
            if (this.BackColor != System.Drawing.Color.Empty)
            {
                dc.b = oldBackColor;
            }
        }
    }

    /// <summary>
    /// The copy builds its own fj and bitmap in its constructor but shares the same pattern array
    /// reference, so in-place edits to that array reach both objects at their next rebuild.
    /// </summary>
    public override object Clone()
    {
        return new PatternBrush(this.pattern, this.foreColor, this.backColor);
    }

    /// <summary>
    /// Makes the same three-way choice as PaintWithColors, but draws bounds directly with dc.pv
    /// while fj is selected through dc.a. Whatever dc.a returned is handed back to dc.a afterwards.
    /// Both colours Transparent draws nothing.
    /// </summary>
    internal override void FillRectangleCore(DeviceContext dc, System.Drawing.Rectangle bounds)
    {
        if ((this.ForeColor != System.Drawing.Color.Transparent) || (this.BackColor != System.Drawing.Color.Transparent))
        {
            IntPtr oldBrush;
            System.Drawing.Color oldForeColor;
            System.Drawing.Color oldBackColor;
            if (this.ForeColor == System.Drawing.Color.Transparent)
            {
                oldBrush = dc.a(this.fj);
                oldForeColor = dc.d(System.Drawing.Color.White);
                oldBackColor = dc.c(System.Drawing.Color.Black);
                dc.pv(bounds, CopyMode.p);
                dc.d(System.Drawing.Color.Black);
                if (this.BackColor != System.Drawing.Color.Empty)
                {
                    dc.c(this.BackColor);
                }
                else
                {
                    dc.c(oldBackColor);
                }
                dc.pv(bounds, CopyMode.q);
                dc.c = oldForeColor;
                if (this.BackColor != System.Drawing.Color.Empty)
                {
                    dc.b = oldBackColor;
                }
                dc.a(oldBrush);
            }
            else
            {
                if (this.BackColor == System.Drawing.Color.Transparent)
                {
                    oldBrush = dc.a(this.fj);
                    oldForeColor = dc.d(System.Drawing.Color.Black);
                    oldBackColor = dc.c(System.Drawing.Color.White);
                    dc.pv(bounds, CopyMode.p);
                    if (this.ForeColor != System.Drawing.Color.Empty)
                    {
                        dc.d(this.ForeColor);
                    }
                    else
                    {
                        dc.d(oldForeColor);
                    }
                    dc.c(System.Drawing.Color.Black);
                    dc.pv(bounds, CopyMode.q);
                    if (this.ForeColor != System.Drawing.Color.Empty)
                    {
                        dc.c = oldForeColor;
                    }
                    dc.b = oldBackColor;
                    dc.a(oldBrush);
                }
                else
                {
                    oldForeColor = System.Drawing.Color.Empty;
                    oldBackColor = System.Drawing.Color.Empty;
                    if (this.ForeColor != System.Drawing.Color.Empty)
                    {
                        oldForeColor = dc.d(this.ForeColor);
                    }
                    if (this.BackColor != System.Drawing.Color.Empty)
                    {
                        oldBackColor = dc.c(this.BackColor);
                    }
                    oldBrush = dc.a(this.fj);
                    // The single pass uses CopyMode.m rather than the p/q pair of the Transparent
                    // branches.
                    dc.pv(bounds, CopyMode.m);
                    dc.a(oldBrush);
                    if (this.ForeColor != System.Drawing.Color.Empty)
                    {
                        dc.c = oldForeColor;
                    }
                    if (this.BackColor != System.Drawing.Color.Empty)
                    {
                        dc.b = oldBackColor;
                    }
                }
            }
        }
    }

    internal override void FillRectangle(DeviceContext dc, System.Drawing.Rectangle bounds)
    {
        // Wraps the ColorValue fill in the PaintWithColors callback, so it may run twice with
        // different dc colours and copy modes. The three overrides below follow the same scheme.
        this.PaintWithColors(dc, delegate { base.FillRectangle(dc, bounds); });
    }

    internal override void FillRectangleScaled(DeviceContext dc, System.Drawing.Rectangle bounds, float scaleX, float scaleY)
    {
        this.PaintWithColors(dc, delegate { base.FillRectangleScaled(dc, bounds, scaleX, scaleY); });
    }

    internal override void FillPolygon(DeviceContext dc, System.Drawing.Point[] points)
    {
        this.PaintWithColors(dc, delegate { base.FillPolygon(dc, points); });
    }

    internal override void FillRegion(DeviceContext dc, GdiRegion region)
    {
        this.PaintWithColors(dc, delegate { base.FillRegion(dc, region); });
    }

    /// <summary>
    /// Every get allocates a new array, so editing one returned table affects no other caller and
    /// no later get.
    /// </summary>
    public static byte[,] PatternLastRowBlank
    {
        get
        {
            return new byte[,] { { 0xff }, { 0xff }, { 0xff }, { 0xff }, { 0xff }, { 0xff }, { 0xff }, { 0 } };
        }
    }

    public static byte[,] PatternCornerSpiral
    {
        get
        {
            return new byte[,] { { 0x1f }, { 0x8f }, { 0xc7 }, { 0xe3 }, { 0xf1 }, { 0xf8 }, { 0x7c }, { 0x3e } };
        }
    }

    public static byte[,] PatternCornerSpiralReverse
    {
        get
        {
            return new byte[,] { { 0x1f }, { 0x3e }, { 0x7c }, { 0xf8 }, { 0xf1 }, { 0xe3 }, { 0xc7 }, { 0x8f } };
        }
    }

    public static byte[,] PatternGreyFill
    {
        get
        {
            return new byte[,] { { 0x77 }, { 0x77 }, { 0x77 }, { 0x77 }, { 0x77 }, { 0x77 }, { 0x77 }, { 0x77 } };
        }
    }

    public static byte[,] PatternHalfBlankColumns
    {
        get
        {
            return new byte[,] { { 0 }, { 0xff }, { 0xff }, { 0xff }, { 0 }, { 0xff }, { 0xff }, { 0xff } };
        }
    }

    public static byte[,] PatternVerticalStripes
    {
        get
        {
            return new byte[,] { { 0x55 }, { 0x55 }, { 0x55 }, { 0x55 }, { 0x55 }, { 0x55 }, { 0x55 }, { 0x55 } };
        }
    }

    /// <summary>
    /// Handing any of these getters' results to the Pattern setter always counts as a change,
    /// because a fresh array never equals the stored reference.
    /// </summary>
    public static byte[,] PatternCheckerColumns
    {
        get
        {
            return new byte[,] { { 0 }, { 0xff }, { 0 }, { 0xff }, { 0 }, { 0xff }, { 0 }, { 0xff } };
        }
    }

    public static byte[,] PatternQuarterGrey
    {
        get
        {
            return new byte[,] { { 0x33 }, { 0x33 }, { 0x33 }, { 0x33 }, { 0x33 }, { 0x33 }, { 0x33 }, { 0x33 } };
        }
    }

    public static byte[,] PatternPairedBars
    {
        get
        {
            return new byte[,] { { 0 }, { 0 }, { 0xff }, { 0xff }, { 0 }, { 0 }, { 0xff }, { 0xff } };
        }
    }

    public static byte[,] PatternWedgeTopLeft
    {
        get
        {
            return new byte[,] { { 0x77 }, { 0xbb }, { 0xdd }, { 0xee }, { 0xff }, { 0xff }, { 0xff }, { 0xff } };
        }
    }

    public static byte[,] PatternWedgeTopRight
    {
        get
        {
            return new byte[,] { { 0xee }, { 0xdd }, { 0xbb }, { 0x77 }, { 0xff }, { 0xff }, { 0xff }, { 0xff } };
        }
    }

    public static byte[,] PatternCornerDots
    {
        get
        {
            return new byte[,] { { 0x0f }, { 0xff }, { 0xff }, { 0xff }, { 0xf0 }, { 0xff }, { 0xff }, { 0xff } };
        }
    }

    public static byte[,] PatternNearlyBlank
    {
        get
        {
            return new byte[,] { { 0x7f }, { 0x7f }, { 0x7f }, { 0x7f }, { 0xf7 }, { 0xf7 }, { 0xf7 }, { 0xf7 } };
        }
    }

    public static byte[,] PatternScatteredDots
    {
        get
        {
            return new byte[,] { { 0x7f }, { 0xef }, { 0xfd }, { 0xbf }, { 0xfb }, { 0xdf }, { 0xfe }, { 0xf7 } };
        }
    }

    public static byte[,] PatternCurvedWeave
    {
        get
        {
            return new byte[,] { { 0x3f }, { 0x27 }, { 0xe4 }, { 0xfc }, { 0xcf }, { 0x4e }, { 0x72 }, { 0xf3 } };
        }
    }

    public static byte[,] PatternDenseBands
    {
        get
        {
            return new byte[,] { { 0x7b }, { 0xb7 }, { 0xcf }, { 0xfc }, { 0x7b }, { 0xb7 }, { 0xcf }, { 0xfc } };
        }
    }

    public static byte[,] PatternBandsAlt
    {
        get
        {
            return new byte[,] { { 0x6d }, { 0x9f }, { 0xff }, { 0xf3 }, { 0x6d }, { 0x9f }, { 0xff }, { 0xf3 } };
        }
    }

    public static byte[,] PatternBorderDiagonal
    {
        get
        {
            return new byte[,] { { 0x3f }, { 0x7f }, { 0xfe }, { 0xfd }, { 0xfb }, { 0xf3 }, { 0xed }, { 0xde } };
        }
    }

    public static byte[,] PatternColumnBands
    {
        get
        {
            return new byte[,] { { 0 }, { 0xf7 }, { 0xf7 }, { 0xf7 }, { 0 }, { 0x7f }, { 0x7f }, { 0x7f } };
        }
    }

    public static byte[,] PatternTrailingSlant
    {
        get
        {
            return new byte[,] { { 0x77 }, { 0xeb }, { 0xdd }, { 0xae }, { 0x77 }, { 0xab }, { 0xdd }, { 0xba } };
        }
    }

    public static byte[,] PatternQuarterBands
    {
        get
        {
            return new byte[,] { { 0x7f }, { 0x7f }, { 0x7f }, { 0x7f }, { 0x55 }, { 0x55 }, { 0x55 }, { 0x55 } };
        }
    }

    public static byte[,] PatternHalfCheckers
    {
        get
        {
            return new byte[,] { { 0xbf }, { 0x7f }, { 0xbf }, { 0xff }, { 0xf7 }, { 0xfb }, { 0xf7 }, { 0xff } };
        }
    }

    public static byte[,] PatternStepColumns
    {
        get
        {
            return new byte[,] { { 0x55 }, { 0xff }, { 0x7f }, { 0xff }, { 0x7f }, { 0xff }, { 0x7f }, { 0xff } };
        }
    }

    public static byte[,] PatternGridDots
    {
        get
        {
            return new byte[,] { { 0x7f }, { 0xff }, { 0xdd }, { 0xff }, { 0xf7 }, { 0xff }, { 0xdd }, { 0xff } };
        }
    }

    public static byte[,] PatternCircleOutline
    {
        get
        {
            return new byte[,] { { 0x7f }, { 0x7f }, { 0x7e }, { 0xbd }, { 0xdb }, { 0xe7 }, { 0x99 }, { 0xfe } };
        }
    }

    public static byte[,] PatternSparseSlashes
    {
        get
        {
            return new byte[,] { { 0 }, { 0x33 }, { 0 }, { 0xcc }, { 0 }, { 0x33 }, { 0 }, { 0xcc } };
        }
    }

    public static byte[,] PatternRoundedCorners
    {
        get
        {
            return new byte[,] { { 0x88 }, { 0x67 }, { 7 }, { 7 }, { 0x88 }, { 0x76 }, { 0x70 }, { 0x70 } };
        }
    }

    public static byte[,] PatternNearlySolid
    {
        get
        {
            return new byte[,] { { 0xfe }, { 0xfe }, { 0xfe }, { 0xfe }, { 0xfe }, { 0xfe }, { 0xfe }, { 0xfe } };
        }
    }

    public static byte[,] PatternTriplePixels
    {
        get
        {
            return new byte[,] { { 0 }, { 0x77 }, { 0x77 }, { 0x77 }, { 0 }, { 0x77 }, { 0x77 }, { 0x77 } };
        }
    }

    public static byte[,] PatternBlockPairs
    {
        get
        {
            return new byte[,] { { 0x33 }, { 0x33 }, { 0xcc }, { 0xcc }, { 0x33 }, { 0x33 }, { 0xcc }, { 0xcc } };
        }
    }

    public static byte[,] PatternNibbleBlocks
    {
        get
        {
            return new byte[,] { { 15 }, { 15 }, { 15 }, { 15 }, { 240 }, { 240 }, { 240 }, { 240 } };
        }
    }

    public static byte[,] PatternSoftDiamond
    {
        get
        {
            return new byte[,] { { 0x7f }, { 190 }, { 0xdd }, { 0xeb }, { 0xf7 }, { 0xeb }, { 0xdd }, { 190 } };
        }
    }

    public static byte[,] PatternHookCorner
    {
        get
        {
            return new byte[,] { { 0x7f }, { 0xe3 }, { 0x1c }, { 8 }, { 0x1c }, { 0x3e }, { 0x7f }, { 0xff } };
        }
    }

    /// <summary>
    /// Fallback read by CreateBrushHandle for a null or empty pattern. It is not stored into
    /// pattern, so Pattern still returns what was assigned.
    /// </summary>
    internal static byte[,] PatternSolidWhite
    {
        get
        {
            return new byte[,] { { 0xff }, { 0xff }, { 0xff }, { 0xff }, { 0xff }, { 0xff }, { 0xff }, { 0xff } };
        }
    }

    /// <summary>
    /// A different value triggers UpdateHandle even though CreateBrushHandle reads only pattern;
    /// the colour reaches the dc only while painting. Assigning an equal value skips the rebuild.
    /// </summary>
    public System.Drawing.Color BackColor
    {
        get
        {
            return this.backColor;
        }
        set
        {
            if (this.backColor != value)
            {
                this.backColor = value;
                this.UpdateHandle();
            }
        }
    }

    public System.Drawing.Color ForeColor
    {
        get
        {
            return this.foreColor;
        }
        set
        {
            if (this.foreColor != value)
            {
                this.foreColor = value;
                this.UpdateHandle();
            }
        }
    }

    /// <summary>
    /// The setter compares array references, so a new array with identical contents rebuilds the
    /// handle, while editing the current array in place does not.
    /// </summary>
    public byte[,] Pattern
    {
        get
        {
            return this.pattern;
        }
        set
        {
            if (this.pattern != value)
            {
                this.pattern = value;
                this.UpdateHandle();
            }
        }
    }

    /// <summary>
    /// Through Pattern or a constructor, this table reaches NativeMethods.cu with width 8 and
    /// height 8.
    /// </summary>
    public static byte[,] PatternDiagonalDown
    {
        get
        {
            return new byte[,] { { 0x7f }, { 0xbf }, { 0xdf }, { 0xef }, { 0xf7 }, { 0xfb }, { 0xfd }, { 0xfe } };
        }
    }

    public static byte[,] PatternDiagonalUp
    {
        get
        {
            return new byte[,] { { 0xfe }, { 0xfd }, { 0xfb }, { 0xf7 }, { 0xef }, { 0xdf }, { 0xbf }, { 0x7f } };
        }
    }

    public static byte[,] PatternSparseDots
    {
        get
        {
            return new byte[,] { { 0 }, { 0xf7 }, { 0xf7 }, { 0xf7 }, { 0xf7 }, { 0xf7 }, { 0xf7 }, { 0xf7 } };
        }
    }

    public static byte[,] PatternOutlineRing
    {
        get
        {
            return new byte[,] { { 0x3f }, { 0x3f }, { 0xde }, { 0xed }, { 0xf3 }, { 0xf3 }, { 0xed }, { 0xde } };
        }
    }

    /// <summary>
    /// Reads pass straight through to ColorValue, so this returns the handle UpdateHandle last
    /// assigned to fj.
    /// </summary>
    public override IntPtr fj
    {
        get
        {
            return base.fj;
        }
    }

    public static byte[,] PatternSingleDotGrid
    {
        get
        {
            return new byte[,] { { 0x7f }, { 0xff }, { 0xff }, { 0xff }, { 0xf7 }, { 0xff }, { 0xff }, { 0xff } };
        }
    }

    public static byte[,] PatternSparseDiagonal
    {
        get
        {
            return new byte[,] { { 0x7f }, { 0xff }, { 0xf7 }, { 0xff }, { 0x7f }, { 0xff }, { 0xf7 }, { 0xff } };
        }
    }

    public static byte[,] PatternLightTriangles
    {
        get
        {
            return new byte[,] { { 0x77 }, { 0xff }, { 0xdd }, { 0xff }, { 0x77 }, { 0xff }, { 0xdd }, { 0xff } };
        }
    }

    public static byte[,] PatternCheckerLines
    {
        get
        {
            return new byte[,] { { 0x77 }, { 0xdd }, { 0x77 }, { 0xdd }, { 0x77 }, { 0xdd }, { 0x77 }, { 0xdd } };
        }
    }

    public static byte[,] PatternDiamondMesh
    {
        get
        {
            return new byte[,] { { 0x77 }, { 170 }, { 0xdd }, { 170 }, { 0x77 }, { 170 }, { 0xdd }, { 170 } };
        }
    }

    public static byte[,] PatternFineWeave
    {
        get
        {
            return new byte[,] { { 0x55 }, { 0xab }, { 0x55 }, { 170 }, { 0x55 }, { 0xba }, { 0x55 }, { 170 } };
        }
    }

    public static byte[,] PatternCheckerboard
    {
        get
        {
            return new byte[,] { { 0x55 }, { 170 }, { 0x55 }, { 170 }, { 0x55 }, { 170 }, { 0x55 }, { 170 } };
        }
    }

    public static byte[,] PatternVerticalDashes
    {
        get
        {
            return new byte[,] { { 0x55 }, { 0x44 }, { 0x55 }, { 0x88 }, { 0x55 }, { 0x44 }, { 0x55 }, { 0x88 } };
        }
    }

    public static byte[,] PatternSparseDashes
    {
        get
        {
            return new byte[,] { { 0x11 }, { 0x44 }, { 0x11 }, { 0x44 }, { 0x11 }, { 0x44 }, { 0x11 }, { 0x44 } };
        }
    }

    public static byte[,] PatternSparseCross
    {
        get
        {
            return new byte[,] { { 0x11 }, { 0 }, { 0x44 }, { 0 }, { 0x11 }, { 0 }, { 0x44 }, { 0 } };
        }
    }

    /// <summary>
    /// Tables are copied into buffer in row order, so the first entry here becomes the first row
    /// handed to NativeMethods.cu.
    /// </summary>
    public static byte[,] PatternTinyDots
    {
        get
        {
            return new byte[,] { { 0x10 }, { 0 }, { 1 }, { 0 }, { 0x10 }, { 0 }, { 1 }, { 0 } };
        }
    }

    public static byte[,] PatternSingleCorners
    {
        get
        {
            return new byte[,] { { 0x10 }, { 0 }, { 0 }, { 0 }, { 1 }, { 0 }, { 0 }, { 0 } };
        }
    }

    public static byte[,] PatternRightSlant
    {
        get
        {
            return new byte[,] { { 0x77 }, { 0xbb }, { 0xdd }, { 0xee }, { 0x77 }, { 0xbb }, { 0xdd }, { 0xee } };
        }
    }

    public static byte[,] PatternLeftSlant
    {
        get
        {
            return new byte[,] { { 0x77 }, { 0xee }, { 0xdd }, { 0xbb }, { 0x77 }, { 0xee }, { 0xdd }, { 0xbb } };
        }
    }

    public static byte[,] PatternSmallWaves
    {
        get
        {
            return new byte[,] { { 0x33 }, { 0x99 }, { 0xcc }, { 0x66 }, { 0x33 }, { 0x99 }, { 0xcc }, { 0x66 } };
        }
    }

    public static byte[,] PatternSmallWavesReverse
    {
        get
        {
            return new byte[,] { { 0x33 }, { 0x66 }, { 0xcc }, { 0x99 }, { 0x33 }, { 0x66 }, { 0xcc }, { 0x99 } };
        }
    }

    /// <summary>
    /// Parameterless callback type for the closures that the four fill overrides pass to
    /// PaintWithColors.
    /// </summary>
    private delegate void PaintCallback();
}
