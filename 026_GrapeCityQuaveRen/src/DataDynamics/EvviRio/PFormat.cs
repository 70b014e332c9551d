/*
 * Keeps paragraph-level formatting (indents, spacing, alignment, tab stops and bullets) together
 * with a default character format, plus page settings in DOP. ParaFormat creates its CharFormat,
 * BulletFormat and LineSpace objects once in the constructor. Reset and CopyTo change the contents
 * of those objects in place rather than replacing them. FindTabStop turns a horizontal position
 * into the next usable tab stop, using the parallel dxTab and tabDesc lists.
 */
namespace DataDynamics.EvviRio
{
	using System;
	using System.Collections.Generic;

	sealed class ParaFormat
	{
		internal const int TABLEAD_DOTTED = 1;
		internal const int TABLEAD_EQUALS = 5;
		internal const int TABLEAD_HYPHEN = 2;
		internal const int TABLEAD_NONE = 0;
		internal const int TABLEAD_THICKLINE = 4;
		internal const int TABLEAD_UNDERLINE = 3;
		/// <summary>
		/// FindTabStop compares tabDesc entries with 4, the TABKIND_BAR value, and never returns
		/// those stops.
		/// </summary>
		internal const int TABKIND_BAR = 4;
		internal const int TABKIND_CENTER = 1;
		internal const int TABKIND_DECIMAL = 3;
		internal const int TABKIND_LEFT = 0;
		internal const int TABKIND_RIGHT = 2;

		public int autospacealpha;
		public int autospacenum;

		//Indent from left, indent of first line, indent from right
		public int dxaFirst;
		public int dxaLeft;
		public int dxaRight;

		/// <summary>
		/// Holds tab positions in the same integer unit as leftMargin in FindTabStop. tabDesc[i]
		/// describes dxTab[i], so tabDesc must be at least as long as dxTab.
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
			m_chp = new CharFormat();
			m_bulletFormat = new BulletFormat();
			lineSpacing = new LineSpace();
		}

		public void Reset()
		{
			styleIndex = 0;
			keeptogether = 0;
			dxaLeft = 0;
			dxaRight = 0;
			dxaFirst = 0;
			jc = 0;
			dyaBefore = 0;
			dyaAfter = 0;
			autospacealpha = 0;
			autospacenum = 0;
			parfontAlignment = 0;
			lineSpacing.fMultLinespace = false;
			lineSpacing.dyaLine = 0;
			nowordbreak = false;
			nowordwrap = false;
			overflowpunc = false;
			righttoleft = false;
			m_bulletFormat.Reset();
			m_chp.Reset();
			this.dxTab = null;
			this.tabDesc = null;
		}

		/// <summary>
		/// Copies values into the target's existing objects, including the line-spacing fields and
		/// the character format. The tab lists are copied into new lists, so later edits to one
		/// paragraph's stops leave the other's unchanged.
		/// </summary>
		public void CopyTo(ParaFormat target)
		{
			target.styleIndex = this.styleIndex;
			target.keeptogether = this.keeptogether;
			target.dxaLeft = this.dxaLeft;
			target.dxaRight = this.dxaRight;
			target.dxaFirst = this.dxaFirst;
			target.jc = this.jc;
			target.dyaBefore = this.dyaBefore;
			target.dyaAfter = this.dyaAfter;
			target.autospacealpha = this.autospacealpha;
			target.autospacenum = this.autospacenum;
			target.parfontAlignment = this.parfontAlignment;
			target.language = this.language;
			target.lineSpacing.dyaLine = this.lineSpacing.dyaLine;
			target.lineSpacing.fMultLinespace = this.lineSpacing.fMultLinespace;
			target.righttoleft = this.righttoleft;
			target.nowordbreak = this.nowordbreak;
			target.nowordwrap = this.nowordwrap;
			target.overflowpunc = this.overflowpunc;
			m_chp.CopyTo(target.m_chp);
			target.dxTab = this.dxTab == null ? null : new List<int>(this.dxTab);
			target.tabDesc = this.tabDesc == null ? null : new List<byte>(this.tabDesc);
		}

		/// <summary>
		/// Multiplies x by 1440 (inches to twips). While that position lies before leftMargin, it
		/// returns the margin; otherwise it returns the first non-bar stop strictly to the right,
		/// divided back by 1440. Example: with leftMargin 720, stops 1000 (kind 0) and 2000 (kind
		/// 4), x 0.6 gives 864, so the result is 1000/1440 with kind 0. With x 0.8, 1152 passes the
		/// first stop, the bar stop is skipped and the method returns false.
		/// </summary>
		public bool FindTabStop(float x, int leftMargin, out float tabPos, out byte tabType)
		{
			int num1 = (int)(x * 1440f);
			float num = ((float)leftMargin) / 1440f;
			tabPos = 0;
			tabType = 0;
			// Null and empty tab lists behave alike: only the left-margin case can succeed.
			if (this.dxTab == null || (this.dxTab.Count == 0))
			{
				if (num1 < leftMargin)
				{
					tabPos = num;
					return true;
				}
				return false;
			}
			if (num1 < leftMargin)
			{
				tabPos = num;
				return true;
			}
			for (int i = 0; i < this.dxTab.Count; i++)
			{
				if (((int)this.tabDesc[i]) != 4 && this.dxTab[i] > num1)
				{
					tabPos = ((float)this.dxTab[i]) / 1440f;
					tabType = this.tabDesc[i];
					return true;
				}
			}
			return false;
		}
	}

	internal sealed class BulletFormat
	{
		public BulletFormat()
		{
			this.m_pn_chp = new CharFormat();
			// CharFormat defaults fontSizeH to 20, so zero is set here and set again after Reset,
			// because CharFormat.Reset restores 20.
			this.m_pn_chp.fontSizeH = 0;
		}

		public void Reset()
		{
			pn = false;
			pnlevel = 0;
			pnnumbering = PnNumberingStyle.pndec;
			pnindent = 0;
			pnstart = 1;
			pntxta = "";
			pntxtb = "";
			m_pn_chp.Reset();
			m_pn_chp.fontSizeH = 0;
		}

		public void CopyTo(BulletFormat target)
		{
			target.pn = this.pn;
			target.pnlevel = this.pnlevel;
			target.pnnumbering = this.pnnumbering;
			target.pnindent = this.pnindent;
			target.pnstart = this.pnstart;
			target.pntext = this.pntext;
			target.pntxta = this.pntxta;
			target.pntxtb = this.pntxtb;
			this.m_pn_chp.CopyTo(target.m_pn_chp);
		}

		/// <summary>
		/// Enum.Parse matches member names case-sensitively and throws ArgumentException for a
		/// string that names no PnNumberingStyle member. GetPnNumberingString gives the reverse
		/// mapping.
		/// </summary>
		public void SetPnNumbering(string str)
		{
			this.pnnumbering = (PnNumberingStyle)Enum.Parse(typeof(PnNumberingStyle), str);
		}

		public string GetPnNumberingString()
		{
			return this.pnnumbering.ToString();
		}
		public bool pn;
		public int pnlevel;
		public PnNumberingStyle pnnumbering = PnNumberingStyle.pndec;
		public int pnindent;
		public int pnstart = 1;
		public string pntext = "";
		public string pntxta = "";
		public string pntxtb = "";
		public readonly CharFormat m_pn_chp;
	}

	internal class DOP: ICloneable
	{
		public int dxLeft;			// page margins left 
		public int dxRight;			// page margins right
		public int dxPage = 12240;			// page width
		public int dyTop;			// page margins top 
		public int dyBottom;		// page margins bottom
		public int dyPage = 15480;			// page height

		public int pgnStart;				// starting page number

		public bool bWidowCtrl;		//widow control flag
		public int defaultTabWidth = 720;	// default tab width (in twips)
		public bool bShowHiddenText;	// show hidden text

		#region ICloneable Members

		/// <summary>
		/// Every field is an int or a bool, so the memberwise copy is fully independent of the
		/// source.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}
		#endregion
	}
}
