/*
 * Carries one run's character formatting: style flags, colour and font indexes, size, script
 * position, link index and optional picture and table references. Reset restores the initializer
 * defaults, CopyTo writes every field into another instance, Clone builds a fresh instance through
 * CopyTo, and Compare tests the formatting fields for equality.
 */
using GrapeCity.QuaveRen.Win.EvviRio;
using System;

namespace GrapeCity.QuaveRen.Win.Internal
{
    /// <summary>
    /// 字符（块）格式化类
    /// </summary>
    internal sealed class CharacterProperties : ICloneable
    {
        #region Fields (14)
        // Public Instance Fields (14) 

        public short backColor;
        public bool bBold;
        public bool bCaps;
        public bool bHidden;
        public bool bItalic;
        public bool bProtect;
        public bool bRMarkDel;
        public bool bStrike;
        /// <summary>
        /// 20 is both the initial and the Reset value, and ParagraphNumbering sets it to 0 for its
        /// own instance.
        /// </summary>
        public short fontSizeH = 20;
        public short fSpec;
        /// <summary>
        /// -1 is both the initial and the Reset value of this index.
        /// </summary>
        public short hrefIndex = -1;
        public short iFontIndex;
        public PictureInfo pict;
        public short supersubscript;
        public ReportTable table;
        public short textColor;
        public short underlineStyle;
        public int vPosition;

        #endregion Fields

        #region Methods (4)

        // Public Instance Methods (4) 

        public void Reset()
        {
            // Sets each of the eighteen fields to its initializer value, so a reset instance
            // matches a new one field for field, and pict and table drop back to null.
            bBold = false;
            bItalic = false;
            bCaps = false;
            textColor = 0;
            backColor = 0;
            bHidden = false;
            bRMarkDel = false;
            bProtect = false;
            bStrike = false;
            supersubscript = 0;
            vPosition = 0;
            underlineStyle = 0;
            fontSizeH = 20;
            iFontIndex = 0;
            fSpec = 0;
            pict = null;
            table = null;
            hrefIndex = -1;
        }

        public void CopyTo(CharacterProperties target)
        {
            // Overwrites every field of target, which must not be null; target keeps its identity,
            // so any holder of that object sees the new values.
            target.bBold = bBold;
            target.bItalic = bItalic;
            target.bCaps = bCaps;
            target.textColor = textColor;
            target.backColor = backColor;
            target.bHidden = bHidden;
            target.bRMarkDel = bRMarkDel;
            target.bProtect = bProtect;
            target.bStrike = bStrike;
            target.supersubscript = supersubscript;
            target.vPosition = vPosition;
            target.underlineStyle = underlineStyle;
            target.fontSizeH = fontSizeH;
            target.iFontIndex = iFontIndex;
            target.hrefIndex = hrefIndex;
            target.fSpec = fSpec;
            // pict and table are copied by reference, so a Clone shares the source's objects.
            target.pict = pict;
            target.table = table;
        }

        public int Compare(CharacterProperties target)
        {
            // Returns 0 only when all sixteen value fields match and -1 at the first difference,
            // never 1, so it is an equality test rather than an ordering; pict and table are not
            // compared, so runs that differ only there compare equal.
            if (target.bBold != bBold) return -1;
            if (target.bItalic != bItalic) return -1;
            if (target.bCaps != bCaps) return -1;
            if (target.textColor != textColor) return -1;
            if (target.backColor != backColor) return -1;
            if (target.bHidden != bHidden) return -1;
            if (target.bRMarkDel != bRMarkDel) return -1;
            if (target.bProtect != bProtect) return -1;
            if (target.bStrike != bStrike) return -1;
            if (target.supersubscript != supersubscript) return -1;
            if (target.vPosition != vPosition) return -1;
            if (target.underlineStyle != underlineStyle) return -1;
            if (target.fontSizeH != fontSizeH) return -1;
            if (target.iFontIndex != iFontIndex) return -1;
            if (target.fSpec != fSpec) return -1;
            if (target.hrefIndex != hrefIndex) return -1;
            return 0;
        }

        public object Clone()
        {
            CharacterProperties chp = new CharacterProperties();
            CopyTo(chp);
            return chp;
        }

        #endregion Methods
    }
}
