/*
 * Keeps a list of font records, where each font is referred to by its position in the list. Each
 * Trans_ method takes a position and one wanted change and returns that same position when the
 * font already has the value. Otherwise it returns the first equal font found by FindItem, or
 * appends a copy and returns its new position. The Trans_ methods only append, so positions handed
 * out earlier keep pointing at the same font. Init must run before any lookup, since it clears the
 * list and seeds six default entries; each get_ method reads one field at a position.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.SpreadBuilder.Tools
{
	internal class ExcelFonts
	{
        public const string UNUSEDFONTNAME = "XXXXXXXXXXUnused";

		#region Font Functions
		public ExcelFonts()
		{
		}

		/// <summary>
		/// Clearing first means a second call drops every appended font, so positions returned
		/// earlier no longer hold.
		/// </summary>
		public void Init()
		{
            m_xlFonts.Clear();
            string fontName = Workbook.DefaultFontName;
            // Heights are kept in twentieths of a point, so a size of 11 points would be stored as
            // 220.
            ushort fontSize = (ushort)(Workbook.DefaultFontSizeInPoints * 20);
            ExcelFont f = new ExcelFont();

            f.underlineStyle = (byte)FontUnderlineStyles.None;
            f.bShadow = false;
            f.bOutline = false;
            f.colorIndex = 0x7fff;
            f.superSubscript = (ushort)FontSuperscripts.None;
            f.lfHeight = fontSize;
            f.lfWeight = 400;  //FW_NORMAL;
            f.lfFaceName = fontName;

            // Insert at position k needs at least k entries already present, so these inserts must
            // stay in this order; on the emptied list they act like appends.
            m_xlFonts.Insert(0, f);

            // Entries 0 to 3 and 5 are equal field by field, so FindItem returns 0 for any font
            // matching this default. Entry 4 differs only by its face name.
            m_xlFonts.Insert(1, new ExcelFont()
            {
                underlineStyle = (byte)FontUnderlineStyles.None,
                bShadow = false,
                bOutline = false,
                colorIndex = 0x7fff,
                superSubscript = (ushort)FontSuperscripts.None,
                lfHeight = fontSize,
                lfWeight = 400,
                lfFaceName = fontName
            });

            m_xlFonts.Insert(2, new ExcelFont()
            {
                underlineStyle = (byte)FontUnderlineStyles.None,
                bShadow = false,
                bOutline = false,
                colorIndex = 0x7fff,
                superSubscript = (ushort)FontSuperscripts.None,
                lfHeight = fontSize,
                lfWeight = 400,
                lfFaceName = fontName
            });
 
            m_xlFonts.Insert(3, new ExcelFont()
            {
                underlineStyle = (byte)FontUnderlineStyles.None,
                bShadow = false,
                bOutline = false,
                colorIndex = 0x7fff,
                superSubscript = (ushort)FontSuperscripts.None,
                lfHeight = fontSize,
                lfWeight = 400,
                lfFaceName = fontName
            });

			m_xlFonts.Insert(4, new ExcelFont()
                                    {
                                        underlineStyle = (byte)FontUnderlineStyles.None,
                                        bShadow = false,
                                        bOutline = false,
                                        colorIndex = 0x7fff,
                                        superSubscript = (ushort)FontSuperscripts.None,
                                        lfHeight = fontSize,
                                        lfWeight = 400,
                                        lfFaceName = UNUSEDFONTNAME
                                    });	

			m_xlFonts.Insert(5, new ExcelFont()
                                    {
                                        underlineStyle = (byte)FontUnderlineStyles.None,
                                        bShadow = false,
                                        bOutline = false,
                                        colorIndex = 0x7fff,
                                        superSubscript = (ushort)FontSuperscripts.None,
                                        lfHeight = fontSize,
                                        lfWeight = 400,
                                        lfFaceName = fontName
                                    });	
		}

        internal List<ExcelFont> Items
        {
            get { return m_xlFonts; }
        }

		/// <summary>
		/// Indexing a position not yet in the list throws ArgumentOutOfRangeException.
		/// </summary>
		internal ushort GetColorIndex(ushort fontIndex)
		{
			return m_xlFonts[fontIndex].colorIndex;
		}

		internal ushort Trans_ColorIndex(ushort fontIndex, ushort colorIndex)
		{
            ExcelFont findFont = m_xlFonts[fontIndex];

			// No change is needed, so the caller keeps its current position.
			if(findFont.colorIndex == colorIndex)

				return fontIndex;

			// Works on a copy so the stored entry at fontIndex is left as it is.
			ExcelFont tFont = findFont.Clone();
			tFont.colorIndex = colorIndex;

			// Same search-then-append steps as MapFont, written out inline.
			int resultIndex = FindItem(tFont);
			if(resultIndex != -1)
				return (ushort)resultIndex;

			findFont = tFont.Clone();
            m_xlFonts.Add(findFont);

			// The appended copy sits at Count-1; positions fit a ushort only while the list stays
			// under 65536 entries.
			return (ushort)(m_xlFonts.Count-1);
		}


		internal ushort Trans_FontName(ushort fontIndex, string newName)
		{
            ExcelFont findFont = m_xlFonts[fontIndex];

			// Face names compare by exact, case-sensitive string equality.
			if(newName.Equals(findFont.lfFaceName))
				return fontIndex;

			ExcelFont tFont = findFont.Clone();
			tFont.lfFaceName = newName;

			return MapFont(tFont);
		}

		/// <summary>
		/// Returns the first existing equal font, or else appends a clone, so the caller's object
		/// is never stored and later edits to it do not reach the list.
		/// </summary>
		private ushort MapFont(ExcelFont pFont)
		{
			int resultIndex = FindItem(pFont);
			if(resultIndex != -1)
				return (ushort)resultIndex;

			ExcelFont tFont = pFont.Clone();
            m_xlFonts.Add(tFont);

			return (ushort)(m_xlFonts.Count-1);
		}

		internal string get_FontName(ushort fontIndex)
		{
            return m_xlFonts[fontIndex].lfFaceName;
		}

		internal ushort Trans_FontBold(ushort fontIndex, bool flag)
		{
            ExcelFont findFont = m_xlFonts[fontIndex];
			// Bold maps to weight 700 and non-bold to 400, so turning bold off on any other weight
			// still yields 400.
			ushort lfBoldWeight = (flag ? (ushort)700 : (ushort)400);

			if(findFont.lfWeight.Equals(lfBoldWeight))
				return fontIndex;

			ExcelFont tFont = findFont.Clone();
			tFont.lfWeight = lfBoldWeight;

			return MapFont(tFont);
		}

		internal bool get_FontBold(ushort fontIndex)
		{
            // Only a weight of exactly 700 reads as bold.
            return m_xlFonts[fontIndex].lfWeight.Equals((ushort)700);
		}

		

		internal ushort Trans_FontStrikeOut(ushort fontIndex, bool flag)
		{
            ExcelFont fontpFont = m_xlFonts[fontIndex];

			if(fontpFont.lfStrikeOut.Equals(flag))
				return fontIndex;

			ExcelFont tFont = fontpFont.Clone();

			tFont.lfStrikeOut = flag;

			return MapFont(tFont);
		}

		internal bool get_FontStrikeOut(ushort fontIndex)
		{
            return m_xlFonts[fontIndex].lfStrikeOut;
		}
		
		internal ushort Trans_FontItalic(ushort fontIndex, bool flag)
		{
            ExcelFont pFont = m_xlFonts[fontIndex];

			if(pFont.lfItalic.Equals(flag))
				return fontIndex;

			ExcelFont tFont = pFont.Clone();
			tFont.lfItalic = flag;

			return MapFont(tFont);
		}

		internal bool get_FontItalic(ushort fontIndex)
		{
            return m_xlFonts[fontIndex].lfItalic;
		}

		internal ushort Trans_FontSize(ushort fontIndex, double val)
		{
			// Points become twentieths of a point by dividing by 0.05, and the int cast drops any
			// fraction. The check below compares before narrowing to ushort.
			int size = (int)(val / 0.05);  

			ExcelFont findFont = m_xlFonts[fontIndex];

			if(findFont.lfHeight == size)
				return fontIndex;

			ExcelFont tFont = findFont.Clone();
			tFont.lfHeight = (ushort)size;

			return MapFont(tFont);
		}

		internal double get_FontSize(ushort fontIndex)
		{
            ExcelFont findFont = m_xlFonts[fontIndex];
			// Reverses the conversion, so 220 reads back as about 11 points.
			return 0.05 * findFont.lfHeight;
		}

		internal ushort Trans_FontUnderlineStyle(ushort fontIndex, FontUnderlineStyles style)
		{
            ExcelFont findFont = m_xlFonts[fontIndex];
			// The enum is stored as its byte value, and get_FontUnderlineStyle casts it back.
			byte tmp = (byte) style;

			if(tmp == findFont.underlineStyle)
				return fontIndex;

			ExcelFont tFont = findFont.Clone();
			tFont.underlineStyle = tmp;

			return MapFont(tFont);
		}

		internal FontUnderlineStyles get_FontUnderlineStyle(ushort fontIndex)
		{
            return (FontUnderlineStyles)m_xlFonts[fontIndex].underlineStyle;
		}

		#endregion


		//PRIVATE
		private int FindItem(ExcelFont pFind)
		{
            // Linear scan using ExcelFont.Equals. The first match wins, which is why duplicate
            // entries resolve to the lowest position.
            ushort size = (ushort)m_xlFonts.Count;
			ushort i;

			for(i = 0; i < size; i++) 
            {
                if (m_xlFonts[i].Equals(pFind))
                {
					break;
				}
			}

			if(i != size)
			{
				return i;
			}
			return (-1);	//if pFind is not in wFonts yet return -1
		}

		/// <summary>
		/// Capacity 6 matches the entries Init seeds.
		/// </summary>
		private List<ExcelFont> m_xlFonts = new List<ExcelFont>(6);
	}


	/// <summary>
	/// Mutable font record compared by value over all eleven fields.
	/// </summary>
	internal class ExcelFont
	{
		public byte underlineStyle = 0;
		public bool bShadow = false;
		public bool bOutline = false;
		public ushort colorIndex = 0;
		public ushort superSubscript = 0;
		public ushort lfHeight = 0;
		public ushort lfWeight = 0;
		public ushort lfCharSet = 0;
		public string lfFaceName = null;
		public bool lfItalic = false;
		public bool lfStrikeOut = false;
	
		/// <summary>
		/// Copies every field; the face name string reference is shared, and strings cannot change.
		/// </summary>
		public ExcelFont Clone()
		{
			ExcelFont f = new ExcelFont();
			f.underlineStyle = this.underlineStyle;
			f.bShadow = this.bShadow;
			f.bOutline = this.bOutline;
			f.colorIndex = this.colorIndex; 
			f.superSubscript = this.superSubscript;
			f.lfHeight = this.lfHeight;
			f.lfWeight = this.lfWeight;
			f.lfCharSet = this.lfCharSet;
			f.lfFaceName = this.lfFaceName;
			f.lfItalic = this.lfItalic;
			f.lfStrikeOut = this.lfStrikeOut;

			return f;
		}

        public override bool Equals(object obj)
        {
            return Equals(obj as ExcelFont);
        }

        public static bool operator ==(ExcelFont valA, ExcelFont valB)
        {
            // Casting to object avoids calling this operator recursively. Two nulls are equal and
            // null never equals a font.
            if ((object)valA == null)
            {
                return (object)valB == null;
            }
            //return for actual test, since we have already tested for null on valA that means that valB can be safely null
            return valA.Equals(valB);
        }

        public static bool operator !=(ExcelFont valA, ExcelFont valB)
        {
            return !(valA == valB);
        }

        public override int GetHashCode()
        {
            // XORs every field that Equals compares, so equal fonts get equal hashes.
            return underlineStyle ^
                bShadow.GetHashCode() ^
                bOutline.GetHashCode() ^
                colorIndex ^
                superSubscript ^
                lfHeight ^
                lfWeight ^
                lfCharSet ^
                lfFaceName.GetHashCode() ^
                lfItalic.GetHashCode() ^
                lfStrikeOut.GetHashCode();
        }

        public bool Equals(ExcelFont other)
        {
            bool retVal;
            if ((object)other == null)
                retVal = false;
            else
            {
                if (ReferenceEquals(this, other))
                {
                    return true;
                }

                    // Compares field by field and stops at the first difference, starting with the
                    // face name.
                    if (!other.lfFaceName.Equals(this.lfFaceName)) return false;
                    if (!other.lfHeight.Equals(this.lfHeight)) return false;
                    if (!other.lfWeight.Equals(this.lfWeight)) return false;
                    if (!other.lfItalic.Equals(this.lfItalic)) return false;
                    if (!other.underlineStyle.Equals(this.underlineStyle)) return false;
                    if (!other.bShadow.Equals(this.bShadow)) return false;
                    if (!other.bOutline.Equals(this.bOutline)) return false;
                    if (!other.colorIndex.Equals(this.colorIndex)) return false;
                    if (!other.lfStrikeOut.Equals(this.lfStrikeOut)) return false;
                    if (!other.superSubscript.Equals(this.superSubscript)) return false;
                    if (!other.lfCharSet.Equals(this.lfCharSet)) return false;
                    retVal = true;

            }
            return retVal;
        }

	}
}
