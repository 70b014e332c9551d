using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
    /// <summary>
    /// Represents an ICC profile object.
    /// </summary>
    [System.ComponentModel.EditorBrowsable]
    public class ICCProfile : PdfDictWrapper
    {
        /// <summary>
        /// Wraps an existing PDF stream without validating its header.
        /// </summary>
        private ICCProfile(PdfStreamObjectBase source) : base(source)
        { }

        internal ICCProfile(byte[] metadata, int n) : base(new SourceStreamObject(metadata))
        {
            // Records N from the header-derived component count, so it matches the embedded data.
            this.m_PdfObject.SetInt(PdfName.Std.N, n);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ICCProfile"/> class.
        /// </summary>
        public ICCProfile() : base(new SourceStreamObject(new byte[0]))
        { }

        internal static ICCProfile FromStream(EldeRaDocument doc, PdfStreamObjectBase stream)
        {
            return new ICCProfile(stream);
        }

        private protected override PdfWrapperBase at(MergeDocumentsData mdd)
        {
            return new ICCProfile(null);
        }

        /// <exclude/>
        internal static bool TryParse(byte[] data, out int components)
        {
            var iccHeader = new IccBuffer();
            iccHeader.Bytes = data;
            components = 0;
            // An ICC header is 128 bytes; shorter data is rejected before any fixed-offset read.
            if (iccHeader.Bytes.Length < 128)
                return false;

            // Bytes 36 to 39 must hold the profile file signature. Each byte is mapped directly to
            // one char.
            var signature = ReadSignature(36, ref iccHeader); // Ensure it's an ICC profile
            if (signature != "acsp")
                return false;

            // Bytes 16 to 19 give the data color space signature. Unknown signatures fail the
            // parse, and components stays 0.
            string colorSpace = ReadSignature(16, ref iccHeader);
            return ColorSpaceComponents.TryGetValue(colorSpace, out components);
        }

        private static string ReadSignature(int offset, ref IccBuffer buffer)
        {
            var chars = new[] { (char)buffer.Bytes[offset], (char)buffer.Bytes[offset + 1], (char)buffer.Bytes[offset + 2], (char)buffer.Bytes[offset + 3] };
            return new String(chars);
        }

        /// <summary>
        /// Keys are four chars wide and padded with trailing spaces, so lookups must keep the exact
        /// padding.
        /// </summary>
        private static readonly Dictionary<string, int> ColorSpaceComponents =
            new Dictionary<string, int>
            {
                {"XYZ ", 3},
                {"Lab ", 3},
                {"Luv ", 3},
                {"YCbr", 3},
                {"Yxy ", 3},
                {"RGB ", 3},
                {"GRAY", 1},
                {"HSV ", 3},
                {"HLS ", 3},
                {"CMYK", 4},
                {"CMY ", 3},
            };

        /// <exclude />
        public System.IO.Stream GetMetadata()
        {
            return GetPdfStream();
        }

        /// <exclude />
        public void SetMetadata(byte[] metadata)
        {
            this.b(metadata);
        }

        /// <summary>
        /// Gets or sets the number of color components.
        /// 1 for DeviceGray, 3 for DeviceRGB, 4 for DeviceCMYK. The default value is 1.
        /// </summary>
        public int ComponentCount
        {
            // N defaults to 1 when the entry is absent.
            get { return this.m_PdfObject.GetInt(PdfName.Std.N, 1); }
            set
            {
                // Setting the current value is a no-op, so the current count is accepted even if
                // it is not 1, 3 or 4.
                if (ComponentCount == value) return;
                switch (value)
                {
                    case 1:
                    case 3:
                    case 4:
                        break;
                    default:
                        throw new ArgumentException();
                }
                this.m_PdfObject.SetInt(PdfName.Std.N, value);
            }
        }

        internal GrapeCity.Documents.Core.GroupKind AlternateColorSpace
        {
            get
            {
                return
                    GrapeCity.Documents.OpenType.PdfResolveHelpers.GetDictObjectInline<GrapeCity.Documents.Core.GroupKind, IPdfObject>(
                        m_PdfObject, PdfName.Std.Alternate, null, GrapeCity.Documents.Core.GroupKind.Parse);
            }
            set
            {
                this.m_PdfObject.Set(PdfName.Std.Alternate, (IPdfObject)value);
            }
        }

        /// <summary>
        /// Gets or sets the range of each color component: array of N*2 numbers.
        /// </summary>
        public float[] Range
        {
            get
            {
                return this.m_PdfObject.GetFloatArray(PdfName.Std.Range);
            }
            set
            {
                // A non-null Range must hold exactly two numbers per component. Set ComponentCount
                // first, because changing it later does not renvozoate Range.
                if (value != null && value.Length != this.ComponentCount * 2) throw new ArgumentException();
                this.m_PdfObject.SetFloatArray(PdfName.Std.Range, value);
            }
        }

        /// <summary>
        /// Creates an <see cref="ICCProfile"/> instance from metadata.
        /// </summary>
        /// <param name="metadata">Metadata to create the profile from.</param>
        /// <returns>An <see cref="ICCProfile"/> instance, or null if metadata is not a valid ICC profile.</returns>
        public static ICCProfile Create(Stream metadata)
        {
            using (var ms = new MemoryStream())
            {
                // The whole source stream is copied into memory before parsing, so the stream is
                // not needed afterwards.
                BitFlags.bl(metadata, ms);
                var bytes = ms.ToArray();
                int n;
                // Data with an unrecognized header yields null rather than throwing.
                if (!TryParse(bytes, out n)) return null;
                return new ICCProfile(bytes, n);
            }
        }

        /// <summary>
        /// Creates an <see cref="ICCProfile"/> instance from a file.
        /// </summary>
        /// <param name="fileName">Name of the file to read.</param>
        /// <returns>An <see cref="ICCProfile"/> instance, or null if metadata is not a valid ICC profile.</returns>
        public static ICCProfile Create(string fileName)
        {
            // Opens the file read-only and lets other readers share it. The file is closed once
            // the profile bytes have been copied.
            using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                return Create(fs);
        }

        [StructLayout(LayoutKind.Auto)]
        private struct IccBuffer
        {
            public byte[] Bytes;
        }
    }
}
