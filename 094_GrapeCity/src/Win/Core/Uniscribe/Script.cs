/*
 * Thin wrappers over the Uniscribe itemize, shape, break, layout, place and output calls that turn
 * a native status into a bool and manage the buffers and device-context handles around each call.
 * A caller itemizes a string into runs, shapes each run into glyphs, then places and draws them,
 * passing the same ScripCache so the native cache can be reused. Itemize and Shape retry with
 * doubled buffers while the call reports OutOfMemory; the other methods make one call.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using GrapeCity.Win.Platform;

namespace GrapeCity.Win.Core.Uniscribe
{
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static class Script
    {
        public static readonly bool IsSupported;

        static Script()
        {
            // Checked once, at type initialization, by looking for usp10.dll in the system
            // directory; none of the other methods here consult it.
            IsSupported = File.Exists(Environment.SystemDirectory + "\\usp10.dll");
        }

        public static bool IsComplex(string script, ComplexScriptOption option)
        {
            script = script ?? string.Empty;
            // Null input is treated as empty, and any status other than Ok reads as not complex.
            return Usp.ScriptIsComplex(script, script.Length, option) == Usp.Result.Ok;
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        public static bool Itemize(string script, Control? control, State? state, out Item[] items, out int itemNumber)
        {
            var MaxItem = 500;
            var size = Marshal.SizeOf(typeof(Item));
            // Room for MaxItem + 1 entries, because the result is copied as itemNumber + 1 items,
            // including the entry after the last run.
            var items_ = Marshal.AllocHGlobal((MaxItem + 1) * size);
            script = script ?? string.Empty;
            var status = Usp.ScriptItemize(script, script.Length, MaxItem, control, state, items_, out itemNumber);

            // Each OutOfMemory doubles the capacity, 500 then 1000 then 2000, reallocating the
            // native buffer and itemizing again from the start.
            while (status == Usp.Result.OutOfMemory)
            {
                MaxItem *= 2;
                Marshal.FreeHGlobal(items_);
                items_ = Marshal.AllocHGlobal((MaxItem + 1) * size);
                status = Usp.ScriptItemize(script, script.Length, MaxItem, control, state, items_, out itemNumber);
            }

            if (status == Usp.Result.Ok)
            {
                // Three runs give itemNumber 3 and an array of 4 items; on any other status, items
                // is null.
                items = new Item[itemNumber + 1];
                for (var i = 0; i <= itemNumber; ++i)
                {
                    items[i] = (Item)Marshal.PtrToStructure(items_ + (i * size), typeof(Item));
                }
            }
            else
            {
                items = null;
            }

            Marshal.FreeHGlobal(items_);

            return status == Usp.Result.Ok;
        }

        public static bool Shape(System.Drawing.IDeviceContext deviceContext, ScripCache scriptCache, string run, ref Analysis analysis, ref ushort[] glyphs, ref ushort[] logicClusters, ref VisualAttribute[] visualAttributes, out int glyphNumber)
        {
            var hdc = deviceContext.GetHdc();

            // Arrays passed in with entries are reused at their current length; a null or empty
            // glyphs array causes all three arrays to be sized to the run length, at least 1, so a
            // 3-character run gets 3 slots each.
            var glyphMax = glyphs == null ? 0 : glyphs.Length;
            if (glyphMax == 0)
            {
                // normalize the array size
                glyphMax = string.IsNullOrEmpty(run) ? 1 : run.Length;
                glyphs = new ushort[glyphMax];
                logicClusters = new ushort[glyphMax];
                visualAttributes = new VisualAttribute[glyphMax];
            }

            // Normalized only after sizing, so a null run leads to arrays of 1 and a call with
            // length 0.
            run = run ?? string.Empty;
            var status = Usp.ScriptShape(hdc, ref scriptCache.Buffer, run, run.Length, glyphMax, ref analysis, glyphs, logicClusters, visualAttributes, out glyphNumber);
            while (status == Usp.Result.OutOfMemory)
            {
                // Growth replaces all three arrays with fresh doubled ones, 3 to 6 in the example
                // above, so earlier contents are discarded; glyphNumber, not the array length,
                // tells how many entries are valid.
                glyphMax *= 2;
                glyphs = new ushort[glyphMax];
                logicClusters = new ushort[glyphMax];
                visualAttributes = new VisualAttribute[glyphMax];
                status = Usp.ScriptShape(hdc, ref scriptCache.Buffer, run, run.Length, glyphMax, ref analysis, glyphs, logicClusters, visualAttributes, out glyphNumber);
            }
            deviceContext.ReleaseHdc();

            return status == Usp.Result.Ok;
        }

        public static bool Break(string run, ref Analysis analysis, out LogicalAttribute[] logicalAttributes)
        {
            run = run ?? string.Empty;
            // One attribute per UTF-16 code unit of the run.
            logicalAttributes = new LogicalAttribute[run.Length];
            return Usp.ScriptBreak(run, run.Length, ref analysis, logicalAttributes) == Usp.Result.Ok;
        }

        public static bool Layout(int runNumber, byte[] runLevels, int[] visualToLogical, int[] logicalToVisual)
        {
            return Usp.ScriptLayout(runNumber, runLevels, visualToLogical, logicalToVisual) == Usp.Result.Ok;
        }

        public static bool Place(System.Drawing.IDeviceContext deviceContext, ScripCache scriptCache, int glyphNumber, ushort[] glyphs, VisualAttribute[] visualAttribute, ref Analysis analysis, int[] advance, Goffset[] goffset, out ABC abc)
        {
            var hdc = deviceContext.GetHdc();
            // The native call writes advance and goffset for glyphNumber glyphs.
            var status = Usp.ScriptPlace(hdc, ref scriptCache.Buffer, glyphs, glyphNumber, visualAttribute, ref analysis, advance, goffset, out abc);
            deviceContext.ReleaseHdc();
            return status == Usp.Result.Ok;
        }

        public static bool ScriptOut(System.Drawing.IDeviceContext deviceContext, ScripCache scriptCache, int x, int y, uint options,
            Rectangle rectangle, ref Analysis analysis, int glyphNumber, ushort[] glyphs, int[] advance, int[] justify, Goffset goffset)
        {
            var hdc = deviceContext.GetHdc();
            // The glyph count passed is glyphNumber, not glyphs.Length.
            var status = Usp.ScriptTextOut(hdc, ref scriptCache.Buffer, x, y, options, ref rectangle, ref analysis,
                IntPtr.Zero, 0, glyphs, glyphNumber, advance, justify, ref goffset);

            deviceContext.ReleaseHdc();
            return status == Usp.Result.Ok;
        }

        public static bool GetGlyphABCWidth(System.Drawing.IDeviceContext deviceContext, ScripCache scriptCache, ushort glyph, ref ABC abc)
        {
            var hdc = deviceContext.GetHdc();
            // Unlike Shape and Place, this passes the cache handle by value, so the call cannot
            // fill an empty cache field.
            var status = Usp.ScriptGetGlyphABCWidth(hdc, scriptCache.Buffer, glyph, ref abc);
            deviceContext.ReleaseHdc();
            return status == Usp.Result.Ok;
        }

        public static bool CacheGetHeight(System.Drawing.IDeviceContext deviceContext, ScripCache scriptCache, out int fontHeight)
        {
            var hdc = deviceContext.GetHdc();
            var status = Usp.ScriptCacheGetHeight(hdc, scriptCache.Buffer, out fontHeight);
            deviceContext.ReleaseHdc();
            return status == Usp.Result.Ok;
        }

        public static bool GetLogicalWidths(ref Analysis analysis, int runLength, int glyphNumber,
            int[] advance, ushort[] logicalClusters, VisualAttribute[] visualAttributes, int[] logicalWidths)
        {
            return Usp.ScriptGetLogicalWidths(ref analysis, runLength, glyphNumber, advance, logicalClusters, visualAttributes, logicalWidths) == Usp.Result.Ok;
        }
    }
}
