using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>
	/// InputBox を表すクラスです。
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(InputBoxInfoTypeConverter))]
	public class InputBoxInfo : CharBoxInfo, System.Runtime.Serialization.ISerializable, ISerializeSupport
	{
		/// <summary>
		/// Written under "InputBoxInfo_saveVersion" alongside the base key.
		/// </summary>
		const int _saveVersion = 1;

		#region コンストラクタ
		/// <summary>
		/// InputBoxInfo クラスの新しいインスタンスを初期化します。
		/// </summary>
		public InputBoxInfo() : base(true, new Size( 27, 17 ))
		{
		}

		/// <summary>
		/// InputBoxInfo クラスの新しいインスタンスを初期化します。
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
		public InputBoxInfo( bool autoSize, Size size, Color backColor, Color foreColor, CharBoxStyle style, Padding margin, Padding padding, CharBoxBorderInfo border, Font font, ContentAlignment contentAlignment ) : base( autoSize, size, backColor, foreColor, style, margin, padding, border, font, contentAlignment)
		{
		}
		#endregion //コンストラクタ
		/// <summary>
		/// CharBox.Editing コントロールを作成します。
		/// </summary>
		/// <returns></returns>
		internal override CharBox CreateEditingControlObject()
		{
			// The concrete control this settings object initializes.
			return new InputBox();
		}

		#region ISerializable
		/// <summary>
		/// オブジェクトを逆シリアル化するために必要なデータを使用して、
		/// SerializationInfoを初期化します。
		/// </summary>
		/// <param name="info">情報の格納に必要なシリアル化されたデータを保持しているSerializationInfo。</param>
		/// <param name="context">転送された情報に関連付けられているStreamingContext</param>
		protected InputBoxInfo(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// The version is read but not used; this class adds no fields of its own.
			int saveVersion = info.GetInt32("InputBoxInfo_saveVersion");
		}

		private void GetObjectDataIntenal(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("InputBoxInfo_saveVersion", _saveVersion);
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
			// The base entries are written first and this class's key is added after them; the
			// deserializing constructors read the same keys.
			base.GetObjectData( info, context);
			GetObjectDataIntenal(info, context);
		}
		#endregion
	}
}
