/*
 * Wraps a GDI handle owned elsewhere, so it can be passed where a GdiObject is expected without
 * ever being deleted.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    sealed class RawGdiObject : GdiObject
    {
        public RawGdiObject(IntPtr handle)
        {
            Handle = handle;
            // Finalization is suppressed because there is nothing to release.
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            //WARNING: DO NOT release the handle!
        }
        /// <summary>
        /// The copy holds the same handle, and neither copy deletes it.
        /// </summary>
        public override object Clone()
        {
            return MemberwiseClone();
        }
    }
}
