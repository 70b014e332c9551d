/*
 * Checks license strings and license files and turns a valid one into LicenseData. ReadLicense
 * splits a semicolon-separated license text, checks its owner and 8-character product prefix, and
 * hands the Base32-decoded parts to a format-specific reader. A1 and A2 verify a signature and
 * then decrypt through Crypto. L2 goes through LicenseFile, which parses a signed nine-field
 * payload line and then checks an activation code that embeds the instance GUID, a product/kind
 * token and a year-month expiry. LicenseStore, ActivationRecord and ActivationTable hold
 * per-product activation state, and the table's values are GUIDs that carry a hidden Unix
 * timestamp.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using GrapeCity.Common.SA3;

internal static class LicenseValidator
{
	/// <summary>
	/// Matches the iteration count that ReadFormatA1 passes to Crypto.Decrypt along with SHA1.
	/// </summary>
	private const int LegacyIterations = 100;

	/// <summary>
	/// Matches the iteration count used with SHA256 by ReadFormatA2 and ApplyActivation.
	/// </summary>
	private const int Iterations = 1000;

	/// <summary>
	/// Fallback product: the first 8 hex digits of this ProductId are the second prefix that
	/// ReadLicense accepts.
	/// </summary>
	public static readonly ProductDescriptor Descriptor = new ProductDescriptor("**", new Guid("7AE31A64-9A6B-4AA6-A0D4-D7C4E1DFF977"), "*", "*", "", "");

	/// <summary>
	/// Maps a user key to a GUID whose N-form string is a decryption input for A1 licenses; while
	/// it is null, ReadFormatA1 throws and ReadLicenseData turns that into null.
	/// </summary>
	public static global::System.Func<string, Guid> GuidProvider = null;

	/// <summary>
	/// Returns null for empty text, an owner that differs from a supplied userKey, a prefix
	/// matching neither productId nor Descriptor, or any failed read. Example:
	/// "Owner;1a2b3c4d;DATA;SIG" has four parts, so it is read as format A1 owned by "Owner".
	/// </summary>
	public static LicenseData ReadLicense(string? licenseText, Guid productId, string instanceName, string? userKey = null)
	{
		if (string.IsNullOrEmpty(licenseText))
		{
			return null;
		}
		string[] array = licenseText.Split(new char[1] { ';' });
		string format = string.Empty;
		string owner = string.Empty;
		string idPrefix = string.Empty;
		string data = string.Empty;
		string signature = string.Empty;
		// Four fields imply format A1, and five carry the format first. Any other count leaves
		// every field empty, and an empty idPrefix can never equal an 8-character prefix, so the
		// result is null.
		if (array.Length == 4)
		{
			format = "A1";
			owner = array[0];
			idPrefix = array[1];
			data = array[2];
			signature = array[3];
		}
		else if (array.Length == 5)
		{
			format = array[0];
			owner = array[1];
			idPrefix = array[2];
			data = array[3];
			signature = array[4];
		}
		// With no supplied key, the license's own owner field becomes the decryption key. A
		// supplied key must equal the owner, ignoring case.
		if (string.IsNullOrEmpty(userKey))
		{
			userKey = owner;
		}
		else if (string.Compare(userKey, owner, StringComparison.OrdinalIgnoreCase) != 0)
		{
			return null;
		}
		LicenseData val = null;
		// ToString("N") gives 32 hex digits without hyphens, so Substring(0, 8) is the leading 8
		// digits; the comparison ignores case.
		bool matchesProduct = string.Compare(productId.ToString("N").Substring(0, 8), idPrefix, StringComparison.OrdinalIgnoreCase) == 0;
		bool matchesDefault = string.Compare(Descriptor.ProductId.ToString("N").Substring(0, 8), idPrefix, StringComparison.OrdinalIgnoreCase) == 0;
		if (matchesProduct)
		{
			val = ReadLicenseData(data, signature, format, productId, instanceName, userKey);
		}
		// The default descriptor is tried only when the product attempt yielded nothing, and it
		// then uses Descriptor.ProductName as the instance name.
		if (val == null && matchesDefault)
		{
			val = ReadLicenseData(data, signature, format, Descriptor.ProductId, Descriptor.ProductName, userKey);
		}
		return val;
	}

	/// <summary>
	/// Any exception, such as bad Base32, a null GuidProvider or a failed decryption, is swallowed
	/// and becomes null, as do unknown formats.
	/// </summary>
	private static LicenseData ReadLicenseData(string? data, string signature, string? format, Guid id, string name, string userKey)
	{
		try
		{
			byte[] dataBytes = Base32.Decode(data);
			byte[] signatureBytes = Base32.Decode(signature);
			LicenseData result;
			switch (format)
			{
			case "A1":
				result = ReadFormatA1(dataBytes, signatureBytes, id, name, userKey);
				break;
			case "A2":
				result = ReadFormatA2(dataBytes, signatureBytes, id, name, userKey);
				break;
			case "L2":
				result = ReadFormatL2(dataBytes, signatureBytes, id, name, userKey);
				break;
			default:
				result = null;
				break;
			}
			return result;
		}
		catch
		{
		}
		return null;
	}

	/// <summary>
	/// The signature is verified before decryption; the decrypt inputs are the user key, the GUID
	/// mapped from it, and the product id, with 100 SHA1 iterations.
	/// </summary>
	private static LicenseData ReadFormatA1(byte[]? data, byte[] signature, Guid id, string name, string? userKey)
	{
		if (GuidProvider == null)
		{
			throw new InvalidOperationException();
		}
		Guid arg = GuidProvider(userKey);
		if (Crypto.VerifySign(data, signature))
		{
			return LicenseData.Parse(Crypto.Decrypt(data, userKey, arg.ToString("N"), id, 100, HashAlgorithmName.SHA1));
		}
		return null;
	}

	/// <summary>
	/// Same shape as A1, but the second decrypt input is the product id's own N-form string, with
	/// 1000 SHA256 iterations.
	/// </summary>
	private static LicenseData ReadFormatA2(byte[]? data, byte[] signature, Guid id, string name, string? userKey)
	{
		if (Crypto.VerifySign(data, signature))
		{
			return LicenseData.Parse(Crypto.Decrypt(data, userKey, id.ToString("N"), id, 1000, HashAlgorithmName.SHA256));
		}
		return null;
	}

	/// <summary>
	/// For L2 the two parts are UTF-8 text rather than ciphertext: data is the signed license line
	/// and signature is the activation code.
	/// </summary>
	private static LicenseData ReadFormatL2(byte[]? data, byte[] signature, Guid id, string name, string? userKey)
	{
		string text = Encoding.UTF8.GetString(data);
		string activationCode = Encoding.UTF8.GetString(signature);
		LicenseData result = null;
		ValidateL2(text, activationCode, id, name, ref result);
		return result;
	}

	/// <summary>
	/// Any exception during validation leaves result null rather than propagating.
	/// </summary>
	private static void ValidateL2(string text, string activationCode, Guid instanceId, string instanceName, ref LicenseData? result)
	{
		try
		{
			LoadResult val = LicenseFile.ValidateLicense("L2", text, activationCode, instanceId, instanceName, out var file);
			if (val != LoadResult.Success || file == null)
			{
				result = null;
				return;
			}
			// The new LicenseData carries Token 0, the current time for both dates, and the parsed
			// file's InstanceId as ActivationCode. A missing version becomes
			// Crypto.NumberToVersion(0) and missing extra data becomes "".
			result = new LicenseData
			{
				Token = 0,
				Date = DateTimeOffset.Now,
				ProductId = file.ProductId,
				Version = (file.ProductVersion ?? Crypto.NumberToVersion(0uL)),
				MaskedSerialKey = file.MaskedSerialKey,
				InstanceId = instanceId,
				InstanceName = instanceName,
				ActivationCode = file.InstanceId,
				ActivationDate = DateTimeOffset.Now,
				ActivationParameters = file.Parameters,
				Features = file.Features,
				ExtraData = (file.ExtraData ?? "")
			};
		}
		catch
		{
			result = null;
		}
	}
}
internal static class SerialKeys
{
	public const int SerialLength = 16;

	public static readonly char Separator = '-';

	/// <summary>
	/// Strips the prefix case-insensitively, removes every '-', and requires exactly 16 characters;
	/// otherwise it returns empty. Example: prefix "AB" with key "ab-1234-5678-9ABC-DEFG" yields
	/// "123456789ABCDEFG".
	/// </summary>
	public static string ExtractSerial(string prefix, string key)
	{
		string value = Separator.ToString();
		if (!key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
		{
			return string.Empty;
		}
		string text = key.Substring(prefix.Length).Replace(value, string.Empty);
		if (text.Length != SerialLength)
		{
			return string.Empty;
		}
		return text.ToUpperInvariant();
	}

	/// <summary>
	/// Sixteen Base32 characters carry 80 bits, which is 10 bytes, so any other decoded length
	/// returns empty. The bits are mixed with the seed and then re-encoded as Base32.
	/// </summary>
	public static string ScrambleSerial(string serial, int seed)
	{
		if (serial.Length != SerialLength)
		{
			return string.Empty;
		}
		byte[] array = Base32.Decode(serial);
		if (array.Length != 10)
		{
			return string.Empty;
		}
		global::System.Collections.BitArray val = new global::System.Collections.BitArray(array);
		global::System.Collections.BitArray val2 = new global::System.Collections.BitArray(new int[1] { seed });
		// Even bits become XNOR with seed bit i % 20 and odd bits become XOR, so only the seed's
		// low 20 bits matter. Example: with the serial bit set and seed bit set, i=2 stays true
		// and i=3 becomes false.
		for (int i = 0; i < 80; i++)
		{
			val[i] = ((i % 2 == 0) ? ((!val[i]) ? (!val2[i % 20]) : val2[i % 20]) : (val[i] ? (!val2[i % 20]) : val2[i % 20]));
		}
		byte[] array2 = new byte[10];
		val.CopyTo(array2, 0);
		return Base32.Encode(array2);
	}
}
/// <summary>
/// Holds the fields parsed from one L2 license line, plus the token, expiry and payload filled in
/// once an activation matches.
/// </summary>
internal class LicenseFile
{
	private string format;

	private Guid productId;

	private string maskedSerialKey;

	private Version productVersion;

	private string features;

	private string extraData;

	private ActivationParameters parameters;

	private Guid instanceId;

	private LicenseKind licenseKind;

	private string instanceName;

	/// <summary>
	/// Set to the product/kind token when an activation entry or code matches.
	/// </summary>
	private int timeCode;

	/// <summary>
	/// The raw license line the file was parsed from.
	/// </summary>
	private string source;

	/// <summary>
	/// Decrypted activation text, set only by ApplyActivation.
	/// </summary>
	private string decryptedPayload;

	public string Format
	{
		get
		{
			return format;
		}
		set
		{
			format = value;
		}
	}

	public Guid ProductId
	{
		get
		{
			return productId;
		}
		set
		{
			productId = value;
		}
	}

	public string MaskedSerialKey
	{
		get
		{
			return maskedSerialKey;
		}
		set
		{
			maskedSerialKey = value;
		}
	}

	public Version? ProductVersion
	{
		get
		{
			return productVersion;
		}
		set
		{
			productVersion = value;
		}
	}

	public string? Features
	{
		get
		{
			return features;
		}
		set
		{
			features = value;
		}
	}

	public string? ExtraData
	{
		get
		{
			return extraData;
		}
		set
		{
			extraData = value;
		}
	}

	public ActivationParameters? Parameters
	{
		get
		{
			return parameters;
		}
		set
		{
			parameters = value;
		}
	}

	public Guid InstanceId
	{
		get
		{
			return instanceId;
		}
		set
		{
			instanceId = value;
		}
	}

	public LicenseKind LicenseKind
	{
		get
		{
			return licenseKind;
		}
		set
		{
			licenseKind = value;
		}
	}

	public string InstanceName
	{
		get
		{
			return instanceName;
		}
		set
		{
			instanceName = value;
		}
	}

	public int TimeCode
	{
		get
		{
			return timeCode;
		}
		set
		{
			timeCode = value;
		}
	}

	public string Source
	{
		get
		{
			return source;
		}
		set
		{
			source = value;
		}
	}

	public string DecryptedPayload
	{
		get
		{
			return decryptedPayload;
		}
		set
		{
			decryptedPayload = value;
		}
	}

	/// <summary>
	/// Activation codes keep the token in their low two decimal digits and a yyyymm value above
	/// them. Example: 99991205 gives token 5 and 999912, which is year 9999, month 12.
	/// </summary>
	private static int TokenModulus
	{
		get
		{
			return 100;
		}
	}

	/// <summary>
	/// Reads the header and then the L2 body; any other format returns InvalidFormat and any
	/// exception returns Invalid. file may already be set when a later check fails.
	/// </summary>
	internal static LoadResult LoadFromStream(StreamReader reader, string expectedKey, string serialKey, int seed, ProductDescriptor descriptor, out LicenseFile? file)
	{
		file = null;
		LoadResult result = ReadHeader(reader, expectedKey, out var format);
		if (result != LoadResult.Success)
		{
			return result;
		}
		try
		{
			LoadResult loaded = ((!(format == "L2")) ? LoadResult.InvalidFormat : LoadL2(reader, expectedKey, serialKey, seed, descriptor, out file));
			return loaded;
		}
		catch
		{
			return LoadResult.Invalid;
		}
	}

	/// <summary>
	/// The first line must be "FORMAT:KEY" with exactly one colon and both sides non-empty. Both
	/// keys are normalized before an ordinal comparison. Normalizing the by-value parameter leaves
	/// the caller's expectedKey unchanged.
	/// </summary>
	private static LoadResult ReadHeader(StreamReader reader, string expectedKey, out string? format)
	{
		format = "";
		string[] array = reader.ReadLine()?.Split(':');
		if (array == null || array.Length != 2)
		{
			return LoadResult.InvalidFormat;
		}
		format = array[0];
		string value = array[1];
		if (string.IsNullOrEmpty(format) || string.IsNullOrEmpty(value))
		{
			return LoadResult.InvalidFormat;
		}
		format = format.ToUpperInvariant();
		TextNormalizer.Normalize(ref expectedKey, true, true, "");
		TextNormalizer.Normalize(ref value, true, true, "");
		if (string.CompareOrdinal(expectedKey, value) != 0)
		{
			return LoadResult.MacMismatch;
		}
		return LoadResult.Success;
	}

	/// <summary>
	/// Checks run in order: license line, masked serial against the expected key, serial
	/// extraction, optional scrambling, then the activation lines. Each failure returns its own
	/// LoadResult.
	/// </summary>
	private static LoadResult LoadL2(StreamReader reader, string expectedKey, string serialKey, int seed, ProductDescriptor descriptor, out LicenseFile? file)
	{
		string text = reader.ReadLine();
		if (string.IsNullOrEmpty(text))
		{
			file = null;
			return LoadResult.InvalidFormat;
		}
		LoadResult result = ParseLicenseLine(text, out file);
		if (result != LoadResult.Success || file == null)
		{
			return result;
		}
		if (!SerialKeysMatch(file.MaskedSerialKey, expectedKey))
		{
			return LoadResult.MacMismatch;
		}
		// The license's InstanceName is the prefix that must lead the caller's serial key.
		if (!TryExtractSerial(file.InstanceName, ref serialKey))
		{
			return LoadResult.CorruptedTextFile;
		}
		try
		{
			// A negative seed skips scrambling, so the plain 16-character serial becomes the
			// decryption key.
			if (seed >= 0)
			{
				serialKey = SerialKeys.ScrambleSerial(serialKey, seed);
			}
		}
		catch
		{
			return LoadResult.CorruptedTextFile;
		}
		// ReadLines is lazy, so the remaining lines are read only while CollectEntries enumerates
		// them.
		result = ApplyActivation(ReadLines(reader), serialKey, file, descriptor);
		if (result != LoadResult.Success)
		{
			return result;
		}
		return LoadResult.Success;
	}

	private static IEnumerable<string> ReadLines(StreamReader reader)
	{
		string line;
		while ((line = reader.ReadLine()) != null)
		{
			yield return line;
		}
	}

	/// <summary>
	/// Both strings must normalize successfully before a case-insensitive comparison; a failed
	/// normalization counts as a mismatch.
	/// </summary>
	private static bool SerialKeysMatch(string first, string second)
	{
		if (TextNormalizer.Normalize(ref first, true, true, "") && TextNormalizer.Normalize(ref second, true, true, ""))
		{
			return string.Compare(first, second, StringComparison.OrdinalIgnoreCase) == 0;
		}
		return false;
	}

	private static bool TryExtractSerial(string prefix, ref string serialKey)
	{
		serialKey = SerialKeys.ExtractSerial(prefix, serialKey);
		return !string.IsNullOrEmpty(serialKey);
	}

	/// <summary>
	/// Splitting on ':' and ';' must give exactly three parts: the first is ignored, then come the
	/// Base32 payload and its Base32 signature. The signature is checked on the raw bytes before
	/// the nine comma-separated fields are parsed. Parse errors throw to the caller's catch.
	/// </summary>
	private static LoadResult ParseLicenseLine(string text, out LicenseFile? file)
	{
		file = null;
		if (string.IsNullOrEmpty(text))
		{
			return LoadResult.InvalidFormat;
		}
		string[] array = text.Split(':', ';');
		if (array.Length != 3)
		{
			return LoadResult.InvalidFormat;
		}
		byte[] array2 = Base32.Decode(array[1]);
		byte[] value = Base32.Decode(array[2]);
		if (!Crypto.VerifySignature(array2, value))
		{
			return LoadResult.BadSignature;
		}
		string @string = Encoding.UTF8.GetString(array2);
		string[] array3 = @string.Split(',');
		if (array3.Length != 9)
		{
			return LoadResult.InvalidFormat;
		}
		Guid instanceId = Guid.ParseExact(array3[0], "N");
		string instanceName = array3[1];
		string maskedSerialKey = array3[2];
		Guid productId = Guid.ParseExact(array3[3], "N");
		LicenseKind licenseKind = (LicenseKind)int.Parse(array3[4], NumberStyles.Integer, CultureInfo.InvariantCulture);
		// Only "T", in either case, marks a trial; any other value means not a trial.
		bool trial = string.Compare("T", array3[5], StringComparison.OrdinalIgnoreCase) == 0;
		Version version = null;
		// "U" leaves the version null, and any other value is a packed 64-bit number.
		if (string.Compare("U", array3[6], StringComparison.OrdinalIgnoreCase) != 0)
		{
			ulong packed = ulong.Parse(array3[6], NumberStyles.Integer, CultureInfo.InvariantCulture);
			// Each component takes 16 bits, with major the highest. Example: 281483566841860 is
			// 0x0001000200030004, which gives version 1.2.3.4.
			version = new Version((int)((packed >> 48) & 0xFFFF), (int)((packed >> 32) & 0xFFFF), (int)((packed >> 16) & 0xFFFF), (int)(packed & 0xFFFF));
		}
		string features = DecodeText(array3[7]);
		string extraData = DecodeText(array3[8]);
		// The expiry in Parameters is replaced once an activation matches.
		file = new LicenseFile
		{
			Source = text,
			Format = "L2",
			InstanceId = instanceId,
			InstanceName = instanceName,
			MaskedSerialKey = maskedSerialKey,
			ProductId = productId,
			LicenseKind = licenseKind,
			ProductVersion = version,
			Features = features,
			ExtraData = extraData,
			Parameters = new ActivationParameters(trial, false, false, false, DateTimeOffset.UtcNow, null)
		};
		return LoadResult.Success;
	}

	private static string? DecodeText(string? text)
	{
		return Crypto.TextFromBase64(text);
	}

	/// <summary>
	/// Builds the token from the descriptor's packed product code and the license kind, then
	/// collects the activation lines carrying that token. With none it returns MaskedKeyNotFound,
	/// and with none that decrypts and validates it returns CorruptedTextFile.
	/// </summary>
	private static LoadResult ApplyActivation(IEnumerable<string> lines, string serialKey, LicenseFile file, ProductDescriptor descriptor)
	{
		LicenseKind kind = file.LicenseKind;
		int modulus = TokenModulus;
		int packedProductCode = ProductCodes.GetPackedProductCode(descriptor);
		int token = ProductCodes.PackLicenseType(packedProductCode, kind);
		List<string> list = CollectEntries(lines, modulus, token);
		if (list.Count == 0)
		{
			return LoadResult.MaskedKeyNotFound;
		}
		// Walks from last to first, so the latest matching line in the file wins. Any line whose
		// decryption or check fails is skipped.
		for (int index = list.Count - 1; index >= 0; index--)
		{
			string s = list[index];
			string text = string.Empty;
			DateTimeOffset? expiry = null;
			try
			{
				byte[] array = Base32.Decode(s);
				// The decrypt inputs are the masked serial from the license line, the extracted
				// and possibly scrambled serial, and the instance id.
				text = Crypto.Decrypt(array, file.MaskedSerialKey, serialKey, file.InstanceId, 1000, HashAlgorithmName.SHA256);
				expiry = ReadExpiry(text, file.InstanceId, modulus, token);
			}
			catch
			{
			}
			if (!expiry.HasValue)
			{
				continue;
			}
			// Year 9999 marks an activation without expiry, stored as a null expiry.
			if (expiry.Value.Year == 9999)
			{
				expiry = null;
			}
			ActivationParameters activationParameters = file.Parameters;
			file.TimeCode = token;
			// Keeps every existing flag and the refresh period and replaces only the expiry.
			file.Parameters = new ActivationParameters(activationParameters.Trial, activationParameters.SkipInstanceCheck, activationParameters.AllowDeactivation, activationParameters.AllowOffline, expiry, activationParameters.RefreshPeriod);
			file.DecryptedPayload = text;
			return LoadResult.Success;
		}
		return LoadResult.CorruptedTextFile;
	}

	/// <summary>
	/// The decoded bytes must exceed 20. The first 20 are signed by the rest, bytes 0–15 must be
	/// the instance GUID, and bytes 16–19 hold the code. The code's low digits must equal the
	/// token, and the rest gives yyyymm. An invalid month throws and yields null. The result is the
	/// first of that month, built from a DateTime of unspecified kind, so the local offset applies.
	/// </summary>
	private static DateTimeOffset? ReadExpiry(string text, Guid instanceId, int modulus, int token)
	{
		try
		{
			byte[] array = Crypto.FromBase64(text);
			if (array.Length <= 20)
			{
				return null;
			}
			if (!Crypto.VerifySignature(Slice(array, 0, 20), Slice(array, 20, array.Length - 20)))
			{
				return null;
			}
			Guid guid = new Guid(Slice(array, 0, 16));
			if (guid != instanceId)
			{
				return null;
			}
			int code = BitConverter.ToInt32(array, 16);
			if (code % modulus != token)
			{
				return null;
			}
			code /= modulus;
			int year = code / 100;
			int month = code % 100;
			return new DateTimeOffset(CultureInfo.InvariantCulture.Calendar.ToDateTime(year, month, 1, 0, 0, 0, 0));
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// Clamps count to the bytes left after offset, so a short array gives a shorter slice.
	/// </summary>
	private static byte[] Slice(byte[] source, int offset, int count)
	{
		if (offset + count > source.Length)
		{
			count = source.Length - offset;
		}
		byte[] array = new byte[count];
		Array.Copy(source, offset, array, 0, count);
		return array;
	}

	/// <summary>
	/// Each line must be "code:payload". Reading stops at the first line with another shape, a
	/// non-integer code, or a code whose yyyymm is after the current month. Example: "99991205:X"
	/// stops collection because 999912 exceeds any current value. Only payloads whose code matches
	/// the token are kept.
	/// </summary>
	private static List<string> CollectEntries(IEnumerable<string> lines, int modulus, int token)
	{
		DateTime now = DateTime.Now;
		int year = CultureInfo.InvariantCulture.Calendar.GetYear(now);
		int month = CultureInfo.InvariantCulture.Calendar.GetMonth(now);
		int current = year * 100 + month;
		List<string> list = new List<string>();
		foreach (string item in lines)
		{
			if (item == null)
			{
				break;
			}
			string[] array = item.Split(':');
			if (array.Length != 2)
			{
				break;
			}
			int result;
			bool parsed = int.TryParse(array[0], out result);
			if (!parsed)
			{
				break;
			}
			if (result / modulus > current)
			{
				break;
			}
			if (result % modulus == token)
			{
				list.Add(array[1]);
			}
		}
		return list;
	}

	/// <summary>
	/// Used by the LicenseValidator L2 path. The token comes from the external product code rather
	/// than the packed one. The activation code goes straight to ReadExpiry without decryption, so
	/// DecryptedPayload stays unset here.
	/// </summary>
	internal static LoadResult ValidateLicense(string format, string text, string activationCode, Guid productId, string productName, out LicenseFile? file)
	{
		if (string.Compare(format, "L2", StringComparison.OrdinalIgnoreCase) != 0)
		{
			file = null;
			return LoadResult.InvalidFormat;
		}
		LoadResult result = ParseLicenseLine(text, out file);
		if (result != LoadResult.Success || file == null)
		{
			return result;
		}
		LicenseKind licenseKind = file.LicenseKind;
		int modulus = TokenModulus;
		int productCode = ProductCodes.GetExternalProductCode(productId, productName);
		int token = ProductCodes.PackLicenseType(productCode, licenseKind);
		DateTimeOffset? expiry = ReadExpiry(activationCode, file.InstanceId, modulus, token);
		if (expiry.HasValue)
		{
			if (expiry.Value.Year == 9999)
			{
				expiry = null;
			}
			ActivationParameters activationParameters = file.Parameters;
			file.TimeCode = token;
			file.Parameters = new ActivationParameters(activationParameters.Trial, activationParameters.SkipInstanceCheck, activationParameters.AllowDeactivation, activationParameters.AllowOffline, expiry, activationParameters.RefreshPeriod);
			return LoadResult.Success;
		}
		// Returned both for a parsed license whose code fails any ReadExpiry check and for one
		// whose token differs.
		return LoadResult.ExternalActivationCodeMismatch;
	}
}
internal sealed class LicenseStore
{
	private string filePath;

	private string productName;

	private ActivationRecord record;

	private ActivationTable table;

	private List<SA3ComponentLicense> components;

	public string ProductName
	{
		get
		{
			return productName;
		}
	}

	public string FilePath
	{
		get
		{
			return filePath;
		}
	}

	public ActivationRecord Record
	{
		get
		{
			return record;
		}
		private set
		{
			record = value;
		}
	}

	public ActivationTable Table
	{
		get
		{
			return table;
		}
		private set
		{
			table = value;
		}
	}

	public List<SA3ComponentLicense> Components
	{
		get
		{
			return components;
		}
		private set
		{
			components = value;
		}
	}

	public string RecordKey => Record?.Key ?? string.Empty;

	/// <summary>
	/// ProductName is upper-cased, but the file path uses the name exactly as given. The record,
	/// table and component list start empty and never null.
	/// </summary>
	public LicenseStore(string name)
	{
		productName = name.ToUpperInvariant();
		filePath = Path.Combine(LicensePaths.LicenseDirectory, name);
		Record = new ActivationRecord();
		Table = new ActivationTable();
		Components = new List<SA3ComponentLicense>();
	}
}
internal class ActivationRecord
{
	private Guid installationId;

	private string token;

	private string key;

	public Guid InstallationId
	{
		get
		{
			return installationId;
		}
		set
		{
			installationId = value;
		}
	}

	public string Token
	{
		get
		{
			return token;
		}
		set
		{
			token = value;
		}
	}

	public string Key
	{
		get
		{
			return key;
		}
		set
		{
			key = value;
		}
	}
}
/// <summary>
/// Maps GUID ids to stamp GUIDs, each of which encodes the Unix time the entry was created; Text
/// round-trips the map as lines of text.
/// </summary>
internal class ActivationTable
{
	private Dictionary<Guid, Guid> entries = new Dictionary<Guid, Guid>();

	public string Text
	{
		get
		{
			return Serialize();
		}
		set
		{
			Deserialize(value);
		}
	}

	/// <summary>
	/// Guid.Empty is the key for the default entry, and an existing stamp is never replaced, so its
	/// creation time is kept.
	/// </summary>
	public void AddDefaultEntry()
	{
		if (!entries.ContainsKey(Guid.Empty))
		{
			entries[Guid.Empty] = CreateStamp();
		}
	}

	/// <summary>
	/// Returns the creation time decoded from the default entry's stamp, or null when there is no
	/// such entry.
	/// </summary>
	public DateTimeOffset? GetDefaultExpiry()
	{
		if (entries.TryGetValue(Guid.Empty, out var value))
		{
			return ReadStamp(value);
		}
		return null;
	}

	public void AddEntry(Guid id)
	{
		if (!entries.ContainsKey(id))
		{
			entries[id] = CreateStamp();
		}
	}

	public DateTimeOffset? GetExpiry(Guid id)
	{
		if (entries.TryGetValue(id, out var value))
		{
			return ReadStamp(value);
		}
		return null;
	}

	/// <summary>
	/// Writes one "key:value" line per entry, each GUID as 32 hex digits.
	/// </summary>
	public string Serialize()
	{
		using StringWriter stringWriter = new StringWriter();
		foreach (KeyValuePair<Guid, Guid> item in entries)
		{
			stringWriter.WriteLine($"{item.Key:N}:{item.Value:N}");
		}
		return stringWriter.ToString();
	}

	/// <summary>
	/// Clears the map first, skips lines that fail to parse, and ignores any fields after the
	/// second. With duplicate keys, the last line wins.
	/// </summary>
	public void Deserialize(string text)
	{
		entries.Clear();
		using StringReader stringReader = new StringReader(text ?? string.Empty);
		for (string line = stringReader.ReadLine(); line != null; line = stringReader.ReadLine())
		{
			line = line.Trim();
			string[] array = line.Split(new char[1] { ':' }, StringSplitOptions.RemoveEmptyEntries);
			if (array.Length >= 2 && Guid.TryParseExact(array[0], "N", out var key) && Guid.TryParseExact(array[1], "N", out var value))
			{
				entries[key] = value;
			}
		}
	}

	/// <summary>
	/// Even-indexed GUID bytes stay random, and each odd byte becomes the complement of (even byte
	/// XOR time byte i) rotated left by i. Example: even 0x10 and time 0x01 at i=1 give 0x11, then
	/// 0x22, then 0xDD.
	/// </summary>
	private static Guid CreateStamp()
	{
		Guid guid = Guid.NewGuid();
		byte[] bytes = guid.ToByteArray();
		long seconds = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		byte[] time = BitConverter.GetBytes(seconds);
		for (int i = 0; i < 8; i++)
		{
			byte value = bytes[i * 2];
			value ^= time[i];
			value = (byte)((value << i) | (value >> (8 - i)));
			bytes[i * 2 + 1] = value;
			bytes[i * 2 + 1] ^= 255;
		}
		return new Guid(bytes);
	}

	/// <summary>
	/// Reverses CreateStamp: complement, rotate right by i, then XOR with the even byte. Example:
	/// 0xDD becomes 0x22, then 0x11, then 0x01. A GUID not made by CreateStamp can decode to
	/// seconds out of range, which FromUnixTimeSeconds rejects by throwing.
	/// </summary>
	private static DateTimeOffset? ReadStamp(Guid stamp)
	{
		byte[] bytes = stamp.ToByteArray();
		byte[] time = new byte[8];
		for (int i = 0; i < 8; i++)
		{
			byte value = (byte)(bytes[i * 2 + 1] ^ 255);
			value = (byte)((value >> i) | (value << (8 - i)));
			time[i] = (byte)(value ^ bytes[i * 2]);
		}
		long seconds = BitConverter.ToInt64(time, 0);
		return DateTimeOffset.FromUnixTimeSeconds(seconds);
	}
}
