/*
 * Decides whether a product is licensed and reports an activation state and a display message.
 * DisplayHelpers locates license data, from files in a per-machine data folder for design time or
 * from embedded ".gclicx" resources in loaded assemblies for run time. It caches one
 * IRibbonWindowHost per thread for each of the two. IRibbonWindowHost re-parses and verifies its
 * "payload;signature" string on each property read, then checks the product id, the machine and
 * the expiry. IPopupContainer and IAvailability return fixed results instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using GrapeCity.Common;

/// <summary>
/// Fixed result: no license, not activated and zero days left, whatever product is passed.
/// </summary>
internal sealed class IPopupContainer<T0> : IProductLicensing<T0> where T0 : IProductModel, new()
{
	private T0 product;

	private bool isBypassed;

	internal IPopupContainer(T0 product, bool isBypassed = false)
	{
		this.product = product;
		this.isBypassed = isBypassed;
	}

	public T0 Product => product;

	public ActivationState1 Form => ActivationState1.NoLicense;

	public string ButtonStyle => "No License";

	public bool State => false;

	public string Renderer => null;

	public string PathIcon => null;

	public string Glyph => null;

	public string LicenseCompany => null;

	public string LicenseRegion => null;

	public bool IsTrialMode => false;

	public bool AutoActivate
	{
		get
		{
			return true;
		}
		set
		{
		}
	}

	public bool IsActivated => false;

	public DateTime BaseDate => DateTime.MinValue;

	public int GetDaysLeft()
	{
		return 0;
	}

	/// <summary>
	/// The out values are copied from Form and ButtonStyle, so they always match those properties.
	/// </summary>
	public void TryActivate(out ActivationState1 state, out string message)
	{
		state = Form;
		message = ButtonStyle;
	}
}

/// <summary>
/// Fixed result: TrialActivated with a 30-day message, and GetDaysLeft returns 30. IsActivated and
/// IsTrialMode still report false.
/// </summary>
internal sealed class IAvailability<T0> : IProductLicensing<T0> where T0 : IProductModel, new()
{
	private T0 product;

	private bool isBypassed;

	internal IAvailability(T0 product)
	{
		this.product = product;
	}

	public T0 Product => product;

	public ActivationState1 Form => ActivationState1.TrialActivated;

	public string ButtonStyle => "Trial License, Activated (30 days left)";

	public bool State => true;

	public string Renderer => null;

	public string PathIcon => null;

	public string Glyph => null;

	public string LicenseCompany => null;

	public string LicenseRegion => null;

	public bool IsTrialMode => false;

	public bool AutoActivate
	{
		get
		{
			return true;
		}
		set
		{
		}
	}

	public bool IsActivated => false;

	public DateTime BaseDate => DateTime.MinValue;

	public int GetDaysLeft()
	{
		return 30;
	}

	public void TryActivate(out ActivationState1 state, out string message)
	{
		state = Form;
		message = ButtonStyle;
	}
}

internal class IRibbonWindowHost<T0> : IProductLicensing<T0> where T0 : IProductModel, new()
{
	/// <summary>
	/// One verified license payload, filled from its eleven comma-separated fields in declaration
	/// order. Positive day counts are offsets from 1 Jan 2000, and negative ones are lengths
	/// counted from a start date.
	/// </summary>
	private class LicenseRecord
	{
		public Guid ProductId;

		public string Licensee;

		public string Machine;

		public bool IsMachineLocked;

		public int BaseDays;

		public bool IsTrial;

		public int ExpiryDays;

		public int EmbeddedDays;

		public string Company;

		public string Contact;

		public string Edition;
	}

	private bool isValidated;

	private bool isEmbedded;

	/// <summary>
	/// Form and ButtonStyle each run the full TryActivate, so every read re-parses and re-verifies
	/// NativeData.
	/// </summary>
	public ActivationState1 Form
	{
		get
		{
			TryActivate(out ActivationState1 state, out string message);
			return state;
		}
	}

	public string ButtonStyle
	{
		get
		{
			TryActivate(out ActivationState1 state, out string message);
			return message;
		}
	}

	/// <summary>
	/// True only when the license parses, verifies, matches this product and is flagged as a trial.
	/// </summary>
	public bool State
	{
		get
		{
			LicenseRecord record = Record;
			return record != null && record.IsTrial;
		}
	}

	/// <summary>
	/// This and the following getters return a record field, or an empty string when no valid
	/// record exists. Each Record access parses the license again.
	/// </summary>
	public string Renderer
	{
		get
		{
			if (Record != null)
			{
				return Record.Company;
			}
			return string.Empty;
		}
	}

	public string PathIcon
	{
		get
		{
			if (Record != null)
			{
				return Record.Contact;
			}
			return string.Empty;
		}
	}

	public string Glyph
	{
		get
		{
			if (Record != null)
			{
				return Record.Edition;
			}
			return string.Empty;
		}
	}

	public string LicenseCompany
	{
		get
		{
			if (Record != null)
			{
				return Record.Licensee;
			}
			return string.Empty;
		}
	}

	public bool AutoActivate
	{
		get
		{
			return isValidated;
		}
		set
		{
			isValidated = value;
		}
	}

	/// <summary>
	/// A machine-locked record reports the current machine's name rather than the stored one.
	/// </summary>
	public string LicenseRegion
	{
		get
		{
			if (Record == null)
			{
				return string.Empty;
			}
			if (Record.IsMachineLocked)
			{
				return Environment.MachineName;
			}
			return Record.Machine;
		}
	}

	/// <summary>
	/// nativeData is the "payload;signature" text. The isEmbedded argument becomes IsTrialMode,
	/// which selects the trial expiry rules in GetDaysLeft and skips the machine check in
	/// TryActivate.
	/// </summary>
	internal IRibbonWindowHost(string nativeData, bool isEmbedded, DateTime baseDate)
	{
		NativeData = nativeData;
		IsTrialMode = isEmbedded;
		BaseDate = baseDate;
	}

	public string NativeData { get; private set; }

	public bool IsTrialMode
	{
		get
		{
			return isEmbedded;
		}
		private set
		{
			isEmbedded = value;
		}
	}

	public bool IsActivated => Form == ActivationState1.ProductActivated;

	public DateTime BaseDate { get; private set; }

	/// <summary>
	/// Null when parsing or verification fails, or when the product id differs from a fresh T0's
	/// ProductId.
	/// </summary>
	private LicenseRecord Record
	{
		get
		{
			LicenseRecord record = ParseLicense(NativeData);
			if (record == null)
			{
				return null;
			}
			if (record.ProductId != Product.ProductId)
			{
				return null;
			}
			return record;
		}
	}

	public T0 Product => new T0();

	/// <summary>
	/// The license must split on ';' into exactly two parts, payload and signature; "a;b;c" gives
	/// three parts and returns null. Field parse errors such as a bad Guid, bool or int are caught
	/// here and also give null.
	/// </summary>
	private static LicenseRecord ParseLicense(string license)
	{
		if (string.IsNullOrEmpty(license))
		{
			return null;
		}
		string[] array = license.Split(';');
		if (array.Length != 2)
		{
			return null;
		}
		if (!LicenseCrypto.Verify(array[0], array[1]))
		{
			return null;
		}
		try
		{
			return ParseRecordFields(array[0]);
		}
		catch
		{
		}
		return null;
	}

	/// <summary>
	/// Exactly eleven fields are required. Numbers are parsed with the invariant culture, so the
	/// machine locale does not matter.
	/// </summary>
	private static LicenseRecord ParseRecordFields(string data)
	{
		if (string.IsNullOrEmpty(data))
		{
			return null;
		}
		string[] array = data.Split(',');
		if (array.Length != 11)
		{
			return null;
		}
		return new LicenseRecord
		{
			ProductId = Guid.Parse(DecodeField(array[0])),
			Licensee = DecodeField(array[1]),
			Machine = DecodeField(array[2]),
			IsMachineLocked = bool.Parse(DecodeField(array[3])),
			BaseDays = int.Parse(DecodeField(array[4]), CultureInfo.InvariantCulture),
			IsTrial = bool.Parse(DecodeField(array[5])),
			ExpiryDays = int.Parse(DecodeField(array[6]), CultureInfo.InvariantCulture),
			EmbeddedDays = int.Parse(DecodeField(array[7]), CultureInfo.InvariantCulture),
			Company = DecodeField(array[8]),
			Contact = DecodeField(array[9]),
			Edition = DecodeField(array[10])
		};
	}

	/// <summary>
	/// An empty field becomes an empty string without being decoded.
	/// </summary>
	private static string DecodeField(string field)
	{
		if (string.IsNullOrEmpty(field))
		{
			return string.Empty;
		}
		return Encoding.UTF8.GetString(LicenseCrypto.Decode(field));
	}

	/// <summary>
	/// Zero days means no expiry and yields int.MaxValue. A start more than one day in the future
	/// yields -1, which callers treat as expired. Positive days name an absolute end date. Negative
	/// days count from start: with days -30 and start ten days ago, the result is 20.
	/// </summary>
	private static int CalculateDaysLeft(DateTime start, int days)
	{
		if (days == 0)
		{
			return int.MaxValue;
		}
		if (start > DateTime.Today.AddDays(1.0))
		{
			return -1;
		}
		if (days > 0)
		{
			return (DateFromDays(days) - DateTime.Today).Days;
		}
		return (start + TimeSpan.FromDays(-days) - DateTime.Today).Days;
	}

	/// <summary>
	/// For example, 366 gives 1 Jan 2001, because 2000 is a leap year.
	/// </summary>
	private static DateTime DateFromDays(int days)
	{
		return new DateTime(2000, 1, 1) + TimeSpan.FromDays(days);
	}

	/// <summary>
	/// Returns -1 without a valid record. Trial mode pairs GetTrialExpiry with EmbeddedDays;
	/// otherwise GetProductExpiry is paired with ExpiryDays.
	/// </summary>
	public int GetDaysLeft()
	{
		LicenseRecord record = Record;
		if (record == null)
		{
			return -1;
		}
		return CalculateDaysLeft(IsTrialMode ? GetTrialExpiry(record) : GetProductExpiry(record), IsTrialMode ? record.EmbeddedDays : record.ExpiryDays);
	}

	/// <summary>
	/// Returns the earlier of the record's own end date and BaseDate. A machine-locked record, or
	/// ExpiryDays of 0, leaves DateTime.MaxValue, so BaseDate is returned.
	/// </summary>
	private DateTime GetTrialExpiry(LicenseRecord record)
	{
		DateTime baseDate = BaseDate;
		DateTime dateTime = DateTime.MaxValue;
		if (!record.IsMachineLocked)
		{
			if (record.ExpiryDays > 0)
			{
				dateTime = DateFromDays(record.ExpiryDays);
			}
			else if (record.ExpiryDays < 0)
			{
				dateTime = DateFromDays(record.BaseDays) + TimeSpan.FromDays(-record.ExpiryDays);
			}
		}
		if (!(dateTime > baseDate))
		{
			return dateTime;
		}
		return baseDate;
	}

	/// <summary>
	/// Starts from BaseDays. For machine-locked records, a later BaseDate before the year 2050
	/// replaces it.
	/// </summary>
	private DateTime GetProductExpiry(LicenseRecord record)
	{
		DateTime dateTime = DateFromDays(record.BaseDays);
		if (record.IsMachineLocked && BaseDate > dateTime && BaseDate.Year < 2050)
		{
			return BaseDate;
		}
		return dateTime;
	}

	/// <summary>
	/// Empty data gives NoLicense. After that, every early return leaves the InvalidLicense
	/// defaults in place.
	/// </summary>
	public void TryActivate(out ActivationState1 state, out string message)
	{
		IProductModel product = new T0();
		if (string.IsNullOrEmpty(NativeData))
		{
			state = ActivationState1.NoLicense;
			message = "No License";
			return;
		}
		state = ActivationState1.InvalidLicense;
		message = "Invalid License";
		LicenseRecord record = Record;
		if (record == null || record.ProductId != product.ProductId)
		{
			return;
		}
		// Non-trial, unlocked records must name this machine. Either Machine starts with "**" plus
		// the hex machine code, or it equals the machine name exactly. A "-build" suffix also
		// requires IsLicensedAssembly.
		if (!IsTrialMode && !record.IsMachineLocked)
		{
			if (record.Machine.StartsWith("**"))
			{
				if (!record.Machine.StartsWith($"**{ComputeMachineCode():X}"))
				{
					return;
				}
				if (record.Machine.EndsWith("-build") && !IsLicensedAssembly())
				{
					return;
				}
			}
			else if (record.Machine != Environment.MachineName)
			{
				return;
			}
		}
		// A negative count means expired, and int.MaxValue omits the day text. For example, 12
		// gives "Product License, Activated (12 days left)".
		int num = GetDaysLeft();
		bool flag = num < 0;
		string text = ((num == int.MaxValue) ? "" : string.Format(CultureInfo.InvariantCulture, " ({0} days left)", num));
		if (record.IsTrial)
		{
			state = (flag ? ActivationState1.TrialExpired : ActivationState1.TrialActivated);
			message = (flag ? "Trial License, Expired" : ("Trial License, Activated" + text));
		}
		else
		{
			state = (flag ? ActivationState1.ProductExpired : ActivationState1.ProductActivated);
			message = ((!flag) ? ("Product License, Activated" + text) : "Product License, Expired");
		}
	}

	/// <summary>
	/// XOR-folds each character of the machine name, shifted by its index, into 16 bits. It then
	/// folds again and masks to 0–15, so "{X}" in TryActivate formats a single hex digit.
	/// </summary>
	private static int ComputeMachineCode()
	{
		string machineName = Environment.MachineName;
		short num = 0;
		for (int i = 0; i < machineName.Length; i++)
		{
			short num2 = (short)machineName[i];
			num = (short)(num ^ ((num2 << i) | (num2 >> 16 - i)));
		}
		num = (short)(((num >> 4) ^ num) & 0xF);
		return num;
	}

	/// <summary>
	/// True only when the entry assembly's full name starts with "lc" and ends with the given key
	/// token, ignoring case. A null entry assembly gives false.
	/// </summary>
	private static bool IsLicensedAssembly()
	{
		Assembly entryAssembly = Assembly.GetEntryAssembly();
		if (entryAssembly != null)
		{
			string fullName = entryAssembly.FullName;
			if (fullName != null && fullName.StartsWith("lc", StringComparison.OrdinalIgnoreCase) && fullName.EndsWith("PublicKeyToken=b03f5f7f11d50a3a", StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}
}

internal static class DisplayHelpers<T0> where T0 : IProductModel, new()
{
	/// <summary>
	/// ThreadStatic gives each thread its own cache, so no locking is needed, but each thread loads
	/// its license once on its own.
	/// </summary>
	[ThreadStatic]
	private static IRibbonWindowHost<T0> cachedDesignLicense;

	[ThreadStatic]
	private static IRibbonWindowHost<T0> cachedRunLicense;

	public static IRibbonWindowHost<T0> DesignTimeLicense
	{
		get
		{
			if (cachedDesignLicense == null)
			{
				cachedDesignLicense = LoadLicenseFromDisk(new T0());
			}
			return cachedDesignLicense;
		}
	}

	/// <summary>
	/// Falls back to a trial-mode instance with null data, which reports NoLicense. Exceptions from
	/// the LicenseGuard setup and check are swallowed, so they cannot stop a license being
	/// returned.
	/// </summary>
	public static IRibbonWindowHost<T0> RunTimeLicense
	{
		get
		{
			if (cachedRunLicense == null)
			{
				IRibbonWindowHost<T0> license = FindLicense(new T0());
				if (license == null)
				{
					license = new IRibbonWindowHost<T0>(null, true, DateTime.MinValue);
				}
				try
				{
					if (LicenseGuard.DataFolder == null)
					{
						LicenseGuard.DataFolder = GetDataFolder();
					}
					if (LicenseGuard.IsCheckDue())
					{
						LicenseGuard.Check(new T0());
					}
				}
				catch
				{
				}
				cachedRunLicense = license;
			}
			return cachedRunLicense;
		}
	}

	/// <summary>
	/// Unix, MacOSX and platform value 128 use the per-user LocalApplicationData folder; all others
	/// use CommonApplicationData.
	/// </summary>
	internal static string GetDataFolder()
	{
		bool flag = true;
		switch (Environment.OSVersion.Platform)
		{
		case PlatformID.Unix:
		case PlatformID.MacOSX:
		case (PlatformID)128:
			flag = false;
			break;
		}
		return Path.Combine(Environment.GetFolderPath(flag ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.LocalApplicationData), "GrapeCity");
	}

	/// <summary>
	/// Missing or empty files leave null data. The instance is built with IsTrialMode false, so the
	/// machine check in TryActivate applies.
	/// </summary>
	private static IRibbonWindowHost<T0> LoadLicenseFromDisk(T0 product)
	{
		string nativeData = null;
		string text = null;
		string text2 = GetDataFolder();
		// ".license" is passed as a path segment, so the file is named ".license" inside the
		// folder named after the product id.
		string path = Path.Combine(text2, product.ProductId.ToString(), ".license");
		if (File.Exists(path))
		{
			nativeData = File.ReadAllText(path);
			if (!string.IsNullOrEmpty(nativeData))
			{
				nativeData = nativeData.Trim();
			}
		}
		string path2 = Path.Combine(text2, product.ProductId.ToString(), ".data");
		if (File.Exists(path2))
		{
			text = File.ReadAllText(path2);
			if (!string.IsNullOrEmpty(text))
			{
				text = text.Trim();
			}
		}
		DateTime baseDate = DecodeDate(product.ProductId, text);
		return new IRibbonWindowHost<T0>(nativeData, false, baseDate);
	}

	/// <summary>
	/// XORs the product Guid bytes with the stored Guid bytes in pairs. For each of eight pairs,
	/// equal XOR results give byte i of a DateTime binary value, and unequal ones give 0xFF. Any
	/// parse or conversion failure returns DateTime.MinValue.
	/// </summary>
	private static DateTime DecodeDate(Guid productId, string data)
	{
		if (string.IsNullOrEmpty(data))
		{
			return DateTime.MinValue;
		}
		DateTime result = DateTime.MinValue;
		try
		{
			Guid guid = productId;
			Guid dataGuid = Guid.Parse(data);
			byte[] result2 = guid.ToByteArray();
			byte[] result3 = dataGuid.ToByteArray();
			long num = 0L;
			for (int i = 0; i < 8; i++)
			{
				long num2 = 255L;
				if ((result2[i * 2] ^ result3[i * 2]) == (result2[i * 2 + 1] ^ result3[i * 2 + 1]))
				{
					num2 = (byte)(result2[i * 2] ^ result3[i * 2]);
				}
				num |= (num2 & 0xFF) << 8 * i;
			}
			result = DateTime.FromBinary(num);
		}
		catch
		{
		}
		return result;
	}

	/// <summary>
	/// Search order: the entry assembly's own resources, then resources in other assemblies
	/// targeted at the entry assembly as owner, then any ownerless match. An ownerless match is
	/// accepted only with AcceptAnyLicense or a "[plugin-lic]" marker.
	/// </summary>
	private static IRibbonWindowHost<T0> FindLicense(T0 product)
	{
		Assembly assembly = Assembly.GetEntryAssembly();
		if (assembly != null)
		{
			IRibbonWindowHost<T0> license = FindLicenseResource(product, assembly, null);
			if (license != null)
			{
				return license;
			}
			license = FindLicenseInAssemblies(product, assembly);
			if (license != null)
			{
				return license;
			}
			license = FindLicenseInAssemblies(product, null);
			if (license != null)
			{
				if (product.AcceptAnyLicense)
				{
					return license;
				}
				// PathIcon returns the record's Contact field.
				string nativeData = license.PathIcon;
				if (!string.IsNullOrEmpty(nativeData) && nativeData.Contains("[plugin-lic]"))
				{
					return license;
				}
			}
			return null;
		}
		return FindLicenseInAssemblies(product, null);
	}

	/// <summary>
	/// Returns the first match in the AppDomain's assembly order.
	/// </summary>
	private static IRibbonWindowHost<T0> FindLicenseInAssemblies(T0 product, Assembly owner)
	{
		Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
		foreach (Assembly assembly in assemblies)
		{
			IRibbonWindowHost<T0> license = FindLicenseResource(product, assembly, owner);
			if (license != null)
			{
				return license;
			}
		}
		return null;
	}

	/// <summary>
	/// Dynamic assemblies are skipped. Read errors on one ".gclicx" resource are swallowed, and the
	/// search moves to the next resource.
	/// </summary>
	private static IRibbonWindowHost<T0> FindLicenseResource(T0 product, Assembly assembly, Assembly owner)
	{
		IRibbonWindowHost<T0> result = null;
		if (assembly.IsDynamic)
		{
			return result;
		}
		string[] manifestResourceNames = assembly.GetManifestResourceNames();
		foreach (string text in manifestResourceNames)
		{
			if (text.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase))
			{
				try
				{
					Stream stream = assembly.GetManifestResourceStream(text);
					result = ReadLicenseLine(product, assembly, owner, stream);
				}
				catch
				{
				}
				if (result != null)
				{
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// The first line starting with the product id text, ignoring case, wins; later lines are
	/// ignored.
	/// </summary>
	private static IRibbonWindowHost<T0> ReadLicenseLine(T0 product, Assembly assembly, Assembly owner, Stream stream)
	{
		List<string> list = new List<string>();
		using (StreamReader streamReader = new StreamReader(stream))
		{
			while (!streamReader.EndOfStream)
			{
				list.Add(streamReader.ReadLine());
			}
		}
		string text = product.ProductId.ToString();
		string text2 = null;
		foreach (string item in list)
		{
			if (!string.IsNullOrEmpty(item) && item.StartsWith(text, StringComparison.OrdinalIgnoreCase))
			{
				text2 = item;
				break;
			}
		}
		if (!string.IsNullOrEmpty(text2))
		{
			return ParseLicenseLine(assembly, owner, text2);
		}
		return null;
	}

	/// <summary>
	/// Requires five ';' parts: the id, a DateTime binary used as BaseDate, a base64 UTF-8 target
	/// name, and the payload and signature rejoined. With an owner, a target naming only this
	/// assembly also passes if both assemblies share a key token.
	/// </summary>
	private static IRibbonWindowHost<T0> ParseLicenseLine(Assembly assembly, Assembly owner, string line)
	{
		string[] array = line.Split(';');
		if (array.Length != 5)
		{
			return null;
		}
		DateTime dateTime = DateTime.FromBinary(long.Parse(array[1], CultureInfo.InvariantCulture));
		string @string = Encoding.UTF8.GetString(Convert.FromBase64String(array[2]));
		string text = array[3] + ";" + array[4];
		if (MatchesLicenseAssembly(assembly, owner, @string))
		{
			return new IRibbonWindowHost<T0>(text, true, dateTime);
		}
		if (owner != null && MatchesLicenseAssembly(assembly, null, @string) && HasSameKeyToken(assembly, owner))
		{
			return new IRibbonWindowHost<T0>(text, true, dateTime);
		}
		return null;
	}

	/// <summary>
	/// With an owner, the target must begin with the owner's key token or name plus "."; that
	/// prefix is removed first. For example, owner "App" and target "App.Lib.dll" leave "Lib.dll".
	/// The remainder must then equal this assembly's key token or a module name.
	/// </summary>
	private static bool MatchesLicenseAssembly(Assembly assembly, Assembly owner, string target)
	{
		if (owner != null)
		{
			bool flag = false;
			string text = GetPublicKeyToken2(owner);
			if (!string.IsNullOrEmpty(text))
			{
				flag = TryStripPrefix(ref target, text);
			}
			if (!flag)
			{
				string name = owner.GetName().Name;
				if (!string.IsNullOrEmpty(name))
				{
					flag = TryStripPrefix(ref target, name);
				}
			}
			if (!flag)
			{
				return false;
			}
		}
		string text2 = GetPublicKeyToken2(assembly);
		if (!string.IsNullOrEmpty(text2) && target.Equals(text2, StringComparison.OrdinalIgnoreCase))
		{
			return true;
		}
		return IsEntryModule(assembly, target);
	}

	/// <summary>
	/// An entry assembly with an empty Location is compared against the process's first
	/// command-line argument. Module names shaped like "&lt;...&gt;" are replaced by their
	/// ScopeName.
	/// </summary>
	private static bool IsEntryModule(Assembly assembly, string name)
	{
		name = StripExtension(name);
		if (string.IsNullOrEmpty(assembly.Location) && assembly == Assembly.GetEntryAssembly())
		{
			string[] commandLineArgs = Environment.GetCommandLineArgs();
			if (commandLineArgs != null && commandLineArgs.Length != 0 && string.Compare(StripExtension(new FileInfo(commandLineArgs[0]).Name), name, StringComparison.OrdinalIgnoreCase) == 0)
			{
				return true;
			}
		}
		Module[] loadedModules = assembly.GetLoadedModules();
		foreach (Module module in loadedModules)
		{
			string text = StripExtension(module.Name);
			if (text.StartsWith("<") && text.EndsWith(">"))
			{
				text = StripExtension(module.ScopeName);
			}
			if (string.Compare(text, name, StringComparison.OrdinalIgnoreCase) == 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the token as uppercase hex without dashes, or an empty string when the assembly is
	/// unsigned or the lookup throws.
	/// </summary>
	private static string GetPublicKeyToken2(Assembly assembly)
	{
		try
		{
			byte[] publicKeyToken = assembly.GetName().GetPublicKeyToken();
			if (publicKeyToken != null && publicKeyToken.Length > 0)
			{
				return BitConverter.ToString(publicKeyToken).Replace("-", string.Empty);
			}
		}
		catch
		{
		}
		return string.Empty;
	}

	/// <summary>
	/// An unsigned first assembly never matches, even when the second is also unsigned.
	/// </summary>
	private static bool HasSameKeyToken(Assembly first, Assembly second)
	{
		string text = GetPublicKeyToken2(first);
		if (!string.IsNullOrEmpty(text))
		{
			string text2 = GetPublicKeyToken2(second);
			if (string.Compare(text, text2, StringComparison.OrdinalIgnoreCase) == 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// An empty prefix counts as a match and leaves the value unchanged.
	/// </summary>
	private static bool TryStripPrefix(ref string value, string prefix)
	{
		if (string.IsNullOrEmpty(prefix))
		{
			return true;
		}
		string text = prefix + ".";
		if (value.StartsWith(text, StringComparison.OrdinalIgnoreCase))
		{
			value = value.Substring(text.Length);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only a ".exe" or ".dll" suffix is removed, ignoring case.
	/// </summary>
	private static string StripExtension(string name)
	{
		if (name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) || name.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
		{
			name = name.Substring(0, name.Length - 4);
		}
		return name;
	}
}
