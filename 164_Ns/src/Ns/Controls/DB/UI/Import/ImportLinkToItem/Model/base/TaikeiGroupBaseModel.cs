/*
 * Property bag of 体系グループ fields that carries CustomerId and 事業所SEQ beside its own SEQ and code.
 * Each property is tagged with the snake_case key Newtonsoft reads and writes.
 */
namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.@base
{
    using Newtonsoft.Json;

    public class TaikeiGroupBaseModel
    {
        [JsonProperty("customer_id")]
        public string CustomerId { get; set; }
        [JsonProperty("jgy_seq")]
        public int 事業所SEQ { get; set; }
        /// <summary>
        /// 事業所SEQ and 体系グループSEQ are int and read as 0 when missing from the JSON.
        /// </summary>
        [JsonProperty("taikei_grp_seq")]
        public int 体系グループSEQ { get; set; }
        [JsonProperty("taikei_grp_code")]
        public string 体系グループコード { get; set; }
        [JsonProperty("taikei_grp_name")]
        public string 体系グループ名称 { get; set; }
        /// <summary>
        /// 締日 and 支払日 are strings, so no numeric range is checked here.
        /// </summary>
        [JsonProperty("close_day")]
        public string 締日 { get; set; }
        [JsonProperty("pay_date")]
        public string 支払日 { get; set; }
        [JsonProperty("pay_month_id")]
        public string 支払月区分 { get; set; }
        [JsonProperty("pay_holiday_id")]
        public string 支払休日区分 { get; set; }
        [JsonProperty("pay_mm_disp_id")]
        public string 月度表示 { get; set; }
        [JsonProperty("delete_flg")]
        public string 削除フラグ { get; set; }
        /// <summary>
        /// Unset DateTime fields hold DateTime.MinValue.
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
