/*
 * Plain property bag named after 取引銀行 columns, with no JSON attributes and no logic.
 */
namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.@base
{
    using System;

    public class TransBankMstBaseModel
    {
        public string CustomerId { get; set; }
        public int 事業所SEQ { get; set; }
        public int 取引銀行SEQ { get; set; }
        public string 取引銀行コード { get; set; }
        public string 全銀コード { get; set; }
        public string 全銀支店コード { get; set; }
        public string 預金種別 { get; set; }
        public string 口座番号 { get; set; }
        public string 口座名義 { get; set; }
        public string 口座名義カナ { get; set; }
        public string FB会社コード { get; set; }
        public string FBレコード区切 { get; set; }
        public string FB最終レコード { get; set; }
        public string 削除フラグ { get; set; }
        /// <summary>
        /// The DateTime fields hold DateTime.MinValue until set.
        /// </summary>
        public DateTime 削除日時 { get; set; }
        public string 削除者ID { get; set; }
        public DateTime 作成日時 { get; set; }
        public string 作成者ID { get; set; }
        public DateTime 更新日時 { get; set; }
        public string 更新者ID { get; set; }
        /// <summary>
        /// StartID, EndID, StartNumber and EndNumber are plain ints that default to 0. Nothing in
        /// this type ties a start to its end or checks their order.
        /// </summary>
        public int StartID { get; set; }
        public int EndID { get; set; }
        public int StartNumber { get; set; }
        public int EndNumber { get; set; }
    }
}
