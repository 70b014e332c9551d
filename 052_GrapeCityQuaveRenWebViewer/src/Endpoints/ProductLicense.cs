/*
 * Wraps native license data of the form "body;signature" and works out its status on demand. Every
 * read of Record verifies the signature and parses the body again, with nothing cached, and
 * rejects a record whose product code differs from T's GUID. VerifyLicense combines that record
 * with the run-time or design-time mode, the machine name and the days left into a status and
 * text. State and LicenseText expose those two results.
 */
using System;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal class ProductLicense<T> : LicenseComponent<T> where T : LicensedProduct, new()
	{
		/// <summary>
		/// Filled from eleven comma-separated body fields in declaration order. Each field is
		/// base64 UTF-8 text without padding.
		/// </summary>
		private class LicenseRecord
		{
			public Guid ProductCode;

			public string SerialKey;

			public string MachineName;

			public bool Unlimited;

			/// <summary>
			/// This is a day count from 2000-01-01, as converted by DayToDate.
			/// </summary>
			public int ActivationDate;

			public bool Trial;

			/// <summary>
			/// For both limits, 0 means unlimited, a positive value is an absolute day from
			/// 2000-01-01, and a negative value is a number of days after a base date.
			/// </summary>
			public int DesignTimeLeft;

			public int RunTimeLeft;

			public string Edition;

			public string Features;

			public string Domains;
		}

		private string _nativeData;

		private bool _isRuntime;

		private DateTime _baseDate;

		public LicenseStatus State
		{
			get
			{
				LicenseStatus state;
				string licenseText;
				VerifyLicense(out state, out licenseText);
				return state;
			}
		}

		public string LicenseText
		{
			get
			{
				LicenseStatus state;
				string licenseText;
				VerifyLicense(out state, out licenseText);
				return licenseText;
			}
		}

		public bool Trial => Record.Trial;

		public string Edition => Record?.Edition ?? string.Empty;

		public string Features => Record?.Features ?? string.Empty;

		public string Domains => Record?.Domains ?? string.Empty;

		public string SerialKey => Record?.SerialKey ?? string.Empty;

		public string MachineName
		{
			get
			{
				LicenseRecord record = Record;
				if (record == null)
				{
					return string.Empty;
				}
				// An unlimited license reports the current machine, so it is never tied to one.
				if (Record.Unlimited)
				{
					return Environment.MachineName;
				}
				return Record.MachineName;
			}
		}

		public ProductLicense(string native, bool isRuntime, DateTime baseDate)
		{
			NativeData = native;
			IsRuntime = isRuntime;
			BaseDate = baseDate;
		}

		public string NativeData
		{
			get
			{
				return _nativeData;
			}
			private set
			{
				_nativeData = value;
			}
		}

		public bool IsRuntime
		{
			get
			{
				return _isRuntime;
			}
			private set
			{
				_isRuntime = value;
			}
		}

		public DateTime BaseDate
		{
			get
			{
				return _baseDate;
			}
			private set
			{
				_baseDate = value;
			}
		}

		private LicenseRecord Record
		{
			get
			{
				LicenseRecord record = ParseSignedLicense(NativeData);
				if (record != null)
				{
					if (record.ProductCode == Product.Guid)
					{
						return record;
					}
					return null;
				}
				return null;
			}
		}

		public T Product => new T();

		private static LicenseRecord ParseSignedLicense(string licenseData)
		{
			if (string.IsNullOrEmpty(licenseData))
			{
				return null;
			}
			string[] array = licenseData.Split(new char[1]
			{
				';'
			});
			if (array.Length != 2)
			{
				return null;
			}
			if (!LicenseCrypto.VerifySign(array[0], array[1]))
			{
				return null;
			}
			try
			{
				return ParseLicenseRecord(array[0]);
			}
			catch
			{
				return null;
			}
		}

		private static LicenseRecord ParseLicenseRecord(string licenseData)
		{
			if (string.IsNullOrEmpty(licenseData))
			{
				return null;
			}
			string[] array = licenseData.Split(new char[1]
			{
				','
			});
			if (array.Length != 11)
			{
				return null;
			}
			return new LicenseRecord
			{
				ProductCode = Guid.Parse(DecodeField(array[0])),
				SerialKey = DecodeField(array[1]),
				MachineName = DecodeField(array[2]),
				Unlimited = bool.Parse(DecodeField(array[3])),
				ActivationDate = int.Parse(DecodeField(array[4])),
				Trial = bool.Parse(DecodeField(array[5])),
				DesignTimeLeft = int.Parse(DecodeField(array[6])),
				RunTimeLeft = int.Parse(DecodeField(array[7])),
				Edition = DecodeField(array[8]),
				Features = DecodeField(array[9]),
				Domains = DecodeField(array[10])
			};
		}

		private static string DecodeField(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}
			return global::System.Text.Encoding.UTF8.GetString(LicenseCrypto.FromBase64(value));
		}

		/// <summary>
		/// Example: an offset of 0 gives int.MaxValue, meaning no limit. A base date later than
		/// tomorrow gives -1, which counts as expired. An offset of 9000 counts down to 2000-01-01
		/// plus 9000 days. An offset of -30 with a base date 10 days ago gives 20.
		/// </summary>
		private static int CalculateLeftDays(DateTime baseDate, int offsetDate)
		{
			if (offsetDate == 0)
			{
				return int.MaxValue;
			}
			if (baseDate > DateTime.Today.AddDays(1.0))
			{
				return -1;
			}
			if (offsetDate > 0)
			{
				return (DayToDate(offsetDate) - DateTime.Today).Days;
			}
			return (baseDate + TimeSpan.FromDays(-offsetDate) - DateTime.Today).Days;
		}

		private static DateTime DayToDate(int day)
		{
			return new DateTime(2000, 1, 1) + TimeSpan.FromDays(day);
		}

		public int GetLeftDays()
		{
			LicenseRecord record = Record;
			if (record == null)
			{
				return -1;
			}
			DateTime innerData = ((!IsRuntime) ? GetDesignTimeBaseDate(record) : GetRunTimeBaseDate(record));
			return CalculateLeftDays(innerData, IsRuntime ? record.RunTimeLeft : record.DesignTimeLeft);
		}

		/// <summary>
		/// Returns the earlier of BaseDate and the design-time expiry date. For unlimited licenses
		/// or a zero design-time limit, it returns BaseDate.
		/// </summary>
		private DateTime GetRunTimeBaseDate(LicenseRecord innerData)
		{
			DateTime t = BaseDate;
			DateTime dateTime = DateTime.MaxValue;
			if (!innerData.Unlimited)
			{
				if (innerData.DesignTimeLeft > 0)
				{
					dateTime = DayToDate(innerData.DesignTimeLeft);
				}
				else if (innerData.DesignTimeLeft < 0)
				{
					dateTime = DayToDate(innerData.ActivationDate) + TimeSpan.FromDays(-innerData.DesignTimeLeft);
				}
			}
			if (dateTime > t)
			{
				return t;
			}
			return dateTime;
		}

		/// <summary>
		/// The activation date is used unless the license is unlimited and BaseDate is both later
		/// than it and before the year 2050.
		/// </summary>
		private DateTime GetDesignTimeBaseDate(LicenseRecord innerData)
		{
			DateTime dateTime = DayToDate(innerData.ActivationDate);
			if (innerData.Unlimited && BaseDate > dateTime && BaseDate.Year < 2050)
			{
				return BaseDate;
			}
			return dateTime;
		}

		/// <summary>
		/// The checks run in order: empty data gives the enum's zero value with "No License". A bad
		/// record, or a machine mismatch at design time for a machine-bound license, gives
		/// InvalidLicense. Otherwise the license is expired when the days left are negative.
		/// </summary>
		public void VerifyLicense(out LicenseStatus state, out string licenseText)
		{
			LicensedProduct product = new T();
			if (string.IsNullOrEmpty(NativeData))
			{
				state = default(LicenseStatus);
				licenseText = "No License";
				return;
			}
			LicenseRecord record = Record;
			if (record == null || record.ProductCode != product.Guid)
			{
				state = LicenseStatus.InvalidLicense;
				licenseText = "Invalid License";
				return;
			}
			if (!IsRuntime && !record.Unlimited && record.MachineName != Environment.MachineName)
			{
				state = LicenseStatus.InvalidLicense;
				licenseText = "Invalid License";
				return;
			}
			int leftDays = GetLeftDays();
			bool flag = leftDays < 0;
			// The "(N days left)" suffix is omitted only when there is no time limit.
			string text = ((leftDays == int.MaxValue) ? "" : $" ({leftDays} days left)");
			if (record.Trial)
			{
				state = ((!flag) ? LicenseStatus.TrialActivated : LicenseStatus.TrialExpired);
				licenseText = (flag ? "Trial License, Expired" : ("Trial License, Activated" + text));
			}
			else
			{
				state = ((!flag) ? LicenseStatus.ProductActivated : LicenseStatus.ProductExpired);
				licenseText = (flag ? "Product License, Expired" : ("Product License, Activated" + text));
			}
		}
	}
}
