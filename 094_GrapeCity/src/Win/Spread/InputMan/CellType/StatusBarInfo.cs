/*
 * Describes the status bar shown for a cell type: its text, whether it is visible, and an optional
 * font. The object is persisted two ways. Binary serialization goes through GetObjectData and the
 * protected constructor, which store the raw font field, the text and the visibility under fixed
 * keys. XML goes through Serialize, which writes only the text and the visibility. Clone gives a
 * shallow copy, so clones share the same Font instance.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

using System.Drawing;
using System.Runtime.Serialization;
using FarPoint.Win.Spread;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    #region StatusBarInfo Class

    /// <summary>
    /// StatusBarInfoの定義
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.CellTypeExpandableObjectConverter))]
    public class StatusBarInfo : ISerializable, FarPoint.Win.ISerializeSupport
    {
        #region Member Field

        private bool _visible;
        /// <summary>
        /// The Text setter turns null into an empty string, which keeps this field usable by
        /// Serialize's Equals call.
        /// </summary>
        private string _statusBarText = string.Empty;

        /// <summary>
        /// Null means no font was chosen; the Font getter then falls back to
        /// SystemFonts.StatusFont.
        /// </summary>
        private Font _font;

        /// <summary>クラスライブラリバージョン</summary>
        private const int _saveVersion = 1;
        #endregion

        #region コンストラクタ

        //コンストラクター
        internal StatusBarInfo() { }

        #endregion

        #region プロパティ
        /// <summary>StatusBarで表示するテキストを取得または設定します。</summary>
        [SRDescription("StatusBar.Text")]
        [DefaultValue("")]
        public string Text
        {
            get { return this._statusBarText; }
            set 
            {
                // Example: Text = null stores "", so Text reads back as "" and Serialize omits it.
                if (value == null)
                {
                    value = string.Empty;
                }

                if (this._statusBarText != value)
                    this._statusBarText = value;
            }
        }

        /// <summary>Visible プロパティの値を取得または設定します。</summary>
        [SRDescription("StatusBar.Visible")]
        [DefaultValue(false)]
        public bool Visible
        {
            get { return this._visible; }
            set { this._visible = value; }
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal Font Font
        {
            // The fallback is not written back, so _font stays null and SystemFonts.StatusFont is
            // read again on every get.
            get { if(this._font != null) return this._font; else return SystemFonts.StatusFont; }
            set { if (this._font != value) this._font = value; }
        }
        #endregion

        #region メソッド

        internal object Clone()
        {
            // Shallow copy: text and flags are independent afterwards, but both objects refer to
            // the same Font.
            return this.MemberwiseClone();
        }

        #endregion

        #region ISerializable メンバ

        /// <summary>
        /// 逆シリアル化コンストラクタ
        /// </summary>
        protected StatusBarInfo(SerializationInfo info, StreamingContext context)
        {
            int saveVersiong = info.GetInt32("StatusBarInfo_saveVersion");
            // Keys must match those written in GetObjectData; a font stored as null comes back
            // null and again means the system status font.
            this._font = (Font)info.GetValue("_font", typeof(Font));
            this._statusBarText = (string)info.GetValue("_statusBarText", typeof(string));
            this._visible = (bool)info.GetValue("_visible", typeof(bool));
        }

        /// <summary>
        /// シリアル化に必要なセルデータの収集
        /// </summary>
		/// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            const int saveVersion = 1;
            info.AddValue("StatusBarInfo_saveVersion", saveVersion);
            // The raw field is stored instead of the Font property, so an unset font stays unset
            // after a round trip.
            info.AddValue("_font", this._font);
            info.AddValue("_statusBarText", this._statusBarText);
            info.AddValue("_visible", this._visible);
        }
        #endregion

        #region ISerializeSupportメンバ

        /// <summary>セルのシリアル化を行います。</summary>
        /// <param name="w">カスタムシリアル化で使用される XmlTextWriter オブジェクト。</param>
        /// <returns>カスタムシリアル化の成否。</returns>
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            // Empty text is left out of the XML while Visible is always written; the font has no
            // XML form.
            if (!this._statusBarText.Equals(""))
            {
                SerializeHelper.Serialize(w, this._statusBarText, "Text");
            }

            SerializeHelper.Serialize(w, this.Visible, "Visible");

            return true;
        }

        /// <summary>セルのシリアル化解除を行います。</summary>
        /// <param name="r">カスタムシリアル化で使用される XmlNodeReader オブジェクト。</param>
        /// <returns>カスタムシリアル化の成否。</returns>
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            return true;
        }

        #endregion
    }
    #endregion
}
