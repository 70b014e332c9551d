namespace GrapeCity.Win.Text
{
    /// <summary>
    /// 规定使用到的字符编码。
    /// </summary>
    internal class CharacterEncoding
    {
        /// <summary>
        /// 全角空格
        /// </summary>
        public const char DBCS_SPACE = (char)0x3000;

        /// <summary>
        /// 半角空格
        /// </summary>
        public const char SBCS_SPACE = (char)0x0020;
        /// <summary>
        /// 反斜线
        /// </summary>
        public const char SBCS_BACKSLASH = (char)0x005C;
        /// <summary>
        /// 脱字符
        /// </summary>
        public const char SBCS_CARET = (char)0x005E;

        public const char HORIZONTALTAB = (char)0x0009;
        public const char NEWLINE = (char)0x000a;
        public const char CARRIAGERETURN = (char)0x000d;
    }
}
