using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace GrapeCity.Win.Calendar
{
	/// <summary>
	/// 
	/// <div class="overviewDiv">
	/// <p><b>Line の概要</b></p>
	/// <p>Line は、線のスタイルを定義する構造体です。</p>
	/// </div>
	/// 
	/// </summary>
	[Serializable, TypeConverter(typeof(LineConverter))]
	public struct Line : ISerializable
	{
		/// <summary>
		/// 
		/// <div class="remarksDiv">
		/// <p><b>Empty の解説</b></p>
		/// <p>Empty フィールドは実際に境界線として使用される構造体ではありません。</p>
		/// <p>場合によってはコントロールの仕様が Empty と設定されますが、基本的に <see cref="Style"/> に None を設定して
		/// 境界線を表示しないように設定するのが一般的です。</p>
		/// </div>
		/// 
		/// </summary>
		public static readonly Line Empty = new Line(LineStyle.None, Color.Empty);
		/// <summary>
		/// As a struct, a Line read from a property is a copy, so setting Style or Color on it
		/// leaves the stored value unchanged.
		/// </summary>
		private LineStyle _style;
		private Color _color;

		/// <summary>
		/// <see cref="GrapeCity.Win.Calendar.Line"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="lineStyle">線のスタイル。</param>
		/// <param name="color">線の色。</param>
		public Line(LineStyle lineStyle, Color color)
		{
			_style = lineStyle;
			_color = color;
		}

		/// <summary>
		/// 線のスタイルを取得または設定します。
		/// </summary>
		/// <value>
		/// 線のスタイルを指定する <see cref="GrapeCity.Win.Calendar.LineStyle"/> の値。
		/// </value>
		[SRDescription("Line.Style")]
		[Editor("GrapeCity.Win.Calendar.Design.Client.LineStyleEditor", typeof(UITypeEditor))]
		public LineStyle Style
		{
			get { return _style; }
			set
			{
				// Undefined values, such as a cast integer, throw so that LineWidth can index its
				// table with the stored style.
				if (!Enum.IsDefined(typeof(LineStyle), value))
					throw new ArgumentException();
				_style = value;
			}
		}

		/// <summary>
		/// 固定サイズの線の色を取得または設定します。
		/// </summary>
		/// <value>
		/// <see cref="System.Drawing.Color"/> 構造体。
		/// </value>
		[SRDescription("Line.Color")]
		public Color Color
		{
			get { return _color; }
			set
			{
				if (value != _color)
				{
					_color = value;
				}
			}
		}

		internal int LineWidth()
		{
			int[] widthList = { 0, 1, 1, 1, 1, 1, 1, 3, 2, 2, 2 };
			// Indexed by the style's underlying integer; the table has 11 entries, so a value
			// outside 0 to 10 throws IndexOutOfRangeException.
			return widthList[(int)_style];
		}

		/// <summary>
		/// 境界線オブジェクトと指定されたオブジェクトの内容を比較します。
		/// </summary>
		/// <param name="obj">比較対象となるオブジェクト。</param>
		/// <returns>
		/// 指定されたオブジェクトがこのインスタンスと等しい場合は true、そうでない場合は false。
		/// </returns>
		public override bool Equals(object obj)
		{
			if (!(obj is Line))
				return false;
			Line l = (Line)obj;
			// Color compares its stored fields, so a named colour and an ARGB colour with the same
			// components are not equal.
			return Color == l.Color && Style == l.Style;
		}

		/// <summary>
		/// 特定の型のハッシュ関数として機能します。
		/// </summary>
		/// <returns>
		/// 現在のオブジェクトのハッシュ コード。
		/// </returns>
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// この<see cref="GrapeCity.Win.Calendar.Line"/>の <see cref="GrapeCity.Win.Calendar.Line.Color"/> と <see cref="GrapeCity.Win.Calendar.Line.Style"/> の表現を文字列として取得します。
		/// </summary>
		public override string ToString()
		{
			// Colour comes first and style second, for example "Color [Red], Solid" when the style
			// has a member named Solid.
			return string.Format("{0}, {1}", Color, Style);
		}

		/// <summary>
		/// Deserialization constructor required by ISerializable; the keys "Style" and "Color" must
		/// match those written in GetObjectData.
		/// </summary>
		private Line(SerializationInfo info, StreamingContext context)
		{
			_style = (LineStyle)info.GetValue("Style", typeof(LineStyle));
			_color = (Color)info.GetValue("Color", typeof(Color));
		}

		#region ISerializable メンバ

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Renaming either key breaks reading of data written earlier.
			info.AddValue("Style", _style);
			info.AddValue("Color", _color);
		}

		#endregion //ISerializable メンバ
	}
}
