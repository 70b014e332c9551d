/*
 * Holds the outcome of one license check as read-only values: the usage mode, key, existence,
 * validity, full-function and expiry flags, days left, runtime and standard-license flags, a
 * compiled date and a computer name. Values are set only through the constructors and never change
 * afterwards, so an instance can be passed around and compared freely. IsEmpty tells whether the
 * main fields still hold their defaults. CompareTo orders two results by existence, then validity,
 * then full function, then days left.
 */
using System;
using System.Security;
using System.Diagnostics;
using System.ComponentModel;
using System.Security.Cryptography;

namespace GrapeCity.Licenses
{
	///<summary>
	///Represents the license context of a standard PowerTools license.
	///</summary>
	[Serializable()]
	internal sealed class PowerToolsLicense : License, IComparable<PowerToolsLicense>
	{
		#region Fields

		// License.UsageMode is obsolote
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private LicenseUsageMode _usageMode;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _licenseKey;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _exist;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _valid;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _fullFunction;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _expired;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _daysLeft;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _hasRuntimeLicense;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _hasValidStandardLicense;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime _compiledDate;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _computerName;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PowerToolsLicense"/> class.
		/// </summary>
		internal PowerToolsLicense(LicenseUsageMode usageMode)
		{
			// Only the usage mode is set and every other field keeps its default, so an instance
			// built this way reports IsEmpty as true.
			_usageMode = usageMode;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PowerToolsLicense"/> class.
		/// </summary>
		internal PowerToolsLicense(LicenseUsageMode usageMode, string licenseKey, bool exist, bool valid, bool fullFunction, bool expired, int daysLeft, DateTime compiledDate, string computerName, bool hasValidStandardLicense)
		{
			// This overload has no runtime-license parameter, so HasRunTimeLicense reads false.
			// The compiled date and computer name come before the standard-license flag here,
			// unlike in the other overload.
			_usageMode = usageMode;
			_licenseKey = licenseKey;
			_exist = exist;
			_valid = valid;
			_fullFunction = fullFunction;
			_expired = expired;
			_daysLeft = daysLeft;
			_compiledDate = compiledDate;
			_computerName = computerName;
			_hasValidStandardLicense = hasValidStandardLicense;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PowerToolsLicense"/> class.
		/// </summary>
		internal PowerToolsLicense(LicenseUsageMode usageMode, string licenseKey, bool exist, bool valid, bool fullFunction, bool expired, int daysLeft, bool hasRunTimeLicense, bool hasValidStandardLicense, DateTime compiledDate, string computerName)
		{
			// Takes the same values as the previous overload plus the runtime-license flag. Both
			// overloads take several bools in different orders, so check argument positions when
			// calling either one.
			_usageMode = usageMode;
			_licenseKey = licenseKey;
			_exist = exist;
			_valid = valid;
			_fullFunction = fullFunction;
			_expired = expired;
			_daysLeft = daysLeft;
			_hasRuntimeLicense = hasRunTimeLicense;
			_hasValidStandardLicense = hasValidStandardLicense;
			_compiledDate = compiledDate;
			_computerName = computerName;
		}

		#endregion Constructors

		#region Properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public LicenseUsageMode UsageMode
		{
			get { return _usageMode; }
		}
		#region LicenseKey
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override string LicenseKey
		{
			get { return _licenseKey; }
		}
		#endregion LicenseKey
		#region Exist
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool Exist
		{
			get { return _exist; }
		}
		#endregion Exist
		#region Valid
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool Valid
		{
			get { return _valid; }
		}
		#endregion Valid
		#region FullFunction
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool FullFunction
		{
			get { return _fullFunction; }
		}
		#endregion FullFunction
		#region Expired
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool Expired
		{
			get { return _expired; }
		}
		#endregion Expired
		#region DaysLeft
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int DaysLeft
		{
			get { return _daysLeft; }
		}
		#endregion DaysLeft
		#region HasRunTimeLicense
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool HasRunTimeLicense
		{
			get { return _hasRuntimeLicense; }
		}
		#endregion HasRunTimeLicense
		#region HasValidStandardLicense
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool HasValidStandardLicense
		{
			get { return _hasValidStandardLicense; }
		}
		#endregion HasValidStandardLicense
		#region CompiledDate
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public DateTime CompiledDate
		{
			get { return _compiledDate; }
		}
		#endregion CompiledDate
		#region ComputerName
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string ComputerName
		{
			get { return _computerName; }
		}
		#endregion ComputerName
		#region IsEmpty
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool IsEmpty
		{
			get
			{
				// Only the key, existence, validity, full-function, expiry, days left, compiled
				// date and computer name are tested. The usage mode and the runtime and
				// standard-license flags do not affect the result, and a null or an empty key both
				// count as empty.
				return
					string.IsNullOrEmpty(_licenseKey) &&
					!_exist &&
					!_valid &&
					!_fullFunction &&
					!_expired &&
					_daysLeft == 0 &&
					_compiledDate == DateTime.MinValue &&
					string.IsNullOrEmpty(_computerName);
			}
		}
		#endregion IsEmpty
		#endregion Properties

		#region Methods
		#region Dispose
		/// <summary>
		/// Nothing to release, since the instance holds only value fields and strings.
		/// </summary>
		public override void Dispose()
		{
		}
		#endregion Dispose
		#region CompareTo
		/// <summary>
		/// Orders from least to most complete: a missing license ranks lowest, then an invalid one,
		/// then a valid license that is not full-function, then a valid full-function one. Later
		/// criteria are looked at only when earlier ones tie. For example, two licenses that both
		/// do not exist compare as 0 even if their keys or day counts differ.
		/// </summary>
		public int CompareTo(PowerToolsLicense other)
		{
			// Any instance ranks above null.
			if (other == null)
			{
				return 1;
			}
			if (_exist != other._exist)
			{
				if (!_exist)
				{
					return -1;
				}
				else
				{
					return 1;
				}
			}
			else
			{
				// Both have the same existence; if neither exists, nothing else is compared and 0
				// is returned.
				if (_exist)
				{
					if (_valid != other._valid)
					{
						if (!_valid)
						{
							return -1;
						}
						else
						{
							return 1;
						}
					}
					else
					{
						if (_valid)
						{
							if (_fullFunction != other._fullFunction)
							{
								if (!_fullFunction)
								{
									return -1;
								}
								else
								{
									return 1;
								}
							}
							else
							{
								// Day counts decide only between two valid licenses that are both
								// not full-function; two full-function licenses always tie.
								if (!_fullFunction)
								{
									if (_daysLeft != other._daysLeft)
									{
										// The counts already differ here, so this acts as strict
										// less-than: 5 days left against 12 gives -1, and 12
										// against 5 gives 1.
										if (_daysLeft <= other._daysLeft)
										{
											return -1;
										}
										else
										{
											return 1;
										}
									}
									else
									{
										return 0;
									}
								}
								else
								{
									return 0;
								}
							}
						}
						else
						{
							return 0;
						}
					}
				}
				else
				{
					return 0;
				}
			}
		}
		#endregion CompareTo
		#endregion Methods
	}
}
