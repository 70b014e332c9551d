/*
 * Recovers PDF objects by scanning the stream line by line for "id gen obj" headers and a
 * "trailer" dictionary, without any cross-reference table. Every object found goes into objects by
 * number, and a later object with the same number replaces the earlier one. Once the scan ends,
 * each reference inside the stored dictionaries and arrays is replaced in place by the value it
 * points to. The catalog comes from the trailer's /Root or else from a stored dictionary whose
 * /Type is /Catalog. The method that hides SkipWhitespace does all of this and must run before
 * catalog or objects are read.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.OpenType
{
    internal class PdfDocumentReader : PdfObjectParser
    {
        /// <summary>
        /// Holds the token that follows PdfTokens.FdfHeader at the start of the stream, or null.
        /// </summary>
        public string startXRef;
        public IPdfDict catalog;
        public readonly Dictionary<int, IPdfObject> objects = new Dictionary<int, IPdfObject>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentReader"/> class with the specified
        /// byte stream.
        /// </summary>
        public PdfDocumentReader(System.IO.Stream stream)
            : base(stream)
        {
        }

        #region Private Methods

        /// <summary>
        /// Follows a chain of references until it reaches a value, and unwraps indirect objects to
        /// their Value. The visited set stops cycles: for example, 3 pointing to 5 pointing back to
        /// 3 gives PdfNull, and so does a missing id.
        /// </summary>
        IPdfObject ResolveObject(int id)
        {
            var visited = new HashSet<int>();
            while (visited.Add(id))
            {
                if (!this.objects.TryGetValue(id, out var io2))
                    return PdfNull.Instance;

                if (io2 is IPdfRef io2ref)
                {
                    id = io2ref.Ref.ObjID.ID;
                    continue;
                }

                if (io2 is PdfIndirectObjectBase io2base)
                    return io2base.Value;

                return io2;
            }
            return PdfNull.Instance;
        }

        /// <summary>
        /// Replaces references in place and recurses into nested dictionaries and arrays, so after
        /// the scan a stored object holds values rather than "id gen R" links.
        /// </summary>
        void ResolveDictRefs(IPdfDict dict)
        {
            foreach (PdfName key in dict.Dict.Keys)
            {
                IPdfObject io2 = dict.Dict[key];
                if (io2 is IPdfRef io3ref)
                {
                    dict.Dict[key] = ResolveObject(io3ref.Ref.ObjID.ID);
                    continue;
                }
                else if (io2 is IPdfDict io2dict)
                {
                    ResolveDictRefs(io2dict);
                    continue;
                }
                else if (io2 is IPdfArray io2array)
                {
                    ResolveArrayRefs(io2array);
                    continue;
                }
            }
        }

        void ResolveArrayRefs(IPdfArray array)
        {
            // The count is read once. Replacing items does not change it.
            for (int i = array.Count(), j = 0; j < i; j++)
            {
                IPdfObject io2 = array.GetItem(j);
                if (io2 is IPdfRef io3ref)
                {
                    array.Set(j, ResolveObject(io3ref.Ref.ObjID.ID));
                    continue;
                }
                else if (io2 is IPdfDict io2dict)
                {
                    ResolveDictRefs(io2dict);
                    continue;
                }
                else if (io2 is IPdfArray io2array)
                {
                    ResolveArrayRefs(io2array);
                    continue;
                }
            }
        }

        bool TryReadTrailer(out IPdfDict trailer)
        {
            trailer = null;
            // The offset of the byte already read, so the reader can rewind to it when no
            // dictionary follows.
            long pos = this.Position - 1;
            if (base.SkipWhitespace() < 0)
                return false;
            if (this.SkipComments() < 0)
                return false;

            // Without "<<" this returns true with a null trailer, and scanning goes on from the
            // saved offset.
            if (this.CurrentByte != '<')
            {
                this.SeekTo(pos);
                return true;
            }

            this.CurrentByte = Source.ReadByte();
            if (this.CurrentByte != '<')
            {
                this.SeekTo(pos);
                return true;
            }

            try
            {
                var dict = this.ParseDictionary();
                trailer = dict;
            }
            catch
            {
                this.SeekTo(pos);
            }
            return true;
        }

        /// <summary>
        /// Tests whether the line is "id gen obj" and, if so, rewinds and reads it with
        /// ReadIndirectObject. A line that does not match returns true with a null result, so the
        /// scan just moves on. False means the stream ended in the middle of the header.
        /// </summary>
        bool TryReadObject(string idStr, long pos, out IPdfObject result)
        {
            result = null;
            if (!int.TryParse(idStr, out int id))
                return true;
            if (this.SkipSpaces() < 0)
                return false;
            var genStr = this.ReadRawToken();
            if (!int.TryParse(genStr, out _))
                return true;
            if (this.SkipSpaces() < 0)
                return false;
            var objStr = this.ReadRawToken();
            if (objStr != "obj")
                return true;
            if (this.SkipSpaces() < 0)
                return false;
            // The value must start with '<' or '%', or on the next line. For example, "4 0 obj <<"
            // is read, while "4 0 obj [" on a single line is skipped.
            if ((this.CurrentByte != '<') && (this.CurrentByte != '%') && (this.CurrentByte != 13) && (this.CurrentByte != 10))
                return true;
            this.SeekTo(pos);
            result = base.ReadIndirectObject();
            return true;
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Parses a PDF content following the header.
        /// </summary>
        /// <returns>false if parse error.</returns>
        public new bool SkipWhitespace()
        {
            // Rewinds to the start, so calling this again rescans the whole stream.
            startXRef = null;
            this.SeekTo(0);
            if (this.MatchesKeyword(PdfTokens.FdfHeader))
                startXRef = this.ReadRawToken();
            base.SkipWhitespace();

            // scan objects
            IPdfDict trailer = null;
            this.SkipComments();
            while (CurrentByte >= 0)
            {
                long pos = this.Position - 1;
                string idStr = this.ReadRawToken();
                if (idStr != "trailer")
                {
                    if (!TryReadObject(idStr, pos, out var obj))
                        break;
                    if (obj != null)
                        objects[obj.ObjID.ID] = obj;
                }
                else if (!TryReadTrailer(out trailer))
                {
                    break;
                }

                // check next token
                if (this.SkipLine() > 0)
                    this.SkipLineBreaks();
            }

            // Resolution happens before the catalog is looked up, so the catalog returned already
            // has its references replaced.
            foreach (PdfIndirectObjectBase iobj in objects.Values)
            {
                if (iobj is IPdfDict dict)
                    ResolveDictRefs(dict);
                else if (iobj is IPdfArray array)
                    ResolveArrayRefs(array);
            }

            if (trailer != null)
            {
                if (trailer.TryGet<IPdfRef>(PdfName.Std.Root, out var root, true))
                    this.catalog = ResolveObject(root.Ref.ObjID.ID) as IPdfDict;
            }

            // find Root
            if (this.catalog == null)
            {
                // Fallback when the trailer is missing or its /Root does not resolve to a
                // dictionary: the first match in the dictionary's enumeration order is used.
                foreach (PdfIndirectObjectBase iobj in objects.Values)
                {
                    if ((iobj is IPdfDict cata) && (cata.Get<PdfName>(PdfName.Std.Type, true) == PdfName.Std.Catalog))
                    {
                        this.catalog = cata;
                        break;
                    }
                }
            }

            if (catalog == null)
            {
                if (EldeRaDocument.ParserLog != null)
                    EldeRaDocument.ParserLog.AddItem(new LogEntryParser(LogEntrySeverity.Error, Strings.FdfParserNoCatalogObject));
                return false;
            }
            return true;
        }
        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Gets the owner document; always <see langword="null"/>.
        /// </summary>
        public override EldeRaDocument Document
        {
            // References created while parsing therefore carry no document. They are resolved
            // against objects instead.
            get { return null; }
        }
        #endregion Public Properties
    }
}
