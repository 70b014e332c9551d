/*
 * Defines the display-only time span fields as thin wrappers. Each constructor creates the
 * matching GrapeCity.Win.Views implementation and stores it in the inherited DisplayFieldImp, and
 * each property reads or writes that implementation, so no state is kept in the wrapper. Each
 * class redeclares DisplayFieldImp with a narrower type through an as cast, which lets its members
 * reach its own implementation. The day, hour, minute, second and decimal fields share PromptChar
 * and Digits through TimeSpanInputDisplayField and differ only in the implementation they create.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.Win.Views;
using SR = GrapeCity.Win.SR;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	/// <summary>
	/// 参照専用のタイムスパンフィールドの抽象的な基底クラスです。
	/// このクラスを継承することにより、独自のタイムスパン参照専用フィールドを作成することができます。 
	/// </summary>
	public abstract class TimeSpanDisplayField : DisplayField
	{
		/// <summary>
		/// Protected, so only derived classes can construct it; it adds no members to DisplayField.
		/// </summary>
		protected TimeSpanDisplayField() {}
	}

	/// <summary>
	/// テキストを参照専用フィールドの表示領域に表示することを表すクラスです。
	/// </summary>
	internal class TimeSpanLiteralDisplayField : TimeSpanDisplayField
	{
		// Constructors
		//
		/// <summary>
		/// GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanLiteralDisplayField クラスの新しいインスタンスを初期化します。
		/// </summary>
		public TimeSpanLiteralDisplayField()
		{
			DisplayFieldImp = new GrapeCity.Win.Views.TimeSpanLiteralDisplayField();
		}

		/// <summary>
		/// 指定したテキストを持つ GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanLiteralDisplayField クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="literalText">参照専用フィールドの表示領域に表示するテキスト</param>
		public TimeSpanLiteralDisplayField(string literalText)
		{
			// The text is handed to the implementation as given.
			DisplayFieldImp = new GrapeCity.Win.Views.TimeSpanLiteralDisplayField(literalText);
		}

		/// <summary>
		/// 参照専用フィールドの表示領域に表示されるテキストを取得または設定します。
		/// </summary>
		[DefaultValue(" "), Browsable(true)]
		public string Text
		{
			// The text lives only in the implementation, so the wrapper and the implementation
			// always agree.
			get => DisplayFieldImp.LiteralText;
			set => DisplayFieldImp.LiteralText = value;
		}

		internal GrapeCity.Win.Views.TimeSpanLiteralDisplayField DisplayFieldImp
		{
			// Returns null if the base holds an implementation of another type.
			get => base.DisplayFieldImp as GrapeCity.Win.Views.TimeSpanLiteralDisplayField;
			set => base.DisplayFieldImp = value;
		}
	}

	/// <summary>
	/// タイムスパンのプラスまたはマイナスの符号を参照専用フィールドの表示領域に表示することを表すクラスです。
	/// </summary>
	internal class TimeSpanSignDisplayField : TimeSpanDisplayField
	{
		/// <summary>初期化します。</summary>
		public TimeSpanSignDisplayField()
		{
			DisplayFieldImp = new GrapeCity.Win.Views.TimeSpanSignDisplayField();
		}

		/// <summary>初期化します。</summary>
		/// <param name="positivePattern">プラスのサインの書式</param>
		/// <param name="negativePattern">マイナスのサインの書式</param>
		public TimeSpanSignDisplayField(string positivePattern, string negativePattern)
		{
			// Both patterns go straight to the implementation, which also supplies SignState.
			DisplayFieldImp = new GrapeCity.Win.Views.TimeSpanSignDisplayField(positivePattern, negativePattern);
		}

		/// <summary>サインの状態を表します。</summary>
		[Browsable(false)]
		public SignState SignState => DisplayFieldImp.SignState;

		/// <summary>
		/// マイナスのサインの書式を取得または設定します。
		/// </summary> 
		[SRDescription("TimeSpanSignDisplayField.NegativePattern")]
		public string NegativePattern
		{
			get => DisplayFieldImp.NegativePattern;
			set => DisplayFieldImp.NegativePattern = value;
		}

		/// <summary>
		/// プラスのサインの書式を取得または設定します。
		/// </summary>
		[SRDescription("TimeSpanSignDisplayField.PositivePattern"), DefaultValue("")]
		public string PositivePattern
		{
			get => DisplayFieldImp.PositivePattern;
			set => DisplayFieldImp.PositivePattern = value;
		}

		internal GrapeCity.Win.Views.TimeSpanSignDisplayField DisplayFieldImp
		{
			get => base.DisplayFieldImp as GrapeCity.Win.Views.TimeSpanSignDisplayField;
			set => base.DisplayFieldImp = value;
		}

		internal bool ShouldSerializeNegativePattern()
		{
			// Serialized only when the pattern differs from the current thread culture's
			// NegativeSign. For example, under a culture whose sign is "-", a pattern of "-" is
			// left out and "(-)" is written. The culture is read at the moment of the check.
			return (NegativePattern != System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign);
		}

		internal void ResetNegativePattern()
		{
			// Resetting stores the culture's NegativeSign, so ShouldSerializeNegativePattern then
			// returns false under that same culture.
			NegativePattern = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign;
		}
	}

	/// <summary>
	/// タイムスパンの日、時、分、秒、小数部の値を表示することを表す抽象クラスです。
	/// </summary>
	internal abstract class TimeSpanInputDisplayField : TimeSpanDisplayField
	{
		// Properties
		//
		/// <summary>
		/// 日、時、分、秒、小数部の値が入る領域のプロンプト文字を取得または設定します。
		/// </summary>
		[SRDescription("TimeSpanInputDisplayField.PromptChar")]
		public char PromptChar
		{
			get => DisplayFieldImp.PromptChar;
			set => DisplayFieldImp.PromptChar = value;
		}

		/// <summary>
		/// 日、時、分、秒、小数部の値の表示桁を表す整数を取得または設定します。
		/// </summary>
		[SRDescription("TimeSpanInputDisplayField.Digits"), DefaultValue(1)]
		public int Digits
		{
			get => DisplayFieldImp.Digits;
			set => DisplayFieldImp.Digits = value;
		}

		internal GrapeCity.Win.Views.TimeSpanInputDisplayField DisplayFieldImp
		{
			get => base.DisplayFieldImp as GrapeCity.Win.Views.TimeSpanInputDisplayField;
			set => base.DisplayFieldImp = value;
		}

		internal bool ShouldSerializePromptChar()
		{
			// The serialization and reset decisions for PromptChar are left to the implementation.
			return DisplayFieldImp.ShouldSerializePromptChar();
		}

		internal void ResetPromptChar()
		{
			DisplayFieldImp.ResetPromptChar();
		}

		/// <summary>
		/// Protected; the concrete day, hour, minute, second and decimal classes set
		/// DisplayFieldImp in their constructors.
		/// </summary>
		protected TimeSpanInputDisplayField() {}
	}

	/// <summary>
	/// 参照専用フィールドの表示領域にタイムスパンの日の値を表示することを表すクラスです。
	/// </summary>
	internal class TimeSpanDayDisplayField : TimeSpanInputDisplayField
	{
		/// <summary>
		/// クラスの新しいインスタンスを初期化します。
		/// </summary>
		public TimeSpanDayDisplayField()
		{
			// The concrete fields differ only in the implementation type they create; the digits
			// overload passes the display width through unchanged.
			DisplayFieldImp = new GrapeCity.Win.Views.TimeSpanDayDisplayField();
		}
		/// <summary>
		/// クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="digits">日の値の表示桁</param>
		public TimeSpanDayDisplayField(int digits)
		{
			DisplayFieldImp = new GrapeCity.Win.Views.TimeSpanDayDisplayField(digits);
		}
	}

	/// <summary>
	/// 参照専用フィールドの表示領域にタイムスパンの時の値を表示することを表すクラスです。
	/// </summary>
	internal class TimeSpanHourDisplayField : TimeSpanInputDisplayField
	{
		/// <summary>
		/// クラスの新しいインスタンスを初期化します。
		/// </summary>
		public TimeSpanHourDisplayField()
		{
			// Same shape as the day field, using the hour implementation.
			DisplayFieldImp = new GrapeCity.Win.Views.TimeSpanHourDisplayField();
		}
		/// <summary>
		/// クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="digits">時の値の表示桁</param>
		public TimeSpanHourDisplayField(int digits)
		{
			DisplayFieldImp = new GrapeCity.Win.Views.TimeSpanHourDisplayField(digits);
		}
	}

	/// <summary>
	/// 参照専用フィールドの表示領域にタイムスパンの分の値を表示することを表すクラスです。
	/// </summary>
	internal class TimeSpanMinuteDisplayField : TimeSpanInputDisplayField
	{
		/// <summary>
		/// クラスの新しいインスタンスを初期化します。
		/// </summary>
		public TimeSpanMinuteDisplayField()
		{
			// Same shape, using the minute implementation.
			DisplayFieldImp = new GrapeCity.Win.Views.TimeSpanMinuteDisplayField();
		}
		/// <summary>
		/// クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="digits">分の値の表示桁</param>
		public TimeSpanMinuteDisplayField(int digits)
		{
			DisplayFieldImp = new GrapeCity.Win.Views.TimeSpanMinuteDisplayField(digits);
		}
	}

	/// <summary>
	/// 参照専用フィールドの表示領域にタイムスパンの秒の値を表示することを表すクラスです。
	/// </summary>
	internal class TimeSpanSecondDisplayField : TimeSpanInputDisplayField
	{
		/// <summary>
		/// クラスの新しいインスタンスを初期化します。
		/// </summary>
		public TimeSpanSecondDisplayField()
		{
			// Same shape, using the second implementation.
			DisplayFieldImp = new GrapeCity.Win.Views.TimeSpanSecondDisplayField();
		}
		/// <summary>
		/// クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="digits">秒の値の表示桁</param>
		public TimeSpanSecondDisplayField(int digits)
		{
			DisplayFieldImp = new GrapeCity.Win.Views.TimeSpanSecondDisplayField(digits);
		}
	}

	/// <summary>
	/// 参照専用フィールドの表示領域にタイムスパンの小数部の値を表示することを表すクラスです。
	/// </summary>
	internal class TimeSpanDecimalDisplayField : TimeSpanInputDisplayField
	{
		/// <summary>
		/// クラスの新しいインスタンスを初期化します。
		/// </summary>
		public TimeSpanDecimalDisplayField()
		{
			// Same shape, using the decimal implementation.
			DisplayFieldImp = new GrapeCity.Win.Views.TimeSpanDecimalDisplayField();
		}
		/// <summary>
		/// クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="digits">小数部の値の表示桁</param>
		public TimeSpanDecimalDisplayField(int digits)
		{
			DisplayFieldImp = new GrapeCity.Win.Views.TimeSpanDecimalDisplayField(digits);
		}
	}
}
