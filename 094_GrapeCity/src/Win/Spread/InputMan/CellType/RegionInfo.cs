/*
 * Holds one region's code, name and kana as strings. They are set either directly through the
 * constructor or by reading same-named properties from any object through reflection. ToString
 * joins the three values with commas and passes the result to AddressInfo.TrimCommas.
 */
using System.Reflection;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    #region Class
    /// <summary>
    /// 地域情報クラス
    /// </summary>
    internal sealed class RegionInfo
    {
        /// <summary>
        /// These fields are internal, so other code in the assembly can write them. They stay null
        /// after the parameterless constructor runs.
        /// </summary>
        internal string _code;
        internal string _name;
        internal string _kana;

        /// <summary>
        /// 地域
        /// </summary>
        public RegionInfo()
        {
        }

        /// <summary>
        /// 地域
        /// </summary>
        /// <param name="code">コード</param>
        /// <param name="name">地域名</param>
        /// <param name="kana">カナ</param>
        public RegionInfo(string code, string name, string kana)
        {
            this._code = code;
            this._name = name;
            this._kana = kana;
        }

        /// <summary>
        /// 地域情報（コード）
        /// </summary>
        public string Code
        {
            get { return this._code; }
        }

        /// <summary>
        /// 地域情報（地域名）
        /// </summary>
        public string Name
        {
            get { return this._name; }
        }

        /// <summary>
        /// 地域情報（カナ）
        /// </summary>
        public string Kana
        {
            get { return this._kana; }
        }

        /// <summary>
        /// 文字列型への変換
        /// </summary>
        /// <returns>変換した文字列</returns>
        public override string ToString()
        {
            // string.Format writes a null field as empty text. For example, code "01", name "A"
            // and a null kana give "01,A," before trimming.
            return AddressInfo.TrimCommas(string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0},{1},{2}", this._code, this._name, this._kana));
        }

        /// <summary>
        /// 検索結果からの変換
        /// </summary>
        /// <param name="source">コード・地域名・カナを持つオブジェクト</param>
        internal RegionInfo(object source)
        {
            // GetProperties returns only public properties, matched here by exact name. Other
            // properties are ignored, and a missing one leaves its field null.
            foreach (PropertyInfo propertyInfo in source.GetType().GetProperties())
            {
                switch (propertyInfo.Name)
                {
                    case "Code":
                        // The cast throws InvalidCastException if the property holds a non-null
                        // value that is not a string.
                        this._code = (string)propertyInfo.GetValue(source, null);
                        break;
                    case "Name":
                        this._name = (string)propertyInfo.GetValue(source, null);
                        break;
                    case "Kana":
                        this._kana = (string)propertyInfo.GetValue(source, null);
                        break;
                }
            }
        }
    }
    #endregion

}
