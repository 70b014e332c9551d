/*
 * Holds four index fields and five packed words (four ushort and one uint) for one cell format.
 * Most properties read or write a range of bits inside one packed word. Each setter clears only
 * its own range before ORing in the new value, so neighbouring fields survive, and range-checked
 * setters throw ArgumentOutOfRangeException for values too wide for their bits. Equals and
 * GetHashCode use the font index, format index and packed words. CompareForOpenXml compares a
 * different set of fields.
 */
using System;


namespace GrapeCity.SpreadBuilder.Style
{
    /// <summary>
    /// 保存Excel格式的数据
    /// </summary>
    internal class XFRecord8
    {
        internal ushort fontIndex;//0
        internal ushort formatIndex;
        /// <summary>
        /// fillIndex and borderIndex take part in CompareForOpenXml only, not in Equals or
        /// GetHashCode.
        /// </summary>
        internal ushort fillIndex;
        internal ushort borderIndex;
        /// <summary>
        /// All five packed words start at zero. Every property in the region below maps to a bit
        /// range inside one of them.
        /// </summary>
        internal ushort off8TwoBytes = 0;
        internal ushort off10TwoBytes = 0;
        internal ushort off12TwoBytes = 0;  //fAtrInfo
        internal ushort off14TwoBytes = 0;
        internal ushort off16TwoBytes = 0;
        internal UInt32 off18FourBytes = 0;
        internal UInt16 off22TwoBytes = 0;

        internal XFRecord8 Clone()
        {
            return new XFRecord8
            {
                fontIndex = this.fontIndex,
                formatIndex = this.formatIndex,
                off8TwoBytes = this.off8TwoBytes,
                off10TwoBytes = this.off10TwoBytes,
                off12TwoBytes = this.off12TwoBytes,
                off14TwoBytes = this.off14TwoBytes,
                off16TwoBytes = this.off16TwoBytes,
                off18FourBytes = this.off18FourBytes,
                off22TwoBytes = this.off22TwoBytes
            };
        }

        /// <summary>
        /// Compares the four index fields, plus the alignment, rotation and wrap bits taken from
        /// off10TwoBytes. Other packed bits, such as locking, indent, border styles and colours,
        /// are ignored. that must not be null.
        /// </summary>
        internal bool CompareForOpenXml(XFRecord8 that)
        {
            if (this.borderIndex.Equals(that.borderIndex) &&
                this.fillIndex.Equals(that.fillIndex) &&
                this.fontIndex.Equals(that.fontIndex) &&
                this.formatIndex.Equals(that.formatIndex) &&
                this.hAlignment.Equals(that.hAlignment) &&
                this.vAlignment.Equals(that.vAlignment) &&
                this.textRotation.Equals(that.textRotation) &&
                this.bWrap.Equals(that.bWrap))
                return true;
            return false;
        }

        /// <summary>
        /// A non-XFRecord8 argument becomes null after the cast and compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as XFRecord8);
        }

        /// <summary>
        /// Compares fontIndex, formatIndex and the five packed words in full. Two records differing
        /// only in fillIndex or borderIndex are therefore equal here.
        /// </summary>
        public bool Equals(XFRecord8 other)
        {
            if ((object)other == null)
                return false;
            if ((object)this == other)
                return true;

            if (!(other.fontIndex).Equals(this.fontIndex))
            {
                return false;
            }

            if (!( other.formatIndex).Equals(this.formatIndex))
            {
                return false;
            }

            if (!( other.off8TwoBytes).Equals(this.off8TwoBytes))
            {
                return false;
            }

            if (!( other.off10TwoBytes).Equals(this.off10TwoBytes))
            {
                return false;
            }

            if (!( other.off12TwoBytes).Equals(this.off12TwoBytes))
            {
                return false;
            }

            if (!( other.off14TwoBytes).Equals(this.off14TwoBytes))
            {
                return false;
            }

            if (!( other.off16TwoBytes).Equals(this.off16TwoBytes))
            {
                return false;
            }

            if (!( other.off18FourBytes).Equals(this.off18FourBytes))
            {
                return false;
            }

            if (!( other.off22TwoBytes).Equals(this.off22TwoBytes))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Two nulls are equal; a null on the right alone reaches Equals and gives false.
        /// </summary>
        public static bool operator ==(XFRecord8 lhs,XFRecord8 rhs)
        {
            if ((object)lhs == null)
            {
                if ((object)rhs == null)
                    return true;
                return false;
            }

            return lhs.Equals(rhs);
        }

        public static bool operator !=(XFRecord8 lhs, XFRecord8 rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Uses the same fields as Equals, so equal records hash equal. Because off18FourBytes is a
        /// uint, the whole XOR is computed as uint before the cast to int.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)(fontIndex ^ formatIndex ^ off8TwoBytes ^ off10TwoBytes ^ off12TwoBytes ^ off14TwoBytes ^ off16TwoBytes ^ off18FourBytes ^ off22TwoBytes);
        }

        #region 属性方法定义
        /// <summary>
        /// Bit 0 of off8TwoBytes. The clear mask 0xFFFE keeps bits 1–15.
        /// </summary>
        internal bool bLocked
        {
            get
            {
                return ((off8TwoBytes & 0x0001) != 0);
            }

            set
            {
                if (value)
                    off8TwoBytes |= 0x0001;
                else
                    off8TwoBytes &= 0xFFFE;
            }
        }

        /// <summary>
        /// Bit 1 of off8TwoBytes; 0xFFFD clears only that bit.
        /// </summary>
        internal bool bHidden
        {
            get
            {
                return ((off8TwoBytes & 0x0002) != 0);
            }

            set
            {
                if (value)
                    off8TwoBytes |= 0x0002;
                else
                    off8TwoBytes &= 0xFFFD;
            }
        }

        /// <summary>
        /// Bit 2 of off8TwoBytes; 0xFFFB clears only that bit.
        /// </summary>
        internal bool style
        {

            get
            {
                return ((off8TwoBytes & 0x0004) != 0);
            }

            set
            {
                if (value)
                    off8TwoBytes |= 0x0004;
                else
                    off8TwoBytes &= 0xFFFB;
            }
        }

        /// <summary>
        /// Bit 3 of off8TwoBytes; 0xFFF7 clears only that bit.
        /// </summary>
        internal bool f123Prefix
        {
            get
            {
                return ((off8TwoBytes & 0x0008) != 0);
            }

            set
            {
                if (value)
                    off8TwoBytes |= 0x0008;
                else
                    off8TwoBytes &= 0xFFF7;
            }

        }

        /// <summary>
        /// Bits 4–15 of off8TwoBytes; the getter divides by 16 to shift them down. The setter
        /// rejects values above 4095 and keeps the four flag bits below. Example: 3 becomes 48,
        /// added to off8TwoBytes &amp; 15.
        /// </summary>
        internal ushort xfParent
        {
            get { return (ushort)(off8TwoBytes / 16); }

            set
            {
                if (value > 4095 || value < 0)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT12);
                ushort temp = (ushort)(value * 16);
                off8TwoBytes = (ushort)((off8TwoBytes & 15) + temp);
            }
        }

        /// <summary>
        /// Bits 0–2 of off10TwoBytes. Values above 7 throw; 0xFFF8 keeps every other bit.
        /// </summary>
        internal XFRecord8_hAlignments hAlignment
        {
            get { return (XFRecord8_hAlignments)(ushort)(off10TwoBytes & 7); }

            set
            {
                if ((ushort)value > 7)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT3);
                off10TwoBytes = (ushort)((off10TwoBytes & 0xFFF8) | (ushort)value);
            }
        }

        /// <summary>
        /// Bit 3 of off10TwoBytes, between the two alignment ranges.
        /// </summary>
        internal bool bWrap
        {
            get { return ((off10TwoBytes & 0x0008) != 0); }

            set
            {
                if (value)
                    off10TwoBytes = (ushort)(off10TwoBytes | 0x0008);
                else
                    off10TwoBytes = (ushort)(off10TwoBytes & (~0x0008));
            }
        }

        /// <summary>
        /// Bits 4–6 of off10TwoBytes (mask 112 = 0x70). The setter clears those three bits, then
        /// ORs in value * 16. Example: 2 gives 0x20.
        /// </summary>
        internal XFRecord8_vAlignments vAlignment
        {
            get { return (XFRecord8_vAlignments)(ushort)((((ushort)(off10TwoBytes & 112)) >> 4)); }

            set
            {
                if ((ushort)value > 7)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT3);

                off10TwoBytes = (ushort)(off10TwoBytes & (~0x0010) & (~0x0020) & (~0x0040));
                ushort tempBit = (ushort)((ushort)value * 16);

                off10TwoBytes = (ushort)(off10TwoBytes | tempBit);

            }
        }

        /// <summary>
        /// Bit 7 of off10TwoBytes.
        /// </summary>
        internal bool fJustLast
        {
            get { return ((off10TwoBytes & 0x0080) != 0); }

            set
            {
                if (value)
                    off10TwoBytes = (ushort)(off10TwoBytes | 0x0080);
                else
                    off10TwoBytes = (ushort)(off10TwoBytes & ~0x0080);
            }
        }

        /// <summary>
        /// The whole high byte of off10TwoBytes; the getter divides by 256. The setter keeps the
        /// low byte and rejects values above 255. Example: 90 ORs in 0x5A00.
        /// </summary>
        internal ushort textRotation
        {
            get { return (ushort)(off10TwoBytes / 256); }

            set
            {
                if (value > 255)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT1BYTE);

                off10TwoBytes = (ushort)(off10TwoBytes & 0x00FF);

                ushort temp = (ushort)(value * 256);
                off10TwoBytes = (ushort)(off10TwoBytes | temp);

            }
        }

        /// <summary>
        /// Bits 0–3 of off12TwoBytes, allowing 0..15; 0xFFF0 keeps the upper bits.
        /// </summary>
        internal ushort cIndent
        {
            get
            {
                return (ushort)(off12TwoBytes & 15);
            }

            set
            {
                if (value > 15 || value < 0)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT4);

                off12TwoBytes = (ushort)(off12TwoBytes & 0xFFF0);

                off12TwoBytes = (ushort)(off12TwoBytes | value);
            }
        }

        /// <summary>
        /// Bit 4 of off12TwoBytes.
        /// </summary>
        internal bool fShrinkToFit
        {
            get { return ((off12TwoBytes & 0x0010) != 0); }

            set
            {
                if (value)
                    off12TwoBytes = (ushort)(off12TwoBytes | 0x0010);
                else
                    off12TwoBytes = (ushort)(off12TwoBytes & (~0x0010));
            }
        }

        /// <summary>
        /// Bit 5 of off12TwoBytes.
        /// </summary>
        internal bool fMergeCell
        {
            get { return ((off12TwoBytes & 0x0020) != 0); }

            set
            {
                if (value)
                    off12TwoBytes = (ushort)(off12TwoBytes | 0x0020);
                else
                    off12TwoBytes = (ushort)(off12TwoBytes & (~0x0020));
            }
        }
        /// <summary>
        /// Bits 6–7 of off12TwoBytes (mask 192), allowing 0..3. The setter clears them with 0xFF3F
        /// and ORs in value * 64. Example: 2 gives 128.
        /// </summary>
        internal ushort iReadingOrder
        {
            get { return (ushort)((off12TwoBytes & 192) / 64); }

            set
            {
                if (value > 3 || value < 0)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT2);

                off12TwoBytes = (ushort)(off12TwoBytes & 0xFF3F);
                value = (ushort)(value * 64);
                off12TwoBytes = (ushort)(off12TwoBytes | value);
            }
        }

        /// <summary>
        /// Bits 8–9 of off12TwoBytes (mask 768), allowing 0..3. Example: 1 ORs in 256 after 0xFCFF
        /// clears the pair.
        /// </summary>
        internal ushort reservedoff
        {
            get { return (ushort)((off12TwoBytes & 768) / 256); }

            set
            {
                if (value > 3 || value < 0)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT2);

                off12TwoBytes = (ushort)(off12TwoBytes & 0xFCFF);
                ushort temp = (ushort)(value * 256);
                off12TwoBytes = (ushort)(off12TwoBytes | temp);
            }
        }

        /// <summary>
        /// Bit 10 of off12TwoBytes. The flags that follow take bits 11 through 15 in declaration
        /// order, each set or cleared on its own.
        /// </summary>
        internal bool fAtrNum
        {
            get { return ((off12TwoBytes & 0x0400) != 0); }

            set
            {
                if (value)
                    off12TwoBytes = (ushort)(off12TwoBytes | 0x0400);
                else
                    off12TwoBytes = (ushort)(off12TwoBytes & (~0x0400));
            }
        }

        /// <summary>
        /// Bit 11 of off12TwoBytes.
        /// </summary>
        internal bool fAtrFnt
        {
            get { return ((off12TwoBytes & 0x0800) != 0); }

            set
            {
                if (value)
                    off12TwoBytes = (ushort)(off12TwoBytes | 0x0800);
                else
                    off12TwoBytes = (ushort)(off12TwoBytes & (~0x0800));
            }
        }

        /// <summary>
        /// Bit 12 of off12TwoBytes.
        /// </summary>
        internal bool fAtrAlign
        {
            get { return ((off12TwoBytes & 0x1000) != 0); }

            set
            {
                if (value)
                    off12TwoBytes = (ushort)(off12TwoBytes | 0x1000);
                else
                    off12TwoBytes = (ushort)(off12TwoBytes & (~0x1000));
            }
        }

        /// <summary>
        /// Bit 13 of off12TwoBytes.
        /// </summary>
        internal bool fAtrBorder
        {
            get { return ((off12TwoBytes & 0x2000) != 0); }

            set
            {
                if (value)
                    off12TwoBytes = (ushort)(off12TwoBytes | 0x2000);
                else
                    off12TwoBytes = (ushort)(off12TwoBytes & (~0x2000));
            }
        }

        /// <summary>
        /// Bit 14 of off12TwoBytes.
        /// </summary>
        internal bool fAtrPattern
        {
            get { return ((off12TwoBytes & 0x4000) != 0); }

            set
            {
                if (value)
                    off12TwoBytes = (ushort)(off12TwoBytes | 0x4000);
                else
                    off12TwoBytes = (ushort)(off12TwoBytes & (~0x4000));
            }
        }

        /// <summary>
        /// Bit 15, the top bit of off12TwoBytes.
        /// </summary>
        internal bool fAtrLockedHidden
        {
           
            get { return ((off12TwoBytes & 0x8000) != 0); }

            set
            {
                if (value)
                    off12TwoBytes = (ushort)(off12TwoBytes | 0x8000);
                else
                    off12TwoBytes = (ushort)(off12TwoBytes & (~0x8000));
            }
        }

        /// <summary>
        /// Border styles are four-bit fields in off14TwoBytes: left at bits 0–3, right 4–7, top
        /// 8–11, bottom 12–15. The enum passes through Int16 to ushort, so a negative style becomes
        /// a large value and throws. Example: -1 becomes 65535.
        /// </summary>
        internal BorderLineStyle leftblStyle
        {
            get
            {
                return (BorderLineStyle)(Int16)(off14TwoBytes & 0xf);
            }

            set
            {
                ushort castedValue = (ushort)(Int16)value;
                if (castedValue > 15 || castedValue < 0)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT4);

                off14TwoBytes &= 0xfff0;
                off14TwoBytes |= castedValue;
            }
        }

        /// <summary>
        /// The style is shifted by multiplying by 16 after 0xff0f clears bits 4–7. Example: style 2
        /// ORs in 32.
        /// </summary>
        internal BorderLineStyle rightblStyle
        {
            get
            {
                return (BorderLineStyle)(Int16)((off14TwoBytes & 0xf0) >> 4);
            }

            set
            {
                ushort castedValue = (ushort)(Int16)value;
                if (((ushort)(Int16)value) > 15)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT4);
                ushort temp = (ushort)(castedValue * 16);
                off14TwoBytes &= 0xff0f;
                off14TwoBytes |= temp;
            }
        }

        /// <summary>
        /// Multiplying by 256 places the style in bits 8–11, which 0xf0ff cleared first.
        /// </summary>
        internal BorderLineStyle topblStyle
        {
            get
            {
                return (BorderLineStyle)(Int16)((off14TwoBytes & 0xf00) >> 8);
            }

            set
            {
                ushort castedValue = (ushort)(Int16)value;
                if (((ushort)(Int16)value) > 15)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT4);
                ushort temp = (ushort)(castedValue * 256);
                off14TwoBytes &= 0xf0ff;
                off14TwoBytes |= temp;
            }
        }

        /// <summary>
        /// Multiplying by 4096 places the style in bits 12–15; 0x0fff keeps the lower three styles.
        /// </summary>
        internal BorderLineStyle bottomblStyle
        {
            get
            {
                return (BorderLineStyle)(Int16)((off14TwoBytes & 0xf000) >> 12);
            }

            set
            {
                ushort castedValue = (ushort)(Int16)value;
                if (((ushort)(Int16)value) > 15)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT4);
                ushort temp = (ushort)(castedValue * 4096);
                off14TwoBytes &= 0x0fff;
                off14TwoBytes |= temp;
            }
        }

        /// <summary>
        /// Bits 0–6 of off16TwoBytes, allowing 0..127; 0xFF80 keeps the other bits.
        /// </summary>
        internal ushort leftBorderColor
        {
            get { return (ushort)(off16TwoBytes & 127); }

            set
            {
                if (value > 127 || value < 0)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT7);

                off16TwoBytes = (ushort)(off16TwoBytes & 0xFF80);
                off16TwoBytes = (ushort)(off16TwoBytes | value);
            }
        }

        /// <summary>
        /// Bits 7–13 of off16TwoBytes (16256 = 0x3F80), read by dividing by 128. Example: 8 is
        /// stored as 1024 after 0xC07F clears the range.
        /// </summary>
        internal ushort rightBorderColor
        {
            get { return (ushort)((off16TwoBytes & 16256) / 128); }

            set
            {
                if (value > 127 || value < 0)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT7);

                off16TwoBytes = (ushort)(off16TwoBytes & 0xC07F);

                ushort temp = (ushort)(value * 128);
                off16TwoBytes = (ushort)(off16TwoBytes | temp);
            }
        }

        /// <summary>
        /// The top two bits of off16TwoBytes, allowing 0..3. Example: 3 ORs in 0xC000 while 0x3FFF
        /// keeps the colours.
        /// </summary>
        internal ushort grbitDiag
        {
            get { return (ushort)(off16TwoBytes / 16384); }

            set
            {
                if (value > 3 || value < 0)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT2);

                ushort temp = (ushort)(value * 16384);
                off16TwoBytes = (ushort)((off16TwoBytes & 0x3FFF) | temp);
            }
        }

        /// <summary>
        /// Bits 0–6 of the 32-bit off18FourBytes. The ushort value widens to uint for the OR.
        /// </summary>
        internal ushort topBorderColor
        {
            get { return (ushort)(off18FourBytes & 127); }

            set
            {
                if (value > 127 || value < 0)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT7);
                off18FourBytes = off18FourBytes & 0xffffff80u;   //to clear corresponding bits
                off18FourBytes = off18FourBytes | value;
            }
        }

        /// <summary>
        /// Bits 7–13 of off18FourBytes. Example: 64 shifted left by 7 gives 0x2000, ORed after
        /// 0xffffc07f clears the range.
        /// </summary>
        internal ushort bottomBorderColor
        {
            get { return (ushort)((off18FourBytes & 0x3f80) >> 7); }

            set
            {
                if (value > 127 || value < 0)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT7);                
                off18FourBytes = off18FourBytes & 0xffffc07fu;  

                 UInt32 temp = ((UInt32)value << 7);
                off18FourBytes = off18FourBytes | temp;
            }
        }

        /// <summary>
        /// Bits 14–20 of off18FourBytes (mask 0x1FC000). Example: 64 shifted left by 14 gives
        /// 0x100000.
        /// </summary>
        internal ushort icvDiag
        {
            get { return (ushort)((off18FourBytes & 0x1fc000) >> 14); }

            set
            {
                if (value > 127 || value < 0)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT7);
               
                UInt32 intTemp = ((UInt32)value << 14);
                off18FourBytes = off18FourBytes & 0xffe03fffU; 
                off18FourBytes = off18FourBytes | intTemp;
            }
        }

        /// <summary>
        /// Bits 21–24 of off18FourBytes, allowing 0..15. Example: 5 shifted left by 21 gives
        /// 0xA00000, ORed after 0xFE1FFFFF clears the range.
        /// </summary>
        internal ushort dgDiag
        {
            get { return (ushort)((off18FourBytes & 0x01E00000) >> 21); }

            set
            {
                if (value > 15 || value < 0)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT7);
                UInt32 intTemp = (uint)((UInt32)value << 21);   //to set corresponding bits
                off18FourBytes = (off18FourBytes & 0xFE1FFFFFu) | intTemp;
            }
        }

        /// <summary>
        /// Bit 25 of off18FourBytes, between dgDiag and fillPattern.
        /// </summary>
        internal bool reserved
        {
            get { return ((off18FourBytes & 0x02000000u) != 0); }

            set
            {
                if (value)
                    off18FourBytes = off18FourBytes | 0x02000000u;
                else
                    off18FourBytes = off18FourBytes & (~0x02000000u);
            }
        }

        /// <summary>
        /// Bits 26–31 of off18FourBytes. Since 67108864 is 2 to the 26th, dividing shifts the field
        /// down and multiplying shifts it up. Example: 1 gives 0x04000000, and 63 fills all six top
        /// bits.
        /// </summary>
        internal ushort fillPattern
        {
            get { return (ushort)(off18FourBytes / 67108864); }

            set
            {
                if (value > 63 || value < 0)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT6);
                UInt32 intTemp = (uint)((UInt32)value * 67108864); // = 1024 * 65536  to set corresponding bits
  
                off18FourBytes = (off18FourBytes & 0x03FFFFFFu) | intTemp;
            }
        }

        /// <summary>
        /// Bits 0–6 of off22TwoBytes, allowing 0..127; 0xFF80 keeps the back colour and flags.
        /// </summary>
        internal ushort fillForeColor
        {
            get { return (ushort)(off22TwoBytes & 127); }

            set
            {
                if (value > 127 || value < 0)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT7);
                off22TwoBytes = (ushort)(off22TwoBytes & 0xFF80);
                off22TwoBytes = (ushort)(off22TwoBytes | value);
            }
        }

        /// <summary>
        /// Bits 7–13 of off22TwoBytes (16256 = 0x3F80). Example: 10 is stored as 1280 after 0xC07F
        /// clears the range.
        /// </summary>
        internal ushort fillBackColor
        {
            get { return (ushort)((off22TwoBytes & 16256) / 128); }

            set
            {
                if (value > 127 || value < 0)
                    throw
                        new
                        ArgumentOutOfRangeException("value", Resources.VALUEMUSTFIT7);

                ushort intTemp = (ushort)(value * 128);

                off22TwoBytes = (ushort)((off22TwoBytes & 0xC07F) | intTemp);
            }
        }

        /// <summary>
        /// Bit 14 of off22TwoBytes, just above fillBackColor.
        /// </summary>
        internal bool fsxButton
        {
            get { return ((off22TwoBytes & 0x4000) != 0); }

            set
            {
                if (value)
                    off22TwoBytes = (ushort)(off22TwoBytes | 0x4000);
                else
                    off22TwoBytes = (ushort)(off22TwoBytes & (~0x4000));
            }
        }

        /// <summary>
        /// Bit 15, the top bit of off22TwoBytes.
        /// </summary>
        internal bool reservedx
        {
            get { return ((off22TwoBytes & 0x8000) != 0); }

            set
            {
                if (value)
                    off22TwoBytes = (ushort)(off22TwoBytes | 0x8000);
                else
                    off22TwoBytes = (ushort)(off22TwoBytes & (~0x8000));
            }
        }
        #endregion
    }
}
