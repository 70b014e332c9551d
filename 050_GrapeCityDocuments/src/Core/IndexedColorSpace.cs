/*
 * Wraps an Indexed color space array. Element 1 is the base color space, element 2 the highest
 * index (hival) and element 3 the lookup bytes, given as a string or a stream. GetLookupTable
 * builds a palette once by converting each group of base-space bytes into an opaque ARGB color
 * through the base space's own table. It caches the result even when building fails. IndexedValue
 * stores one integer index, clamps it to 0..hival and reads its color from that palette. The class
 * also serves as an IPdfArray itself by forwarding to the wrapped array.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Keeps the raw array rather than deriving from ArrayColorSpace, and implements IPdfArray by
    /// delegation.
    /// </summary>
    internal class IndexedColorSpace : GroupKind, IPdfArray, IPdfObject
    {
        private IPdfArray array;

        public IndexedColorSpace(IPdfArray array)
        {
            this.array = array;
        }

        private protected override GrapeCity.Documents.Pdf.Wrappers.PdfWrapperBase at(
            GrapeCity.Documents.Pdf.MergeDocumentsData mdd)
        {
            return new IndexedColorSpace(null);
        }

        internal override GroupKind.PaintSpec CreateValue()
        {
            // Index 0 is the default value.
            return new IndexedColorSpace.IndexedValue(this, 0);
        }

        internal override GroupKind.PaintSpec ParseValue(
            IList<IPdfObject> operands, int offset, ResourceContext context)
        {
            // Reads the single operand that ends offset places before the end of the list. A
            // non-number yields null, and the AsInt result is cast to int.
            IPdfNumber number = operands[operands.Count - offset - 1] as IPdfNumber;
            return number == null ? null : new IndexedColorSpace.IndexedValue(this, (int)number.AsInt());
        }

        /// <exclude/>
        internal override GroupKind.ColorLookupTable GetLookupTable()
        {
            // The lookupBuilt flag caches the palette even when building it failed, so later lookups return
            // null without rebuilding.
            if (!lookupBuilt)
            {
                this.lookupBuilt = true;

                this.lookupTable = IndexedColorSpace.IndexedTransform.Create(this);
            }
            return lookupTable;
        }

        /// <exclude/>
        internal bool TryGetHival(out int hival)
        {
            return this.array.TryGetInt(2, out hival, true);
        }

        /// <exclude/>
        internal bool TryGetLookupBytes(out byte[] bytes)
        {
            IPdfObject obj;
            // Element 3 may be a string or a stream; any other object, or none, gives false with
            // null bytes.
            if (this.array.TryGet(3, out obj, true))
            {
                IPdfString str = obj as IPdfString;
                if (str != null)
                {
                    bytes = str.String.Bytes;
                    return true;
                }
                PdfStreamObjectBase stream = obj as PdfStreamObjectBase;
                if (stream != null)
                {
                    bytes = stream.GetDataBytes();
                    return true;
                }
            }
            bytes = null;
            return false;
        }

        internal GroupKind BaseColorSpace
        {
            get
            {
                // Base space comes from element 1, resolved through GroupKind.Parse; Create treats
                // null as failure.
                return PdfResolveHelpers.GetArrayObjectInline<GroupKind, IPdfObject>(array, 1, null, GroupKind.Parse);
            }
        }

        private IndexedTransform lookupTable;
        private bool lookupBuilt;

        /// <exclude/>
        internal byte[] LookupData
        {
            get
            {
                // Uses the same resolution as TryGetLookupBytes but reports failure as null.
                IPdfObject obj;
                if (!this.array.TryGet(3, out obj, true))
                    return null;
                IPdfString str = obj as IPdfString;
                if (str != null)
                {
                    return str.String.Bytes;
                }
                PdfStreamObjectBase stream = obj as PdfStreamObjectBase;
                if (stream != null)
                {
                    return stream.GetDataBytes();
                }
                return null;
            }
        }

        /// <exclude />
        public override IPdfObject PdfObject
        {
            get
            {
                return this.array;
            }
            internal set
            {
                // The setter casts, so a non-null object that is not an IPdfArray throws
                // InvalidCastException.
                this.array = (IPdfArray)value;
            }
        }

        /// <exclude/>
        internal override int ComponentCount => 1;

        /// <exclude/>
        internal override int OutputComponentCount => 1;

        /// <summary>
        /// These explicit members forward to the wrapped array, so reads and the Changed flag
        /// reflect that array.
        /// </summary>
        IList<IPdfObject> IPdfArray.Array => array.Array;

        bool IPdfArray.Changed { get => array.Changed; set => array.Changed = value; }

        bool IPdfArray.IsCollection => false;

        /// <exclude/>
        internal class IndexedTransform : GroupKind.ColorLookupTable
        {
            /// <summary>
            /// Highest valid palette index; both TryConvertFloats and IndexedValue clamp to
            /// 0..HighValue.
            /// </summary>
            public int HighValue;

            /// <summary>
            /// Holds hival+1 opaque ARGB entries, one per index.
            /// </summary>
            public uint[] Palette;

            internal static IndexedColorSpace.IndexedTransform Create(IndexedColorSpace colorSpace)
            {
                int hival;
                if (!colorSpace.TryGetHival(out hival))
                {
                    return null;
                }
                byte[] lookup;
                if (!colorSpace.TryGetLookupBytes(out lookup))
                    return null;
                var baseSpace = colorSpace.BaseColorSpace;
                if (baseSpace == null)
                {
                    return null;
                }
                int count = baseSpace.ComponentCount;
                // Rejects a base space with no components, a negative hival, or too few lookup
                // bytes; the long arithmetic keeps count*(hival+1) from overflowing int. Example:
                // 3 components with hival 255 need 768 bytes, and any extra bytes are ignored.
                if (count <= 0 || hival < 0 || (long)count*((long)hival + 1) > lookup.Length)
                {
                    return null;
                }
                var baseTable = baseSpace.GetLookupTable();
                if (baseTable == null)
                {
                    return null;
                }
                // One scratch array is refilled for every palette entry.
                float[] components = new float[count];
                int pos = 0;
                uint[] palette = new uint[hival + 1];

                for (int entry = 0; entry <= hival; entry++)
                {
                    uint color;
                    for (int c = 0; c < count; c++)
                    {
                        // Each byte becomes 0..1 by dividing by 255, so 128 gives about 0.502; pos
                        // advances through the lookup bytes count at a time.
                        components[c] = (lookup[pos]/255f);
                        pos++;
                    }
                    // A single entry that fails to convert discards the whole palette.
                    if (!baseTable.TryConvertFloats(components, out color))
                    {
                        return null;
                    }
                    // ORing 0xFF000000 makes every palette entry fully opaque.
                    palette[entry] = color | 4278190080u;
                }
                return new IndexedColorSpace.IndexedTransform() {Palette = palette, HighValue = hival};
            }

            internal override float[] ConvertFloats(int bits)
            {
                // Returns the index range for the given bit depth; 8 bits gives {0, 255}.
                return new float[]
                {
                    0,
                    (1 << bits) - 1,
                };
            }

            internal override bool TryConvertFloats(float[] values, out uint color)
            {
                // Math.Round uses banker's rounding, so 2.5 gives 2. The result is then clamped:
                // 300 with hival 255 gives 255, and -2 gives 0.
                int index = (int)Math.Round(values[0]);
                index = Math.Min(this.HighValue, Math.Max(0, index));
                color = this.Palette[index];
                return true;
            }

            /// <exclude/>
            public IndexedTransform()
            {
            }
        }

        /// <exclude/>
        internal class IndexedValue : GroupKind.PaintSpec
        {
            protected readonly IndexedColorSpace owner;

            public readonly int Index;

            /// <exclude/>
            public IndexedValue(IndexedColorSpace colorSpace, int index)
            {
                this.owner = colorSpace;
                this.Index = index;
            }

            internal override void WriteEntry(ContentWriter writer, PageResources resources, bool fill)
            {
                this.WriteKeyedEntry(writer, resources, fill, this.owner);
            }

            internal override void WriteBody(ContentWriter writer)
            {
                writer.WriteInt(this.Index);
            }

            public override bool IsEqualTo(GroupKind.PaintSpec other)
            {
                IndexedColorSpace.IndexedValue value = other as IndexedColorSpace.IndexedValue;
                // Compares only Index; unlike Equals, it ignores the owning color space.
                return value != null && this.Index == value.Index;
            }

            public override string ToString()
            {
                return "[" + this.Index.ToString() + "] (" + this.ColorSpace.ToString() + ")";
            }

            public override bool Equals(object obj)
            {
                IndexedColorSpace.IndexedValue value = obj as IndexedColorSpace.IndexedValue;
                return value != null && this.owner == value.owner && this.Index == value.Index;
            }

            public override int GetHashCode()
            {
                return this.Index ^ this.owner.GetHashCode();
            }

            public override bool TryGetColor(byte alpha, out Color color)
            {
                // GetLookupTable here returns only an IndexedTransform or null, so the cast holds.
                IndexedColorSpace.IndexedTransform transform = (IndexedColorSpace.IndexedTransform)this.owner.GetLookupTable();
                if (transform == null)
                {
                    color = default(Color);
                    return false;
                }
                // A parsed Index may lie outside 0..hival, so it is clamped as TryConvertFloats
                // does.
                int index = Math.Min(transform.HighValue, Math.Max(0, this.Index));
                // The caller's alpha replaces the palette's opaque alpha; only the low 24 RGB bits
                // of the entry survive.
                color = Color.FromArgb((int)(alpha << 24) | ((int)transform.Palette[index] & 16777215));
                return true;
            }

            public override GroupKind ColorSpace
            {
                get { return this.owner; }
            }
        }
    }
}
