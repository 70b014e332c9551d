/*
 * Reads and writes the text and picture of one header or footer section, identified by a section
 * prefix (_pos) and a kind name such as EvenHeader. The kind name selects one string slot of the
 * page setup's HeaderFooterText, and the constructor copies that slot into
 * _oddEvevFirstHeaderFooterStr, which the Text getter parses and the setter rewrites and stores
 * back. The picture is a PictureGraphic created on first use and keyed by an id built from the
 * prefix and the kind name.
 */
using System;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    /// <inheritdoc cref="GrapeCity.Documents.Excel.IHeaderFooter"/>
    internal class HeaderFooter : IHeaderFooter
    {
        readonly string _pos;
        readonly string _hfName;

        readonly IWorksheet2 _book;
        /// <summary>
        /// Local copy of the selected slot's full string; it is null when no HeaderFooterText
        /// existed at construction or the kind name matched no case.
        /// </summary>
        string _oddEvevFirstHeaderFooterStr;
        IGraphic _graphic;
        /// <summary>
        /// Id of the picture shape for this section, fixed at construction.
        /// </summary>
        readonly string _vmlDrawingId;

        /// <inheritdoc cref="GrapeCity.Documents.Excel.IHeaderFooter.Text" />
        public string Text
        {
            get
            {
                // Without a stored string the section reads as empty.
                if (_book.PageSetup.HeaderFooter != null && _oddEvevFirstHeaderFooterStr != null)
                {
                    return ODParseStrFromHeaderFooter(_pos);
                }
                else
                {
                    return string.Empty;
                }
            }

            set
            {
                // The replace path is taken only when the section already has text; otherwise the
                // else branch appends a new section.
                if (_book.PageSetup.HeaderFooter != null && _oddEvevFirstHeaderFooterStr != null && Text != "")
                {
                    // Example: if the stored string holds _pos + "Old" and value is "New", every
                    // occurrence of _pos + "Old" becomes _pos + "New" and the result is written
                    // back to the slot.
                    var oldStr = _pos + Text;
                    var newStr = _pos + value;
                    var hfType = _hfName;
                    // The kind-to-slot mapping here is the same as in the constructor and the else
                    // branch, so reads and writes address one slot.
                    switch (hfType)
                    {
                        case "EvenHeader":
                            _oddEvevFirstHeaderFooterStr = _oddEvevFirstHeaderFooterStr.Replace(oldStr, newStr);
                            _book.PageSetup.HeaderFooter.rightHeader = _oddEvevFirstHeaderFooterStr;
                            break;
                        case "EvenFooter":
                            _oddEvevFirstHeaderFooterStr = _oddEvevFirstHeaderFooterStr.Replace(oldStr, newStr);
                            _book.PageSetup.HeaderFooter.leftFooter = _oddEvevFirstHeaderFooterStr;
                            break;
                        case "FirstHeader":
                            _oddEvevFirstHeaderFooterStr = _oddEvevFirstHeaderFooterStr.Replace(oldStr, newStr);
                            _book.PageSetup.HeaderFooter.centerFooter = _oddEvevFirstHeaderFooterStr;
                            break;
                        case "FirstFooter":
                            _oddEvevFirstHeaderFooterStr = _oddEvevFirstHeaderFooterStr.Replace(oldStr, newStr);
                            _book.PageSetup.HeaderFooter.rightFooter = _oddEvevFirstHeaderFooterStr;
                            break;
                    }
                }
                else
                {
                    // The HeaderFooterText holder is created on the first write.
                    if (_book.PageSetup.HeaderFooter == null)
                        _book.PageSetup.HeaderFooter = new HeaderFooterText();

                    // The prefixed text is appended to the slot, or becomes the slot when it was
                    // null, and the local copy is then refreshed from the slot.
                    var updatedTextStr = _pos + value;
                    var hfType = _hfName;
                    switch (hfType)
                    {
                        case "EvenHeader":
                            if (_book.PageSetup.HeaderFooter.rightHeader == null)
                                _book.PageSetup.HeaderFooter.rightHeader = updatedTextStr;
                            else
                                _book.PageSetup.HeaderFooter.rightHeader += updatedTextStr;

                            _oddEvevFirstHeaderFooterStr = _book.PageSetup.HeaderFooter.rightHeader;
                            break;
                        case "EvenFooter":
                            if (_book.PageSetup.HeaderFooter.leftFooter == null)
                                _book.PageSetup.HeaderFooter.leftFooter = updatedTextStr;
                            else
                                _book.PageSetup.HeaderFooter.leftFooter += updatedTextStr;

                            _oddEvevFirstHeaderFooterStr = _book.PageSetup.HeaderFooter.leftFooter;
                            break;
                        case "FirstHeader":
                            if (_book.PageSetup.HeaderFooter.centerFooter == null)
                                _book.PageSetup.HeaderFooter.centerFooter = updatedTextStr;
                            else
                                _book.PageSetup.HeaderFooter.centerFooter += updatedTextStr;

                            _oddEvevFirstHeaderFooterStr = _book.PageSetup.HeaderFooter.centerFooter;
                            break;
                        case "FirstFooter":
                            if (_book.PageSetup.HeaderFooter.rightFooter == null)
                                _book.PageSetup.HeaderFooter.rightFooter = updatedTextStr;
                            else
                                _book.PageSetup.HeaderFooter.rightFooter += updatedTextStr;

                            _oddEvevFirstHeaderFooterStr = _book.PageSetup.HeaderFooter.rightFooter;
                            break;
                    }
                }
            }
        }

        /// <inheritdoc cref="GrapeCity.Documents.Excel.IHeaderFooter.Picture" />
        public IGraphic Picture
        {
            get
            {
                // Ensures the page setup has a PictureSettings object before the graphic looks up
                // its shape there.
                CheckNullDrawingObejctForPictureODFormat();
                // The graphic is created once and reused by later reads.
                if (_graphic == null)
                    _graphic = new PictureGraphic(_vmlDrawingId, _book, this);

                return _graphic;
            }
        }

        public HeaderFooter(string pos, string headerFotterName, IWorksheet2 book)
        {
            _pos = pos;
            _hfName = headerFotterName;
            _book = book;

            // The picture id depends only on the prefix and the kind name.
            _vmlDrawingId = ODGetVmlDrawingId(pos, headerFotterName);

            // When no HeaderFooterText exists yet, the local copy stays null until the first Text
            // write.
            if (book.PageSetup.HeaderFooter != null)
            {
                var hfName = headerFotterName;
                switch (hfName)
                {
                    case "EvenHeader":
                        _oddEvevFirstHeaderFooterStr = book.PageSetup.HeaderFooter.rightHeader;
                        break;
                    case "EvenFooter":
                        _oddEvevFirstHeaderFooterStr = book.PageSetup.HeaderFooter.leftFooter;
                        break;
                    case "FirstHeader":
                        _oddEvevFirstHeaderFooterStr = book.PageSetup.HeaderFooter.centerFooter;
                        break;
                    case "FirstFooter":
                        _oddEvevFirstHeaderFooterStr = book.PageSetup.HeaderFooter.rightFooter;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the text that follows the last occurrence of the prefix in the stored string, up
        /// to the next section code or the end; the result is empty when the prefix is absent or
        /// nothing follows it.
        /// </summary>
        string ODParseStrFromHeaderFooter(string str)
        {
            int start = 0;
            int end = 0;
            var lastIndex = _oddEvevFirstHeaderFooterStr.LastIndexOf(str, StringComparison.Ordinal);
            if (lastIndex != -1)
            {
                start = lastIndex + str.Length;
                end = _oddEvevFirstHeaderFooterStr.Length;
                // Scanning starts after the prefix, so the prefix itself is never taken as the
                // end.
                for (int i = start; i < _oddEvevFirstHeaderFooterStr.Length; i++)
                {
                    if (PageSetupAdapter.IsSectionCode(_oddEvevFirstHeaderFooterStr, i))
                    {
                        end = i;
                        break;
                    }
                }

                if (end > start)
                {
                    return _oddEvevFirstHeaderFooterStr.Substring(start, end - start);
                }
            }

            return string.Empty;
        }

        void CheckNullDrawingObejctForPictureODFormat()
        {
            if (_book.PageSetup.Picture == null)
                _book.PageSetup.Picture = new PictureSettings();
        }

        /// <summary>
        /// Builds the picture id from the prefix's second character, then H or F, then EVEN or
        /// FIRST; for example, the kind name FirstFooter gives that character followed by FFIRST.
        /// 'First' is tested after 'Even', so it wins if both appear, and a name with neither adds
        /// nothing for that part.
        /// </summary>
        string ODGetVmlDrawingId(string pos, string headerFooterName)
        {
            string evenOddType = "";
            string headerFooterType = "";
            if (headerFooterName.Contains("Even"))
                evenOddType = "EVEN";
            if (headerFooterName.Contains("First"))
                evenOddType = "FIRST";

            if (headerFooterName.Contains("Header"))
                headerFooterType = "H";
            if (headerFooterName.Contains("Footer"))
                headerFooterType = "F";

            // pos must have at least two characters.
            return pos[1].ToString() + headerFooterType + evenOddType;
        }
    }
}
