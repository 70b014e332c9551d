/*
 * Holds the string analysis handle that Text.Analyse fills and the Text queries read, together
 * with the analysed text, and frees the handle through Usp.ScriptStringFree on Dispose or
 * finalization.
 */
using System;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe
{
    internal sealed class TextContext : IDisposable
    {
        internal IntPtr TextAnalysis;
        internal string Text;

        ~TextContext()
        {
            if (TextAnalysis != IntPtr.Zero)
                Usp.ScriptStringFree(ref TextAnalysis);
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);

            if (TextAnalysis != IntPtr.Zero)
                Usp.ScriptStringFree(ref TextAnalysis);
        }
    }
}
