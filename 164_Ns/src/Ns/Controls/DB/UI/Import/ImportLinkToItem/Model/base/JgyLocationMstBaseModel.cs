/*
 * Carries fields named like the 事業場マスタ columns that JgyLocationMstController queries, such as
 * CustomerId, 事業所SEQ, 事業場コード, 事業場名称 and 削除フラグ. Each property has a Newtonsoft JsonProperty key, so
 * JSON is read and written under snake_case names like jgy_seq rather than the C# names. There is
 * no logic; values are only set and read.
 */
namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.@base
{
    using Newtonsoft.Json;

    public class JgyLocationMstBaseModel
    {
        [JsonProperty("customer_id")]
        public string CustomerId { get; set; }
        /// <summary>
        /// 事業所SEQ and 事業場SEQ are int, so JSON that lacks their keys leaves them at 0.
        /// </summary>
        [JsonProperty("jgy_seq")]
        public int 事業所SEQ { get; set; }
        [JsonProperty("jba_seq")]
        public int 事業場SEQ { get; set; }
        /// <summary>
        /// The key for 事業場コード is jigyoba_cd rather than a jba_ key like its neighbours, so JSON
        /// must use that exact name.
        /// </summary>
        [JsonProperty("jigyoba_cd")]
        public string 事業場コード { get; set; }
        [JsonProperty("jba_name")]
        public string 事業場名称 { get; set; }
        [JsonProperty("jba_kana")]
        public string 事業場カナ名 { get; set; }
        [JsonProperty("post_no")]
        public string 郵便番号 { get; set; }
        [JsonProperty("pref_code")]
        public string 都道府県コード { get; set; }
        [JsonProperty("addr1")]
        public string 住所1 { get; set; }
        [JsonProperty("addr2")]
        public string 住所2 { get; set; }
        [JsonProperty("addr3")]
        public string 住所3 { get; set; }
        [JsonProperty("addr_kana1")]
        public string 住所カナ1 { get; set; }
        [JsonProperty("addr_kana2")]
        public string 住所カナ2 { get; set; }
        [JsonProperty("addr_kana3")]
        public string 住所カナ3 { get; set; }
        [JsonProperty("tel_no")]
        public string 電話番号 { get; set; }
        [JsonProperty("fax_no")]
        public string FAX番号 { get; set; }
        [JsonProperty("head_name")]
        public string 代表者氏名 { get; set; }
        [JsonProperty("head_kana")]
        public string 代表者カナ氏名 { get; set; }
        [JsonProperty("head_job")]
        public string 代表者職名 { get; set; }
        [JsonProperty("delete_flg")]
        public string 削除フラグ { get; set; }
        /// <summary>
        /// The DateTime properties are not nullable and hold DateTime.MinValue while unset.
        /// </summary>
        [JsonProperty("delete_dt")]
        public System.DateTime 削除日時 { get; set; }
        [JsonProperty("delete_id")]
        public string 削除者ID { get; set; }
        [JsonProperty("create_dt")]
        public System.DateTime 作成日時 { get; set; }
        [JsonProperty("create_id")]
        public string 作成者ID { get; set; }
        [JsonProperty("update_dt")]
        public System.DateTime 更新日時 { get; set; }
        [JsonProperty("update_id")]
        public string 更新者ID { get; set; }
    }
}
