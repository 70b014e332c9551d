/*
 * Typed EXIF numeric values (unsigned and signed 16- and 32-bit integers, a 16/32-bit integer
 * whose width is picked from its data, unsigned and signed rationals, and 32- and 64-bit floats),
 * each held either as one scalar field or as an array. An instance comes from a single value, from
 * an array, or from CreateFromOffset, which records only a component count and a data offset so
 * that ReadData can later seek to mark plus that offset, check the byte length against the stream
 * and fill the array. Writing has two phases: StageValue appends any data too large for the 4-byte
 * value field and records its position in ValueOffset, and WriteValue then emits the 4-byte field
 * itself, holding either the inline data or that offset. StageValue must therefore run before
 * WriteValue for each value. Equality compares tag, destination, component count and the stored
 * numbers, hashing mixes in only the first value, and ToString joins several values with the
 * current culture's list separator.
 */
#nullable enable
using System;
using System.Globalization;
using System.IO;
using System.Text;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Represents a short (unsigned 16-bit) value.
    /// </summary>
    internal class ExifShort : ExifValue
    {
        /// <summary>
        /// Scalar storage used when the instance was built from one ushort. Value and Values ignore
        /// it as soon as the array field is set.
        /// </summary>
        private readonly ushort value;
        /// <summary>
        /// Array storage, set by the array constructor or by ReadData. It stays null for
        /// single-value instances and for offset-created instances that have not been read yet.
        /// Equals, StageValue, WriteValue and ToString dereference it whenever the count is above
        /// one.
        /// </summary>
        private ushort[]? values;
        internal ExifShort (ushort value)
            :base()
        {
            this.value = value;
            NumberOfComponents = 1;
        }

        /// <summary>
        /// The array reference itself is stored, not a copy, so later changes the caller makes to
        /// that array show through Value, Values, equality and writing. An empty array gives zero
        /// components, and Value would then fail on values[0].
        /// </summary>
        internal ExifShort (ushort[] values)
            :base()
        {
            this.values = values ?? throw new ArgumentNullException(nameof(values));
            NumberOfComponents = values.Length;
        }

        /// <summary>
        /// Factory for entries whose data sits elsewhere in the stream. A zero offset yields null
        /// instead of an instance, so callers must handle a missing value. A non-null result holds
        /// no numbers until ReadData has run.
        /// </summary>
        internal static ExifShort? CreateFromOffset(int numberOfComponents, uint data)
        {
            if (data == 0)
                return null;
            return new ExifShort(numberOfComponents, data);
        }
        /// <summary>
        /// Records only the count and offset, so the scalar stays 0 and the array stays null until
        /// ReadData fills it.
        /// </summary>
        private ExifShort(int numberOfComponents, uint data) : base()
        {
            NumberOfComponents = numberOfComponents;
            ValueOffset = data;
        }

        /// <summary>
        /// Gets the value type of the EXIF property.
        /// </summary>
        public override ExifDataType DataType { get { return ExifDataType.Short; } }

        /// <summary>
        /// Gets the value of this instance.
        /// </summary>
        /// <remarks>
        /// If an array of values is stored, the first value in the set is returned.
        /// </remarks>
        public ushort Value { get { return values == null ? value : values[0]; } }
        /// <summary>
        /// Gets the value array stored in this instance.
        /// </summary>
        public ushort[] Values { get { return values ?? new ushort[] { value }; } }

        /// <summary>
        /// Fills the array from the stream. The offset is relative to mark, so mark 12 with
        /// ValueOffset 8 seeks to absolute position 20.
        /// </summary>
        internal override void ReadData(Stream inputStream, BufferReader2 reader, long mark)
        {
            inputStream.Seek(mark + ValueOffset, SeekOrigin.Begin);
            // The byte length is computed as a long so that a huge count cannot wrap. A count of
            // 1,500,000,000 gives 3,000,000,000 bytes, which fails the int.MaxValue test below
            // instead of becoming a negative int.
            var length = (long)NumberOfComponents * 2;
            // Rejects negative counts and data running past the end. For example, a 100-byte
            // stream positioned at 96 with count 3 needs 6 bytes but only 4 remain, so
            // InvalidDataException is thrown before anything is read.
            if (NumberOfComponents < 0 || length > int.MaxValue || length > inputStream.Length - inputStream.Position)
                throw new InvalidDataException("EXIF value data extends beyond the end of the stream.");
            // The cast to int is safe here because the check above capped length at int.MaxValue.
            reader.ReadFrom(inputStream, (int)length);
            values = reader.ReadUShortArray(NumberOfComponents);
        }

        /// <summary>
        /// First write phase. It runs before WriteValue because WriteValue emits the ValueOffset
        /// chosen here.
        /// </summary>
        internal override void StageValue(BufferWriter writer)
        {
            var nc = NumberOfComponents;
            // One or two 16-bit values take at most 4 bytes, so they fit in the entry's value
            // field and need no out-of-line data. Three values need 6 bytes and take the path
            // below. A zero count also lands here.
            if(nc <= 2)
            { // Storing as 1 or 2 short is 4 bytes storage => value field
                ValueOffset = 0;
                return;
            }
            // The offset is the writer position before the array is written, so it points at the
            // first element of the staged data.
            ValueOffset = (uint)writer.Position;
            writer.WriteUInt16Array(values!, nc);
        }

        /// <summary>
        /// Second write phase. Every branch emits exactly 4 bytes, which is the size of the value
        /// field.
        /// </summary>
        internal override void WriteValue(BufferWriter writer)
        {
            var nc = NumberOfComponents;
            if (nc == 1)
            {
                // One short fills only 2 of the 4 bytes, so the writer advances 2 more bytes to
                // keep the following fields aligned.
                writer.WriteInt16(Value);
                writer.Advance(2, true);
                return;
            }
            if(nc == 2)
            {
                // Two shorts fill the field exactly. This path reads the array, so a two-component
                // instance must have been built from an array or filled by ReadData.
                writer.WriteUInt16Array(values!, 2);
                return;
            }
            // Three or more values (or zero) leave only the offset recorded by StageValue in the
            // field.
            writer.WriteUInt32(ValueOffset);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Only the first value is mixed into the base hash. Equals compares every element, so
            // instances whose arrays differ only after the first element can share a hash code.
            return base.GetHashCode() ^ Value;
        }

        /// <inheritdoc/>
        public static bool operator ==(ExifShort? left, ExifShort? right)
        {
            // Two nulls are equal, and a null and a non-null instance are not.
            return left is not null ? left.Equals(right) : right is null;
        }

        /// <inheritdoc/>
        public static bool operator !=(ExifShort left, ExifShort right)
        {
            return !(left == right);
        }

        /// <inheritdoc/>
        public override bool Equals(object? obj)
        {
            return obj is ExifShort other && Equals(other);
        }

        /// <inheritdoc/>
        public bool Equals(ExifShort? other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            var numberOfComponents = other.NumberOfComponents;
            // Tag, destination and count must all match before any data is compared. The count is
            // taken from the other instance and checked against this one.
            if (TagID == other.TagID && Destination == other.Destination && NumberOfComponents == numberOfComponents)
            {
                // Value reads either the scalar field or the first array element, so an instance
                // built from one ushort equals a one-element array instance holding the same
                // number.
                if (numberOfComponents == 1)
                    return Value == other.Value;

                // Compares element by element, which assumes both arrays are populated. With a
                // zero count the loop does not run and the result is true.
                for (var i = 0; i < numberOfComponents; i++)
                {
                    if (values![i] != other.values![i])
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // With one component the single number is printed without any separator.
            if (NumberOfComponents == 1)
            {
                return Value.ToString();
            }
            else
            {
                // Uses the current culture's list separator plus a space. Under a culture whose
                // separator is a comma, {1, 2, 3} prints as "1, 2, 3".
                var separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ";
                var builder = new StringBuilder(values![0].ToString());
                for (var i = 1; i < values!.Length; i++)
                    builder.Append(separator).Append(values[i].ToString());
                return builder.ToString();
            }
        }
    }

    /// <summary>
    /// Represents a signed short (16-bit) value.
    /// </summary>
    internal class ExifSShort : ExifValue
    {
        /// <summary>
        /// Scalar storage for a single signed short. Value and Values ignore it once the array
        /// field is set.
        /// </summary>
        private readonly short value;
        /// <summary>
        /// Array storage set by the array constructor or ReadData. It is null for single-value
        /// instances and unread offset instances.
        /// </summary>
        private short[]? values;
        internal ExifSShort(short value)
            : base()
        {
            this.value = value;
            NumberOfComponents = 1;
        }

        /// <summary>
        /// Keeps the caller's array reference, and the component count follows its length.
        /// </summary>
        internal ExifSShort(short[] values)
            : base()
        {
            this.values = values ?? throw new ArgumentNullException(nameof(values));
            NumberOfComponents = values.Length;
        }

        /// <summary>
        /// A zero offset returns null. Otherwise the instance waits for ReadData to load its data.
        /// </summary>
        internal static ExifSShort? CreateFromOffset(int numberOfComponents, uint data)
        {
            if (data == 0)
                return null;
            return new ExifSShort(numberOfComponents, data);
        }
        /// <summary>
        /// Records only the count and offset. Data arrives through ReadData.
        /// </summary>
        private ExifSShort(int numberOfComponents, uint data)
        {
            NumberOfComponents = numberOfComponents;
            ValueOffset = data;
        }

        /// <summary>
        /// Gets the value type of the EXIF property.
        /// </summary>
        public override ExifDataType DataType { get { return ExifDataType.SShort; } }
        /// <summary>
        /// Gets the value of this instance.
        /// </summary>
        /// <remarks>
        /// If an array of values is stored, the first value in the set is returned.
        /// </remarks>
        public short Value { get { return values == null ? value : values[0]; } }
        /// <summary>
        /// Gets the value array stored in this instance.
        /// </summary>
        public short[] Values { get { return values ?? new short[] { value }; } }

        /// <summary>
        /// Follows the same seek-and-check sequence as ExifShort, 2 bytes per component. The long
        /// multiplication keeps the bounds test from overflowing.
        /// </summary>
        internal override void ReadData(Stream inputStream, BufferReader2 reader, long mark)
        {
            inputStream.Seek(mark + ValueOffset, SeekOrigin.Begin);
            var length = (long)NumberOfComponents * 2;
            if (NumberOfComponents < 0 || length > int.MaxValue || length > inputStream.Length - inputStream.Position)
                throw new InvalidDataException("EXIF value data extends beyond the end of the stream.");
            reader.ReadFrom(inputStream, (int)length);
            // Decodes the buffered bytes as signed 16-bit numbers, so a stored 0xFFFF reads as -1.
            values = reader.ReadShortArray(NumberOfComponents);
        }
        internal override void StageValue(BufferWriter writer)
        {
            var nc = NumberOfComponents;
            // As with unsigned shorts, up to two values stay inline in the 4-byte field. Only
            // counts of three or more get staged data.
            if (nc <= 2)
            { // Writing as 1 or 2 short is 4 bytes storage => value field
                ValueOffset = 0;
                return;
            }
            // Records where the out-of-line array starts before writing it.
            ValueOffset = (uint)writer.Position;
            writer.WriteInt16Array(values!, nc);
        }
        internal override void WriteValue(BufferWriter writer)
        {
            // Writes 2 bytes plus 2 bytes of advance for one value, both values for two, and the
            // staged offset otherwise. The field always takes 4 bytes.
            var nc = NumberOfComponents;
            if (nc == 1)
            {
                writer.WriteUInt16(Value);
                writer.Advance(2, true);
                return;
            }
            if (nc == 2)
            {
                writer.WriteInt16Array(values!, 2);
                return;
            }
            writer.WriteUInt32(ValueOffset);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Mixes the first signed value into the base hash. Negative values are widened to int
            // before the XOR.
            return base.GetHashCode() ^ Value;
        }

        /// <inheritdoc/>
        public static bool operator ==(ExifSShort? left, ExifSShort? right)
        {
            return left is not null ? left.Equals(right) : right is null;
        }

        /// <inheritdoc/>
        public static bool operator !=(ExifSShort left, ExifSShort right)
        {
            return !(left == right);
        }

        /// <inheritdoc/>
        public override bool Equals(object? obj)
        {
            return obj is ExifSShort other && Equals(other);
        }

        /// <inheritdoc/>
        public bool Equals(ExifSShort? other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            var numberOfComponents = other.NumberOfComponents;
            // Equality requires matching tag, destination and count before the numbers are
            // compared.
            if (TagID == other.TagID && Destination == other.Destination && NumberOfComponents == numberOfComponents)
            {
                if (numberOfComponents == 1)
                    return Value == other.Value;

                // This path needs both arrays to be filled when the count exceeds one.
                for (var i = 0; i < numberOfComponents; i++)
                {
                    if (values![i] != other.values![i])
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            if (NumberOfComponents == 1)
            {
                return Value.ToString();
            }
            else
            {
                // Joins the values with the culture's list separator and a space, as the other
                // multi-value types do.
                var separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ";
                var builder = new StringBuilder(values![0].ToString());
                for (var i = 1; i < values!.Length; i++)
                    builder.Append(separator).Append(values[i].ToString());
                return builder.ToString();
            }
        }
    }

    /// <summary>
    /// Represents a long (unsigned 32-bit) value.
    /// </summary>
    internal class ExifLong : ExifValue
    {
        /// <summary>
        /// Array storage filled by the array constructor or ReadData. It is null otherwise.
        /// </summary>
        private uint[]? values;
        /// <summary>
        /// Not readonly because the internal Value setter writes it. That setter changes only this
        /// field, so while an array is held the getter still returns the array's first element.
        /// </summary>
        private uint value;

        internal ExifLong(uint value)
            : base()
        {
            this.value = value;
            NumberOfComponents = 1;
        }

        /// <summary>
        /// Stores the given array reference, and the count follows its length.
        /// </summary>
        internal ExifLong(uint[] values)
            : base()
        {
            this.values = values ?? throw new ArgumentNullException(nameof(values));
            NumberOfComponents = values.Length;
        }

        /// <summary>
        /// A zero offset means no value and returns null. Otherwise the instance is populated later
        /// by ReadData.
        /// </summary>
        internal static ExifLong? CreateFromOffset(int numberOfComponents, uint data)
        {
            if (data == 0)
                return null;
            return new ExifLong(numberOfComponents, data);
        }

        private ExifLong(int numberOfComponents, uint data) : base()
        {
            NumberOfComponents = numberOfComponents;
            ValueOffset = data;
        }

        /// <summary>
        /// Gets the value type of the EXIF property.
        /// </summary>
        public override ExifDataType DataType { get { return ExifDataType.Long; } }

        /// <summary>
        /// Gets the value of this instance.
        /// </summary>
        /// <remarks>
        /// If an array of values is stored, the first value in the set is returned.
        /// </remarks>
        public uint Value { get { return values == null ? value : values[0]; } internal set { this.value = value; } }

        /// <summary>
        /// Gets the value array stored in this instance.
        /// </summary>
        public uint[] Values { get { return values ?? new uint[] { value }; } }

        /// <summary>
        /// Each component is 4 bytes. For example, a count of 3 needs 12 bytes from mark +
        /// ValueOffset, and the check rejects it if fewer remain.
        /// </summary>
        internal override void ReadData(Stream inputStream, BufferReader2 reader, long mark)
        {
            inputStream.Seek(mark + ValueOffset, SeekOrigin.Begin);
            var length = (long)NumberOfComponents * 4;
            if (NumberOfComponents < 0 || length > int.MaxValue || length > inputStream.Length - inputStream.Position)
                throw new InvalidDataException("EXIF value data extends beyond the end of the stream.");
            reader.ReadFrom(inputStream, (int)length);
            values = reader.ReadUIntArray(NumberOfComponents);
        }

        /// <summary>
        /// One 32-bit value fills the 4-byte field exactly. Two or more need 8 bytes or more and
        /// are staged out of line. A zero count is also staged, writing no elements.
        /// </summary>
        internal override void StageValue(BufferWriter writer)
        {
            if (NumberOfComponents == 1)
            {
                ValueOffset = 0;
                return;
            }
            ValueOffset = (uint)writer.Position;
            writer.WriteUInt32Array(values!, NumberOfComponents);
        }

        internal override void WriteValue(BufferWriter writer)
        {
            // For a single value the number itself occupies the field. Otherwise the field holds
            // the offset recorded by StageValue.
            writer.WriteUInt32(NumberOfComponents == 1 ? Value : ValueOffset);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // The uint is cast to int before the XOR. Values above int.MaxValue become negative
            // but still hash deterministically.
            return base.GetHashCode() ^ (int)Value;
        }

        /// <inheritdoc/>
        public static bool operator ==(ExifLong? left, ExifLong? right)
        {
            return left is not null ? left.Equals(right) : right is null;
        }

        /// <inheritdoc/>
        public static bool operator !=(ExifLong left, ExifLong right)
        {
            return !(left == right);
        }

        /// <inheritdoc/>
        public override bool Equals(object? obj)
        {
            return obj is ExifLong other && Equals(other);
        }

        /// <inheritdoc/>
        public bool Equals(ExifLong? other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            var numberOfComponents = other.NumberOfComponents;
            // Tag, destination and count must match first. A count of one compares Value, and
            // larger counts compare the arrays element by element.
            if (TagID == other.TagID && Destination == other.Destination && NumberOfComponents == numberOfComponents)
            {
                if (numberOfComponents == 1)
                    return Value == other.Value;

                for (var i = 0; i < numberOfComponents; i++)
                {
                    if (values![i] != other.values![i])
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            if (NumberOfComponents == 1)
            {
                return Value.ToString();
            }
            else
            {
                // Multiple values print with the culture's list separator, for example "10, 20".
                var separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ";
                var builder = new StringBuilder(values![0].ToString());
                for (var i = 1; i < values!.Length; i++)
                    builder.Append(separator).Append(values[i].ToString());
                return builder.ToString();
            }
        }
    }

    /// <summary>
    /// Represents either a short or long (unsigned 16/32-bit) integer where the property itself does not define the type.
    /// </summary>
    internal class ExifShortOrLong : ExifValue
    {
        /// <summary>
        /// Scalar storage for a single value of up to 32 bits.
        /// </summary>
        private readonly uint value;
        private uint[]? values;
        /// <summary>
        /// Width used for reading and writing. It is Short when every value fits in 16 bits and
        /// Long otherwise, and DataType reports it.
        /// </summary>
        private readonly ExifDataType actualType;
        internal ExifShortOrLong(uint value)
            : base()
        {
            this.value = value;
            // 65536 is the first number that does not fit in 16 bits. So 65535 is stored as Short,
            // and 65536 switches the value to Long.
            actualType = value < 65536 ? ExifDataType.Short : ExifDataType.Long;
            NumberOfComponents = 1;
        }

        internal ExifShortOrLong(uint[] values)
            : base()
        {
            this.values = values ?? throw new ArgumentNullException(nameof(values));
            NumberOfComponents = values.Length;
            actualType = ExifDataType.Short;
            // One value of 65536 or more makes the whole array Long. For example, {10, 70000, 20}
            // becomes Long, while {10, 20, 30} stays Short. An empty array stays Short.
            for (var i = 0; i < values.Length; i++)
            {
                if (values[i] >= 65536)
                {
                    actualType = ExifDataType.Long;
                    break;
                }
            }
        }

        /// <summary>
        /// The width is taken from the caller because no data exists yet to choose it from. It then
        /// decides how many bytes ReadData reads.
        /// </summary>
        internal static ExifShortOrLong? CreateFromOffset(int numberOfComponents, uint data, ExifDataType actualType)
        {
            if (data == 0)
                return null;
            return new ExifShortOrLong(numberOfComponents, data, actualType);
        }
        private ExifShortOrLong(int numberOfComponents, uint data, ExifDataType actualType)
        {
            NumberOfComponents = numberOfComponents;
            ValueOffset = data;
            this.actualType = actualType;
        }

        /// <summary>
        /// Gets the value type of the EXIF property.
        /// </summary>
        public override ExifDataType DataType { get { return actualType; } }

        /// <summary>
        /// Gets the value of this instance.
        /// </summary>
        /// <remarks>
        /// If an array of values is stored, the first value in the set is returned.
        /// </remarks>
        public uint Value { get { return values == null ? value : values[0]; } }
        /// <summary>
        /// Gets the value array stored in this instance.
        /// </summary>
        public uint[] Values { get { return values ?? new uint[] { value }; } }

        internal override void ReadData(Stream inputStream, BufferReader2 reader, long mark)
        {
            inputStream.Seek(mark + ValueOffset, SeekOrigin.Begin);
            // Bytes per component depend on the width. Three Short components need 6 bytes, and
            // three Long components need 12.
            var length = (long)NumberOfComponents * (actualType == ExifDataType.Short ? 2 : 4);
            if (NumberOfComponents < 0 || length > int.MaxValue || length > inputStream.Length - inputStream.Position)
                throw new InvalidDataException("EXIF value data extends beyond the end of the stream.");
            if (actualType == ExifDataType.Short)
            {
                reader.ReadFrom(inputStream, (int)length);    // ushort/2byte
                // Reads 16-bit items and widens each one to uint, so the array type is the same
                // for both widths.
                values = reader.ReadUShortArrayAsUInts(NumberOfComponents);
            }
            else // Data type Long
            {
                reader.ReadFrom(inputStream, (int)length);    // uint/4byte
                // Long data is read directly as 32-bit unsigned numbers.
                values = reader.ReadUIntArray(NumberOfComponents);
            }
        }

        internal override void StageValue(BufferWriter writer)
        {
            var nc = NumberOfComponents;
            // Reset first so that inline cases never keep an offset from an earlier staging.
            ValueOffset = 0;
            if (actualType == ExifDataType.Short)
            {
                // Short data follows the ExifShort rule: up to two values fit inline, and three or
                // more are staged.
                if (nc > 2)
                {
                    ValueOffset = (uint)writer.Position;
                    // Writes each uint as 16 bits. This loses nothing because Short was only
                    // chosen, or read, for values below 65536.
                    writer.WriteUInt32sAsUInt16s(values!, nc);
                }
            }
            else // Data type Long
            {
                // Long data follows the ExifLong rule: only a single value fits inline.
                if (nc > 1)
                {
                    ValueOffset = (uint)writer.Position;
                    writer.WriteUInt32Array(values!, nc);
                }
            }
        }

        internal override void WriteValue(BufferWriter writer)
        {
            var nc = NumberOfComponents;
            if (actualType == ExifDataType.Short)
            {
                if (nc == 1)
                {
                    // A single short takes 2 bytes, and the advance fills the rest of the 4-byte
                    // field.
                    writer.WriteInt16((int)Value);
                    writer.Advance(2, true);
                    return;
                }
                if (nc == 2)
                {
                    // Two short values fill the field exactly and are read from the array.
                    writer.WriteUInt32sAsUInt16s(values!, 2);
                    return;
                }
                // With three or more short values, the field holds the staged offset.
                writer.WriteUInt32(ValueOffset);
                return;
            }
            // For Long, a single value occupies the field, and otherwise the staged offset does.
            writer.WriteUInt32(nc == 1 ? Value : ValueOffset);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Only the first value joins the base hash, as with the fixed-width integer types.
            return base.GetHashCode() ^ (int)Value;
        }

        /// <inheritdoc/>
        public static bool operator ==(ExifShortOrLong? left, ExifShortOrLong? right)
        {
            return left is not null ? left.Equals(right) : right is null;
        }

        /// <inheritdoc/>
        public static bool operator !=(ExifShortOrLong left, ExifShortOrLong right)
        {
            return !(left == right);
        }

        /// <inheritdoc/>
        public override bool Equals(object? obj)
        {
            return obj is ExifShortOrLong other && Equals(other);
        }

        /// <inheritdoc/>
        public bool Equals(ExifShortOrLong? other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            var numberOfComponents = other.NumberOfComponents;
            // Width is not part of the comparison. Two instances with the same numbers are equal
            // even if one was created from an offset with a different declared width.
            if (TagID == other.TagID && Destination == other.Destination && NumberOfComponents == numberOfComponents)
            {
                if (numberOfComponents == 1)
                    return Value == other.Value;

                // Compares the widened uint arrays element by element, which assumes both arrays
                // are populated.
                for (var i = 0; i < numberOfComponents; i++)
                {
                    if (values![i] != other.values![i])
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            if (NumberOfComponents == 1)
            {
                return Value.ToString();
            }
            else
            {
                var separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ";
                var builder = new StringBuilder(values![0].ToString());
                for (var i = 1; i < values!.Length; i++)
                    builder.Append(separator).Append(values[i].ToString());
                return builder.ToString();
            }
        }
    }


    /// <summary>
    /// Represents a signed long (32-bit) value.
    /// </summary>
    internal class ExifSLong : ExifValue
    {
        /// <summary>
        /// Scalar storage for a single signed 32-bit value.
        /// </summary>
        private readonly int value;
        /// <summary>
        /// Array storage set by the array constructor or ReadData. It is null for scalars and
        /// unread offset instances.
        /// </summary>
        private int[]? values;
        internal ExifSLong(int value)
            : base()
        {
            this.value = value;
            NumberOfComponents = 1;
        }

        internal ExifSLong(int[] values)
            : base()
        {
            this.values = values ?? throw new ArgumentNullException(nameof(values));
            NumberOfComponents = values.Length;
        }
        /// <summary>
        /// A zero offset returns null. Otherwise the instance is filled later by ReadData.
        /// </summary>
        internal static ExifSLong? CreateFromOffset(int numberOfComponents, uint data)
        {
            if (data == 0)
                return null;
            return new ExifSLong(numberOfComponents, data);
        }
        private ExifSLong(int numberOfComponents, uint data)
        {
            NumberOfComponents = numberOfComponents;
            ValueOffset = data;
        }

        /// <summary>
        /// Gets the value type of the EXIF property.
        /// </summary>
        public override ExifDataType DataType { get { return ExifDataType.SLong; } }

        /// <summary>
        /// Gets the value of this instance.
        /// </summary>
        /// <remarks>
        /// If an array of values is stored, the first value in the set is returned.
        /// </remarks>
        public int Value { get { return values == null ? value : values[0]; } }
        /// <summary>
        /// Gets the value array stored in this instance.
        /// </summary>
        public int[] Values { get { return values ?? new int[] { value }; } }

        /// <summary>
        /// Reads 4 bytes per component after the same overflow-safe bounds check as the other
        /// integer types.
        /// </summary>
        internal override void ReadData(Stream inputStream, BufferReader2 reader, long mark)
        {
            inputStream.Seek(mark + ValueOffset, SeekOrigin.Begin);
            var length = (long)NumberOfComponents * 4;
            if (NumberOfComponents < 0 || length > int.MaxValue || length > inputStream.Length - inputStream.Position)
                throw new InvalidDataException("EXIF value data extends beyond the end of the stream.");
            reader.ReadFrom(inputStream, (int)length);
            values = reader.ReadIntArray(NumberOfComponents);
        }

        /// <summary>
        /// Only a single 32-bit value fits in the value field. Two or more values are staged out of
        /// line.
        /// </summary>
        internal override void StageValue(BufferWriter writer)
        {
            if (NumberOfComponents == 1)
            {
                ValueOffset = 0;
                return;
            }
            ValueOffset = (uint)writer.Position;
            writer.WriteInt32Array(values!, NumberOfComponents);
        }

        /// <summary>
        /// Writes the signed value itself for one component, and the staged offset for any other
        /// count.
        /// </summary>
        internal override void WriteValue(BufferWriter writer)
        {
            if (NumberOfComponents == 1)
                writer.WriteInt32(Value);
            else
                writer.WriteUInt32(ValueOffset);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // The first signed value is XORed into the base hash without any cast.
            return base.GetHashCode() ^ Value;
        }

        /// <inheritdoc/>
        public static bool operator ==(ExifSLong? left, ExifSLong? right)
        {
            return left is not null ? left.Equals(right) : right is null;
        }

        /// <inheritdoc/>
        public static bool operator !=(ExifSLong left, ExifSLong right)
        {
            return !(left == right);
        }

        /// <inheritdoc/>
        public override bool Equals(object? obj)
        {
            return obj is ExifSLong other && Equals(other);
        }

        /// <inheritdoc/>
        public bool Equals(ExifSLong? other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            var numberOfComponents = other.NumberOfComponents;
            // Tag, destination and count must match before the values are compared.
            if (TagID == other.TagID && Destination == other.Destination && NumberOfComponents == numberOfComponents)
            {
                if (numberOfComponents == 1)
                    return Value == other.Value;

                for (var i = 0; i < numberOfComponents; i++)
                {
                    if (values![i] != other.values![i])
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            if (NumberOfComponents == 1)
            {
                return Value.ToString();
            }
            else
            {
                // Joins the values with the culture's list separator and a space.
                var separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ";
                var builder = new StringBuilder(values![0].ToString());
                for (var i = 1; i < values!.Length; i++)
                    builder.Append(separator).Append(values[i].ToString());
                return builder.ToString();
            }
        }
    }

    /// <summary>
    /// Unsigned rational value.
    /// </summary>
    internal class ExifRational : ExifValue
    {
        /// <summary>
        /// Interleaved numerator/denominator pairs, [n0, d0, n1, d1, ...]. It is null for
        /// single-pair instances, which use the two fields below.
        /// </summary>
        private uint[]? rationals;
        /// <summary>
        /// Float equivalents derived from the pairs by SetFloatsFromRationals. They are kept in
        /// step with the rationals field whenever an array is held.
        /// </summary>
        private float[]? values;

        /// <summary>
        /// Single-pair storage, used when no array is held. Numerator, Denominator and Value fall
        /// back to these two fields.
        /// </summary>
        private uint numerator;
        private uint denominator;

        /// <summary>
        /// The float is turned into a numerator/denominator pair by PixelOps.FloatFractionParts.
        /// Neither array is allocated, so Value recomputes the float from that pair on every read.
        /// </summary>
        internal ExifRational(float value)
            : base()
        {
            (numerator, denominator) = PixelOps.FloatFractionParts(value);
            NumberOfComponents = 1;
        }

        /// <summary>
        /// Takes the pair as given. Value divides it through PixelOps.FloatFromFraction on each
        /// access.
        /// </summary>
        internal ExifRational(uint numerator, uint denominator)
            : base()
        {
            this.numerator = numerator;
            this.denominator = denominator;
            NumberOfComponents = 1;
        }

        /// <summary>
        /// The floats are converted to pairs first, and then the floats are rebuilt from those
        /// pairs. Values therefore returns the float equivalent of each stored pair, not the
        /// caller's original numbers.
        /// </summary>
        internal ExifRational(float[] values)
            : base()
        {
            FromFloatToRational(values ?? throw new ArgumentNullException(nameof(values)));
            NumberOfComponents = values.Length;
            SetFloatsFromRationals();
        }

        /// <summary>
        /// Takes raw interleaved pairs, and the count comes from the derived float array, which has
        /// Length / 2 entries. Five raw entries give two components, and the fifth entry is never
        /// read.
        /// </summary>
        internal ExifRational(uint[] rawValues)
        {
            rationals = rawValues ?? throw new ArgumentNullException(nameof(rawValues));
            SetFloatsFromRationals();
            NumberOfComponents = values!.Length;
        }

        /// <summary>
        /// A zero offset returns null. Otherwise the pair data is loaded later by ReadData.
        /// </summary>
        internal static ExifRational? CreateFromOffset(int numberOfComponents, uint data)
        {
            if (data == 0)
                return null;
            return new ExifRational(numberOfComponents, data);
        }
        /// <summary>
        /// Records only the count and offset. The fields stay 0 and the arrays null until ReadData
        /// runs.
        /// </summary>
        private ExifRational(int numberOfComponents, uint data)
        {
            NumberOfComponents = numberOfComponents;
            ValueOffset = data;
        }

        /// <summary>
        /// Gets the value type of the EXIF property.
        /// </summary>
        public override ExifDataType DataType { get { return ExifDataType.Rational; } }

        /// <summary>
        /// Gets the numerator of the first value in the rational number pair.
        /// </summary>
        public uint Numerator { get { return rationals == null ? numerator : rationals[0]; } }
        /// <summary>
        /// Gets the denominator of the first value in the rational number pair.
        /// </summary>
        public uint Denominator { get { return rationals == null ? denominator : rationals[1]; } }

        /// <summary>
        /// Gets the floating point equivalent of the first value in the rational number pair.
        /// </summary>
        public float Value { get { return values == null ? PixelOps.FloatFromFraction(numerator, denominator) : values[0]; } }
        /// <summary>
        /// Gets the raw rational value array stored in the instance.
        /// </summary>
        /// <remarks>
        /// <para>Within the array storage, the value and multiplier pairs follow each other.
        /// The values are ordered as value[2x] = numerator, value[2x+1] = denominator
        /// where x is a zero-based index, x = 0, 1, 2, ... <see cref="NumberOfComponents"/> - 1.</para>
        /// </remarks>
        public uint[] RawValues { get { return rationals ?? new uint[] { numerator, denominator }; } }
        /// <summary>
        /// Gets the floating point equivalent of the value and multipier pairs stored within this instance.
        /// </summary>
        public float[] Values { get { return values ?? new float[] { PixelOps.FloatFromFraction(numerator, denominator) }; } }

        /// <summary>
        /// Each rational is two 32-bit numbers, which is 8 bytes per component.
        /// </summary>
        internal override void ReadData(Stream inputStream, BufferReader2 reader, long mark)
        {
            inputStream.Seek(mark + ValueOffset, SeekOrigin.Begin);
            // With 8 bytes per component, a count of 268,435,456 already reaches 2,147,483,648
            // bytes. That exceeds int.MaxValue, and the check below rejects it.
            var length = (long)NumberOfComponents * 8;
            if (NumberOfComponents < 0 || length > int.MaxValue || length > inputStream.Length - inputStream.Position)
                throw new InvalidDataException("EXIF value data extends beyond the end of the stream.");
            reader.ReadFrom(inputStream, (int)length);
            // A single pair goes into the fields and both arrays stay null. Value then computes
            // its float on demand.
            if (NumberOfComponents == 1)
            {
                (numerator, denominator) = reader.ReadUIntPair();
            }
            else
            {
                // Several pairs go into the interleaved array, and the floats are derived at once
                // so Values and ToString can use them.
                rationals = reader.ReadUIntPairArray(NumberOfComponents);
                SetFloatsFromRationals();
            }
        }

        /// <summary>
        /// Rationals never fit in the 4-byte field, because one pair is already 8 bytes. So the
        /// data is always staged and the offset always recorded.
        /// </summary>
        internal override void StageValue(BufferWriter writer)
        {
            ValueOffset = (uint)writer.Position;
            if (NumberOfComponents == 1)
            {
                // Uses the Numerator and Denominator properties, so this works both for the single
                // fields and for a one-pair array.
                writer.WriteUInt32Pair(Numerator, Denominator);
                return;
            }
            // Writes NumberOfComponents pairs from the interleaved array. This requires the array
            // to be populated for counts other than one.
            writer.WriteUInt32PairArray(rationals!, NumberOfComponents);
        }

        /// <summary>
        /// Always writes the offset, because StageValue always places the data out of line.
        /// </summary>
        internal override void WriteValue(BufferWriter writer)
        {
            writer.WriteUInt32(ValueOffset);
        }

        /// <summary>
        /// Converts each float to a pair and places it at slots 2i and 2i+1. For i = 1 the pair
        /// lands in slots 2 and 3.
        /// </summary>
        private void FromFloatToRational(float[] values)
        {
            var nvalues = values.Length;
            var rationals = new uint[nvalues * 2];
            for (var i = 0; i < nvalues; i++)
            {
                (rationals[i << 1], rationals[(i << 1) + 1]) = PixelOps.FloatFractionParts(values[i]);
            }
            // The array is built in a local and assigned only when complete. The local name
            // shadows the field.
            this.rationals = rationals;
        }

        /// <summary>
        /// Requires the rationals array to be set. The float count is half the raw length, rounded
        /// down.
        /// </summary>
        private void SetFloatsFromRationals()
        {
            var rationals = this.rationals!;
            var nrationals = rationals.Length / 2;
            var floats = new float[nrationals];
            for (var i = 0; i < nrationals; i++)
            {
                // Divides each numerator by its denominator through PixelOps.FloatFromFraction.
                floats[i] = PixelOps.FloatFromFraction(rationals[i << 1], rationals[(i << 1) + 1]);
            }
            values = floats;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Mixes the first pair into the base hash. For 1/2, (1 << 4) ^ 2 = 16 ^ 2 = 18, which
            // is then XORed with the base hash.
            return base.GetHashCode() ^ (((int)Numerator << 4) ^ (int)Denominator);
        }

        /// <inheritdoc/>
        public static bool operator ==(ExifRational? left, ExifRational? right)
        {
            return left is not null ? left.Equals(right) : right is null;
        }

        /// <inheritdoc/>
        public static bool operator !=(ExifRational left, ExifRational right)
        {
            return !(left == right);
        }

        /// <inheritdoc/>
        public override bool Equals(object? obj)
        {
            return obj is ExifRational other && Equals(other);
        }

        /// <inheritdoc/>
        public bool Equals(ExifRational? other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            var nc = other.NumberOfComponents;
            if (this.TagID == other.TagID && this.Destination == other.Destination && this.NumberOfComponents == nc)
            {
                // Pairs are compared raw, not by value, so 1/2 and 2/4 are unequal even though
                // both mean 0.5.
                if (nc == 1)
                    return this.Numerator == other.Numerator && this.Denominator == other.Denominator;
                // ni is twice the count. The loop steps by 2 to compare the numerator and the
                // denominator of each pair.
                var ni = nc << 1;
                var rationals = this.rationals!;
                var otherRationals = other.rationals!;
                for (var i = 0; i < ni; i += 2)
                {
                    if (rationals[i] != otherRationals[i] || rationals[i+1] != otherRationals[i+1])
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            if (NumberOfComponents == 1)
            {
                return Value.ToString();
            }
            else
            {
                // Prints the derived floats, not the raw pairs, joined by the culture's list
                // separator. A single component prints Value.
                var separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ";
                var builder = new StringBuilder(values![0].ToString());
                for (var i = 1; i < values!.Length; i++)
                    builder.Append(separator).Append(values[i].ToString());
                return builder.ToString();
            }
        }
    }

    /// <summary>
    /// Signed rational value.
    /// </summary>
    internal class ExifSRational : ExifValue
    {
        /// <summary>
        /// Interleaved signed numerator/denominator pairs, [n0, d0, n1, d1, ...]. It is null for
        /// single-pair instances.
        /// </summary>
        private int[]? rationals;
        /// <summary>
        /// Float equivalents derived from the signed pairs by SetFloatsFromRationals.
        /// </summary>
        private float[]? values;

        /// <summary>
        /// Single-pair storage, used by Numerator, Denominator and Value while no array is held.
        /// </summary>
        private int numerator;
        private int denominator;

        /// <summary>
        /// The signed float is split into a pair by PixelOps.FloatFractionPartsSigned. No arrays
        /// are allocated.
        /// </summary>
        internal ExifSRational(float value)
            : base()
        {
            (numerator, denominator) = PixelOps.FloatFractionPartsSigned(value);
            NumberOfComponents = 1;
        }

        internal ExifSRational(int numerator, int denominator)
            : base()
        {
            this.numerator = numerator;
            this.denominator = denominator;
            NumberOfComponents = 1;
        }

        /// <summary>
        /// Converts to signed pairs and then rebuilds the floats from them. Values reflects the
        /// stored pairs rather than the original input.
        /// </summary>
        internal ExifSRational(float[] values)
            : base()
        {
            FromFloatToRational(values ?? throw new ArgumentNullException(nameof(values)));
            NumberOfComponents = values.Length;
            SetFloatsFromRationals();
        }

        /// <summary>
        /// Takes raw signed pairs. The count is half the array length, so an odd trailing entry is
        /// not counted.
        /// </summary>
        internal ExifSRational(int[] rawValues)
        {
            rationals = rawValues ?? throw new ArgumentNullException(nameof(rawValues));
            SetFloatsFromRationals();
            NumberOfComponents = values!.Length;
        }

        /// <summary>
        /// A zero offset means no value and returns null. Otherwise ReadData fills the instance
        /// later.
        /// </summary>
        internal static ExifSRational? CreateFromOffset(int numberOfComponents, uint data)
        {
            if (data == 0)
                return null;
            return new ExifSRational(numberOfComponents, data);
        }
        private ExifSRational(int numberOfComponents, uint data)
        {
            NumberOfComponents = numberOfComponents;
            ValueOffset = data;
        }

        /// <summary>
        /// Gets the value type of the EXIF property.
        /// </summary>
        public override ExifDataType DataType { get { return ExifDataType.SRational; } }

        /// <summary>
        /// Gets the numerator of the first value in the rational number pair.
        /// </summary>
        public int Numerator { get { return rationals == null ? numerator : rationals[0]; } }
        /// <summary>
        /// Gets the denominator of the first value in the rational number pair.
        /// </summary>
        public int Denominator { get { return rationals == null ? denominator : rationals[1]; } }

        /// <summary>
        /// Gets the floating point equivalent of the first value in the rational number pair.
        /// </summary>
        public float Value { get { return values == null ? PixelOps.FloatFromFractionSigned(numerator, denominator) : values[0]; } }
        /// <summary>
        /// Gets the raw rational value array stored in the instance.
        /// </summary>
        /// <remarks>
        /// <para>Within the array storage, the value and multiplier pairs follow each other.
        /// The values are ordered as value[2x] = numerator, value[2x+1] = denominator
        /// where x is a zero-based index, x = 0, 1, 2, ... <see cref="NumberOfComponents"/> - 1.</para>
        /// </remarks>
        public int[] RawValues { get { return rationals ?? new int[] { numerator, denominator }; } }
        /// <summary>
        /// Gets the floating point equivalent of the value and multipier pairs stored within this instance.
        /// </summary>
        public float[] Values { get { return values ?? new float[] { PixelOps.FloatFromFractionSigned(numerator, denominator) }; } }

        /// <summary>
        /// Reads two 32-bit signed numbers per component, 8 bytes each, after the same bounds
        /// check.
        /// </summary>
        internal override void ReadData(Stream inputStream, BufferReader2 reader, long mark)
        {
            inputStream.Seek(mark + ValueOffset, SeekOrigin.Begin);
            var length = (long)NumberOfComponents * 8;
            if (NumberOfComponents < 0 || length > int.MaxValue || length > inputStream.Length - inputStream.Position)
                throw new InvalidDataException("EXIF value data extends beyond the end of the stream.");
            reader.ReadFrom(inputStream, (int)length);
            // One pair is kept in the fields. Several pairs go to the array, and their floats are
            // derived immediately.
            if (NumberOfComponents == 1)
            {
                (numerator, denominator) = reader.ReadIntPair();
            }
            else
            {
                rationals = reader.ReadIntPairArray(NumberOfComponents);
                SetFloatsFromRationals();
            }
        }

        /// <summary>
        /// Always staged, because a signed pair takes 8 bytes. The offset is taken before the data
        /// is written.
        /// </summary>
        internal override void StageValue(BufferWriter writer)
        {
            ValueOffset = (uint)writer.Position;
            if (NumberOfComponents == 1)
            {
                // The properties cover both the field-held pair and a one-pair array.
                writer.WriteInt32Pair(Numerator, Denominator);
                return;
            }
            writer.WriteInt32PairArray(rationals!, NumberOfComponents);
        }

        /// <summary>
        /// The value field always carries the staged offset.
        /// </summary>
        internal override void WriteValue(BufferWriter writer)
        {
            writer.WriteUInt32(ValueOffset);
        }

        /// <summary>
        /// Signed pairs are written to slots 2i and 2i+1. The finished array replaces the field
        /// only after the loop ends.
        /// </summary>
        private void FromFloatToRational(float[] values)
        {
            var nvalues = values.Length;
            var rationals = new int[nvalues * 2];
            for (var i = 0; i < nvalues; i++)
            {
                (rationals[i << 1], rationals[(i << 1) + 1]) = PixelOps.FloatFractionPartsSigned(values[i]);
            }
            this.rationals = rationals;
        }

        /// <summary>
        /// Requires the rationals array to be set. Each float is numerator over denominator through
        /// PixelOps.FloatFromFractionSigned.
        /// </summary>
        private void SetFloatsFromRationals()
        {
            var rationals = this.rationals!;
            var nrationals = rationals.Length / 2;
            var floats = new float[nrationals];
            for (var i = 0; i < nrationals; i++)
            {
                floats[i] = PixelOps.FloatFromFractionSigned(rationals[i << 1], rationals[(i << 1) + 1]);
            }
            values = floats;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // XORs the shifted numerator and the denominator into the base hash. For -1/2, -16 ^ 2
            // gives -14 before the base hash is mixed in.
            return base.GetHashCode() ^ (Numerator << 4) ^ Denominator;
        }

        /// <inheritdoc/>
        public static bool operator ==(ExifSRational? left, ExifSRational? right)
        {
            return left is not null ? left.Equals(right) : right is null;
        }

        /// <inheritdoc/>
        public static bool operator !=(ExifSRational left, ExifSRational right)
        {
            return !(left == right);
        }

        /// <inheritdoc/>
        public override bool Equals(object? obj)
        {
            return obj is ExifSRational other && Equals(other);
        }

        /// <inheritdoc/>
        public bool Equals(ExifSRational? other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            var nc = other.NumberOfComponents;
            if (TagID == other.TagID && Destination == other.Destination && NumberOfComponents == nc)
            {
                // Raw signed pairs are compared, so -1/2 and 1/-2 are unequal.
                if (nc == 1)
                    return Numerator == other.Numerator && Denominator == other.Denominator;
                var ni = nc << 1;
                var rationals = this.rationals!;
                var otherRationals = other.rationals!;
                // Steps through the interleaved arrays two entries at a time, which needs both
                // arrays populated.
                for (var i = 0; i < ni; i += 2)
                {
                    if (rationals[i] != otherRationals[i] || rationals[i+1] != otherRationals[i+1])
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            if (NumberOfComponents == 1)
            {
                return Value.ToString();
            }
            else
            {
                // Prints the derived floats with the culture's list separator and a space.
                var separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ";
                var builder = new StringBuilder(values![0].ToString());
                for (var i = 1; i < values!.Length; i++)
                    builder.Append(separator).Append(values[i].ToString());
                return builder.ToString();
            }
        }
    }

    /// <summary>
    /// Represents a floating point (32-bit) value.
    /// </summary>
    internal class ExifFloat : ExifValue
    {
        /// <summary>
        /// Scalar storage for a single 32-bit float.
        /// </summary>
        private readonly float value;
        /// <summary>
        /// Array storage set by the array constructor or ReadData. It is null for scalars and
        /// unread offset instances.
        /// </summary>
        private float[]? values;
        internal ExifFloat(float value)
            : base()
        {
            this.value = value;
            NumberOfComponents = 1;
        }

        internal ExifFloat(float[] values)
            : base()
        {
            this.values = values ?? throw new ArgumentNullException(nameof(values));
            NumberOfComponents = values.Length;
        }

        /// <summary>
        /// A zero offset returns null. Otherwise the instance waits for ReadData.
        /// </summary>
        internal static ExifFloat? CreateFromOffset(int numberOfComponents, uint data)
        {
            if (data == 0)
                return null;
            return new ExifFloat(numberOfComponents, data);
        }
        private ExifFloat(int numberOfComponents, uint data)
        {
            NumberOfComponents = numberOfComponents;
            ValueOffset = data;
        }

        /// <summary>
        /// Gets the value type of the EXIF property.
        /// </summary>
        public override ExifDataType DataType { get { return ExifDataType.Float; } }

        /// <summary>
        /// Gets the value of this instance.
        /// </summary>
        /// <remarks>
        /// If an array of values is stored, the first value in the set is returned.
        /// </remarks>
        public float Value { get { return values == null ? value : values[0]; } }
        /// <summary>
        /// Gets the value array stored in this instance.
        /// </summary>
        public float[] Values { get { return values ?? new float[] { value }; } }

        /// <summary>
        /// Reads 4 bytes per component after the overflow-safe bounds check.
        /// </summary>
        internal override void ReadData(Stream inputStream, BufferReader2 reader, long mark)
        {
            inputStream.Seek(mark + ValueOffset, SeekOrigin.Begin);
            var length = (long)NumberOfComponents * 4;
            if (NumberOfComponents < 0 || length > int.MaxValue || length > inputStream.Length - inputStream.Position)
                throw new InvalidDataException("EXIF value data extends beyond the end of the stream.");
            reader.ReadFrom(inputStream, (int)length);
            values = reader.ReadFloatArray(NumberOfComponents);
        }

        /// <summary>
        /// One 32-bit float fits in the value field. Two or more are staged out of line at the
        /// current writer position.
        /// </summary>
        internal override void StageValue(BufferWriter writer)
        {
            if (NumberOfComponents == 1)
            {
                ValueOffset = 0;
                return;
            }
            ValueOffset = (uint)writer.Position;
            writer.WriteSingleArray(values!, NumberOfComponents);
        }

        /// <summary>
        /// Writes the float's own bits for one component, and the staged offset otherwise.
        /// </summary>
        internal override void WriteValue(BufferWriter writer)
        {
            if (NumberOfComponents == 1)
                writer.WriteSingle(Value);
            else
                writer.WriteUInt32(ValueOffset);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Uses the float's own hash for the first value.
            return base.GetHashCode() ^ Value.GetHashCode();
        }

        /// <inheritdoc/>
        public static bool operator ==(ExifFloat? left, ExifFloat? right)
        {
            return left is not null ? left.Equals(right) : right is null;
        }

        /// <inheritdoc/>
        public static bool operator !=(ExifFloat left, ExifFloat right)
        {
            return !(left == right);
        }

        /// <inheritdoc/>
        public override bool Equals(object? obj)
        {
            return obj is ExifFloat other && Equals(other);
        }

        /// <inheritdoc/>
        public bool Equals(ExifFloat? other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            var numberOfComponents = other.NumberOfComponents;
            if (TagID == other.TagID && Destination == other.Destination && NumberOfComponents == numberOfComponents)
            {
                // Uses float ==, so two distinct instances holding NaN compare unequal. The
                // reference check above still makes an instance equal to itself.
                if (numberOfComponents == 1)
                    return Value == other.Value;

                for (var i = 0; i < numberOfComponents; i++)
                {
                    if (values![i] != other.values![i])
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            if (NumberOfComponents == 1)
            {
                return Value.ToString();
            }
            else
            {
                // Joins the floats with the culture's list separator. Each number is also
                // formatted with the current culture.
                var separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ";
                var builder = new StringBuilder(values![0].ToString());
                for (var i = 1; i < values!.Length; i++)
                    builder.Append(separator).Append(values[i].ToString());
                return builder.ToString();
            }
        }
    }

    /// <summary>
    /// Represents an double float (64-bit) value.
    /// </summary>
    internal class ExifDouble : ExifValue
    {
        /// <summary>
        /// Array storage, filled by the array constructor or by ReadData when the count is above
        /// one.
        /// </summary>
        private double[]? values;
        /// <summary>
        /// Not readonly because ReadData stores a single component here instead of in the array.
        /// </summary>
        private double value;
        internal ExifDouble(double value)
            : base()
        {
            this.value = value;
            NumberOfComponents = 1;
        }

        internal ExifDouble(double[] values)
            : base()
        {
            this.values = values ?? throw new ArgumentNullException(nameof(values));
            NumberOfComponents = values.Length;
        }

        /// <summary>
        /// A zero offset returns null. Otherwise data is loaded later by ReadData.
        /// </summary>
        internal static ExifDouble? CreateFromOffset(int numberOfComponents, uint data)
        {
            if (data == 0)
                return null;
            return new ExifDouble(numberOfComponents, data);
        }
        private ExifDouble(int numberOfComponents, uint data)
        {
            NumberOfComponents = numberOfComponents;
            ValueOffset = data;
        }

        /// <summary>
        /// Gets the value type of the EXIF property.
        /// </summary>
        public override ExifDataType DataType { get { return ExifDataType.Double; } }

        /// <summary>
        /// Gets the value of this instance.
        /// </summary>
        /// <remarks>
        /// If an array of values is stored, the first value in the set is returned.
        /// </remarks>
        public double Value { get { return values == null ? value : values[0]; } }
        /// <summary>
        /// Gets the value array stored in this instance.
        /// </summary>
        public double[] Values { get { return values ?? new double[] { value }; } }

        internal override void ReadData(Stream inputStream, BufferReader2 reader, long mark)
        {
            inputStream.Seek(mark + ValueOffset, SeekOrigin.Begin);
            // Each double is 8 bytes, so the overflow-safe bounds check uses 8 per component.
            var length = (long)NumberOfComponents * 8;
            if (NumberOfComponents < 0 || length > int.MaxValue || length > inputStream.Length - inputStream.Position)
                throw new InvalidDataException("EXIF value data extends beyond the end of the stream.");
            reader.ReadFrom(inputStream, (int)length);
            // A single component goes into the scalar field and the array stays null. Several
            // components fill the array.
            if (NumberOfComponents == 1)
                value = reader.ReadDouble();
            else
                values = reader.ReadDoubleArray(NumberOfComponents);
        }

        /// <summary>
        /// Always staged, because even one 8-byte double exceeds the 4-byte value field. The offset
        /// is taken before writing.
        /// </summary>
        internal override void StageValue(BufferWriter writer)
        {
            ValueOffset = (uint)writer.Position;
            if (NumberOfComponents == 1)
            {
                // Value reads either the scalar or the first array element, so both ways of
                // holding one double are written correctly.
                writer.WriteDouble(Value);
                return;
            }
            writer.WriteDoubleArray(values!, NumberOfComponents);
        }

        internal override void WriteValue(BufferWriter writer)
        {
            // The value field always carries the offset recorded by StageValue.
            writer.WriteUInt32(ValueOffset);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // The first double's hash is mixed into the base hash.
            return base.GetHashCode() ^ Value.GetHashCode();
        }

        /// <inheritdoc/>
        public static bool operator ==(ExifDouble? left, ExifDouble? right)
        {
            return left is not null ? left.Equals(right) : right is null;
        }

        /// <inheritdoc/>
        public static bool operator !=(ExifDouble left, ExifDouble right)
        {
            return !(left == right);
        }

        /// <inheritdoc/>
        public override bool Equals(object? obj)
        {
            return obj is ExifDouble other && Equals(other);
        }

        /// <inheritdoc/>
        public bool Equals(ExifDouble? other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            var numberOfComponents = other.NumberOfComponents;
            if (TagID == other.TagID && Destination == other.Destination && NumberOfComponents == numberOfComponents)
            {
                // Uses double ==, so 0.0 and -0.0 compare equal, while NaN never equals another
                // instance's NaN.
                if (numberOfComponents == 1)
                    return Value == other.Value;

                // For counts above one, every element must match, which requires both arrays to be
                // populated.
                for (var i = 0; i < numberOfComponents; i++)
                {
                    if (values![i] != other.values![i])
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            if (NumberOfComponents == 1)
            {
                return Value.ToString();
            }
            else
            {
                // Joins the doubles with the current culture's list separator and a space.
                var separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ";
                var builder = new StringBuilder(values![0].ToString());
                for (var i = 1; i < values!.Length; i++)
                    builder.Append(separator).Append(values[i].ToString());
                return builder.ToString();
            }
        }
    }
}
