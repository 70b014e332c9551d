using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
    /// <summary>
    /// Represents an ICC profile stream in a PDF document, which is part of an ICCBased color space.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ICCProfile : PdfDictWrapper
    {
        private ICCProfile(PdfStreamObjectBase obj)
            : base(obj)
        {
        }

        /// <summary>
        /// Initializes a new, empty instance of the <see cref="ICCProfile"/> class.
        /// </summary>
        public ICCProfile()
            : base(new DataSourceStreamObject(new byte[0]))
        {
        }

        /// <summary>
        /// Wraps the raw profile bytes in a new stream object and records the component count as N.
        /// </summary>
        internal ICCProfile(byte[] data, int nComps)
            : base(new DataSourceStreamObject(data))
        {
            this.m_PdfObject.SetInt(PdfName.Std.N, nComps);
        }

        /// <summary>
        /// Returns the contents of the ICC profile as a stream of bytes.
        /// </summary>
        public Stream GetMetadata()
        {
            return GetPdfStream();
        }

        /// <summary>
        /// Sets the ICC profile as a stream of bytes.
        /// </summary>
        /// <param name="metadata">The ICC profile.</param>
        public void SetMetadata(byte[] metadata)
        {
            this.SetStreamData(metadata);
        }

        /// <summary>
        /// Gets the number of components for this ICC profile. This can only be 1, 3 or 4.
        /// </summary>
        public int N
        {
            get
            {
                // Defaults to 1 when N is absent.
                return m_PdfObject.GetInt(PdfName.Std.N, 1);
            }
            set
            {
                // Setting the current value is a no-op, so an out-of-range value equal to a stored
                // one is not rejected.
                if (this.N == value)
                    return;

                if (value != 1 && value != 3 && value != 4)
                    throw new ArgumentException();
                m_PdfObject.SetInt(PdfName.Std.N, value);
            }
        }
        /// <summary>
        /// Maps the four-character color space signature of a profile header, trailing spaces
        /// included, to its component count.
        /// </summary>
        private static readonly Dictionary<string, int> sig_to_ncomp = new Dictionary<string, int>
        {
            ["XYZ "] = 3, ["Lab "] = 3, ["Luv "] = 3, ["YCbr"] = 3, ["Yxy "] = 3, ["RGB "] = 3, ["GRAY"] = 1,
            ["HSV "] = 3, ["HLS "] = 3, ["CMYK"] = 4, ["CMY "] = 3
        };

        /// <summary>
        /// Needs at least the 128-byte profile header; shorter data, a missing 'acsp' marker or an
        /// unknown color space signature all return false with the count left at 0.
        /// </summary>
        internal static bool TryGetComponentCount(byte[] data, out int nColorComponents)
        {
            nColorComponents = 0;
            if (data.Length < 128)
                return false;

            // http://www.color.org/icc32.pdf
            string signature = GetSignature(36); // 'acsp'
            if (signature != "acsp")
                return false;
            // Bytes 16 to 19 of the header hold the data color space signature, such as "RGB " or
            // "CMYK".
            string spaceType = GetSignature(16);
            return sig_to_ncomp.TryGetValue(spaceType, out nColorComponents);

            string GetSignature(int index)
            {
                // Each byte is cast directly to a char, so the signature compares as plain ASCII.
                char[] chars = {
                    (char) data[index],
                    (char) data[index + 1],
                    (char) data[index + 2],
                    (char) data[index + 3]
                };
                return new string(chars);
            }
        }

        /// <summary>
        /// Creates a new ICC profile from a stream. If the stream contains data that
        /// is not a profile, this method returns null.
        /// </summary>
        /// <param name="metadata">The stream containing the profile.</param>
        /// <returns>The new profile or null.</returns>
        public static ICCProfile Create(Stream metadata)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BitFlags.CopyStream(metadata, ms, false);
                byte[] data = ms.ToArray();

                int nComp;
                if (!TryGetComponentCount(data, out nComp))
                    return null;
                return new ICCProfile(data, nComp);
            }
        }

        internal static ICCProfile FromStreamObject(EldeRaDocument doc, PdfStreamObjectBase stream)
        {
            return new ICCProfile(stream);
        }

        /// <summary>
        /// Creates a new ICC profile from a file. If the file is not valid or contains data that
        /// is not a profile, this method returns null.
        /// </summary>
        /// <param name="fileName">The path of the file containing the profile.</param>
        /// <returns>The new profile or null.</returns>
        public static ICCProfile Create(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return Create(fs);
            }
        }

        /// <summary>
        /// Returns an empty wrapper; its contents are expected to be filled by the merge copy step.
        /// </summary>
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
        {
            return new ICCProfile((PdfStreamObjectBase)null);
        }

        internal global::GrapeCity.Documents.Core.GroupKind AlternateColorSpace
        {
            get
            {
                return PdfResolveHelpers.GetDictWrapperInline<global::GrapeCity.Documents.Core.GroupKind, IPdfObject>(m_PdfObject, PdfName.Std.Alternate, null, global::GrapeCity.Documents.Core.GroupKind.Parse);
            }
            set
            {
                IPdfDictExt.Set(m_PdfObject, PdfName.Std.Alternate, value);
            }
        }

        /// <summary>
        /// Returns the Range array for this ICC profile, or null.
        /// </summary>
        public float[] Range
        {
            get
            {
                return m_PdfObject.GetFloatArray(PdfName.Std.Range, false);
            }
            // A non-null Range must hold one min/max pair per component, e.g. 8 values when N is
            // 4; null is allowed.
            set
            {
                if (value != null && value.Length != this.N * 2)
                {
                    throw new ArgumentException();
                }
                m_PdfObject.SetFloatArray(PdfName.Std.Range, value);
            }
        }
    }
}
