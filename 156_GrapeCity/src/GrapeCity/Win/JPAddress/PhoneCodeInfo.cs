namespace GrapeCity.Win.JPAddress
{
    /// <summary>
    /// 市外局番の情報を表します。
    /// </summary>
    public class PhoneCodeInfo
    {
        // 局番
        private string _phoneCode;
        // 都道府県
        private string _prefecture;
        // 市区町村
        private string _city;
        // 備考
        private string _remark;

        /// <summary>
        /// PhoneCodeInfo クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="phoneCode">局番。</param>
        /// <param name="prefecture">都道府県。</param>
        /// <param name="city">市区町村。</param>
        /// <param name="remark">備考。</param>
        public PhoneCodeInfo(
            string phoneCode, 
            string prefecture, 
            string city, 
            string remark)
        {
            // Values are stored as given; no check is made, so any of them may be null.
            _phoneCode = phoneCode;
            _prefecture = prefecture;
            _city = city;
            _remark = remark;
        }

        /// <summary>
        /// 局番を取得します。
        /// </summary>
        public string PhoneCode
        {
            get { return _phoneCode; }
        }

        /// <summary>
        /// 都道府県を取得します。
        /// </summary>
        public string Prefecture
        {
            get { return _prefecture; }
        }

        /// <summary>
        /// 市区町村を取得します。
        /// </summary>
        public string City
        {
            get { return _city; }
        }

        /// <summary>
        /// 備考を取得します。
        /// </summary>
        public string Remark
        {
            get { return _remark; }
        }

        /// <summary>
        /// このインスタンスを表す文字列を返します。
        /// </summary>
        /// <returns>このインスタンスを表す文字列。</returns>
        public override string ToString()
        {
            // The four fields are joined with commas before empty ones are trimmed, so a comma inside any field
            // would add a column to the joined text.
            return GrapeCity.Win.Spread.InputMan.CellType.AddressInfo.TrimCommas(
                string.Format(
                    "{0},{1},{2},{3}",
                    _phoneCode,
                    _prefecture,
                    _city,
                    _remark
                ));
        }
    }
}
