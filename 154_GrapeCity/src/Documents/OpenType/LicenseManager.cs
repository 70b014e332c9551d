/*
 * Decides whether imaging work may go ahead, using a license key passed per call or one stored
 * process-wide by ApplyLicenseKey. CreateLicense builds and validates a LicenseState from a key.
 * IsLicensed and ConsumeEvaluationUse fall back to the stored state when not given a LicenseState.
 * Without a licensed or evaluation state, ConsumeEvaluationUse draws on a shared counter of free
 * uses and throws once it is spent. The members at the end only forward to these methods.
 */
using System;
using System.Threading;
using GrapeCity.Documents.Common;

#nullable enable

namespace GrapeCity.Documents.OpenType
{
	internal class LicenseManager
	{
		const string ProductCode = "ZSNH";

		private static LicenseState? _licenseKey;

		internal static bool IsLicensed(LicenseInfo? license)
		{
			// Any LicenseInfo that is not a LicenseState, including null, falls back to the stored
			// key, which may itself be null.
			var state = license as LicenseState ?? _licenseKey;
			return state != null && state.Status == LicenseStatus.Licensed;
		}

		internal static void ConsumeEvaluationUse(LicenseInfo? license)
		{
			var state = license as LicenseState ?? _licenseKey;
			if (state != null)
			{
				var status = state.Status;
				// A valid evaluation key passes without using up a free use, while an expired one
				// throws instead of falling back to the counter.
				if (status == LicenseStatus.Evaluation)
				{
					if (state.IsExpired)
						throw new LicenseException("This evaluation copy of Document Solutions for Imaging has expired. Contact sales@vendor.example to purchase your license. To continue using DsImaging with limitations, remove the expired evaluation license key.");
					return;
				}
				if (status == LicenseStatus.Licensed)
					return;
			}

			// Reached with no state or a status other than Evaluation or Licensed. The counter
			// starts at 10, so after ten such calls in sequence it is 0 and the eleventh throws.
			if (_skipLicenseEvaluationCounter > 0)
			{
				Interlocked.Decrement(ref _skipLicenseEvaluationCounter);
				return;
			}

			throw new LicenseException(string.Format("Unlicensed copy of {0}. The total number of GcBitmapGraphics, GcWicBitmapGraphics, GcSkiaGraphics instances and GcSvgDocument instances produced by GcSvgGraphics is limited to {1}. Contact {2} to get your 30-day evaluation key.", "Document Solutions for Imaging", SkipLicenseEvaluationCounter, "sales@vendor.example"));
		}

		/// <summary>
		/// Applies the specified license key. 
		/// </summary>
		/// <param name="licenseKey">License key.</param>
		internal static void ApplyLicenseKey(string? licenseKey, bool useSilverlightCompatibleVersionUnlicense)
		{
			// A null key leaves any key stored earlier in place.
			if (licenseKey is null)
				return;

			_licenseKey = (LicenseState?)CreateLicense(licenseKey, useSilverlightCompatibleVersionUnlicense);
		}

		internal static LicenseInfo? CreateLicense(string? licenseKey, bool useSilverlightCompatibleVersionUnlicense)
		{
			if (licenseKey is null)
				return null;

			try
			{
				var state = new LicenseState(ProductCode) { Key = licenseKey };
				// Validation runs only when the new state is Unverified. Its failure throws a bare
				// Exception, which the general catch turns into "Invalid license key.", while a
				// LicenseException passes through unchanged.
				if (state.Status == LicenseStatus.Unverified && !LicenseValidator2.TryValidateEntries("DsImaging", state, licenseKey, WildcardRanges, useSilverlightCompatibleVersionUnlicense))
					throw new Exception();
				return state;
			}
			catch (LicenseException)
			{
				throw;
			}
			catch
			{
				throw new LicenseException("Invalid license key.");
			}
		}


		/// <summary>
		/// Pairs a four-character code with a version pattern, and the whole table is handed to
		/// validation.
		/// </summary>
		private static readonly (string, string)[] WildcardRanges = new (string, string)[] {
			("5MBM", "v2.*"),	//Ver 2
			("FKT9", "v3.*"),	//Ver 3
			("SMWS", "v4.*"),	//Ver 4
			("E9RQ", "v5.*"),	//Ver 5
			("JH7R", "v6.*"),	//Ver 6
			("38WE", "v7.*"),	//Ver 7
		};


		/// <summary>
		/// Shared by all callers and decremented only in ConsumeEvaluationUse, so the free uses
		/// count across the whole process.
		/// </summary>
		private static int _skipLicenseEvaluationCounter = SkipLicenseEvaluationCounter;
		private const int SkipLicenseEvaluationCounter = 10;

		// The names the imaging classes use for the members above.
		internal static LicenseInfo? d(string? licenseKey, bool flag) => CreateLicense(licenseKey, flag);
		internal static LicenseInfo? GetLicenseInfo(string? licenseKey, bool flag) => CreateLicense(licenseKey, flag);
		internal static bool a(LicenseInfo? license) => IsLicensed(license);
		internal static bool IsValid(LicenseInfo? license) => IsLicensed(license);
		internal static void c(string? licenseKey, bool flag) => ApplyLicenseKey(licenseKey, flag);
		internal static void CheckLicense(LicenseInfo? license) => ConsumeEvaluationUse(license);
		internal static void ApplyKey(string? licenseKey, bool flag) => ApplyLicenseKey(licenseKey, flag);
		internal static LicenseInfo? CreateLicenseData(string? licenseKey, bool flag) => CreateLicense(licenseKey, flag);
		internal static void AssertLicensed(LicenseInfo? license) => ConsumeEvaluationUse(license);

	}
}
