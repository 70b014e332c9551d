/*
 * Holds single EXIF entries of four byte-sized types (byte, signed byte, undefined and ASCII) and
 * moves them between an input stream and a BufferWriter. A value either gets its data from a
 * constructor, or comes from a Create factory that records only a component count and a value
 * offset; ReadData then seeks to a base position plus that offset and loads the data through a
 * BufferReader2. Writing takes two passes. StageValue must run first: it places data longer than
 * four bytes at the writer's current position and records that position in ValueOffset. WriteValue
 * then emits either the inline data padded to four bytes or that recorded offset. Values sort by
 * TagID, and they compare equal by tag, destination, component count and content.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Base for the typed entries. It keeps the tag identity (TagID and Destination), the component
    /// count and ValueOffset. On input, ValueOffset is the data's distance from the base passed to
    /// ReadData. After StageValue, it is the data's position in the writer.
    /// </summary>
    public abstract class ExifValue : IComparable<ExifValue>
    {
        private ExifDestination destination;
        private int tagID;
        private int numberOfComponents;
        private uint offset;

        public abstract ExifDataType DataType { get; }
        /// <summary>
        /// Implementations seek to start plus ValueOffset, so ValueOffset must already be set, as
        /// the private constructors behind Create set it. For example, start 12 and ValueOffset 100
        /// seek to byte 112.
        /// </summary>
        internal abstract void ReadData(Stream inStream, BufferReader2 inputStream, long start);
        /// <summary>
        /// Must be called before WriteValue on the same writer, because WriteValue emits the
        /// ValueOffset this leaves behind for out-of-line data.
        /// </summary>
        internal abstract void StageValue(BufferWriter outputStream);
        internal abstract void WriteValue(BufferWriter outputStream);

        int IComparable<ExifValue>.CompareTo(ExifValue other)
        {
            // Orders by TagID alone, ascending. Two entries with the same tag but different
            // destinations or types compare as 0.
            return TagID - other.TagID;
        }

        public ExifDestination Destination
        {
            get { return destination; }
            internal set { destination = value; }
        }

        public int TagID
        {
            get { return tagID; }
            internal set { tagID = value; }
        }

        /// <summary>
        /// Counts elements, not bytes. For every type here an element is one byte, so the
        /// four-component threshold in StageValue and WriteValue matches the four bytes WriteValue
        /// always emits.
        /// </summary>
        public int NumberOfComponents
        {
            get { return numberOfComponents; }
            internal set { numberOfComponents = value; }
        }

        internal uint ValueOffset
        {
            get { return offset; }
            set { offset = value; }
        }

        public override int GetHashCode()
        {
            // TagID fills bits 16 and up, Destination is ORed in from bit 14, and the count is
            // XORed in from bit 8. For TagID 0x0110, a Destination of integer value 1 and 5
            // components: 0x01100000 | 0x4000 = 0x01104000, then ^ 0x500 = 0x01104500.
            return ((TagID << 16) | (int)(Destination) << 14) ^ (NumberOfComponents << 8);
        }
    }

    /// <summary>
    /// Unsigned byte entry. Its data lives either in the single value field, when values is null,
    /// or in the values array; Value and Values hide which one is in use.
    /// </summary>
    internal class ExifByte : ExifValue
    {
        private byte[] values;
        private readonly byte value;

        internal ExifByte(byte value)
        {
            this.value = value;
            NumberOfComponents = 1;
        }

        internal ExifByte(byte[] values)
        {
            // A null array is rejected, while an empty array is accepted and gives a count of 0.
            this.values = values ?? throw new ArgumentNullException("values");
            NumberOfComponents = values.Length;
        }

        /// <summary>
        /// A zero offset yields null instead of an entry. Any other offset yields an entry whose
        /// values stay null, so Value reads 0, until ReadData fills them.
        /// </summary>
        internal static ExifByte Create(int numberOfComponents, uint offset)
        {
            if (offset == 0)
            {
                return null;
            }

            return new ExifByte(numberOfComponents, offset);
        }

        private ExifByte(int numberOfComponents, uint offset)
        {
            NumberOfComponents = numberOfComponents;
            ValueOffset = offset;
        }

        public override ExifDataType DataType => ExifDataType.Byte;

        public byte Value
        {
            get
            {
                if (values == null)
                {
                    return value;
                }

                return values[0];
            }
        }

        public byte[] Values
        {
            // Builds a fresh one-element array on each call when only the single value is held.
            // Otherwise it returns the stored array itself, so changes to that array alter this
            // entry and its equality.
            get { return values ?? new byte[] { value }; }
        }

        internal override void ReadData(Stream inStream, BufferReader2 inputStream, long start)
        {
            // The reader is refilled with exactly NumberOfComponents bytes from the seeked
            // position, and its Position is reset to 0. ReadBytes then throws if the reader's
            // Limit after ReadFrom is below the count.
            inStream.Seek(start + ValueOffset, SeekOrigin.Begin);
            inputStream.ReadFrom(inStream, NumberOfComponents);
            values = inputStream.ReadBytes(NumberOfComponents);
        }

        internal override void StageValue(BufferWriter outputStream)
        {
            int count = NumberOfComponents;
            // Up to four bytes fit in the entry's own value field, so nothing is staged and
            // ValueOffset is cleared. For example, 6 components are written out of line at the
            // current position, and that position becomes ValueOffset.
            if (count <= 4)
            {
                this.ValueOffset = 0;
            }
            else
            {
                ValueOffset = (uint)outputStream.Position;
                outputStream.WriteBytes(values, count, true);
            }
        }

        internal override void WriteValue(BufferWriter outputStream)
        {
            int count = NumberOfComponents;
            // A count of 1 goes through Value, so an entry built from a single byte, whose values
            // array is null, still writes. Counts 2 to 4 write the array and pad to four bytes (3
            // bytes then Advance(1)). Larger counts write the offset recorded by StageValue.
            if (count == 1)
            {
                outputStream.WriteByte(Value);
                outputStream.Advance((4 - 1), true);
            }
            else if (count <= 4)
            {
                outputStream.WriteBytes(values, count, false);
                outputStream.Advance((4 - count), true);
            }
            else
            {
                outputStream.WriteUInt32(ValueOffset);
            }
        }

        public override int GetHashCode()
        {
            // Only the first byte is mixed in, so arrays that differ after index 0 share a hash;
            // this stays consistent with Equals.
            return base.GetHashCode() ^ Value;
        }

        public static bool operator ==(ExifByte left, ExifByte right)
        {
            // Casting to object keeps the null checks from calling this operator again.
            if ((object)left != null)
            {
                return left.Equals(right);
            }
            return (object)right == null;
        }

        public static bool operator !=(ExifByte left, ExifByte right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            ExifByte exifValue = obj as ExifByte;

            // Only an ExifByte can match, so an ExifUndefined or ExifSByte holding the same bytes
            // is never equal.
            return (object)exifValue != null && Equals(exifValue);
        }

        public bool Equals(ExifByte other)
        {
            if ((object)other == null)
            {
                return false;
            }

            if ((object)this == (object)other)
            {
                return true;
            }

            int count = other.NumberOfComponents;
            if (TagID == other.TagID &&
                Destination == other.Destination &&
                NumberOfComponents == count)
            {
                // With one component, Value is compared. This makes a single-byte entry equal to a
                // one-element-array entry with the same byte, tag and destination. With more
                // components, both values arrays are walked element by element.
                if (count == 1)
                {
                    return Value == other.Value;
                }

                for (int i = 0; i < count; i++)
                {
                    if (values[i] != other.values[i])
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        public override string ToString()
        {
            if (NumberOfComponents == 1)
            {
                return Value.ToString();
            }

            // Multiple values are joined with the current culture's list separator plus a space,
            // for example 1, 2, 3 under a culture that uses a comma, so the text depends on the
            // running culture.
            string listSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator + " "; // space
            var builder = new StringBuilder(values[0].ToString());
            for (int i = 1; i < values.Length; i++)
            {
                builder.Append(listSeparator).Append(values[i].ToString());
            }

            return builder.ToString();
        }
    }

    /// <summary>
    /// Signed-byte counterpart of ExifByte. It has the same single-value or array storage, the same
    /// four-component staging threshold and the same equality rules; input goes through ReadSBytes.
    /// </summary>
    internal class ExifSByte : ExifValue
    {
        private sbyte[] values;
        private readonly sbyte value;

        internal ExifSByte(sbyte value)
        {
            this.value = value;
            NumberOfComponents = 1;
        }

        internal ExifSByte(sbyte[] values)
        {
            this.values = values ?? throw new ArgumentNullException("values");
            NumberOfComponents = values.Length;
        }

        internal static ExifSByte Create(int numberOfComponents, uint offset)
        {
            if (offset == 0)
            {
                return null;
            }

            return new ExifSByte(numberOfComponents, offset);
        }

        private ExifSByte(int numberOfComponents, uint offset)
        {
            NumberOfComponents = numberOfComponents;
            ValueOffset = offset;
        }

        public override ExifDataType DataType => ExifDataType.SByte;

        public sbyte Value
        {
            get
            {
                if (values == null)
                {
                    return value;
                }

                return values[0];
            }
        }

        public sbyte[] Values
        {
            // A single-value entry gets a new array on each call, and an array-built or read entry
            // returns its stored array.
            get { return values ?? new sbyte[] { value }; }
        }

        internal override void ReadData(Stream inStream, BufferReader2 inputStream, long start)
        {
            inStream.Seek(start + ValueOffset, SeekOrigin.Begin);
            inputStream.ReadFrom(inStream, NumberOfComponents);
            // Like the other types, this refills the shared reader, so whatever it held before is
            // replaced and Position restarts at 0.
            values = inputStream.ReadSBytes(NumberOfComponents);
        }

        internal override void StageValue(BufferWriter outputStream)
        {
            int count = NumberOfComponents;
            // For example, 2 components are written inline by WriteValue with 2 padding bytes,
            // while 5 are written here and referenced by offset.
            if (count <= 4)
            {
                ValueOffset = 0;
            }
            else
            {
                ValueOffset = (uint)outputStream.Position;
                outputStream.WriteSBytes(values, count, true);
            }
        }

        internal override void WriteValue(BufferWriter outputStream)
        {
            int count = NumberOfComponents;
            if (count == 1)
            {
                // Value covers the single-value form, whose values array is null.
                outputStream.WriteSByte(Value);
                outputStream.Advance((4 - 1), true);
            }
            else if (count <= 4)
            {
                outputStream.WriteSBytes(values, count, false);
                outputStream.Advance((4 - count), true);
            }
            else
            {
                outputStream.WriteUInt32(ValueOffset);
            }
        }

        public override int GetHashCode()
        {
            // The sbyte is sign-extended before the XOR, so a negative value such as -1
            // (0xFFFFFFFF as an int) flips every bit of the base hash.
            return base.GetHashCode() ^ Value;
        }

        public static bool operator ==(ExifSByte left, ExifSByte right)
        {
            if ((object)left != null)
            {
                return left.Equals(right);
            }
            return (object)right == null;
        }

        public static bool operator !=(ExifSByte left, ExifSByte right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            ExifSByte exifValue = obj as ExifSByte;

            // Only another ExifSByte can match, even when an ExifByte holds the same bit patterns.
            return (object)exifValue != null && Equals(exifValue);
        }

        public bool Equals(ExifSByte other)
        {
            if ((object)other == null)
            {
                return false;
            }

            if ((object)this == (object)other)
            {
                return true;
            }

            int count = other.NumberOfComponents;
            if (TagID == other.TagID &&
                Destination == other.Destination &&
                NumberOfComponents == count)
            {
                if (count == 1)
                {
                    return Value == other.Value;
                }

                for (int i = 0; i < count; i++)
                {
                    if (values[i] != other.values[i])
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        public override string ToString()
        {
            if (NumberOfComponents == 1)
            {
                return Value.ToString();
            }

            string listSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator + " "; // space
            var builder = new StringBuilder(values[0].ToString());
            for (int i = 1; i < values.Length; i++)
            {
                builder.Append(listSeparator).Append(values[i].ToString());
            }

            return builder.ToString();
        }
    }

    /// <summary>
    /// Opaque-data entry with the same byte storage, staging and layout as ExifByte, but it reports
    /// DataType Undefined.
    /// </summary>
    internal class ExifUndefined : ExifValue
    {
        private byte[] values;
        private readonly byte value;

        internal ExifUndefined(byte value)
        {
            this.value = value;
            NumberOfComponents = 1;
        }

        internal ExifUndefined(byte[] values)
        {
            this.values = values ?? throw new ArgumentNullException("values");
            NumberOfComponents = values.Length;
        }

        internal static ExifUndefined Create(int numberOfComponents, uint offset)
        {
            if (offset == 0)
            {
                return null;
            }

            return new ExifUndefined(numberOfComponents, offset);
        }

        private ExifUndefined(int numberOfComponents, uint offset)
        {
            NumberOfComponents = numberOfComponents;
            ValueOffset = offset;
        }

        public override ExifDataType DataType => ExifDataType.Undefined;

        public byte Value
        {
            get
            {
                if (values == null)
                {
                    return value;
                }

                return values[0];
            }
        }

        public byte[] Values
        {
            get { return values ?? new byte[] { value }; }
        }

        internal override void ReadData(Stream inStream, BufferReader2 inputStream, long start)
        {
            inStream.Seek(start + ValueOffset, SeekOrigin.Begin);
            inputStream.ReadFrom(inStream, NumberOfComponents);
            // The block is read as raw bytes with no interpretation; the count must fit within the
            // reader's Limit after ReadFrom or ReadBytes throws.
            values = inputStream.ReadBytes(NumberOfComponents);
        }

        internal override void StageValue(BufferWriter outputStream)
        {
            int count = NumberOfComponents;
            if (count <= 4)
            {
                ValueOffset = 0;
            }
            else
            {
                ValueOffset = (uint)outputStream.Position;
                // Blocks longer than four bytes are written once here and later referenced by
                // WriteValue through the recorded position.
                outputStream.WriteBytes(values, count, true);
            }
        }

        internal override void WriteValue(BufferWriter outputStream)
        {
            int count = NumberOfComponents;
            if (count == 1)
            {
                // Single-value entries have a null values array, so their byte is taken from
                // Value.
                outputStream.WriteByte(Value);
                outputStream.Advance((4 - 1), true);
            }
            else if (count <= 4)
            {
                outputStream.WriteBytes(values, count, false);
                outputStream.Advance((4 - count), true);
            }
            else
            {
                outputStream.WriteUInt32(ValueOffset);
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() ^ Value;
        }

        public static bool operator ==(ExifUndefined left, ExifUndefined right)
        {
            if ((object)left != null)
            {
                return left.Equals(right);
            }
            return (object)right == null;
        }

        public static bool operator !=(ExifUndefined left, ExifUndefined right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            ExifUndefined exifValue = obj as ExifUndefined;

            // Only another ExifUndefined can match, so an ExifByte with identical bytes is not
            // equal.
            return (object)exifValue != null && Equals(exifValue);
        }

        public bool Equals(ExifUndefined other)
        {
            if ((object)other == null)
            {
                return false;
            }

            if ((object)this == (object)other)
            {
                return true;
            }

            int count = other.NumberOfComponents;
            if (TagID == other.TagID &&
                Destination == other.Destination &&
                NumberOfComponents == count)
            {
                if (count == 1)
                {
                    return Value == other.Value;
                }

                for (int i = 0; i < count; i++)
                {
                    if (values[i] != other.values[i])
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        public override string ToString()
        {
            if (NumberOfComponents == 1)
            {
                return Value.ToString();
            }

            string listSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator + " "; // space
            var builder = new StringBuilder(values[0].ToString());
            for (int i = 1; i < values.Length; i++)
            {
                builder.Append(listSeparator).Append(values[i].ToString());
            }

            return builder.ToString();
        }
    }

    /// <summary>
    /// Text entry. NumberOfComponents counts one more than the string length, matching the one
    /// trailing byte that ReadAscii consumes but drops on input.
    /// </summary>
    internal class ExifAscii : ExifValue
    {
        private string value;

        internal ExifAscii(string value)
        {
            Value = value ?? throw new ArgumentNullException("value");
            // For example, "abc" gives 4 components and is written inline, while "abcd" gives 5
            // and is staged out of line.
            NumberOfComponents = value.Length + 1;
        }

        internal static ExifAscii Create(int numberOfComponents, uint offset)
        {
            if (offset == 0)
            {
                return null;
            }

            return new ExifAscii(numberOfComponents, offset);
        }

        private ExifAscii(int numberOfComponents, uint offset)
        {
            NumberOfComponents = numberOfComponents;
            ValueOffset = offset;
        }

        public override ExifDataType DataType { get { return ExifDataType.Ascii; } }

        public string Value
        {
            get
            {
                return value;
            }

            private set
            {
                this.value = value;
            }
        }

        internal override void ReadData(Stream inStream, BufferReader2 inputStream, long start)
        {
            inStream.Seek(start + ValueOffset, SeekOrigin.Begin);
            inputStream.ReadFrom(inStream, NumberOfComponents);
            // ReadAscii returns NumberOfComponents - 1 characters, so a count of 1 or 0 gives an
            // empty string.
            Value = inputStream.ReadAscii(NumberOfComponents);
        }

        internal override void StageValue(BufferWriter outputStream)
        {
            int count = NumberOfComponents;
            if (count <= 4)
            {
                ValueOffset = 0;
            }
            else
            {
                ValueOffset = (uint)outputStream.Position;
                outputStream.WriteString(Value, count, true);
            }
        }

        internal override void WriteValue(BufferWriter outputStream)
        {
            int count = NumberOfComponents;
            if (count <= 4)
            {
                // The inline case passes count, which includes the extra byte, as the length. For
                // "ab" the count is 3, so one padding byte brings the field to four.
                outputStream.WriteString(value, count, false);
                outputStream.Advance((4 - count), true);
            }
            else
            {
                outputStream.WriteUInt32(ValueOffset);
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() ^ Value.GetHashCode();
        }

        public static bool operator ==(ExifAscii left, ExifAscii right)
        {
            if ((object)left != null)
            {
                return left.Equals(right);
            }
            return (object)right == null;
        }

        public static bool operator !=(ExifAscii left, ExifAscii right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            ExifAscii exifValue = obj as ExifAscii;

            return (object)exifValue != null && Equals(exifValue);
        }

        public bool Equals(ExifAscii other)
        {
            if ((object)other == null)
            {
                return false;
            }

            if ((object)this == (object)other)
            {
                return true;
            }

            // String == compares content ordinally, and the count is compared too, so two entries
            // with equal text but different declared counts differ.
            return TagID == other.TagID &&
                Destination == other.Destination &&
                NumberOfComponents == other.NumberOfComponents &&
                Value == other.Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
