/*
 * Holds one style: its own identifier, the index of its base style, a follow-on style identifier,
 * a name, whether it is a character or paragraph style, and the paragraph properties it carries.
 * The integer constants give fixed style identifiers. The level, index and toc groups each span
 * nine consecutive values bounded by their First/Last pairs. StyleSheet keeps these objects in a
 * list, reads m_baseID as a list index to reach the parent, and copies them through Clone.
 */
using System;

namespace GrapeCity.QuaveRen.Win.Internal
{
	internal sealed class StyleDefinition : ICloneable
	{
		public enum StyleKind
		{
			CharStyle,
			ParaStyle
		}

		/// <summary>
		/// Identifiers 0 to 90 follow one another without gaps, and stiMax (91) is one past the
		/// last of them.
		/// </summary>
		internal const int stiNormal = 0;

		internal const int stiLev1 = 1;

		internal const int stiLev2 = 2;

		internal const int stiLev3 = 3;

		internal const int stiLev4 = 4;

		internal const int stiLev5 = 5;

		internal const int stiLev6 = 6;

		internal const int stiLev7 = 7;

		internal const int stiLev8 = 8;

		internal const int stiLev9 = 9;

		internal const int stiIndex1 = 10;

		internal const int stiIndex2 = 11;

		internal const int stiIndex3 = 12;

		internal const int stiIndex4 = 13;

		internal const int stiIndex5 = 14;

		internal const int stiIndex6 = 15;

		internal const int stiIndex7 = 16;

		internal const int stiIndex8 = 17;

		internal const int stiIndex9 = 18;

		internal const int stiToc1 = 19;

		internal const int stiToc2 = 20;

		internal const int stiToc3 = 21;

		internal const int stiToc4 = 22;

		internal const int stiToc5 = 23;

		internal const int stiToc6 = 24;

		internal const int stiToc7 = 25;

		internal const int stiToc8 = 26;

		internal const int stiToc9 = 27;

		internal const int stiNormIndent = 28;

		internal const int stiFtnText = 29;

		internal const int stiAtnText = 30;

		internal const int stiHeader = 31;

		internal const int stiFooter = 32;

		internal const int stiIndexHeading = 33;

		internal const int stiCaption = 34;

		internal const int stiToCaption = 35;

		internal const int stiEnvAddr = 36;

		internal const int stiEnvRet = 37;

		internal const int stiFtnRef = 38;

		internal const int stiAtnRef = 39;

		internal const int stiLnn = 40;

		internal const int stiPgn = 41;

		internal const int stiEdnRef = 42;

		internal const int stiEdnText = 43;

		internal const int stiToa = 44;

		internal const int stiMacro = 45;

		internal const int stiToaHeading = 46;

		internal const int stiList = 47;

		internal const int stiListBullet = 48;

		internal const int stiListNumber = 49;

		internal const int stiList2 = 50;

		internal const int stiList3 = 51;

		internal const int stiList4 = 52;

		internal const int stiList5 = 53;

		internal const int stiListBullet2 = 54;

		internal const int stiListBullet3 = 55;

		internal const int stiListBullet4 = 56;

		internal const int stiListBullet5 = 57;

		internal const int stiListNumber2 = 58;

		internal const int stiListNumber3 = 59;

		internal const int stiListNumber4 = 60;

		internal const int stiListNumber5 = 61;

		internal const int stiTitle = 62;

		internal const int stiClosing = 63;

		internal const int stiSignature = 64;

		internal const int stiNormalChar = 65;

		internal const int stiBodyText = 66;

		internal const int stiBodyText2 = 67;

		internal const int stiListCont = 68;

		internal const int stiListCont2 = 69;

		internal const int stiListCont3 = 70;

		internal const int stiListCont4 = 71;

		internal const int stiListCont5 = 72;

		internal const int stiMsgHeader = 73;

		internal const int stiSubtitle = 74;

		internal const int stiSalutation = 75;

		internal const int stiDate = 76;

		internal const int stiBodyText1I = 77;

		internal const int stiBodyText1I2 = 78;

		internal const int stiNoteHeading = 79;

		internal const int stiBodyText2b = 80;

		internal const int stiBodyText3 = 81;

		internal const int stiBodyTextInd2 = 82;

		internal const int stiBodyTextInd3 = 83;

		internal const int stiBlockQuote = 84;

		internal const int stiHyperlink = 85;

		internal const int stiHyperlinkFollowed = 86;

		internal const int stiStrong = 87;

		internal const int stiEmphasis = 88;

		internal const int stiNavPane = 89;

		internal const int stiPlainText = 90;

		internal const int stiMax = 91;

		/// <summary>
		/// Inclusive bounds of the three nine-member groups, so a test such as stiLevFirst &lt;= id
		/// &amp;&amp; id &lt;= stiLevLast picks out exactly stiLev1 to stiLev9.
		/// </summary>
		internal const int stiLevFirst = 1;

		internal const int stiLevLast = 9;

		internal const int stiIndexFirst = 10;

		internal const int stiIndexLast = 18;

		internal const int stiTocFirst = 19;

		internal const int stiTocLast = 27;

		/// <summary>
		/// StyleSheet.CreateStyle assigns stiUser when it is called with id -1, and HasParent
		/// treats stiNil as having no base.
		/// </summary>
		internal const int stiUser = 4094;

		internal const int stiNil = 4095;

		/// <summary>
		/// Used by GetParentStyle as an index into the owning StyleSheet's list, not matched
		/// against StyleId; 4095 (stiNil) means no base.
		/// </summary>
		public int m_baseID;

		public int StyleId;

		public string m_name;

		public int m_nextStyleID;

		/// <summary>
		/// The constructor fills this, so it is non-null after construction; Clone copies into the
		/// clone's own instance rather than sharing it.
		/// </summary>
		public ParagraphProperties Paragraph;

		public StyleKind m_type;

		public StyleDefinition()
		{
			Paragraph = new ParagraphProperties();
		}

		/// <summary>
		/// False only when m_baseID equals stiNil (4095) or 222; negatives and indexes beyond the
		/// list still give true, so GetParentStyle adds its own range check.
		/// </summary>
		public bool HasParent()
		{
			if (m_baseID != 4095 && m_baseID != 222)
			{
				return true;
			}
			return false;
		}

		public object Clone()
		{
			// The object initializer runs after the constructor, so the clone already owns a fresh
			// ParagraphProperties that CopyTo fills below.
			StyleDefinition style = new StyleDefinition
			{
				m_baseID = m_baseID,
				StyleId = StyleId,
				m_name = m_name,
				m_nextStyleID = m_nextStyleID
			};
			Paragraph.CopyTo(style.Paragraph);
			style.m_type = m_type;
			return style;
		}
	}
}
