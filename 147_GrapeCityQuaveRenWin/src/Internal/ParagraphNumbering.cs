/*
 * Paragraph numbering settings: an on flag, level, indent, style, start number, text pieces and
 * the character formatting used for the number. Reset and CopyTo follow the pattern of
 * CharacterProperties, and the style enum converts to and from its name through SetPnNumbering and
 * GetPnNumberingString.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Win.EvviRio;

namespace GrapeCity.QuaveRen.Win.Internal
{
    internal sealed class ParagraphNumbering
    {
        #region Fields (12)

        public bool pn;
        public int pnlevel;
        public int pnindent;
        /// <summary>
        /// Readonly, so Reset and CopyTo change this object's contents rather than replacing it.
        /// </summary>
        public readonly CharacterProperties m_pn_chp;
        public PnNumberingStyle pnnumbering = PnNumberingStyle.pndec;
        public int pnstart = 1;
        public string pntext = "";
        public string pntxta = "";
        public string pntxtb = "";

        #endregion Fields

        #region Methods (8)

        // Public Instance Methods (4) 

        public ParagraphNumbering()
        {
            m_pn_chp = new CharacterProperties();
            // Font size starts at 0 here instead of the CharacterProperties default of 20, and
            // Reset restores that 0 after resetting the character properties.
            m_pn_chp.fontSizeH = 0;
        }

        public void Reset()
        {
            pn = false;
            pnlevel = 0;
            pnindent = 0;
            pnnumbering = PnNumberingStyle.pndec;
            pnstart = 1;
            pntext = "";
            pntxta = "";
            pntxtb = "";

            m_pn_chp.Reset();
            m_pn_chp.fontSizeH = 0;
        }

        public void CopyTo(ParagraphNumbering target)
        {
            target.pn = pn;
            target.pnlevel = pnlevel;
            target.pnindent = pnindent;
            target.pnnumbering = pnnumbering;
            target.pnstart = pnstart;
            target.pntext = pntext;
            target.pntxta = pntxta;
            target.pntxtb = pntxtb;
            m_pn_chp.CopyTo(target.m_pn_chp);
        }

        public void SetPnNumbering(string str)
        {
            // Enum.Parse here is case-sensitive and throws ArgumentException for a name that is
            // not a PnNumberingStyle member; GetPnNumberingString produces the same names.
            this.pnnumbering = (PnNumberingStyle)Enum.Parse(typeof(PnNumberingStyle), str);
        }

        public string GetPnNumberingString()
        {
            return this.pnnumbering.ToString();
        }

        #endregion Methods
    }
}
