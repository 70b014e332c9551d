using System;

namespace C1.Framework.Drawing.Gdi
{
    /// <summary>
    /// Defines an object which handle is represented by another reference handle,
    /// this type of object will not delete handle!
    /// </summary>
    internal sealed class RawGdiObject : GdiObject
    {

        /// <summary>
        /// Wraps a handle owned elsewhere: the override below never deletes it, and the finalizer
        /// is suppressed because it would free nothing.
        /// </summary>
        public RawGdiObject(IntPtr handle)
        {
            Handle = handle;
            System.GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
        }

        public override object Clone()
        {
            // The copy shares the same handle, which is safe only because neither copy ever
            // deletes it.
            return base.MemberwiseClone();
        }
    }
}
