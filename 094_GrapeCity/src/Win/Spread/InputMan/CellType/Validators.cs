/*
 * Defines the validation items that plug into Validator<Control>. Each item's Validate first calls
 * CheckTarget, then judges the target control's Text, and GetDefaultInvalidMessage supplies a
 * resource string. String items check for empty text, whether the text parses as a chosen type,
 * include and exclude lists, surrogate characters, a regular expression and balanced paired
 * characters described by PairChar. Number and date items parse Text and hand range or comparison
 * logic to proxy items from GcNumberValidator and GcDateTimeValidator, copying Enable and
 * InvalidMessage onto the proxy on every call. The compare-control items also listen to the other
 * control's Validating event, so editing that control re-runs validation of Target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	#region StringValidateItems

	/// <summary>
	/// 空文字ではない場合True
	/// </summary>
	internal class EmptyText : Validator<Control>.ValidateItem
	{
		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public EmptyText()
		{
		}

		internal override string GetDefaultInvalidMessage()
		{
			return SR.GetString("EmptyText.DefaultInvalidMessage");
		}

		/// <summary>
		/// バリデートを行います。
		/// </summary>
		/// <returns></returns>
		protected override bool Validate()
		{
			CheckTarget();
			// Only null or "" fails; whitespace such as " " counts as text and passes.
			return !string.IsNullOrEmpty(Target.Text);
		}
	}

	/// <summary>
	/// 指定型へ切り替え可能な場合にTrue
	/// </summary>
	internal class InvalidType : Validator<Control>.ValidateItem
	{
		/// <summary>
		/// Decimal is the default and matches the DefaultValue attribute, so the designer does not
		/// persist it.
		/// </summary>
		private ExpectedType _type = ExpectedType.Decimal;

		/// <summary>
		/// 期待値の型の指定
		/// </summary>
		[SRDescription("InvalidType.ExpectedType")]
		[DefaultValue(ExpectedType.Decimal)]
		public ExpectedType ExpectedType
		{
			get { return _type; }
			set { _type = value; }
		}

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public InvalidType()
		{
		}

		internal override string GetDefaultInvalidMessage()
		{
			return SR.GetString("InvalidType.DefaultInvalidMessage");
		}

		/// <summary>
		/// バリデートを行います。
		/// </summary>
		/// <returns></returns>
		protected override bool Validate()
		{
			CheckTarget();
			// Each TryParse uses the current culture and its default styles, so "1,000.5" passes
			// Decimal under a culture that uses comma grouping. Integer is tested as long, so
			// "3000000000" passes although it exceeds int. Byte accepts "255" but not "256". Any
			// enum value without a case throws NotSupportedException.
			switch (ExpectedType)
			{
				case ExpectedType.Decimal:
					decimal d;
					return decimal.TryParse(Target.Text, out d);
				case ExpectedType.DateTime:
					DateTime dt;
					return DateTime.TryParse(Target.Text, out dt);
				case ExpectedType.TimeSpan:
					TimeSpan ts;
					return TimeSpan.TryParse(Target.Text, out ts);
				case ExpectedType.Byte:
					byte b;
					return byte.TryParse(Target.Text, out b);
				case ExpectedType.Integer:
					long l;
					return long.TryParse(Target.Text, out l);
				default:
					throw new NotSupportedException();
			}
		}
	}

	/// <summary>
	/// 指定した文字列に含まれていない場合にTrue
	/// </summary>
	internal class IncludeList : Validator<Control>.ValidateItem
	{
		private string[] _includeList;

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public IncludeList()
		{
		}

		internal override string GetDefaultInvalidMessage()
		{
			return SR.GetString("IncludeList.DefaultInvalidMessage");
		}

		/// <summary>
		/// バリデートを行います。
		/// </summary>
		/// <returns></returns>
		protected override bool Validate()
		{
			CheckTarget();
			// Uses an ordinal, case-sensitive equality test; with a null or empty list, nothing
			// can match and the item always fails. The field is read directly, so the check never
			// allocates the empty array that Candidates would.
			if (_includeList != null)
			{
				foreach (string include in _includeList)
				{
					if (include == Target.Text)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 候補となる文字列を取得／設定します。
		/// </summary>
		[SRDescription("IncludeList.Candidates")]
		public string[] Candidates
		{
			get
			{
				if (_includeList == null)
					_includeList = new string[0];
				return _includeList;
			}
			set
			{
				_includeList = value;
			}
		}
	}

	/// <summary>
	/// 指定した文字列に含まれている場合にFalse
	/// </summary>
	internal class ExcludeList : Validator<Control>.ValidateItem
	{
		private string[] _excludeList;

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public ExcludeList()
		{
		}

		/// <summary>
		/// 除外する候補の文字列を取得／設定します。
		/// </summary>
		[SRDescription("ExcludeList.Candidates")]
		public string[] Candidates
		{
			get
			{
				if (_excludeList == null)
					_excludeList = new string[0];
				return _excludeList;
			}
			set
			{
				_excludeList = value;
			}
		}

		/// <summary>
		/// バリデートを行います。
		/// </summary>
		/// <returns></returns>
		protected override bool Validate()
		{
			CheckTarget();
			// The inverse of IncludeList: an empty list passes everything, and text equal to any
			// entry (exact case) fails.
			if (_excludeList != null)
			{
				foreach (string exclude in _excludeList)
				{
					if (exclude == Target.Text)
						return false;
				}
			}
			return true;
		}

		internal override string GetDefaultInvalidMessage()
		{
			return SR.GetString("ExcludeList.DefaultInvalidMessage");
		}
	}

	/// <summary>
	/// サロゲートペア文字があった場合False
	/// </summary>
	internal class SurrogateChar : Validator<Control>.ValidateItem
	{
		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public SurrogateChar()
		{
		}

		internal override string GetDefaultInvalidMessage()
		{
			return SR.GetString("SurrogateChar.DefaultInvalidMessage");
		}

		/// <summary>
		/// バリデートを行います。
		/// </summary>
		/// <returns></returns>
		protected override bool Validate()
		{
			CheckTarget();
			// Any surrogate code unit fails, whether paired or lone, so text containing an emoji
			// fails while text in the Basic Multilingual Plane passes.
			if (!string.IsNullOrEmpty(Target.Text))
			{
				string s = Target.Text;
				for (int i = 0; i < s.Length; i++)
				{
					char c = s[i];
					if (char.IsSurrogate(c))
						return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// 正規表現でのチェック
	/// </summary>
	internal class RegularExpression : Validator<Control>.ValidateItem
	{
		private string _regularExpression = string.Empty;

		private const RegexOptions DefaultRegexOptions = RegexOptions.None;
		private RegexOptions _regexOptions;

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public RegularExpression()
		{
		}

		/// <summary>
		/// 正規表現を取得／設定します。
		/// </summary>
		[SRDescription("RegularExpression.Expression")]
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.RegexTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
		[DefaultValue("")]
		public string Expression
		{
			get { return _regularExpression; }
			set
			{
				// Null is stored as "", so the Regex constructor in Validate never receives null;
				// an empty pattern matches every string.
				if (string.IsNullOrEmpty(value))
				{
					_regularExpression = string.Empty;
				}
				else
				{
					_regularExpression = value;
				}
			}
		}

		/// <summary>
		/// 正規表現パターンに対する正規表現オプションの取得／設定を行います。
		/// </summary>
		[SRDescription("RegularExpression.RegexOptions")]
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.RegexOptionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
		[DefaultValue(DefaultRegexOptions)]
		public RegexOptions RegexOptions
		{
			get { return _regexOptions; }
			set
			{
				// Rejects negative values and any flag at or above 1024, so only the low ten
				// option bits can be set.
				if (value < 0 || ((int)value >> 10) != 0)
					throw new ArgumentOutOfRangeException("value");
				// ECMAScript may only be combined with IgnoreCase, Multiline, Compiled and
				// CultureInvariant, the same combination Regex itself requires. Checking here
				// makes ECMAScript|Singleline fail when set rather than later in Validate.
				if (((value & RegexOptions.ECMAScript) != 0) && ((value & ~(RegexOptions.ECMAScript | RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant)) != 0))
					throw new ArgumentOutOfRangeException("value");
				_regexOptions = value;
			}
		}

		internal override string GetDefaultInvalidMessage()
		{
			return SR.GetString("RegularExpression.DefaultInvalidMessage");
		}

		/// <summary>
		/// バリデートを行います。
		/// </summary>
		/// <returns></returns>
		protected override bool Validate()
		{
			CheckTarget();
			// Builds a new Regex on each call, so a malformed pattern surfaces here as
			// ArgumentException. IsMatch succeeds on a match anywhere in the text: pattern \d
			// passes "a1", so anchor with ^ and $ to require the whole text.
			Regex regex = new Regex(Expression, RegexOptions);
			bool isMatch = regex.IsMatch(Target.Text);
			return isMatch;
		}
	}

	/// <summary>
	/// 文字が混在している場合False
	/// </summary>
	internal class InvalidPairChar : Validator<Control>.ValidateItem
	{
		private CollectionBase<PairChar> _pairCharCollection;

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public InvalidPairChar()
		{
		}

		/// <summary>
		/// 文字列の組を表す文字の取得／設定を行います。
		/// </summary>
		[SRDescription("InvalidPairChar.PairChars")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.PairCharCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
		public CollectionBase<PairChar> PairChars
		{
			get
			{
				if (_pairCharCollection == null)
					_pairCharCollection = new CollectionBase<PairChar>();
				return _pairCharCollection;
			}
			set { _pairCharCollection = value; }
		}

		/// <summary>
		/// The designer persists the collection only when it has entries; reading PairChars here
		/// creates the empty collection if none exists yet.
		/// </summary>
		internal bool ShouldSerializePairChars()
		{
			return PairChars != null && PairChars.Count > 0;
		}

		internal override string GetDefaultInvalidMessage()
		{
			return SR.GetString("InvalidPairChar.DefaultInvalidMessage");
		}

		/// <summary>
		/// バリデートを行います。
		/// </summary>
		/// <returns></returns>
		protected override bool Validate()
		{
			CheckTarget();
			// Stack matching over token characters only; other characters are ignored. With the
			// pair ( ), "(a(b))" pushes (, pushes (, then pops twice and passes. "(a" leaves one
			// entry and fails. ")(" pushes both, because ) followed by ( is not Left then Right,
			// and fails. A pair whose Left and Right are the same character, such as quotes,
			// pushes on the first and pops on the second.
			Stack<char> stack = new Stack<char>();
			string targetText = Target.Text;
			for (int i = 0; i < targetText.Length; i++)
			{
				char eachChar = targetText[i];
				if (IsToken(eachChar))
				{
					if (stack.Count == 0)
						stack.Push(eachChar);
					else
					{
						char peek = stack.Peek();
						if (Match(peek, eachChar))
							stack.Pop();
						else
							stack.Push(eachChar);
					}
				}
			}
			return stack.Count == 0;
		}

		/// <summary>
		/// The top of the stack must be a Left and the current character its Right in the same
		/// PairChar; a Right that appears before its Left never pops.
		/// </summary>
		private bool Match(char left, char right)
		{
			if (PairChars == null)
				return false;
			for (int i = 0; i < PairChars.Count; i++)
			{
				if (PairChars[i].Left == left && PairChars[i].Right == right)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Pairs whose Left or Right is still '\0' are ignored, so a half-filled PairChar added in
		/// the designer does not make its one set character a token.
		/// </summary>
		private bool IsToken(char c)
		{
			if (PairChars == null)
				return false;
			for (int i = 0; i < PairChars.Count; i++)
			{
				if (PairChars[i].IsValid)
				{
					if (PairChars[i].Left == c || PairChars[i].Right == c)
						return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// 文字列の組を表すクラス
	/// </summary>
	internal class PairChar : IComparable, ICloneable
	{
		/// <summary>
		/// A PairChar made with the parameterless constructor starts with both characters '\0' and
		/// reports IsValid false until both are set. The setters and the two-argument constructor
		/// reject '\0' with ArgumentException.
		/// </summary>
		private char _left;
		private char _right;

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public PairChar()
		{
		}

		/// <summary>
		/// 指定パラメータでインスタンスを初期化します。
		/// </summary>
		/// <param name="left"></param>
		/// <param name="right"></param>
		public PairChar(char left, char right)
		{
			Check(left);
			Check(right);
			_left = left;
			_right = right;
		}

		private void Check(char left)
		{
			if (left == '\0')
				throw new ArgumentException("Invalid left char.");
		}

		internal bool IsValid
		{
			get { return _left != '\0' && _right != '\0'; }
		}

		/// <summary>
		/// 文字列の組を構成する右側の文字を取得／設定します。
		/// </summary>
		public char Right
		{ 
			get { return _right; } 
			set
			{
				Check(value);
				_right = value;
			}
		}

		/// <summary>
		/// 文字列の組を構成する左側の文字を取得／設定します。
		/// </summary>
		public char Left
		{ 
			get { return _left; } 
			set 
			{
				Check(value);
				_left = value; 
			}
		}

		/// <summary>
		/// 文字列を表す System.String を返します。
		/// </summary>
		/// <returns>文字列を表す System.String</returns>
		public override string ToString()
		{
			// Concatenates the two characters, so '(' and ')' give "()".
			return Convert.ToString(_left, CultureInfo.CurrentCulture) + Convert.ToString(_right, CultureInfo.CurrentCulture);
		}

		#region IComparable メンバ

		/// <summary>
		/// 現在のオブジェクトと、同じ型の別のオブジェクトを比較します。
		/// </summary>
		/// <param name="obj">このインスタンスと比較するオブジェクト。</param>
		/// <returns>値条件 意味 0以下 このインスタンスが、objよりも先に来る場合、または obj が null の場合。0 このインスタンスの位置が obj と同じ場合。0以上 このインスタンスが、obj よりも後に来る場合。</returns>
		/// <exception cref="ArgumentException">指定された引数の型が現在のインスタンスの型と等しくありません。</exception>
		public int CompareTo(object obj)
		{
			// Gives equality only, not an order: 0 when Left and Right both match, 1 for any other
			// PairChar, and -1 for null or any non-PairChar object, without throwing.
			PairChar pc = obj as PairChar;
			if (pc == null)
				return -1;
			if (pc.Right == Right && pc.Left == Left)
				return 0;
			return 1;
		}

		#endregion

		#region ICloneable メンバ

		/// <summary>
		/// 現在のインスタンスと等しいインスタンスを返します。
		/// </summary>
		/// <returns>現在のインスタンスと等しいインスタンス。</returns>
		public object Clone()
		{
			// Goes through the checking constructor, so cloning a PairChar whose Left or Right is
			// still '\0' throws ArgumentException.
			return new PairChar(Left, Right);
		}

		#endregion
	}

	#endregion StringValidateItems

	#region NumberValidateItems

	/// <summary>
	/// 入力値の範囲チェック
	/// </summary>
	internal class InvalidNumberRange : Validator<Control>.ValidateItem
	{
		// InvalidRange をコンポジットして動作させる
		private GcNumberValidator.InvalidRange proxy = new GcNumberValidator.InvalidRange();

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public InvalidNumberRange()
		{
		}

		/// <summary>
		/// チェック対象となる値の最小値を取得／設定します。 
		/// </summary>
		[SRDescription("InvalidNumberRange.MinValue")]
		public decimal MinValue
		{
			// The bounds live only in the proxy, which performs the actual range test.
			get { return proxy.MinValue; }
			set { proxy.MinValue = value; }
		}

		/// <summary>
		///  チェック対象となる値の最大値を取得／設定します。 
		/// </summary>
		[SRDescription("InvalidNumberRange.MaxValue")]
		public decimal MaxValue
		{
			get { return proxy.MaxValue; }
			set { proxy.MaxValue = value; }
		}

		/// <summary>
		/// The full decimal range is treated as the default: only a narrowed bound is persisted,
		/// and Reset restores the extreme value.
		/// </summary>
		internal bool ShouldSerializeMaxValue()
		{
			return MaxValue != decimal.MaxValue;
		}

		internal bool ShouldSerializeMinValue()
		{
			return MinValue != decimal.MinValue;
		}

		internal void ResetMaxValue()
		{
			MaxValue = decimal.MaxValue;
		}

		internal void ResetMinValue()
		{
			MinValue = decimal.MinValue;
		}

		internal override string GetDefaultInvalidMessage()
		{
			return SR.GetString("InvalidNumberRange.DefaultInvalidMessage");
		}

		/// <summary>
		/// バリデートを行います。
		/// </summary>
		/// <returns></returns>
		protected override bool Validate()
		{
			CheckTarget();
			decimal value;
			// Text that does not parse as a decimal fails before the range is consulted, so with
			// bounds 0 to 10, "abc" fails without reaching the proxy. Enable and InvalidMessage
			// are copied on every call so the proxy reflects this item's current settings, and
			// NullIsValid is forced false.
			if (!decimal.TryParse(Target.Text, out value))
				return false;
			proxy.NullIsValid = false;
			proxy.Enable = Enable;
			proxy.InvalidMessage = InvalidMessage;
			return proxy.Validate(value);
		}
	}

	/// <summary>
	/// 入力値の日付時間の範囲チェック
	/// </summary>
	internal class InvalidDateTimeRange : Validator<Control>.ValidateItem
	{
		// InvalidRange をコンポジットして動作させる
		private GcDateTimeValidator.InvalidRange proxy = new GcDateTimeValidator.InvalidRange();

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public InvalidDateTimeRange()
		{
		}

		/// <summary>
		/// チェック対象となる値の最小値を取得／設定します。 
		/// </summary>
		[SRDescription("InvalidDateTimeRange.MinValue")]
		[TypeConverter(typeof(Design.DateTimeConverter))]
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
		public DateTime MinValue
		{
			get { return proxy.MinValue; }
			set { proxy.MinValue = value; }
		}

		/// <summary>
		///  チェック対象となる値の最大値を取得／設定します。 
		/// </summary>
		[SRDescription("InvalidDateTimeRange.MinValue")]
		[TypeConverter(typeof(Design.DateTimeConverter))]
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
		public DateTime MaxValue
		{
			get { return proxy.MaxValue; }
			set { proxy.MaxValue = value; }
		}

		/// <summary>
		/// As with the number range, DateTime.MinValue and DateTime.MaxValue are treated as the
		/// defaults, so only narrowed bounds are persisted.
		/// </summary>
		internal bool ShouldSerializeMaxValue()
		{
			return !MaxValue.Equals(DateTime.MaxValue);
		}

		internal bool ShouldSerializeMinValue()
		{
			return !MinValue.Equals(DateTime.MinValue);
		}

		internal void ResetMaxValue()
		{
			MaxValue = DateTime.MaxValue;
		}

		internal void ResetMinValue()
		{
			MinValue = DateTime.MinValue;
		}

		internal override string GetDefaultInvalidMessage()
		{
			return SR.GetString("InvalidDateTimeRange.DefaultInvalidMessage");
		}

		/// <summary>
		/// バリデートを行います。
		/// </summary>
		/// <returns></returns>
		protected override bool Validate()
		{
			CheckTarget();
			DateTime dt;
			// Parses with DateTime.TryParse under the current culture; text such as "31/12" parses
			// or fails depending on the culture's date order.
			if (!DateTime.TryParse(Target.Text, out dt))
				return false;
			proxy.NullIsValid = false;
			proxy.Enable = Enable;
			proxy.InvalidMessage = InvalidMessage;
			return proxy.Validate(dt);
		}
	}

	/// <summary>
	/// 数値比較チェック
	/// 他のコントロールとの比較を行う
	/// </summary>
	internal class NumberCompareControl : Validator<Control>.ValidateItem, IDisposable
	{
		private Control _comparedControl;
		/// <summary>
		/// A single proxy is reused: Validate overwrites its Target, Enable, InvalidMessage and
		/// ComparedValue before each use, so it keeps the last compared value between calls.
		/// </summary>
		private readonly NumberCompareValue _compareProxy = new NumberCompareValue();

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public NumberCompareControl()
		{
		}

		/// <summary>
		/// 比較演算子を取得／設定します。
		/// </summary>
		[SRDescription("NumberCompareControl.ComparedOperator")]
		[DefaultValue(ComparedOperator.GreaterThan)]
		public ComparedOperator ComparedOperator
		{
			get { return _compareProxy.ComparedOperator; }
			set { _compareProxy.ComparedOperator = value; }
		}

		/// <summary>
		/// 比較演算子＝を使った場合の誤差範囲の指定を行います。
		/// </summary>
		[SRDescription("NumberCompareControl.DifferenceValue")]
		[DefaultValue(null)]
		public Decimal? DifferenceValue
		{
			get { return _compareProxy.DifferenceValue; }
			set { _compareProxy.DifferenceValue = value; }
		}

		/// <summary>
		/// 比較対象のコントロールを取得／設定します。
		/// </summary>
		[SRDescription("NumberCompareControl.ComparedControl")]
		[DefaultValue(null)]
		[TypeConverter(typeof(ExcludeMeControl))]
		public Control ComparedControl
		{
			// A disposed compared control is dropped here, so Validate then treats the item as
			// having nothing to compare and passes.
			get {
				if (_comparedControl!=null && _comparedControl.IsDisposed)
					_comparedControl = null;
				return _comparedControl; 
			}
			set
			{
				// The subscription is moved only when the reference changes, so assigning the same
				// control twice does not add a second handler. The old control is unsubscribed
				// before the new one is subscribed.
				if (!ReferenceEquals(value, _comparedControl))
				{
					if (_comparedControl != null)
						_comparedControl.Validating -= new System.ComponentModel.CancelEventHandler(ComparedControlValidating);

					if (value != null)
						value.Validating += new System.ComponentModel.CancelEventHandler(ComparedControlValidating);

					_comparedControl = value;
				}
			}
		}

		// ターゲットコントロールのバリデート時に
		// 比較対象コントロールのバリデートを実行させる
		private void ComparedControlValidating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// When the compared control validates, this re-runs validation of this item's Target
			// through the validator that owns it. Nothing happens while the item is disabled or
			// not attached to an owner with its own owner.
			if (!this.Enable)
				return;
			if (Owner == null || Owner.Owner == null)
				return;
			if (Target != null)
			{
				InternalValidateContext context = Owner.Owner.InternalValidate(Target, true, true);
				// Cancel is only ever OR-ed in, so a cancel already set by another handler is
				// kept.
				if (context !=null)
					e.Cancel |= context.NeedPreventFocus;
			}
		}

		internal override string GetDefaultInvalidMessage()
		{
			return SR.GetString("NumberCompareControl.DefaultInvalidMessage");
		}

		/// <summary>
		/// バリデートを行います。
		/// </summary>
		/// <returns></returns>
		protected override bool Validate()
		{
			CheckTarget();
			// With no compared control the check passes. If either control's text does not parse
			// as a decimal, it fails before any comparison.
			if (ComparedControl == null)
				return true;
			decimal value, comparedValue;
			if (!decimal.TryParse(Target.Text, out value) || !decimal.TryParse(ComparedControl.Text, out comparedValue))
				return false;
			// The proxy's own Validate calls CheckTarget and reparses Target.Text, so Target must
			// be copied over first. The parsed compared value becomes the proxy's ComparedValue,
			// and the proxy applies ComparedOperator and DifferenceValue.
			_compareProxy.Target = Target;
			_compareProxy.Enable = Enable;
			_compareProxy.InvalidMessage = InvalidMessage;
			_compareProxy.ComparedValue = comparedValue;
			return _compareProxy.InternalValidate(Context);
		}

		#region IDisposable メンバ
		/// <summary>
		/// アンマネージ リソースの解放、またはリセットに関連付けられているアプリケーション定義のタスクを実行します。
		/// </summary>
		public void Dispose()
		{
			// Unsubscribes so the compared control's event no longer references this item. It uses
			// the field rather than the getter, so a control that is already disposed is still
			// unsubscribed. The reference itself is not cleared.
			if (_comparedControl != null)
				_comparedControl.Validating -= new System.ComponentModel.CancelEventHandler(ComparedControlValidating);
			GC.SuppressFinalize(this);
		}
		#endregion IDisposable メンバ
	}

	/// <summary>
	/// 数値比較チェック
	/// </summary>
	internal class NumberCompareValue : Validator<Control>.ValidateItem
	{
		// CompareValue の proxy として動作する
		private GcNumberValidator.CompareValue proxy = new GcNumberValidator.CompareValue();

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public NumberCompareValue()
		{
		}

		/// <summary>
		/// 比較する値を取得／設定します。
		/// </summary>
		[SRDescription("NumberCompareValue.ComparedValue")]
		[DefaultValue(null)]
		public Decimal? ComparedValue
		{
			// The value, operator and tolerance are all stored in the proxy, which performs the
			// comparison.
			get { return proxy.ComparedValue; }
			set { proxy.ComparedValue = value; }
		}

		/// <summary>
		/// 比較演算子を取得／設定します。
		/// </summary>
		[SRDescription("NumberCompareValue.ComparedOperator")]
		[DefaultValue(ComparedOperator.GreaterThan)]
		public ComparedOperator ComparedOperator
		{
			get { return proxy.ComparedOperator; }
			set { proxy.ComparedOperator = value; }
		}

		/// <summary>
		/// 比較演算子＝を使った場合の誤差範囲の指定を行います。
		/// </summary>
		[SRDescription("NumberCompareValue.DifferenceValue")]
		[DefaultValue(null)]
		public Decimal? DifferenceValue
		{
			get { return proxy.DifferenceValue; }
			set { proxy.DifferenceValue = value; }
		}

		internal override string GetDefaultInvalidMessage()
		{
			return SR.GetString("NumberCompareValue.DefaultInvalidMessage");
		}

		/// <summary>
		/// バリデートを行います。
		/// </summary>
		/// <returns></returns>
		protected override bool Validate()
		{
			CheckTarget();
			decimal value;
			if (!decimal.TryParse(Target.Text, out value))
				return false;
			// Parsing comes first: "abc" fails even when ComparedValue is unset, while any
			// parseable text passes when it is unset.
			if (!ComparedValue.HasValue)
				return true;
			proxy.Enable = Enable;
			proxy.InvalidMessage = InvalidMessage;
			return proxy.Validate(value);
		}
	}

	/// <summary>
	/// 日付比較チェック
	/// 他のコントロールとの比較を行う
	/// </summary>
	internal class DateTimeCompareControl : Validator<Control>.ValidateItem, IDisposable
	{
		private Control _comparedControl;
		/// <summary>
		/// The date counterpart of NumberCompareControl's proxy, created in the constructor and
		/// reused on every Validate call.
		/// </summary>
		private readonly DateTimeCompareValue _compareProxy;

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public DateTimeCompareControl()
		{
			_compareProxy = new DateTimeCompareValue();
		}

		/// <summary>
		/// 比較演算子を取得／設定します。
		/// </summary>
		[SRDescription("DateTimeCompareControl.ComparedOperator")]
		[DefaultValue(ComparedOperator.GreaterThan)]
		public ComparedOperator ComparedOperator
		{
			get { return _compareProxy.ComparedOperator; }
			set { _compareProxy.ComparedOperator = value; }
		}

		/// <summary>
		/// 比較演算子＝を使った場合の誤差範囲の指定を行います。
		/// </summary>
		[SRDescription("DateTimeCompareControl.DifferenceValue")]
		[DefaultValue(null)]
		public TimeSpan? DifferenceValue
		{
			get { return _compareProxy.DifferenceValue; }
			set { _compareProxy.DifferenceValue = value; }
		}

		/// <summary>
		/// 比較対象のコントロールを取得／設定します。
		/// </summary>
		[SRDescription("DateTimeCompareControl.ComparedControl")]
		[DefaultValue(null)]
		[TypeConverter(typeof(ExcludeMeControl))]
		public Control ComparedControl
		{
			// As in the number version, a disposed control is forgotten here, which makes Validate
			// pass.
			get
			{
				if (_comparedControl != null && _comparedControl.IsDisposed)
					_comparedControl = null;
				return _comparedControl;
			}
			set
			{
				if (!ReferenceEquals(value, _comparedControl))
				{
					if (_comparedControl != null)
						_comparedControl.Validating -= new System.ComponentModel.CancelEventHandler(ComparedControlValidating);
					if (value != null)
						value.Validating += new System.ComponentModel.CancelEventHandler(ComparedControlValidating);
					_comparedControl = value;
				}
			}
		}

		// ターゲットコントロールのバリデート時に
		// 比較対象コントロールのバリデートを実行させる
		private void ComparedControlValidating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Same renvozoation as in NumberCompareControl: a change in the compared control
			// rechecks Target, and Cancel is only ever added.
			if (!this.Enable)
				return;
			if (Owner == null || Owner.Owner == null)
				return;
			if (Target != null)
			{
				InternalValidateContext context = Owner.Owner.InternalValidate(Target, true, true);
				if (context != null)
					e.Cancel |= context.NeedPreventFocus;
			}
		}

		/// <summary>
		/// バリデートを行います。
		/// </summary>
		/// <returns></returns>
		protected override bool Validate()
		{
			CheckTarget();
			if (ComparedControl == null)
				return true;
			DateTime value, comparedValue;
			// Both texts must parse as DateTime under the current culture, or the item fails
			// before the proxy is used.
			if (!DateTime.TryParse(Target.Text, out value) || !DateTime.TryParse(ComparedControl.Text, out comparedValue))
				return false;
			// Target is copied because the proxy validates by reparsing Target.Text; ComparedValue
			// is overwritten on each call.
			_compareProxy.Target = Target;
			_compareProxy.Enable = Enable;
			_compareProxy.InvalidMessage = InvalidMessage;
			_compareProxy.ComparedValue = comparedValue;
			return _compareProxy.InternalValidate(Context);
		}

		internal override string GetDefaultInvalidMessage()
		{
			return SR.GetString("DateTimeCompareControl.DefaultInvalidMessage");
		}

		#region IDisposable メンバ
		/// <summary>
		/// アンマネージ リソースの解放、またはリセットに関連付けられているアプリケーション定義のタスクを実行します。
		/// </summary>
		public void Dispose()
		{
			// Detaches the Validating handler so the compared control no longer references this
			// item.
			if (_comparedControl != null)
				_comparedControl.Validating -= new System.ComponentModel.CancelEventHandler(ComparedControlValidating);
			GC.SuppressFinalize(this);
		}
		#endregion IDisposable メンバ
	}

	#endregion NumberValidateItems
}
