/*
 * Keeps an ordered list of style definitions and a font table of name and size pairs, and other
 * code reaches a style through its position in the list. BuildStandardStyleTable resets both lists
 * to one default paragraph style and one font. CreateStyle appends further styles and returns
 * their index. FindStyle and GetParentStyle look styles up by name or by base index. Clone copies
 * every style so the copy can be changed on its own.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Win.Internal
{
	internal sealed class StyleSheet : ICloneable
	{
		internal struct FontEntry
		{
			public readonly string Name;

			public readonly float Size;

			public FontEntry(string name, float size)
			{
				Name = name;
				Size = size;
			}
		}

		private readonly IList<FontEntry> _fontTable;

		private readonly IList<StyleDefinition> _styles;

		public StyleSheet()
		{
			_fontTable = new List<FontEntry>();
			_styles = new List<StyleDefinition>();
		}

		private StyleSheet(IList<FontEntry> fontTable, IList<StyleDefinition> styles)
		{
			_fontTable = fontTable;
			_styles = styles;
		}

		public int Count => _styles.Count;

		public StyleDefinition this[int index] => _styles[index];

		public object Clone()
		{
			// FontEntry is a struct, so copying the list copies each entry's values, while each
			// style needs its own Clone call.
			IList<FontEntry> fontTable = new List<FontEntry>(_fontTable);
			IList<StyleDefinition> list = new List<StyleDefinition>(_styles.Count);
			foreach (StyleDefinition style in _styles)
			{
				list.Add((StyleDefinition)style.Clone());
			}
			return new StyleSheet(fontTable, list);
		}

		private static StyleDefinition CreateDefaultStyleObject()
		{
			StyleDefinition style = new StyleDefinition
			{
				StyleId = 0,
				m_baseID = 4095,
				m_nextStyleID = 0,
				m_name = "Normal",
				m_type = StyleDefinition.StyleKind.ParaStyle,
				Paragraph =
				{
					dxaRight = 0,
					dxaLeft = 0,
					dxaFirst = 0,
					dyaBefore = 0,
					dyaAfter = 0,
					jc = 0,
					nowordbreak = false,
					nowordwrap = false,
					overflowpunc = false,
					dxTab = null,
					tabDesc = null
				}
			};
			style.Paragraph.lineSpacing.SetMulti(1f);
			style.Paragraph.m_chp.bBold = false;
			style.Paragraph.m_chp.bItalic = false;
			style.Paragraph.m_chp.bStrike = false;
			style.Paragraph.m_chp.bHidden = false;
			style.Paragraph.m_chp.bRMarkDel = false;
			style.Paragraph.m_chp.bProtect = false;
			style.Paragraph.m_chp.underlineStyle = 0;
			style.Paragraph.m_chp.supersubscript = 0;
			style.Paragraph.m_chp.bCaps = false;
			style.Paragraph.m_chp.fontSizeH = 20;
			style.Paragraph.m_chp.textColor = 0;
			style.Paragraph.m_chp.backColor = 0;
			// Index 0 refers to the first font table entry, which BuildStandardStyleTable adds
			// right after creating this object.
			style.Paragraph.m_chp.iFontIndex = 0;
			style.Paragraph.m_chp.fSpec = 0;
			style.Paragraph.m_chp.pict = null;
			style.Paragraph.m_chp.table = null;
			style.Paragraph.m_chp.vPosition = 0;
			return style;
		}

		public void BuildStandardStyleTable()
		{
			Clear();
			StyleDefinition value = CreateDefaultStyleObject();
			AddFontItem("Times New Roman", 10f);
			_styles.Add(value);
		}

		public void Clear()
		{
			_styles.Clear();
			_fontTable.Clear();
		}

		/// <summary>
		/// Linear scan with ordinal string equality; with repeated names the first match wins, and
		/// -1 means no match.
		/// </summary>
		public int FindStyle(string styleName)
		{
			int count = _styles.Count;
			int i;
			for (i = 0; i < count; i++)
			{
				if (this[i].m_name == styleName)
				{
					return i;
				}
			}
			return -1;
		}

		public StyleDefinition GetParentStyle(StyleDefinition style)
		{
			// The body returns on the first pass, so this yields only the direct base and does not
			// walk to the root; an out-of-range m_baseID gives null.
			while (style.HasParent() && style.m_baseID >= 0 && style.m_baseID < _styles.Count)
			{
				return _styles[style.m_baseID];
			}
			return null;
		}

		/// <summary>
		/// Returns the new style's list index, not its StyleId; an id of -1 selects stiUser, and
		/// duplicate names are accepted.
		/// </summary>
		public int CreateStyle(string name, int id)
		{
			StyleDefinition style = new StyleDefinition
			{
				m_name = name
			};
			if (id == -1)
			{
				id = StyleDefinition.stiUser;
			}
			style.StyleId = id;
			int count = _styles.Count;
			_styles.Add(style);
			return count;
		}

		public void AddFontItem(string name, float size)
		{
			_fontTable.Add(new FontEntry(name, size));
		}
	}
}
