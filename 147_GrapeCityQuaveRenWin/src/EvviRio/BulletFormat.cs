/*
 * Holds a paragraph's numbering settings plus the character format for its number text; Reset
 * restores defaults, CopyTo copies every field into another instance, and the numbering style
 * converts to and from its enum member name.
 */
using System;
using System.Collections.Generic;
using DataDynamics.EvviRio;

namespace GrapeCity.QuaveRen.Win.EvviRio
{
    internal sealed class BulletFormat
    {
        #region Fields

        public bool pn;
        public int pnlevel;
        public PnNumberingStyle pnnumbering = PnNumberingStyle.pndec;
        public int pnindent;
        public int pnstart = 1;
        /// <summary>
        /// Readonly, so CopyTo copies into the target's own instance instead of sharing one.
        /// </summary>
        public readonly CharFormat m_pn_chp;
        public string pntext = "";
        public string pntxta = "";
        public string pntxtb = "";

        #endregion

        public BulletFormat()
        {
            m_pn_chp = new CharFormat();
            // Overrides the CharFormat default of 20; Reset repeats this after m_pn_chp.Reset,
            // which restores 20.
            m_pn_chp.fontSizeH = 0;
        }

        #region Methods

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
            m_pn_chp.CopyTo(target.m_pn_chp);
        }

        public void SetPnNumbering(string str)
        {
            // Enum.Parse is case-sensitive and throws ArgumentException for a name
            // PnNumberingStyle does not define; "pndec" yields pndec.
            pnnumbering = (PnNumberingStyle)Enum.Parse(typeof(PnNumberingStyle), str);
        }

        public string GetPnNumberingString()
        {
            return pnnumbering.ToString();
        }

        #endregion
    }
}
