/*
 * Describes a character box that draws a separator mark, adding a mark size and shape to the
 * inherited CharBoxInfo settings. The parameterless and one-argument constructors chain to the
 * two-argument one. That constructor sets the box itself to auto-size at 10x17 and defaults the
 * mark to a DPI-scaled 6x3 rectangle. Both initialization paths set the mark's size and shape on a
 * SeparatorBox before handing over to the base class. Serialization appends the two extra values
 * after the base data.
 */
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
	/// CharBoxで表示する SeparatorBox を表すクラスです。
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(SeparatorBoxInfoTypeConverter))]
	public class SeparatorBoxInfo : CharBoxInfo, System.Runtime.Serialization.ISerializable, ISerializeSupport
	{
		/// <summary>
		/// Written under SeparatorBoxInfo_saveVersion, so it does not clash with the base class
		/// key.
		/// </summary>
		const int _saveVersion = 1;

		#region メンバ

		/// <summary>
		/// The default mark size is 6x3 passed through DpiHelper.Scale;
		/// ShouldSerializeSeparatorSize and ResetSeparatorSize use the same scaled value.
		/// </summary>
		private Size			_separatorSize  = DpiHelper.Scale( new Size( 6, 3 ));
		private SeparatorShape	_separatorShape = SeparatorShape.Rectangle;

		#endregion	//メンバ

		#region コンストラクタ

		/// <summary>
		/// SeparatorBoxInfo クラスの新しいインスタンスを初期化します。
		/// </summary>
		public SeparatorBoxInfo() : this(SeparatorShape.Rectangle)
		{
		}

		/// <summary>
		/// SeparatorBoxInfo クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="separatorShape">SeparatorBoxの形状。</param>
		public SeparatorBoxInfo(SeparatorShape separatorShape) : this( separatorShape, DpiHelper.Scale( new Size( 6, 3 ) ) )
		{
		}

		/// <summary>
		/// SeparatorBoxInfo クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="separatorShape">SeparatorBoxの形状。</param>
		/// <param name="separatorSize">SeparatorBoxのサイズ。</param>
		public SeparatorBoxInfo(SeparatorShape separatorShape, Size separatorSize) : base(true, new Size( 10, 17 ))
		{
			// These fields are assigned directly, so the range clamping of SeparatorSize and the
			// enum check of Shape do not run on constructor arguments.
			this._separatorShape = separatorShape;
			this._separatorSize = separatorSize;
		}

		/// <summary>
		/// SeparatorBoxInfo クラスの新しいインスタンスを初期化します。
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
		/// <param name="separatorShape">SeparatorBoxの形状。</param>
		/// <param name="separatorSize">SeparatorBoxのサイズ。</param>
		public SeparatorBoxInfo( bool autoSize, Size size, Color backColor, Color foreColor, CharBoxStyle style, Padding margin, Padding padding, CharBoxBorderInfo border, Font font, ContentAlignment contentAlignment, SeparatorShape separatorShape, Size separatorSize) : base(autoSize, size, backColor, foreColor, style, margin, padding, border, font, contentAlignment)
		{
			this._separatorShape = separatorShape;
			this._separatorSize = separatorSize;
		}
		#endregion //コンストラクタ

		#region プロパティ

		/// <summary>
		/// SeparatorBoxのサイズを取得、指定します。
		/// </summary>
		[SRDescription("Separator.SeparatorSize")]
		public Size SeparatorSize 
		{
	        get 
			{
				return _separatorSize;
			}
			set
			{
				// Each dimension is clamped to 0..32767, as in CharBoxInfo.Size; for example,
				// -2x50000 is stored as 0x32767.
				if (value.Width < 0)
					value.Width = 0;
				else if (value.Width > 32767)
					value.Width = 32767;

				if (value.Height < 0)
					value.Height = 0;
				else if (value.Height > 32767)
					value.Height = 32767;

				if (_separatorSize != value)
				{
					_separatorSize = value;
					NotifyPropertyChanged(new PropertyChangedEventArgs("SeparatorSize"));
				}
			}
		}

		/// <summary>
		/// SeparatorBoxの形状を 指定／取得します。
		/// </summary>
		[SRDescription("Separator.Shape")]
		[DefaultValue(typeof(SeparatorBox.SeparatorShape), "Rectangle")]
		public SeparatorShape Shape
		{
			get
			{
				return _separatorShape;
			}
			set
			{
				// Values outside the declared SeparatorShape members, such as an arbitrary integer
				// cast to the enum, are rejected with InvalidEnumArgumentException before anything
				// changes.
				if (!Enum.IsDefined(typeof(SeparatorShape), value))
				{
				   throw new System.ComponentModel.InvalidEnumArgumentException("value", (int) value, typeof(SeparatorShape));
				}

				if (_separatorShape != value)
				{
					_separatorShape = value;
					NotifyPropertyChanged(new PropertyChangedEventArgs("Shape"));
				}
			}
		}
		/// <summary>
		/// Hidden from the property browser and from editor completion; get and set forward to the
		/// base Font.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override System.Drawing.Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				if (base.Font != value)
				{
					base.Font = value;
					NotifyPropertyChanged(new PropertyChangedEventArgs("Font"));
				}
			}
		}

		#endregion //プロパティ

		#region PublicMethod

		/// <summary>
		/// Compares with the same DPI-scaled 6x3 default the field starts with. A false result
		/// makes the initialization methods call the control's ResetSeparatorSize and makes
		/// Serialize omit the value.
		/// </summary>
		internal bool ShouldSerializeSeparatorSize() { return this._separatorSize != DpiHelper.Scale( new Size( 6, 3 ) ); }
		internal virtual void ResetSeparatorSize() { this._separatorSize = DpiHelper.Scale( new Size( 6, 3 ) ); }

		#endregion //PublicMethod

		#region ICloneable メンバ
		/// <summary>
		/// オブジェクトのコピーを作成します。
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// The base memberwise copy already holds both values. They are set again through the
			// setters, so Shape's enum check and SeparatorSize's clamping run on the copy.
			SeparatorBoxInfo rv = (SeparatorBoxInfo)base.Clone();
			rv.Shape = this.Shape;
			rv.SeparatorSize = this.SeparatorSize;
			return rv;
		}
		#endregion
		/// <summary>
		/// CharBox.Editing のコントロールを作成します。
		/// </summary>
		/// <returns></returns>
		internal override CharBox CreateEditingControlObject()
		{
			return new SeparatorBox();
		}

		internal override void InitializeEditingControl(object controlValue)
		{
			// Separator settings are applied before the base settings, the reverse of the order in
			// LiteralBoxInfo; controlValue must be a SeparatorBox.
			SeparatorBox sb = controlValue as SeparatorBox;
			if (this.ShouldSerializeSeparatorSize())
				sb.SeparatorSize = _separatorSize;
			else
				sb.ResetSeparatorSize();

			// A cast between the two SeparatorShape enums maps by underlying numeric value, so
			// their members must keep matching numbers.
			sb.Shape = (SeparatorBox.SeparatorShape)_separatorShape;

			base.InitializeEditingControl(controlValue);
		}

		internal override void InitializePaintHelper(object controlValue, bool forText, bool isGrayScale)
		{
			// Separator size and shape are set even when the base call below skips everything
			// because ShouldSerializeInstance is false.
			SeparatorBox sb = controlValue as SeparatorBox;
			if (this.ShouldSerializeSeparatorSize())
				sb.SeparatorSize = _separatorSize;
			else
				sb.ResetSeparatorSize();

			sb.Shape = (SeparatorBox.SeparatorShape)_separatorShape;

			base.InitializePaintHelper(controlValue, forText, isGrayScale);
		}

		#region ISerializable
		/// <summary>
		/// オブジェクトを逆シリアル化するために必要なデータを使用して、
		/// SerializationInfoを初期化します。
		/// </summary>
		/// <param name="info">情報の格納に必要なシリアル化されたデータを保持しているSerializationInfo。</param>
		/// <param name="context">転送された情報に関連付けられているStreamingContext</param>
		protected SeparatorBoxInfo(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			int saveVersion = info.GetInt32("SeparatorBoxInfo_saveVersion");

			// Both values are read back under the same key names GetObjectDataIntenal writes,
			// without the setters' checks.
			_separatorShape          = (SeparatorShape)info.GetValue("_separatorShape", typeof(SeparatorShape));
			_separatorSize           = (Size)info.GetValue("_separatorSize", typeof(Size) );
	}

		private void GetObjectDataIntenal(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("SeparatorBoxInfo_saveVersion", _saveVersion);
			info.AddValue("_separatorShape", _separatorShape);
			info.AddValue("_separatorSize", _separatorSize );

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
			// Base keys are added first, followed by this class's version, shape and size keys.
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
			base.Serialize(w);

			// SeparatorSize is written only when it differs from the scaled default, while Shape
			// is always written.
			if ( ShouldSerializeSeparatorSize())
				SerializeHelper.Serialize(w, this.SeparatorSize, "SeparatorSize");
			SerializeHelper.Serialize(w, this.Shape, "Shape");

			return true;
		}
		#endregion
	}
}
