/*
 * NumberFormats maps number-format text to UInt16 ids using two parallel lists: Init seeds eight
 * built-in pairs, and GetIdFromFormat looks text up and appends any text it doesn't find through
 * Add. XFRecord8 holds one cell-format record as four whole index fields plus a set of 16-bit and
 * 32-bit words whose individual bits and bit ranges are read and written through masking and
 * shifting properties. Each setter clears only its own bits before OR-ing or adding in the new
 * value, so properties that share a word don't disturb each other. Clone, Equals and
 * CompareForOpenXml give a copy, an exact comparison and a narrower comparison of index and
 * alignment values.
 */
using System.Collections.Generic;
using System;
using GrapeCity.QuaveRen.Export.Excel.Page.Style;
using ra = GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.SpreadBuilder.Style
{
    /// <summary>
    /// Registry of format strings and their numeric ids; call Init before Add or GetIdFromFormat so
    /// the list starts with the built-in entries that custom id numbering counts past.
    /// </summary>
    internal class NumberFormats
    {
        /// <summary>
        /// Must equal the number of pairs Init adds, because Add subtracts it from the list count
        /// to get the zero-based position of a custom format.
        /// </summary>
        internal const int BUILTINFORMATCOUNT = 8;


        /// <summary>
        /// Parallel to m_ids: the string at index i belongs to the id at index i, so every add to
        /// one list needs a matching add to the other.
        /// </summary>
        private List<String> m_formatStrings = new List<String>(10);
        private List<UInt16> m_ids = new List<UInt16>(10);

        public NumberFormats()
        {

        }
        /// <summary>
        /// Both list properties return the live lists, so a caller who edits one must edit the
        /// other at the same index to keep lookups correct.
        /// </summary>
        public List<string> FormatStrings { get { return this.m_formatStrings; } }
        public List<UInt16> Ids { get { return this.m_ids; } }
        public int Count { get { return this.m_formatStrings.Count; } }
        /// <summary>
        /// Resets the registry to the built-in set; the two lists are filled in a different order
        /// below, but each ends with eight entries whose indices line up pair by pair.
        /// </summary>
        public void Init()
        {
            // Clearing first makes Init repeatable, but it also drops every custom format added so
            // far, and custom id numbering starts again from the first custom id.
            m_formatStrings.Clear();
            m_ids.Clear();

            this.m_formatStrings.Add("($#,##0_);($#,##0)");
            this.m_formatStrings.Add("($#,##0_);[Red]($#,##0)");
            this.m_formatStrings.Add("($#,##0.00_);($#,##0.00)");
            m_ids.Add((UInt16)(Builtin.CurrencyDefaultFormat0dp));
            this.m_ids.Add((UInt16)(Builtin.CurrencyRedNegative0dp));
            this.m_ids.Add((UInt16)(Builtin.CurrencyDefaultFormat2dp));
            this.m_formatStrings.Add("($#,##0.00_);[Red]($#,##0.00)");
            this.m_ids.Add((UInt16)(Builtin.CurrencyRedNegative2dp));
            this.m_formatStrings.Add("_($* #,##0_);_($* (#,##0);_($* \"-\"_);_(@_)");
            this.m_ids.Add((UInt16)(Builtin.CurrencyAccountingNoSymbol0dp));
            this.m_formatStrings.Add("_(* #,##0_);_(* (#,##0);_(* \"-\"_);_(@_)");
            this.m_ids.Add((UInt16)(Builtin.AccountingNoSymbol0dp));
            this.m_formatStrings.Add("_($* #,##0.00_);_($* (#,##0.00);_($* \"-\"??_);_(@_)");
            this.m_ids.Add((UInt16)(Builtin.CurrencyAccountingNoSymbol2dp));
            this.m_formatStrings.Add("_(* #,##0.00_);_(* (#,##0.00);_(* \"-\"??_);_(@_)");
            this.m_ids.Add((UInt16)(Builtin.AccountingNoSymbol2dp));
        }
        /// <summary>
        /// Appends a format with no check for duplicates and returns its new id, which depends only
        /// on the list length after the append.
        /// </summary>
        public int Add(string sNumberFormat)
        {
            m_formatStrings.Add(sNumberFormat);
            // After Init the list has 8 entries, so the first Add makes Count 9 and gives
            // CustomFormat0 + (9 - 8 - 1) = CustomFormat0 + 0; the next gives CustomFormat0 + 1.
            // The result is cast to UInt16, so it is not range-checked.
            UInt16 retVal = (UInt16)((UInt16)NumberFormat.CustomFormat0 + ((m_formatStrings.Count - BUILTINFORMATCOUNT) - 1));
            m_ids.Add(retVal);

            return retVal;
        }
        /// <summary>
        /// Linear search of the id list that returns the string at the first matching index, or
        /// null when the id isn't registered; ids that GetIdFromFormat returns without storing,
        /// such as General and 1, also give null here.
        /// </summary>
        public String GetFormatById(UInt16 ifmt)
        {
            for (int i = 0; i < this.m_ids.Count; i++)
            {
                if (this.m_ids[i] == ifmt)
                    return this.m_formatStrings[i];
            }
            return null;
        }
        /// <summary>
        /// Resolves format text to an id, registering it when it is new, so a second call with the
        /// same text finds the stored entry and returns the same id.
        /// </summary>
        public UInt16 GetIdFromFormat(String sNumberFormat)
        {

            UInt16 ushortRet;
            Boolean bEqual;
            String StringCurr = "";


            //Find format
            //first find if it's within the NumberFormat enumeration. Format array holds this text
            if (sNumberFormat == null) //Can get passed a null.  If that is the cases switch it to null string
                sNumberFormat = "";
            int index;
            // Searches from the newest entry back, so if the same text was added twice, the latest
            // id wins. string.Equals here is ordinal and case-sensitive.
            for (index = m_formatStrings.Count - 1, bEqual = false; index >= 0; index--)
            {
                StringCurr = (String)m_formatStrings[index];
                bEqual = string.Equals(sNumberFormat, StringCurr);
                if (bEqual == true)
                    break;
            }

            // The loop leaves index at -1 only when it ran past index 0 without a match.
            if (index != -1) // -1 == not found.
            {
                // Its probably a built in one that matches the text.
                return (ushort)m_ids[index]; // most of them are. but custom ones obviously arn't matching the enum.
            }

            // Checked only after the list search, so "0" maps to 1 unless it was added to the list
            // earlier; it is not stored, so it is not added again later.
            if (sNumberFormat == "0")
                return (UInt16)1;
            // Null was turned into "" above, so both null and empty text map to the General id
            // without being stored.
            if (sNumberFormat == "")
            {
                return (ushort)Builtin.General;
            }

            // Any other unmatched text becomes a new custom entry through Add.
            ushortRet = (UInt16)Add(sNumberFormat);
            return ushortRet;



        }
    }

    /// <summary>
    /// One cell-format record held as plain fields; the properties below expose named bit fields
    /// packed inside the off* words.
    /// </summary>
    internal class XFRecord8
    {
        /// <summary>
        /// Stored as whole values rather than bits. Equals and GetHashCode use fontIndex and
        /// formatIndex but not fillIndex or borderIndex, while CompareForOpenXml uses all four.
        /// </summary>
        internal UInt16 fontIndex;
        internal UInt16 formatIndex;
        internal UInt16 fillIndex;
        internal UInt16 borderIndex;

        /// <summary>
        /// Packed words: off8 holds four flags and a 12-bit parent, off10 the alignment, wrap and
        /// rotation, off12 indent and attribute flags, off14 four border styles, off16 and off18
        /// border colours, diagonal data and fill pattern, and off22 the fill colours and two high
        /// flags.
        /// </summary>
        internal UInt16 off8TwoBytes;
        internal UInt16 off10TwoBytes;
        internal UInt16 off12TwoBytes;
        internal UInt16 off14TwoBytes;
        internal UInt16 off16TwoBytes;
        internal UInt32 off18FourBytes;
        internal UInt16 off22TwoBytes;





        /// <summary>
        /// Field-by-field copy of all eleven fields; since they are all value types, changing the
        /// copy's bits does not affect this record.
        /// </summary>
        internal XFRecord8 Clone()
        {

            XFRecord8 retVal = new XFRecord8();

            retVal.fontIndex = this.fontIndex;
            retVal.formatIndex = this.formatIndex;
            retVal.fillIndex = this.fillIndex;
            retVal.borderIndex = this.borderIndex;
            retVal.off8TwoBytes = this.off8TwoBytes;
            retVal.off10TwoBytes = this.off10TwoBytes;
            retVal.off12TwoBytes = this.off12TwoBytes;
            retVal.off14TwoBytes = this.off14TwoBytes;
            retVal.off16TwoBytes = this.off16TwoBytes;
            retVal.off18FourBytes = this.off18FourBytes;
            retVal.off22TwoBytes = this.off22TwoBytes;


            return retVal;
        }
        /// <summary>
        /// Looser match than Equals: it compares the four index fields but only the hAlignment,
        /// vAlignment, textRotation and bWrap parts of off10, so records that differ in off8, off12
        /// or other off10 bits can still match here.
        /// </summary>
        internal Boolean CompareForOpenXml(XFRecord8 that)
        {
            if (this.borderIndex.Equals(that.borderIndex) == false)
                return false;
            if (this.fillIndex.Equals(that.fillIndex) == false)
                return false;
            if (this.fontIndex.Equals(that.fontIndex) == false)
                return false;
            if (this.formatIndex.Equals(that.formatIndex) == false)
                return false;
            if (this.hAlignment != that.hAlignment)
                return false;
            if (this.vAlignment != that.vAlignment)
                return false;
            if (this.textRotation.Equals(that.textRotation) == false)
                return false;
            if (this.bWrap.Equals(that.bWrap) == false)
                return false;
            return true;


        }


        public override bool Equals(Object obj)
        {
            // The as-cast turns a non-XFRecord8 argument into null, which the typed overload
            // rejects.
            return Equals(obj as XFRecord8);
        }

        /// <summary>
        /// Exact match on fontIndex, formatIndex and every packed word, so two records with
        /// different fillIndex or borderIndex values still count as equal here.
        /// </summary>
        public bool Equals(XFRecord8 other)
        {
            if (other == null)
                return false;
            if (other.fontIndex.Equals(this.fontIndex) == false)
                return false;
            if (other.formatIndex.Equals(this.formatIndex) == false)
                return false;
            if (other.off8TwoBytes.Equals(this.off8TwoBytes) == false)
                return false;
            if (other.off10TwoBytes.Equals(this.off10TwoBytes) == false)
                return false;
            if (other.off12TwoBytes.Equals(this.off12TwoBytes) == false)
                return false;
            if (other.off14TwoBytes.Equals(this.off14TwoBytes) == false)
                return false;
            if (other.off16TwoBytes.Equals(this.off16TwoBytes) == false)
                return false;
            if (other.off18FourBytes.Equals(this.off18FourBytes) == false)
                return false;
            if (other.off22TwoBytes.Equals(this.off22TwoBytes) == false)
                return false;
            return true;

        }
        /// <summary>
        /// Casting to Object makes the null tests use reference comparison; comparing lhs == null
        /// directly would call this operator again and recurse without end.
        /// </summary>
        public static bool operator ==(XFRecord8 lhs, XFRecord8 rhs)
        {
            // Check for null on left side.
            if ((Object)lhs == null)
            {
                // If both are null, or both are same instance, return true.
                if ((Object)rhs == null)
                {
                    return true;
                }

                // Only the left side is null.
                return false;
            }
            // Equals handles the case of null on right side.
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Defined through == so the null handling stays in one place.
        /// </summary>
        public static bool operator !=(XFRecord8 lhs, XFRecord8 rhs)
        {
            return !(lhs == rhs);
        }
        public override int GetHashCode()
        {
            // XORs the same fields that Equals compares, so equal records get equal hash codes;
            // fillIndex and borderIndex are left out to keep that consistent. UInt16 operands are
            // promoted to int before the XOR.
            return (this.fontIndex ^ this.formatIndex ^ this.off8TwoBytes ^ this.off10TwoBytes ^ this.off12TwoBytes ^ this.off14TwoBytes ^ this.off16TwoBytes ^ (int)this.off18FourBytes ^ (int)this.off22TwoBytes);

            }
    
        /// <summary>
        /// Bit 0 of off8TwoBytes; the clear mask 0xFFFE keeps the other fifteen bits.
        /// </summary>
        internal bool bLocked
        {
            get
            {
                return ((this.off8TwoBytes & 0x0001) != 0);
            }
            set
            {
                if (value)
                {
                    this.off8TwoBytes = (UInt16)(this.off8TwoBytes | 0x0001);
                }
                else
                {
                    this.off8TwoBytes = (UInt16)(this.off8TwoBytes & 0xFFFE);
                }
            }
        }
        /// <summary>
        /// Bit 1 of off8TwoBytes, set with 0x0002 and cleared with 0xFFFD.
        /// </summary>
        internal bool bHidden
        {
            get
            {
                return ((this.off8TwoBytes & 0x0002) != 0);
            }
            set
            {
                if (value)
                {
                    this.off8TwoBytes = (UInt16)(this.off8TwoBytes | 0x0002);
                }
                else
                {
                    this.off8TwoBytes = (UInt16)(this.off8TwoBytes & 0xFFFD);
                }
            }
        }
        /// <summary>
        /// Bit 2 of off8TwoBytes.
        /// </summary>
        internal bool style
        {
            get
            {
                return ((this.off8TwoBytes & 0x0004) != 0);
            }
            set
            {
                if (value)
                {
                    this.off8TwoBytes = (UInt16)(this.off8TwoBytes | 0x0004);
                }
                else
                {
                    this.off8TwoBytes = (UInt16)(this.off8TwoBytes & 0xFFFB);
                }
            }
        }
        /// <summary>
        /// Bit 3 of off8TwoBytes, the last of the four low flag bits that xfParent preserves.
        /// </summary>
        internal bool f123Prefix
        {
            get
            {
                return ((this.off8TwoBytes & 0x0008) != 0);
            }
            set
            {
                if (value)
                {
                    this.off8TwoBytes = (UInt16)(this.off8TwoBytes | 0x0008);
                }
                else
                {
                    this.off8TwoBytes = (UInt16)(this.off8TwoBytes & 0xFFF7);
                }
            }
        }
        /// <summary>
        /// Upper 12 bits (4 to 15) of off8TwoBytes, so the range is 0 to 4095.
        /// </summary>
        internal UInt16 xfParent
        {
            get
            {
                // Dividing by 16 drops the four flag bits: off8TwoBytes 0x0053 gives parent 5.
                return (UInt16)(this.off8TwoBytes / 16);
            }
            set
            {
                if (value > 4095)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT12);
                if (value < 0)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT12);
                // The bound check above ensures the shifted value fits in bits 4 to 15. Because
                // the & keeps only the low four bits, + works like OR: value 5 with flags 0x3
                // gives 0x0053.
                UInt16 shiftedval = (UInt16)(value << 4);
                this.off8TwoBytes = (UInt16)((this.off8TwoBytes & 0x000F) + shiftedval);
            }
        }
        /// <summary>
        /// Bits 0 to 2 of off10TwoBytes; the setter rejects enum values above 7 and masks with
        /// 0xFFF8 to replace only those three bits.
        /// </summary>
        internal XFRecord8_hAlignments hAlignment
        {
            get
            {
                return (XFRecord8_hAlignments)(UInt16)(this.off10TwoBytes & 7);
            }
            set
            {
                if ((UInt16)value > 7)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT3);
                this.off10TwoBytes = (UInt16)((this.off10TwoBytes & 0xFFF8) | (UInt16)value);
            }
              
        }
        /// <summary>
        /// Bit 3 of off10TwoBytes, next to the horizontal alignment field.
        /// </summary>
        internal Boolean bWrap
        {
            get
            {
                return ((this.off10TwoBytes & 0x0008) != 0);
            }
            set
            {
                if (value)
                {
                    this.off10TwoBytes = (UInt16)(this.off10TwoBytes | 0x0008);
                }
                else
                {
                    this.off10TwoBytes = (UInt16)(this.off10TwoBytes & 0xFFF7);
                }
            }
        }
        /// <summary>
        /// Bits 4 to 6 of off10TwoBytes.
        /// </summary>
        internal XFRecord8_vAlignments vAlignment
        {
            get
            {
                // Masking with 0x70 and dividing by 16 shifts the field down: off10TwoBytes 0x0021
                // gives vAlignment 2 and hAlignment 1.
                return (XFRecord8_vAlignments)(UInt16)((this.off10TwoBytes & 0x0070) / 16);
            }
            set
            {
                if ((UInt16)value > 7)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT3);
                // Clears bits 4 to 6 first, so OR-ing in the shifted value below replaces the old
                // alignment instead of merging with it.
                this.off10TwoBytes = (UInt16)(this.off10TwoBytes & 0xFF8F);
                UInt16 shiftedval = (UInt16)((UInt16)value << 4);
                this.off10TwoBytes = (UInt16)(this.off10TwoBytes | shiftedval);
            }
        }
        /// <summary>
        /// Bit 7 of off10TwoBytes, between vAlignment and the rotation byte.
        /// </summary>
        internal Boolean fJustLast
        {
            get
            {
                return ((this.off10TwoBytes & 0x0080) != 0);
            }
            set
            {
                if (value)
                {
                    this.off10TwoBytes = (UInt16)(this.off10TwoBytes | 0x0080);
                }
                else
                {
                    this.off10TwoBytes = (UInt16)(this.off10TwoBytes & 0xFF7F);
                }
            }
        }
        /// <summary>
        /// High byte of off10TwoBytes, range 0 to 255; 0x5A21 gives rotation 90 and leaves the
        /// low-byte fields as they are.
        /// </summary>
        internal UInt16 textRotation
        {
            get
            {
                return (UInt16)(this.off10TwoBytes / 256);
            }
            set
            {
                if (value > 255)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT1BYTE);
                // Keeps the low byte and zeroes the high byte, so the addition below can't carry
                // into other fields: value 90 adds 0x5A00.
                this.off10TwoBytes &= 0x00FF;
                UInt16 shiftedval = (UInt16)(value << 8);
                this.off10TwoBytes = (UInt16)(this.off10TwoBytes + shiftedval);
            }
        }
        /// <summary>
        /// Bits 0 to 3 of off12TwoBytes, range 0 to 15.
        /// </summary>
        internal UInt16 cIndent
        {
            get
            {
                return (UInt16)(this.off12TwoBytes & 0x000F);
            }
            set
            {
                if (value < 0)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT4);
                if (value > 15)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT4);
                // 65520 is 0xFFF0, which clears only the four indent bits before the new value is
                // OR-ed in.
                this.off12TwoBytes &= 65520;
                this.off12TwoBytes = (UInt16)(this.off12TwoBytes | value);
            }
        }
        /// <summary>
        /// Bits 4 and 5 of off12TwoBytes hold fShrinkToFit and fMergeCell, each set and cleared
        /// through its own single-bit mask.
        /// </summary>
        internal Boolean fShrinkToFit
        {
            get
            {
                return ((this.off12TwoBytes & 0x0010) != 0);
            }
            set
            {
                if (value)
                {
                    this.off12TwoBytes = (UInt16)(this.off12TwoBytes | 0x0010);
                }
                else
                {
                    this.off12TwoBytes = (UInt16)(this.off12TwoBytes & 0xFFEF);
                }
            }
        }
        internal Boolean fMergeCell
        {
            get
            {
                return ((this.off12TwoBytes & 0x0020) != 0);
            }
            set
            {
                if (value)
                {
                    this.off12TwoBytes = (UInt16)(this.off12TwoBytes | 0x0020);
                }
                else
                {
                    this.off12TwoBytes = (UInt16)(this.off12TwoBytes & 0xFFDF);
                }
            }
        }
        /// <summary>
        /// Bits 6 and 7 of off12TwoBytes, range 0 to 3.
        /// </summary>
        internal UInt16 iReadingOrder
        {
            get
            {

                // Mask 0xC0 and divide by 64: off12TwoBytes 0x0080 gives 2.
                return (UInt16)((this.off12TwoBytes & 0x00C0) / 64);
            }
            set
            {
                if (value > 3)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT2);
                if (value < 0)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT2);
                this.off12TwoBytes = (UInt16)(this.off12TwoBytes & 0xFF3F);
                // The parameter itself is reused to hold the shifted bits, which the bound check
                // above keeps within bits 6 and 7.
                value = (UInt16)(value << 6);
                this.off12TwoBytes = (UInt16)(this.off12TwoBytes | value);
            }
        }
        /// <summary>
        /// Bits 8 and 9 of off12TwoBytes, range 0 to 3, replaced through mask 0xFCFF.
        /// </summary>
        internal UInt16 reservedoff
        {
            get
            {
                return (UInt16)((this.off12TwoBytes & 0x0300) / 256);
            }
            set
            {
                if (value > 3)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT2);
                if (value < 0)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT2);
                this.off12TwoBytes = (UInt16)(this.off12TwoBytes & 0xFCFF);
                UInt16 shiftedval = (UInt16)(value << 8);
                this.off12TwoBytes = (UInt16)(this.off12TwoBytes | shiftedval);
            }
        }
        /// <summary>
        /// Bits 10 to 15 of off12TwoBytes are six independent flags, fAtrNum through
        /// fAtrLockedHidden, at 0x0400, 0x0800, 0x1000, 0x2000, 0x4000 and 0x8000.
        /// </summary>
        internal Boolean fAtrNum
        {
            get
            {
                return ((this.off12TwoBytes & 0x0400) != 0);
            }
            set
            {
                if (value)
                {
                    this.off12TwoBytes = (UInt16)(this.off12TwoBytes | 0x0400);
                }
                else
                {
                    this.off12TwoBytes = (UInt16)(this.off12TwoBytes & 0xFBFF);
                }
            }
        }
        internal Boolean fAtrFnt
        {
            get
            {
                return ((this.off12TwoBytes & 0x0800) != 0);
            }
            set
            {
                if (value)
                {
                    this.off12TwoBytes = (UInt16)(this.off12TwoBytes | 0x0800);
                }
                else
                {
                    this.off12TwoBytes = (UInt16)(this.off12TwoBytes & 0xF7FF);
                }
            }
        }
        internal Boolean fAtrAlign
        {
            get
            {
                return ((this.off12TwoBytes & 0x1000) != 0);
            }
            set
            {
                if (value)
                {
                    this.off12TwoBytes = (UInt16)(this.off12TwoBytes | 0x1000);
                }
                else
                {
                    this.off12TwoBytes = (UInt16)(this.off12TwoBytes & 0xEFFF);
                }
            }
        }
        internal Boolean fAtrBorder
        {
            get
            {
                return ((this.off12TwoBytes & 0x2000) != 0);
            }
            set
            {
                if (value)
                {
                    this.off12TwoBytes = (UInt16)(this.off12TwoBytes | 0x2000);
                }
                else
                {
                    this.off12TwoBytes = (UInt16)(this.off12TwoBytes & 0xDFFF);
                }
            }
        }
        internal Boolean fAtrPattern
        {
            get
            {
                return ((this.off12TwoBytes & 0x4000) != 0);
            }
            set
            {
                if (value)
                {
                    this.off12TwoBytes = (UInt16)(this.off12TwoBytes | 0x4000);
                }
                else
                {
                    this.off12TwoBytes = (UInt16)(this.off12TwoBytes & 0xBFFF);
                }
                
            }
        }
        internal Boolean fAtrLockedHidden
        {
            get
            {
                return ((this.off12TwoBytes & 0x8000) != 0);
            }
            set
            {
                if (value)
                {
                    this.off12TwoBytes = (UInt16)(this.off12TwoBytes | 0x8000);
                }
                else
                {
                    this.off12TwoBytes = (UInt16)(this.off12TwoBytes & 0x7FFF);
                }
            }
        }
        /// <summary>
        /// off14TwoBytes holds four 4-bit border styles: left in bits 0 to 3, right 4 to 7, top 8
        /// to 11, bottom 12 to 15. For example, 0x1234 gives left 4, right 3, top 2, bottom 1.
        /// </summary>
        internal BorderLineStyle leftblStyle
        {
            get
            {
                return (BorderLineStyle)((Int16)(this.off14TwoBytes & 0x000F));
            }
            set
            {
                // The enum goes through Int16 to UInt16, so a negative member becomes 0x8000 or
                // more and fails the > 15 check.
                UInt16 thevalue = (UInt16)(Int16)value;
                if ((UInt16)(Int16)value > 15)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT4);
                if ((UInt16)(Int16)value < 0)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT4);
                // The bound check already limits the value to 4 bits, so this mask leaves it
                // unchanged; the next line clears bits 0 to 3.
                thevalue = (UInt16)(thevalue & 15);
                this.off14TwoBytes = (UInt16)(this.off14TwoBytes & 0xFFF0);
                this.off14TwoBytes = (UInt16)(this.off14TwoBytes | thevalue);
            }
        }
        /// <summary>
        /// Bits 4 to 7 of off14TwoBytes; the getter masks with 0xF0 and divides by 16.
        /// </summary>
        internal BorderLineStyle rightblStyle
        {
            get
            {
                return (BorderLineStyle)((Int16)((this.off14TwoBytes & 0x00F0) / 16));
            }
            set
            {
                UInt16 thevalue = (UInt16)(Int16)value;
                if ((UInt16)(Int16)value > 15)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT4);
                // Shifting by 4 after the 15 limit keeps the value inside 0xF0, and 0xFF0F clears
                // the old right style first.
                UInt16 shiftedvalue = (UInt16)(thevalue << 4);
                this.off14TwoBytes = (UInt16)(this.off14TwoBytes & 0xFF0F);
                this.off14TwoBytes = (UInt16)(this.off14TwoBytes | shiftedvalue);
            }
        }
        /// <summary>
        /// Bits 8 to 11 of off14TwoBytes, replaced through mask 0xF0FF.
        /// </summary>
        internal BorderLineStyle topblStyle
        {
            get
            {
                return (BorderLineStyle)((Int16)((this.off14TwoBytes & 0x0F00) / 256));
            }
            set
            {
                UInt16 thevalue = (UInt16)(Int16)value;
                if ((UInt16)(Int16)value > 15)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT4);
                UInt16 shiftedvalue = (UInt16)(thevalue << 8);
                this.off14TwoBytes = (UInt16)(this.off14TwoBytes & 0xF0FF);
                this.off14TwoBytes = (UInt16)(this.off14TwoBytes | shiftedvalue);
            }
        }
        internal BorderLineStyle bottomblStyle
        {
            get
            {
                // Dividing the whole word by 4096 keeps only the top nibble, so no mask is needed.
                return (BorderLineStyle) ((Int16)(this.off14TwoBytes/ 4096));
            }
            set
            {
                UInt16 thevalue = (UInt16)(Int16)value;
                if ((UInt16)(Int16)value > 15)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT4);
                UInt16 shiftedvalue = (UInt16)(thevalue << 12);
                // 0x0FFF clears bits 12 to 15 so that a value shifted by 12 replaces the bottom
                // style.
                this.off14TwoBytes = (UInt16)(this.off14TwoBytes & 0x0FFF);
                this.off14TwoBytes = (UInt16)(this.off14TwoBytes | shiftedvalue);
            }
        }
        /// <summary>
        /// Bits 0 to 6 of off16TwoBytes, range 0 to 127.
        /// </summary>
        internal UInt16 leftBorderColor
        {
            get
            {
                return (UInt16)(this.off16TwoBytes & 0x007F);
            }
            set
            {
                if (value < 0)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT7);
                if (value > 127)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT7);
                // 65408 is 0xFF80, which clears bits 0 to 6 before the new colour is OR-ed in.
                this.off16TwoBytes &= 65408;
                this.off16TwoBytes = (UInt16)(this.off16TwoBytes | value);
            }
        }
        /// <summary>
        /// Bits 7 to 13 of off16TwoBytes; mask 0x3F80 and divide by 128.
        /// </summary>
        internal UInt16 rightBorderColor
        {
            get
            {
                return (UInt16)((this.off16TwoBytes & 0x3F80)/128);
            }
            set
            {
                if (value < 0)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT7);
                if (value > 127)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT7);
                // 49279 is 0xC07F, which clears bits 7 to 13 while keeping leftBorderColor and
                // grbitDiag.
                this.off16TwoBytes = (UInt16)(this.off16TwoBytes & 49279);
                UInt16 shiftedvalue = (UInt16)(value << 7);
                this.off16TwoBytes = (UInt16)(this.off16TwoBytes | shiftedvalue);
            }
        }
        /// <summary>
        /// Top two bits of off16TwoBytes, range 0 to 3; dividing by 16384 needs no mask.
        /// </summary>
        internal UInt16 grbitDiag
        {
            get
            {
                return (UInt16)(this.off16TwoBytes / 16384);
            }
            set
            {
                if (value < 0)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT2);
                if (value > 3)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT2);
                UInt16 shiftedvalue = (UInt16)(value << 14);
                // 0x3FFF keeps both colour fields, then the value shifted by 14 fills bits 14 and
                // 15.
                this.off16TwoBytes = (UInt16)((this.off16TwoBytes & 0x3FFF) | shiftedvalue);
            }
        }
        /// <summary>
        /// off18FourBytes packs topBorderColor in bits 0 to 6, bottomBorderColor 7 to 13, icvDiag
        /// 14 to 20, dgDiag 21 to 24, reserved 25 and fillPattern 26 to 31.
        /// </summary>
        internal UInt16 topBorderColor
        {
            get
            {
                return (UInt16)(this.off18FourBytes & 0x007F);
            }
            set
            {
                if (value < 0)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT7);
                if (value > 127)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT7);
                // 0xFFFFFF80 clears bits 0 to 6 of the 32-bit word and keeps every higher field.
                this.off18FourBytes &= 0xFFFFFF80;
                this.off18FourBytes = (UInt32)(this.off18FourBytes | value);
            }
        }
        internal UInt16 bottomBorderColor
        {
            get
            {
                return (UInt16)((this.off18FourBytes & 0x3F80)/128);
            }
            set
            {
                if (value < 0)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT7);
                if (value > 127)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT7);
                this.off18FourBytes &= 0xFFFFC07F;
                // The value is widened to UInt32 before shifting, matching the type of the word it
                // is OR-ed into.
                UInt32 shiftedvalue = (UInt32)value << 7;
                this.off18FourBytes = (UInt32)(this.off18FourBytes | shiftedvalue);
            }
        }
        internal UInt16 icvDiag
        {
            get
            {
                // Mask 0x1FC000 selects bits 14 to 20 and dividing by 16384 moves them down,
                // giving 0 to 127.
                return (UInt16)((this.off18FourBytes & 0x1FC000)/16384);
            }
            set
            {
                if (value < 0)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT7);
                if (value > 127)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT7);
                UInt32 shiftedvalue = (UInt32)value << 14;
                // 0xFFE03FFF clears exactly bits 14 to 20 before the shifted colour is OR-ed in.
                this.off18FourBytes &= 0xFFE03FFF;
                this.off18FourBytes = (UInt32)(this.off18FourBytes | shiftedvalue);
            }
        }
        internal UInt16 dgDiag
        {
            get
            {
                // 2097152 is 2 to the 21st, so this reads bits 21 to 24 as a value from 0 to 15.
                return (UInt16)((this.off18FourBytes & 0x1e00000)/2097152);
            }
            set
            {
                if (value < 0)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT7);
                if (value > 15)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT7);
                UInt32 shiftedvalue = (UInt32)value << 21;
                // 0xFE1FFFFF clears bits 21 to 24, and the 15 limit keeps the value shifted by 21
                // inside them.
                this.off18FourBytes = (UInt32)((this.off18FourBytes & 0xFE1FFFFFu) | shiftedvalue);
            }
        }
        /// <summary>
        /// Single flag at bit 25 of off18FourBytes.
        /// </summary>
        internal Boolean reserved
        {
            get
            {
                return ((this.off18FourBytes & 0x2000000) != 0);
            }
            set
            {
                if (value)
                {
                    this.off18FourBytes = (UInt32)(this.off18FourBytes | 0x2000000);
                }
                else
                {
                    // -33554433 reinterpreted as UInt32 is 0xFDFFFFFF, the complement of bit 25,
                    // so only that bit is cleared.
                    this.off18FourBytes = (UInt32)(this.off18FourBytes & unchecked((UInt32)(-33554433)));
                }
            }
        }
        /// <summary>
        /// Top six bits of off18FourBytes, range 0 to 63.
        /// </summary>
        internal UInt16 fillPattern
        {
            get
            {
                // 67108864 is 2 to the 26th, so the division keeps only bits 26 to 31.
                return (UInt16)(this.off18FourBytes / 67108864);

            }
            set
            {
                if (value < 0)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT6);
                if (value > 63)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT6);
                UInt32 shiftedvalue = (UInt32)value << 26;
                // 0x03FFFFFF keeps bits 0 to 25 before the value shifted by 26 fills the top six
                // bits.
                this.off18FourBytes = (UInt32)((this.off18FourBytes & 0x03FFFFFF) | shiftedvalue);
            }
        }
        /// <summary>
        /// Bits 0 to 6 of off22TwoBytes, cleared with 65408 (0xFF80) before the colour is OR-ed in.
        /// </summary>
        internal UInt16 fillForeColor
        {
            get
            {
                return (UInt16)(this.off22TwoBytes & 0x007F);
            }
            set
            {
                if (value < 0)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT7);
                if (value > 127)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT7);
                this.off22TwoBytes &= 65408;
                this.off22TwoBytes = (UInt16)(this.off22TwoBytes | value);
            }
        }
        /// <summary>
        /// Bits 7 to 13 of off22TwoBytes; 16256 is 0x3F80.
        /// </summary>
        internal UInt16 fillBackColor
        {
            get
            {
                return (UInt16)((this.off22TwoBytes & 16256)/128);
            }
            set
            {
                if (value < 0)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT7);
                if (value > 127)
                    throw new System.ArgumentOutOfRangeException("value", ra.Resources.VALUEMUSTFIT7);
                UInt16 shiftedvalue = (UInt16)(value << 7);
                // 0xC07F keeps fillForeColor and the two top flags while the value shifted by 7
                // replaces bits 7 to 13.
                this.off22TwoBytes = (UInt16)((this.off22TwoBytes & 0xC07F) | shiftedvalue);
            }
        }
        /// <summary>
        /// Bit 14 of off22TwoBytes.
        /// </summary>
        internal Boolean fsxButton
        {
            get
            {
                return ((this.off22TwoBytes & 0x4000) != 0);
            }
            set
            {
                if (value)
                {
                    this.off22TwoBytes = (UInt16)(this.off22TwoBytes | 0x4000);
                }
                else
                {
                    // The mask is a 32-bit literal, but after the cast back to UInt16 it clears
                    // only bit 14.
                    this.off22TwoBytes = (UInt16)(this.off22TwoBytes & 0xFFFFBFFF);
                }
            }
        }
        /// <summary>
        /// Bit 15 of off22TwoBytes, the highest bit of the word.
        /// </summary>
        internal Boolean reservedx
        {
            get
            {
                return ((this.off22TwoBytes & 0x8000) != 0);
            }
            set
            {
                if (value)
                {
                    this.off22TwoBytes = (UInt16)(this.off22TwoBytes | 0x8000);
                }
                else
                {
                    this.off22TwoBytes = (UInt16)(this.off22TwoBytes & 0xFFFF7FFF);
                }
            }
        }

    }
}
