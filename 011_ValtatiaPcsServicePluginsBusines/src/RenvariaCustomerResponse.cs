/*
 * Maps one customer record from JSON with System.Text.Json, using auto-properties whose
 * JsonPropertyName attributes bind JSON keys to members that may carry different names.
 */
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
	public class RenvariaCustomerResponse
	{
		[JsonPropertyName("No")]
		public string No { get; set; }

		[JsonPropertyName("Name")]
		public string Name { get; set; }

		[JsonPropertyName("ContactType")]
		public string ContactType { get; set; }

		/// <summary>
		/// Blocked is typed as string here, unlike the bool in the product classes.
		/// </summary>
		[JsonPropertyName("Blocked")]
		public string Blocked { get; set; }

		[JsonPropertyName("ABN")]
		public string Abn { get; set; }

		[JsonPropertyName("AddressLine1")]
		public string AddressLineOne { get; set; }

		[JsonPropertyName("AddressLine2")]
		public string AddressLineTwo { get; set; }

		/// <summary>
		/// The Country key fills CountryRegionCode, and the City key below fills Suburb.
		/// </summary>
		[JsonPropertyName("Country")]
		public string CountryRegionCode { get; set; }

		[JsonPropertyName("City")]
		public string Suburb { get; set; }

		[JsonPropertyName("State")]
		public string State { get; set; }

		[JsonPropertyName("PostCode")]
		public string PostCode { get; set; }

		[JsonPropertyName("PhoneNo")]
		public string PhoneNo { get; set; }

		/// <summary>
		/// No attribute, so the JSON key must match MobilePhoneNo itself, case-sensitively under
		/// default options; the same holds for FaxNo.
		/// </summary>
		public string MobilePhoneNo { get; set; }

		[JsonPropertyName("Email")]
		public string Email { get; set; }

		[JsonPropertyName("Website")]
		public string WebSite { get; set; }

		[JsonPropertyName("ContactName")]
		public string ContactName { get; set; }

		public string FaxNo { get; set; }
	}
}
