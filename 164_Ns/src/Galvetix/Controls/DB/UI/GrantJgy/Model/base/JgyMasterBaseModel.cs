using Newtonsoft.Json;

namespace Galvetix.Controls.DB.UI.GrantJgy.Model.@base
{
    /// <summary>
    /// Office master record. The JsonProperty names apply only to JSON. The controllers' SQL uses
    /// the Japanese names and CustomerId as column names, so a rename must be kept in step with the
    /// table. Some JSON names do not follow the property name: 事業形態区分 maps to business_type_id and
    /// 代表者都道府県コード maps to head_pref_code. 事業所SEQ and Zero事業所SEQ are non-nullable int, and the date
    /// fields are non-nullable DateTime. A value missing from the JSON leaves 0 or
    /// DateTime.MinValue, and an explicit JSON null makes Newtonsoft.Json throw during
    /// deserialization. 事業開始年月日 is held as a string, unlike 代表者生年月日. 削除フラグ is a string, but the
    /// queries compare it with 1 in some places and with '0' in others, and they treat NULL
    /// differently: search and GetJgyList keep rows with a NULL flag, while
    /// GetListForUserSettingMode drops them. CustomerId plus 事業所SEQ is the pair the office queries
    /// match on.
    /// </summary>
    public class JgyMasterBaseModel
    {
        #region Jsonプロパティ
        /// <summary>
        /// 施設ID
        /// </summary>
        [JsonProperty("customer_id")]
        public string CustomerId { get; set; }
        /// <summary>
        /// 事業所SEQ
        /// </summary>
        [JsonProperty("jgy_seq")]
        public int 事業所SEQ { get; set; }
        /// <summary>
        /// 事業所コード
        /// </summary>
        [JsonProperty("jgy_code")]
        public string 事業所コード { get; set; }
        /// <summary>
        /// 事業所名称
        /// </summary>
        [JsonProperty("jgy_name")]
        public string 事業所名称 { get; set; }
        /// <summary>
        /// 事業所カナ名
        /// </summary>
        [JsonProperty("jgy_kana")]
        public string 事業所カナ名 { get; set; }
        /// <summary>
        /// 事業所略称
        /// </summary>
        [JsonProperty("jgy_abbr")]
        public string 事業所略称 { get; set; }
        /// <summary>
        /// 事業所カナ略称
        /// </summary>
        [JsonProperty("jgy_abbr_kana")]
        public string 事業所カナ略称 { get; set; }
        /// <summary>
        /// 事業開始年月日
        /// </summary>
        [JsonProperty("biz_start_date")]
        public string 事業開始年月日 { get; set; }
        /// <summary>
        /// 事業形態区分ID
        /// </summary>
        [JsonProperty("business_type_id")]
        public string 事業形態区分 { get; set; }
        /// <summary>
        /// 法人番号
        /// </summary>
        [JsonProperty("corporate_number")]
        public string 法人番号 { get; set; }
        /// <summary>
        /// 郵便番号
        /// </summary>
        [JsonProperty("post_no")]
        public string 郵便番号 { get; set; }
        /// <summary>
        /// 都道府県コード
        /// </summary>
        [JsonProperty("pref_code")]
        public string 都道府県コード { get; set; }
        /// <summary>
        /// 住所1
        /// </summary>
        [JsonProperty("addr1")]
        public string 住所1 { get; set; }
        /// <summary>
        /// 住所2
        /// </summary>
        [JsonProperty("addr2")]
        public string 住所2 { get; set; }
        /// <summary>
        /// 住所3
        /// </summary>
        [JsonProperty("addr3")]
        public string 住所3 { get; set; }
        /// <summary>
        /// 住所1カナ
        /// </summary>
        [JsonProperty("addr_kana1")]
        public string 住所カナ1 { get; set; }
        /// <summary>
        /// 住所2カナ
        /// </summary>
        [JsonProperty("addr_kana2")]
        public string 住所カナ2 { get; set; }
        /// <summary>
        /// 住所3カナ
        /// </summary>
        [JsonProperty("addr_kana3")]
        public string 住所カナ3 { get; set; }
        /// <summary>
        /// 電話番号
        /// </summary>
        [JsonProperty("tel_no")]
        public string 電話番号 { get; set; }
        /// <summary>
        /// FAX番号
        /// </summary>
        [JsonProperty("fax_no")]
        public string FAX番号 { get; set; }
        /// <summary>
        /// 代表者氏名
        /// </summary>
        [JsonProperty("head_name")]
        public string 代表者氏名 { get; set; }
        /// <summary>
        /// 代表者カナ名
        /// </summary>
        [JsonProperty("head_kana")]
        public string 代表者カナ名 { get; set; }
        /// <summary>
        /// 代表者職名
        /// </summary>
        [JsonProperty("head_job")]
        public string 代表者職名 { get; set; }
        /// <summary>
        /// 代表者生年月日
        /// </summary>
        [JsonProperty("head_birthday")]
        public DateTime 代表者生年月日 { get; set; }
        /// <summary>
        /// 代表者郵便番号
        /// </summary>
        [JsonProperty("head_post_no")]
        public string 代表者郵便番号 { get; set; }
        /// <summary>
        /// 代表者都道府県コードID
        /// </summary>
        [JsonProperty("head_pref_code")]
        public string 代表者都道府県コード { get; set; }
        /// <summary>
        /// 代表者住所1
        /// </summary>
        [JsonProperty("head_addr1")]
        public string 代表者住所1 { get; set; }
        /// <summary>
        /// 代表者住所2
        /// </summary>
        [JsonProperty("head_addr2")]
        public string 代表者住所2 { get; set; }
        /// <summary>
        /// 代表者住所3
        /// </summary>
        [JsonProperty("head_addr3")]
        public string 代表者住所3 { get; set; }
        /// <summary>
        /// 代表者住所1カナ
        /// </summary>
        [JsonProperty("head_addr_kana1")]
        public string 代表者住所1カナ { get; set; }
        /// <summary>
        /// 代表者住所2カナ
        /// </summary>
        [JsonProperty("head_addr_kana2")]
        public string 代表者住所2カナ { get; set; }
        /// <summary>
        /// 代表者住所3カナ
        /// </summary>
        [JsonProperty("head_addr_kana3")]
        public string 代表者住所3カナ { get; set; }
        /// <summary>
        /// 代表者電話番号
        /// </summary>
        [JsonProperty("head_tel_no")]
        public string 代表者電話番号 { get; set; }
        /// <summary>
        /// 代表者携帯電話番号
        /// </summary>
        [JsonProperty("head_mobile_no")]
        public string 代表者携帯電話番号 { get; set; }
        /// <summary>
        /// 代表者FAX番号
        /// </summary>
        [JsonProperty("head_fax_no")]
        public string 代表者FAX番号 { get; set; }
        /// <summary>
        /// 代表者メールアドレス
        /// </summary>
        [JsonProperty("head_mail")]
        public string 代表者メールアドレス { get; set; }
        /// <summary>
        /// 処理コード
        /// </summary>
        [JsonProperty("process_code")]
        public string 処理コード { get; set; }
        /// <summary>
        /// 地区コード
        /// </summary>
        [JsonProperty("district_code")]
        public string 地区コード { get; set; }
        /// <summary>
        /// 産業分類コード
        /// </summary>
        [JsonProperty("industry_class_code")]
        public string 産業分類コード { get; set; }
        /// <summary>
        /// 決算月
        /// </summary>
        [JsonProperty("settlement_month")]
        public string 決算月 { get; set; }
        /// <summary>
        /// メモ
        /// </summary>
        [JsonProperty("memo")]
        public string メモ { get; set; }
        /// <summary>
        /// Zeroシステム連携区分
        /// </summary>
        [JsonProperty("zero_link_id")]
        public string Zeroシステム連携区分 { get; set; }
        /// <summary>
        /// Zero事業所SEQ
        /// </summary>
        [JsonProperty("zero_jgy_seq")]
        public int Zero事業所SEQ { get; set; }
        /// <summary>
        /// 削除フラグ
        /// </summary>
        [JsonProperty("delete_flg")]
        public string 削除フラグ { get; set; }
        /// <summary>
        /// 削除日時
        /// </summary>
        [JsonProperty("delete_dt")]
        public DateTime 削除日時 { get; set; }
        /// <summary>
        /// 削除者ID
        /// </summary>
        [JsonProperty("delete_id")]
        public string 削除者ID { get; set; }
        /// <summary>
        /// 作成日時
        /// </summary>
        [JsonProperty("create_dt")]
        public DateTime 作成日時 { get; set; }
        /// <summary>
        /// 作成者ID
        /// </summary>
        [JsonProperty("create_id")]
        public string 作成者ID { get; set; }
        /// <summary>
        /// 更新日時
        /// </summary>
        [JsonProperty("update_dt")]
        public DateTime 更新日時 { get; set; }
        /// <summary>
        /// 更新者ID
        /// </summary>
        [JsonProperty("update_id")]
        public string 更新者ID { get; set; }
        #endregion

        #region  コンストラクタ
        public JgyMasterBaseModel()
        {
        }
        #endregion
    }
}
