using System;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
	/// <summary>
	/// Provides methods that enable you to verify the license for a specific ActiveReport product.
	/// </summary>
	internal class ProductLicense<T> : LicenseBase<T>
		where T: LicensedProduct, new()
	{
		/// <summary>
		/// Creates an instance.
		/// </summary>
		/// <param name="native">The native data.</param>
		/// <param name="isRuntime">Wether this instance is for runtime or not.</param>
		/// <param name="baseDate">The date at wich the trial period starts.</param>
		public ProductLicense(string native, bool isRuntime, DateTime baseDate)
		{
			NativeData = native;
			IsRuntime = isRuntime;
			BaseDate = baseDate;
		}

		/// <summary>
		/// Gets the state of the license.
		/// </summary>
		public LicenseState State
		{
			get
			{
				// Every read re-parses and re-verifies NativeData, so State and LicenseText are
				// recomputed on each access rather than cached.
				VerifyLicense(out var state, out var _);
				return state;
			}
		}

		/// <summary>
		/// Gets info of the license.
		/// </summary>
		public string LicenseText
		{
			get
			{
				VerifyLicense(out var _, out var licenseText);
				return licenseText;
			}
		}

		/// <summary>
		/// Gets or sets the native data for verifying the license.
		/// </summary>
		public string NativeData
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets whether this instance is based on the runtime license or not.
		/// </summary>
		public bool IsRuntime
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the date at wich the trial period starts.
		/// </summary>
		public DateTime BaseDate
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets a new instance of the product.
		/// </summary>
		public T Product
		{
			get
			{
				// Returns a fresh instance on each call; T's constructor runs every time.
				return Activator.CreateInstance<T>();
			}
		}

		#region Common Properties
		/// <summary>
		/// Gets a value indicating whether the license is a trial license.
		/// </summary>
		public bool Trial
		{
			get
			{
				// A null lic means the data is missing, fails signature checks or belongs to
				// another product, so each common property falls back to a neutral value.
				return lic?.Trial ?? false;
			}
		}

		/// <summary>
		/// Gets edition of this product.
		/// </summary>
		public string Edition
		{
			get
			{
				return lic?.Edition ?? string.Empty;
			}
		}

		/// <summary>
		/// Gets features of this product.
		/// </summary>
		public string Features
		{
			get
			{
				return lic?.Features ?? string.Empty;
			}
		}

		/// <summary>
		/// Gets the allowing domains of this product (i.e. ApplicationServices).
		/// </summary>
		public string Domains
		{
			get
			{
				return lic?.Domains ?? string.Empty;
			}
		}
		#endregion

		#region Offline License Properties
		/// <summary>
		/// Gets the serial key of this product in offline license.
		/// </summary>
		public string SerialKey
		{
			get
			{
				return lic?.SerialKey ?? string.Empty;
			}
		}

		/// <summary>
		/// Gets the machine name of this product in offline license.
		/// </summary>
		public string MachineName
		{
			get
			{
				if (lic == null)
				{
					return string.Empty;
				}

				// Unlimited licenses are not bound to a machine, so the current machine name is
				// reported instead of the stored one.
				if (lic.Unlimited)
				{
					return Environment.MachineName;
				}

				return lic.MachineName;
			}
		}
		#endregion

		#region Internal Members
		/// <summary>
		/// Verifies the license.
		/// </summary>
		/// <param name="state">[OUT] The new state.</param>
		/// <param name="licenseText">[OUT] The license text.</param>
		public void VerifyLicense(out LicenseState state, out string licenseText)
		{
			// Checks run in order: no data gives Unlimited-free "No License"; bad data or a
			// product mismatch gives InvalidLicense; machine binding comes next; expiry comes
			// last.
			var product = new T();

			if (string.IsNullOrEmpty(NativeData))
			{
				state = LicenseState.NoLicense;
				licenseText = "No License";
				return;
			}

			var data = lic;
			if (data == null || data.ProductCode != product.Guid)
			{
				state = LicenseState.InvalidLicense;
				licenseText = "Invalid License";
				return;
			}

			// Machine binding is enforced only for design-time licenses that are not Unlimited.
			// Runtime licenses are never rejected here on machine name.
			if (IsRuntime == false && data.Unlimited == false && data.MachineName != Environment.MachineName)
			{
				state = LicenseState.InvalidLicense;
				licenseText = "Invalid License";
				return;
			}

			// int.MaxValue means no expiry (offset 0), so no "days left" suffix is added. A
			// negative value means expired.
			var days = GetLeftDays();
			var state1 = days < 0;
			var expiredDetail = days == int.MaxValue ? "" : string.Format(" ({0} days left)", days);
			if (data.Trial)
			{
				state = state1 ? LicenseState.TrialExpired : LicenseState.TrialActivated;
				licenseText = state1 ? "Trial License, Expired" : "Trial License, Activated" + expiredDetail;
			}
			else
			{
				state = state1 ? LicenseState.ProductExpired : LicenseState.ProductActivated;
				licenseText = state1 ? "Product License, Expired" : "Product License, Activated" + expiredDetail;
			}
		}

		/// <summary>
		/// Gets the number of days left until the license expires.
		/// </summary>
		public int GetLeftDays()
		{
			var lic = this.lic;

			if (lic == null)
			{
				return -1;
			}

			// Runtime licenses start from BaseDate, capped by the license's own expiry.
			// Design-time licenses start from the activation date stored in the data.
			var startDate = IsRuntime
				? GetDateFromLicense(lic)
				: GetDateFromDataFile(lic);

			return GetLeftDays(startDate, IsRuntime ? lic.RunTimeLeft : lic.DesignTimeLeft);
		}

		private DateTime GetDateFromLicense(LicenseData data)
		{
			var baseDate = BaseDate;

			var expireDate = DateTime.MaxValue;
			if (data.Unlimited == false)
			{
				if (data.DesignTimeLeft > 0)
				{
					expireDate = ToDateTime(data.DesignTimeLeft);
				}
				else if (data.DesignTimeLeft < 0)
				{
					expireDate = ToDateTime(data.ActivationDate) + TimeSpan.FromDays(-data.DesignTimeLeft);
				}
			}

			// Returns the earlier of BaseDate and the expiry date. When Unlimited, or
			// DesignTimeLeft is 0, the expiry stays DateTime.MaxValue and BaseDate wins.
			return expireDate > baseDate ? baseDate : expireDate;
		}

		private DateTime GetDateFromDataFile(LicenseData data)
		{
			var date = ToDateTime(data.ActivationDate);

			// For Unlimited data, a later BaseDate replaces the activation date, but only when its
			// year is before 2050.
			if (data.Unlimited
				&& BaseDate > date
				&& BaseDate.Year < 2050)
			{
				return BaseDate;
			}

			return date;
		}

		private static int GetLeftDays(DateTime baseDate, int offsetDate)
		{
			// Offset 0 means the license never expires.
			if (offsetDate == 0)
			{
				return int.MaxValue;
			}

			// A start date more than one day in the future counts as expired. The one-day margin
			// allows for small clock differences.
			if (baseDate > DateTime.Today.AddDays(1))
			{
				// user set local time, then revert it, may occur this issue.
				return -1;
			}

			// A positive offset is an absolute expiry day counted from 2000-01-01. For example,
			// 9000 gives a date in 2024, and the result is the number of days from today to that
			// date.
			if (offsetDate > 0)
			{
				return (ToDateTime(offsetDate) - DateTime.Today).Days;
			}

			// A negative offset is a duration in days from baseDate. For example, -30 with
			// baseDate equal to today gives 30.
			return (baseDate + TimeSpan.FromDays(-offsetDate) - DateTime.Today).Days;
		}

		private static DateTime ToDateTime(int day)
		{
			// Day numbers are counted from 2000-01-01, so day 0 is that date.
			return new DateTime(2000, 1, 1) + TimeSpan.FromDays(day);
		}

		private LicenseData lic
		{
			get
			{
				// Parsed and verified again on every access; there is no caching.
				var data = GetLicenseData(NativeData);
				if (data == null || data.ProductCode != Product.Guid)
				{
					return null;
				}

				return data;
			}
		}

		private static LicenseData GetLicenseData(string licenseData)
		{
			if (string.IsNullOrEmpty(licenseData))
			{
				return null;
			}

			// The expected format is "payload;signature". Any other number of ';' parts is
			// rejected before verification.
			var licenseChunks = licenseData.Split(';');
			if (licenseChunks.Length != 2)
			{
				return null;
			}

			if (!LicenseCrypto.VerifySign(licenseChunks[0], licenseChunks[1]))
			{
				return null;
			}

			// A malformed payload (bad Guid, bool, int or Base64) yields null instead of throwing.
			try
			{
				return GetLicenseDataInternal(licenseChunks[0]);
			}
			catch
			{
				return null;
			}
		}

		private static LicenseData GetLicenseDataInternal(string licenseData)
		{
			if (string.IsNullOrEmpty(licenseData))
			{
				return null;
			}

			var chunks = licenseData.Split(',');
			// The payload must have exactly 11 comma-separated fields, matching the field order
			// below.
			if (chunks.Length != 0xB)
			{
				return null;
			}

			return new LicenseData()
			{
				ProductCode = Guid.Parse(Decode(chunks[0])),
				SerialKey = Decode(chunks[1]),
				MachineName = Decode(chunks[2]),
				Unlimited = bool.Parse(Decode(chunks[3])),
				ActivationDate = int.Parse(Decode(chunks[4])),
				Trial = bool.Parse(Decode(chunks[5])),
				DesignTimeLeft = int.Parse(Decode(chunks[6])),
				RunTimeLeft = int.Parse(Decode(chunks[7])),
				Edition = Decode(chunks[8]),
				Features = Decode(chunks[9]),
				Domains = Decode(chunks[0xA])
			};
		}

		private static string Decode(string value)
		{
			// An empty field decodes to an empty string, not null.
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}

			return System.Text.Encoding.UTF8.GetString(LicenseCrypto.FromBase64(value));
		}

		private class LicenseData
		{
			public Guid ProductCode;
			public string SerialKey;
			public string MachineName;
			public bool Unlimited;
			public int ActivationDate;
			public bool Trial;
			public int DesignTimeLeft;
			public int RunTimeLeft;
			public string Edition;
			public string Features;
			public string Domains;
		}
		#endregion
	}
}
