/*
 * Gives each page-and-image pair a single pattern entry and returns its index. Add builds a string
 * key from the page ID and the image cache index. A repeated pair gets the earlier index;
 * otherwise a new PatternInfo is appended. The PDF object numbers are set on each PatternInfo
 * later, through its setters.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace DataDynamics.JaldaFen.PdfEngine
{
    internal sealed class PdfPatternCache
    {
        /// <summary>
        /// Maps page-plus-image keys to positions in _patterns.
        /// </summary>
        private readonly Hashtable _imageIndexHash;
        private readonly List<PatternInfo> _patterns;

        public PdfPatternCache()
        {
            _patterns = new List<PatternInfo>();
            _imageIndexHash = new Hashtable();
        }

        public PatternInfo this[int patternIndex]
        {
            get
            {
                return _patterns[patternIndex];
            }
        }

        /// <summary>
        /// No resources are held, so there is nothing to release.
        /// </summary>
        public void Dispose() { }

        public int Add(PsPage page, int cacheImageIndex, bool monoChrome)
        {
            // Page ID 3 and image 12 give "3P12". The same image on another page gets its own
            // entry.
            string key = page.ID.ToString() + "P" + cacheImageIndex.ToString();
            if (_imageIndexHash.Contains(key))
            {
                return (int)_imageIndexHash[key];
            }
            PatternInfo pat = new PatternInfo(cacheImageIndex, monoChrome);
            _patterns.Add(pat);
            // The new entry is last, so its index is Count - 1.
            int num = _patterns.Count - 1;
            _imageIndexHash[key] = num;
            return num;
        }

        /// <summary>
        /// Describes one pattern: the image it draws, whether it is monochrome, and the PDF object
        /// numbers assigned to it.
        /// </summary>
        public sealed class PatternInfo
        {
            private readonly int _cacheImageIndex;
            private readonly bool _monoChrome;
            private int _pdfPatternImageObjectId;
            private int _pdfPatternObjectId;

            public PatternInfo(int cacheImageIndex, bool monoChrome)
            {
                _cacheImageIndex = cacheImageIndex;
                _monoChrome = monoChrome;
                _pdfPatternObjectId = -1;
                _pdfPatternObjectId = -1;
            }

            public int CacheImageIndex
            {
                get
                {
                    return _cacheImageIndex;
                }
            }

            public bool MonoChrome
            {
                get
                {
                    return _monoChrome;
                }
            }

            /// <summary>
            /// -1 until a PDF object number is assigned.
            /// </summary>
            public int PdfPatternObjectId
            {
                get
                {
                    return _pdfPatternObjectId;
                }
                set
                {
                    _pdfPatternObjectId = value;
                }
            }

            public int PdfPatternImageObjectId
            {
                set
                {
                    _pdfPatternImageObjectId = value;
                }
            }
        }
    }
}
