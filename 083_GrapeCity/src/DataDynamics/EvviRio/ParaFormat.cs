/*
 * Holds one paragraph's layout properties. It owns a character format, a bullet format and a
 * line-spacing object, plus two parallel lists of tab positions and tab kinds. Reset and CopyTo
 * reuse the owned objects instead of replacing them. FindTabStop turns a position in inches into
 * the next usable tab stop taken from those lists.
 */
using System;
using System.Collections.Generic;

namespace DataDynamics.EvviRio
{
	internal sealed class ParaFormat
	{
		internal const int TABKIND_BAR = 4;
		internal const int TABKIND_CENTER = 1;
		internal const int TABKIND_DECIMAL = 3;
		internal const int TABKIND_LEFT = 0;
		internal const int TABKIND_RIGHT = 2;
		internal const int TABLEAD_DOTTED = 1;
		internal const int TABLEAD_EQUALS = 5;
		internal const int TABLEAD_HYPHEN = 2;
		internal const int TABLEAD_NONE = 0;
		internal const int TABLEAD_THICKLINE = 4;
		internal const int TABLEAD_UNDERLINE = 3;

		public int autospacealpha;
		public int autospacenum;
		public int dxaFirst;
		public int dxaLeft;
		public int dxaRight;
		/// <summary>
		/// Tab positions are in twips, 1440 per inch, and FindTabStop reads them in list order.
		/// tabDesc holds the kind of the tab at the same index.
		/// </summary>
		public List<int> dxTab;
		public int dyaAfter;
		public int dyaBefore;
		public byte jc;
		public int keeptogether;
		public int language;
		public LineSpace lineSpacing;
		public readonly CharFormat m_chp;
		public bool nowordbreak;
		public bool nowordwrap;
		public bool overflowpunc;
		public int parfontAlignment;
		public bool righttoleft;
      public int styleIndex;
		public BulletFormat m_bulletFormat;
		public List<byte> tabDesc;

		public ParaFormat()
		{
			this.m_chp = new CharFormat();
			m_bulletFormat = new BulletFormat();
			this.lineSpacing = new LineSpace();
		}

		public void Reset()
		{
			this.styleIndex = 0;
			this.keeptogether = 0;
			this.dxaLeft = 0;
			this.dxaRight = 0;
			this.dxaFirst = 0;
			this.jc = 0;
			this.dyaBefore = 0;
			this.dyaAfter = 0;
			this.autospacealpha = 0;
			this.autospacenum = 0;
			this.parfontAlignment = 0;
			this.lineSpacing.fMultLinespace = false;
			this.lineSpacing.dyaLine = 0;
			this.nowordbreak = false;
			this.nowordwrap = false;
			this.overflowpunc = false;
			this.righttoleft = false;

			this.m_bulletFormat.Reset();
			this.m_chp.Reset();
			this.dxTab = null;
			this.tabDesc = null;
		}

		public void CopyTo(ParaFormat target)
		{
			target.styleIndex = styleIndex;
			target.keeptogether = keeptogether;
			target.dxaLeft = dxaLeft;
			target.dxaRight = dxaRight;
			target.dxaFirst = dxaFirst;
			target.jc = jc;
			target.dyaBefore = dyaBefore;
			target.dyaAfter = dyaAfter;
			target.autospacealpha = autospacealpha;
			target.autospacenum = autospacenum;
			target.parfontAlignment = parfontAlignment;
			target.language = language;
			target.lineSpacing.dyaLine = this.lineSpacing.dyaLine;
			target.lineSpacing.fMultLinespace = this.lineSpacing.fMultLinespace;
			target.righttoleft = righttoleft;

			target.nowordbreak = nowordbreak;
			target.nowordwrap = nowordwrap;
			target.overflowpunc = overflowpunc;
			this.m_chp.CopyTo(target.m_chp);

			// Fresh lists are built so the target does not share tab lists with this instance; a
			// null list stays null.
			target.dxTab = (dxTab == null) ? null : new List<int>(dxTab);
			target.tabDesc = (tabDesc == null) ? null : new List<byte>(tabDesc);

		}

		/// <summary>
		/// x is in inches, leftMargin is in twips, and tabPos comes back in inches. A position left
		/// of the margin goes to the margin; otherwise the result is the first non-bar tab strictly
		/// right of x. Example: x = 1.2 gives 1728 twips. With leftMargin 720 and tabs at 1440
		/// (left) and 2880 (right), 1440 is not past 1728, so tabPos = 2.0 and tabType =
		/// TABKIND_RIGHT.
		/// </summary>
		public bool FindTabStop(float x, int leftMargin, out float tabPos, out byte tabType)
		{
			int twip_pos = (int) (x * 1440f);
			float margin = leftMargin / 1440f;

			tabPos = 0f;
			tabType = 0;

			// Without tab stops only the margin can be found. A position at or past the margin
			// returns false with tabPos 0.
			if(dxTab == null || dxTab.Count == 0)
			{
				if(twip_pos < leftMargin)
				{
					tabPos = margin;
					return true;
				}
				return false;
			}
	
			if(twip_pos < leftMargin)
			{
				tabPos = margin;
				return true;
			}

			for(int i=0; i<dxTab.Count; ++i)
			{
				// Bar tabs are skipped, so they are never returned as a stop.
				if(tabDesc[i] == TABKIND_BAR)
					continue;

				if(dxTab[i] > twip_pos)
				{
					tabPos = dxTab[i] / 1440f;
					tabType = tabDesc[i];
					return true;
				}
			}
			return false;
		}
	}
}
