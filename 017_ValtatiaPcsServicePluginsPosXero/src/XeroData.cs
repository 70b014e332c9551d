/*
 * Fetches contacts, accounts and tracking categories from the Xero accounting API. The calls are
 * awaited one after another, using the access token and tenant ID held by the XeroApi wrapper, and
 * the results are kept as lists.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.PosXeroSalesUpload.Internal;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace Valtatia.PcsServicePlugins.PosXeroSalesUpload
{
	/// <summary>
	/// External data linked to Xero that this plugin doesn't actually care about
	/// </summary>
	internal class XeroData
	{
		public List<Contact> Contacts { get; }
		public List<Account> Accounts { get; }
		public List<TrackingCategory> TrackingCategories { get; }

		private XeroData(
			List<Contact> contacts,
			List<Account> accounts,
			List<TrackingCategory> trackingCategories)
		{
			Contacts = contacts;
			Accounts = accounts;
			TrackingCategories = trackingCategories;
		}

		public static async Task<XeroData> LoadAsync(XeroApi api)
		{
			// Load Xero data
			Contacts contactsResponse = await api.AccountingApi.GetContactsAsync(api.AccessToken, api.TenantID);
			// Each response's list is stored as returned, with one call per collection and no
			// filtering here.
			List<Contact> contacts = contactsResponse._Contacts;

			Accounts accountsResponse = await api.AccountingApi.GetAccountsAsync(api.AccessToken, api.TenantID);
			List<Account> accounts = accountsResponse._Accounts;

			TrackingCategories tracksResponse = await api.AccountingApi.GetTrackingCategoriesAsync(api.AccessToken, api.TenantID);
			List<TrackingCategory> trackingCategories = tracksResponse._TrackingCategories;

			return new XeroData(contacts, accounts, trackingCategories);
		}
	}
}
