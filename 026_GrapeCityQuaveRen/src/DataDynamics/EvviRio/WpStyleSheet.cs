/*
 * Holds a document's style table and font table. WpStyle describes one style through an
 * identifier, a base style, a next style, a name, a kind, and a paragraph format that carries its
 * character format. WpStyleSheet keeps styles in a list addressed by position. CreateStyle returns
 * that position, FindStyle looks it up by name, and GetParentStyle treats a style's base ID as a
 * position in the same list. BuildStandardStyleTable resets both tables to one default "Normal"
 * paragraph style and one font, and Clone copies fonts and styles so that the copy can change
 * separately.
 */
using System.Collections.Generic;

namespace DataDynamics.EvviRio
{
	internal sealed class WpStyle : System.ICloneable
	{
		// Fields
		internal const int stiAtnRef = 39;
		internal const int stiAtnText = 30;
		internal const int stiBlockQuote = 84;
		internal const int stiBodyText = 66;
		internal const int stiBodyText1I = 77;
		internal const int stiBodyText1I2 = 78;
		internal const int stiBodyText2 = 67;
		internal const int stiBodyText2b = 80;
		internal const int stiBodyText3 = 81;
		internal const int stiBodyTextInd2 = 82;
		internal const int stiBodyTextInd3 = 83;
		internal const int stiCaption = 34;
		internal const int stiClosing = 63;
		internal const int stiDate = 76;
		internal const int stiEdnRef = 42;
		internal const int stiEdnText = 43;
		internal const int stiEmphasis = 88;
		internal const int stiEnvAddr = 36;
		internal const int stiEnvRet = 37;
		internal const int stiFooter = 32;
		internal const int stiFtnRef = 38;
		internal const int stiFtnText = 29;
		internal const int stiHeader = 31;
		internal const int stiHyperlink = 85;
		internal const int stiHyperlinkFollowed = 86;
		internal const int stiIndex1 = 10;
		internal const int stiIndex2 = 11;
		internal const int stiIndex3 = 12;
		internal const int stiIndex4 = 13;
		internal const int stiIndex5 = 14;
		internal const int stiIndex6 = 15;
		internal const int stiIndex7 = 16;
		internal const int stiIndex8 = 17;
		internal const int stiIndex9 = 18;
		internal const int stiIndexFirst = 10;
		internal const int stiIndexHeading = 33;
		internal const int stiIndexLast = 18;
		internal const int stiLev1 = 1;
		internal const int stiLev2 = 2;
		internal const int stiLev3 = 3;
		internal const int stiLev4 = 4;
		internal const int stiLev5 = 5;
		internal const int stiLev6 = 6;
		internal const int stiLev7 = 7;
		internal const int stiLev8 = 8;
		internal const int stiLev9 = 9;
		internal const int stiLevFirst = 1;
		internal const int stiLevLast = 9;
		internal const int stiList = 47;
		internal const int stiList2 = 50;
		internal const int stiList3 = 51;
		internal const int stiList4 = 52;
		internal const int stiList5 = 53;
		internal const int stiListBullet = 48;
		internal const int stiListBullet2 = 54;
		internal const int stiListBullet3 = 55;
		internal const int stiListBullet4 = 56;
		internal const int stiListBullet5 = 57;
		internal const int stiListCont = 68;
		internal const int stiListCont2 = 69;
		internal const int stiListCont3 = 70;
		internal const int stiListCont4 = 71;
		internal const int stiListCont5 = 72;
		internal const int stiListNumber = 49;
		internal const int stiListNumber2 = 58;
		internal const int stiListNumber3 = 59;
		internal const int stiListNumber4 = 60;
		internal const int stiListNumber5 = 61;
		internal const int stiLnn = 40;
		internal const int stiMacro = 45;
		internal const int stiMax = 91;
		internal const int stiMsgHeader = 73;
		internal const int stiNavPane = 89;
		internal const int stiNil = 4095;
		internal const int stiNormal = 0;
		internal const int stiNormalChar = 65;
		internal const int stiNormIndent = 28;
		internal const int stiNoteHeading = 79;
		internal const int stiPgn = 41;
		internal const int stiPlainText = 90;
		internal const int stiSalutation = 75;
		internal const int stiSignature = 64;
		internal const int stiStrong = 87;
		internal const int stiSubtitle = 74;
		internal const int stiTitle = 62;
		internal const int stiToa = 44;
		internal const int stiToaHeading = 46;
		internal const int stiToc1 = 19;
		internal const int stiToc2 = 20;
		internal const int stiToc3 = 21;
		internal const int stiToc4 = 22;
		internal const int stiToc5 = 23;
		internal const int stiToc6 = 24;
		internal const int stiToc7 = 25;
		internal const int stiToc8 = 26;
		internal const int stiToc9 = 27;
		internal const int stiToCaption = 35;
		internal const int stiTocFirst = 19;
		internal const int stiTocLast = 27;
		internal const int stiUser = 4094;
		/// <summary>
		/// GetParentStyle uses this as a position in the style sheet's list; it is not matched
		/// against Id.
		/// </summary>
		public int m_baseID;
		public int Id;
		public string m_name;
		public int m_nextStyleID;
		public ParaFormat ParagraphFormat;

		/// <summary>
		/// Other name of ParagraphFormat that the rich text document and formatter use.
		/// </summary>
		public ParaFormat m_pap { get => ParagraphFormat; set => ParagraphFormat = value; }
		public StyleKind m_type;


		// Methods
		public WpStyle()
		{
            ParagraphFormat = new ParaFormat();
		}

		public bool HasParent()
		{
			// A base of 0x0FFF (stiNil) or 0xde means the style has no parent. The default style
			// from CreateDefaultStyleObject uses 0x0FFF, so it has none.
			return ((this.m_baseID != 0x0FFF) && (this.m_baseID != 0xde));
		}

		public object Clone()
		{			
			WpStyle style = new WpStyle();
			style.m_baseID = this.m_baseID;
			style.Id = this.Id;
			style.m_name = this.m_name;
			style.m_nextStyleID = this.m_nextStyleID;
			// The constructor has already created a ParaFormat for the copy. Copying values into
			// it keeps the two styles from sharing one format instance.
			this.ParagraphFormat.CopyTo(style.ParagraphFormat);			
			style.m_type = this.m_type;
			return style;
		}


		// Nested Types
		public enum StyleKind
		{
			CharStyle = 0,
			ParaStyle = 1
		}
	}

	internal sealed class WpStyleSheet : System.ICloneable
	{
		// Fields
		private readonly IList<FontItem> _fontTable;
		private readonly IList<WpStyle> _styles;

		// Methods
		public WpStyleSheet()
		{
			this._fontTable = new List<FontItem>();
			this._styles = new List<WpStyle>();
		}

		WpStyleSheet(IList<FontItem> fontTable, IList<WpStyle> styles)
		{
			_fontTable = fontTable;
			_styles = styles;
		}

		public object Clone()
		{
			IList<FontItem> fontTable = new List<FontItem>(_fontTable);
			// Unlike fonts, styles are reference types and are cloned one by one below.
			IList<WpStyle> styles = new List<WpStyle>(_styles.Count);

			foreach (WpStyle style in _styles)
			{
				styles.Add((WpStyle)style.Clone());
			}

			return new WpStyleSheet(fontTable, styles);
		}

		private static WpStyle CreateDefaultStyleObject()
		{
			WpStyle style = new WpStyle();
			style.Id = 0;
			// 0x0FFF makes HasParent false, so this style is a root.
			style.m_baseID = 0x0FFF;
			style.m_nextStyleID = 0;
			style.m_name = "Normal";
			style.m_type = WpStyle.StyleKind.ParaStyle;
			style.ParagraphFormat.dxaRight = 0;
			style.ParagraphFormat.dxaLeft = 0;
			style.ParagraphFormat.dxaFirst = 0;
			style.ParagraphFormat.dyaBefore = 0;
			style.ParagraphFormat.dyaAfter = 0;
			style.ParagraphFormat.jc = 0;
			// Single line spacing. The tab, picture and table references start as null.
			style.ParagraphFormat.lineSpacing.SetMulti(1f);
			style.ParagraphFormat.nowordbreak = false;
			style.ParagraphFormat.nowordwrap = false;
			style.ParagraphFormat.overflowpunc = false;
			style.ParagraphFormat.dxTab = null;
			style.ParagraphFormat.tabDesc = null;
			style.ParagraphFormat.m_chp.bBold = false;
			style.ParagraphFormat.m_chp.bItalic = false;
			style.ParagraphFormat.m_chp.bStrike = false;
			style.ParagraphFormat.m_chp.bHidden = false;
			style.ParagraphFormat.m_chp.bRMarkDel = false;
			style.ParagraphFormat.m_chp.bProtect = false;
			style.ParagraphFormat.m_chp.underlineStyle = 0;
			style.ParagraphFormat.m_chp.supersubscript = 0;
			style.ParagraphFormat.m_chp.bCaps = false;
			style.ParagraphFormat.m_chp.fontSizeH = 0x14;
			style.ParagraphFormat.m_chp.textColor = 0;
			style.ParagraphFormat.m_chp.backColor = 0;
			style.ParagraphFormat.m_chp.iFontIndex = 0;
			style.ParagraphFormat.m_chp.fSpec = 0;
			style.ParagraphFormat.m_chp.pict = null;
			style.ParagraphFormat.m_chp.table = null;
			style.ParagraphFormat.m_chp.vPosition = 0;
			return style;
		}

		public void BuildStandardStyleTable()
		{
			// Clearing first leaves exactly one style, "Normal" at position 0, and one font item.
			this.Clear();
			WpStyle style = CreateDefaultStyleObject();
			AddFontItem("Times New Roman", 10f);
			this._styles.Add(style);
		}

		public void Clear()
		{
			this._styles.Clear();
			this._fontTable.Clear();
		}

		/// <summary>
		/// Returns the position of the first style whose name equals styleName under string ==, or
		/// -1 when none matches. A null name matches a style whose name is null.
		/// </summary>
		public int FindStyle(string styleName)
		{
			int count = this._styles.Count;
			for (int i = 0; i < count; i++)
			{
				if (this[i].m_name == styleName)
				{
					return i;
				}
			}
			return -1;
		}

		public WpStyle GetParentStyle(WpStyle style)
		{
			// A parent is returned only when m_baseID passes HasParent and is a valid position in
			// the list; otherwise the result is null.
			if (style.HasParent() && ((style.m_baseID >= 0) && (style.m_baseID < this._styles.Count)))
			{
				return this._styles[style.m_baseID];
			}
			return null;
		}

		/// <summary>
		/// Returns the new style's position in the list, not its Id. An id of -1 becomes 0xFFE, the
		/// value of stiUser. Example: with 3 styles, CreateStyle("Heading", -1) stores Id 0xFFE and
		/// returns 3. The new style's m_baseID stays 0, so GetParentStyle gives it the style at
		/// position 0.
		/// </summary>
		public int CreateStyle(string name, int id)
		{
			WpStyle item = new WpStyle();
			item.m_name = name;
			if (id == -1)
			{
				id = 0xffe;
			}
			item.Id = id;
			int count = this._styles.Count;
			this._styles.Add(item);
			return count;
		}

		public void AddFontItem(string name, float size)
		{
			_fontTable.Add(new FontItem(name, size));
		}

		// Properties
		public int Count
		{
			get
			{
				return this._styles.Count;
			}
		}

		public WpStyle this[int index]
		{
			get
			{
				return this._styles[index];
			}
		}

		// Nested Types
		internal struct FontItem
		{
			public readonly string Name;
			public readonly float Size;
			public FontItem(string name, float size)
			{
				Name = name;
				Size = size;
			}
		}
	}
}
