/*
 * Exposes the server's licenses over REST: listing them, reading one by serial key or its status,
 * adding, removing, and fetching an activation key for a serial. Every operation delegates to the
 * injected ILicenseManager. Changes and activation-key lookups require an admin caller. Licensing
 * errors are translated into the API's own exception types. Single-license reads go through
 * FindLicense, which re-reads the full list and matches the serial key exactly.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Licensing;
using Microsoft.Owin;
using TeslaDb.Common;
using TeslaDb.Server;
using Owin.Routing;

namespace QuaveRen.Server.RestApi.Handlers
{
	[RoutePrefix("api/licenses")]
	internal class LicensesApi : BaseApi
	{
		public LicensesApi(IOwinContext owinContext, ILicenseManager licenseManager) : base(owinContext)
		{
			if (licenseManager == null)
				throw new ArgumentNullException("licenseManager");
			LicenseManager = licenseManager;
		}

		[ResponseSerializerSettings]
		public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

		public ILicenseManager LicenseManager { get; private set; }

		[Route("/")]
		public LicenseInfo[] GetLicenses()
		{
			var licenses = LicenseManager.GetLicenses().ToArray();
			// Non-admins get the same list, with each SerialKey set to null before it is returned.
			if (CurrentUser.IsAdmin()) return licenses;
			foreach(var license in licenses)
				license.SerialKey = null; //do not expose serials to non-admins
			return licenses;
		}

		[Route("/")]
		public LicenseInfo AddLicense(string serialKey, string activationKey, string licenseKey)
		{
			EnsureAdminUser();

			// Keys are checked in the order serial, activation, license, so the first empty one
			// decides the error message.
			if (string.IsNullOrEmpty(serialKey))
				throw new InvalidRequestException("Serial key is required");
			if (string.IsNullOrEmpty(activationKey))
				throw new InvalidRequestException("Activation key is required");
			if (string.IsNullOrEmpty(licenseKey))
				throw new InvalidRequestException("License key is required");

			try
			{
				LicenseManager.AddLicense(serialKey, activationKey, licenseKey);
				// The 201 status is set before the lookup, and the response body is the stored
				// license re-read by its serial key.
				SetStatusCode(HttpStatusCode.Created);
				return FindLicense(serialKey);
			}
			catch (LicensingException ex)
			{
				throw ArsException.LicenseException(ex.Message);
			}
		}

		[Route("/activationKey")]
		public object GetActivationKey(string serialKey)
		{
			EnsureAdminUser();

			if (string.IsNullOrEmpty(serialKey))
				throw new InvalidRequestException("Serial key is required");

			try
			{
				var activationKey = LicenseManager.GetActivationKey(serialKey);
				return new { result = activationKey };
			}
			catch (LicensingException ex)
			{
				throw new ArsException("InvalidSerialKey",
					string.Format("Invalid serial key: {0}", ex.Message),
					ex.Message);
			}
		}

		[Route("/{serialKey}")]
		public LicenseInfo GetLicense(string serialKey)
		{
			return FindLicense(serialKey);
		}

		[Route("/{serialKey}")]
		public void RemoveLicense(string serialKey)
		{
			EnsureAdminUser();

			try
			{
				LicenseManager.RemoveLicense(serialKey);
				SetStatusCode(HttpStatusCode.NoContent);
			}
			catch (LicensingException)
			{
				// Any licensing failure during removal is reported as the license not being found.
				throw new DocumentNotFoundException("licenses", serialKey);
			}
		}

		[Route("/{serialKey}/status")]
		public object GetLicenseStatus(string serialKey)
		{
			// The status enum name is lower-cased, so a status named Expired would be sent as
			// "expired".
			return new { result = FindLicense(serialKey).Status.ToString().ToLowerInvariant() };
		}

		private LicenseInfo FindLicense(string serialKey)
		{
			var license = LicenseManager.GetLicenses().FirstOrDefault(lic => lic.SerialKey == serialKey);
			if (license == null)
				throw new DocumentNotFoundException("licenses", serialKey);
			return license;
		}
	}
}
