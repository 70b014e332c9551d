/*
 * Describes a character box that shows fixed literal text, adding a Text setting to the appearance
 * settings inherited from CharBoxInfo. The constructors and the Text setter pass text through
 * CharMaskEditor.FilterSpecialChar with tab, newline and carriage return. In both initialization
 * paths the text is pushed to a LiteralBox after the base settings. Binary and XML serialization
 * append the text after the base data.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>
	/// CharBox で表示する LiteralBox を表すクラスです。
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(LiteralBoxInfoTypeConverter))]
	public class LiteralBoxInfo : CharBoxInfo, System.Runtime.Serialization.ISerializable, ISerializeSupport
	{
		/// <summary>
		/// Stored under LiteralBoxInfo_saveVersion, separate from the base class key, and read back
		/// without further use.
		/// </summary>
		const int _saveVersion = 1;

		#region メンバ

		private string _text = string.Empty;

		#endregion	//メンバ

		#region コンストラクタ

		/// <summary>
		/// LiteralBoxInfo クラスの新しいインスタンスを初期化します。
		/// </summary>
		public LiteralBoxInfo() : base(true, new Size(4, 17))
		{
		}

		/// <summary>
		/// LiteralBoxInfo クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="text">表示する文字列。</param>
		public LiteralBoxInfo(string text)
		{
			// This overload uses the base parameterless constructor, so the size stays at the
			// 20x20 field default rather than the 4x17 set by the parameterless overload.
			this._text = CharMaskEditor.FilterSpecialChar(text, '\t', '\n', '\r');
		}


		/// <summary>
		/// LiteralBoxInfo クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="autoSize">自動サイズを使用する場合はTrue、それ以外はFalse。</param>
		/// <param name="size">文字ボックスのサイズ。</param>
		/// <param name="backColor">背景色。</param>
		/// <param name="foreColor">前景色。</param>
		/// <param name="style">スタイル。</param>
		/// <param name="margin">マージン。</param>
		/// <param name="padding">パディング。</param>
		/// <param name="border">線情報。</param>
		/// <param name="font">フォント。</param>
		/// <param name="contentAlignment">配置。</param>
		/// <param name="text">LiteralBox で表示する文字列。</param>
		public LiteralBoxInfo( bool autoSize, Size size, Color backColor, Color foreColor, CharBoxStyle style, Padding margin, Padding padding, CharBoxBorderInfo border, Font font, ContentAlignment contentAlignment, string text) : base(autoSize, size, backColor, foreColor, style, margin, padding, border, font, contentAlignment)
		{
			this._text = CharMaskEditor.FilterSpecialChar(text, '\t', '\n', '\r');
		}
		#endregion 

		#region プロパティ
		/// <summary>
		/// LiteralBox で表示する文字列を指定／取得します。
		/// </summary>
		[SRDescription("LiteralBox.Text")]
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				// Null becomes an empty string before filtering, and PropertyChanged fires only
				// when the filtered text differs from the stored one.
				if (value == null)
					value = string.Empty;
				string text = CharMaskEditor.FilterSpecialChar(value, '\t', '\n', '\r');
				if (_text != text)
				{
					_text = text;
					NotifyPropertyChanged(new PropertyChangedEventArgs("Text"));
				}
			}
		}
		#endregion //プロパティ

		#region ICloneable メンバ
		/// <summary>
		/// オブジェクトのコピーを作成します。
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// The base memberwise copy already carries _text; assigning it again through the
			// setter compares equal and raises nothing.
			LiteralBoxInfo rv = (LiteralBoxInfo)base.Clone();
			rv.Text = this.Text;
			return rv;
		}
		#endregion
		/// <summary>
		/// CharBox.Editing のコントロールを作成します。
		/// </summary>
		/// <returns></returns>
		internal override CharBox CreateEditingControlObject()
		{
			return new LiteralBox();
		}

		internal override void InitializeEditingControl(object controlValue)
		{
			// Base settings are applied first and the text last; controlValue must be a LiteralBox
			// for the text assignment.
			base.InitializeEditingControl (controlValue);
			LiteralBox cb = controlValue as LiteralBox;

			cb.Text = _text;
		}
		internal override void InitializePaintHelper(object controlValue, bool forText, bool isGrayScale)
		{
			// The base settings are skipped when ShouldSerializeInstance is false, but the text is
			// always assigned here.
			base.InitializePaintHelper (controlValue, forText, isGrayScale);
			LiteralBox cb = controlValue as LiteralBox;

			cb.Text = _text;
		}

		#region ISerializable
		/// <summary>
		/// オブジェクトを逆シリアル化するために必要なデータを使用して、
		/// SerializationInfoを初期化します。
		/// </summary>
		/// <param name="info">情報の格納に必要なシリアル化されたデータを保持しているSerializationInfo。</param>
		/// <param name="context">転送された情報に関連付けられているStreamingContext</param>
		protected LiteralBoxInfo(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			int saveVersion = info.GetInt32("LiteralBoxInfo_saveVersion");

			// The text is read as stored, without the special-character filtering that the setter
			// applies.
			_text      = (string)info.GetValue("_text", typeof(string));
		}

		private void GetObjectDataIntenal(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("LiteralBoxInfo_saveVersion", _saveVersion);
			info.AddValue("_text", _text);
		}

		/// <summary>
		/// オブジェクトのシリアル化に必要なデータを使用して、指定した
		/// SerializationInfoを設定します。
		/// </summary>
		/// <param name="info">情報を格納するために必要なシリアル化されたデータ保持しているSerializationInfo。</param>
		/// <param name="context">転送された情報に関連付けられているStreamingContext。</param>
		/// <exception cref="SecurityException">The caller does not have the required permission.</exception>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			GetObjectDataIntenal( info, context );
		}
		#endregion
		#region ISerializeSupport メンバ

		/// <summary>
		/// このオブジェクトを保存する XmlTextWriter。
		/// </summary>
		/// <param name="w">XmlTextWriter。</param>
		/// <exception cref="ArgumentException"> 引数wがXmlUtilSegializer.XmlSerializerで
		/// ない場合は発生。</exception>
		public override bool Serialize(System.Xml.XmlTextWriter w)
		{
			// Text is written after all the base elements, whether or not it is empty.
			base.Serialize(w);

			SerializeHelper.Serialize(w, this.Text, "Text");
			return true;
		}
		#endregion
	}
}
