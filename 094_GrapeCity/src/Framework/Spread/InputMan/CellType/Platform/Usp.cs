/*
 * Declares managed entry points into the Uniscribe library in usp10.dll. They split text into
 * script runs, shape runs into glyphs, place, justify and draw those glyphs, and map between
 * character positions and x offsets. The low-level calls follow an order: ScriptItemize produces
 * runs, ScriptShape turns each run into glyphs, ScriptPlace gives their advances and offsets, and
 * ScriptTextOut draws them. The script cache that ScriptShape and ScriptPlace share must be
 * released through ScriptFreeCache. The ScriptString calls do the same work behind one analysis
 * handle, made by ScriptStringAnalyse and released by ScriptStringFree. Two managed wrappers turn
 * nullable Control and State values into the matching native overload.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Platform
{
#pragma warning disable 1591

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static class Usp
    {
        #region Enumerations
        /// <summary>
        /// Mirrors the HRESULT each native call returns. Every extern here uses PreserveSig, so a
        /// failure comes back as one of these values instead of a thrown exception, and codes not
        /// named here still arrive as their raw numeric value.
        /// </summary>
        internal enum Result
        {
            Ok = 0,
            /// <summary>
            /// A success code distinct from Ok. ScriptIsComplex, for example, answers Ok for text
            /// that needs complex handling and False for text that does not, so callers must
            /// compare against Ok rather than merely test for success.
            /// </summary>
            False = 1,

            /// <summary>
            /// Each failure value is a Win32 error code folded into the 0x80070000 range; for
            /// example, 0x80070000 | 87 gives 0x80070057. The unchecked cast is needed because that
            /// number exceeds int.MaxValue and becomes negative as an int.
            /// </summary>
            OutOfMemory = unchecked((int)0x80070000 | 14),
            InvalidHandle = unchecked((int)0x80070000 | 6),
            ArgumentsInvalid = unchecked((int)0x80070000 | 87),
        }

        internal enum CMapFlags
        {
            /// <summary>
            /// Flag for the flags argument of ScriptGetCMap; 0 can be passed for no flags, since
            /// the enum reaches native code as its plain integer value.
            /// </summary>
            SGCM_RTL = 1,
        }
        #endregion Enumerations

        /// <summary>
        /// Option bits for the options argument of ScriptTextOut and uOptions of ScriptStringOut.
        /// They combine by OR, so 0x0002 | 0x0004 gives 0x0006 to fill the background and clip to
        /// the rectangle.
        /// </summary>
        public const int ETO_OPAQUE = 0x0002;
        public const int ETO_CLIPPED = 0x0004;

        #region Methods

        #region USP
        #region Itemization (4)

        /// <summary>
        /// Picks one of four native overloads according to which of control and state hold values,
        /// so callers can omit either structure without building pointers themselves. Each present
        /// value is copied into a local and passed by reference; anything the native side writes
        /// back into those structures stays in the local and never reaches the caller. items must
        /// point to unmanaged memory the caller allocated with room for maxItemCount items, and
        /// itemCount receives how many runs were produced.
        /// </summary>
        public static Result ScriptItemize(
            string text,
            int stringLength,
            int maxItemCount,
            Control? control,
            State? state,
            IntPtr items,
            out int itemCount)
        {
            if (control != null && state != null)
            {
                var c = control.Value;
                var s = state.Value;
                // The caller's stringLength is passed through, so only that many characters of the
                // text are itemized.
                return Usp.ScriptItemize(text, stringLength, maxItemCount, ref c, ref s, items, out itemCount);
            }
            // For example, with control set and state null, the branch above is skipped and this
            // one passes IntPtr.Zero, so the native side receives a null pointer for the state.
            if (control != null)
            {
                var c = control.Value;
                return Usp.ScriptItemize(text, stringLength, maxItemCount, ref c, IntPtr.Zero, items, out itemCount);
            }
            if (state != null)
            {
                var s = state.Value;
                return Usp.ScriptItemize(text, stringLength, maxItemCount, IntPtr.Zero, ref s, items, out itemCount);
            }
            // Neither value present: both arguments go down as null pointers, so the native call
            // gets no control or state structure at all.
            return Usp.ScriptItemize(text, stringLength, maxItemCount, IntPtr.Zero, IntPtr.Zero, items, out itemCount);
        }

        /// <summary>
        /// CharSet.Unicode makes the string overloads marshal text as UTF-16, and PreserveSig
        /// returns the native HRESULT as a Result. These overloads differ only in whether control
        /// and state go as a structure by reference or as a raw pointer, which is how IntPtr.Zero
        /// can mean an absent structure; the wrapper above chooses among them.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptItemize(
            string uString,
            int stringLength,
            int maxItemCount,
            IntPtr control,
            IntPtr state,
            IntPtr items,
            out int itemCount);

        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptItemize(
            string uString,
            int stringLength,
            int maxItemCount,
            ref Control control,
            IntPtr state,
            IntPtr items,
            out int itemCount);

        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptItemize(
            string uString,
            int stringLength,
            int maxItemCount,
            IntPtr control,
            ref State state,
            IntPtr items,
            out int itemCount);

        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptItemize(
            string uString,
            int stringLength,
            int maxItemCount,
            ref Control control,
            ref State state,
            IntPtr items,
            out int itemCount);

        /// <summary>
        /// Variant for text already in unmanaged memory that writes runs into a managed Item array.
        /// [In, Out] makes the marshaller copy the native results back into items, which must hold
        /// at least maxItemCount entries; both structures are required in this form.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptItemize(
            IntPtr uString,
            int stringLength,
            int maxItemCount,
            ref Control control,            
            ref State state,
            [In, Out]Item[] items,
            out int itemCount);

        #endregion
        #region Shaping, Text layout, Text display (3)

        /// <summary>
        /// Converts one run into glyph indices using the font selected into hdc and the run's
        /// Analysis from itemizing. glyphs and visualAttribute need room for maxGlyphCount entries
        /// and logicClusters for runLength entries, and glyphCount reports how many glyphs were
        /// written. scriptCache goes by reference so the native side can create and store a cache
        /// handle, which the caller keeps for later calls on the same font and releases with
        /// ScriptFreeCache. Arrays of ushort are pinned during the call, so native writes reach
        /// them without [In, Out].
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptShape(
            IntPtr hdc,
            ref IntPtr scriptCache,
            string run,
            int runLength,
            int maxGlyphCount,
            ref Analysis analysis,
            ushort[] glyphs,
            ushort[] logicClusters,
            [In, Out]VisualAttribute[] visualAttribute,
            out int glyphCount);

        /// <summary>
        /// Same as the overload above, for a run held in unmanaged memory at run.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptShape(
            IntPtr hdc,
            ref IntPtr scriptCache,
            IntPtr run,
            int runLength,
            int maxGlyphCount,
            ref Analysis analysis,
            ushort[] glyphs,
            ushort[] logicClusters,
            [In, Out]VisualAttribute[] visualAttribute,
            out int glyphCount);


        /// <summary>
        /// Computes break and caret properties for each character of a run, writing one
        /// LogicalAttribute per character into logicalAttribute, which must hold runCount entries;
        /// analysis is the run's entry from itemizing.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptBreak(
            string run,
            int runCount,
            ref Analysis analysis,
            [In, Out]LogicalAttribute[] logicalAttribute);

        /// <summary>
        /// Pointer form of ScriptBreak; [In] on analysis tells the marshaller the structure is only
        /// read, so nothing is copied back into it.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptBreak(
            IntPtr run,
            int runCount,
            [In]ref Analysis analysis,
            [In, Out]LogicalAttribute[] logicalAttribute);

        /// <summary>
        /// Tests whether the first stringLength characters need complex script handling, answering
        /// Result.Ok for yes and Result.False for no; option widens what counts as complex.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptIsComplex(
            string aString,
            int stringLength,
            ComplexScriptOption option);

        /// <summary>
        /// Releases a cache created through ScriptShape or ScriptPlace; passing it by reference
        /// lets the native side clear the caller's handle so it is not released twice.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptFreeCache(
            ref IntPtr scriptCache);

        /// <summary>
        /// Turns the embedding levels of runNumber runs into display order: runLevels gives one
        /// level per run, and the two int arrays each receive runNumber entries mapping visual
        /// positions to logical ones and back. For example, levels {0, 1, 1} reverse the two
        /// right-to-left runs, giving visualToLogical {0, 2, 1}.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptLayout(
            int runNumber,
            byte[] runLevels,
            int[] visualToLogical,
            int[] logicalToVisual);

        /// <summary>
        /// Computes advance widths and offsets for the glyphs ScriptShape produced, taking the same
        /// cache, glyph array and visual attributes. advance receives one width per glyph, goffset
        /// one offset per glyph, and abc the combined widths of the whole run. It runs after
        /// ScriptShape and before ScriptTextOut, which draws with these results.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptPlace(
            IntPtr hdc,
            ref IntPtr scriptCache,
            ushort[] glyphs,
            int glyphCount,
            VisualAttribute[] visualAttribute,
            ref Analysis analysis,
            int[] advance,
            [In, Out]Goffset[] goffset,
            out ABC abc);

        /// <summary>
        /// Draws shaped and placed glyphs at x, y; options takes the ETO_ bits above and rectangle
        /// is the area they act on. reserved and reservedCount take IntPtr.Zero and 0, and justify,
        /// when supplied, carries widths from ScriptJustify that replace advance for drawing.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptTextOut(
            IntPtr hdc,
            ref IntPtr scriptCache,
            int x,
            int y,
            uint options,
            ref Rectangle rectangle,
            ref Analysis analysis,
            IntPtr reserved,
            int reservedCount,
            ushort[] glyphs,
            int glyphsCount,
            int[] advance,
            int[] justify,
            ref Goffset goffset);

        /// <summary>
        /// Spreads a run's glyph advances to fill desiredWdith and writes the adjusted width of
        /// each of the glyphs entries into justify, which then goes to ScriptTextOut; minKashida
        /// sets the smallest kashida width worth inserting in Arabic text.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptJustify(
            ref Analysis analysis,
            int[] advance,
            int glyphs,
            int desiredWdith,
            int minKashida,
            int[] justify);
        #endregion
        #region Logical-physical glyph (4)

        /// <summary>
        /// Maps a character position to an x offset inside a run, using the cluster, attribute and
        /// advance arrays from ScriptShape and ScriptPlace; trailing picks the character's trailing
        /// edge over its leading edge. In left-to-right text the trailing edge of character 2 lies
        /// at the leading edge of character 3, so both calls give the same x.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptCPtoX(
            int charPosition,
            bool trailing,
            int cChars,
            int glyphsCount,
            ushort[] logicalCluster,
            VisualAttribute[] visualAttribute,
            int[] advance,
            ref Analysis analysis,
            out int x);

        /// <summary>
        /// Inverse of ScriptCPtoX: finds the character under x and sets trailing when x lies nearer
        /// that character's trailing edge, so a caret placed there belongs after it.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptXtoCP(
            int x,
            int cChars,
            int glyphsCount,
            ushort[] logicalCluster,
            VisualAttribute[] visualAttribute,
            int[] advance,
            ref Analysis analysis,
            out int charPosition,
            out bool trailing);

        /// <summary>
        /// Converts per-glyph advances into one width per character in dx, which needs cChars
        /// entries; characters that share a cluster divide that cluster's width among them.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptGetLogicalWidths(
            ref Analysis analysis,
            int cChars,
            int glyphCount,
            int[] advance,
            ushort[] logicalCluster,
            VisualAttribute[] visualAttribute,
            int[] dx);

        #endregion
        #region Digit Substitution (1)(2)

        /// <summary>
        /// Reverse of ScriptGetLogicalWidths: takes desired per-character widths in dx, produces
        /// per-glyph widths in justify and updates abc to the new run total, so text can be laid
        /// out to widths the caller dictates.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptApplyLogicalWidth(
            int[] dx,
            int chars,
            int glyphCount,
            ushort[] logicalCluster,
            VisualAttribute[] visualAttribute,
            int[] advance,
            ref Analysis analysis,
            ref ABC abc,
            int[] justify);

        /// <summary>
        /// Reads a locale's digit settings into digitSubstitute; the result feeds
        /// ScriptApplyDigitSubstitution, which turns it into the Control and State that itemizing
        /// needs.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptRecordDigitSubstitution(
            int Locale,
            out DigitSubstitute digitSubstitute);

        /// <summary>
        /// Fills fresh Control and State values from digitSubstitute; these can go straight to the
        /// ScriptItemize or ScriptStringAnalyse wrappers as non-null arguments.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptApplyDigitSubstitution(
            ref DigitSubstitute digitSubstitute,
            out Control control,
            out State state);

        #endregion

        #region Glyph rendering (3)

        /// <summary>
        /// Maps characters directly to glyph indices through the font's character map, without any
        /// shaping, writing one glyph per character into glyphs, which needs stringLength entries.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptGetCMap(
            IntPtr hdc,
            IntPtr scriptCache,
            IntPtr unicodeString,
            int stringLength,
            CMapFlags flags,
            ushort[] glyphs);

        /// <summary>
        /// Measures one glyph; the result lands in abc, which is passed by reference.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptGetGlyphABCWidth(
            IntPtr hdc,
            IntPtr scriptCache,
            ushort glyph,
            ref ABC abc);

        #endregion
        #region Fonts and Scripts (3)

        /// <summary>
        /// Reports the table of script properties and its length in numberOfScripts.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptGetProperties(
            out Properties[] scriptPropertiesArray,
            out int numberOfScripts);

        /// <summary>
        /// Reads the properties of the font selected into hdc, or of the font held by the cache,
        /// into scriptFontProperties.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptGetFontProperties(
            IntPtr hdc,
            IntPtr scriptCache,
            out FontProperties scriptFontProperties);

        /// <summary>
        /// Gives the font height known to the cache in fontHeight.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptCacheGetHeight(
            IntPtr hdc,
            IntPtr scriptCache,
            out int fontHeight);

        #endregion
        #endregion

        #region Simple Uniscribe
        #region ScriptString*

        /// <summary>
        /// Uses the same dispatch as the ScriptItemize wrapper: which of control and state hold
        /// values picks one of four native overloads, and present values are copied into locals
        /// whose changes are not returned. On success, pssa holds an analysis handle that every
        /// other ScriptString call takes and that ScriptStringFree must release. pTabdef goes by
        /// reference in every branch.
        /// </summary>
        public static Result ScriptStringAnalyse(
            IntPtr hdc,
            string pString,
            int cString,
            int cGlyphs,
            int iCharset,
            TextAnalyseFlags dwFlags,
            int iReqWidth,
            Control? control,
            State? state,
            int[] piDx,
            ref Tab pTabdef,
            byte[] pbInClass,
            ref IntPtr pssa)
        {
            // For example, with control set and state null, this test fails and the next branch
            // passes IntPtr.Zero for the state.
            if (control != null && state != null)
            {
                var c = control.Value;
                var s = state.Value;
                return Usp.ScriptStringAnalyse(hdc, pString, cString, cGlyphs, iCharset, dwFlags, iReqWidth, ref c, ref s, piDx, ref pTabdef, pbInClass, ref pssa);
            }
            if (control != null)
            {
                var c = control.Value;
                return Usp.ScriptStringAnalyse(hdc, pString, cString, cGlyphs, iCharset, dwFlags, iReqWidth, ref c, IntPtr.Zero, piDx, ref pTabdef, pbInClass, ref pssa);
            }
            if (state != null)
            {
                var s = state.Value;
                return Usp.ScriptStringAnalyse(hdc, pString, cString, cGlyphs, iCharset, dwFlags, iReqWidth, IntPtr.Zero, ref s, piDx, ref pTabdef, pbInClass, ref pssa);
            }
            return Usp.ScriptStringAnalyse(hdc, pString, cString, cGlyphs, iCharset, dwFlags, iReqWidth, IntPtr.Zero, IntPtr.Zero, piDx, ref pTabdef, pbInClass, ref pssa);
        }

        /// <summary>
        /// These overloads differ only in how psControl and psState are sent, by reference or as a
        /// pointer that may be IntPtr.Zero; cString is the character count and cGlyphs the size of
        /// the glyph buffer the native side works with.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptStringAnalyse(
            IntPtr hdc,
            string pString,
            int cString,
            int cGlyphs,
            int iCharset,
            TextAnalyseFlags dwFlags,
            int iReqWidth,
            ref Control psControl,
            ref State psState,
            int[] piDx,
            ref Tab pTabdef,
            byte[] pbInClass,
            ref IntPtr pssa);

        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptStringAnalyse(
            IntPtr hdc,
            string pString,
            int cString,
            int cGlyphs,
            int iCharset,
            TextAnalyseFlags dwFlags,
            int iReqWidth,
            IntPtr psControl,
            ref State psState,
            int[] piDx,
            ref Tab pTabdef,
            byte[] pbInClass,
            ref IntPtr pssa);

        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptStringAnalyse(
            IntPtr hdc,
            string pString,
            int cString,
            int cGlyphs,
            int iCharset,
            TextAnalyseFlags dwFlags,
            int iReqWidth,
            ref Control psControl,
            IntPtr psState,
            int[] piDx,
            ref Tab pTabdef,
            byte[] pbInClass,
            ref IntPtr pssa);


        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptStringAnalyse(
                    IntPtr hdc,
                    string pString,
                    int cString,
                    int cGlyphs,
                    int iCharset,
                    TextAnalyseFlags dwFlags,
                    int iReqWidth,
                    IntPtr psControl,
                    IntPtr psState,
                    int[] piDx,
                    ref Tab pTabdef,
                    byte[] pbInClass,
                    ref IntPtr pssa);

        /// <summary>
        /// Gives the x offset of character icp in an analysed string, measuring its trailing edge
        /// when fTrailing is true.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptStringCPtoX(
            IntPtr ssa,
            int icp,
            bool fTrailing,
            out int pX);

        /// <summary>
        /// Finds the character at x in an analysed string; piTrailing is an int here, where 0 means
        /// the leading edge.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptStringXtoCP(
            IntPtr ssa,
            int iX,
            out int piCh,
            out int piTrailing);

        /// <summary>
        /// Returns a pointer into memory owned by the analysis, not a copy. It stays readable only
        /// until ScriptStringFree and must be read through Marshal; this one points at the count of
        /// output characters.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern IntPtr ScriptString_pcOutChars(
            IntPtr ssa);

        /// <summary>
        /// Points at one logical attribute per output character, in memory owned by the analysis,
        /// valid until ScriptStringFree.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern IntPtr ScriptString_pLogAttr(
            IntPtr ssa);

        /// <summary>
        /// Points at the laid-out size of the analysed string, in memory owned by the analysis.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern IntPtr ScriptString_pSize(
            IntPtr ssa);

        /// <summary>
        /// Releases the analysis, and the reference lets the native side clear the caller's handle;
        /// pointers from the ScriptString_p calls above are invalid afterwards.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptStringFree(
            ref IntPtr pssa);

        /// <summary>
        /// Checks the analysed string for invalid character sequences, answering Result.Ok when
        /// none are found and Result.False when some are.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptStringValidate(
            IntPtr ssa);

        /// <summary>
        /// Writes one width per character of the analysed string into piDx, which must hold that
        /// many entries.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptStringGetLogicalWidths(
            IntPtr ssa,
            int[] piDx);

        /// <summary>
        /// Fills puOrder with one entry per character of the analysed string, mapping each
        /// character to its glyph position in display order.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptStringGetOrder(
            IntPtr ssa,
            int[] puOrder);

        /// <summary>
        /// Draws the analysed string at iX, iY with uOptions taking the ETO_ bits. Characters from
        /// iMinSel up to iMaxSel are drawn as selected, so equal values select nothing.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptStringOut(
            IntPtr ssa,
            int iX,
            int iY,
            int uOptions,
            ref NativeMethods.RECT prc,
            int iMinSel,
            int iMaxSel,
            bool fDisabled);

        /// <summary>
        /// Overload that passes prc as a raw pointer, so IntPtr.Zero can mean no rectangle.
        /// </summary>
        [DllImport("Usp10.dll", SetLastError = false, ExactSpelling = false,
            PreserveSig = true, CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern Result ScriptStringOut(
            IntPtr ssa,
            int iX,
            int iY,
            int uOptions,
            IntPtr prc,
            int iMinSel,
            int iMaxSel,
            bool fDisabled);
        #endregion
        #endregion

        #endregion Methods
    }

#pragma warning restore 1591
}
