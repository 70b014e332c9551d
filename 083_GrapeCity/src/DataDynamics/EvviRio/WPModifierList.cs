/*
 * Keeps a compact byte list of character and paragraph formatting overrides. Each entry is a
 * two-byte little-endian code followed by an operand, and GetEntrySize decides the operand's
 * length from the code's top four bits. The Set methods write through AddByte, AddShort,
 * AddUShort, AddI4 and AddVarLen, which use FindEntry either to overwrite the entry with the same
 * code or to insert a new one before the first larger code, so a list built this way keeps its
 * codes in ascending order. ApplyCharFormat and ApplyParaFormat walk the same bytes and copy each
 * recognised operand onto a CharFormat or ParaFormat, while GetOverrideFlags only reports which
 * codes are present. Every walker depends on GetEntrySize matching what the writers stored, since
 * one wrong size misaligns all later entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace DataDynamics.EvviRio
{
    /// <summary>
    /// Modifier support
    /// </summary>
    internal sealed class WPModifierList : ICloneable
    {
        /// <summary>
        /// Operand-size classes compared against code &amp; 0xf000 in GetEntrySize. Each is a
        /// three-bit class number shifted left by 13, so OPERSIZE_2BYTES is 0x4000 and OPERSIZE_VAR
        /// is 0xC000. Because the mask keeps four bits, a code matches one of these only when bit
        /// 12 is clear. Zero has no case of its own, so codes with top nibble 0 take the default of
        /// three bytes.
        /// </summary>
        private const int OPERSIZE_BIT = 0;
        /// <summary>
        /// Top nibble 0xE: a three-byte operand, five bytes per entry with the code.
        /// </summary>
        private const int OPERSIZE_3BYTES = 7 << 13;
        /// <summary>
        /// Top nibble 0xC: the operand length is read from the entry itself, either a one-byte
        /// count or a two-byte length depending on the code.
        /// </summary>
        private const int OPERSIZE_VAR = 6 << 13;
        /// <summary>
        /// Both 0xA000 and 0x8000 classes give a two-byte operand, four bytes per entry, the same
        /// as OPERSIZE_2BYTES.
        /// </summary>
        private const int OPERSIZE_2BYTESC = 5 << 13;
        private const int OPERSIZE_2BYTESB = 4 << 13;
        /// <summary>
        /// Top nibble 0x6: a four-byte operand, six bytes per entry, written by AddI4.
        /// </summary>
        private const int OPERSIZE_4BYTES = 3 << 13;
        private const int OPERSIZE_2BYTES = 2 << 13;
        /// <summary>
        /// Top nibble 0x2: a one-byte operand, three bytes per entry, written by AddByte.
        /// </summary>
        private const int OPERSIZE_BYTE = 1 << 13;

        private const int MODTYPE_EX = 0x200;
        private const int MODTYPE_PAP = 0x400;
        private const int MODTYPE_CHP = 0x800;
        private const int MODTYPE_PIC = 0xC00;
        private const int MODTYPE_SEP = 0x1000;
        private const int MODTYPE_TAP = 0xD00; /* Table definition */
        private const int MODTYPE_TROW = 0xE00; /* Table row properties */
        private const int MODTYPE_TCELL = 0xF00; /* Table cell properties */

        private const int MODCODE_SIZE = 2;

        private const int sprmTDefTable = 0xD608;
        private const int sprmTDefTable10 = 0xD606;

        /// <summary>
        /// Character codes. Their top nibble fixes the operand size: 0x0835 (nibble 0) takes one
        /// byte, 0x4843 (nibble 4) a short and 0x6A03 (nibble 6) a four-byte value, which is why
        /// each setter below pairs its code with a specific Add method.
        /// </summary>
        private const int sprmCFBold = 0x835;
        private const int sprmCFItalic = 0x836;
        private const int sprmCFStrike = 0x837;
        private const int sprmCKul = 0x2A3E;
        private const int sprmCIco2 = 0x4842;
        private const int sprmCHps = 0x4843;
        private const int sprmCHighlight2 = 0x4A0C;
        private const int sprmCFVanish = 0x83c;
        private const int sprmCFRMarkDel = 0x800;
        private const int sprmCProtect = 0x880;
        private const int sprmCIss = 0x2A48;
        private const int sprmCRgFtc0 = 0x4A4F;
        private const int sprmCFSpec = 0x855;
        private const int sprmCPicLocation = 0x6A03;
        private const int sprmCTableLocation = 0x6A04;
        private const int sprmCFCaps = 0x881;
        private const int sprmCHpsPos = 0x4845;

        /// <summary>
        /// Paragraph codes. 0xc615 and 0xc60d have top nibble 0xC and so are variable length, while
        /// 0x6412 carries the packed four-byte line-spacing value built by SetLineSpace.
        /// </summary>
        private const int sprmPJc = 0x2403;
        private const int sprmPDxaRight = 0x840E;
        private const int sprmPDxaLeft = 0x840F;
        private const int sprmPDxaLeft1 = 0x8411;
        private const int sprmPChgTabsPapx = 0xc60d;
        private const int sprmPChgTabs = 0xc615;
        private const int sprmPDyaBefore = 0xa413;
        private const int sprmPDyaAfter = 0xa414;
        private const int sprmPFWordWrap = 0x2434;
        private const int sprmPFWordBreak = 0x2480;
        private const int sprmPFOverflowPunct = 0x2435;
        private const int sprmPdyaLine = 0x6412;
        private const int sprmPFBidi = 0x2441;
        private const int sprmTap = 0xCF01;
        private const int sprmTableRow = 0xCE01;
        private const int sprmTableCell = 0xCF01;
        private const int sprmPLanguage = 0x8443;

        /// <summary>
        /// Bullet codes: 0x444 takes one byte, the 0x444x codes take a short, and the three 0xc65x
        /// text codes are variable length with a one-byte count, read by GetVarString.
        /// </summary>
        private const int sprmPPn = 0x444;
        private const int sprmPPnLevel = 0x4445;
        private const int sprmPPnNumbering = 0x4446;
        private const int sprmPPnIndent = 0x4447;
        private const int sprmPPnStart = 0x4448;
        private const int sprmPPnF = 0x4449;
        private const int sprmPPnFs = 0x4450;
        private const int sprmPPnTxtb = 0xc651;
        private const int sprmPPnTxta = 0xc652;
        private const int sprmPPnText = 0xc653;

        /// <summary>
        /// Two-byte operand (nibble 4), read back into CharFormat.hrefIndex.
        /// </summary>
        private const int sprmHyperlink = 0x4860;

        private const int MODSIZE = 2;

        /// <summary>
        /// The whole list, with entries packed back to back and no header or terminator. Null means
        /// empty, and Length reports 0 in that case.
        /// </summary>
        private byte[] m_data;

        /// <summary>
        /// Bits reported in the second argument of GetOverrideFlags, one per paragraph code, plus
        /// FSpec for the character special-field code.
        /// </summary>
        [Flags]
        public enum FormatOverrideFlag : uint
        {
            Justify = 0x1,						//does Paragraph Justification stored in ParaFormat
            FSpec = 0x2,						//does special field storing
            LineSpacing = 0x4,					//does Paragraph LineSpacing stored in ParaFormat
            LeftIndent = 0x8,					//does LeftIndent stored in ParaFormat
            RightToLeft = 0x10,					//does Right to Left storing
            RightIndent = 0x20,					//does RightIndent stored in ParaFormat
            HangIndent = 0x40,					//does HangIndent stored in ParaFormat
            SpaceBefore = 0x80,					//does SpaceBefore stored in ParaFormat
            SpaceAfter = 0x100,					//does SpaceAfter stored in ParaFormat
            Tabs = 0x200,						//determines does tabs stored in ParaFormat
            WordBreak = 0x400,					//does Word Break Allowed stored in ParaFormat
            WordWrap = 0x800,					//wraping by word or by symbol
            Overflow = 0x1000,					//variation of wrap
            Language = 0x2000,					//Language
        }

        /// <summary>
        /// Bits reported in the first argument of GetOverrideFlags: character codes plus the bullet
        /// codes that ApplyParaFormat writes into ParaFormat.m_bulletFormat.
        /// </summary>
        [Flags]
        public enum OverrideFlag : uint
        {
            Bold = 0x1,						//does Bold stored in CharFormat
            Caps = 0x2,						//does Caps storing
            Italic = 0x4,					//does Italic storing in CharFormat
            Strike = 0x8,					//does Strike stored in CharFormat
            Underline = 0x10,				//does Underline stored in CharFormat
            TextColor = 0x20,				//does TextColor stored in CharFormat
            BackColor = 0x40,				//does BackColor stored in CharFormat
            FontIndex = 0x80,				//does FontIndex stored in CharFormat
            FontSize = 0x100,				//does FontSize stored in CharFormat
            VPosition = 0x200,				//does VPosition stored in CharFormat
            Hidden = 0x400,					//does Hidden stored in CharFormat
            RevisionMarkDel = 0x800,		//does RevisionMarkDel stored in CharFormat
            Protected = 0x1000,				//does Protected stored in CharFormat
            SuperSubScript = 0x2000,		//does SuperSubScript stored in CharFormat
            Pn = 0x4000,                    //does PnStatus stored in ParaFormat
            PnLevel = 0x8000,
            PnNumbering = 0x10000,          //does NumberingStyle stored in ParaFormat
            PnIndent = 0x20000,
            PnStart = 0x40000,              //does StartingValue stored in ParaFormat
            PnF = 0x80000,
            PnFs = 0x100000,
            PnTxtb = 0x200000,
            PnTxta = 0x400000,
            PnText = 0x800000,               //does Special text before the number stored in ParaFormat
       }

        /// <summary>
        /// Returns the live buffer, not a copy, so writes through it change this list. Any later
        /// Add or delete may replace the array with a new one.
        /// </summary>
        public byte[] GetData()
        {
            return this.m_data;
        }

        /// <summary>
        /// Dropping the array is enough. Every reader treats null as an empty list, and InsertBytes
        /// allocates a fresh buffer on the next Add.
        /// </summary>
        public void Clear()
        {
            this.m_data = null;
        }

        public int Length
        {
            get
            {
                if (this.m_data != null)
                    return this.m_data.Length;
                return 0;
            }
        }

        /// <summary>
        /// Copies parameters from another WPModifierList overwriting it
        /// </summary>
        /// <param name="sourceList">The list to copy parameters from</param>
        public void CopyFrom(WPModifierList sourceList)
        {
            // Clearing first means a source with no data leaves this list empty instead of keeping
            // its old entries.
            this.Clear();
            if (sourceList.m_data == null)
                return;

            // A fresh array is allocated, so later edits to either list do not affect the other.
            m_data = new byte[sourceList.Length];
            Array.Copy(sourceList.GetData(), m_data, sourceList.Length);
        }

        /// <summary>
        /// Reads the two-byte code at pos, low byte first; for example, bytes 35 08 give 0x0835.
        /// </summary>
        private ushort GetModCode(int pos)
        {
            return (ushort)(this.m_data[pos] | Convert.ToUInt16(this.m_data[pos + 1]) << 8);
        }

        /// <summary>
        /// Little-endian four-byte read. The top byte, shifted by 24, lands in the sign bit, so
        /// bytes 00 00 00 FF give a negative int.
        /// </summary>
        private int GetI4(int pos)
        {
            return (this.m_data[pos] | this.m_data[pos + 1] << 8 | this.m_data[pos + 2] << 16 | this.m_data[pos + 3] << 24);
        }

        /// <summary>
        /// Little-endian two-byte read cast to short, so FF FF gives -1, and a value above 32767
        /// stored by AddUShort comes back negative.
        /// </summary>
        private short GetShort(int pos)
        {
            return (short)(this.m_data[pos] | Convert.ToUInt16(this.m_data[pos + 1]) << 8);
        }

        private byte GetByte(int pos)
        {
            return (byte)this.m_data[pos];
        }

        /// <summary>
        /// Reads a variable entry at offset. The byte after the code is a byte count, and that many
        /// bytes follow, decoded as UTF-16 little-endian. For example, count 4 followed by 41 00 42
        /// 00 gives the two-character string AB.
        /// </summary>
        private string GetVarString(int offset)
        {
            int size = (int)m_data[offset + 2];
            byte[] bstring = new byte[size];
            Array.Copy(m_data, offset + 3, bstring, 0, size);
            return Encoding.Unicode.GetString(bstring);
        }

        /// <summary>
        /// Copies each fixed-size entry of sourceList into this list and replaces any entry with
        /// the same code, so the source's values win. The switch keys on total entry size: six
        /// bytes goes to AddI4, four to AddShort and three to AddByte. Five-byte and
        /// variable-length entries are stepped over without being copied.
        /// </summary>
        public void Merge(WPModifierList sourceList)
        {
            int length = sourceList.Length;
            for (int offset = 0; offset < length;)
            {
                // Sizes and operands are read from sourceList's buffer, since the offset walks the
                // source and not this list.
                int opersize = sourceList.GetEntrySize(offset);
                switch (opersize)
                {
                    case 6:
                        AddI4(sourceList.GetModCode(offset), sourceList.GetI4(offset + 2));
                        break;

                    case 4:
                        // Four-byte entries are re-added as short; entries stored by AddUShort
                        // have the same bytes, so their value is unchanged.
                        AddShort(sourceList.GetModCode(offset), sourceList.GetShort(offset + 2));
                        break;

                    case 3:
                        AddByte(sourceList.GetModCode(offset), sourceList.GetByte(offset + 2));
                        break;
                }
                offset += opersize;
            }
        }

        /// <summary>
        /// Walks the entries in stored order and writes each recognised character operand onto
        /// targetObject. Fields whose code is absent keep their current values. Unknown codes,
        /// including the picture and table location codes, are stepped over by size. In a list
        /// built through the Add methods each code appears once, so each field is written at most
        /// once per call.
        /// </summary>
        public void ApplyCharFormat(CharFormat targetObject)
        {
            if (m_data == null)
                return;

            for (int offset = 0; offset < m_data.Length; )
            {
                // Codes are little-endian, read the same way as GetModCode.
                ushort modCode = (ushort)(m_data[offset] + (m_data[offset + 1] << 8));

                switch (modCode)
                {
                    case sprmCFBold:
                        // A character flag is true only when the operand byte is exactly 1, so the
                        // 128 and 129 values written by SetBoldStyle, SetItalicStyle and
                        // SetStrikeStyle read as false here.
                        targetObject.bBold = (m_data[offset + 2] == 1);
                        break;
                    case sprmCFCaps:
                        targetObject.bCaps = (m_data[offset + 2] == 1);
                        break;
                    case sprmCFItalic:
                        targetObject.bItalic = (m_data[offset + 2] == 1);
                        break;
                    case sprmCFStrike:
                        targetObject.bStrike = (m_data[offset + 2] == 1);
                        break;
                    case sprmCKul:
                        // The underline style byte is copied as is, with no range check.
                        targetObject.underlineStyle = m_data[offset + 2];
                        break;
                    case sprmCFVanish:
                        targetObject.bHidden = (m_data[offset + 2] == 1);
                        break;
                    case sprmCFRMarkDel:
                        targetObject.bRMarkDel = (m_data[offset + 2] == 1);
                        break;
                    case sprmCProtect:
                        targetObject.bProtect = (m_data[offset + 2] == 1);
                        break;
                    case sprmCIco2:
                        targetObject.textColor = this.GetShort(offset + 2);
                        break;
                    case sprmCHighlight2:
                        targetObject.backColor = this.GetShort(offset + 2);
                        break;
                    case sprmCRgFtc0:
                        targetObject.iFontIndex = this.GetShort(offset + 2);
                        break;
                    case sprmCHps:
                        targetObject.fontSizeH = this.GetShort(offset + 2);
                        break;
                    case sprmCHpsPos:
                        targetObject.vPosition = this.GetShort(offset + 2);
                        break;
                    case sprmCIss:
                        targetObject.supersubscript = m_data[offset + 2];
                        break;
                    case sprmCFSpec:
                        targetObject.fSpec = m_data[offset + 2];
                        break;
                    case sprmHyperlink:
                        targetObject.hrefIndex = GetShort(offset + 2);
                        break;
                }

                // The size is taken after the switch so the walk also steps past unrecognised
                // codes. The operand widths read in the cases match the sizes GetEntrySize gives
                // those codes. A negative size ends the walk.
                int opersize = this.GetEntrySize(offset);
                if (opersize < 0)
                    return;
                offset += opersize;
            }
        }

        /// <summary>
        /// Same walk as ApplyCharFormat, but for paragraph and bullet codes. Flags here are true
        /// for any nonzero byte, unlike the character flags, which need exactly 1.
        /// </summary>
        public void ApplyParaFormat(ParaFormat targetObject)
        {
            if (m_data == null)
                return;

            for (int offset = 0; offset < m_data.Length; )
            {
                ushort modCode = (ushort)(m_data[offset] + (m_data[offset + 1] << 8));

                switch (modCode)
                {
                    case sprmPJc:
                        targetObject.jc = m_data[offset + 2];
                        break;
                    case sprmPdyaLine:
                        {
                            // Unpacks what SetLineSpace packed: bit 0 is the multiple-spacing flag
                            // and the high 16 bits are the signed line distance. For example,
                            // 0x00F00001 gives fMultLinespace true and dyaLine 240, and 0xFF100000
                            // gives false and -240 after the cast to short.
                            int linesp    = this.GetI4(offset + 2);
                            short dyaLine = (short)((linesp >> 16) & 0xffff);

                            targetObject.lineSpacing.fMultLinespace = ((linesp & 1) != 0);
                            targetObject.lineSpacing.dyaLine        = dyaLine; //spacing between lines
                            break;
                        }
                    case sprmPDxaLeft:
                        targetObject.dxaLeft = this.GetShort(offset + 2);
                        break;
                    case sprmPFBidi:
                        targetObject.righttoleft = (m_data[offset+2] != 0);
                        break;
                    case sprmPDxaRight:
                        targetObject.dxaRight = this.GetShort(offset + 2);
                        break;
                    case sprmPDxaLeft1:
                        targetObject.dxaFirst = this.GetShort(offset + 2);
                        break;
                    case sprmPDyaBefore:
                        targetObject.dyaBefore = this.GetShort(offset + 2);
                        break;
                    case sprmPDyaAfter:
                        targetObject.dyaAfter = this.GetShort(offset + 2);
                        break;
                    case sprmPFWordBreak:
                        targetObject.nowordbreak = (m_data[offset + 2] != 0);
                        break;
                    case sprmPFWordWrap:
                        targetObject.nowordwrap = (m_data[offset + 2] != 0);
                        break;
                    case sprmPFOverflowPunct:
                        targetObject.overflowpunc = (m_data[offset + 2] != 0);
                        break;
                    case sprmPLanguage:
                        targetObject.language = this.GetShort(offset + 2);
                        break;
                    case sprmPPn:
                        // The bullet codes write into targetObject.m_bulletFormat and its m_pn_chp
                        // rather than into the paragraph fields directly.
                        targetObject.m_bulletFormat.pn = (m_data[offset + 2] != 0);
                        break;
                    case sprmPPnLevel:
                        targetObject.m_bulletFormat.pnlevel = this.GetShort(offset + 2);
                        break;
                    case sprmPPnNumbering:
                        // The short is cast to PnNumberingStyle unchecked, so any stored value is
                        // accepted.
                        targetObject.m_bulletFormat.pnnumbering = (PnNumberingStyle)this.GetShort(offset + 2);
                        break;
                    case sprmPPnIndent:
                        targetObject.m_bulletFormat.pnindent = this.GetShort(offset + 2);
                        break;
                    case sprmPPnStart:
                        targetObject.m_bulletFormat.pnstart = this.GetShort(offset + 2);
                        break;
                    case sprmPPnF:
                        targetObject.m_bulletFormat.m_pn_chp.iFontIndex = this.GetShort(offset + 2);
                        break;
                    case sprmPPnFs:
                        targetObject.m_bulletFormat.m_pn_chp.fontSizeH = this.GetShort(offset + 2);
                        break;
                    case sprmPPnText:
                        // Text entries carry their own byte count, and GetVarString reads the
                        // count and decodes the bytes that follow it.
                        targetObject.m_bulletFormat.pntext = GetVarString(offset);
                        break;
                    case sprmPPnTxtb:
                        targetObject.m_bulletFormat.pntxtb = GetVarString(offset);
                        break;
                    case sprmPPnTxta:
                        targetObject.m_bulletFormat.pntxta = GetVarString(offset);
                        break;
                    case sprmPChgTabs:       // in Word97
                        {
                            // The count byte after the code gives how many tab bytes follow. They
                            // are copied out so ApplyTabChanges sees a payload starting at the
                            // delete count.
                            int cch = (int)m_data[offset + 2];
                            byte[] data = new byte[cch];
                            Array.Copy(this.m_data, offset + 3, data, 0, cch);
                            ApplyTabChanges(targetObject, data);
                            break;
                        }
                }

                int opersize = this.GetEntrySize(offset);
                if (opersize < 0)
                    return;
                offset += opersize;
            }
        }

        /// <summary>
        /// ORs a bit into flags1 or flags2 for each recognised code present and never clears one,
        /// so callers can pass the same variables through several lists to collect the union. Codes
        /// with no bit here, such as the hyperlink and location codes, leave both arguments
        /// unchanged.
        /// </summary>
        public void GetOverrideFlags(ref OverrideFlag flags1, ref FormatOverrideFlag flags2)
        {
            // An empty list returns at once and leaves both arguments untouched.
            if (this.m_data == null)
                return;

            for (int offset = 0; offset < m_data.Length;)
            {
                ushort modCode = (ushort)(m_data[offset] + (m_data[offset + 1] << 8));

                switch (modCode)
                {
                    case sprmPJc:
                        flags2 = flags2 | FormatOverrideFlag.Justify;
                        break;
                    case sprmCFBold:
                        flags1 = flags1 | OverrideFlag.Bold;
                        break;
                    case sprmCFCaps:
                        flags1 = flags1 | OverrideFlag.Caps;
                        break;
                    case sprmCFItalic:
                        flags1 = flags1 | OverrideFlag.Italic;
                        break;
                    case sprmCFStrike:
                        flags1 = flags1 | OverrideFlag.Strike;
                        break;
                    case sprmCKul:
                        flags1 = flags1 | OverrideFlag.Underline;
                        break;
                    case sprmCIco2:
                        flags1 = flags1 | OverrideFlag.TextColor;
                        break;
                    case sprmCHighlight2:
                        flags1 = flags1 | OverrideFlag.BackColor;
                        break;
                    case sprmCRgFtc0:
                        flags1 = flags1 | OverrideFlag.FontIndex;
                        break;
                    case sprmCHps:
                        flags1 = flags1 | OverrideFlag.FontSize;
                        break;
                    case sprmCHpsPos:
                        flags1 = flags1 | OverrideFlag.VPosition;
                        break;
                    case sprmCFVanish:
                        flags1 = flags1 | OverrideFlag.Hidden;
                        break;
                    case sprmCFRMarkDel:
                        flags1 = flags1 | OverrideFlag.RevisionMarkDel;
                        break;
                    case sprmCProtect:
                        flags1 = flags1 | OverrideFlag.Protected;
                        break;
                    case sprmCIss:
                        flags1 = flags1 | OverrideFlag.SuperSubScript;
                        break;
                    case sprmCFSpec:
                        // The special-field code is a character code but is reported in the
                        // paragraph flag set.
                        flags2 = flags2 | FormatOverrideFlag.FSpec;
                        break;
                    case sprmPdyaLine:
                        flags2 = flags2 | FormatOverrideFlag.LineSpacing;
                        break;
                    case sprmPDxaLeft:
                        flags2 = flags2 | FormatOverrideFlag.LeftIndent;
                        break;
                    case sprmPFBidi:
                        flags2 = flags2 | FormatOverrideFlag.RightToLeft;
                        break;
                    case sprmPDxaRight:
                        flags2 = flags2 | FormatOverrideFlag.RightIndent;
                        break;
                    case sprmPDxaLeft1:
                        // The first-line indent code is reported as HangIndent, matching
                        // SetHangIndent.
                        flags2 = flags2 | FormatOverrideFlag.HangIndent;
                        break;
                    case sprmPDyaBefore:
                        flags2 = flags2 | FormatOverrideFlag.SpaceBefore;
                        break;
                    case sprmPDyaAfter:
                        flags2 = flags2 | FormatOverrideFlag.SpaceAfter;
                        break;
                    case sprmPChgTabs:
                        flags2 = flags2 | FormatOverrideFlag.Tabs;
                        break;
                    case sprmPFWordBreak:
                        flags2 = flags2 | FormatOverrideFlag.WordBreak;
                        break;
                    case sprmPFWordWrap:
                        flags2 = flags2 | FormatOverrideFlag.WordWrap;
                        break;
                    case sprmPFOverflowPunct:
                        flags2 = flags2 | FormatOverrideFlag.Overflow;
                        break;
                    case sprmPLanguage:
                        flags2 = flags2 | FormatOverrideFlag.Language;
                        break;
                    case sprmPPn:
                        flags1 = flags1 | OverrideFlag.Pn;
                        break;
                    case sprmPPnLevel:
                        flags1 = flags1 | OverrideFlag.PnLevel;
                        break;
                    case sprmPPnNumbering:
                        flags1 = flags1 | OverrideFlag.PnNumbering;
                        break;
                    case sprmPPnF:
                        flags1 = flags1 | OverrideFlag.PnF;
                        break;
                    case sprmPPnFs:
                        flags1 = flags1 | OverrideFlag.PnFs;
                        break;
                    case sprmPPnIndent:
                        flags1 = flags1 | OverrideFlag.PnIndent;
                        break;
                    case sprmPPnStart:
                        flags1 = flags1 | OverrideFlag.PnStart;
                        break;
                    case sprmPPnText:
                        flags1 = flags1 | OverrideFlag.PnText;
                        break;
                    case sprmPPnTxtb:
                        flags1 = flags1 | OverrideFlag.PnTxtb;
                        break;
                    case sprmPPnTxta:
                        flags1 = flags1 | OverrideFlag.PnTxta;
                        break;
                }

                int opersize = this.GetEntrySize(offset);

                if (opersize < 0)
                    return;
                offset += opersize;
            }
        }

        /// <summary>
        /// Stores 1 or 0, the values ApplyCharFormat reads back as true or false.
        /// </summary>
        public void SetBold(bool flag)
        {
            this.AddByte(sprmCFBold, flag ? (byte)1 : (byte)0);
        }

        /// <summary>
        /// Writes 128 or 129 under the same code as SetBold, so it replaces any plain bold value
        /// and the other way round. ApplyCharFormat turns either value into false.
        /// </summary>
        public void SetBoldStyle(bool inverse)
        {
            this.AddByte(sprmCFBold, inverse ? (byte)129 : (byte)128);
        }

        public void SetItalic(bool flag)
        {
            // Convert.ToByte on a bool yields 1 or 0, the same bytes SetBold writes.
            this.AddByte(sprmCFItalic, Convert.ToByte(flag));
        }

        public void SetItalicStyle(bool inverse)
        {
            this.AddByte(sprmCFItalic, inverse ? (byte)129 : (byte)128);
        }

        public void SetCaps(bool flag)
        {
            this.AddByte(sprmCFCaps, Convert.ToByte(flag));
        }

        public void SetStrike(bool flag)
        {
            this.AddByte(sprmCFStrike, flag == true ? (byte)1 : (byte)0);
        }

        public void SetStrikeStyle(bool inverse)
        {
            this.AddByte(sprmCFStrike, inverse ? (byte)129 : (byte)128);
        }

        /// <summary>
        /// The byte is stored unchecked and copied straight into CharFormat.underlineStyle.
        /// </summary>
        public void SetUnderlineStyle(byte style)
        {
            this.AddByte(sprmCKul, style);
        }

        public void SetHidden(bool flag)
        {
            this.AddByte(sprmCFVanish, flag == true ? (byte)1 : (byte)0);
        }

        /// <summary>
        /// Two-byte operand; GetOverrideFlags reports this code as FontIndex.
        /// </summary>
        public void SetFontIndex(short index)
        {
            this.AddShort(sprmCRgFtc0, index);
        }

        public void SetFontSize(short fontSizeH)
        {
            this.AddShort(sprmCHps, fontSizeH);
        }

        public void SetTextColor(short colorIndex)
        {
            this.AddShort(sprmCIco2, colorIndex);
        }

        public void SetBackColor(short colorIndex)
        {
            this.AddShort(sprmCHighlight2, colorIndex);
        }

        public void SetRevDeleted(bool flag)
        {
            this.AddByte(sprmCFRMarkDel, flag == true ? (byte)1 : (byte)0);
        }

        public void SetProtect(bool flag)
        {
            this.AddByte(sprmCProtect, flag == true ? (byte)1 : (byte)0);
        }

        public void SetSupersubscript(byte val)
        {
            this.AddByte(sprmCIss, val);
        }

        public void SetFSpec(bool val)
        {
            this.AddByte(sprmCFSpec, val == true ? (byte)1 : (byte)0);
        }

        /// <summary>
        /// Stores a four-byte value. ApplyCharFormat and GetOverrideFlags do not read this code,
        /// but Merge copies it because the entry is six bytes long.
        /// </summary>
        public void SetPicLocation(int ptr)
        {
            this.AddI4(sprmCPicLocation, ptr);
        }

        /// <summary>
        /// Same as SetPicLocation under its own code: a six-byte entry that Merge copies and the
        /// apply methods skip.
        /// </summary>
        public void SetTableLocation(int ptr)
        {
            this.AddI4(sprmCTableLocation, ptr);
        }

        public void SetVPosition(short vpos)
        {
            this.AddShort(sprmCHpsPos, vpos);
        }

        public void SetHyperlink(short linkIndex)
        {
            this.AddShort(sprmHyperlink, linkIndex);
        }

        /// <summary>
        /// Stored unsigned but read back by ApplyParaFormat through GetShort, so 40000 comes back
        /// as -25536.
        /// </summary>
        public void SetParaSpaceBefore(ushort val)
        {
            this.AddUShort(sprmPDyaBefore, val);
        }

        public void SetParaSpaceAfter(ushort val)
        {
            this.AddUShort(sprmPDyaAfter, val);
        }

        /// <summary>
        /// The alignment byte is stored unchecked and copied straight into ParaFormat.jc.
        /// </summary>
        public void SetJustify(byte jc)
        {
            this.AddByte(sprmPJc, jc);
        }

        public void SetIndent(short val)
        {
            this.AddShort(sprmPDxaLeft, val);
        }

        public void SetRightToLeft(bool val)
        {
            this.AddByte(sprmPFBidi, val ? (byte)1 : (byte)0);
        }

        /// <summary>
        /// Sets the first-line indent code, which ApplyParaFormat writes to dxaFirst.
        /// </summary>
        public void SetHangIndent(short val)
        {
            this.AddShort(sprmPDxaLeft1, val);
        }

        public void SetRightIndent(short val)
        {
            this.AddShort(sprmPDxaRight, val);
        }

        public void SetWordBreak(bool flag)
        {
            this.AddByte(sprmPFWordBreak, flag == true ? (byte)1 : (byte)0);
        }

        public void SetWordWrap(bool flag)
        {
            this.AddByte(sprmPFWordWrap, flag == true ? (byte)1 : (byte)0);
        }

        public void SetOverflowPunc(bool flag)
        {
            this.AddByte(sprmPFOverflowPunct, flag == true ? (byte)1 : (byte)0);
        }

        /// <summary>
        /// data is stored after the code as is, so its first byte must be the count of bytes that
        /// follow it, or GetEntrySize will size the entry differently from what was written. After
        /// that byte, ApplyTabChanges expects the delete count, the delete positions and their
        /// paired shorts, the add count, the add positions and one descriptor byte per added tab.
        /// </summary>
        public void SetTabChanges(byte[] data)
        {
            this.AddVarLen(sprmPChgTabs, data);
        }

        public void SetLineSpace(LineSpace ls)
        {
            // Packs the spacing into one int, with the flag in bit 0 and dyaLine in bits 16 to 31;
            // multiple spacing with dyaLine 240 gives 0x00F00001. A negative dyaLine shifts into
            // the sign bit, and ApplyParaFormat recovers it by casting the high half to short.
            int linesp   = ls.fMultLinespace ? 0x00000001 : 0x00000000;
            int dyaLine  = ls.dyaLine;
            dyaLine      = dyaLine << 16;
            linesp += dyaLine;
            this.AddI4(sprmPdyaLine, linesp);
        }

        public void SetLanguage(short language)
        {
            this.AddShort(sprmPLanguage, language);
        }

        public void SetPnStatus(bool flag)
        {
            this.AddByte(sprmPPn, flag == true ? (byte)1 : (byte)0);
        }

        public void SetPnLevel(short level)
        {
            this.AddShort(sprmPPnLevel, level);
        }

        public void SetPnNumberingStyle(short numbering)
        {
            // Read back by casting the short to PnNumberingStyle.
            this.AddShort(sprmPPnNumbering, numbering);
        }

        public void SetPnIndent(short indent)
        {
            this.AddShort(sprmPPnIndent, indent);
        }

        public void SetPnStart(short start)
        {
            this.AddShort(sprmPPnStart, start);
       }

        public void SetPnFontIndex(short index)
        {
            this.AddShort(sprmPPnF, index);
        }

        public void SetPnFontSize(short size)
        {
            this.AddShort(sprmPPnFs, size);
        }

        /// <summary>
        /// data must begin with a byte count equal to data.Length - 1, because GetEntrySize sizes
        /// the entry as 3 plus that byte while AddVarLen writes 2 plus data.Length. The rest is
        /// UTF-16 text for GetVarString, for example [4, 41, 00, 42, 00] for AB.
        /// </summary>
        public void SetPnTextb(byte[] data)
        {
            this.AddVarLen(sprmPPnTxtb, data);
        }

        /// <summary>
        /// Same layout rule as SetPnTextb: a leading byte count, then UTF-16 bytes.
        /// </summary>
        public void SetPnTexta(byte[] data)
        {
            this.AddVarLen(sprmPPnTxta, data);
        }

        /// <summary>
        /// Same layout rule as SetPnTextb: a leading byte count, then UTF-16 bytes.
        /// </summary>
        public void SetPnText(byte[] data)
        {
            this.AddVarLen(sprmPPnText, data);
        }

         /// <summary>
         /// Returns the offset of the entry with findCode and sets bExists. When the code is
         /// absent, it returns where the entry should be inserted: the first entry with a larger
         /// code, or the end. With 0x0835 at 0, 0x2403 at 3 and 0x4843 at 6, looking up 0x2A3E
         /// returns 6 with bExists false, and inserting there keeps the codes ascending. An empty
         /// list gives 0.
         /// </summary>
         private int FindEntry(ushort findCode, ref bool bExists)
        {
            if (this.m_data == null)
            {
                bExists = false;
                return 0;
            }

            int offset = 0;
            int insert = -1;
            while (offset < this.m_data.Length)
            {
                ushort modCode = (ushort)(this.m_data[offset] | this.m_data[offset+1] << 8);

                // Only the first larger code is remembered. In a sorted list any match comes
                // before it, so the match check below still finds it.
                if (insert == -1 && modCode > findCode)
                    insert = offset;

                if (modCode == findCode)
                {
                    bExists = true;
                    return offset;
                }

                int opersize = this.GetEntrySize(offset);
                if (opersize < 0) return -1;
                offset+=opersize;
            }

            bExists = false;

            // No larger code was seen, so the new entry goes at the end, which is where the loop
            // left offset.
            if (insert ==-1)
                insert = offset;

            return insert;
        }

         /// <summary>
         /// Returns the full byte length of the entry at offset, code included, from the code's top
         /// four bits. Nibble 0x2 gives 3; 0x4, 0x8 and 0xA give 4; 0x6 gives 6; 0xE gives 5; 0xC
         /// means the length is read from the entry. Every other nibble, including 0 as in bold's
         /// 0x0835, gives 3.
         /// </summary>
         private int GetEntrySize(int offset)
        {
            int code = (int)(((Convert.ToUInt32(m_data[offset + 1]) << 8) + m_data[offset]));

            switch (code & 0xf000)
            {
                case (int)OPERSIZE_3BYTES:
                    return 5;

                case (int)OPERSIZE_VAR:
                    switch (code)
                    {
                        case sprmPChgTabs: //in word97
                            // Normally the byte after the code counts the bytes that follow it,
                            // giving 3 plus that count; a count of 11 makes a 14-byte entry.
                            int cch = m_data[offset + 2];
                            if (cch == 255)
                            {
                                // Tab grpprl, variable length, no duplicate modifiers may
                                // be used: First duplicate modifier specifies one-byte length
                                // of new tabs being added, second one been length of
                                // old tabs being deleted
                                // Borrowed names of arguments from WBN

                                byte rgdxaCenterPrev = m_data[offset + 3];
                                byte rgdxaCenter = m_data[offset + 4 + 4 * rgdxaCenterPrev];
                                // In the 255 form the length is rebuilt from the two counts inside
                                // the data: n deletes take 4 bytes each and m adds 3 each, plus
                                // the two count bytes. With n = 1 and m = 2, cch is 2 + 4 + 6 = 12
                                // and the entry is 15 bytes.
                                cch = (2 + rgdxaCenterPrev * 4 + rgdxaCenter * 3);
                                //according to Word97 spec there should be "+1" here
                            }
                            return 3 + cch;

                        case sprmPPnText:
                        case sprmPPnTxtb:
                        case sprmPPnTxta:
                            // The text codes use a one-byte count, so the entry is 3 plus that
                            // count.
                            return 3 + m_data[offset + 2];

                        case sprmTDefTable10:
                        case sprmTDefTable:
                            return 4 + (int)(((Convert.ToUInt32(m_data[offset + 3]) << 8) + m_data[offset + 2]) - 1);
                        default:
                            // Other variable codes carry a two-byte little-endian length after the
                            // code, giving 4 plus that length; bytes 0A 00 make a 14-byte entry.
                            return 4 + (int)(((Convert.ToUInt32(m_data[offset + 3]) << 8) + m_data[offset + 2]));
                    }
                case (int)OPERSIZE_2BYTESC:
                    return 4;

                case (int)OPERSIZE_2BYTESB:
                    return 4;

                case (int)OPERSIZE_4BYTES:
                    return 6;

                case (int)OPERSIZE_2BYTES:
                    return 4;

                case (int)OPERSIZE_BYTE:
                    return 3;

                default:
                    return 3;
            }
        }

        /// <summary>
        /// Overwrites the operand in place when the code exists; otherwise it opens three bytes at
        /// the point FindEntry chose. The code bytes are rewritten either way. The code must be one
        /// GetEntrySize sizes at three bytes, or later entries are misread.
        /// </summary>
        private void AddByte(ushort code, byte data)
        {
            bool bExists = false;
            int offset = FindEntry(code, ref bExists);

            if (!bExists)
                this.InsertBytes(offset, 3);

            this.m_data[offset] = (byte)(code & 0xff);
            this.m_data[offset + 1] = (byte)((code >> 8) & 0xff);
            this.m_data[offset + 2] = (byte)data;
        }

        /// <summary>
        /// Same as AddByte with a four-byte entry, with the short stored low byte first.
        /// </summary>
        private void AddShort(ushort code, short data)
        {
            bool bExists = false;
            int offset = FindEntry(code, ref bExists);

            if (!bExists)
                this.InsertBytes(offset, 4);

            this.m_data[offset] = (byte)(code & 0xff);
            this.m_data[offset + 1] = (byte)((code >> 8) & 0xff);
            this.m_data[offset + 2] = (byte)(data & 0xff);
            this.m_data[offset + 3] = (byte)((data >> 8) & 0xff);
        }

        /// <summary>
        /// Same layout as AddShort; only the parameter type differs, so the stored bytes equal
        /// those of the short with the same bits.
        /// </summary>
        private void AddUShort(ushort code, ushort data)
        {
            bool bExists = false;
            int offset = FindEntry(code, ref bExists);

            if (!bExists)
                this.InsertBytes(offset, 4);

            this.m_data[offset] = (byte)(code & 0xff);
            this.m_data[offset + 1] = (byte)((code >> 8) & 0xff);
            this.m_data[offset + 2] = (byte)(data & 0xff);
            this.m_data[offset + 3] = (byte)((data >> 8) & 0xff);
        }

        /// <summary>
        /// Same as AddByte with a six-byte entry, with the int stored low byte first, the layout
        /// GetI4 reads back.
        /// </summary>
        private void AddI4(ushort code, int data)
        {
            bool bExists = false;
            int offset = FindEntry(code, ref bExists);

            if (!bExists)
                this.InsertBytes(offset, 6);

            this.m_data[offset] = (byte)(code & 0xff);
            this.m_data[offset + 1] = (byte)((code >> 8) & 0xff);
            this.m_data[offset + 2] = (byte)(data & 0xff);
            this.m_data[offset + 3] = (byte)((data >> 8) & 0xff);
            this.m_data[offset + 4] = (byte)((data >> 16) & 0xff);
            this.m_data[offset + 5] = (byte)((data >> 24) & 0xff);
        }

        /// <summary>
        /// Writes the code followed by data, so the entry is data.Length + 2 bytes. An existing
        /// entry is resized in place: growing inserts the difference at its start and shrinking
        /// deletes it there, and then the code and data overwrite exactly the resized span. An old
        /// 7-byte entry replaced by 10 bytes of data needs 12, so 5 bytes are inserted and 12
        /// written.
        /// </summary>
        private void AddVarLen(ushort code, byte[] data)
        {
            bool bExists = false;
            int length = data.Length;
            int offset = FindEntry(code, ref bExists);

            if (bExists)
            {
                int oldSize = GetEntrySize(offset);
                if (oldSize != length + 2)
                {
                    int change = length + 2 - oldSize;
                    if (change > 0)
                        InsertBytes(offset, change);
                    else
                        DeleteBytes(offset, -change);
                }
            }
            else
                InsertBytes(offset, 2 + length);

            this.m_data[offset] = (byte)(code & 0xff);
            this.m_data[offset + 1] = (byte)((code >> 8) & 0xff);
            data.CopyTo(this.m_data, offset + 2);
        }

        /// <summary>
        /// Grows the buffer by incr bytes and shifts everything from pos onward right by incr. The
        /// opened gap still holds old bytes, so callers must overwrite it. With no buffer it
        /// allocates incr zeroed bytes and ignores pos, which FindEntry returns as 0 for an empty
        /// list.
        /// </summary>
        private void InsertBytes(int pos, int incr)
        {
            int old_size = (this.m_data == null ? 0 : this.m_data.Length);
            int new_size = old_size + incr;

            if (this.m_data == null)
            {
                this.m_data = new byte[incr];
                return;
            }

            byte[] new_data = new byte[new_size];
            Array.Copy(this.m_data, 0, new_data, 0, this.m_data.Length);
            this.m_data = new_data;

            if (pos != old_size)
                Array.Copy(this.m_data, pos, this.m_data, pos + incr, old_size - pos);
        }

        /// <summary>
        /// Removes size bytes at pos by building a smaller array from the parts before and after
        /// them. Removing the whole buffer sets it to null so the list reads as empty.
        /// </summary>
        private void DeleteBytes(int pos, int size)
        {
            int old_size = (this.m_data == null ? 0 : this.m_data.Length);

            if ((pos == 0) && (size == old_size))
            {
                this.m_data = null;
                return;
            }

            byte[] new_data = new byte[old_size - size];

            // The head copy is skipped when deleting from the start, and the tail copy below is
            // skipped when deleting up to the end.
            if (pos != 0)
                Array.Copy(this.m_data, 0, new_data, 0, pos);

            if (pos + size != old_size)
                Array.Copy(this.m_data, pos + size, new_data, pos, old_size - pos - size);

            this.m_data = new_data;
        }

        /// <summary>
        /// data holds a delete count n, n delete positions, n further shorts that are read but not
        /// used, an add count m, m add positions and m descriptor bytes. Existing tabs matching any
        /// delete position are removed from dxTab and tabDesc together. The added tabs are then
        /// appended in the given order, without sorting or a duplicate check. For example, [1, 68
        /// 01, xx xx, 1, D0 02, d] removes the tab at 360 and adds one at 720.
        /// </summary>
        private static void ApplyTabChanges(ParaFormat pap, byte[] data)
        {
            if (data.Length == 0)
                return;

            byte cch = data[0];
            // The add count sits after the delete count and the 4n bytes of the two delete arrays,
            // at index 1 + 4n.
            byte cch2 = data[1 + 4 * cch];
            short[] rgdxaArgumentsNew = new short[cch];
            short[] rgdxaArgumentsOld = new short[cch];
            short[] rgdxa = new short[cch2]; //tabs' positions
            byte[] rgdxaDel = new byte[cch2]; //decription bytes of the tabs (tablignment)

            int i;
            int curPos = 1;
            for (i = 0; i < cch; i++)
                rgdxaArgumentsNew[i] = BitConverter.ToInt16(data, curPos + i * 2);
            curPos += cch * 2;

            for (i = 0; i < cch; i++)
                rgdxaArgumentsOld[i] = BitConverter.ToInt16(data, curPos + i * 2);
            curPos += cch * 2 + 1;  //cDel must be skipped (COUNT of old tabs). It's not usful for us.

            // At this point curPos is 2 + 4n, the first add position.
            for (i = 0; i < cch2; i++)
                rgdxa[i] = BitConverter.ToInt16(data, curPos + i * 2);

            // The descriptor bytes follow the add positions, starting at 2 + 4n + 2m.
            System.Array.Copy(data, 1 + (cch * 4) + (cch2 * 2) + 1, rgdxaDel, 0, cch2);

            if (cch != 0)
            {
                if (pap.dxTab != null)
                {
                    for (i = 0; i < pap.dxTab.Count; i++)
                    {
                        for (int j = 0; j < cch; j++)
                        {
                            // Positions are compared as short, so a stored tab matches by its low
                            // 16 bits.
                            if (rgdxaArgumentsNew[j] == (short)(pap.dxTab[i]))
                            {
                                pap.dxTab.RemoveAt(i);
                                pap.tabDesc.RemoveAt(i);
                                // Stepping i back makes the loop revisit the index that now holds
                                // the tab after the removed one.
                                i--;
                                break;
                            }//if
                        }//for
                    }//for
                }//if
            }//if


            if (cch2 != 0)
            {
                // Both lists are created when needed and are kept index-aligned, one descriptor
                // per position.
                if (pap.dxTab == null)
                    pap.dxTab = new List<int>();
                if (pap.tabDesc == null)
                    pap.tabDesc = new List<byte>();

                for (i = 0; i < cch2; i++)
                {
                    pap.dxTab.Add((int)rgdxa[i]);
                    pap.tabDesc.Add(rgdxaDel[i]);
                }
            }
        }

        /// <summary>
        /// Returns a new list with its own copy of the bytes, so edits to either list leave the
        /// other unchanged; an empty list clones as empty.
        /// </summary>
        public object Clone()
        {
            WPModifierList targetObject = new WPModifierList();
            if (this.m_data != null)
                targetObject.m_data = (byte[])this.m_data.Clone();
            return targetObject;
        }
    }
}
