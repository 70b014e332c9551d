/*
 * Paragraph formatting: indents, spacing, alignment, line spacing, tab stops, numbering and
 * default character formatting. Reset returns the object to zeroed defaults and CopyTo copies it
 * into another instance. FindTabStop uses the parallel dxTab and tabDesc lists to locate the next
 * tab stop after a horizontal position.
 */
using GrapeCity.QuaveRen.Win.EvviRio;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Win.Internal
{
    internal sealed class ParagraphProperties
    {
        #region Fields (20)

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
        /// Tab positions; FindTabStop reads tabDesc at the same index for each entry's kind and
        /// returns the first entry, in list order, that lies past x.
        /// </summary>
        public List<int> dxTab;
        public int dyaAfter;
        public int dyaBefore;
        public byte jc;
        public int keeptogether;
        public int language;
        public LineSpacing lineSpacing;

        public readonly CharacterProperties m_chp;
        public bool nowordbreak;

        public bool nowordwrap;
        public bool overflowpunc;
        public int parfontAlignment;

        public bool righttoleft;
        public int styleIndex;

        public ParagraphNumbering m_bulletFormat;

        public List<byte> tabDesc;
        #endregion Fields

        #region Methods (4)

        // Public Instance Methods (4) 

        public ParagraphProperties()
        {
            // These three objects are created once and then reused, because Reset and CopyTo only
            // change their contents.
            m_chp = new CharacterProperties();
            m_bulletFormat = new ParagraphNumbering();
            lineSpacing = new LineSpacing();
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
            // Null means no tab stops, and FindTabStop treats it like an empty list.
            dxTab = null;
            tabDesc = null;
        }

        public void CopyTo(ParagraphProperties target)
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
            // Line spacing values go into the target's own LineSpacing object instead of sharing
            // the reference.
            target.lineSpacing.dyaLine = lineSpacing.dyaLine;
            target.lineSpacing.fMultLinespace = lineSpacing.fMultLinespace;
            target.righttoleft = righttoleft;
            target.nowordbreak = nowordbreak;
            target.nowordwrap = nowordwrap;
            target.overflowpunc = overflowpunc;

            m_chp.CopyTo(target.m_chp);

            // New lists are built so that later edits to either paragraph's tabs do not reach the
            // other; null stays null.
            target.dxTab = dxTab == null ? null : new List<int>(dxTab);
            target.tabDesc = tabDesc == null ? null : new List<byte>(tabDesc);
        }

        public bool FindTabStop(float x, int leftMargin, out float tabPos, out byte tabType)
        {
            // x is multiplied by 1440 and truncated to compare against leftMargin and dxTab, and
            // positions are returned divided by 1440.
            int xtw = (int)(x * 1440.0f);
            float lmtw = leftMargin / 1440.0f;
            tabPos = 0;
            tabType = TABKIND_LEFT;
            if (dxTab == null || dxTab.Count == 0)
            {
                if (xtw < leftMargin)
                {
                    tabPos = lmtw;
                    return true;
                }
                return false;
            }

            // A position left of the margin tabs to the margin itself with the left kind, whether
            // or not tab stops exist; for x 0.5 and leftMargin 1440, xtw is 720 and tabPos becomes
            // 1.0.
            if (xtw < leftMargin)
            {
                tabPos = lmtw;
                return true;
            }

            for (int i = 0; i < dxTab.Count; i++)
            {
                // Bar tabs never stop the position. With leftMargin 1440, dxTab 720 and 2160 of
                // kinds left and center, and x 1.2 (xtw 1728), the first stop is not past x and
                // the second gives tabPos 1.5 and tabType 1.
                if (tabDesc[i] == TABKIND_BAR)
                    continue;
                if (dxTab[i] > xtw)
                {
                    tabPos = dxTab[i] / 1440.0f;
                    tabType = tabDesc[i];
                    return true;
                }
            }
            return false;
        }

        #endregion Methods
    }
}
