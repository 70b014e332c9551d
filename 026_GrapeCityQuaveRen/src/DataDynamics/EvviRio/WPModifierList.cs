/*
 * Keeps Word 97 style character and paragraph formatting modifiers in one packed little-endian
 * byte array, where each entry is a 2-byte modifier code followed by an operand whose length
 * follows from the top three bits of the code. The Set methods add or replace single entries
 * through FindEntry and the Add helpers, which keep entries in ascending code order and resize the
 * array with InsertBytes and DeleteBytes. ApplyCharFormat, ApplyParaFormat, GetOverrideFlags and
 * Dump all walk the array from offset 0, using GetEntrySize to step from one entry to the next.
 * Merge copies fixed-size entries from another list, and Clone and CopyFrom give independent
 * copies of the array.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;
using System.Collections.Generic;
namespace DataDynamics.EvviRio
{
	/// <summary>
	/// Holds a list of Word 97 style character and paragraph modifiers.
	/// </summary>
	internal sealed class WPModifierList : ICloneable
	{
		//region "Public methods"
		public byte[] GetData()
		{
			// Returns the internal array itself rather than a copy, so a caller that writes into
			// it changes this list; the result is null when the list is empty.
			return m_data;
		}

		// Clears the list
		public void Clear()
		{
			// A null array is the empty state: Length then reports 0, and the Apply, flag and Dump
			// walks return at once.
			m_data = null;
		}

		// Gets a size (in bytes) of this list
		public int Length
		{
			// Counts bytes, not entries; for example, one bold entry (3 bytes) plus one text color
			// entry (4 bytes) gives 7.
			get { return m_data != null ? m_data.Length : 0; }
		}

		// Copies (overwrites) the current list from the source list
		public void CopyFrom (WPModifierList sourceList)
		{
            // Clearing first means an empty source leaves this list empty as well, rather than
            // keeping the old entries.
            Clear();
            if ( sourceList.m_data == null )
                return;
            // A fresh array is allocated, so later edits to either list do not show up in the
            // other.
            m_data = new byte[sourceList.Length];
            Array.Copy( sourceList.GetData(), m_data, sourceList.Length );
        }

        /// <summary>
        /// Get code of the modifier at the specified position in modifier list 
        /// </summary>
        private ushort GetModCode(int pos)
        {
            // Codes are stored low byte first, so the bytes 0x35, 0x08 read back as 0x0835.
            return (ushort) (m_data[pos] | Convert.ToUInt16(m_data[pos+1]) << 8);
        }

        /// <summary>
        /// Returns 4-byte integer from the specified position in the modifier list
        /// </summary>
        private int GetI4(int pos)
        {
            // Little-endian read of four bytes; the fourth byte lands in the sign bit, so 0xFF in
            // every byte gives -1.
            return (m_data[pos] |(m_data[pos+1] << 8)| (m_data[pos+2] << 16)| (m_data[pos+3] << 24)) ;
        }

        /// <summary>
        /// Returns 2-byte integer from the specified position in the modifier list
        /// </summary>
        private short GetShort(int pos)
        {
            // The cast to short keeps the sign, so the bytes 0xFF, 0xFF come back as -1, not
            // 65535.
            return (short)(m_data[pos] | (Convert.ToUInt16(m_data[pos+1]))<<8);
        }

        /// <summary>
        /// Returns 1-byte integer from the specified position in the modifier list
        /// </summary>
        private byte GetByte(int pos)
        {
            return m_data[pos];
        }

        /// <summary>
        /// Returns Unicode string from the specified position in the modifer list
        /// (offset: start index of string length)
        /// </summary>
        private string GetVarString(int offset)
        {
            // The offset is the start of the whole entry: the byte at offset+2 holds the byte
            // count, and the text follows at offset+3 as UTF-16 little-endian, so two bytes per
            // character. For example, a count of 4 decodes two characters.
            int sz = m_data[offset+2];
            byte[] s = new byte[sz];
            Array.Copy(m_data, offset+3, s, 0, sz);
            return Encoding.Unicode.GetString(s);
        }
        /// <summary>
        /// Add modifier entries from the specified modifier list
        /// </summary>
        public void Merge(WPModifierList sourceList)
        {
            // Entries from the source are written through the Add helpers, so a code already
            // present here is overwritten with the source value and a new code is inserted in
            // sorted order.
            int len = sourceList.Length;
            for (int pos = 0;  pos < len; )
            {
                // The entry size chooses the operand width; only sizes 6, 4 and 3 (code plus a 4-,
                // 2- or 1-byte operand) match a case.
                int size = sourceList.GetEntrySize(pos);

                switch(size)
                {
                    case WPModifierList.MODCODE_SIZE + sizeof(int):
                        AddI4(sourceList.GetModCode(pos), sourceList.GetI4(pos+WPModifierList.MODCODE_SIZE));
                        break;
                    case WPModifierList.MODCODE_SIZE + sizeof(short):
                        AddShort(sourceList.GetModCode(pos), sourceList.GetShort(pos+WPModifierList.MODCODE_SIZE));
                        break;
                    case WPModifierList.MODCODE_SIZE + sizeof(byte):
                        AddByte(sourceList.GetModCode(pos), sourceList.GetByte(pos+WPModifierList.MODCODE_SIZE));
                        break;
                }

                // Every source entry advances the cursor by its full size, so variable-length
                // entries that match no case are skipped as a whole.
                pos += size;
            }
        }

		/// <summary>
		/// Walks the entries in stored order and copies each recognised character modifier into the
		/// target; codes it does not handle are stepped over, and fields with no entry are left as
		/// they were.
		/// </summary>
		public void ApplyCharFormat(CharFormat targetObject)
		{
			if (m_data == null)
			{
				return;
			}
			for (int pos = 0; pos < m_data.Length; )
			{
				// The code is rebuilt from its two low-endian bytes, the same way GetModCode does
				// it.
				ushort modcode = (ushort)(m_data[pos] + (m_data[pos+1]<<8));
				switch (modcode)
				{
					case sprmCFBold:
						// Only an operand of exactly 1 counts as true, so the 0x80 and 0x81 values
						// written by SetBoldStyle both set the flag to false.
						targetObject.bBold = (m_data[pos+2] == 1);
						break;
                    case sprmCFCaps:
                        targetObject.bCaps = (m_data[pos+2] == 1);
                        break;
					case sprmCFItalic:
						targetObject.bItalic = (m_data[pos+2] == 1);
						break;
					case sprmCFStrike:
						targetObject.bStrike = (m_data[pos+2] == 1);
						break;
					case sprmCKul:
						targetObject.underlineStyle = m_data[pos+2];
						break;
					case sprmCIco2:
						// The operand is the 2-byte value written by SetTextColor, read back as a
						// signed short.
						targetObject.textColor = GetShort(pos+2);
						break;
					case sprmCHighlight2:
						targetObject.backColor = GetShort(pos+2);
						break;
					case sprmCRgFtc0:
						targetObject.iFontIndex = GetShort(pos+2);
						break;
					case sprmCHps:
						targetObject.fontSizeH = GetShort(pos+2);
						break;
					case sprmCHpsPos:
						targetObject.vPosition = GetShort(pos+2);
						break;
					case sprmCFVanish:
						targetObject.bHidden = (m_data[pos+2] == 1);
						break;
					case sprmCFRMarkDel:
						targetObject.bRMarkDel = (m_data[pos+2] == 1);
						break;
                    case sprmCProtect:
                        targetObject.bProtect = (m_data[pos+2] == 1);
                        break;
                    case sprmCIss:
                        targetObject.supersubscript = m_data[pos + 2];
                        break;
					case sprmCFSpec:
						targetObject.fSpec = m_data[pos+2];
						break;
					case sprmHyperlink:
						targetObject.hrefIndex = GetShort(pos+2);
						break;
				} // switch

				// The cursor moves on by the size that GetEntrySize takes from the code's top
				// bits, whether or not the code matched a case.
				int size = GetEntrySize(pos);
				if (size < 0)
					return;
				pos += size;
			} // for
		}

		/// <summary>
		/// Same walk as ApplyCharFormat, but for paragraph modifiers, including tab changes and
		/// bullet settings.
		/// </summary>
		public void ApplyParaFormat (ParaFormat targetObject) 
		{
			if (m_data == null)
			{
				return;
			}
			for (int pos = 0; pos < m_data.Length; )
			{
				ushort modcode = (ushort) (m_data[pos] + (m_data[pos+1]<<8));
				switch (modcode)
				{
					case sprmPJc:
						targetObject.jc = m_data[pos+2];
						break;
					case sprmPdyaLine:
					{
						// Unpacks what SetLineSpace packs: bit 0 is the multiple-line flag and the
						// high 16 bits hold dyaLine. For example, 0x00F00001 gives 240 with the
						// flag set, and a stored -280 comes back as -280 because the masked half
						// is cast to short.
						int val = GetI4(pos+2);
						short dyaLine = (short)((val >> 16)&0xFFFF);
						targetObject.lineSpacing.fMultLinespace = (val & 1) != 0 ? true : false;
						targetObject.lineSpacing.dyaLine = dyaLine;
					}
						break;
					case sprmPDxaLeft:
						targetObject.dxaLeft = GetShort(pos+2);
						break;
					case sprmPFBidi:
						targetObject.righttoleft = (m_data[pos+2] != 0) ? true : false;
						break;
					case sprmPDxaRight:
						targetObject.dxaRight = GetShort(pos+2);
						break;
					case sprmPDxaLeft1:
						targetObject.dxaFirst = GetShort(pos+2);
						break;
					case sprmPDyaBefore:
						targetObject.dyaBefore = GetShort(pos+2);
						break;
					case sprmPDyaAfter:
						targetObject.dyaAfter = GetShort(pos+2);
						break;
					case sprmPChgTabs:
					{
						// The byte after the code gives the length of the tab-change block, and
						// that many bytes from pos+3 go to ApplyTabChanges.
						int len = m_data[pos+2];
						byte[] data = new byte[len];
						Array.Copy(m_data, pos+3, data, 0, len);
						ApplyTabChanges(targetObject, data);
					}
						break;
					case sprmPFWordBreak:
						targetObject.nowordbreak = (m_data[pos+2] != 0) ? true : false;
						break;
					case sprmPFWordWrap:
						targetObject.nowordwrap = (m_data[pos+2] != 0) ? true : false;
						break;
					case sprmPFOverflowPunct:
						targetObject.overflowpunc = (m_data[pos+2] != 0) ? true : false;
						break;
					case sprmPLanguage:
						targetObject.language = GetShort(pos+2);
						break;
					case sprmPPn:
						targetObject.m_bulletFormat.pn = (m_data[pos+2] != 0);
						break;
					case sprmPPnLevel:
						targetObject.m_bulletFormat.pnlevel = GetShort(pos+2);
						break;
                    case sprmPPnNumbering:
                        targetObject.m_bulletFormat.pnnumbering = (DataDynamics.EvviRio.PnNumberingStyle)GetShort(pos+2);
                        break;
                    case sprmPPnIndent:
                        targetObject.m_bulletFormat.pnindent = GetShort(pos+2);
                        break;
                    case sprmPPnStart:
                        targetObject.m_bulletFormat.pnstart = GetShort(pos+2);
                        break;
                    case sprmPPnF:
                        targetObject.m_bulletFormat.m_pn_chp.iFontIndex = GetShort(pos+2);
                        break;
                    case sprmPPnFs:
                        targetObject.m_bulletFormat.m_pn_chp.fontSizeH = GetShort(pos+2);
                        break;
                    case sprmPPnTxtb:
                        // The entry start is passed, not the operand start, because GetVarString
                        // adds the offsets of the count byte and the text itself.
                        targetObject.m_bulletFormat.pntxtb = GetVarString(pos);
                        break;
                    case sprmPPnTxta:
                        targetObject.m_bulletFormat.pntxta = GetVarString(pos);
                        break;
                    case sprmPPnText:
                        targetObject.m_bulletFormat.pntext = GetVarString(pos);
                        break;
				} // switch

				int size = GetEntrySize(pos);
				if (size < 0)
					return;
				pos += size;
			} // for

		} // ApplyParaFormat

		/// <summary>
		/// Bit flags naming which character and bullet modifiers a list contains; GetOverrideFlags
		/// sets them. Bits 0 to 13 cover character modifiers and bits 14 to 23 cover bullet
		/// modifiers.
		/// </summary>
		[Flags]
		public enum OverrideFlag : uint
		{
			// CHP

			None            = 0,
			Bold            = 1<<0, 
			Caps            = 1<<1, 
			Italic          = 1<<2,
			Strike          = 1<<3,
            Underline       = 1<<4,
            TextColor       = 1<<5,
            BackColor       = 1<<6,
            FontIndex       = 1<<7,
            FontSize        = 1<<8,
            VPosition       = 1<<9,
            Hidden          = 1<<10,

            RevisionMarkDel = 1<<11,
            Protected       = 1<<12,
            SuperSubScript  = 1<<13,

            // PAP

            Pn              = 1<<14,
            PnLevel         = 1<<15,
            PnNumbering     = 1<<16,
            PnIndent        = 1<<17,
            PnStart         = 1<<18,

            PnF             = 1<<19,
            PnFs            = 1<<20,
            PnTxtb          = 1<<21,
            PnTxta          = 1<<22,
            PnText          = 1<<23
		};

		// Types of changes to Paragraph format
		[Flags]
		public enum FormatOverrideFlag : uint
		{
			None            = 0,
			Justify         = 1<<0,
			/// <summary>
			/// FSpec sits in this paragraph flag set, and GetOverrideFlags sets it there for
			/// sprmCFSpec.
			/// </summary>
			FSpec           = 1<<1,
			LineSpacing     = 1<<2,
			LeftIndent      = 1<<3,
			RightToLeft     = 1<<4,
			RightIndent     = 1<<5,
			HangIndent      = 1<<6,
			SpaceBefore     = 1<<7,
			SpaceAfter      = 1<<8,
			Tabs            = 1<<9,
			WordBreak       = 1<<10,
			WordWrap        = 1<<11,
			Overflow        = 1<<12,
            Language        = 1<<13
		}

        /// <summary>
        /// ORs a bit into the caller's flags for each recognised code present, without clearing
        /// anything first, so calling it on several lists collects the union of their overrides.
        /// </summary>
        public void GetOverrideFlags(
            ref OverrideFlag flags1,
            ref FormatOverrideFlag flags2)
        {
            if (m_data == null)
            {
                return;
            }
            for (int pos = 0; pos < m_data.Length; )
            {
                ushort modcode = (ushort)(m_data[pos] + (m_data[pos+1]<<8));
                switch (modcode)
                {
                    case sprmCFBold:
                        flags1 |= OverrideFlag.Bold;
                        break;
                    case sprmCFCaps:
                        flags1 |= OverrideFlag.Caps;
                        break;
                    case sprmCFItalic:
                        flags1 |= OverrideFlag.Italic;
                        break;
                    case sprmCFStrike:
                        flags1 |= OverrideFlag.Strike;
                        break;
                    case sprmCKul:
                        flags1 |= OverrideFlag.Underline;
                        break;
                    case sprmCIco2:
                        flags1 |= OverrideFlag.TextColor;
                        break;
                    case sprmCHighlight2:
                        flags1 |= OverrideFlag.BackColor;
                        break;
                    case sprmCRgFtc0:
                        flags1 |= OverrideFlag.FontIndex;
                        break;
                    case sprmCHps:
                        flags1 |= OverrideFlag.FontSize;
                        break;
                    case sprmCHpsPos:
                        flags1 |= OverrideFlag.VPosition;
                        break;
                    case sprmCFVanish:
                        flags1 |= OverrideFlag.Hidden;
                        break;
                    case sprmCFRMarkDel:
                        flags1 |= OverrideFlag.RevisionMarkDel;
                        break;
                    case sprmCProtect:
                        flags1 |= OverrideFlag.Protected;
                        break;
                    case sprmCIss:
                        flags1 |= OverrideFlag.SuperSubScript;
                        break;
                    case sprmCFSpec:
                        // sprmCFSpec is a character code, but its flag goes into flags2.
                        flags2 |= FormatOverrideFlag.FSpec;
                        break;
                    case sprmPJc:
                        flags2 |= FormatOverrideFlag.Justify;
                        break;
                    case sprmPdyaLine:
                        flags2 |= FormatOverrideFlag.LineSpacing;
                        break;
                    case sprmPDxaLeft:
                        flags2 |= FormatOverrideFlag.LeftIndent;
                        break;
                    case sprmPFBidi:
                        flags2 |= FormatOverrideFlag.RightToLeft;
                        break;
                    case sprmPDxaRight:
                        flags2 |= FormatOverrideFlag.RightIndent;
                        break;
                    case sprmPDxaLeft1:
                        flags2 |= FormatOverrideFlag.HangIndent;
                        break;
                    case sprmPDyaBefore:
                        flags2 |= FormatOverrideFlag.SpaceBefore;
                        break;
                    case sprmPDyaAfter:
                        flags2 |= FormatOverrideFlag.SpaceAfter;
                        break;
                    case sprmPChgTabs:
                        flags2 |= FormatOverrideFlag.Tabs;
                        break;
                    case sprmPFWordBreak:
                        flags2 |= FormatOverrideFlag.WordBreak;
                        break;
                    case sprmPFWordWrap:
                        flags2 |= FormatOverrideFlag.WordWrap;
                        break;
                    case sprmPFOverflowPunct:
                        flags2 |= FormatOverrideFlag.Overflow;
                        break;
                    case sprmPLanguage:
                        flags2 |= FormatOverrideFlag.Language;
                        break;
                    case sprmPPn:
                        // Bullet codes are paragraph codes, but their flags go into flags1.
                        flags1 |= OverrideFlag.Pn;
                        break;
                    case sprmPPnLevel:
                        flags1 |= OverrideFlag.PnLevel;
                        break;
                    case sprmPPnNumbering:
                        flags1 |= OverrideFlag.PnNumbering;
                        break;
                    case sprmPPnF:
                        flags1 |= OverrideFlag.PnF;
                        break;
                    case sprmPPnFs:
                        flags1 |= OverrideFlag.PnFs;
                        break;
                    case sprmPPnIndent:
                        flags1 |= OverrideFlag.PnIndent;
                        break;
                    case sprmPPnStart:
                        flags1 |= OverrideFlag.PnStart;
                        break;
                    case sprmPPnTxtb:
                        flags1 |= OverrideFlag.PnTxtb;
                        break;
                    case sprmPPnTxta:
                        flags1 |= OverrideFlag.PnTxta;
                        break;
                    case sprmPPnText:
                        flags1 |= OverrideFlag.PnText;
                        break;
                }
                int size = GetEntrySize(pos);
                if (size < 0)
                    return;
                pos += size;
            }
        }

        // methods used to set properties

        // Sets/Resets the bold flag
        public void SetBold(bool flag)
        {
            // Stores 1 or 0; because it uses the same code as SetBoldStyle, a later call to either
            // replaces the earlier value.
            AddByte(sprmCFBold, (flag ? ( byte )1 : ( byte )0));
        }

        // CF*Style products 0x80 | flag to indicate that the boldness is "inverse"
        public void SetBoldStyle(bool inverse)
        {
            // The apply and dump methods test for exactly 1, so both of these values read back as
            // not bold.
            AddByte(sprmCFBold, (inverse ? ( byte )0x81 : ( byte )0x80));
        }

        // Sets/Resets the italic flag
        public void SetItalic(bool flag)
        {
            // Convert.ToByte on a bool gives 1 or 0, the same operand the ternary form produces.
            AddByte(sprmCFItalic, Convert.ToByte( flag )); 
        }

        // ISTD *PapStyle products 0x80 | flag to indicate that the italic is "inverse"
        public void SetItalicStyle(bool inverse)
        {
            AddByte(sprmCFItalic, (inverse ? ( byte )0x81 : ( byte )0x80));
        }

        public void SetCaps(bool flag)
        {
            AddByte(sprmCFCaps, Convert.ToByte( flag )); 
        }


        // Sets/Resets the strikeout flag
        public void SetStrike(bool flag)
        {
            AddByte(sprmCFStrike, (flag ? ( byte )1 : ( byte )0));
        }

        // ISTD *PapStyle products 0x80 | flag to indicate that the strikeout is "inverse"
        public void SetStrikeStyle(bool inverse)
        {
            AddByte(sprmCFStrike, (inverse ? ( byte )0x81 : ( byte )0x80));
        }

        /// <summary>
        /// Set underline style in CHP
        /// </summary>
        /// <param name="style">Underline style</param>
        public void SetUnderlineStyle(byte style)
        {
            AddByte(sprmCKul, style);
        }

        // Sets/Resets the hidden (ie. vanish) flag
        public void SetHidden(bool flag)
        {
            AddByte(sprmCFVanish, (flag ? ( byte )1 : ( byte )0));
        }

        public void SetFontIndex(short index)
        {
            AddShort(sprmCRgFtc0, index);
        }

        /// <summary>
        /// Set document text size in CHP
        /// </summary>
        /// <param name="fontSizeH">Text size</param>
        public void SetFontSize(short fontSizeH)
        {
            AddShort(sprmCHps, fontSizeH);
        }

        // Set text color
        public void SetTextColor(short colorIndex)
        {
            AddShort(sprmCIco2, colorIndex);
        }

        // Set text back color (highlight color)
        public void SetBackColor(short colorIndex)
        {
            AddShort(sprmCHighlight2, colorIndex);
        }

        public void SetRevDeleted(bool flag)
        {
            AddByte(sprmCFRMarkDel, (flag ? ( byte )1 : ( byte )0)); 
        }

        public void SetProtect(bool flag)
        {
            AddByte(sprmCProtect, (flag ? ( byte )1 : ( byte )0)); 
        }


        /// <summary>
        /// Set CHP supersubscript flag
        /// </summary>
        /// <param name="val">Superscript/Subscript</param>
        public void SetSupersubscript(byte val)
        {
            AddByte(sprmCIss, val);
        }

        public void SetFSpec(bool val)
        {
            AddByte(sprmCFSpec, (val ? ( byte )1 : ( byte )0)); 
        }

        /// <summary>
        /// Set picture offset in the final data stream (sprmCPicLocation)
        /// </summary>
        public void SetPicLocation(int ptr)
        {
            // The code's top bits are 0x6000, so this becomes a 6-byte entry. The apply methods do
            // not read it, but Merge copies it.
            AddI4(sprmCPicLocation, ptr);
        }

        /// <summary>
        /// Set table offset in the final data stream (sprmCTableLocation)
        /// </summary>
        public void SetTableLocation(int ptr)
        {
            AddI4(sprmCTableLocation, ptr);
        }

        /// <summary>
        /// Set vertical position
        /// </summary>
        public void SetVPosition(short vpos)
        {
            AddShort(sprmCHpsPos, vpos);
        }

        /// <summary>
        /// Set hyperlink
        /// </summary>
        public void SetHyperlink(short linkIndex)
        {
            AddShort(sprmHyperlink, linkIndex);
        }

        public void SetParaSpaceBefore(ushort val)
        {
            // Written as an unsigned value but read back with GetShort, so values above 32767 come
            // back negative.
            AddUShort(sprmPDyaBefore, val); 
        }

        public void SetParaSpaceAfter(ushort val)
        {
            AddUShort(sprmPDyaAfter, val); 
        }


        /// <summary>
        /// Set paragraph justification in PAP
        /// </summary>
        /// <param name="jc">0-left, 1-center, 2-right, 3-justified</param>
        public void SetJustify(byte jc)
        {
            AddByte(sprmPJc, jc);
        }

        public void SetIndent(short val)
        {
            AddShort(sprmPDxaLeft, val);
        }

        public void SetRightToLeft(bool val)
        {
            AddByte(sprmPFBidi, (val ? ( byte )1 : ( byte )0));
        }

        public void SetHangIndent(short val)
        {
            AddShort(sprmPDxaLeft1, val);
        }

        public void SetRightIndent(short val)
        {
            AddShort(sprmPDxaRight, val);
        }

        public void SetWordBreak(bool flag)
        {
            AddByte(sprmPFWordBreak, (flag ? ( byte )1 : ( byte )0));
        }

        public void SetWordWrap(bool flag)
        {
            AddByte(sprmPFWordWrap, (flag ? ( byte )1 : ( byte )0));
        }

        public void SetOverflowPunc(bool flag)
        {
            AddByte(sprmPFOverflowPunct, (flag ? ( byte )1 : ( byte )0));
        }
        /// <summary>
        /// Set tab changes (deleted and added tab stops) in paragraph format
        /// </summary>
        /// <param name="data">Serialized tab changes, starting with the size byte</param>
        public void SetTabChanges(byte[] data)
        {
            // AddVarLen writes the code followed by data, so data[0] becomes the size byte that
            // GetEntrySize reads. The entry size only lines up when data[0] equals data.Length -
            // 1, or when data[0] is 0xff with the delete and add counts inside.
            AddVarLen(sprmPChgTabs, data);
        }

        /// <summary>
        /// Set line spacing and mode
        /// </summary>
        public void SetLineSpace(LineSpace ls)
        {
            // Packs the flag into bit 0 and dyaLine into the high 16 bits; for example, 240 with
            // the multiple flag set gives 0x00F00001.
            int l = (ls.fMultLinespace ? 1 : 0) + (ls.dyaLine << 16);
            AddI4(sprmPdyaLine, l);
        }

        /// <summary>
        /// Set Paragraph language
        /// </summary>
        public void SetLanguage(short language)
        {
            AddShort(sprmPLanguage, language);
        }

        /// <summary>
        /// Set word 97+ bullet param 
        /// </summary>
        public void SetPnStatus(bool flag)
        {
            AddByte(sprmPPn, (flag ? ( byte )1 : ( byte )0));
        }

        /// <summary>
        /// Set word 97+ bullet param 
        /// </summary>
        public void SetPnLevel(short level)
        {
            AddShort(sprmPPnLevel, level);
        }

        /// <summary>
        /// Set word 97+ bullet param 
        /// </summary>
        public void SetPnNumberingStyle(short numbering)
        {
            AddShort(sprmPPnNumbering, numbering);
        }

        /// <summary>
        /// Set word 97+ bullet param 
        /// </summary>
        public void SetPnIndent(short indent)
        {
            AddShort(sprmPPnIndent, indent);
        }

        /// <summary>
        /// Set word 97+ bullet param 
        /// </summary>
        public void SetPnStart(short start)
        {
            AddShort(sprmPPnStart, start);
        }

        /// <summary>
        /// Set word 97+ bullet param 
        /// </summary>
        public void SetPnFontIndex(short index)
        {
            AddShort(sprmPPnF, index);
        }

        /// <summary>
        /// Set word 97+ bullet param 
        /// </summary>
        public void SetPnFontSize(short size)
        {
            AddShort(sprmPPnFs, size);
        }

        public void SetPnTextb(byte[] data)
        {
            // As with SetTabChanges, data must start with its own byte count of the text that
            // follows. For example, two UTF-16 characters give data[0] = 4 and a 5-byte array,
            // which makes a 7-byte entry.
            AddVarLen(sprmPPnTxtb, data);
        }

        public void SetPnTexta(byte[] data)
        {
            AddVarLen(sprmPPnTxta, data);
        }

        public void SetPnText(byte[] data)
        {
            AddVarLen(sprmPPnText, data);
        }
        //endregion

        //region "Private methods"

        // Finds the record to modify, if it doesn't exist - 
        // returns the position in the list where the new record should be added
        private int FindEntry(ushort findCode, ref bool bExists)
        {
            // no list
            if (m_data == null)
            {
                // With no array, position 0 is where the first entry goes.
                bExists = false;
                return 0;
            }
            int pos = 0;
            int posInsert = -1;
            while (pos < m_data.Length)
            {
                ushort curCode = (ushort)(m_data[pos] | (m_data[pos+1] << 8));
                // Records the first entry whose code is greater than the one sought. Inserting
                // there keeps the entries in ascending code order, as long as every entry went in
                // through this method.
                if (posInsert == -1 && curCode > findCode)
                {
                    posInsert = pos;
                }
                // An entry with the same code is returned so that the caller overwrites it instead
                // of adding a duplicate.
                if (curCode == findCode)
                {
                    bExists = true;
                    return pos;
                }
                int len = GetEntrySize (pos);
                if (len < 0)
                    return -1;
                pos += len;
            }
            bExists = false;
            // No larger code was found, so the new entry goes at the end, at the length of the
            // array.
            if (posInsert == -1)
                posInsert = pos;
            return posInsert;
        }

        // Returns the size (in bytes) of the entry starting at offset
        private int GetEntrySize (int offset)
        {
            // The top three bits of the code choose the operand size. For example, 0x4842 has top
            // bits 0x4000 and gives 4 bytes, and 0x6412 has top bits 0x6000 and gives 6.
            ushort modcode = (ushort)( ( (Convert.ToUInt32(m_data[offset+1]))<<8) + m_data[offset] );
            switch (modcode & 0xF000)
            {
                // For this size class the entry is five bytes: the code, two more bytes and a
                // single operand byte.
                case WPModifierList.OPERSIZE_3BYTES:
                    // 3 bytes in modcode alone
                    return (MODSIZE + MODSIZE + 1);
                case WPModifierList.OPERSIZE_VAR:
                    // data not always of fixed size - have to look inside
                    switch (modcode)
                    {
                        case WPModifierList.sprmPChgTabs:
                        {
                            // Tab changes keep their length in the byte right after the code.
                            int size = m_data[offset+ MODSIZE];
                            if (size == 0xff)   // special size: Use -DELs and -ADDs
                            {
                                byte delCount = m_data[offset+ MODSIZE + 1];
                                // The add count follows the delete count and cDel 4-byte delete
                                // records; for example, cDel = 2 puts cAdd at offset+MODSIZE+10.
                                byte addCount = m_data[offset + MODSIZE + 2 + 4 * delCount]; // cAdd value
                                // total size: 1 cDel byte + 1 cAdd byte + cDel*4 + cAdd*3
                                size = 2 + delCount *4 + addCount *3;
                            }
                            // Adds the code and the size byte to the data length. For example, a
                            // size byte of 9 gives 12, and the 0xff form with cDel = 1 and cAdd =
                            // 2 gives 3 + 12 = 15.
                            return MODSIZE + 1 + size;
                        }
                        case WPModifierList.sprmPPnTxtb:
                        case WPModifierList.sprmPPnTxta:
                        case WPModifierList.sprmPPnText:
                            // data size in the first byte
                            return  MODSIZE + 1 + m_data[offset+ MODSIZE];

                        // sprmTDefTable  modifies entire table at once, parse differently 
                        case WPModifierList.sprmTDefTable10:
                        case WPModifierList.sprmTDefTable:
                        {
                            // The table-definition length is a 2-byte word at offset+2, and the
                            // entry takes that word plus 3 bytes; for example, a word of 20 gives
                            // 23.
                            int size = 4 + (((int)System.Convert.ToUInt32(m_data[offset+3]) << 8) + (m_data[offset+2])) - 1;
                            return size;
                        }
                        // Other variable codes have a 2-byte little-endian length after the code,
                        // so the entry is that length plus 4.
                        default:
                            // two size bytes
                            return MODSIZE + 2 + (((int)(System.Convert.ToUInt32(m_data[offset+3]))<<8) + m_data[offset+2]);
                    }
                case WPModifierList.OPERSIZE_2BYTESC:
                    return MODSIZE + 2;
                case WPModifierList.OPERSIZE_2BYTESB:
                    return MODSIZE + 2;
                case WPModifierList.OPERSIZE_4BYTES:
                    return MODSIZE + 4 ;
                case WPModifierList.OPERSIZE_2BYTES:
                    return MODSIZE + 2 ;
                case WPModifierList.OPERSIZE_BYTE:
                    return MODSIZE + 1 ;

            }
            // Codes with top bits of zero land here, for example sprmCFBold 0x0835 or sprmCProtect
            // 0x0880, and are treated as 3-byte entries with one operand byte.
            return MODSIZE + 1;
        }


        // Adds single byte operand
        private void AddByte(ushort code, byte data)
        {
            // When the code exists, its entry is overwritten in place on the assumption that it is
            // already 3 bytes; otherwise three bytes are opened at the sorted insertion point.
            bool bExists = false;

            // find the position
            int pos = FindEntry(code, ref bExists);

            if (!bExists)
            {
                // insert the entry
                InsertBytes(pos, (MODSIZE + 1));
            }

            // store the data
            m_data[pos] = (byte)(code&0xFF);
            // The code is written low byte first, matching how every reader rebuilds it.
            m_data[pos+1] = (byte) ((code>>8)&0xFF);
            m_data[pos+2] = data;
        }

        // Adds a 2-byte operand
        private void AddShort(ushort code, short data)
        {
            bool bExists = false;

            // find the position
            int pos = FindEntry(code, ref bExists);

            if (!bExists)
            {
                // insert the entry
                InsertBytes(pos, (MODSIZE + sizeof(ushort)));
            }

            // store the data
            m_data[pos] = (byte)(code&0xFF);
            m_data[pos+1] = (byte) ((code>>8)&0xFF);
            // The operand is also stored low byte first, so -1 is written as 0xFF, 0xFF.
            m_data[pos+2] = (byte)(data&0xFF);
            m_data[pos+3] = (byte) ((data>>8)&0xFF);
        }
        private void AddUShort(ushort code, ushort data)
        {
            // Same byte layout as AddShort but takes an unsigned value; it serves the space before
            // and after setters.
            bool bExists = false;

            // find the position
            int pos = FindEntry(code, ref bExists);

            if (!bExists)
            {
                // insert the entry
                InsertBytes(pos, (MODSIZE + sizeof(ushort)));
            }

            // store the data
            m_data[pos] = (byte)(code&0xFF);
            m_data[pos+1] = (byte) ((code>>8)&0xFF);
            m_data[pos+2] = (byte)(data&0xFF);
            m_data[pos+3] = (byte) ((data>>8)&0xFF);
        }




        // Adds a 4-byte operand
		private void AddI4(ushort code, int data)
		{
			// Writes a 6-byte entry, the code followed by four operand bytes from lowest to
			// highest; for example, 0x00F00001 is stored as 01 00 F0 00.
			bool bExists = false;

			// find the position
			int pos = FindEntry(code, ref bExists);

			if (!bExists)
			{
				// insert the entry
				InsertBytes(pos, (MODSIZE + sizeof(int)));
			}

			// store the data
			m_data[pos] = (byte)(code&0xFF);
            m_data[pos+1] = (byte) ((code>>8)&0xFF);
			m_data[pos+2] = (byte)(data&0xFF);
			m_data[pos+3] = (byte)((data>>8)&0xFF);
			m_data[pos+4] = (byte)((data>>16)&0xFF);
			m_data[pos+5] = (byte)((data>>24)&0xFF);
		}

        // Adds a variable length sprm
        private void AddVarLen(ushort code, byte[] data)
        {
            bool bExists = false;
            // data is expected to start with its own size byte, so the entry takes dataLen + 2
            // bytes, which covers the code and then data.
            int dataLen = data.Length;

            int pos = FindEntry(code, ref bExists);

            if (bExists)
            {
                int size = GetEntrySize(pos) ;
                // An existing entry of another size is grown or shrunk at its start by the
                // difference, so the new code and data can be written over the whole range. For
                // example, an old 7-byte entry replaced by 3 data bytes (5 bytes in all) drops 2
                // bytes.
                if (size != dataLen + 2)
                {
                    int diff = dataLen + 2 - size;
                    if (diff >0)
                    {
                        InsertBytes(pos, diff);
                    }
                    else
                    {
                        DeleteBytes(pos, -diff);
                    }
                }
            }
            else
            {
                InsertBytes(pos, 2 + dataLen);
            }
			// store the data
			m_data[pos] = (byte)(code&0xFF);
            m_data[pos+1] = (byte) ((code>>8)&0xFF);
            // Copies every byte of data straight after the code, including its leading size byte.
            data.CopyTo( m_data, pos+2 );
        }


		// Inserts bytes at specified position
		// pos - position where the inserted bytes to begin
		// incr - size of data to insert
		private	void InsertBytes(int pos, int incr)
		{
			// The new length is the old length plus incr; the opened bytes still hold old values
			// until the caller overwrites them.
			int currentSize = (m_data == null ? 0 : m_data.Length);
			int newSize = currentSize + incr;

			// expand the array
			if ( m_data == null )
			{
				// allocate a new array
				m_data = new byte[incr];
				// An empty list gets an array of exactly incr bytes, so pos is expected to be 0,
				// which is what FindEntry returns for an empty list.
				return;
			}

			byte[] tmpData = new byte[newSize];
			Array.Copy( m_data, 0, tmpData, 0, m_data.Length );
			m_data = tmpData;

			// When inserting at the end, nothing needs to move. Otherwise the tail from pos is
			// shifted right by incr, and Array.Copy handles the overlap within the same array.
			if ( pos == currentSize )
				return;		// nothing more to do

			// shift everything 
			Array.Copy( m_data, pos, m_data, pos + incr, currentSize - pos );
		}

		// Deletes the specified number-of-bytes from the specified position
		private void DeleteBytes(int pos, int size)
		{
			// Removes size bytes starting at pos by building a shorter array from the parts before
			// and after the gap.
			int currentSize = (m_data == null ? 0 : m_data.Length);
			if (pos == 0 && size == currentSize)
			{
				// Deleting every byte returns the list to its null empty state, not to a
				// zero-length array.
				m_data = null;
				return;
			}
			byte[] tmpData = new byte[currentSize - size];
            if (pos !=0) 
            {
			    Array.Copy( m_data, 0, tmpData, 0, pos );
            }

            if (pos + size != currentSize) 
            {
                // Copies the bytes after the removed range down to pos, so later entries close the
                // gap.
                Array.Copy( m_data, pos + size, tmpData, pos, currentSize - pos - size );
            }
            m_data = tmpData;
		}

		// Applies tab changes
		private static void ApplyTabChanges (ParaFormat pap, byte[] data)
		{
			// data is the tab block without its size byte: cDel, then cDel delete positions, then
			// cDel further shorts, then cAdd, cAdd positions and cAdd descriptor bytes.
			if (data.Length == 0)
				return;

			byte delCount = data[0];
            // For example, with cDel = 1 the add count is at index 5, the positions to add at 6 to
            // 9 when cAdd = 2, and the descriptors at 10 and 11.
            byte addCount = data[1 + 4 * delCount]; // cAdd value

			short[] tiDel = new short[delCount];
			short[] women =  new short[delCount];
			short[] dxTab = new short[addCount];
			byte[] tabDesc = new byte[addCount];
			//
			// split the data
			// total size:
			//      1 (byte:cDel)
			//      +   cDel   * 2 (bytes) for TiDel array
			//      +   cDel   * 2 (bytes) for ronmEop array
			//      +   1  (byte: cAdd)
			//      +   cAdd   * 2 (bytes) rgdxaTabs array
			//      +   cAdd   * DTbd array
			//
			int pos;
			pos = 1;
			for (int i=0;i<delCount;i++)
			{
				tiDel[i] = BitConverter.ToInt16( data, pos + i * 2 );
			}
			pos += delCount * 2;
			for (int i=0; i<delCount;i++)
			{
				women[i] = BitConverter.ToInt16( data, pos + i * 2 );
			}
			// Skips the second run of delete shorts and the cAdd byte to reach the added
			// positions.
			pos += delCount * 2 + 1;
			for (int i=0; i<addCount; i++)
			{
				dxTab[i] = BitConverter.ToInt16( data, pos + i * 2 );
			}
			// The descriptor bytes start just after the added positions, at 1 + 4·cDel + 2·cAdd +
			// 1.
			Array.Copy( data, 1 + delCount*4 + addCount*2 + 1, tabDesc, 0, addCount );

			// delete tabs first
			if (delCount != 0 && pap.dxTab != null)
			{
				// Every existing tab whose position matches any delete entry is removed from both
				// parallel lists, dxTab and tabDesc.
				for (int i=0; i<pap.dxTab.Count; i++)
				{
					for (int j=0; j<delCount; j++)
					{
						if (tiDel[j] == (short)pap.dxTab[i])
						{
							pap.dxTab.RemoveAt(i);
							pap.tabDesc.RemoveAt(i);
							// Stepping i back makes the loop test the entry that has just moved
							// into the removed slot.
							i--;
							break;
						}
					}
				}
			}

			// then add new ones
			if (addCount != 0)
			{
				// The lists are created only when there is something to add, so a paragraph with
				// no tabs keeps null lists after pure deletions.
				if (pap.dxTab == null)
					pap.dxTab = new List<int>();
				if (pap.tabDesc == null)
					pap.tabDesc = new List<byte>();
				for (int i=0; i<addCount; i++)
				{
					// New tabs are appended in the order given, without sorting and without
					// checking for existing tabs at the same position.
					pap.dxTab.Add( (int)dxTab[i] );
					pap.tabDesc.Add( tabDesc[i] );
				}
			}

		}


		// Dumps what is in the modifier list
		public void Dump(WpStyleSheet styleSheet, int baseStyleIndex, ArrayList outList)
		{
			// Adds one readable line per recognised entry to outList, in stored order;
			// unrecognised codes are skipped using GetEntrySize.
			if (m_data == null)
			{
				return;
			}
			for (int pos = 0; pos < m_data.Length; )
			{
				ushort modcode = (ushort) (m_data[pos] + (m_data[pos+1]<<8));
				switch (modcode)
				{
					case sprmCFBold :
						{
							bool flag = (m_data[pos+2] == 1);
							outList.Add (
								String.Format ("Bold = {0}", flag.ToString())
								);
						}
						break;
					case sprmCFCaps:
						{
							bool flag = (m_data[pos+2] == 1);
							outList.Add (
								String.Format ("Caps = {0}", flag.ToString())
								);
						}
						break;
					case sprmCFItalic :
						{
							bool flag = (m_data[pos+2] == 1);
							outList.Add (
								String.Format ("Italic = {0}", flag.ToString())
								);
						}
						break;
					case sprmCFStrike:
						{
							bool flag = (m_data[pos+2] == 1);
							outList.Add (
								String.Format ("Strike = {0}", flag.ToString())
								);
						}
						break;
					case sprmCKul:
						{
							byte val = m_data[pos+2];
							outList.Add (
								String.Format ("Underline = {0}", val)
								);
						}
						break;
					case sprmCIco2:
						{
							// The signed short value read from the entry is passed to
							// Color.FromArgb as a whole ARGB int.
							Color val = Color.FromArgb(GetShort(pos+2));
							outList.Add (
								String.Format ("TextColor = {0}", val.ToString())
								);
						}
						break;
					case sprmCHighlight2:
						{
							Color val = Color.FromArgb(GetShort(pos+2));
							outList.Add (
								String.Format ("BackColor = {0}", val.ToString())
								);
						}
						break;
					case sprmCRgFtc0:
						{
							short index = GetShort(pos+2);
							outList.Add (
								String.Format ("FontIndex = {0}", index.ToString())
								);
						}
						break;
					case sprmCHps:
						{
							short val = GetShort(pos+2);
							// Prints double the stored value, so a stored 12 appears as 24.
							outList.Add (
								String.Format ("FontSize = {0}", val*2)
								);
						}
						break;
					case sprmCHpsPos:
						{
							short vpos = GetShort(pos+2);
							outList.Add (
								String.Format ("VPosition = {0}", vpos)
								);
						}
						break;
					case sprmCFVanish:
						{
							bool flag = (m_data[pos+2] == 1);
							outList.Add (
								String.Format ("Hidden = {0}", flag.ToString())
								);
						}
						break;
					case sprmCFRMarkDel:
						{
							bool flag = (m_data[pos+2] == 1);
							outList.Add (
								String.Format ("RevMarkDel = {0}", flag.ToString())
								);
						}
						break;
                    case sprmCProtect:
                        {
                            bool flag = (m_data[pos+2] == 1);
                            outList.Add (
                                String.Format ("Protect = {0}", flag.ToString())
                                );
                        }
                        break;
                    case sprmCIss:
                        {
                            int val = m_data[pos+2];
                            outList.Add (
                                String.Format ("SuperSubScript = {0}", val.ToString())
                                );
                        }
                        break;
					case sprmCFSpec:
						{
							int val = m_data[pos+2];
							outList.Add (
								String.Format ("FSpec = {0}", val.ToString())
								);
						}
						break;
					case sprmPJc:
						{
							int val = m_data[pos+2];
							outList.Add (
								String.Format ("Justify = {0}", val.ToString())
								);
						}
						break;
					case sprmPdyaLine:
						{
							int val = GetI4(pos+2);
							short dyaLine = (short)((val >> 16)&0xFFFF);
							bool fMultLinespace = (val & 1) != 0 ? true : false;
							// The multiple mode divides by 240, so 480 prints as 2 Lines;
							// otherwise 0 prints as Single, and other values are divided by 20,
							// negatives as Exactly (for example, -360 prints -18) and positives as
							// At least.
							if (fMultLinespace)
							{
								float lines = (float)dyaLine / 240f; // (twips/Line)
								outList.Add (
									String.Format ("LineSpacing = {0} Lines", lines.ToString())
									);
							}
							else if (dyaLine == 0)
							{
								outList.Add (
									String.Format ("LineSpacing = Single")
									);
							}
							else
							{
								float val2 = (float)((dyaLine )/ 20f); // twips to points
								if (val2 < 0)
								{
									outList.Add (
										String.Format ("LineSpacing = Exactly {0} pt", val2.ToString())
										);
								}
								else
								{
									outList.Add (
										String.Format ("LineSpacing = At least {0} pt", val2.ToString())
										);
								}
							}
						}
						break;
					case sprmPDxaLeft:
						{
							int val = GetShort(pos+2);
							// Indents are divided by 1440, so a stored 720 prints as 0.5.
							float val2 = (float)(val / 1440f);
							outList.Add (
								String.Format ("Left indent= {0}", val2.ToString())
								);
						}
						break;
					case sprmPFBidi:
						{
							outList.Add (
								String.Format ("Text direction= {0}", (m_data[pos+2] == 0 ? "Left to right" : "Right to left"))
								);
						}
						break;
					case sprmPDxaRight:
						{
							int val = GetShort(pos+2);
							float val2 = (float)(val / 1440f);
							outList.Add (
								String.Format ("Right indent= {0}", val2.ToString())
								);
						}
						break;
					case sprmPDxaLeft1:
						{
							int val = GetShort(pos+2);
							float val2 = (float)(val / 1440f);
							outList.Add (
								String.Format ("First line indent= {0}", val2.ToString())
								);
						}
						break;
					case sprmPDyaBefore:
						{
							int val = GetShort(pos+2);
							outList.Add (
								String.Format ("Space before= {0}", val.ToString())
								);
						}
						break;
					case sprmPDyaAfter:
						{
							int val = GetShort(pos+2);
							outList.Add (
								String.Format ("Space after= {0}", val.ToString())
								);
						}
						break;
					case sprmPChgTabs:
					{
						// Reads from the entry start, so pos+2 is the size byte and cDel sits at
						// pos+3; the rest follows the layout ApplyTabChanges uses, shifted by
						// pos+3.
						byte delCount = m_data[pos+3];
						byte addCount = m_data[pos+4+delCount*4];

						short[] tiDel = new short[delCount];
						short[] women =  new short[delCount];
						short[] dxTab = new short[addCount];
						byte[] tabDesc = new byte[addCount];
						//
						// split the data
						// total size:
						//      1 (byte:cDel)
						//      +   cDel   * 2 (bytes) for TiDel array
						//      +   cDel   * 2 (bytes) for ronmEop array
						//      +   1  (byte: cAdd)
						//      +   cAdd   * 2 (bytes) rgdxaTabs array
						//      +   cAdd   * DTbd array
						//
						int i_after_start = pos + 4;
						for (int i=0; i<delCount; i++)
						{
							tiDel[i] = BitConverter.ToInt16( m_data, i_after_start + i * 2 );
						}
						i_after_start += delCount * 2;
						for (int i=0; i<delCount; i++)
						{
							women[i] = BitConverter.ToInt16( m_data, i_after_start + i * 2 );
						}
						i_after_start += delCount * 2 + 1;
						for (int i=0; i<addCount; i++)
						{
							dxTab[i] = BitConverter.ToInt16( m_data, i_after_start + i * 2 );
						}
						// The descriptors start after cDel, the delete records, cAdd and the added
						// positions, counted from pos+3.
						Array.Copy( m_data, pos+4 + delCount*4 + addCount*2 + 1, tabDesc, 0, addCount );

						StringBuilder tabstr = new StringBuilder();

						// Added tabs are listed before deleted ones, each position divided by 1440
						// and followed by its descriptor in brackets.
						if (addCount != 0)
						{
							tabstr.Append("Add tabs: ");
							for (int i=0; i<addCount; i++)
							{
								float val = (float)(dxTab[i] / 1440f);
								tabstr.Append( val.ToString() );
								tabstr.Append( String.Format("[{0}]", tabDesc[i] ) );
								if (i != addCount-1)
									tabstr.Append(", ");
							}
							outList.Add (
								tabstr.ToString()
								);
						}

						if (delCount != 0)
						{
							tabstr = new StringBuilder();
							tabstr.Append("Delete tabs: ");
							for (int i=0; i<delCount; i++)
							{
								float val = (float)(tiDel[i] / 1440f);
								tabstr.Append( val.ToString() );
								if (i != delCount-1)
									tabstr.Append(", ");
							}
							outList.Add (
								tabstr.ToString()
								);
						}
					}
						break;
					case sprmPFWordBreak:
						bool br = (m_data[pos+2] != 0) ? true : false;
						outList.Add (
							String.Format ("Nowordbreak={0}", br)
							);
						break;
					case sprmPFWordWrap:
						bool wr = (m_data[pos+2] != 0) ? true : false;
						outList.Add (
							String.Format ("Nowordwrap={0}", wr)
							);
						break;
					case sprmPFOverflowPunct:
						bool ovp = (m_data[pos+2] != 0) ? true : false;
						outList.Add (
							String.Format ("Overflow punctuation={0}", ovp)
							);
						break;
				} // switch

				int size = GetEntrySize (pos);
				if (size < 0)
					return;
				pos += size;
			} // for
		} // Dump
        /// <summary>
        /// Copies the byte array, so the clone and the original can be edited separately; an empty
        /// list gives an empty clone.
        /// </summary>
        public object Clone()
        {
            WPModifierList ldrClone = new WPModifierList();
            if (m_data != null)
            {
                ldrClone.m_data = (byte[])m_data.Clone();
            }
            return ldrClone;
        }
		//endregion

		//region data

		//
		// format for word 97 modifiers
		//
		const int OPERSIZE_BIT = 0;
		/// <summary>
		/// Values of the top three bits of a modifier code that GetEntrySize maps to operand sizes;
		/// 0xC000 means the size is read from inside the entry.
		/// </summary>
		const int OPERSIZE_3BYTES = 0xE000;
		const int OPERSIZE_VAR = 0xC000;
		const int OPERSIZE_2BYTESC = 0xA000;
		const int OPERSIZE_2BYTESB = 0x8000;
		const int OPERSIZE_4BYTES = 0x6000;
		const int OPERSIZE_2BYTES = 0x4000;
		const int OPERSIZE_BYTE = 0x2000;

		const int MODTYPE_EX = 0x0200;
		const int MODTYPE_PAP = 0x0400;
		const int MODTYPE_CHP = 0x0800;
		const int MODTYPE_PIC = 0x0c00;
		const int MODTYPE_SEP = 0x1000;
		const int MODTYPE_TAP = 0x0d00;
		const int MODTYPE_TROW = 0x0e00;
		const int MODTYPE_TCELL = 0x0f00;
		/// <summary>
		/// Width of the code at the start of each entry; Merge adds it to operand sizes to match
		/// entry sizes.
		/// </summary>
		const int MODCODE_SIZE = 2;		// modifier operation code size

        // two types of tables can be described - by sprmTDefTable and in a different way.
        const int sprmTDefTable              =           /*  TDefTable   */ 0xD608;
        /// <summary>
        /// Both table-definition codes share the GetEntrySize rule that reads a length word at
        /// offset+2.
        /// </summary>
        const int sprmTDefTable10            =           /*  TDefTable   */ 0xD606;
        const int sprmCFBold                 =           /*  CFBold   */ 0x0835;
        const int sprmCFItalic               =           /*  CFItalic   */ 0x0836;
        const int sprmCFStrike               =           /*  CFStrike   */ 0x0837;
        const int sprmCKul                   =           /*  CKul   */ 0x2A3E;
        const int sprmCIco2                  =           /*  CIco2   */ 0x4842;
        const int sprmCHps                   =           /*  CHps   */ 0x4843;
        const int sprmCHighlight2            =           /*  CHighlight2   */ 0x4A0C;
        const int sprmCFVanish               =           /*  CFVanish*/ 0x083C;
        const int sprmCFRMarkDel             =           /*  CFRMarkDel   */ 0x0800;
        const int sprmCProtect               =           /*  sprmCProtect */ 0x0880;
        const int sprmCIss                   =           /*  sprmCIss */ 0x2A48;
        const int sprmCRgFtc0                =           /*  sprmCRgFtc0 */ 0x4A4F ;
        const int sprmCFSpec                 =           /*  sprmCFSpec */ 0x0855 ;
        const int sprmCPicLocation           =           /*  sprmCPicLocation */ 0x6A03 ;
        const int sprmCTableLocation         =           /*  sdprmCTableLocation */ 0x6A04;
        const int sprmCFCaps                 =           /*  sprmCFCaps */0x0881;
        const int sprmCHpsPos                =           /*  sprmCHpsPos */ 0x4845 ;

        const int sprmPJc                    =           /*  PJc   */ 0x2403;
        const int sprmPDxaRight              =           /*  PDxaRight */ 0x840E;
        const int sprmPDxaLeft               =           /*  PDxaLeft  */ 0x840F;
        const int sprmPDxaLeft1              =           /*  PDxaLeft1  */ 0x8411;
        const int sprmPChgTabsPapx           =           /*  PChgTabsPapx */ 0xC60D;
        /// <summary>
        /// Its top bits are 0xC000, so its size is read from the byte after the code, with 0xff
        /// marking the counted delete and add form.
        /// </summary>
        const int sprmPChgTabs               =           /*  PChgTabs */ 0xC615;
        const int sprmPDyaBefore             =           /*  PDyaBefore   */ 0xA413;
        const int sprmPDyaAfter              =           /*  PDyaAfter   */ 0xA414;
        const int sprmPFWordWrap             =           /*  sprmPFWordWrap */ 0x2434;
        const int sprmPFWordBreak            =           /*  sprmPFWordBreak */ 0x2480;
        const int sprmPFOverflowPunct        =           /*  sprmPFOverflowPunct */ 0x2435;
        const int sprmPdyaLine               =           /*  sprmPdyaLine */ 0x6412;
        const int sprmPFBidi                 =           /*  sprmPFBidi */ 0x2441;
        const int sprmTap                    =           /*  sprmTap */ 0xCF01;
        const int sprmTableRow               =           /*  sprmTableRow */ 0xCE01;
        const int sprmTableCell              =           /*  sprmTableCell */ 0xCF01;
        const int sprmPLanguage              =           /*  PLanguage */ 0x8443;

        const int sprmPPn                    =           /* PPn */ 0x0444;
        const int sprmPPnLevel               =           /* PPnLevel */ 0x4445;
        const int sprmPPnNumbering           =           /* PPnNumbering */ 0x4446;
        const int sprmPPnIndent              =           /* PPnIndent */ 0x4447;
        const int sprmPPnStart               =           /* PPnStart */ 0x4448;
        const int sprmPPnF                   =           /* PPnF */ 0x4449;
        const int sprmPPnFs                  =           /* PPnFs */ 0x4450;
        /// <summary>
        /// These three bullet text codes are variable-length entries whose first data byte is the
        /// byte count of the UTF-16 text.
        /// </summary>
        const int sprmPPnTxtb                =           /* PPnTxtb */ 0xC651;
        const int sprmPPnTxta                =           /* PPnTxta */ 0xC652;
        const int sprmPPnText                =           /* PPnText */ 0xC653;

        const int sprmHyperlink              =           /* sprmHyperlink */ 0x4860;

		/// <summary>
		/// Same width as MODCODE_SIZE; GetEntrySize and the Add helpers use this name.
		/// </summary>
		const int MODSIZE = 2;		// modifier operation code size

		/// <summary>
		/// Entries sit back to back with no gaps or header, so the only way to find an entry is to
		/// walk from offset 0 with GetEntrySize.
		/// </summary>
		byte[] m_data = null;
		//endregion

	} // WPModifierList

} // namespace
