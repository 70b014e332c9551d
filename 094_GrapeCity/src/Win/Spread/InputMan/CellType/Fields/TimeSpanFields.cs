/*
 * Defines the editable time span fields of the text box editor, mirroring the display-only set.
 * Each wrapper creates a GrapeCity.Win.Views field in its constructor, stores it in the inherited
 * FieldImp, and forwards its properties and methods to it. TimeSpanInputField adds what editing
 * needs: a Value that can be set only while the implementation's container is a
 * FieldsEditorControl, and spin operations through ISpinable. The day, hour, minute, second and
 * decimal fields differ only in the implementation they create.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.Win.Views;
using SR = GrapeCity.Win.SR;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	/// <summary>
	/// テキストボックスエディタのタイムスパンフィールドの抽象的な基底クラスです。
	/// このクラスを継承することにより、独自のタイムスパンフィールドを作成することができます。 
	/// </summary>
	public abstract class TimeSpanField : Field
	{
		/// <summary>
		/// Protected; adds no members to Field.
		/// </summary>
		protected TimeSpanField() {}
	}

	/// <summary>
	/// テキストボックスエディタでユーザーが変更できないリテラル文字列を表す文字列を表示することを表すクラスです。
	/// </summary>
	internal class TimeSpanLiteralField : TimeSpanField
	{
		// Constructor
		//
		/// <summary>
		/// GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanLiteralField クラスの新しいインスタンスを初期化します。
		/// </summary>
		public TimeSpanLiteralField()
		{
			FieldImp = new GrapeCity.Win.Views.TimeSpanLiteralField();
		}
		/// <summary>
		/// 指定したテキストを持つ GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanLiteralField クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="literalText">フィールドの表示テキスト</param>
		public TimeSpanLiteralField(string literalText)
		{
			// The text is handed to the implementation as given.
			FieldImp = new GrapeCity.Win.Views.TimeSpanLiteralField(literalText);
		}

		/// <summary>
		/// リテラルの文字列を取得または設定します。
		/// </summary>
		[DefaultValue(" "), Browsable(true)]
		public string Text
		{
			get => FieldImp.LiteralText;
			set => FieldImp.LiteralText = value;
		}

		internal GrapeCity.Win.Views.TimeSpanLiteralField FieldImp
		{
			// The as cast yields null if the base FieldImp is of another type.
			get => base.FieldImp as GrapeCity.Win.Views.TimeSpanLiteralField;
			set => base.FieldImp = value;
		}
	}

	/// <summary>
	/// テキストボックスエディタでタイムスパンのプラスあるいはマイナスの符号を表示することを表すクラスです。
	/// </summary>
	/// <remarks>
	/// あらかじめタイムスパンが保持するサイン状態に応じて、プラスかマイナスのいずれか一方を表示することにより、ユーザーがプラス/マイナスを切り替えることを防止します。
	///	</remarks>
	internal class TimeSpanSignField : TimeSpanField
	{
		// Constructors
		//
		/// <summary>
		/// GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanSignField クラスの新しいインスタンスを初期化します。
		/// </summary>
		public TimeSpanSignField()
		{
			FieldImp = new GrapeCity.Win.Views.TimeSpanSignField();
		}

		/// <summary>
		/// 指定したテキストを持つ GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanSignField クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="positivePattern">プラスのサインの書式</param>
		/// <param name="negativePattern">マイナスのサインの書式</param>
		public TimeSpanSignField(string positivePattern, string negativePattern)
		{
			// Both patterns go straight to the implementation, which also supplies SignState.
			FieldImp = new GrapeCity.Win.Views.TimeSpanSignField(positivePattern, negativePattern);
		}

		/// <summary>
		/// マイナスのサインの書式を取得または設定します。
		/// </summary> 
		[SRDescription("TimeSpanSignField.NegativePattern")]
		public string NegativePattern
		{
			get => FieldImp.NegativePattern;
			set => FieldImp.NegativePattern = value;
		}

		/// <summary>
		/// プラスのサインの書式を取得または設定します。
		/// </summary>
		[SRDescription("TimeSpanSignField.PositivePattern"), DefaultValue("")]
		public string PositivePattern
		{
			get => FieldImp.PositivePattern;
			set => FieldImp.PositivePattern = value;
		}

		/// <summary>
		/// サインの状態を取得します。
		/// </summary>
		[Browsable(false)]
		public SignState SignState => FieldImp.SignState;

		internal GrapeCity.Win.Views.TimeSpanSignField FieldImp
		{
			get => base.FieldImp as GrapeCity.Win.Views.TimeSpanSignField;
			set => base.FieldImp = value;
		}

		internal bool ShouldSerializeNegativePattern()
		{
			// Same culture comparison as TimeSpanSignDisplayField: a pattern equal to the current
			// thread culture's NegativeSign is left out of serialization.
			return (NegativePattern != System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign);
		}

		internal void ResetNegativePattern()
		{
			// After this, ShouldSerializeNegativePattern returns false under the same culture.
			NegativePattern = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign;
		}
	}

	/// <summary>
	/// 日、時、分、秒、小数部の値が入るフィールドの抽象的な基底クラスです。
	/// </summary>
	internal abstract class TimeSpanInputField : TimeSpanField, ISpinable
	{
		// Properties
		//
		/// <summary>
		/// 日、時、分、秒、小数部の値が入る領域にいくつのプロンプト文字を表示するかを表す整数を取得または設定します。
		/// </summary>
		[SRDescription("TimeSpanInputField.Digits"), DefaultValue(1)]
		public int Digits
		{
			get => FieldImp.Digits;
			set => FieldImp.Digits = value;
		}

		/// <summary>
		/// 日、時、分、秒、小数部の値を表すオブジェクトを取得または設定します。
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public Nullable<Int32> Value
		{
			get => FieldImp.Value;

			set
			{
				// The checks run in order: container first, then sign, then the implementation's
				// own validation.
				if(FieldImp.Container is not FieldsEditorControl)
					throw new InvalidOperationException(SR.GetString("Field_CannotSetText"));

				// Negative values are refused before they reach the implementation. A null value
				// passes, because a lifted comparison with null is false, and goes on to SetValue.
				if(value < 0)
					throw new ArgumentException(SR.GetString("InvalidArgument", "Value", value.ToString()), "value");

				try
				{
					// An ArgumentException from SetValue is rethrown with the same message and
					// parameter name as the negative case, so callers see one error form for every
					// rejected value.
					FieldImp.SetValue(value);
				}
				catch(ArgumentException)
				{
					throw new ArgumentException(SR.GetString("InvalidArgument", "Value", value.ToString()), "value");
				}
			}
		}

		/// <summary>
		/// 日、時、分、秒、小数部の値が入る領域のプロンプト文字を取得または設定します。
		/// </summary>
		[SRDescription("TimeSpanInputField.PromptChar")]
		public char PromptChar
		{
			get => FieldImp.PromptChar;
			set => FieldImp.PromptChar = value;
		}

		internal GrapeCity.Win.Views.TimeSpanInputField FieldImp
		{
			get => base.FieldImp as GrapeCity.Win.Views.TimeSpanInputField;
			set => base.FieldImp = value;
		}

		internal bool ShouldSerializePromptChar()
		{
			// Whether PromptChar is serialized, and what a reset restores, are decided by the
			// implementation.
			return FieldImp.ShouldSerializePromptChar();
		}

		internal void ResetPromptChar()
		{
			FieldImp.ResetPromptChar();
		}

		/// <summary>
		/// [上]ボタンまたは[下]ボタンにより 1 回のスクロールで値が増減する量を表す整数を取得または設定します。
		/// </summary>
		[SRDescription("ISpinable.SpinIncrement")]
		public int SpinIncrement
		{
			get => FieldImp.SpinIncrement;
			set => FieldImp.SpinIncrement = value;
		}

		/// <summary>
		/// フィールドで保持する値を既定のスクロール量だけデクリメントします。
		/// </summary>
		public void SpinDown()
		{
			// Both SpinDown and SpinUp overloads only forward to the implementation; the
			// parameterless ones use its step.
			FieldImp.SpinDown();
		}
		/// <summary>
		/// フィールドで保持する値を指定された値だけデクリメントします。
		/// </summary>
		/// <param name="increment">スクロールごとに増減する値</param>
		public void SpinDown(int increment)
		{
			FieldImp.SpinDown(increment);
		}
		/// <summary>
		/// フィールドで保持する値を既定のスクロール量だけインクリメントします。
		/// </summary>
		public void SpinUp()
		{
			FieldImp.SpinUp();
		}
		/// <summary>
		/// フィールドで保持する値を指定された値だけインクリメントします。
		/// </summary>
		/// <param name="increment">スクロールごとに増減する値</param>
		public void SpinUp(int increment)
		{
			FieldImp.SpinUp(increment);
		}

		/// <summary>
		/// This explicit interface member throws NotSupportedException; spinning is reached through
		/// SpinUp and SpinDown instead.
		/// </summary>
		void ISpinable.Spin(int increment, bool wrap)
		{
			throw new NotSupportedException();
		}

		internal virtual bool ShouldSerializeSpinIncrement()
		{
			// Virtual so derived fields can change how SpinIncrement is serialized; the default
			// asks the implementation.
			return FieldImp.ShouldSerializeSpinIncrement();
		}

		internal virtual void ResetSpinIncrement()
		{
			FieldImp.ResetSpinIncrement();
		}

		/// <summary>
		/// Protected; concrete subclasses assign FieldImp in their constructors.
		/// </summary>
		protected TimeSpanInputField() {}
	}

	/// <summary>
	/// テキストボックスエディタでタイムスパンの日の値が入るフィールドを表すクラスです。
	/// </summary>
	internal class TimeSpanDayField : TimeSpanInputField
	{
		// Constructors
		//
		/// <summary>
		/// GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanDayField クラスの新しいインスタンスを初期化します。
		/// </summary>
		public TimeSpanDayField()
		{
			// The concrete editable fields differ only in the implementation type they create; the
			// digits overload passes the display width through unchanged.
			FieldImp = new GrapeCity.Win.Views.TimeSpanDayField();
		}
		/// <summary>
		/// 指定した表示桁を持つ GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanDayField クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="digits">日の値の表示桁</param>
		public TimeSpanDayField(int digits)
		{
			FieldImp = new GrapeCity.Win.Views.TimeSpanDayField(digits);
		}
	}

	/// <summary>
	/// テキストボックスエディタでタイムスパンの時の値が入るフィールドを表すクラスです。
	/// </summary>
	internal class TimeSpanHourField : TimeSpanInputField
	{
		// Constructors
		//
		/// <summary>
		/// GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanHourField クラスの新しいインスタンスを初期化します。
		/// </summary>
		public TimeSpanHourField()
		{
			// Same shape as the day field, using the hour implementation.
			FieldImp = new GrapeCity.Win.Views.TimeSpanHourField();
		}
		/// <summary>
		/// 指定した表示桁を持つ GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanHourField クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="digits">時の値の表示桁</param>
		public TimeSpanHourField(int digits)
		{
			FieldImp = new GrapeCity.Win.Views.TimeSpanHourField(digits);
		}
	}

	/// <summary>
	/// テキストボックスエディタでタイムスパンの分の値が入るフィールドを表すクラスです。
	/// </summary>
	internal class TimeSpanMinuteField : TimeSpanInputField
	{
		// Constructors
		//
		/// <summary>
		/// GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanMinuteField クラスの新しいインスタンスを初期化します。
		/// </summary>
		public TimeSpanMinuteField()
		{
			// Same shape, using the minute implementation.
			FieldImp = new GrapeCity.Win.Views.TimeSpanMinuteField();
		}
		/// <summary>
		/// 指定した表示桁を持つ GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanMinuteField クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="digits">分の値の表示桁</param>
		public TimeSpanMinuteField(int digits)
		{
			FieldImp = new GrapeCity.Win.Views.TimeSpanMinuteField(digits);
		}
	}

	/// <summary>
	/// テキストボックスエディタでタイムスパンの秒の値が入るフィールドを表すクラスです。
	/// </summary>
	internal class TimeSpanSecondField : TimeSpanInputField
	{
		// Constructors
		//
		/// <summary>
		/// GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanSecondField クラスの新しいインスタンスを初期化します。
		/// </summary>
		public TimeSpanSecondField()
		{
			// Same shape, using the second implementation.
			FieldImp = new GrapeCity.Win.Views.TimeSpanSecondField();
		}
		/// <summary>
		/// 指定した表示桁を持つ GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanSecondField クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="digits">秒の値の表示桁</param>
		public TimeSpanSecondField(int digits)
		{
			FieldImp = new GrapeCity.Win.Views.TimeSpanSecondField(digits);
		}
	}

	/// <summary>
	/// テキストボックスエディタでタイムスパンの小数部の値が入るフィールドを表すクラスです。
	/// </summary>
	internal class TimeSpanDecimalField : TimeSpanInputField
	{
		// Constructors
		//
		/// <summary>
		/// GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanDecimalField クラスの新しいインスタンスを初期化します。
		/// </summary>
		public TimeSpanDecimalField()
		{
			// Same shape, using the decimal implementation.
			FieldImp = new GrapeCity.Win.Views.TimeSpanDecimalField();
		}
		/// <summary>
		/// 指定した表示桁を持つ GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanDecimalField クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="digits">小数部の値の表示桁</param>
		public TimeSpanDecimalField(int digits)
		{
			FieldImp = new GrapeCity.Win.Views.TimeSpanDecimalField(digits);
		}
	}
}
