/*
 * Serves the api/licenses endpoints on top of an injected license manager: listing, adding,
 * looking up, removing and querying the status of licenses, plus fetching an activation key for a
 * serial key. Writes and activation-key lookups require an administrator. Lookups by serial key
 * all go through FindLicense, which scans the manager's full list. Licensing failures are
 * converted into ArsException or DocumentNotFoundException so that the error handler maps them to
 * specific codes and statuses.
 */
using System;
using System.Linq;
using System.Net;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Licensing;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin.Routing;
using TeslaDb.Common;


namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/licenses")]
    internal class LicensesApi : BaseApi
    {
        public LicensesApi(IOwinContext owinContext, ILicenseManager licenseManager) : base(owinContext)
        {
            if(licenseManager == null)
                throw new ArgumentNullException("licenseManager");

            LicenseManager = licenseManager;
        }


        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings
        {
            get { return BaseJsonSettings; }
        }


        public ILicenseManager LicenseManager { get; private set; }

        [Route("/")]
        public LicenseInfo[] GetLicenses()
        {
            var licenses = LicenseManager.GetLicenses().ToArray();

            // Administrators get the licenses unchanged; for everyone else, the serial key is
            // blanked on each returned license object before the array is sent.
            if (CurrentUser.IsAdmin()) return licenses;

            foreach (var license in licenses)
                license.SerialKey = null;
            
            return licenses;
        }

        [Route("/")]
        public LicenseInfo AddLicense(string serialKey, string activationKey, string licenseKey)
        {
            EnsureAdminUser();

            // Each of the three keys is checked in turn, and the first missing one produces a
            // BadRequest naming it.
            if(string.IsNullOrEmpty(serialKey))
                throw new InvalidRequestException("Serial key is required");

            if(string.IsNullOrEmpty(activationKey))
                throw new InvalidRequestException("Activation key is required");

            if(string.IsNullOrEmpty(licenseKey))
                throw new InvalidRequestException("License key is required");

            try
            {
                LicenseManager.AddLicense(serialKey, activationKey, licenseKey);

                // After a successful add, the status is set to 201 and the license is read back by
                // its serial key, so the response body shows what the manager actually stored.
                SetStatusCode(HttpStatusCode.Created);

                return FindLicense(serialKey);
            }
            catch (LicensingException e)
            {
                throw ArsException.LicenseException(e.Message);
            }
        }

        [Route("/activationKey")]
        public object GetActivationKey(string serialKey)
        {
            EnsureAdminUser();

            if(string.IsNullOrEmpty(serialKey))
                throw new InvalidRequestException("Serial key is required");

            try
            {
                var order = LicenseManager.GetActivationKey(serialKey);
                return new {ActivationKey = order};
            }
            catch (LicensingException exc)
            {
                // The licensing message is passed as the single error parameter and is also
                // embedded in the readable message.
                throw new ArsException("InvalidSerialKey", string.Format("Invalid serial key: {0}", exc.Message), exc.Message);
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
                // On success the response is 204 with no body.
                LicenseManager.RemoveLicense(serialKey);
                SetStatusCode(HttpStatusCode.NoContent);
            }
            catch (LicensingException)
            {
                // Any licensing failure while removing is reported as a missing license, which
                // becomes a 404 carrying "licenses" and the serial key as parameters.
                throw new DocumentNotFoundException("licenses", serialKey);
            }
        }

        [Route("/{serialKey}/status")]
        public object GetLicenseStatus(string serialKey)
        {
            var license = FindLicense(serialKey);

            // The enum's name is lowercased for the client.
            return new {Status = license.Status.ToString().ToLowerInvariant()};
        }

        /// <summary>
        /// Linear search over every license, using exact, case-sensitive matching on the serial
        /// key. If nothing matches, a not-found error is thrown, so callers never receive null.
        /// </summary>
        private LicenseInfo FindLicense(string serialKey)
        {
            var license = LicenseManager.GetLicenses().FirstOrDefault(lic => lic.SerialKey == serialKey);

            if (license == null)
            {
                throw new DocumentNotFoundException("licenses", serialKey);
            }
            return license;
        }
    }
}
