/*
 * Holds one 事業所権限 row, addressed by CustomerId, UserId and 事業所SEQ, with its update time and
 * updater. Newtonsoft.Json maps each property to a snake_case name. The controllers fill these
 * objects from DataRows and read them to build SQL parameters.
 */
using Newtonsoft.Json;

namespace Galvetix.Controls.DB.UI.GrantJgy.Model.@base
{
    public class JgyAuthorityBaseModel
    {
        #region Jsonプロパティ
        /// <summary>
        /// 施設ID
        /// </summary>
        [JsonProperty("customer_id")]
        public string CustomerId { get; set; }
        /// <summary>
        /// 名前パスワードID
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; set; }
        /// <summary>
        /// 事業所SEQ
        /// </summary>
        [JsonProperty("jgy_seq")]
        public int 事業所SEQ { get; set; }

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
        public JgyAuthorityBaseModel()
        {
        }
        #endregion
    }
}
