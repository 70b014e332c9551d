/*
 * Holds the outcome of a license lookup. It records the usage mode, the key, and flags for
 * existence, validity, full function and expiry, along with remaining days, compile date and
 * computer name. Apart from the PRO flag, whose setter is internal, every field is set only by a
 * constructor. The class is serializable, and its ordering is defined in the other part of this
 * partial class. All state is hidden from debugger views.
 */
namespace GrapeCity.Licenses
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;

	/// <summary>
	/// ライセンスに付随する情報にアクセスするメソッドを提供します。
	/// </summary>
	[Serializable]
	sealed partial class PowerToolsLicense : License , IComparable<PowerToolsLicense>{

		#region "フィールド"
		/// <summary>
		/// ライセンスの使用者のタイプを表す、LicenseUsageModeオブジェクトを格納する変数。
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private LicenseUsageMode _usageMode;

		/// <summary>
		/// ライセンスキーを表す値を格納する変数。 
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _licenseKey;

		/// <summary>
		/// Whether a license was found; CompareTo checks this first.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _exist;

		/// <summary>
		/// Whether the found license is valid; CompareTo checks this second.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _valid;

		/// <summary>
		/// Full-function licenses compare equal to each other regardless of remaining days.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _fullFunction;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _expired;

		/// <summary>
		/// Days remaining; CompareTo uses it only to order valid licenses that lack full function.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _daysLeft;

		/// <summary>
		/// DateTime.MinValue counts as unset for IsEmpty.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime _compiledDate;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _computerName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _isPRO;

		#endregion

		#region "コンストラクタ/デストラクタ"

		/// <summary>
		/// Leaves every other field at its default, so the result reports IsEmpty as true and IsPRO
		/// as false.
		/// </summary>
		internal PowerToolsLicense(LicenseUsageMode usageMode){
			this._usageMode = usageMode;
		}

		/// <summary>
		/// Stores each argument as given with no cross-checks. For example, expired true together
		/// with daysLeft 5 is accepted unchanged.
		/// </summary>
		internal PowerToolsLicense(LicenseUsageMode usageMode, string licenseKey, bool exist, bool valid, bool fullFunction, bool expired, int daysLeft, DateTime compiledDate, string computerName, bool isPRO){
			this._usageMode = usageMode;
			this._licenseKey = licenseKey;
			this._exist = exist;
			this._valid = valid;
			this._fullFunction = fullFunction;
			this._expired = expired;
			this._daysLeft = daysLeft;
			this._compiledDate = compiledDate;
			this._computerName = computerName;
			this._isPRO = isPRO;
		}

		#endregion

		#region "Overrideメソッド"

		/// <summary>
		/// 使用されているリソースを解放し、代替操作を実行します。
		/// </summary>
		public override void Dispose(){}
		#endregion

		#region "プロパティ"
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public LicenseUsageMode UsageMode{
			get{
				return this._usageMode;
			}
		}

		/// <summary>
		/// ライセンスに付随する情報にアクセスするメソッドを提供します。
		/// </summary>
		/// <seealso cref="License"/>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override string LicenseKey{
			get{
				return this._licenseKey;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool Exist{
			get{
				return this._exist;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool Valid{
			get{
				return this._valid;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool FullFunction{
			get{
				return this._fullFunction;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool Expired{
			get{
				return this._expired;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int DaysLeft{
			get{
				return this._daysLeft;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public DateTime CompiledDate{
			get{
				return this._compiledDate;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string ComputerName{
			get{
				return this._computerName;
			}
		}

		/// <summary>
		/// True only when every field except the usage mode and the PRO flag still holds its
		/// default. A key of "" counts the same as null, and likewise for the computer name.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool IsEmpty{
			get{
				return string.IsNullOrEmpty(this._licenseKey)
					&& !this._exist
					&& !this._valid
					&& !this._fullFunction
					&& !this._expired
					&& (this._daysLeft == 0)
					&& (this._compiledDate == DateTime.MinValue)
					&& string.IsNullOrEmpty(this._computerName);
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool IsPRO{
			get{return this._isPRO;}
			// The only value that can change after construction, and only from within the
			// assembly.
			internal set{this._isPRO = value;}
		}
		#endregion

	}
}
