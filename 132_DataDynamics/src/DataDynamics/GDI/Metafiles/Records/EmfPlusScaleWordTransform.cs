/*
 * Parses an EMF+ scale world transform record and applies it to the render device as a scale
 * matrix. The constructor reads the post-multiply flag and the two scale factors and builds the
 * matrix once. Depending on that flag, Render either multiplies the matrix into the device's scale
 * transform or replaces that transform with it.
 */
using System.IO;
using System.Globalization;
using System.Drawing.Drawing2D;

namespace DataDynamics.GDI.Metafiles.Records {
    internal sealed class EmfPlusScaleWordTransform : EmfPlusRecordBase {
        #region fields

        private readonly bool _postMultipled;
        private float _sx;
        private float _sy;
        private readonly Matrix _xScale;

        #endregion fields

        #region ctor

        public EmfPlusScaleWordTransform(BinaryReader reader, EmfPlusRecordType recordType, ushort recordFlags, uint recordSize) : base(recordType, recordFlags, recordSize, reader.BaseStream.Position) {
            if (recordType != EmfPlusRecordType.EmfPlusScaleWorldTransform)
                throw new System.ArgumentOutOfRangeException("recordType");

            // Bit 0x2000 of the flags makes Render multiply rather than set.
            _postMultipled = ((recordFlags & 0x2000) != 0);
            reader.ReadInt32();                     // reserved
            _sx = reader.ReadSingle();              // X Scale
            _sy = reader.ReadSingle();              // Y Scale
            // Only the X axis is scaled, by the ratio of the two factors, and Y stays at 1; for
            // example, sx 2 and sy 4 give an X scale of 0.5.
            _xScale = new Matrix(_sx / _sy, 0.0f, 0.0f, 1.0f, 0.0f, 0.0f);
        }

        #endregion ctor

        /// <summary>
        /// The raw factors are kept for this debug text.
        /// </summary>
        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1}) Scale:[{2}, {3}]", RecordType, RecordSize - 8, _sx, _sy);
        }

        public override void Render(IRenderDevice device) {
            if (_postMultipled)
                device.MultiplyScaleTransform(_xScale);
            else
                device.SetScaleTransform(_xScale);
        }
    }
}
