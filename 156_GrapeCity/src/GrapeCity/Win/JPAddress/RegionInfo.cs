using System;

namespace GrapeCity.Win.JPAddress
{
    /// <summary>
    /// 地域情報を表します。
    /// </summary>
    public sealed class RegionInfo
    {
        /// <summary>
        /// Internal fields so code in this assembly can fill an instance made with the
        /// parameterless constructor.
        /// </summary>
        internal string regionCode;
        internal string regionName;
        internal string regionKana;

        /// <summary>
        /// RegionInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        public RegionInfo()
        {
        }

        /// <summary>
        /// RegionInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="code">地域コード</param>
        /// <param name="name">地域名称</param>
        /// <param name="kana">地域名称カナ</param>
        public RegionInfo(string code, string name, string kana)
        {
            regionCode = code;
            regionName = name;
            regionKana = kana;
        }

        /// <summary>
        /// 地域コードを取得します。
        /// </summary>
        public string Code
        {
            get { return regionCode; }
        }

        /// <summary>
        /// 地域名称を取得します。
        /// </summary>
        public string Name
        {
            get { return regionName; }
        }

        /// <summary>
        /// 地域名称カナを取得します。
        /// </summary>
        public string Kana
        {
            get { return regionKana; }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Fields are joined as code,name,kana and then passed through
            // AddressInfo.TrimCommas.
            return GrapeCity.Win.Spread.InputMan.CellType.AddressInfo.TrimCommas(
                string.Format(
                    "{0},{1},{2}", 
                    regionCode, 
                    regionName, 
                    regionKana));
        }

        /// <summary>
        /// RegionInfo の文字列化されたオブジェクトからデコードを行います。
        /// </summary>
        /// <param name="s">文字列化されたオブジェクト</param>
        /// <returns>デコードしたオブジェクト</returns>
        internal static RegionInfo Parse(string s)
        {
            // Null or empty input gives null rather than an exception.
            if (string.IsNullOrEmpty(s))
            {
                return null;
            }

            // Empty entries are dropped, so "01,,カナ" yields two parts and is rejected; a comma
            // inside a name yields four parts and is also rejected.
            var ss = s.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
            // Only exactly three non-empty parts make a valid record; any other count returns
            // null.
            if (ss.Length != 3)
            {
                return null;
            }

            return new RegionInfo(ss[0], ss[1], ss[2]);
        }
    }
}
