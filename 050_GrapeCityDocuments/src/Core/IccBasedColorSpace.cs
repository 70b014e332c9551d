/*
 * Wraps an ICCBased color space array whose element 1 is an ICC profile stream, read through
 * GrayColorSpace. The profile's N sets the component count, so CreateValue, ParseValue and both
 * count properties fall back to zero or -1 components when no profile can be read. GetLookupTable
 * builds an IccBasedTransform once and caches it. That transform hands component values to the
 * alternate space's table, or to a device gray, RGB or CMYK table chosen by N. IccBasedValue holds
 * the component floats, writes them to content and turns them into a Color through the cached
 * table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Derives from ArrayColorSpace, which supplies wrappedArray, the colorSpace field and the
    /// value base class used below.
    /// </summary>
    internal class IccBasedColorSpace : ArrayColorSpace
    {
        /// <exclude/>
        public IccBasedColorSpace(IPdfArray array)
            : base(array)
        {
        }

        private protected override GrapeCity.Documents.Pdf.Wrappers.PdfWrapperBase at(
            GrapeCity.Documents.Pdf.MergeDocumentsData mdd)
        {
            return new IccBasedColorSpace(null);
        }

        internal override GroupKind.PaintSpec CreateValue()
        {
            var profile = GrayColorSpace;
            // With no readable profile, the default value holds an empty component array.
            int count = profile == null ? 0 : profile.N;
            return new IccBasedColorSpace.IccBasedValue(this, new float[count]);
        }

        internal override GroupKind.PaintSpec ParseValue(
            IList<IPdfObject> operands, int offset, ResourceContext context)
        {
            GrapeCity.Documents.Pdf.Graphics.ColorSpaces.ICCProfile profile = this.GrayColorSpace;
            if (profile == null)
            {
                return null;
            }
            int count = profile.N;
            // Returns null when fewer than N operands exist at all.
            if (operands.Count < count)
            {
                return null;
            }
            float[] components = new float[count];
            // Takes the N operands that end offset places before the end of the list, keeping
            // their order. Example: 5 operands, offset 0 and N 3 make i=2 read index 4, i=1 index
            // 3 and i=0 index 2. Any non-number among them makes the whole value null.
            for (int i = count - 1; i >= 0; i--)
            {
                IPdfNumber number = operands[operands.Count - offset - (count - i)] as IPdfNumber;
                if (number == null)
                {
                    return null;
                }
                components[i] = (float)number.AsFloat();
            }
            return new IccBasedColorSpace.IccBasedValue(this, components);
        }

        /// <exclude/>
        internal override GroupKind.ColorLookupTable GetLookupTable()
        {
            // The lookupBuilt flag caches the result even when it is null, so a failed build is not retried
            // on every color lookup.
            if (!lookupBuilt)
            {
                this.lookupBuilt = true;

                this.lookupTable = IccBasedColorSpace.IccBasedTransform.Create(this);
            }
            return lookupTable;
        }

        internal GrapeCity.Documents.Pdf.Graphics.ColorSpaces.ICCProfile GrayColorSpace
        {
            get
            {
                // Evaluated on each get, so each method here copies it into a local once per call.
                return PdfResolveHelpers.GetArrayObjectInline<GrapeCity.Documents.Pdf.Graphics.ColorSpaces.ICCProfile, PdfStreamObjectBase>(
                    wrappedArray, 1, null, GrapeCity.Documents.Pdf.Graphics.ColorSpaces.ICCProfile.FromStreamObject);
            }
        }

        private IccBasedTransform lookupTable;
        private bool lookupBuilt;

        /// <exclude/>
        internal override int ComponentCount
        {
            get
            {
                GrapeCity.Documents.Pdf.Graphics.ColorSpaces.ICCProfile profile = this.GrayColorSpace;
                return profile == null ? 0 : profile.N;
            }
        }

        internal override int OutputComponentCount
        {
            get
            {
                GrapeCity.Documents.Pdf.Graphics.ColorSpaces.ICCProfile profile = this.GrayColorSpace;
                // Unlike ComponentCount, a missing profile gives -1 here rather than 0.
                return profile == null ? -1 : profile.N;
            }
        }

        /// <exclude/>
        internal class IccBasedTransform : GroupKind.ColorLookupTable
        {
            /// <exclude/>
            public float[] Ranges;

            /// <summary>
            /// Table that does the real conversion; TryConvertFloats forwards to it.
            /// </summary>
            public GroupKind.ColorLookupTable BaseTransform;

            internal static IccBasedColorSpace.IccBasedTransform Create(IccBasedColorSpace colorSpace)
            {
                GrapeCity.Documents.Pdf.Graphics.ColorSpaces.ICCProfile profile = colorSpace.GrayColorSpace;
                if (profile == null)
                {
                    EldeRaDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning,
                        GrapeCity.Documents.Pdf.Localization.Strings.ImageDecoderICCBasedColorProfileNotSpecified));
                    return null;
                }
                int count = profile.N;
                GroupKind.ColorLookupTable baseTable;
                var alternate = profile.AlternateColorSpace;
                if (alternate != null)
                {
                    // An alternate space takes precedence; if it yields no table, Create returns
                    // null instead of falling back to the N-based device tables.
                    baseTable = alternate.GetLookupTable();
                    if (baseTable == null) return null;
                }
                else
                {
                    // Without an alternate, N picks a device table: 1 is gray, 3 is RGB and 4 is
                    // CMYK. Any other N, such as 2, yields no table.
                    switch (count)
                    {
                        case 1:
                            baseTable = GraySpaces.DeviceGray2.Instance;
                            break;
                        case 3:
                            baseTable = ColorConversion.DeviceRgb.Instance;
                            break;
                        case 4:
                            baseTable = CmykSpaces.DeviceCmyk.Instance;
                            break;
                        default:
                            return null;
                    }
                }

                var ranges = profile.Range;
                // A missing Range, or one not holding exactly two numbers per component, is
                // replaced by 0..1 for every component. For example, N 3 gives {0,1,0,1,0,1}.
                if (ranges == null || ranges.Length != count * 2)
                {
                    ranges = new float[count * 2];
                    for (int i = 0; i < ranges.Length; i += 2)
                    {
                        ranges[i] = 0;
                        ranges[i + 1] = 1;
                    }
                }

                return new IccBasedColorSpace.IccBasedTransform() {BaseTransform = baseTable, Ranges = ranges};
            }

            /// <summary>
            /// Ignores bits and returns the per-component min/max pairs.
            /// </summary>
            internal override float[] ConvertFloats(int bits)
            {
                return this.Ranges;
            }

            internal override bool TryConvertFloats(float[] values, out uint color)
            {
                // Components go to the base table unchanged; Ranges is not applied here.
                return this.BaseTransform.TryConvertFloats(values, out color);
            }

            /// <exclude/>
            public IccBasedTransform()
            {
            }
        }

        /// <exclude/>
        internal class IccBasedValue : ArrayColorSpace.ColorValueBase
        {
            public readonly float[] Components;
            /// <exclude/>
            public IccBasedValue(IccBasedColorSpace colorSpace, float[] components)
                : base(colorSpace)
            {
                // Stores the caller's array itself, so later changes to that array show through
                // this value.
                this.Components = components;
            }

            /// <summary>
            /// Writes the components in array order, one float each.
            /// </summary>
            internal override void WriteBody(ContentWriter writer)
            {
                for (int i = 0; i < this.Components.Length; i++)
                {
                    writer.WriteFloat(this.Components[i]);
                }
            }

            public override bool IsEqualTo(GroupKind.PaintSpec other)
            {
                IccBasedColorSpace.IccBasedValue value = other as IccBasedColorSpace.IccBasedValue;
                // Only the type and BitFlags.ba on the two component arrays decide; unlike Equals,
                // the owning color space is not compared.
                return value != null && BitFlags.ba(this.Components, value.Components);
            }

            public override string ToString()
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder("[");
                sb.Append(this.Components[0].ToString());
                for (int i = 1; i < this.Components.Length; i++)
                {
                    sb.Append(", ");
                    sb.Append(this.Components[i].ToString());
                }

                sb.Append("] (");
                sb.Append(this.ColorSpace.ToString());
                sb.Append(")");
                return sb.ToString();
            }

            public override bool Equals(object obj)
            {
                IccBasedColorSpace.IccBasedValue value = obj as IccBasedColorSpace.IccBasedValue;
                return value != null && this.colorSpace == value.colorSpace && BitFlags.ba(this.Components, value.Components);
            }

            public override int GetHashCode()
            {
                // Hashes the component values and the color space, so values that are
                // Equals-equal hash alike.
                unchecked
                {
                    // Starts from the color space hash and folds in each component with factor 31.
                    // For example, components {a, b} give (h*31 + hash(a))*31 + hash(b).
                    int hash = this.colorSpace.GetHashCode();
                    for (int i = 0; i < this.Components.Length; i++)
                    {
                        hash = hash * 31 + this.Components[i].GetHashCode();
                    }
                    return hash;
                }
            }

            public override bool TryGetColor(byte alpha, out Color color)
            {
                // The table is built on first use and cached by the color space, so repeated calls
                // do not rebuild it.
                var table = this.colorSpace.GetLookupTable();
                if (table == null)
                {
                    color = default(Color);
                    return false;
                }

                bool converted;
                uint argb;
                // The Color below is built even when conversion fails; the return value reports
                // whether it succeeded.
                converted = table.TryConvertFloats(this.Components, out argb);
                // Keeps the low 24 RGB bits and puts the caller's alpha in the top byte. Example:
                // argb 0xFF336699 with alpha 0x80 becomes 0x80336699.
                argb &= 16777215u;
                argb |= ((uint)alpha << 24);
                color = Color.FromArgb((int)argb);
                return converted;
            }
        }
    }
}
