/*
 * Property bag of 基金団体 fields, each tagged with the snake_case key Newtonsoft uses for it, for
 * example kkn_code for 基金団体コード. It holds no logic; values are set and read as they are.
 */
namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.@base
{
    using Newtonsoft.Json;
    using System;

    public class KikinOrgMstBaseModel
    {
        [JsonProperty("customer_id")]
        public string CustomerId { get; set; }
        /// <summary>
        /// 基金団体SEQ and 基金料率パターンSEQ are int, so a missing key leaves 0.
        /// </summary>
        [JsonProperty("kkn_org_seq")]
        public int 基金団体SEQ { get; set; }
        [JsonProperty("kkn_code")]
        public string 基金団体コード { get; set; }
        [JsonProperty("kkn_name")]
        public string 基金団体名称 { get; set; }
        [JsonProperty("kkn_no")]
        public string 基金番号 { get; set; }
        [JsonProperty("pref_code")]
        public string 都道府県コード { get; set; }
        [JsonProperty("post_no")]
        public string 郵便番号 { get; set; }
        [JsonProperty("addr1")]
        public string 住所1 { get; set; }
        [JsonProperty("addr2")]
        public string 住所2 { get; set; }
        [JsonProperty("addr3")]
        public string 住所3 { get; set; }
        [JsonProperty("tel_no")]
        public string 電話番号 { get; set; }
        [JsonProperty("fax_no")]
        public string FAX番号 { get; set; }
        /// <summary>
        /// The three 設定区分 fields are strings, and no allowed values are enforced here.
        /// </summary>
        [JsonProperty("pension_rate_set_id")]
        public string 厚年料率設定区分 { get; set; }
        [JsonProperty("age65_over_set_id")]
        public string 六五歳以上設定区分 { get; set; }
        [JsonProperty("syoyo_set_id")]
        public string 賞与設定区分 { get; set; }
        [JsonProperty("kkn_rate_pattern_seq")]
        public int 基金料率パターンSEQ { get; set; }
        /// <summary>
        /// 削除フラグ is a string here, while the controllers' SQL compares that column with 1 or '1'.
        /// </summary>
        [JsonProperty("delete_flg")]
        public string 削除フラグ { get; set; }
        [JsonProperty("delete_id")]
        public string 削除者ID { get; set; }
        /// <summary>
        /// The DateTime fields fall back to DateTime.MinValue when unset.
        /// </summary>
        [JsonProperty("delete_dt")]
        public System.DateTime 削除日時 { get; set; }
        [JsonProperty("create_id")]
        public string 作成者ID { get; set; }
        [JsonProperty("create_dt")]
        public System.DateTime 作成日時 { get; set; }
        [JsonProperty("update_id")]
        public string 更新者ID { get; set; }
        [JsonProperty("update_dt")]
        public System.DateTime 更新日時 { get; set; }
    }
}
