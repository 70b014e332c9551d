/*
 * TextFormat holds text layout settings: two kinds of horizontal and vertical alignment, attach
 * alignment, effect, flags, line and tab spacing, hotkey handling, trimming, rotation and indent.
 * Each setter stores the new value and raises OnPropertyChanged only when the value really
 * changes. Copies come from the copy constructor, which Clone calls. TextFormatConverter turns a
 * TextFormat into a string of five tokens joined by the culture's list separator and parses such a
 * string back. It can also produce an InstanceDescriptor that names the four-argument constructor.
 * TextLineInfo records the start, length and pixel size of one line of displayed text.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;
using System.Reflection;
using GrapeCity.Win.Common;
using GrapeCity.Win.Calendar;

namespace GrapeCity.Win.Drawing
{
	/// <summary>
	/// 文本格式化类。
	/// </summary>
	/// <remarks>
	/// 定义了文本格式化控件在示例绘画时所需的各种信息：文本横向值、文本纵向值、
	/// 折行方式、热键显示模式、段落缩进、旋转角度等。
	/// </remarks>
	[Serializable]
	[TypeConverter( typeof( TextFormatConverter ) )]
	internal class TextFormat : NotifyObject , ICloneable
	{
		#region 构造函数

		/// <summary>
		/// 构造函数。
		/// </summary>
		public TextFormat()
			: this( AlignHorizontal.Left, AlignVertical.Middle, TextEffect.None, TextFormatFlags.Nothing )
		{ }

		/// <summary>
		/// 构造函数。
		/// </summary>
		/// <param name="flags">绘制方式</param>
		public TextFormat( TextFormatFlags flags )
			: this( AlignHorizontal.Left, AlignVertical.Middle, TextEffect.None, flags )
		{ }

		/// <summary>
		/// 构造函数。
		/// </summary>
		/// <param name="alignHorizontal">横向定位</param>
		/// <param name="alignVertical">纵向定位</param>
		/// <param name="effect">特效</param>
		/// <param name="formatFlags">绘制方式</param>
		public TextFormat( AlignHorizontal alignHorizontal, AlignVertical alignVertical, TextEffect effect, TextFormatFlags formatFlags )
		{
			// Only these four fields are set; the TextAlign* pair, rotation angle, spacing,
			// trimming and indent keep their field initializers.
			_alignHorizontal = alignHorizontal;
			_alignVertical = alignVertical;
			_effect = effect;
			_formatFlags = formatFlags;
		}

		/// <summary>
		/// 构造函数。
		/// </summary>
		/// <param name="alignHorizontal">横向定位</param>
		/// <param name="alignVertical">纵向定位</param>
		/// <param name="flags">绘制方式</param>
		/// <param name="rotationAngle">逆时针转的角度</param>
		public TextFormat( TextAlignHorizontal alignHorizontal, TextAlignVertical alignVertical, TextFormatFlags flags, double rotationAngle )
		{
			// This overload leaves _alignHorizontal, _alignVertical and _effect at their
			// initializers (Left, Middle, None).
			_textAlignHorizontal = alignHorizontal;
			_textAlignVertical = alignVertical;
			_formatFlags = flags;
			this._rotationAngle = rotationAngle;
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="source">要拷贝的源对象</param>
		public TextFormat( TextFormat source )
		{
			// Field-by-field copy. _tabSpaces copies the array reference only, so the copy and the
			// source share one tab array, and a change to its elements shows in both.
			_alignHorizontal = source._alignHorizontal;
			_alignVertical = source._alignVertical;
			_textAlignHorizontal = source._textAlignHorizontal;
			_textAlignVertical = source._textAlignVertical;
			_attachAlignment = source._attachAlignment;
			_formatFlags = source._formatFlags;
			_lineSpaces = source._lineSpaces;
			_tabSpaces = source._tabSpaces;
			_effect = source._effect;
			_hotkeyPrefix = source._hotkeyPrefix;
			_rotationAngle = source._rotationAngle;
			_trimming = source._trimming;
			_indent = source._indent;
		}
		#endregion

		#region 公开方法
		object ICloneable.Clone()
		{
			// The interface is implemented explicitly, so Clone is reachable only through an
			// ICloneable reference; it returns a new instance built by the copy constructor.
			return new TextFormat( this );
		}

		#endregion

		#region 公开属性

		/// <summary>
		/// Help用横向定

		/// </summary>
		[DefaultValue( AlignHorizontal.Left )]
		public AlignHorizontal AlignHorizontal
		{
			get
			{
				return _alignHorizontal;
			}
			set
			{
				// Same-value assignments are dropped, so listeners are not notified for no-op
				// sets. The same pattern is in the other setters.
				if( value != _alignHorizontal )
				{
					// The field is updated before notifying, so a listener that reads the property
					// inside OnPropertyChanged sees the new value.
					_alignHorizontal = value ;
					OnPropertyChanged( "AlignHorizontal" );
				}
			}
		}

		/// <summary>
		/// Help用纵向定

		/// </summary>
		[DefaultValue( AlignVertical.Middle )]
		public AlignVertical AlignVertical
		{
			get
			{
				return _alignVertical;
			}
			set
			{
				if( value != _alignVertical )
				{
					_alignVertical = value ;
					OnPropertyChanged( "AlignVertical" );
				}
			}
		}

		/// <summary>
		/// 文本横向定位。
		/// </summary>
		[DefaultValue( TextAlignHorizontal.Normal )]
		public TextAlignHorizontal TextAlignHorizontal
		{
			get
			{
				return _textAlignHorizontal;
			}
			set
			{
				if( value != _textAlignHorizontal )
				{
					_textAlignHorizontal = value;
					OnPropertyChanged( "TextAlignHorizontal" );
				}
			}
		}

		/// <summary>
		/// 文本纵向定位。
		/// </summary>
		[DefaultValue( TextAlignVertical.Normal )]
		public TextAlignVertical TextAlignVertical
		{
			get
			{
				return _textAlignVertical;
			}
			set
			{
				if( value != _textAlignVertical )
				{
					_textAlignVertical = value;
					OnPropertyChanged( "TextAlignVertical" );
				}
			}
		}

		/// <summary>
		/// 字符定位。
		/// </summary>
		[DefaultValue( AttachAlignment.LEFT )]
		public AttachAlignment AttachAlignment
		{
			get
			{
				return _attachAlignment;
			}
			set
			{
				if( value != _attachAlignment )
				{
					_attachAlignment = value;
					OnPropertyChanged( "AttachAlignment" );
				}
			}
		}

		/// <summary>
		/// 文本效果。
		/// </summary>
		[DefaultValue( TextEffect.None )]
		public TextEffect TextEffect
		{
			get
			{
				return _effect;
			}
			set
			{
				if( value != _effect )
				{
					_effect = value;
					OnPropertyChanged( "TextEffect" );
				}
			}
		}

		/// <summary>
		/// 绘制方式。
		/// </summary>
		[DefaultValue( TextFormatFlags.Nothing )]
		public TextFormatFlags FormatFlags
		{
			get
			{
				return _formatFlags;
			}
			set
			{
				if( value != _formatFlags )
				{
					_formatFlags = value;
					OnPropertyChanged( "FormatFlags" );
				}
			}
		}

		/// <summary>
		/// 制表符的间隔大小。
		/// </summary>
		public int[] TabSpacing
		{
			get
			{
				return _tabSpaces;
			}
			set
			{
				// Arrays compare by reference here: assigning a new array with the same contents
				// still notifies, while editing elements of the current array notifies nothing.
				if( value != _tabSpaces )
				{
					_tabSpaces = value;
					OnPropertyChanged( "TabSpacing" );
				}
			}
		}

		/// <summary>
		/// 每行间隔大小。
		/// </summary>
		[DefaultValue( 0 )]
		public int LineSpaces
		{
			get
			{
				return _lineSpaces;
			}
			set
			{
				// An equal value returns at once, and a negative value is ignored without error,
				// so the field never goes below 0. Example: setting -3 keeps the old value and
				// raises no notification.
				if( value == _lineSpaces )
					return ;
				else
				{
					if( value < 0 )
						return ;
					else
					{
						_lineSpaces = value;
						OnPropertyChanged( "LineSpaces" );
					}
				}
			}
		}

		/// <summary>
		/// 热键处理模式
		/// </summary>
		[DefaultValue( HotkeyPrefix.None )]
		public HotkeyPrefix HotKeyPrefix
		{
			get
			{
				return _hotkeyPrefix;
			}
			set
			{
				if( value != _hotkeyPrefix )
				{
					_hotkeyPrefix = value;
					OnPropertyChanged( "HotkeyPrefix" );
				}
			}
		}

		/// <summary>
		/// 修整显示行方式。
		/// </summary>
		[DefaultValue( StringTrimming.None )]
		public TextTrimming Trimming
		{
			get
			{
				return _trimming;
			}
			set
			{
				if( value != _trimming )
				{
					_trimming = value;
					OnPropertyChanged( "Trimming" );
				}
			}
		}

		/// <summary>
		/// 逆时针转的角度。单位度。
		/// </summary>
		[DefaultValue( 0.0 )]
		public double RotationAngle
		{
			get
			{
				return _rotationAngle;
			}
			set
			{
				// Exact double comparison: any difference, however small, counts as a change and
				// raises the notification.
				if( value != _rotationAngle )
				{
					_rotationAngle = value;
					OnPropertyChanged( "RotationAngle" );
				}
			}
		}

		/// <summary>
		/// 缩进像素数。
		/// </summary>
		[DefaultValue( 0 )]
		public int Indent
		{
			get
			{
				return _indent;
			}
			set
			{
				if( value != _indent )
				{
					_indent = value;
					OnPropertyChanged( "Indent" );
				}
			}
		}
		#endregion

		#region 属性值字段
		/// <summary>
		/// 绘制文本的横向定位。
		/// </summary>
		private AlignHorizontal _alignHorizontal = AlignHorizontal.Left ;

		/// <summary>
		/// 绘制文本的纵向定位。
		/// </summary>
		private AlignVertical _alignVertical = AlignVertical.Middle ;

		/// <summary>
		/// 绘制文本的横向定位。
		/// </summary>
		private TextAlignHorizontal _textAlignHorizontal = TextAlignHorizontal.Normal ;

		/// <summary>
		/// 绘制文本的纵向定位。
		/// </summary>
		private TextAlignVertical _textAlignVertical = TextAlignVertical.Normal ;

		/// <summary>
		/// 字符定位。
		/// </summary>
		private AttachAlignment _attachAlignment = AttachAlignment.LEFT ;

		/// <summary>
		/// 文本效果
		/// </summary>
		private TextEffect _effect = TextEffect.None ;

		/// <summary>
		/// 文本绘制方式。
		/// </summary>
		private TextFormatFlags _formatFlags = TextFormatFlags.Nothing;

		/// <summary>
		/// 行间隔大小
		/// </summary>
		private int _lineSpaces = 0 ;

		/// <summary>
		/// 制表符大小
		/// </summary>
		private int[] _tabSpaces = null ;

		/// <summary>
		/// 快捷键处理方式
		/// </summary>
		private HotkeyPrefix _hotkeyPrefix = HotkeyPrefix.None ;

		/// <summary>
		/// 修整显示行方式
		/// </summary>
		private TextTrimming _trimming = TextTrimming.None;

		/// <summary>
		/// 旋转的角度。
		/// </summary>
		private double _rotationAngle = 0.0 ;

		/// <summary>
		/// 缩进像素数。
		/// </summary>
		private int _indent = 0;
		#endregion
	}

	/// <summary>
	/// TextFormat(文本格式化类)的类型转换器。
	/// </summary>
	/// <remarks>
	/// 实现TextFormat类与string类之间的转换。string类型转换为TextFormat类型时，
	/// 各子属性之间采用的间隔字符是当前系统语言中的列表分隔符。
	/// </remarks>
	internal class TextFormatConverter : TypeConverter
	{
		#region 构造函数
		/// <summary>
		/// TextFormat类的类型转换器的默认构造函数。
		/// </summary>
		public TextFormatConverter()
		{ }
		#endregion

		#region 公开方法
		/// <summary>
		/// 此方法用于判断是否能将字符串类型的值转为TextFormat类型。
		/// </summary>
		/// <param name="context">ITypeDescriptorContext实例。</param>
		/// <param name="sourceType">要转换类型的Type实例。</param>
		/// <returns>如果能转换返回true，否则返回false。</returns>
		public override bool CanConvertFrom( ITypeDescriptorContext context , Type sourceType )
		{
			// Only string sources are handled here; every other source type is answered by the
			// base converter.
			if ( sourceType == typeof( string ) )
				return true;

			return base.CanConvertFrom( context , sourceType );
		}

		/// <summary>
		/// 此方法用于判断是否能将TextFormat类型的值转为InstanceDescriptor类型。
		/// </summary>
		/// <param name="context">ITypeDescriptorContext实例。</param>
		/// <param name="destinationType">要转换类型的Type实例。</param>
		/// <returns>如果能转换返回true，否则返回false。</returns>
		public override bool CanConvertTo( ITypeDescriptorContext context , Type destinationType )
		{
			// Advertising InstanceDescriptor lets designer code serialization rebuild a TextFormat
			// through a constructor call; string output is still reported by the base class.
			if ( destinationType == typeof( System.ComponentModel.Design.Serialization.InstanceDescriptor ) )
				return true;

			return base.CanConvertTo( context , destinationType );
		}

		/// <summary>
		/// 此方法用于将相应的字符串类型转换为TextFormat类型。
		/// </summary>
		/// <param name="context">ITypeDescriptorContext实例。</param>
		/// <param name="culture">CultureInfo实例。</param>
		/// <param name="value">要转换的值。</param>
		/// <returns>类型转换后的结果。</returns>
		public override object ConvertFrom( ITypeDescriptorContext context , CultureInfo culture , object value )
		{
			if( value is string )
			{
				// Surrounding whitespace is trimmed first; an empty or blank string throws
				// ArgumentNullException before any parsing.
				string s = (( string )value ).Trim() ;

				if( s.Length == 0 )
					throw new ArgumentNullException();

				if( culture == null )
					culture = CultureInfo.CurrentCulture;

				// Only the first character of the culture's list separator splits the text.
				// ConvertTo writes that separator followed by a space, so every token after the
				// first begins with a space.
				char sep = culture.TextInfo.ListSeparator[0];
				string[] tokens = s.Split( sep );

				// Needs exactly five tokens, in the order ConvertTo writes them: AlignHorizontal,
				// AlignVertical, AttachAlignment, TextEffect, FormatFlags. Any other count falls
				// through to the base converter, which throws NotSupportedException for a string.
				if( tokens.Length == 5 )
				{
					TextFormat tf = new TextFormat();
					// Each token is parsed by the converter registered for its type, with the same
					// context and culture; a token that converter cannot read raises its exception
					// and nothing is returned.
					AlignHorizontal AlignHorizontal = ( AlignHorizontal )TypeDescriptor.GetConverter( typeof( AlignHorizontal ) ).ConvertFromString( context , culture , tokens[0] );
					AlignVertical AlignVertical = ( AlignVertical ) TypeDescriptor.GetConverter( typeof( AlignVertical ) ).ConvertFromString( context , culture , tokens[1] );
					AttachAlignment AttachAlignment = ( AttachAlignment )TypeDescriptor.GetConverter( typeof( AttachAlignment ) ).ConvertFromString( context , culture , tokens[2] );
					TextEffect TextEffect = ( TextEffect ) TypeDescriptor.GetConverter( typeof( TextEffect ) ).ConvertFromString( context , culture , tokens[3] );
					TextFormatFlags FormatFlags = ( TextFormatFlags ) TypeDescriptor.GetConverter( typeof( TextFormatFlags ) ).ConvertFromString( context , culture , tokens[4] );

					// The parsed AttachAlignment is not a constructor argument, so it is assigned
					// after construction.
					TextFormat result = new TextFormat( AlignHorizontal , AlignVertical , TextEffect , FormatFlags );
					result.AttachAlignment = AttachAlignment;
					return result;
				}
			}

			return base.ConvertFrom( context , culture , value );
		}

		/// <summary>
		/// 此方法用于将TextFormat类型转换为相应的字符串类型或InstanceDescriptor类型。
		/// </summary>
		/// <param name="context">ITypeDescriptorContext实例。</param>
		/// <param name="culture">CultureInfo实例。</param>
		/// <param name="value">要转换的值。</param>
		/// <param name="destinationType">类型转换后的Type实例。</param>
		/// <returns>类型转换后的结果。</returns>
		public override object ConvertTo( ITypeDescriptorContext context , CultureInfo culture , object value , Type destinationType )
		{
			// A null destination type throws before any conversion is tried.
			if( destinationType == null )
				throw new ArgumentNullException();

			if( destinationType == typeof( string ) && ( value is TextFormat ) )
			{
				TextFormat tf = ( TextFormat )value ;

				if ( culture == null )
					culture = CultureInfo.CurrentCulture;

				// The separator is the list separator plus one space: with a comma, the five
				// tokens are joined as "a, b, c, d, e".
				string separator = culture.TextInfo.ListSeparator + " ";
				string[] tokens = new string[5];

				// Token order must match the indexes ConvertFrom reads, or a round trip would
				// parse a token with the wrong type's converter.
				tokens[0] = TypeDescriptor.GetConverter( typeof( AlignHorizontal ) ).ConvertToString( context , culture , tf.AlignHorizontal );
				tokens[1] = TypeDescriptor.GetConverter( typeof( AlignVertical ) ).ConvertToString( context , culture , tf.AlignVertical );
				tokens[2] = TypeDescriptor.GetConverter( typeof( AttachAlignment ) ).ConvertToString( context , culture , tf.AttachAlignment );
				tokens[3] = TypeDescriptor.GetConverter( typeof( TextEffect ) ).ConvertToString( context , culture , tf.TextEffect );
				tokens[4] = TypeDescriptor.GetConverter( typeof( TextFormatFlags ) ).ConvertToString( context , culture , tf.FormatFlags );

				return string.Join( separator , tokens );
			}

			if( ( destinationType == typeof( System.ComponentModel.Design.Serialization.InstanceDescriptor ) ) && ( value is TextFormat ) )
			{
				TextFormat instance = (TextFormat)value;
				// Looks up the public constructor taking (AlignHorizontal, AlignVertical,
				// TextEffect, TextFormatFlags); the descriptor carries only those four values, so
				// AttachAlignment and the other properties are not part of it.
				MemberInfo member =	typeof(TextFormat).GetConstructor( new Type[]	{ typeof(AlignHorizontal), typeof(AlignVertical), typeof(TextEffect), typeof(TextFormatFlags) });

				// If reflection finds no such constructor, control falls to the base ConvertTo.
				if( member != null )
					return new System.ComponentModel.Design.Serialization.InstanceDescriptor( member ,	new object[] { instance.AlignHorizontal, instance.AlignVertical, instance.TextEffect, instance.FormatFlags });
			}

			return base.ConvertTo( context , culture , value , destinationType );
		}

		///<summary>
		/// 指示此对象支持使用 System.ComponentModel.ITypeDescriptorContext和可选属性数组进行属性取值。
		///</summary>
		///<param name="context">一个 ITypeDescriptorContext，它提供格式上下文。</param>
		///<param name="value">也许具有属性的 object。</param>
		///<param name="attributes">用作过滤器的 System.Attribute 数组。</param>
		///<returns>返回包含 value 参数的属性的 System.ComponentModel.PropertyDescriptorCollection，如果该对象不含属性，则返回 null。</returns>
		public override PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context , object value , Attribute[] attributes )
		{
			// Returns the properties of the value itself, filtered by attributes, so a property
			// grid can expand a TextFormat into its sub-properties; context is not used.
			return TypeDescriptor.GetProperties( value , attributes );
		}

		/// <summary>
		/// 指示此对象支持使用 System.ComponentModel.ITypeDescriptorContext和可选属性数组进行属性取值。
		/// </summary>
		/// <param name="context">一个 ITypeDescriptorContext，它提供格式上下文。</param>
		/// <returns>如果 System.ComponentModel.TypeConverter.GetProperties 方法应调用用于查找该对象的属性，则为 true；否则，为 false。</returns>
		public override bool GetPropertiesSupported( ITypeDescriptorContext context )
		{
			// Paired with GetProperties, this marks the type as expandable in a property grid.
			return true;
		}
		#endregion
	}

	/// <summary>
	/// TextEditor(文本编辑器)显示文本的断行信息结构体。
	/// </summary>
	/// <remarks>
	/// TextEditor(文本编辑器)功能专用。在TextEditor中以一行为单位将文本断开，
	/// 由该结构体存储一行文本的断行信息。
	/// </remarks>
	[Serializable]
	internal struct TextLineInfo 
	{
		#region 字段

		/// <summary>
		/// 开始位置。
		/// </summary>
		public int Start;
		/// <summary>
		/// 字符数。
		/// </summary>
		public int Length;
		/// <summary>
		/// 字符宽度(pixel)。
		/// </summary>
		public int PixelWidth;
		/// <summary>
		/// 字符宽和高(pixel)。
		/// </summary>
		public Size Pixels;
		/// <summary>
		/// 助记符一字符宽和高(pixel)。
		/// </summary>
		public Size[] Mnemonics;

		//缓存原始的显示文本串
		public string InnerString ;
		#endregion

		#region 构造函数

		/// <summary>
		/// 构造函数。
		/// </summary>
		/// <param name="start">开始位置</param>
		/// <param name="length">字符数</param>
		/// <param name="width">宽度</param>
		public TextLineInfo( int start, int length, int width)
			: this ( start , length , new Size(width , 0 ) , null , null )
		{			
		}

		/// <summary>
		/// 构造函数。
		/// </summary>
		/// <param name="start">开始位置</param>
		/// <param name="length">字符数</param>
		/// <param name="pixels">字符宽和高(pixel)</param>
		public TextLineInfo( int start, int length, Size pixels )
			: this( start , length , pixels , null , null )
		{
		}

		/// <summary>
		/// 构造函数。
		/// </summary>
		/// <param name="start">开始位置</param>
		/// <param name="length">字符数</param>
		/// <param name="pixels">字符宽和高(pixel)</param>
		/// <param name="mnemonics">助记符一字符宽和高(pixel)</param>
		/// <param name="innerString">绘制的字符串</param>
		public TextLineInfo( int start,int length,Size pixels,Size[] mnemonics ,string innerString )
		{
			// Every field of the struct must be assigned in this constructor; the two shorter
			// constructors chain here with null for mnemonics and innerString.
			this.Start = start;
			this.Length = length;
			this.Pixels = pixels;
			// PixelWidth is copied from Pixels.Width only at construction; a later change to
			// Pixels does not update it. The width-only constructor gives a height of 0.
			this.PixelWidth = pixels.Width ;
			this.Mnemonics = null ;
			this.InnerString = null;
		}
		#endregion
	}
}
