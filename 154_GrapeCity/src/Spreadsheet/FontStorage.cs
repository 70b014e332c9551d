/*
 * Keeps fonts in a generic storage keyed by id and disposes each font's cached GDI font when its
 * entry is removed or the whole storage is disposed.
 */
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    internal sealed class FontStorage : GenericStorage<Font>

    {
        public FontStorage() : base(16, null, true)
        {
        }


        protected override GenericStorage<Font> CreateInstance() => new FontStorage();


        public override bool Remove(int id, long refCount = 1)
        {
            // Captured before the base removal so the GDI font can still be disposed once the
            // entry is gone.
            var oldGdiFont = _valueLookup[id]._gdiFont;
            if (base.Remove(id, refCount))
            {
                if (oldGdiFont != null) oldGdiFont.Dispose();
                return true;
            }
            return false;
        }

        internal void Dispose()
        {
            var items = _valueLookup;
            // Only the first _valuesLength slots are visited; entries without a GDI font are
            // skipped.
            for (int i = 0, c = _valuesLength; i < c; i++)
            {
                var gdiFont = items[i]._gdiFont;
                if (gdiFont != null) gdiFont.Dispose();
            }
        }
    }
}
