/*
 * Property bag whose names match the 健保組合マスタ columns used by KenpoUnionMstController: CustomerId,
 * 健保組合コード, 健保組合名称, 健保組合SEQ and 削除フラグ. Each property is tagged with the snake_case key that
 * Newtonsoft reads and writes. Keys are matched by name, so the property order, such as delete_id
 * ahead of delete_dt, has no effect on JSON.
 */
namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.@base
{
    using Newtonsoft.Json;
    using System;

    public class KenpoUnionMstBaseModel
    {
        [JsonProperty("customer_id")]
        public string CustomerId { get; set; }
        /// <summary>
        /// 健保組合SEQ is an int and reads as 0 when its key is missing.
        /// </summary>
        [JsonProperty("kenpo_union_seq")]
        public int 健保組合SEQ { get; set; }
        /// <summary>
        /// 健保組合コード is a string here, while KenpoUnionMstController sorts that column by CAST to
        /// INT.
        /// </summary>
        [JsonProperty("kenpo_union_code")]
        public string 健保組合コード { get; set; }
        [JsonProperty("kenpo_union_name")]
        public string 健保組合名称 { get; set; }
        [JsonProperty("insurer_id")]
        public string 保険者区分 { get; set; }
        [JsonProperty("insurer_no")]
        public string 保険者番号 { get; set; }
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
        [JsonProperty("kenpo_union_kaigo_method")]
        public string 健組介護保険料調整方法 { get; set; }
        [JsonProperty("kenpo_union_adjust_method")]
        public string 健組調整保険料調整方法 { get; set; }
        /// <summary>
        /// Each of the ten 健組固有項目 slots has the same two-digit suffix as its key, from 01 with
        /// kenpo_union_item_01 through 10. Adding a slot means keeping both in step.
        /// </summary>
        [JsonProperty("kenpo_union_item_01")]
        public string 健組固有項目01 { get; set; }
        [JsonProperty("kenpo_union_item_02")]
        public string 健組固有項目02 { get; set; }
        [JsonProperty("kenpo_union_item_03")]
        public string 健組固有項目03 { get; set; }
        [JsonProperty("kenpo_union_item_04")]
        public string 健組固有項目04 { get; set; }
        [JsonProperty("kenpo_union_item_05")]
        public string 健組固有項目05 { get; set; }
        [JsonProperty("kenpo_union_item_06")]
        public string 健組固有項目06 { get; set; }
        [JsonProperty("kenpo_union_item_07")]
        public string 健組固有項目07 { get; set; }
        [JsonProperty("kenpo_union_item_08")]
        public string 健組固有項目08 { get; set; }
        [JsonProperty("kenpo_union_item_09")]
        public string 健組固有項目09 { get; set; }
        [JsonProperty("kenpo_union_item_10")]
        public string 健組固有項目10 { get; set; }
        [JsonProperty("memo")]
        public string メモ { get; set; }
        [JsonProperty("delete_flg")]
        public string 削除フラグ { get; set; }
        [JsonProperty("delete_id")]
        public string 削除者ID { get; set; }
        /// <summary>
        /// The DateTime fields are non-nullable and hold DateTime.MinValue until set.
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
