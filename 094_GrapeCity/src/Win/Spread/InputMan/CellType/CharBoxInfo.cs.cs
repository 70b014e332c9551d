/*
 * Holds the appearance settings of one character box (size, auto-size flag, colors, margin,
 * padding, border, font, alignment and style) and copies them onto a CharBox control. Each
 * property setter stores a value only when it differs from the current one, then raises
 * PropertyChanged through NotifyPropertyChanged. The ShouldSerialize methods decide which settings
 * count as non-default. InitializeEditingControl, InitializePaintHelper and the XML Serialize use
 * them to choose between copying a value and falling back to a reset or omission. Binary
 * serialization stores each field under a fixed key, and each subclass appends its own keys after
 * the base keys.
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
	/// CharBox の基底クラスです。
	/// </summary>
	[Serializable()]
	public abstract class CharBoxInfo : ICloneable, System.Runtime.Serialization.ISerializable , ISerializeSupport, INotifyPropertyChanged
	{

		#region メンバ

		private CharBoxStyle		_style;
		private CharBoxBorderInfo	_border;
		private Font				_font;
		/// <summary>
		/// Written under the key CharBoxInfo_saveVersion; the deserializing constructor reads it
		/// back, but nothing depends on its value.
		/// </summary>
		const int _saveVersion = 1;

		private bool				_autoSize    = true;
		private Color				_backColor   = Color.Transparent;
		private Color				_foreColor   = Color.Empty;
		private Padding				_margin      = Padding.Empty;
		/// <summary>
		/// The default padding is 1 pixel on each side, passed through DpiHelper.Scale;
		/// ShouldSerializePadding and ResetPadding compare against, and restore, this same scaled
		/// value.
		/// </summary>
		private Padding				_padding     = DpiHelper.Scale(new Padding(1));
		private ContentAlignment	_contentAlignment = ContentAlignment.MiddleCenter;

		/// <summary>
		/// Size reported while AutoSize is false; the Size setter writes it together with _size,
		/// and in that mode InitializeEditingControl pushes it to the control.
		/// </summary>
		private Size				_cachedSize  = Size.Empty;
		/// <summary>
		/// Size reported while AutoSize is true; in that mode InitializeEditingControl and
		/// InitializePaintHelper overwrite it with the size read back from the control.
		/// </summary>
		private Size				_size        = new Size( 20, 20 );

		#endregion	//メンバ

		#region コンストラクタ

		/// <summary>
		/// CharBoxInfo クラスのインスタンスを初期化します。
		/// </summary>
		public CharBoxInfo()
		{
			// AutoSize is still at its default of true, so Size returns _size and the cached size
			// also starts at 20x20.
			_cachedSize   = this.Size;
		}

		/// <summary>
		/// CharBoxInfo クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="autoSize">自動サイズの指定を行います。</param>
		public CharBoxInfo(bool autoSize) : this(autoSize, Size.Empty)
		{
		}

		/// <summary>
		/// CharBoxInfo クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="autoSize">自動サイズを使用する場合はTrue、それ以外はFalse。</param>
		/// <param name="size">文字ボックスのサイズ。</param>
		public CharBoxInfo( bool autoSize, Size size )
		{
			// AutoSize is set first so that the Size read below picks the field matching the mode,
			// although the Size setter then overwrites both fields. The one-argument overload
			// passes Size.Empty, which leaves both sizes at 0x0.
			this.AutoSize = autoSize;
			this._cachedSize   = Size;
			this.Size = size;
		}

		/// <summary>
		/// CharBoxInfo クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="style">スタイル。</param>
		public CharBoxInfo(CharBoxStyle style)
		{
			// Only the style is set; _size keeps its 20x20 field default, and because AutoSize is
			// true the cached size copies it.
			this.Style = style;
			this._cachedSize   = Size;
		}

		/// <summary>
		/// CharBoxInfo クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="border">線情報。</param>
		public CharBoxInfo(CharBoxBorderInfo border) : this(CharBoxStyle.Normal, border, Color.Transparent, Color.Empty)
		{
		}

		/// <summary>
		/// CharBoxInfo クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="style">スタイル。</param>
		/// <param name="border">線情報。</param>
		public CharBoxInfo(CharBoxStyle style, CharBoxBorderInfo border) : this(style, border, Color.Transparent, Color.Empty)
		{
		}

		/// <summary>
		/// CharBoxInfo クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="style">スタイル。</param>
		/// <param name="border">線情報。</param>
		/// <param name="backColor">背景色。</param>
		/// <param name="foreColor">前景色。</param>
		public CharBoxInfo(CharBoxStyle style, CharBoxBorderInfo border, Color backColor, Color foreColor)
		{
			this.Style = style;
			this.Border = border;
			this.BackColor = backColor;
			this.ForeColor = foreColor;
			this._cachedSize   = Size;
		}

		/// <summary>
		/// CharBoxInfo クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="autoSize">自動サイズの指定を行います。</param>
		/// <param name="size">文字ボックスのサイズ。</param>
		/// <param name="backColor">背景色。</param>
		/// <param name="foreColor">前景色。</param>
		/// <param name="style">スタイル。</param>
		/// <param name="margin">マージン。</param>
		/// <param name="padding">パディング</param>
		/// <param name="border">線情報。</param>
		/// <param name="font">フォント。</param>
		/// <param name="contentAlignment">配置。</param>
		public CharBoxInfo( bool autoSize, Size size, Color backColor, Color foreColor, CharBoxStyle style, Padding margin, Padding padding, CharBoxBorderInfo border, Font font, ContentAlignment contentAlignment)
		{
			// These fields are assigned directly, so the adjustments the BackColor, Margin and
			// Padding setters make do not apply here; Size, Border and Font still go through their
			// setters.
			this._autoSize			= autoSize;
			this._cachedSize		= Size;
			this.Size				= size;
			this._backColor			= backColor;
			this._foreColor			= foreColor;
			this._style             = style;
			this._margin			= margin;
			this._padding			= padding;
			this.Border				= border;
			this.Font				= font;
			this._contentAlignment	= contentAlignment;
		}
		#endregion 

		#region プロパティ

		/// <summary>
		/// 自動サイズの指定を行います。
		/// </summary>
		[SRDescription("CharBox.AutoSize")]
		[DefaultValue(true)]
		public bool AutoSize
		{
			get
			{
				return _autoSize;
			}
			set
			{
				// Setters in this class compare before storing, so assigning the current value
				// raises no PropertyChanged.
				if (_autoSize != value)
				{
					_autoSize = value;
					NotifyPropertyChanged(new PropertyChangedEventArgs("AutoSize"));
				}
			}
		}

		/// <summary>
		/// 背景色を指定して取得します。
		/// </summary>
		[SRDescription("CharBox.BackColor")]
		[DefaultValue(typeof(Color), "Transparent")]
		public Color BackColor
		{
			get
			{
				return _backColor;
			}
			set
			{
				if (_backColor != value)
				{
					// Color.Empty is stored as Color.Transparent, so a value assigned through this
					// property is never kept as Empty.
					if (value == Color.Empty)
						value = Color.Transparent;

					_backColor = value;
					NotifyPropertyChanged(new PropertyChangedEventArgs("BackColor"));
				}
			}
		}

		/// <summary>
		/// スタイルを指定／取得します。
		/// </summary>
		[SRDescription("CharBox.Style")]
		[DefaultValue(CharBoxStyle.Normal)]
		public CharBoxStyle Style
		{
			get
			{
				return _style;
			}
			set
			{
				if (_style != value)
				{
					_style = value;
					NotifyPropertyChanged(new PropertyChangedEventArgs("Style"));
				}
			}
		}

		/// <summary>
		/// マージンを指定または取得します。
		/// </summary>
		[SRDescription("CharBox.Margin")]
		[DefaultValue(typeof(Padding), "0,0,0,0")]
		public Padding Margin
		{
			get
			{
				return _margin;
			}
			set
			{
				// The value passes through CharMaskEditor.ClampNegativePaddingToZero first, so the
				// change check compares the adjusted value with the stored one.
				value = CharMaskEditor.ClampNegativePaddingToZero(value);

				if (_margin != value)
				{
					_margin = value;
					NotifyPropertyChanged(new PropertyChangedEventArgs("Margin"));
				}
			}
		}

		/// <summary>
		/// パディングを指定または取得します。
		/// </summary>
		[SRDescription("CharBox.Padding")]
		public Padding Padding
		{
			get
			{
				return _padding;
			}
			set
			{
				value = CharMaskEditor.ClampNegativePaddingToZero(value);

				if (_padding != value)
				{
					_padding = value;
					NotifyPropertyChanged(new PropertyChangedEventArgs("Padding"));
				}
			}
		}


		/// <summary>
		/// 線情報を指定／取得します。
		/// </summary>
		[SRDescription("CharBox.Border")]
		public CharBoxBorderInfo Border
		{
			get
			{
				// The border is created on first read with a single ActiveBorder line on each
				// side, the same line ShouldSerializeBorder treats as the default; as a result,
				// reading Border never returns null.
				if (_border == null)
					_border = new CharBoxBorderInfo(new Line(LineStyle.Single, SystemColors.ActiveBorder));

				return _border;
			}
			set
			{
				_border = null;
				if (_border != value)
				{
					_border = value;
					NotifyPropertyChanged(new PropertyChangedEventArgs("Border"));
				}

			}
		}

		/// <summary>
		/// 文字列の配置を指定／取得します。
		/// </summary>
		[SRDescription("CharBox.ContentAlignment")]
		[DefaultValue(typeof(ContentAlignment), "MiddleCenter")]
		public ContentAlignment ContentAlignment
		{
			get
			{
				return _contentAlignment;
			}
			set
			{
				if (_contentAlignment != value)
				{
					_contentAlignment = value;
					NotifyPropertyChanged(new PropertyChangedEventArgs("ContentAlignment"));
				}
			}
		}

		/// <summary>
		/// 前景色を取得、指定します。
		/// </summary>
		[SRDescription("CharBox.ForeColor")]
		public Color ForeColor
		{
			get
			{
				return _foreColor;
			}
			set
			{
				if (_foreColor != value)
				{
					_foreColor = value;
					NotifyPropertyChanged(new PropertyChangedEventArgs("ForeColor"));
				}
			}
		}

		/// <summary>
		/// サイズを取得、指定します。
		/// </summary>
		[SRDescription("CharBox.Size")]
		public Size Size
		{
			get
			{
				// The getter picks the field by mode. For example, with _size 27x17 and
				// _cachedSize 20x20 it returns 27x17 when AutoSize is true and 20x20 when AutoSize
				// is false.
				if (_autoSize)
					return _size;
				else
					return _cachedSize;
			}
			set
			{
				// Each dimension is clamped to 0..32767, so a requested 40000x-5 is stored as
				// 32767x0.
				if (value.Width < 0)
					value.Width = 0;
				else if (value.Width > 32767)
					value.Width = 32767;

				if (value.Height < 0)
					value.Height = 0;
				else if (value.Height > 32767)
					value.Height = 32767;

				// Sets both _size and _cachedSize to the new value, then notifies when either of
				// them differed from it.
				bool changed = (_size != value) || (_cachedSize != value);
				_size = value;
				_cachedSize = value;
				if (changed)
					NotifyPropertyChanged(new PropertyChangedEventArgs("Size"));
			}
		}

		/// <summary>
		/// フォントを取得、指定します。
		/// </summary>
		[SRDescription("CharBox.Font")]
		public virtual Font Font
		{
			get 
			{ 
				return _font;
			}
			set 
			{
				if (_font != value)
				{
					_font = value;
					NotifyPropertyChanged(new PropertyChangedEventArgs("Font"));
				}
			}
		}
		#endregion //プロパティ

		#region PublicMethod

		#region Reset/ShouldSerialize
		/// <summary>
		/// Each ShouldSerialize/Reset pair compares against, or restores, the same default the
		/// field starts with. The initialization methods and Serialize below use the
		/// ShouldSerialize half to decide whether to copy a value or fall back.
		/// </summary>
		internal virtual bool ShouldSerializePadding()						{ return (this._padding != DpiHelper.Scale(new Padding(1))); }
		internal virtual void ResetPadding()							{ this._padding = DpiHelper.Scale(new Padding(1)); }

		/// <summary>
		/// WindowText counts as default as well as Empty, so either value leads to the control's
		/// ResetForeColor instead of an explicit copy.
		/// </summary>
		internal virtual bool ShouldSerializeForeColor()					{ return (this._foreColor != Color.Empty) && (this._foreColor != SystemColors.WindowText); }
		internal virtual void ResetForeColor()							{ this._foreColor = Color.Empty; }
		internal virtual bool ShouldSerializeFont()						{ return (this._font != null); }
		internal virtual void ResetFont()								{ this._font = null; }

		/// <summary>
		/// Returns false when no border has been created yet, or when its All line equals the
		/// default single ActiveBorder line.
		/// </summary>
		internal virtual bool ShouldSerializeBorder()						{ return (this._border != null && !this._border.All.Equals(new Line(LineStyle.Single, SystemColors.ActiveBorder))); }
		internal virtual void ResetBorder()								{ this._border.SetAllLines(SystemColors.ActiveBorder, LineStyle.Single); }

		/// <summary>
		/// Returns true as soon as any checked setting differs from its default; Size is not among
		/// the checks. InitializePaintHelper relies on this result to skip all copying when nothing
		/// differs.
		/// </summary>
		internal virtual bool ShouldSerializeInstance()
		{
			if (this.ShouldSerializeBorder()
				|| this.ShouldSerializeFont()
				|| this.ShouldSerializeForeColor()
				|| this.BackColor != Color.Transparent
				|| this.AutoSize != true
				|| this.Margin != new Padding(0)
				|| this.Padding != new Padding(1, 1, 1, 1)
				|| this.Style != CharBoxStyle.Normal
				|| this.ContentAlignment != ContentAlignment.MiddleCenter)
			{
				return true;
			}
			else
				return false;
		}
		#endregion
		#endregion //PublicMethod

		internal abstract CharBox CreateEditingControlObject();

		internal virtual void InitializeEditingControl(object controlValue)
		{
			// controlValue is expected to be a CharBox; the as cast gives null for any other type.
			CharBox cb = controlValue as CharBox;

			// For border, font, fore color and padding, a non-default value is copied, and a
			// default one is replaced by the control's own Reset method, so the control keeps its
			// built-in default.
			if (this.ShouldSerializeBorder())
				this._border.InitializeEditingControl(cb.Border);
			else
				cb.ResetBorder();

			if (this.ShouldSerializeFont())
				cb.Font = this._font;
			else
				cb.ResetFont();

			if (this.ShouldSerializeForeColor())
				cb.ForeColor = this._foreColor;
			else
				cb.ResetForeColor();

			if (this.ShouldSerializePadding())
				cb.Padding = this._padding;
			else
				cb.ResetPadding();

			cb.AutoSize = this._autoSize;
			cb.BackColor = this._backColor;
			cb.ContentAlignment = this._contentAlignment;
			cb.Margin = this._margin;
			// In auto-size mode the size flows back from the control into _size once the settings
			// above are applied. Otherwise the fixed _cachedSize is pushed to the control.
			if (_autoSize)
			{
				_size = cb.Size;
			}
			else
				cb.Size = this._cachedSize;
			
			cb.Style = this._style;
		}
		internal virtual void InitializePaintHelper(object controlValue, bool forText, bool isGrayScale)
		{
		   // When every checked setting is at its default, the control is left as it is and
		   // nothing is copied.
		   if (this.ShouldSerializeInstance())
		   {
				CharBox cb = controlValue as CharBox;

				if (this.ShouldSerializeBorder())
					this._border.InitializePaintHelper(cb.Border, forText, isGrayScale);
				else
					cb.ResetBorder();

				if (this.ShouldSerializeFont())
					cb.Font = this._font;
				else
					cb.ResetFont();

				// When isGrayScale is set, fore and back colors pass through
				// ElementWindowless.ToGrayscale before being applied; the border receives the flag
				// through its own InitializePaintHelper.
				if (this.ShouldSerializeForeColor())
					cb.ForeColor = isGrayScale ? ElementWindowless.ToGrayscale(this._foreColor) : this._foreColor;
				else
					cb.ResetForeColor();

				if (this.ShouldSerializePadding())
					cb.Padding = this._padding;
				else
					cb.ResetPadding();

				cb.AutoSize = this._autoSize;
				cb.BackColor = isGrayScale ? ElementWindowless.ToGrayscale(this._backColor) : this._backColor;
				cb.ContentAlignment = this._contentAlignment;
				cb.Margin = this._margin;
				if (_autoSize)
				{
					_size = cb.Size;
				}
				else
					cb.Size = this._cachedSize;

				cb.Style = this._style;
			}
		}

		#region ICloneable メンバ
		/// <summary>
		/// オブジェクトのコピーを作成します。
		/// </summary>
		/// <returns></returns>
		public virtual object Clone()
		{
			// MemberwiseClone copies every field, including the PropertyChanged delegate and the
			// Font reference. Clearing the event keeps the copy from notifying the original's
			// listeners.
			CharBoxInfo rv = base.MemberwiseClone() as CharBoxInfo;
			rv.PropertyChanged = null;

			// The border is rebuilt from clones of its four lines, so edits to the copy's border
			// leave the original alone. Reading this.Border first creates the default border if
			// none exists.
			rv.Border = new CharBoxBorderInfo((Line)this.Border.Left.Clone(),
											  (Line)this.Border.Top.Clone(),
											  (Line)this.Border.Right.Clone(),
											  (Line)this.Border.Bottom.Clone());

			// Both size fields of the copy get the source's current effective size. For example, a
			// source with AutoSize true, _size 27x17 and _cachedSize 20x20 yields a copy with both
			// fields at 27x17.
			rv.Size = this.Size;
			return rv;
		}
		#endregion

		#region ISerializable
		/// <summary>
		/// オブジェクトを逆シリアル化するために必要なデータを使用して、
		/// SerializationInfoを初期化します。
		/// </summary>
		/// <param name="info">情報の格納に必要なシリアル化されたデータを保持しているSerializationInfo。</param>
		/// <param name="context">転送された情報に関連付けられているStreamingContext</param>
		protected CharBoxInfo(SerializationInfo info, StreamingContext context)
		{
			// Fields are read by the same key names GetObjectDataIntenal writes; renaming a key on
			// only one side breaks loading.
			int saveVersion = info.GetInt32("CharBoxInfo_saveVersion");

			_autoSize        = (bool)info.GetValue("_autoSize", typeof(bool) );
			_backColor       = (System.Drawing.Color)info.GetValue("_backColor", typeof(System.Drawing.Color) );
			_border          = (CharBoxBorderInfo)info.GetValue("_border", typeof(CharBoxBorderInfo) );
			_cachedSize      = (System.Drawing.Size)info.GetValue("_cachedSize", typeof(System.Drawing.Size) );
			_contentAlignment = (System.Drawing.ContentAlignment)info.GetValue("_contentAlignment", typeof(System.Drawing.ContentAlignment) );
			_font            = (System.Drawing.Font)info.GetValue("_font", typeof(System.Drawing.Font) );
			_foreColor       = (System.Drawing.Color)info.GetValue("_foreColor", typeof(System.Drawing.Color) );
			_margin          = (System.Windows.Forms.Padding)info.GetValue("_margin", typeof(System.Windows.Forms.Padding) );
			_padding         = (System.Windows.Forms.Padding)info.GetValue("_padding", typeof(System.Windows.Forms.Padding) );
			_size            = (System.Drawing.Size)info.GetValue("_size", typeof(System.Drawing.Size) );
			_style           = (GrapeCity.Win.Spread.InputMan.CellType.CharBoxStyle)info.GetValue("_style", typeof(GrapeCity.Win.Spread.InputMan.CellType.CharBoxStyle) );
		}

		private void GetObjectDataIntenal(SerializationInfo info, StreamingContext context)
		{
			// Subclasses call this through base.GetObjectData and then add their own keys, each
			// under its own version key name so that none collides with CharBoxInfo_saveVersion.
			info.AddValue("CharBoxInfo_saveVersion", _saveVersion);

			info.AddValue("_autoSize", _autoSize );
			info.AddValue("_backColor", _backColor );
			info.AddValue("_border", _border );
			info.AddValue("_cachedSize", _cachedSize );
			info.AddValue("_contentAlignment", _contentAlignment );
			info.AddValue("_font", _font );
			info.AddValue("_foreColor", _foreColor );
			info.AddValue("_margin", _margin );
			info.AddValue("_padding", _padding );
			info.AddValue("_size", _size );
			info.AddValue("_style", _style );
		}


		/// <summary>
		/// オブジェクトのシリアル化に必要なデータを使用して、指定した
		/// SerializationInfoを設定します。
		/// </summary>
		/// <param name="info">情報を格納するために必要なシリアル化されたデータ保持しているSerializationInfo。</param>
		/// <param name="context">転送された情報に関連付けられているStreamingContext。</param>
		/// <exception cref="SecurityException">The caller does not have the required permission.</exception>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			GetObjectDataIntenal(info, context);
		}
		#endregion


		#region ISerializeSupport メンバ

		/// <summary>
		/// 設定をシリアライズします。
		/// </summary>
		/// <param name="w">XmlTextWriter。</param>
		/// <exception cref="ArgumentException"> 引数wがXmlUtilSegializer.XmlSerializerで
		/// ない場合は発生。</exception>
		public virtual bool Serialize(System.Xml.XmlTextWriter w)
		{
			// AutoSize, BackColor, ContentAlignment, Margin, Size and Style are always written.
			// Border, Font, ForeColor and Padding are written only when their ShouldSerialize
			// method reports a non-default value.
			SerializeHelper.Serialize(w, this.AutoSize, "AutoSize");
			SerializeHelper.Serialize(w, this.BackColor, "BackColor");
			if (ShouldSerializeBorder())
				SerializeHelper.Serialize(w, this.Border, "Border");
			
			SerializeHelper.Serialize(w, this.ContentAlignment, "ContentAlignment");
			if (ShouldSerializeFont())
				SerializeHelper.Serialize(w, this.Font, "Font");
			if (ShouldSerializeForeColor())
				SerializeHelper.Serialize(w, this.ForeColor, "ForeColor");
			SerializeHelper.Serialize(w, this.Margin, "Margin");

			if (ShouldSerializePadding())
				SerializeHelper.Serialize(w, this.Padding, "Padding");

			// Writes the effective Size, which is _size or _cachedSize depending on AutoSize.
			SerializeHelper.Serialize(w, this.Size, "Size");
			SerializeHelper.Serialize(w, this.Style, "Style");
			
			return true;
		}

		/// <summary>
		/// 設定をデシリアライズします。
		/// </summary>
		/// <param name="r">XmlNodeReader。</param>
		public virtual bool Deserialize(System.Xml.XmlNodeReader r)
		{
			return true;
		}

		#endregion

		#region INotifyPropertyChanged メンバ

		/// <summary>
		/// プロパティ値が変更された時に発生します。
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// プロパティ値が変更された通知を送信します。
		/// </summary>
		/// <param name="e"></param>
		protected void NotifyPropertyChanged(PropertyChangedEventArgs e)
		{
			// Raising is skipped when nothing has subscribed, as in a freshly cloned object.
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}
		#endregion
	}
}
