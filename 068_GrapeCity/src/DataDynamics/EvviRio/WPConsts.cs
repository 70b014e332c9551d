using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.TablixModel.TablixRowModel;
using static GrapeCity.QuaveRen.Core.Document.JaldaFen.PageTextPart;

namespace DataDynamics.EvviRio
{
	internal sealed class FontEntry : ICloneable
	{
		internal int	     charSet;
		internal int	     fontfamily;	// Font family (FNF-FONT/FFN-FONT-FAMILY)
		internal string       m_faceName;	// font face name (first part)
		internal int	     m_id;   	    // font entry ID
		internal int	     pitch;

		public object Clone()
		{
			return MemberwiseClone();
		}
	}

	internal class WPPicture
	{
	}

	/// <summary>
	/// RTFCharFormat used to store character formatting information.
	/// </summary>
	internal sealed class CharFormat : ICloneable
	{
		/// <summary>
		/// Compare, CopyTo and Reset each list these fields one by one, so a new field has to be
		/// added to all three.
		/// </summary>
		public bool bBold,bHidden,bProtect,bStrike,bCaps,bItalic,bRMarkDel;
		public short textColor,backColor;
		/// <summary>
		/// Font size is kept in half points; 20 is the default, which is 10 points.
		/// </summary>
		public short fontSizeH=20;

		public short iFontIndex;		// index to font	

		public short supersubscript; 	// -1/+1 for sub/super script, else 0.
		public int vPosition;			// Vertical position of the first line in the paragraph relative to the baseline.

		public short underlineStyle;

		public short hrefIndex=-1;		// index to URL

		public short			fSpec;				// imbedded character
		public WPPicture		pict=null;
		public WPTable		    table=null;			// table object if it exist in paragraph

		public void Reset()
		{
			this.bBold			=false;
			this.bItalic		=false;
			this.bCaps			=false;
			this.textColor		= 0;
			this.backColor		= 0;
			this.bHidden		=false;
			this.bRMarkDel		=false;
			this.bProtect		=false;
			this.bStrike		=false;
			this.supersubscript	=0;
			this.vPosition		=0;
			this.underlineStyle	=0;
			this.fontSizeH		=20;
			this.iFontIndex		=0;
			this.fSpec			=0;
			this.pict			=null;
			this.table			=null;
			this.hrefIndex = -1;
		}

		public void CopyTo(CharFormat target)
		{
			target.bBold			= this.bBold;
			target.bItalic		= this.bItalic;
			target.bCaps			= this.bCaps;
			target.textColor		= this.textColor;
			target.backColor		= this.backColor;
			target.bHidden		= this.bHidden;
			target.bRMarkDel		= this.bRMarkDel;
			target.bProtect		= this.bProtect;
			target.bStrike		= this.bStrike;
			target.supersubscript	= this.supersubscript;
			target.vPosition		= this.vPosition;
			target.underlineStyle	= this.underlineStyle;
			target.fontSizeH		= this.fontSizeH;
			target.iFontIndex		= this.iFontIndex;
			target.hrefIndex        = this.hrefIndex;
			target.fSpec			= this.fSpec;
			// pict and table are only cleared on the target when they are null here; a non-null
			// value is never copied across, so Clone always leaves both null.
			if (this.pict == null)
			{
				target.pict = null;
			}
			if (this.table == null)
			{
				target.table = null;
			}
		}

		/// <summary>
		/// Compare contents
		/// </summary>
		public int Compare(CharFormat target)
		{
			if (target.bBold != this.bBold)
			{
				return -1;
			}
			else
			{
				if (target.bItalic != this.bItalic)
				{
					return -1;
				}
				else
				{
					if (target.bCaps != this.bCaps)
					{
						return -1;
					}
					else
					{
						if (target.textColor != this.textColor)
						{
							return -1;
						}
						else
						{
							if (target.backColor != this.backColor)
							{
								return -1;
							}
							else
							{
								if (target.bHidden != this.bHidden)
								{
									return -1;
								}
								else
								{
									if (target.bRMarkDel != this.bRMarkDel)
									{
										return -1;
									}
									else
									{
										if (target.bProtect != this.bProtect)
										{
											return -1;
										}
										else
										{
											if (target.bStrike != this.bStrike)
											{
												return -1;
											}
											else
											{
												if (target.supersubscript != this.supersubscript)
												{
													return -1;
												}
												else
												{
													if (target.vPosition != this.vPosition)
													{
														return -1;
													}
													else
													{
														if (target.underlineStyle != this.underlineStyle)
														{
															return -1;
														}
														else
														{
															if (target.fontSizeH != this.fontSizeH)
															{
																return -1;
															}
															else
															{
																if (target.iFontIndex != this.iFontIndex)
																{
																	return -1;
																}
																else
																{
																	if (target.fSpec != this.fSpec)
																	{
																		return -1;
																	}
																	if (target.hrefIndex != this.hrefIndex)
																	{
																		return -1;
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			return 0;
		}
		#region ICloneable Members

		public object Clone()
		{
			CharFormat charFormat = new CharFormat();
			this.CopyTo(charFormat);
			return charFormat;
		}

		#endregion
	}

	/// <summary>
	/// LineSpace
	/// </summary>
	internal sealed class LineSpace
	{
		public int dyaLine;			// height of a line in twips
		public bool fMultLinespace;	// is dyaLine lines or twips?

		public void SetMulti(float factor)
		{
			// In multiple spacing, 240 stands for one line. Example: 1.5 stores 360.
			dyaLine = (int) (factor * 240);
			fMultLinespace = true;
		}
		
		public void SetExactly(int amount)
		{
			// Exact spacing is stored as a negative number, which tells it apart from at-least
			// spacing; for example 300 twips exact becomes -300.
			dyaLine = - amount;
			fMultLinespace = false;
		}

		public void SetAtLeast(int amount)
		{
			dyaLine = amount;
			fMultLinespace = false;
		}
	}

	/// <summary>
	/// ParaFormat
	/// </summary>
	internal sealed class ParaFormat
	{

		public int autospacealpha;	// add extra space if font smaller than 11pt
		public int autospacenum;		// add extra space if font smaller than 11pt

		public int dxaFirst;			// amount that paragraph's first line is indented relative to Left
		public int dxaLeft;			// left indent
		public int dxaRight;			// right indent
		public List<int> dxTab;
		public int dyaAfter;			// paragraph spacing after
		public int dyaBefore;		// paragraph spacing before
		public byte jc;				// paragraph alignment; left, center, right, justified
		public int keeptogether;		// paragraph is kept on a page as much as possible
		public int language;
		public LineSpace lineSpacing;
		public readonly CharFormat m_chp;
		public bool nowordbreak;		// do not break a word between two lines
		public bool nowordwrap;		// do not wrap paragraph to next line
		public bool overflowpunc;	// overflow punctuation beyond the indents
		public int parfontAlignment;// font alignment
		public bool righttoleft;		// paragraph should be read from right to left

		public int styleIndex;		// index to paragraph style to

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
			styleIndex		= 0;
			keeptogether	= 0;
			dxaLeft			= 0;
			dxaRight		= 0;
			dxaFirst		= 0;
			jc				= 0;
			dyaBefore		= 0;
			dyaAfter		= 0;
			autospacealpha	= 0;
			autospacenum	= 0;
			parfontAlignment=0;
			lineSpacing.fMultLinespace	= false;
			lineSpacing.dyaLine			= 0;
			nowordbreak		= false;
			nowordwrap		= false;
			overflowpunc	= false;
			righttoleft		= false;
			m_bulletFormat.Reset();
			m_chp.Reset();
			this.dxTab = null;
			this.tabDesc = null;
		}

		/// <summary>
		/// styleIndex and the bullet format are copied, but language is copied while Reset leaves
		/// it alone, and m_bulletFormat is not copied at all. The tab lists are copied into new
		/// lists, not shared.
		/// </summary>
		public void CopyTo(ParaFormat target)
		{
			target.styleIndex		= this.styleIndex;
			target.keeptogether		= this.keeptogether;
			target.dxaLeft			= this.dxaLeft;
			target.dxaRight			= this.dxaRight;
			target.dxaFirst			= this.dxaFirst;
			target.jc				= this.jc;
			target.dyaBefore		= this.dyaBefore;
			target.dyaAfter			= this.dyaAfter;
			target.autospacealpha	= this.autospacealpha;
			target.autospacenum		= this.autospacenum;
			target.parfontAlignment	= this.parfontAlignment;
			target.language			= this.language;
			target.lineSpacing.dyaLine			= this.lineSpacing.dyaLine;
			target.lineSpacing.fMultLinespace	= this.lineSpacing.fMultLinespace;
			target.righttoleft		= this.righttoleft;
			target.nowordbreak		= this.nowordbreak;
			target.nowordwrap		= this.nowordwrap;
			target.overflowpunc		= this.overflowpunc;
			m_chp.CopyTo(target.m_chp);
			target.dxTab			= null == this.dxTab ? null : new List<int>(this.dxTab);
			target.tabDesc			= null == this.tabDesc ? null : new List<byte>(this.tabDesc);
		}

		// Tab leader
		internal const int TABLEAD_DOTTED = 1;
		internal const int TABLEAD_EQUALS = 5;
		internal const int TABLEAD_HYPHEN = 2;
		internal const int TABLEAD_NONE = 0;
		internal const int TABLEAD_THICKLINE = 4;
		internal const int TABLEAD_UNDERLINE = 3;

		// Tab stops
		internal const int TABKIND_BAR = 4;
		internal const int TABKIND_CENTER = 1;
		internal const int TABKIND_DECIMAL = 3;
		internal const int TABKIND_LEFT = 0;
		internal const int TABKIND_RIGHT = 2;

		/// <summary>
		/// Find tab stop
		/// </summary>
		/// <remarks>
		/// Bullets are not considered, but this should be the same as MS
		/// </remarks>
		public bool FindTabStop(float x, int leftMargin, out float tabPos, out byte tabType)
		{
			// x is in inches and is turned into twips at 1440 per inch; the tab stops in dxTab are
			// also in twips. Example: 0.5 inch is 720 twips.
			int xInTwips = (int) (x*1440);
			float leftMarginInDocUnit = leftMargin/1440f;
			tabPos = 0;
			tabType = 0;
			if (this.dxTab == null || this.dxTab.Count == 0)
			{
				if (xInTwips < leftMargin)	// tab to left margin if before the left margin
				{
					tabPos = leftMarginInDocUnit;
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				// A position left of the left margin always tabs to the margin, whether or not tab
				// stops are set.
				if (xInTwips < leftMargin)	// tab to left margin if before the left margin
				{
					tabPos = leftMarginInDocUnit;
					return true;
				}
				// All bar tabs should be ignored for search.

				for(int i = 0;i < dxTab.Count;i++)
				{
					if(this.tabDesc[i] != TABKIND_BAR)
					{
						if (dxTab[i] > xInTwips)
						{
							tabPos = dxTab[i]/1440.0f;
							tabType = this.tabDesc[i];
							return true;
						}
					}
				}
			}
			return false;
		}

	}
/// <summary>
/// Bullet Format
/// </summary>
internal sealed class BulletFormat
{
	public bool pn;				// is numbering enabled
	public int pnlevel;			// list level starts with 1 since 0 reserved for heading
	public PnNumberingStyle pnnumbering = PnNumberingStyle.pndec; // {"pndec","pncard","pnordnc","pnordnt","pnlettrlc","pnlettrlcrm","pnlcrm","pnucrm"}
	public int pnindent;			// list indentation level
	public int pnstart = 1;		// number start value, default 1 (word 97 doesn't like 0)
	public readonly CharFormat m_pn_chp;
	public string pntext = "";	// bullet character if any, 
	public string pntxta = "";	// word 95: text to be appended to left of digit
	public string pntxtb = "";	// word 95: text to be appended to right of digit

	public BulletFormat()
	{
		m_pn_chp = new CharFormat();
		// A size of 0 marks the bullet font size as not set; Reset restores it to 0 after
		// CharFormat.Reset puts back 20.
		m_pn_chp.fontSizeH = 0;			// unspecified
	}

	public void Reset()
	{
		pn		 = false;
		pnlevel    = 0;
		pnnumbering= PnNumberingStyle.pndec;
		pnindent   = 0;
		pnstart    = 1; // number start value, default 1 (word 97 doesn't like 0)
		// pntext is left as it is; only the two Word 95 text parts are cleared.
		pntxta = "";
		pntxtb = "";
		m_pn_chp.Reset();
		m_pn_chp.fontSizeH	 = 0;	// unspecified
	}

	public void CopyTo(BulletFormat target)
	{
		target.pn			= this.pn;
		target.pnlevel    	= this.pnlevel;
		target.pnnumbering	= this.pnnumbering;
		target.pnindent   	= this.pnindent;
		target.pnstart    	= this.pnstart;
		target.pntext		= this.pntext;
		target.pntxta		= this.pntxta;
		target.pntxtb		= this.pntxtb;
		this.m_pn_chp.CopyTo(target.m_pn_chp);
	}

	public void SetPnNumbering(string str)
	{
		// Enum.Parse is case-sensitive here, and a name that is not in PnNumberingStyle throws.
		pnnumbering = (PnNumberingStyle)Enum.Parse(typeof(PnNumberingStyle),str);
	}

	public string GetPnNumberingString()
	{
		return pnnumbering.ToString();
	}
}
}

namespace DataDynamics.EvviRio {
	internal class DOP : ICloneable {
		/// <summary>
		/// Page measures are in twips: the default tab is 720 (half an inch) and the page is 12240
		/// by 15480.
		/// </summary>
		public int defaultTabWidth=720;
		public int dxLeft;
		public int dxRight;
		public int dxPage=12240;
		public int dyBottom;
		public int dyPage=15480;
		public int dyTop;
		public bool bShowHiddenText;
		public bool bWidowCtrl;
		public int pgnStart;

		#region ICloneable Members

		public object Clone() 
		{
			return base.MemberwiseClone();
		}

		#endregion
	}
}
