/*
 * Holds one run's character formatting: style flags, colors, font index, size, vertical position,
 * a link index and optional picture or table references. Reset restores defaults, CopyTo transfers
 * the scalar fields, Compare reports whether those scalar fields all match, and Clone builds a new
 * instance through CopyTo.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using DataDynamics.EvviRio;

namespace GrapeCity.QuaveRen.Win.EvviRio
{
    internal sealed class CharFormat : ICloneable
    {
        #region Fields

        /// <summary>
        /// Default 20, restored by Reset; BulletFormat sets its own copy to 0.
        /// </summary>
        public short fontSizeH = 20;
        /// <summary>
        /// -1 is the value held by new and reset instances.
        /// </summary>
        public short hrefIndex = -1;

        #endregion

        #region Methods

        public void Reset()
        {
            this.bBold = false;
            this.bItalic = false;
            this.bCaps = false;
            this.textColor = 0;
            this.backColor = 0;
            this.bHidden = false; // default to displayed;
            this.bRMarkDel = false;
            this.bProtect = false;
            this.bStrike = false;
            this.supersubscript = 0;
            this.vPosition = 0;
            this.underlineStyle = 0;
            this.fontSizeH = 20;
            this.iFontIndex = 0;
            this.fSpec = 0;
            this.pict = null;
            this.table = null;
            hrefIndex = -1;
        }

        public void CopyTo(CharFormat target)
        {
            target.bBold = this.bBold;
            target.bItalic = this.bItalic;
            target.bCaps = this.bCaps;
            target.textColor = this.textColor;
            target.backColor = this.backColor;
            target.bHidden = this.bHidden;
            target.bRMarkDel = this.bRMarkDel;
            target.bProtect = this.bProtect;
            target.bStrike = this.bStrike;

            target.supersubscript = this.supersubscript;
            target.vPosition = this.vPosition;
            target.underlineStyle = this.underlineStyle;
            target.fontSizeH = this.fontSizeH;
            target.iFontIndex = this.iFontIndex;
            target.hrefIndex = this.hrefIndex;

            target.fSpec = this.fSpec;

            // pict and table are only ever cleared here: when the source holds a picture or table,
            // the target keeps whatever reference it already had.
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
        /// Returns 0 when every compared field matches and -1 at the first difference, so it works
        /// as an equality test, not an ordering; pict and table are not compared.
        /// </summary>
        public int Compare(CharFormat target)
        {
            if (target.bBold != this.bBold)
                return -1;
            if (target.bItalic != this.bItalic)
                return -1;
            if (target.bCaps != this.bCaps)
                return -1;
            if (target.textColor != this.textColor)
                return -1;
            if (target.backColor != this.backColor)
                return -1;
            if (target.bHidden != this.bHidden)
                return -1;
            if (target.bRMarkDel != this.bRMarkDel)
                return -1;
            if (target.bProtect != this.bProtect)
                return -1;
            if (target.bStrike != this.bStrike)
                return -1;

            if (target.supersubscript != this.supersubscript)
                return -1;
            if (target.vPosition != this.vPosition)
                return -1;
            if (target.underlineStyle != this.underlineStyle)
                return -1;
            if (target.fontSizeH != this.fontSizeH)
                return -1;
            if (target.iFontIndex != this.iFontIndex)
                return -1;
            if (target.fSpec != this.fSpec)
                return -1;
            if (target.hrefIndex != this.hrefIndex)
                return -1;

            return 0;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// A new instance starts with null pict and table and CopyTo only ever clears them, so the
        /// clone never carries a picture or table.
        /// </summary>
        public object Clone()
        {
            CharFormat chp = new CharFormat();
            this.CopyTo(chp);
            return chp;
        }

        #endregion


        public bool bBold;
        public bool bItalic;
        public bool bCaps;
        public short textColor;
        public short backColor;
        public bool bHidden;
        public bool bRMarkDel;
        public bool bProtect;
        public bool bStrike;
        public short supersubscript;
        public int vPosition;
        public short underlineStyle;
        public short fSpec;
        public WPPicture pict;
        public WPTable table;
        public short iFontIndex;
    }
}
