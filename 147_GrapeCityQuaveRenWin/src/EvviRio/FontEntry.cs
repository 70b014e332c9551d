/*
 * One font table entry: id, face name, character set, family and pitch; Clone uses
 * MemberwiseClone, so the copy shares the immutable face-name string.
 */
using System;
using System.Drawing.Text;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;

namespace GrapeCity.QuaveRen.Win.EvviRio
{
    internal sealed class FontEntry : ICloneable
    {
        #region Fields

        internal int charSet = 0;
        internal int fontfamily = 0;
        internal string m_faceName;
        internal int m_id;
        internal int pitch = 0;

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion
    }
}
