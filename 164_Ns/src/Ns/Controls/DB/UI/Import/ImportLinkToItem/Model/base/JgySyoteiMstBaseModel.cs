/*
 * Property bag whose names match the 事業所所定労働マスタ columns that JgySyoteiMstController reads. Each
 * JsonProperty gives the key Newtonsoft uses to read and write that property.
 */
namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.@base
{
    using Newtonsoft.Json;

    public class JgySyoteiMstBaseModel
    {
        [JsonProperty("customer_id")]
        public string CustomerId { get; set; }
        [JsonProperty("jgy_seq")]
        public int 事業所SEQ { get; set; }
        [JsonProperty("syotei_work_seq")]
        public int 所定労働SEQ { get; set; }
        [JsonProperty("syotei_work_code")]
        public string 所定労働コード { get; set; }
        [JsonProperty("syotei_work_name")]
        public string 所定労働名称 { get; set; }
        /// <summary>
        /// 所定労働起算月度 and 所定労働起算日付 are stored as strings, so no numeric range is checked here.
        /// </summary>
        [JsonProperty("regular_work_start_month")]
        public string 所定労働起算月度 { get; set; }
        [JsonProperty("regular_work_start_day")]
        public string 所定労働起算日付 { get; set; }
        [JsonProperty("legal_holiday_week")]
        public string 法定休日曜日 { get; set; }
        [JsonProperty("regular_holiday_week")]
        public string 所定休日曜日 { get; set; }
        /// <summary>
        /// 年間休日数 and 一日所定時間 are int, so an absent key leaves 0 rather than null.
        /// </summary>
        [JsonProperty("year_holiday_cnt")]
        public int 年間休日数 { get; set; }
        [JsonProperty("regular_hour_one")]
        public int 一日所定時間 { get; set; }
        [JsonProperty("delete_flg")]
        public string 削除フラグ { get; set; }
        /// <summary>
        /// The DateTime properties hold DateTime.MinValue until set.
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
