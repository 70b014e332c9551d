using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.Win.Calendar
{
	/// <summary>
	/// 
	/// <div class="overviewDiv">
	/// <p><b>DayOfWeekStyle の概要</b></p>
	/// <p>DayOfWeekStyle は、曜日のスタイルを定義するクラスです。</p>
	/// </div>
	/// 
	/// </summary>
	[Serializable, TypeConverter(typeof(DayOfWeekStyleConverter))]
	public class DayOfWeekStyle : ICloneable
	{
		/// <summary>
		/// <see cref="GrapeCity.Win.Calendar.DayOfWeekStyle"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <overloads>
		/// <summary>
		/// <see cref="GrapeCity.Win.Calendar.DayOfWeekStyle"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// </overloads>
		public DayOfWeekStyle() : this(string.Empty, ReflectTitle.None, null, WeekFlags.None) { }

		private SubStyle _subStyle = null;
		private string _dayName = string.Empty;
		private ReflectTitle _reflectToTitle = ReflectTitle.None;
		private WeekFlags _weekFlags = WeekFlags.None;

		/// <summary>
		/// Plain delegate fields rather than events; PropertyChanged carries changes to this
		/// object's own properties, SubStylePropertyChanged carries those relayed from the held
		/// sub-style.
		/// </summary>
		internal PropertyChangedEventHandler PropertyChanged = null;
		internal PropertyChangedEventHandler SubStylePropertyChanged = null;

		/// <summary>
		/// <see cref="GrapeCity.Win.Calendar.DayOfWeekStyle"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="dayName"><see cref="GrapeCity.Win.Calendar.SafeDayOfWeekStyleCollection"/> のキーに使用される文字列。</param>
		/// <param name="reflectToTitle">スタイルの適用箇所（タイトルに反映するかどうか）を指定する列挙型の値。</param>
		/// <param name="subStyle">スタイルを適用する要素を指定する <see cref="GrapeCity.Win.Calendar.SubStyle"/> の値。</param>
		/// <param name="weekFlags">スタイルを適用する曜日を指定する <see cref="GrapeCity.Win.Calendar.WeekFlags"/> の値。</param>
		public DayOfWeekStyle(string dayName, ReflectTitle reflectToTitle, SubStyle subStyle, WeekFlags weekFlags)
		{
			// Values are stored without validation and without raising PropertyChanged; a
			// ReflectTitle outside the enum is accepted here, unlike the property setter.
			_dayName = dayName;
			_reflectToTitle = reflectToTitle;
			_subStyle = subStyle;
			// Subscribe so later edits to the sub-style are relayed through
			// SubStylePropertyChanged.
			if (_subStyle != null)
				_subStyle.PropertyChanged += new PropertyChangedEventHandler(SubStylePropertyPropertyChanged);
			_weekFlags = weekFlags;
		}

		/// <summary>
		/// このオブジェクトによって使用されているリソースを解放します。
		/// </summary>
		public void Dispose()
		{
			// Only detaches from the sub-style; calling it again has no further effect because
			// removing an absent handler does nothing.
			if (_subStyle != null)
				_subStyle.PropertyChanged -= new PropertyChangedEventHandler(SubStylePropertyPropertyChanged);
		}

		/// <summary>
		/// 曜日のスタイルの項目を取得または設定します。
		/// </summary>
		/// <value>
		/// 曜日のスタイルの項目を保持する <see cref="GrapeCity.Win.Calendar.SubStyle"/> を、
		/// または null 参照を指定。
		/// </value>
		[SRDescription("DayOfWeekStyle.SubStyle")]
		public SubStyle SubStyle
		{
			get { return _subStyle; }
			set
			{
				// Assigning the instance already held, or null when null is held, returns here
				// without re-subscribing or raising SubStyle change.
				if (value == null && _subStyle == null ||
					(value != null && _subStyle != null && ((object)_subStyle) == ((object)value)))
					return;
				// Detach from the outgoing sub-style first so it stops forwarding its changes
				// through this object once replaced.
				if (_subStyle != null)
					_subStyle.PropertyChanged -= new PropertyChangedEventHandler(SubStylePropertyPropertyChanged);
				_subStyle = value;
				if (_subStyle != null)
					_subStyle.PropertyChanged += new PropertyChangedEventHandler(SubStylePropertyPropertyChanged);
				// Raised only after the new sub-style is wired, so handlers reading SubStyle see
				// the new one with its forwarding in place.
				OnPropertyChanged(new PropertyChangedEventArgs("SubStyle"));
			}
		}

		/// <summary>
		/// 曜日スタイルの名前を取得または設定します。
		/// </summary>
		/// <value>
		/// 曜日スタイルの名前を表す String。
		/// </value>
		[SRDescription("DayOfWeekStyle.DayName")]
		public string DayName
		{
			get { return _dayName; }
			set
			{
				// Null is accepted, and changing from null to a string counts as a change.
				if (value != _dayName)
				{
					_dayName = value;
					OnPropertyChanged(new PropertyChangedEventArgs("DayName"));
				}
			}
		}

		/// <summary>
		/// スタイルの適用箇所（タイトルに反映するかどうか）を取得または設定します。
		/// </summary>
		/// <value>
		/// スタイルの適用箇所を指定する列挙型のいずれかの値。
		/// </value>
		[SRDescription("DayOfWeekStyle.ReflectToTitle")]
		public ReflectTitle ReflectToTitle
		{
			get { return _reflectToTitle; }
			set
			{
				// Values outside the defined members, such as a cast integer, are rejected before
				// any comparison or event.
				if (!Enum.IsDefined(typeof(ReflectTitle), value))
					throw new ArgumentException();
				if (_reflectToTitle != value)
				{
					_reflectToTitle = value;
					OnPropertyChanged(new PropertyChangedEventArgs("ReflectToTitle"));
				}
			}
		}

		/// <summary>
		/// スタイルを適用する曜日を取得または設定します。
		/// </summary>
		/// <value>
		/// スタイルを適用する曜日を指定する <see cref="GrapeCity.Win.Calendar.WeekFlags"/> の値のいずれか。
		/// </value>
		[SRDescription("DayOfWeekStyle.WeekFlags")]
		public WeekFlags WeekFlags
		{
			get { return _weekFlags; }
			set
			{
				if (_weekFlags != value)
				{
					_weekFlags = value;
					OnPropertyChanged(new PropertyChangedEventArgs("WeekFlags"));
				}
			}
		}

		/// <summary>
		/// 複数操作用プロパティ変更イベントを発生させます。
		/// </summary>
		/// <param name="e">イベント引数。</param>
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}

		/// <summary>
		/// <see cref="GrapeCity.Win.Calendar.SubStyle"/> プロパティ変更イベントを発生させます。
		/// </summary>
		/// <param name="e">イベント引数。</param>
		protected virtual void OnSubStylePropertyChanged(PropertyChangedEventArgs e)
		{
			if (SubStylePropertyChanged != null)
				SubStylePropertyChanged(this, e);
		}

		/// <summary>
		/// <see cref="GrapeCity.Win.Calendar.SubStyle"/> プロパティ変更ハンドラ。
		/// </summary>
		public void SubStylePropertyPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The sender is replaced by this object while the sub-style's own event arguments are
			// passed through unchanged.
			OnSubStylePropertyChanged(e);
		}

		/// <summary>
		/// コピーを作成します。
		/// </summary>
		/// <returns>コピー。</returns>
		public virtual object Clone()
		{
			// The sub-style is cloned so the copy subscribes to its own instance; handlers
			// attached to the delegate fields are not carried over.
			return new DayOfWeekStyle(_dayName, _reflectToTitle, _subStyle == null ? null : (SubStyle)_subStyle.Clone(), _weekFlags);
		}

		/// <summary>
		/// この曜日スタイルオブジェクトと指定されたオブジェクトの内容を比較します。
		/// </summary>
		/// <param name="obj">比較対象となるオブジェクト。</param>
		/// <returns>
		/// 指定されたオブジェクトがこのインスタンスと等しい場合は true、そうでない場合は false。
		/// </returns>
		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is DayOfWeekStyle))
				return false;
			DayOfWeekStyle other = (DayOfWeekStyle)obj;
			// Compares content, with sub-styles compared through their own Equals; two null
			// sub-styles count as equal.
			if (DayName == other.DayName &&
				ReflectToTitle == other.ReflectToTitle &&
				((this.SubStyle == null && other.SubStyle == null) || (this.SubStyle != null && other.SubStyle != null && this.SubStyle.Equals(other.SubStyle))) &&
				this.WeekFlags == other.WeekFlags)
				return true;
			return false;
		}

		/// <summary>
		/// 特定の型のハッシュ関数として機能します。
		/// </summary>
		/// <returns>
		/// 現在のオブジェクトのハッシュ コード。
		/// </returns>
		public override int GetHashCode() => base.GetHashCode();
	}
}
