/*
 * Holds a field's appearance settings as plain serializable data and copies them onto live field
 * objects. DisplayFieldInfo pairs with DisplayField, and FieldInfo pairs with Field. Each keeps a
 * back color, font, fore color, margin, padding and name, and a concrete subclass builds its
 * matching field in CreateEditingControlObject. InitializeEditingControl copies every setting onto
 * a given field and resets the font and fore color where none was chosen. InitializePaintHelper
 * does similar work for painting, can convert colors to grayscale, does nothing in the base when
 * only text is drawn, and writes margin and padding only where they differ.
 * DateAmPmDisplayFieldInfo adds AM/PM designators that fall back to the current culture when
 * unset.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Views;
using SR = GrapeCity.Win.SR;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	/// <summary>
	/// GrapeCity.Win.Spread.InputMan.CellType.Fields.DisplayField のデータを保持する抽象的な基底クラスです。
	///	</summary>
	[Serializable()]
	[DesignerSerializer("GrapeCity.Win.Spread.InputMan.CellType.Design.ListItemCodeDomSerializer, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public abstract class DisplayFieldInfo : INamedObject
	{
		// Fields
		//
		private Color _backColor = Color.Transparent;
		/// <summary>
		/// Null means no font was chosen; ShouldSerializeFont and both Initialize methods read it
		/// that way and reset the target's font instead of copying one.
		/// </summary>
		private Font _font;
		/// <summary>
		/// Color.Empty, the default of this struct field, means no fore color was chosen, as tested
		/// by ShouldSerializeForeColor.
		/// </summary>
		private Color _foreColor;
		private Padding _margin;
		/// <summary>
		/// Starts as the empty string, and the Name setter keeps it non-null from then on.
		/// </summary>
		private string _name = "";
		private Padding _padding;

		/// <summary>
		/// GrapeCity.Win.Spread.InputMan.CellType.DisplayFieldInfo クラスの新しいインスタンスを初期化します。
		/// </summary>
		public DisplayFieldInfo() {}

		/// <summary>
		/// フィールドのバックグラウンドカラーを取得または設定します。
		/// </summary>
		[DefaultValue(typeof(Color), "Transparent"), SRDescription("DisplayField.BackColor")]
		public Color BackColor
		{
			get => _backColor;
			// An empty color is stored as given here, unlike FieldInfo.BackColor, which maps
			// Color.Empty to Transparent.
			set => _backColor = value;
		}

		/// <summary>
		/// フィールドのフォントを取得または設定します。
		/// </summary>
		[SRDescription("DisplayField.Font")]
		public Font Font
		{
			get => _font;
			set => _font = value;
		}

		/// <summary>
		/// フィールドの前景色を取得または設定します。
		/// </summary>
		[SRDescription("DisplayField.ForeColor")]
		public Color ForeColor
		{
			get => _foreColor;
			set => _foreColor = value;
		}

		/// <summary>
		/// フィールドの外余白を取得または設定します。
		/// </summary>
		[DefaultValue(typeof(Padding), "0,0,0,0"), SRDescription("DisplayField.Margin")]
		public Padding Margin
		{
			get => _margin;
			set
			{
				// The incoming value is passed through CharMaskEditor.ClampNegativePaddingToZero
				// and that result is what gets stored, so reading Margin back may not return
				// exactly what was assigned.
				value = CharMaskEditor.ClampNegativePaddingToZero( value );
				_margin = value;
			}
		}

		/// <summary>
		/// フィールドの名前を取得または設定します。
		/// </summary>
		[SRDescription("DisplayField.Name"), DefaultValue("")]
		public virtual string Name
		{
			get => _name;

			set
			{
				// Null is stored as the empty string, so assigning null and reading back yields ""
				// and _name is never null.
				if(value == null)
					value = "";
				_name = value;
			}
		}

		/// <summary>
		/// フィールドの内余白を取得または設定します。
		/// </summary>
		[SRDescription("DisplayField.Padding"), DefaultValue(typeof(Padding), "0,0,0,0")]
		public Padding Padding
		{
			get => _padding;
			set
			{
				// Normalized through the same call as Margin before it is stored.
				value = CharMaskEditor.ClampNegativePaddingToZero( value );
				_padding = value;
			}
		}

		/// <summary>
		/// True only when a font was set; besides driving designer serialization, the Initialize
		/// methods use it to choose between copying and resetting the font.
		/// </summary>
		internal bool ShouldSerializeFont()
		{
			return (_font != null);
		}

		/// <summary>
		/// True unless _foreColor is Color.Empty, so any explicitly set color, Transparent
		/// included, counts as set.
		/// </summary>
		internal bool ShouldSerializeForeColor()
		{
			return !_foreColor.IsEmpty;
		}

		/// <summary>
		/// Writes every setting onto the DisplayField passed in: back color, margin and padding
		/// always, and font and fore color either copied or reset to the field's own default. The
		/// name is copied only when non-empty, so an info left with the default empty name keeps
		/// the target's existing name. DateAmPmDisplayFieldInfo overrides this and calls it first.
		/// </summary>
		internal virtual void InitializeEditingControl(object displayFieldValue)
		{
			DisplayField c = displayFieldValue as DisplayField;
	
			c.BackColor = _backColor;
			if(ShouldSerializeFont())
				c.Font = _font;
			else
				c.ResetFont();

			if(ShouldSerializeForeColor())
				c.ForeColor = _foreColor;
			else
				c.ResetForeColor();

			c.Margin = _margin;

			if(!String.IsNullOrEmpty(_name))
				c.Name = _name;

			c.Padding = _padding;
		}

		/// <summary>
		/// When forText is true the base does nothing. Otherwise colors pass through
		/// ElementWindowless.ToGrayscale if isGrayScale is set. The font and fore color are reset
		/// only when the target currently reports a value of its own (its ShouldSerialize method
		/// returns true). Margin and padding are assigned only when they differ, so repeated paints
		/// with unchanged settings write little. The name is not touched here.
		/// </summary>
		internal virtual void InitializePaintHelper(object displayFieldValue, bool forText, bool isGrayScale)
		{
			if(!forText)
			{
				DisplayField c = displayFieldValue as DisplayField;

				c.BackColor = isGrayScale ? FarPoint.Win.ElementWindowless.ToGrayscale(_backColor) : _backColor;
				if(ShouldSerializeFont())
					c.Font = _font;
				else if(c.ShouldSerializeFont())
					c.ResetFont();

				if(ShouldSerializeForeColor())
					c.ForeColor = isGrayScale ? FarPoint.Win.ElementWindowless.ToGrayscale(_foreColor) : _foreColor;
				else if(c.ShouldSerializeForeColor())
					c.ResetForeColor();

				if(c.Margin != _margin)
					c.Margin = _margin;

				if(c.Padding != _padding)
					c.Padding = _padding;
			}
		}

		/// <summary>
		/// MemberwiseClone makes a shallow copy: the clone shares the same Font instance, while the
		/// Color and Padding structs are copied by value and strings are immutable.
		/// </summary>
		internal object Clone()
		{
			return this.MemberwiseClone();
		}

		/// <summary>
		/// Each concrete info class returns a new field of its own kind, and that object is what
		/// the Initialize methods expect as their object argument.
		/// </summary>
		internal abstract DisplayField CreateEditingControlObject();
	}

	/// <summary>
	/// GrapeCity.Win.Spread.InputMan.CellType.Fields.Field のデータを保持する抽象的な基底クラスです。
	/// </summary>
	[Serializable()]
	[DesignerSerializer("GrapeCity.Win.Spread.InputMan.CellType.Design.ListItemCodeDomSerializer, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public abstract class FieldInfo : INamedObject
	{
		// Fields
		//
		private Color _backColor = Color.Transparent;
		private Font _font;
		private Color _foreColor;
		private Padding _margin;
		private string _name = "";
		private Padding _padding;
		/// <summary>
		/// Text is held with the other settings, but neither Initialize method below copies it onto
		/// the field.
		/// </summary>
		private string _text = "";

		/// <summary>
		/// GrapeCity.Win.Spread.InputMan.CellType.Fields.FieldInfo クラスの新しいインスタンスを初期化します。
		/// </summary>	
		public FieldInfo() {}

		/// <summary>
		/// フィールドのバックグラウンドカラーを取得または設定します。
		/// </summary>
		[DefaultValue(typeof(Color), "Transparent"), SRDescription("Field.BackColor")]
		public Color BackColor
		{
			get => _backColor;
			set
			{
				// Color.Empty is turned into Transparent, so BackColor never reads back as empty
				// and InitializeEditingControl always writes a concrete color.
				if(value.IsEmpty)
					value = Color.Transparent;

				_backColor = value;
			}
		}

		/// <summary>
		///  フィールドのフォントを取得または設定します。
		/// </summary>
		[SRDescription("Field.Font")]
		public Font Font
		{
			get => _font;
			set => _font = value;
		}

		/// <summary>
		/// フィールドの前景色を取得または設定します。
		/// </summary>
		[SRDescription("Field.ForeColor")]
		public Color ForeColor
		{
			get => _foreColor;
			set => _foreColor = value;
		}

		/// <summary>
		/// フィールドの外余白を取得または設定します。
		/// </summary>
		[DefaultValue(typeof(Padding), "0,0,0,0"), SRDescription("Field.Margin")]
		public Padding Margin
		{
			get => _margin;
			set
			{
				value = CharMaskEditor.ClampNegativePaddingToZero( value );
				_margin = value;
			}
		}

		/// <summary>
		/// フィールドの名前を取得または設定します。
		/// </summary>
		[DefaultValue("")]
		[SRDescription("Field.Name")]
		public virtual string Name
		{
			get => _name;
			set
			{
				if(value == null)
					value = "";
				_name = value;
			}
		}

		/// <summary>
		/// フィールドの内余白を取得または設定します。
		/// </summary>
		[DefaultValue(typeof(Padding), "0,0,0,0")]
		[SRDescription("Field.Padding")]
		public Padding Padding
		{
			get => _padding;
			set
			{
				value = CharMaskEditor.ClampNegativePaddingToZero( value );
				_padding = value;
			}
		}

		/// <summary>
		/// フィールドの表示テキストを取得または設定します。
		/// </summary>
		[DefaultValue("")]
		[SRDescription("Field.Text"), Browsable(false)]
		public string Text
		{
			get => _text;
			set => _text = value;
		}

		internal bool ShouldSerializeFont()
		{
			return (_font != null);
		}

		internal bool ShouldSerializeForeColor()
		{
			return !_foreColor.IsEmpty;
		}

		/// <summary>
		/// Same rules as DisplayFieldInfo.InitializeEditingControl, applied to a Field: colors,
		/// font, margin and padding are always written or reset, and the name only when non-empty.
		/// </summary>
		internal virtual void InitializeEditingControl(object fieldValue)
		{
			Field c = fieldValue as Field;

			c.BackColor = _backColor;
			if(ShouldSerializeFont())
				c.Font = _font;
			else
				c.ResetFont();

			if(ShouldSerializeForeColor())
				c.ForeColor = _foreColor;
			else
				c.ResetForeColor();

			c.Margin = _margin;

			if(!String.IsNullOrEmpty(_name))
				c.Name = _name;

			c.Padding = _padding;
		}

		/// <summary>
		/// Same painting rules as the DisplayFieldInfo version: nothing happens when forText is
		/// true, colors are converted to grayscale on request, and writes occur only where the
		/// target differs or has its own font or fore color to clear.
		/// </summary>
		internal virtual void InitializePaintHelper(object fieldValue, bool forText, bool isGrayScale)
		{
			if(!forText)
			{
				Field c = fieldValue as Field;

				c.BackColor = isGrayScale ? FarPoint.Win.ElementWindowless.ToGrayscale(_backColor) : _backColor;
				if(ShouldSerializeFont())
					c.Font = _font;
				else if(c.ShouldSerializeFont())
					c.ResetFont();

				if(ShouldSerializeForeColor())
					c.ForeColor = isGrayScale ? FarPoint.Win.ElementWindowless.ToGrayscale(_foreColor) : _foreColor;
				else if(c.ShouldSerializeForeColor())
					c.ResetForeColor();

				if(c.Margin != _margin)
					c.Margin = _margin;

				if(c.Padding != _padding)
					c.Padding = _padding;
			}
		}

		/// <summary>
		/// Shallow copy, so the clone shares this instance's Font reference.
		/// </summary>
		internal object Clone()
		{
			return this.MemberwiseClone();
		}

		/// <summary>
		/// Returns the Field kind that this info's settings are copied onto.
		/// </summary>
		internal abstract Field CreateEditingControlObject();
	}

	/// <summary>
	/// 参照専用フィールドの表示領域に日付の西暦を表示するときの情報を持つクラスです。
	/// </summary>
	[Serializable()]
	public class DateADDisplayFieldInfo : DateInputDisplayFieldInfo
	{
		/// <summary>
		/// GrapeCity.Win.Spread.InputMan.CellType.Fields.DateADDisplayFieldInfo クラスの新しいインスタンスを初期化します。
		/// </summary>
		public DateADDisplayFieldInfo() {}

		/// <summary>
		/// Adds no settings of its own; the inherited ones are applied to a new DateADDisplayField.
		/// </summary>
		internal override DisplayField CreateEditingControlObject()
		{
			return new DateADDisplayField();
		}
	}

	/// <summary>
	/// テキストボックスエディタで取得できる日付の時刻情報 (時)を表すクラスです。
	/// </summary>
	[Serializable()]
	public class DateAmPmDisplayFieldInfo : DateInputDisplayFieldInfo
	{
		// Fields
		//
		private string _aMDesignator;
		/// <summary>
		/// Keeps the enum's zero value unless a constructor or the Pattern setter assigns it.
		/// </summary>
		private AmPmPattern _pattern;
		private string _pMDesignator;

		/// <summary>
		/// GrapeCity.Win.Spread.InputMan.CellType.Fields.DateAmPmDisplayFieldInfo クラスの新しいインスタンスを初期化します。
		/// </summary>
		public DateAmPmDisplayFieldInfo() 
		{
		}

		/// <summary>
		/// 指定した書式を持つ GrapeCity.Win.Spread.InputMan.CellType.Fields.DateAmPmDisplayFieldInfo クラスの新しいインスタンスを初期化します。 
		/// </summary>
		/// <param name="pattern">午前/午後を表示する書式</param>
		public DateAmPmDisplayFieldInfo(AmPmPattern pattern)
		{
			// The designators stay null, so both getters fall back to the current culture.
			this._pattern = pattern;
		}
		/// <summary>
		/// 指定した書式と、午前/午後を表すテキストを指定して、GrapeCity.Win.Spread.InputMan.CellType.Fields.DateAmPmDisplayFieldInfo クラスの新しいインスタンスを初期化します。 
		/// </summary>
		/// <param name="pattern">午前/午後を表示する書式</param>
		/// <param name="amDesignator">午前を表すテキスト</param>
		/// <param name="pmDesignator">午後を表すテキスト</param>
		public DateAmPmDisplayFieldInfo(AmPmPattern pattern, string amDesignator, string pmDesignator)
		{
			this._pattern = pattern;
			// Null or empty designators passed here also leave the culture fallback in effect,
			// because the getters test IsNullOrEmpty.
			_aMDesignator = amDesignator;
			_pMDesignator = pmDesignator;
		}

		/// <summary>
		/// 日付の時刻情報 (時) の書式を 12 時間形式で表示するときに、AM (正午前) を表す文字列を取得または設定します。
		/// </summary> 
		[SRDescription("DateAmPmDisplayField.AMDesignator")]
		public string AMDesignator
		{
			get
			{
				// Falls back to the current thread culture's AMDesignator when nothing was set, so
				// the value read depends on the culture at read time; for example, under en-US an
				// unset designator reads as "AM".
				if(string.IsNullOrEmpty(_aMDesignator))
					return System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.AMDesignator;

				return _aMDesignator;
			}
			set => _aMDesignator = value;
		}

		/// <summary>
		/// 時刻情報 (時) をテキストで取得できるかどうかを表す値を取得または設定します。
		/// </summary>
		[DefaultValue(AmPmPattern.AmPmDesignator), SRDescription("DateAmPmDisplayField.Pattern")]
		public AmPmPattern Pattern
		{
			get => _pattern;
			set => _pattern = value;
		}

		/// <summary>
		/// 日付の時刻情報 (時) の書式を 12 時間形式で表示するときに、PM (正午以後) を表すテキストを取得または設定します。
		/// </summary>
		[SRDescription("DateAmPmDisplayField.PMDesignator")]
		public string PMDesignator
		{
			get
			{
				// Same fallback for PM, looked up in the current thread culture on every read.
				if(string.IsNullOrEmpty(_pMDesignator))
					return System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.PMDesignator;

				return _pMDesignator;
			}
			set => _pMDesignator = value;
		}

		/// <summary>
		/// Tests the stored field rather than the property, so a culture fallback value is never
		/// serialized.
		/// </summary>
		internal bool ShouldSerializeAMDesignator()
		{
			return !String.IsNullOrEmpty(_aMDesignator);
		}

		/// <summary>
		/// Setting null brings back the culture fallback in the getter.
		/// </summary>
		internal void ResetAMDesignator()
		{
			_aMDesignator = null;
		}

		internal bool ShouldSerializePMDesignator()
		{
			return !String.IsNullOrEmpty(_pMDesignator);
		}

		internal void ResetPMDesignator()
		{
			_pMDesignator = null;
		}

		/// <summary>
		/// Runs the inherited initialization first. It then copies each designator only when
		/// explicitly set and otherwise resets it on the field, so the field uses its own default
		/// rather than a culture string captured here. Pattern is always copied.
		/// </summary>
		internal override void InitializeEditingControl(object dateAmPmDisplayFieldValue)
		{
			base.InitializeEditingControl(dateAmPmDisplayFieldValue);

			DateAmPmDisplayField c = dateAmPmDisplayFieldValue as DateAmPmDisplayField;
	
			if(this.ShouldSerializeAMDesignator())
				c.AMDesignator = _aMDesignator;
			else
				c.ResetAMDesignator();

			c.Pattern = _pattern;

			if(this.ShouldSerializePMDesignator())
				c.PMDesignator = _pMDesignator;
			else
				c.ResetPMDesignator();
		}

		/// <summary>
		/// Unlike the base, the designators and Pattern are written whatever forText is, so
		/// text-only painting also sees the current AM/PM settings. Each call writes or resets them
		/// without comparing first.
		/// </summary>
		internal override void InitializePaintHelper(object dateInputDisplayFieldValue, bool forText, bool isGrayScale)
		{
			base.InitializePaintHelper(dateInputDisplayFieldValue, forText, isGrayScale);
			DateAmPmDisplayField c = dateInputDisplayFieldValue as DateAmPmDisplayField;

			if(this.ShouldSerializeAMDesignator())
				c.AMDesignator = _aMDesignator;
			else
				c.ResetAMDesignator();

			c.Pattern = _pattern;

			if( this.ShouldSerializePMDesignator() )
				c.PMDesignator = _pMDesignator;
			else
				c.ResetPMDesignator();
		}

		/// <summary>
		/// Builds the field that both Initialize methods above expect to receive.
		/// </summary>
		internal override DisplayField CreateEditingControlObject()
		{
			return new DateAmPmDisplayField();
		}
	}
}
