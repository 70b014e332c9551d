using System;
using System.Collections.Generic;
using GrapeCity.Documents.Imaging.Exif;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// An entry of a TIFF image file directory (TIFF 6.0, section 2): tag, field type, count and
    /// the value, inline when it fits in four bytes, else written before the directory
    /// (<see cref="WriteValue"/>) and referred to by its offset (<see cref="WriteEntry"/>).
    /// Entries sort by tag. Written from <see cref="GcTiffWriter"/>, their caller.
    /// </summary>
    internal abstract class IfdEntry : IComparable<IfdEntry>
    {
        public readonly ExifTagId Tag;
        public readonly TiffFieldType Type;
        public readonly int Count;
        protected uint ValueOffset;

        protected IfdEntry(ExifTagId tag, TiffFieldType type, int count)
        {
            Tag = tag;
            Type = type;
            Count = count;
        }

        int IComparable<IfdEntry>.CompareTo(IfdEntry other) => ((int)Tag).CompareTo((int)other.Tag);

        internal static int TypeSize(TiffFieldType type)
        {
            switch (type)
            {
                case TiffFieldType.Short:
                case TiffFieldType.SShort: return 2;
                case TiffFieldType.Long:
                case TiffFieldType.SLong:
                case TiffFieldType.Float:
                case TiffFieldType.Ifd: return 4;
                case TiffFieldType.Rational:
                case TiffFieldType.SRational:
                case TiffFieldType.Double: return 8;
                default: return 1;
            }
        }

        protected bool Inline => (long)Count * TypeSize(Type) <= 4;

        /// <summary>The offset the next bytes of the writer's stream get, relative to the TIFF start.</summary>
        protected static uint StreamOffset(BufferWriter writer) => (uint)(writer.BaseStream.Position - writer.StartPosition);

        /// <summary>Writes the value's data, when it does not fit in the entry, at the stream's end (word aligned).</summary>
        internal virtual void WriteValue(BufferWriter writer)
        {
            if (Inline)
                return;
            writer.Reset();
            if ((StreamOffset(writer) & 1) != 0)
                writer.WriteByte(0);
            writer.CopyToStream();
            writer.Reset();
            ValueOffset = StreamOffset(writer);
            WriteData(writer);
            writer.CopyToStream();
            writer.Reset();
        }

        /// <summary>Writes the 12-byte entry into the writer's buffer.</summary>
        internal void WriteEntry(BufferWriter writer)
        {
            writer.WriteUInt16((int)Tag);
            writer.WriteUInt16((int)Type);
            writer.WriteUInt32((uint)Count);
            if (Inline)
            {
                int start = writer.Position;
                WriteData(writer);
                writer.Advance(4 - (writer.Position - start), true);
            }
            else
            {
                writer.WriteUInt32(ValueOffset);
            }
        }

        protected abstract void WriteData(BufferWriter writer);
    }

    internal sealed class ShortIfdEntry : IfdEntry
    {
        private readonly int value;
        public ShortIfdEntry(ExifTagId tag, int value) : base(tag, TiffFieldType.Short, 1) { this.value = value; }
        protected override void WriteData(BufferWriter writer) => writer.WriteUInt16(value);
    }

    internal sealed class ShortArrayIfdEntry : IfdEntry
    {
        private readonly ushort[] values;
        public ShortArrayIfdEntry(ExifTagId tag, ushort[] values) : base(tag, TiffFieldType.Short, values.Length) { this.values = values; }
        public ShortArrayIfdEntry(ExifTagId tag, int[] values) : this(tag, Array.ConvertAll(values, v => (ushort)v)) { }
        protected override void WriteData(BufferWriter writer) => writer.WriteUInt16Array(values, values.Length);
    }

    internal sealed class IntegerIfdEntry : IfdEntry
    {
        private readonly uint value;
        public IntegerIfdEntry(ExifTagId tag, int value) : base(tag, TiffFieldType.Long, 1) { this.value = (uint)value; }
        protected override void WriteData(BufferWriter writer) => writer.WriteUInt32(value);
    }

    internal sealed class IntArrayIfdEntry : IfdEntry
    {
        private readonly int[] values;
        public IntArrayIfdEntry(ExifTagId tag, int[] values) : base(tag, TiffFieldType.Long, values.Length) { this.values = values; }
        protected override void WriteData(BufferWriter writer) => writer.WriteInt32Array(values, values.Length);
    }

    internal sealed class UIntArrayIfdEntry : IfdEntry
    {
        private readonly uint[] values;
        public UIntArrayIfdEntry(ExifTagId tag, uint[] values) : base(tag, TiffFieldType.Long, values.Length) { this.values = values; }
        protected override void WriteData(BufferWriter writer) => writer.WriteUInt32Array(values, values.Length);
    }

    /// <summary>Offsets of tiles: LONG values (classic TIFF has 32-bit offsets).</summary>
    internal sealed class LongArrayIfdEntry : IfdEntry
    {
        private readonly uint[] values;
        public LongArrayIfdEntry(ExifTagId tag, uint[] values) : base(tag, TiffFieldType.Long, values.Length) { this.values = values; }
        public LongArrayIfdEntry(ExifTagId tag, long[] values) : this(tag, Array.ConvertAll(values, v => (uint)v)) { }
        protected override void WriteData(BufferWriter writer) => writer.WriteUInt32Array(values, values.Length);
    }

    /// <summary>A RATIONAL value (resolutions).</summary>
    internal sealed class FloatIfdEntry : IfdEntry
    {
        private readonly float value;
        public FloatIfdEntry(ExifTagId tag, float value) : base(tag, TiffFieldType.Rational, 1) { this.value = value; }
        protected override void WriteData(BufferWriter writer) => writer.WriteRational(value);
    }

    internal sealed class FloatArrayIfdEntry : IfdEntry
    {
        private readonly float[] values;
        public FloatArrayIfdEntry(ExifTagId tag, float[] values) : base(tag, TiffFieldType.Rational, values.Length) { this.values = values; }
        protected override void WriteData(BufferWriter writer)
        {
            foreach (var v in values)
                writer.WriteRational(v);
        }
    }

    internal sealed class AsciiIfdEntry : IfdEntry
    {
        private readonly string value;
        public AsciiIfdEntry(ExifTagId tag, string value) : base(tag, TiffFieldType.Ascii, (value ?? string.Empty).Length + 1) { this.value = value ?? string.Empty; }
        protected override void WriteData(BufferWriter writer) => writer.WriteString(value, Count, false);
    }

    internal sealed class UndefinedIfdEntry : IfdEntry
    {
        private readonly byte[] data;
        public UndefinedIfdEntry(ExifTagId tag, byte[] data) : base(tag, TiffFieldType.Undefined, data.Length) { this.data = data; }
        protected override void WriteData(BufferWriter writer) => writer.WriteBytes(data, data.Length, false);
    }

    /// <summary>An entry whose data the caller has already written at a known offset.</summary>
    internal sealed class RawIfdEntry : IfdEntry
    {
        public RawIfdEntry(ExifTagId tag, TiffFieldType type, int count, uint offset) : base(tag, type, count) { ValueOffset = offset; }
        public RawIfdEntry(ExifTagId tag, TiffFieldType type, int count, long offset) : this(tag, type, count, (uint)offset) { }
        internal override void WriteValue(BufferWriter writer) { }
        protected override void WriteData(BufferWriter writer) => writer.WriteUInt32(ValueOffset);

        // The names the TIFF reader (TiffFrame) reads a directory entry by.
        internal ExifTagId e => Tag;
        internal TiffFieldType f => Type;
        internal int g => Count;
        /// <summary>The value when it fits in the entry, else the offset of the data.</summary>
        internal uint h => ValueOffset;
    }

    /// <summary>
    /// A pointer to a sub-directory (Exif, GPS) of Exif values: the directory and its values are
    /// written before the main directory, and the entry holds the directory's offset.
    /// </summary>
    internal class SubIfdEntry : IfdEntry
    {
        private readonly List<ExifValue> values;

        public SubIfdEntry(ExifTagId tag, List<ExifValue> values) : base(tag, TiffFieldType.Long, 1)
        {
            this.values = values;
        }

        internal override void WriteValue(BufferWriter writer)
        {
            ValueOffset = WriteDirectory(writer, values);
        }

        protected override void WriteData(BufferWriter writer) => writer.WriteUInt32(ValueOffset);

        /// <summary>Writes a directory of the values (sorted by tag) with their data after it; returns its offset.</summary>
        internal static uint WriteDirectory(BufferWriter writer, List<ExifValue> values)
        {
            values.Sort();
            writer.Reset();
            if ((StreamOffset(writer) & 1) != 0)
                writer.WriteByte(0);
            writer.CopyToStream();
            writer.Reset();
            uint start = StreamOffset(writer);
            int directorySize = 2 + 12 * values.Count + 4;
            // The data goes after the directory; staged offsets are relative to the directory.
            writer.Advance(directorySize, true);
            foreach (var v in values)
            {
                v.StageValue(writer);
                if (v.ValueOffset != 0)
                    v.ValueOffset += start;
            }
            int end = writer.Position;
            writer.Position = 0;
            writer.WriteUInt16(values.Count);
            foreach (var v in values)
            {
                writer.WriteUInt16(v.TagID);
                writer.WriteUInt16((int)v.DataType);
                writer.WriteUInt32((uint)v.NumberOfComponents);
                v.WriteValue(writer);
            }
            writer.WriteUInt32(0);
            writer.Position = end;
            writer.CopyToStream();
            writer.Reset();
            return start;
        }
    }

    /// <summary>
    /// The Exif directory when it links an interoperability directory: that one is written first,
    /// and the Exif directory's pointer tag gets its offset.
    /// </summary>
    internal sealed class LinkedIfdEntry : SubIfdEntry
    {
        private readonly List<ExifValue> exifValues;
        private readonly List<ExifValue> linkedValues;
        private readonly ExifLong linkTag;

        public LinkedIfdEntry(ExifTagId tag, List<ExifValue> values, List<ExifValue> linkedValues, ExifLong linkTag) : base(tag, values)
        {
            exifValues = values;
            this.linkedValues = linkedValues;
            this.linkTag = linkTag;
        }

        internal override void WriteValue(BufferWriter writer)
        {
            uint linked = WriteDirectory(writer, linkedValues);
            int i = exifValues.IndexOf(linkTag);
            var pointer = new ExifLong(linked) { TagID = linkTag.TagID, Destination = linkTag.Destination };
            if (i >= 0)
                exifValues[i] = pointer;
            else
                exifValues.Add(pointer);
            ValueOffset = WriteDirectory(writer, exifValues);
        }
    }
}
