/*
 * Font table entry with an id, face name, character set, family and pitch; Clone is shallow and
 * shares the immutable face name string.
 */
namespace GrapeCity.QuaveRen.Win.Internal
{
    /// <summary>
    /// 字体信息描述表
    /// </summary>
    internal sealed class FontInfo2 : System.ICloneable
    {
        internal int charSet;
        internal int fontfamily;
        internal string m_faceName;
        internal int m_id;
        internal int pitch;

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
