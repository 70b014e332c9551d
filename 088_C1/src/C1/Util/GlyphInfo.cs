using C1.Util.FontSubSet;
using System;

namespace C1.Util
{
    /// <summary>
    ///     Metrics, original position and for OpenType for one glyph in shaped text.
    /// </summary>
    /// <include file="Documentation/CommonDoc.xml" path="CommonDoc/Class[@name='GlyphInfo']/*" />
    internal class GlyphInfo
    {
        private GlyphInfo _prevGlyph;
        private GlyphInfo _nextGlyph;
        private GlyphInfo _paramGlyph;
        private GlyphInfo _currGlyph;
        private ClassDef _gdef;
        private int _codePointIndex;
        private int _advance;
        private int _cursiveAdvance;
        private int _xPlacement;
        private int _yPlacement;
        private int _savedAdvance;
        private int _cursiveXPlacement;
        private int _cursiveYPlacement;
        private GlyphFlags _flags;
        private ushort _glyphIndex;
        private ushort _precedingGlyphCount;
        /// <summary>
        ///     Bidi level: odd = right-to-left, even = left-to-right.
        /// </summary>
        private byte _bidiLevel;
        /// <summary>
        ///     Additional number of original codepoints at this cluster
        /// </summary>
        private byte _extraCodePointCount;
        private byte _extraAdvanceCount;

        /// <include file="Documentation/CommonDoc.xml" path="CommonDoc/Constructor[@name='GlyphInfo.'']/*" />
        public GlyphInfo()
        {
        }

        internal ClassDef GlyphClassDef
        {
            get { return _gdef; }
            set { _gdef = value; }
        }

        /// <summary>
        /// Gets or sets the next glyph in the chain.
        ///	</summary>
        public GlyphInfo NextGlyph
        {
            get { return _nextGlyph; }
            set { _nextGlyph = value; }
        }


        /// <summary>
        /// Gets or sets the previous glyph in the chain.
        ///	</summary>
        public GlyphInfo PrevGlyph
        {
            get { return _prevGlyph; }
            set { _prevGlyph = value; }
        }


        /// <summary>
        /// The 'base' original CodePointIndex for this set of Glyphs text 
        /// </summary>
        public int CodePointIndex
        {
            get { return _codePointIndex; }
            set { _codePointIndex = value; }
        }


        /// <summary>
        /// Get the "last" original input idx
        ///		LastCPIdx = CPIdx + ExtraCPCnt
        ///	</summary>
        public int LastCodePointIndex
        {
            // Example: CodePointIndex 5 with ExtraCodePointCount 2 covers input positions 5
            // through 7.
            get { return _codePointIndex + _extraCodePointCount; }
        }

        /// <include file="Documentation/CommonDoc.xml" path="CommonDoc/Property[@name='GlyphInfo.ExtraCodePointCount']/*" />
        public byte ExtraCodePointCount
        {
            get { return _extraCodePointCount; }
            set { _extraCodePointCount = value; }
        }

        internal GlyphInfo ParamGlyph
        {
            get { return _paramGlyph; }
            set { _paramGlyph = value; }
        }

        internal GlyphInfo CursiveGlyph
        {
            get { return _currGlyph; }
            set { _currGlyph = value; }
        }

        internal ushort EarlierGlyphCount
        {
            get { return _precedingGlyphCount; }
            set { _precedingGlyphCount = value; }
        }

        internal byte ExtraAdvanceCount
        {
            get { return _extraAdvanceCount; }
            set { _extraAdvanceCount = value; }
        }

        /// <summary>
        /// Get the Glyph ID for the 'true' Glyph image to use
        ///	</summary>
        [System.CLSCompliant(false)]
        public ushort GlyphIndex
        {
            get { return _glyphIndex; }
            set { _glyphIndex = value; }       // No checks for speed
        }

        /// <summary>
        /// Get the 'Advance' for the Glyph
        ///	</summary>
        public int GlyphAdvance
        {
            get { return _advance; }
            set { _advance = value; }
        }

        internal int GlyphCursiveAdvance
        {
            get { return _cursiveAdvance; }
            set { _cursiveAdvance = value; }
        }


        /// <include file="Documentation/CommonDoc.xml" path="CommonDoc/Property[@name='GlyphInfo.XPlacement']/*" />
        public int XPlacement
        {
            get { return _xPlacement; }
            set { _xPlacement = value; }
        }

        /// <include file="Documentation/CommonDoc.xml" path="CommonDoc/Property[@name='GlyphInfo.YPlacement']/*" />
        public int YPlacement
        {
            get { return _yPlacement; }
            set { _yPlacement = value; }
        }

        /// <include file="Documentation/CommonDoc.xml" path="CommonDoc/Property[@name='GlyphInfo.Flags']/*" />
        public GlyphFlags Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        /// <include file="Documentation/CommonDoc.xml" path="CommonDoc/Property[@name='GlyphInfo.BidiLevel']/*" />
        public byte BidiLevel
        {
            get { return _bidiLevel; }
            set { _bidiLevel = value; }
        }

        /// <include file="Documentation/CommonDoc.xml" path="CommonDoc/Property[@name='GlyphInfo.RightToLeft']/*" />
        public bool RightToLeft
        {
            // Only the low bit of the level decides direction, so levels 1 and 3 are
            // right-to-left.
            get { return (_bidiLevel & 1) != 0; }
        }

        /// <include file="Documentation/CommonDoc.xml" path="CommonDoc/Property[@name='GlyphInfo.ClusterStart']/*" />
        public bool ClusterStart
        {
            get { return (_flags & GlyphFlags.ClusterStart) != 0; }
        }

        /// <include file="Documentation/CommonDoc.xml" path="CommonDoc/Property[@name='GlyphInfo.RunStart']/*" />
        public bool RunStart
        {
            get { return (_flags & GlyphFlags.RunStart) != 0; }
        }

        /// <include file="Documentation/CommonDoc.xml" path="CommonDoc/Property[@name='GlyphInfo.GSubRunStart']/*" />
        public bool GSubRunStart
        {
            get { return (_flags & GlyphFlags.GSubRunStart) != 0; }
        }

        /// <include file="Documentation/CommonDoc.xml" path="CommonDoc/Property[@name='GlyphInfo.GPosRunStart']/*" />
        public bool GPosRunStart
        {
            get { return (_flags & GlyphFlags.GPosRunStart) != 0; }
        }

        /// <include file="Documentation/CommonDoc.xml" path="CommonDoc/Property[@name='GlyphInfo.BreakGPosContext']/*" />
        public bool BreakGPosContext
        {
            get { return (_flags & GlyphFlags.BreakGPosContext) != 0; }
        }

        /// <include file="Documentation/CommonDoc.xml" path="CommonDoc/Property[@name='GlyphInfo.Vertical']/*" />
        public bool Vertical
        {
            get { return (_flags & GlyphFlags.Vertical) != 0; }
        }

        /// <include file="Documentation/CommonDoc.xml" path="CommonDoc/Property[@name='GlyphInfo.Sideways']/*" />
        public bool Sideways
        {
            get { return (_flags & GlyphFlags.Sideways) != 0; }
        }

        /// <include file="Documentation/CommonDoc.xml" path="CommonDoc/Property[@name='GlyphInfo.NoKerning']/*" />
        public bool NoKerning
        {
            get { return (_flags & GlyphFlags.NoKerning) != 0; }
        }

        /// <include file="Documentation/CommonDoc.xml" path="CommonDoc/Property[@name='GlyphInfo.IsInlineObject']/*" />
        public bool IsInlineObject
        {
            get { return (_flags & GlyphFlags.IsInlineObject) != 0; }
        }

        /// <include file="Documentation/CommonDoc.xml" path="CommonDoc/Property[@name='GlyphInfo.IsTab']/*" />
        public bool IsTab
        {
            get { return (_flags & GlyphFlags.IsTab) != 0; }
        }

        /// <include file="Documentation/CommonDoc.xml" path="CommonDoc/Property[@name='GlyphInfo.TabWithAlignment']/*" />
        public bool TabWithAlignment
        {
            get { return (_flags & GlyphFlags.TabWithAlignment) != 0; }
            internal set
            {
                if (value)
                {
                    _flags |= GlyphFlags.TabWithAlignment;
                }
                else
                {
                    _flags &= ~GlyphFlags.TabWithAlignment;
                }
            }
        }

        /// <summary>
        ///     Gets a value indicating if this entry is of GDEF class Base
        /// </summary>
        public bool BaseClass
        {
            get { return (_flags & GlyphFlags.MarkClass) == GlyphFlags.BaseClass; }
        }

        /// <summary>
        ///     Gets a value indicating if this entry is of GDEF class Ligature
        /// </summary>
        public bool LigatureClass
        {
            get { return (_flags & GlyphFlags.MarkClass) == GlyphFlags.LigatureClass; }
        }

        /// <summary>
        ///     Gets a value indicating if this entry is of GDEF class Mark
        /// </summary>
        public bool MarkClass
        {
            // MarkClass must match all of its flag bits, not just any of them.
            get { return (_flags & GlyphFlags.MarkClass) == GlyphFlags.MarkClass; }
        }

        /// <summary>
        ///     Update placement and advance from valuerecord
        /// </summary>
        /// <param name="valueRecord"></param>
        internal void ApplyValueRecord(ValueRecord valueRecord)
        {
            if (valueRecord != null)
            {
                // In vertical layout the advance runs along the y axis, so YAdvance is added to
                // the advance and XAdvance is ignored.
                if ((_flags & GlyphFlags.Vertical) != 0)
                {
                    _advance += valueRecord.YAdvance;
                    _xPlacement += valueRecord.XPlacement;
                }
                else
                {
                    int xAdvance = valueRecord.XAdvance;
                    _advance += xAdvance;

                    if ((_bidiLevel & 1) == 0)
                    {
                        _xPlacement += valueRecord.XPlacement;
                    }
                    else
                    {
                        // for RTL, move glyph origin after xAdvance first - then apply xPlacement
                        _xPlacement -= valueRecord.XPlacement - xAdvance;
                        _cursiveAdvance += xAdvance;
                    }
                }
                // The y placement is subtracted for every direction, so a positive YPlacement
                // moves the glyph toward smaller y values.
                _yPlacement -= valueRecord.YPlacement;
            }
        }


        /// <summary>
        /// Takes a snapshot of the advance and placement so RestoreCursiveAdvance can undo later
        /// changes. The cursive advance itself is not saved.
        /// </summary>
        internal void SaveCursiveAdvance()
        {
            _savedAdvance = _advance;
            _cursiveXPlacement = _xPlacement;
            _cursiveYPlacement = _yPlacement;
        }

        internal void RestoreCursiveAdvance()
        {
            _advance = _savedAdvance;
            _xPlacement = _cursiveXPlacement;
            _yPlacement = _cursiveYPlacement;
        }
    }
}
