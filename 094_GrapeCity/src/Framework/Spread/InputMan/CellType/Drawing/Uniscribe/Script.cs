using System;
using System.Drawing;
using System.IO;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using System.Runtime.InteropServices;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe
{
    /// <summary>
    /// Provides several methods for script.
    /// </summary>
    internal static class Script
    {
        /// <summary>
        /// Gets a value indicating whether the script shaping is supported on this computer.
        /// </summary>
        /// <remarks>
        /// Script shaping is supported since Windows XP.
        /// </remarks>
        public static readonly bool IsSupported;

        /// <summary>
        /// This only checks that usp10.dll exists in the system directory; it does not load the
        /// library.
        /// </summary>
        static Script()
        {
            IsSupported = File.Exists(Environment.SystemDirectory + "\\usp10.dll");
        }

        /// <summary>
        /// Determines whether the specified string requires complex script processing.
        /// </summary>
        /// <param name="script">The source string.</param>
        /// <param name="option">Specifies information the function uses when it checks for script complexity.</param>
        public static bool IsComplex(string script, ComplexScriptOption option)
        {
            // A null string is treated as empty so that a valid string and length are always
            // passed to native code.
            if (script == null)
                script = string.Empty;

            Usp.Result result = Usp.ScriptIsComplex(
                script,
                script.Length,
                option);

            // Any result other than Ok, including failure codes, is reported as not complex.
            return result == Usp.Result.Ok;
        }

        /// <summary>
        /// Itemizes a given Unicode content string into individual, single-line runs for further processing.
        /// </summary>
        /// <param name="script">A pointer to Unicode content to itemize. This may be a string or array.</param>
        /// <param name="control"><see cref="Control"/>. It can be <c>null</c>.</param>
        /// <param name="state"><see cref="State"/>. It can be <c>null</c>.</param>
        /// <param name="items">Receives a pointer to an array that contains a list of itemized
        /// structures, with one <see cref="Item"/> per script run.</param>
        /// <param name="itemNumber">An integer value indicating the number of itemized results placed in the items array.</param>
        public static bool Itemize(
            string script,
            Control? control,
            State? state,
            out Item[] items,
            out int itemNumber)
        {
            // The first guess is 500 items. Each OutOfMemory result doubles the buffer: 500, then
            // 1000, then 2000, and so on.
            int maxItems = 500;
            int itemSize = Marshal.SizeOf(typeof(Item));
            IntPtr nativeItems = Marshal.AllocHGlobal((maxItems + 1) * itemSize);

            if (script == null)
                script = string.Empty;

            Usp.Result result = Usp.ScriptItemize(
                script,
                script.Length,
                maxItems,
                control,
                state,
                nativeItems,
                out itemNumber);
            // The loop runs until the result is no longer OutOfMemory; any other failure ends it
            // and produces null items.
            while (result == Usp.Result.OutOfMemory)
            {
                maxItems *= 2;
                // The old buffer is freed before the larger one is allocated, so only one native
                // block is held at any time.
                Marshal.FreeHGlobal(nativeItems);
                nativeItems = Marshal.AllocHGlobal((maxItems + 1) * itemSize);
                result = Usp.ScriptItemize(
                    script,
                    script.Length,
                    maxItems,
                    control,
                    state,
                    nativeItems,
                    out itemNumber);
            }

            if (result == Usp.Result.Ok)
            {
                // One extra item is copied beyond itemNumber because the native call writes a
                // closing item after the last run. That item marks where the final run ends.
                items = new Item[itemNumber + 1];
                for (int i = 0; i <= itemNumber; ++i)
                {
                    items[i] = (Item)Marshal.PtrToStructure(
                        new IntPtr(nativeItems.ToInt64() + (i * itemSize)),
                        typeof(Item));
                }
            }
            else
                items = null;

            // The buffer is freed on both the success path and the failure path, after the items
            // have been copied out.
            Marshal.FreeHGlobal(nativeItems);

            return result == Usp.Result.Ok;
        }

        /// <summary>
        /// Converts a run of characters to the appropriate selection of glyphs, given the
        /// script and language information from <see cref="Itemize"/>.
        /// </summary>
        public static bool Shape(
            IDeviceContext deviceContext,
            ScripCache scriptCache,
            string run,
            ref Analysis analysis,
            ref ushort[] glyphs,
            ref ushort[] logicClusters,
            ref VisualAttribute[] visualAttributes,
            out int glyphNumber)
        {
            IntPtr dc = deviceContext.GetHdc();
            // Arrays passed in by the caller are reused as they are, and their length is taken as
            // the capacity.
            int itemCount = glyphs == null ? 0 : glyphs.Length;

            if (itemCount == 0)
            {
                // When no arrays are given, the capacity is the run length, with a minimum of 1,
                // so an empty run still gets buffers of length 1.
                itemCount = (run == null || run.Length == 0 ? 1 : run.Length);
                glyphs = new ushort[itemCount];
                logicClusters = new ushort[itemCount];
                visualAttributes = new VisualAttribute[itemCount];
            }

            if (run == null)
                run = string.Empty;

            Usp.Result result = Usp.ScriptShape(
                dc,
                ref scriptCache.Buffer,
                run,
                run.Length,
                itemCount,
                ref analysis,
                glyphs,
                logicClusters,
                visualAttributes,
                out glyphNumber);
            // Each retry doubles the capacity and replaces all three arrays, so the caller's ref
            // arrays come back resized.
            while (result == Usp.Result.OutOfMemory)
            {
                itemCount *= 2;
                glyphs = new ushort[itemCount];
                logicClusters = new ushort[itemCount];
                visualAttributes = new VisualAttribute[itemCount];
                result = Usp.ScriptShape(
                    dc,
                    ref scriptCache.Buffer,
                    run,
                    run.Length,
                    itemCount,
                    ref analysis,
                    glyphs,
                    logicClusters,
                    visualAttributes,
                    out glyphNumber);
            }

            // The device context is released only after the last shaping attempt; an exception
            // between GetHdc and this line would leave it held.
            deviceContext.ReleaseHdc();

            return result == Usp.Result.Ok;
        }

        /// <summary>
        /// Provides language-specific information that aids the calculations of proper
        /// caret placement and word wrapping for the provided Item structure.
        /// </summary>
        public static bool Break(string run, ref Analysis analysis, out LogicalAttribute[] logicalAttributes)
        {
            if (run == null)
                run = string.Empty;

            // One attribute is produced per character of the run; a null run gives an empty array.
            logicalAttributes = new LogicalAttribute[run.Length];
            Usp.Result result = Usp.ScriptBreak(
                run,
                run.Length,
                ref analysis,
                logicalAttributes);

            return result == Usp.Result.Ok;
        }

        /// <summary>
        /// Given embedding levels for each run, performs mirroring and reordering.
        /// </summary>
        public static bool Layout(int runNumber, byte[] runLevels, int[] visualToLogical, int[] logicalToVisual)
        {
            Usp.Result result = Usp.ScriptLayout(
                runNumber,
                runLevels,
                visualToLogical,
                logicalToVisual);

            return result == Usp.Result.Ok;
        }

        /// <summary>
        /// Computes glyph advances, offsets and the ABC width of the run. The device context is
        /// held only for the length of the native call.
        /// </summary>
        public static bool Place(IDeviceContext deviceContext, ScripCache scriptCache, int glyphNumber, ushort[] glyphs, VisualAttribute[] visualAttribute, ref Analysis analysis, int[] advance, Goffset[] goffset, out ABC abc)
        {
            IntPtr dc = deviceContext.GetHdc();
            Usp.Result result = Usp.ScriptPlace(
                dc,
                ref scriptCache.Buffer,
                glyphs,
                glyphNumber,
                visualAttribute,
                ref analysis,
                advance,
                goffset,
                out abc);

            deviceContext.ReleaseHdc();

            return result == Usp.Result.Ok;
        }

        /// <summary>
        /// Renders a run of glyphs with clipping, justification, and rotation support.
        /// </summary>
        public static bool ScriptOut(
            IDeviceContext deviceContext,
            ScripCache scriptCache,
            int x,
            int y,
            uint options,
            Rectangle rectangle,
            ref Analysis analysis,
            int glyphNumber,
            ushort[] glyphs,
            int[] advance,
            int[] justify,
            Goffset goffset)
        {
            IntPtr dc = deviceContext.GetHdc();
            // No string is passed here (a null pointer and 0 are given), so only the glyphs are
            // drawn. The glyph count is taken from glyphNumber, not from the array length.
            Usp.Result result = Usp.ScriptTextOut(
                dc,
                ref scriptCache.Buffer,
                x,
                y,
                options,
                ref rectangle,
                ref analysis,
                IntPtr.Zero,
                0,
                glyphs,
                glyphNumber,
                advance,
                justify,
                ref goffset);

            deviceContext.ReleaseHdc();

            return result == Usp.Result.Ok;
        }

        /// <summary>
        /// Retrieves the width of a glyph if the selected font was a TrueType font.
        /// </summary>
        public static bool GetGlyphABCWidth(IDeviceContext deviceContext, ScripCache scriptCache, ushort glyph, ref ABC abc)
        {
            IntPtr dc = deviceContext.GetHdc();
            Usp.Result result = Usp.ScriptGetGlyphABCWidth(dc, scriptCache.Buffer, glyph, ref abc);
            deviceContext.ReleaseHdc();

            return result == Usp.Result.Ok;
        }

        /// <summary>
        /// Reads the font height through the shared cache while the device context is held.
        /// </summary>
        public static bool CacheGetHeight(IDeviceContext deviceContext, ScripCache scriptCache, out int fontHeight)
        {
            IntPtr dc = deviceContext.GetHdc();
            Usp.Result result = Usp.ScriptCacheGetHeight(dc, scriptCache.Buffer, out fontHeight);
            deviceContext.ReleaseHdc();

            return result == Usp.Result.Ok;
        }

        /// <summary>
        /// Maps glyph advances back to per-character widths for a run whose glyphs were already
        /// placed.
        /// </summary>
        public static bool GetLogicalWidths(
            ref Analysis analysis,
            int runLength,
            int glyphNumber,
            int[] advance,
            ushort[] logicalClusters,
            VisualAttribute[] visualAttributes,
            int[] logicalWidths)
        {
            return Usp.ScriptGetLogicalWidths(ref analysis,
                runLength,
                glyphNumber,
                advance,
                logicalClusters,
                visualAttributes,
                logicalWidths) == Usp.Result.Ok;
        }
    }
}
