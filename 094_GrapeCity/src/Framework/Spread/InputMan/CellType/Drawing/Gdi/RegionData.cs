/*
 * Wraps a byte array, throwing ArgumentNullException when it is null or empty, and returns that
 * same array reference from Buffer without copying.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    internal sealed class RegionData {
        private byte[] _buffer;

        internal RegionData(byte[] buffer) {
            if (buffer == null || buffer.Length == 0) {
                throw new ArgumentNullException();
            }

            _buffer = buffer;
        }
        
        internal byte[] Buffer {
            get {
                return _buffer;
            }
        }
    }    
}
