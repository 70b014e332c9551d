/*
 * Holds a paragraph's numbering or bullet settings plus a character format for the number text.
 * Reset returns most fields to their starting values. CopyTo copies every field into another
 * instance, writing into its character format in place.
 */
namespace DataDynamics.EvviRio
{
	// Bullet paragraphs format
	internal sealed class BulletFormat
	{
		public bool pn;
		public int pnlevel;
		public PnNumberingStyle pnnumbering = PnNumberingStyle.pndec;
		public int pnindent;
		public int pnstart = 1;
		public string pntext="";
		public string pntxta="";
		public string pntxtb="";

		/// <summary>
		/// The reference is readonly and created once, so Reset and CopyTo change this object in
		/// place instead of replacing it. Its font size starts at 0 rather than CharFormat's
		/// default of 20.
		/// </summary>
		public readonly CharFormat m_pn_chp;

		public BulletFormat()
		{
			m_pn_chp = new CharFormat();
			m_pn_chp.fontSizeH = 0;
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
			target.pn = pn;
			target.pnlevel = pnlevel;
			target.pnnumbering = pnnumbering;
			target.pnindent = pnindent;
			target.pnstart = pnstart;
			target.pntext = pntext;
			target.pntxta = pntxta;
			target.pntxtb = pntxtb;

			this.m_pn_chp.CopyTo(target.m_pn_chp);
		}

		public void SetPnNumbering(string str)
		{
			// Enum.Parse matches a member name case-sensitively, so "pndec" selects pndec. A
			// string that matches no member throws.
			pnnumbering = (PnNumberingStyle) System.Enum.Parse(typeof(PnNumberingStyle), str);
		}

		public string GetPnNumberingString()
		{
			return pnnumbering.ToString();
		}	
	}
}
