/*
 * Holds document-wide settings such as hidden-text display, widow control, default tab width, page
 * size and margins; Clone uses MemberwiseClone, a full copy here since every field is a value
 * type.
 */
using System;

namespace GrapeCity.QuaveRen.Win.EvviRio
{
    internal class DOP : ICloneable
    {
        #region Fields

        public bool bShowHiddenText;
        public bool bWidowCtrl;
        public int defaultTabWidth = 720;
        public int dxLeft;
        public int dxPage = 12240;
        public int dxRight;
        public int dyBottom;
        public int dyPage = 15480;
        public int dyTop;
        public int pgnStart;

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion
    }
}
