/*
 * Wraps a Type1 font program stream whose Length1, Length2 and Length3 entries give its cleartext,
 * encrypted and trailer portion sizes. CreateType1Font reads the whole stream and hands it to
 * Type1Font with the first two lengths. Subtype here reads and writes the dictionary directly
 * instead of the base-class field.
 */
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Text;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    internal class Type1FontWrapper : FontWrapperBase
    {
        internal Type1FontWrapper(PdfStreamObjectBase stream) : base(stream)
        {
        }

        internal static Type1FontWrapper Create(EldeRaDocument doc, PdfStreamObjectBase stream)
        {
            var ret = new Type1FontWrapper(stream);
            // Copies the dictionary's Subtype into the base field so base-class code sees the
            // stored value.
            ret.subtype = ret.Subtype;
            return ret;
        }

        /// <summary>
        /// Produces a blank wrapper of the same type with no stream attached.
        /// </summary>
        private protected override PdfWrapperBase at(MergeDocumentsData data)
        {
            return new Type1FontWrapper(null);
        }

        public Type1Font CreateType1Font()
        {
            // Both Length1 and Length2 must be present; if either is missing the result is null
            // without reading the stream.
            if (CleartextLength is int l1 &&
                EncryptedLength is int l2
               )
            {
                byte[] data = null;

                using (var stm = GetPdfStream())
                {
                    int length = (int)stm.Length;
                    // Streams of two bytes or fewer, and short reads, leave data null so null is
                    // returned.
                    if (length > 2)
                    {
                        data = new byte[length];
                        if (stm.Read(data, 0, length) != length)
                        {
                            data = null;
                        }
                    }
                }

                if (data != null)
                {
                    return new Type1Font(data, l1, l2);
                }
            }

            return null;
        }

        /// <summary>
        /// Hides the base property; unlike the base setter it writes every value, including Type1,
        /// to the dictionary.
        /// </summary>
        public new PdfName Subtype
        {
            get
            {
                return m_PdfObject.Get<PdfName>(PdfName.Std.Subtype, true);
            }

            set
            {
                m_PdfObject.Set(PdfName.Std.Subtype, value);
            }
        }

        public int? CleartextLength
        {
            get
            {
                return m_PdfObject.GetInt(PdfName.Std.Length1);
            }

            set
            {
                // Setting an equal value is a no-op, so the dictionary is not touched.
                if (CleartextLength == value)
                    return;
                m_PdfObject.SetInt(PdfName.Std.Length1, value);
            }
        }

        public int? EncryptedLength
        {
            get
            {
                return m_PdfObject.GetInt(PdfName.Std.Length2);
            }

            set
            {
                if (EncryptedLength == value)
                    return;
                m_PdfObject.SetInt(PdfName.Std.Length2, value);
            }
        }
        public int? TrailerLength
        {
            get
            {
                return m_PdfObject.GetInt(PdfName.Std.Length3);
            }

            set
            {
                if (TrailerLength == value)
                    return;
                m_PdfObject.SetInt(PdfName.Std.Length3, value);
            }
        }
    }
}
