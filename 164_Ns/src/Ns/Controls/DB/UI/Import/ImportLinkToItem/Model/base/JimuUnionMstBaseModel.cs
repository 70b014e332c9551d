/*
 * Plain property bag named after the 事務組合マスタ columns; JimuUnionMstController reads the 事務組合コード and
 * 事務組合名称 columns of the same names. Unlike the neighbouring models it has no JsonProperty
 * attributes, so Newtonsoft would use the C# names as keys.
 */
namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.@base
{
    using System;

    public class JimuUnionMstBaseModel
    {
        public string CustomerId { get; set; }
        public int 事務組合SEQ { get; set; }
        public string 事務組合コード { get; set; }
        public string 事務組合名称 { get; set; }
        public string 郵便番号 { get; set; }
        public string 都道府県コード { get; set; }
        public string 住所1 { get; set; }
        public string 住所2 { get; set; }
        public string 住所3 { get; set; }
        public string 電話番号 { get; set; }
        public string FAX番号 { get; set; }
        public string 代表者職名 { get; set; }
        public string 代表者氏名 { get; set; }
        public string 担当者氏名 { get; set; }
        public string 法人番号登録有無 { get; set; }
        public string 法人番号 { get; set; }
        public string 登録番号 { get; set; }
        public string 予備欄01 { get; set; }
        public string 予備欄02 { get; set; }
        public string 予備欄03 { get; set; }
        /// <summary>
        /// The six 振込 and 振替 period fields are strings, so their contents are not checked here.
        /// </summary>
        public string 振込第１期 { get; set; }
        public string 振込第２期 { get; set; }
        public string 振込第３期 { get; set; }
        public string 振替第１期 { get; set; }
        public string 振替第２期 { get; set; }
        public string 振替第３期 { get; set; }
        /// <summary>
        /// 口座振替選択行番号 and 口座振替並び順 are int and start at 0 when unset; the DateTime fields start at
        /// DateTime.MinValue.
        /// </summary>
        public int 口座振替選択行番号 { get; set; }
        public int 口座振替並び順 { get; set; }
        public string 削除フラグ { get; set; }
        public DateTime 削除日時 { get; set; }
        public string 削除者ID { get; set; }
        public DateTime 作成日時 { get; set; }
        public string 作成者ID { get; set; }
        public DateTime 更新日時 { get; set; }
        public string 更新者ID { get; set; }
    }
}
