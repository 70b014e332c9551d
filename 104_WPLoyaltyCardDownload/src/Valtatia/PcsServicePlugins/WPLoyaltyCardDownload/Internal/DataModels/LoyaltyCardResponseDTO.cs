using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.WPLoyaltyCardDownload.Internal.DataModels
{
    /// <summary>
    /// One page of the members endpoint: the members on it and the page position.
    /// </summary>
    internal class LoyaltyCardResponseDTO
    {
        [JsonProperty("members")]
        public List<LoyaltyCardResponseMemberDTO> Members { get; set; } = new List<LoyaltyCardResponseMemberDTO>();

        [JsonProperty("page")]
        public int Page { get; set; }

        [JsonProperty("total_pages")]
        public int TotalPages { get; set; }
    }

    /// <summary>
    /// A member and the loyalty card number the shop issued. A sign-up time with an offset is
    /// read as local time.
    /// </summary>
    internal class LoyaltyCardResponseMemberDTO
    {
        [JsonProperty("membership_number")]
        public string MembershipNumber { get; set; }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("street")]
        public string Street { get; set; }

        [JsonProperty("suburb")]
        public string Suburb { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("postcode")]
        public string Postcode { get; set; }

        [JsonProperty("mobile")]
        public string Mobile { get; set; }

        [JsonProperty("signed_up_at")]
        public DateTime SignupAtLocal { get; set; }
    }
}
