/*
 * Holds a paragraph's formatting: indents, spacing before and after, justification, line spacing,
 * wrapping flags, tab stops, a bullet format and a default character format. Reset restores
 * defaults and CopyTo copies into another instance. FindTabStop works internally in units of 1440
 * per inch, converting its inch input and its inch result.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Win.EvviRio
{
    internal sealed class ParaFormat
    {
        #region Fields

        /// <summary>
        /// TABKIND values are the tab kinds stored in tabDesc and TABLEAD values are leader styles;
        /// FindTabStop never returns a TABKIND_BAR stop.
        /// </summary>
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
        /// Parallel to tabDesc: tabDesc[i] is the kind of the stop at dxTab[i], so tabDesc needs at
        /// least as many entries. FindTabStop returns the first larger position in list order, so
        /// positions must ascend for it to find the nearest stop.
        /// </summary>
        public List<int> dxTab;
        public int dyaAfter;
        public int dyaBefore;
        public byte jc;
        public int keeptogether;
        public int language;
        public LineSpace lineSpacing;
        /// <summary>
        /// Readonly; CopyTo copies into the target's existing instance.
        /// </summary>
        public readonly CharFormat m_chp;
        public bool nowordbreak;
        public bool nowordwrap;
        public bool overflowpunc;
        public int parfontAlignment;
        public bool righttoleft;
        public int styleIndex;
        public BulletFormat m_bulletFormat;
        public List<byte> tabDesc;

        #endregion

        public ParaFormat()
        {
            m_chp = new CharFormat();
            m_bulletFormat = new BulletFormat();
            lineSpacing = new LineSpace();
        }

        #region Methods

        public void Reset()
        {
            styleIndex = 0;
            keeptogether = 0;
            dxaLeft = 0;
            dxaRight = 0;
            dxaFirst = 0;
            jc = (byte) 0;
            dyaBefore = 0;
            dyaAfter = 0;
            autospacealpha = 0;
            autospacenum = 0;
            parfontAlignment = 0;
            lineSpacing.fMultLinespace = false;
            lineSpacing.dyaLine = 0;
            nowordbreak = false;
            this.nowordwrap = false;
            this.overflowpunc = false;
            this.righttoleft = false;
            m_bulletFormat.Reset();
            m_chp.Reset();

            // Null means no tab stops; FindTabStop treats null and empty lists alike.
            dxTab = null;
            tabDesc = null;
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
            target.lineSpacing.dyaLine = lineSpacing.dyaLine;
            target.lineSpacing.fMultLinespace = lineSpacing.fMultLinespace;
            target.righttoleft = righttoleft;
            target.nowordbreak = this.nowordbreak;
            target.nowordwrap = this.nowordwrap;
            target.overflowpunc = this.overflowpunc;
            this.m_chp.CopyTo(target.m_chp);
            // Fresh lists keep later tab edits on one format from reaching the other.
            target.dxTab = this.dxTab == null ? null : new List<int>(this.dxTab);
            target.tabDesc = this.tabDesc == null ? null : new List<byte>(this.tabDesc);
        }

        /// <summary>
        /// Scales x by 1440 and truncates, so x = 1.5 gives 2160. A position left of the margin
        /// snaps to the margin. Otherwise, with stops at 1800 (left) and 2880 (right) and a margin
        /// of 0, the result is 2.0 inches with the right kind. When no stop lies beyond x it
        /// returns false, leaving 0 and the left kind.
        /// </summary>
        public bool FindTabStop(float x, int leftMargin, out float tabPos, out byte tabType)
        {
            int xx = (int) (x*1440);
            float lm = leftMargin/1440.0f;

            tabPos = 0f;
            tabType = TABKIND_LEFT;
            if ((dxTab == null) || (dxTab.Count == 0))
            {
                if (xx < leftMargin)
                {
                    tabPos = lm;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            if (xx < leftMargin)
            {
                tabPos = lm;
                return true;
            }

            for (int i = 0; i < dxTab.Count; i++)
            {
                // A stop exactly at x does not count; it must lie strictly to the right.
                if ((tabDesc[i] != TABKIND_BAR) && dxTab[i] > xx)
                {
                    tabPos = dxTab[i]/1440.0f;
                    tabType = tabDesc[i];
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
