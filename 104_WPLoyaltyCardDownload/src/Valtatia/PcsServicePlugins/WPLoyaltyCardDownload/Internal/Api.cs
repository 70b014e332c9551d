/*
 * Downloads loyalty card records from a paged members endpoint and drops any membership number it
 * has already seen. Api keeps the connection settings on a private Rest instance and adds its own
 * endpoint path and page size. GetLoyaltyCardsAsync sends one GET per page through that instance,
 * changing only the page number, until the page the response reports reaches its reported total.
 * ApiException carries a string code and an integer status code along with the message, and writes
 * both into serialization data and reads them back.
 */
using Valtatia.PcsServicePlugins.WPLoyaltyCardDownload.Internal.DataModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.WPLoyaltyCardDownload.Internal
{
    internal class Api
    {
        /// <summary>
        /// The six forwarding properties below read and write this one instance, and
        /// GetLoyaltyCardsAsync sends every request through it.
        /// </summary>
        private readonly Rest _rest = new Rest();

        public string WebsiteUrl
        {
            get => _rest.WebsiteUrl;
            set => _rest.WebsiteUrl = value;
        }

        public string ApiKey
        {
            get => _rest.ApiKey;
            set => _rest.ApiKey = value;
        }

        public TimeSpan ApiRateLimit
        {
            get => _rest.ApiRateLimit;
            set => _rest.ApiRateLimit = value;
        }

        public TimeSpan Timeout
        {
            get => _rest.Timeout;
            set => _rest.Timeout = value;
        }

        public string UserAgent
        {
            get => _rest.UserAgent;
            set => _rest.UserAgent = value;
        }

        public string CacheBustingParamName
        {
            get => _rest.CacheBustingParamName;
            set => _rest.CacheBustingParamName = value;
        }

        public string LoyaltyCardEndpoint { get; set; } = "/wp-json/obvoria/v1/members";

        /// <summary>
        /// Sent as per_page on each request without any range check, so a zero or negative value
        /// reaches the server unchanged.
        /// </summary>
        public int CardsPerPageLimit { get; set; } = 50;

        /// <summary>
        /// A null signedUpAfterLocal leaves out the signed_up_after filter. The result keeps server
        /// order, and the first occurrence of each membership number wins.
        /// </summary>
        public async Task<List<LoyaltyCardResponseMemberDTO>> GetLoyaltyCardsAsync(DateTime? signedUpAfterLocal)
        {
            List<LoyaltyCardResponseMemberDTO> output = new List<LoyaltyCardResponseMemberDTO>();
            Dictionary<string, string> queryParams = new Dictionary<string, string>();

            // Cards may or may not be paginated between seperate requests of an API, so this
            // keeps track of the ones we've already processed
            List<string> processedMembershipNumbers = new List<string>();

            int page = 1;
            if (signedUpAfterLocal.HasValue)
            {
                // The "o" round-trip format writes an ISO 8601 timestamp with fractional seconds
                // and whatever offset or kind information the DateTime carries.
                queryParams.Add("signed_up_after", signedUpAfterLocal.Value.ToString("o"));
            }

            // This adds the key once, so the indexer inside the loop can overwrite it on every
            // pass.
            queryParams.Add("page", page.ToString());
            queryParams.Add("per_page", CardsPerPageLimit.ToString());

            LoyaltyCardResponseDTO resp;
            do
            {
                queryParams["page"] = page.ToString();
                resp = await _rest.ProcessGetAsync<LoyaltyCardResponseDTO>(LoyaltyCardEndpoint, queryParams);

                foreach (LoyaltyCardResponseMemberDTO card in resp.Members)
                {
                    // List.Contains scans the whole list, so the cost of this check grows with the
                    // number of cards already collected.
                    if (!processedMembershipNumbers.Contains(card.MembershipNumber))
                    {
                        output.Add(card);
                        processedMembershipNumbers.Add(card.MembershipNumber);
                    }
                }

                // The loop stops according to the Page value the server reports, not this counter.
                // With Page 3 and TotalPages 3 it stops, and with TotalPages 0 it ends after the
                // first request.
                page++;
            } while (resp.Page < resp.TotalPages);

            return output;
        }
    }

    [Serializable]
    internal class ApiException : Exception
    {
        public string Code { get; }
        public int StatusCode { get; }

        public ApiException(string message, string code, int statusCode) : base(message)
        {
            Code = code;
            StatusCode = statusCode;
        }

        /// <summary>
        /// The key names must match the ones GetObjectData writes, or deserialization fails to find
        /// them.
        /// </summary>
        protected ApiException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            Code = info.GetString("Code");
            StatusCode = info.GetInt32("StatusCode");
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Code", Code);
            info.AddValue("StatusCode", StatusCode);
        }
    }
}
