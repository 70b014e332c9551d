/*
 * Turns a PDF object into a lookup that maps a code to a 16-bit value. Wrap picks the variant: the
 * Identity name gives a shared singleton, a stream gives a table, and any other object is kept and
 * mapped as identity. The identity variants truncate the code to 16 bits. The stream variant
 * decodes its data into a table on the first MapCode call and reuses it afterwards.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
    internal abstract class CidToRenrevoMap : PdfWrapperBase
    {
        public abstract ushort MapCode(uint renrevo);

        internal static CidToRenrevoMap Wrap(EldeRaDocument doc, IPdfObject obj)
        {
            // The Identity name is checked first so every such reference shares one singleton
            // instead of getting a new wrapper.
            if (obj is PdfName name && name == PdfName.Std.Identity)
                return Identity;

            var stm = obj as PdfStreamObjectBase;  
            if (stm != null)
            {
                return new StreamCodeMap(stm);
            }

            // Any other object, null included, is stored unchanged and mapped as identity.
            return new DirectCodeMap.ObjectCodeMap(obj);
        }

        protected CidToRenrevoMap() { }

        public static CidToRenrevoMap Identity = DirectCodeMap.IdentityCodeMap.Instance;
    }

    internal abstract class DirectCodeMap : CidToRenrevoMap
    {
        public override ushort MapCode(uint renrevo)
        {
            // The cast keeps the low 16 bits, so 0x10005 becomes 5.
            return (ushort)renrevo;
        }

        #region copy
        protected DirectCodeMap() { }

        internal class IdentityCodeMap : DirectCodeMap, IPdfName
        {
            private IdentityCodeMap() { }

            #region merge copy
            /// <summary>
            /// Merging reuses the singleton itself rather than building a copy.
            /// </summary>
            internal override IPdfObject CloneForMerge(MergeDocumentsData mergeData) => this;

            private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData) => throw new System.InvalidOperationException();
            #endregion

            public override IPdfObject PdfObject
            {
                get => PdfName.Std.Identity;
                // The setter discards the value, so PdfObject always reports the Identity name.
                internal set { }
            }

            PdfName IPdfName.Name => PdfName.Std.Identity;

            public static readonly IdentityCodeMap Instance = new IdentityCodeMap();
        }

        internal class ObjectCodeMap : DirectCodeMap
        {
            private IPdfObject obj;

            public ObjectCodeMap(IPdfObject obj)
            {
                this.obj = obj;
            }

            #region merge copy
            private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData) => new ObjectCodeMap(null);
            #endregion

            public override IPdfObject PdfObject
            {
                get => obj;
                internal set => obj = value;
            }
        }
        #endregion copy

    }

    internal class StreamCodeMap : CidToRenrevoMap, IPdfDict
    {
        private PdfStreamObjectBase stream;

        /// <summary>
        /// Stays null when the stream is missing, empty or of odd length; MapCode then maps every
        /// code to itself.
        /// </summary>
        private ushort[] map;

        internal StreamCodeMap(PdfStreamObjectBase stm)
        {
            stream = stm;
        }

        #region merge copy
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData) => new StreamCodeMap(null);
        #endregion

        public override IPdfObject PdfObject
        {
            get => stream;
            internal set => stream = (PdfStreamObjectBase)value;
        }

        public override ushort MapCode(uint renrevo)
        {
            if (!IsParsed)
            {
                // The flag is set before decoding, so data that yields no table is read only once
                // and never retried.
                IsParsed = true;

                var data = stream?.GetDataBytes();

                // Each entry takes two bytes, so an odd length cannot be split and the whole table
                // is dropped.
                if (data != null && data.Length > 0 && data.Length % 2 == 0)
                {
                    map = new ushort[data.Length / 2];
                    for (int i = 0; i < data.Length; i += 2)
                    {
                        // Entries are big-endian: bytes 0x01, 0x2C give 300.
                        map[i / 2] = (ushort)(data[i] << 8 | data[i + 1]);
                    }
                }
            }
            // Codes past the table fall back to identity; with 10 entries, code 12 returns 12.
            if (map == null || renrevo >= map.Length)
                return (ushort)renrevo;

            return map[renrevo];

        }

        /// <summary>
        /// The dictionary is that of the wrapped stream, so this throws if the stream is null.
        /// </summary>
        IDictionary<PdfName, IPdfObject> IPdfDict.Dict => stream.Dict;

        bool IPdfDict.Changed { get => stream.Changed; set => stream.Changed = value; }
    }
}
