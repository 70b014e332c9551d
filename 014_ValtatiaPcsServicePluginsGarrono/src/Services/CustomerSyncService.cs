/*
 * Pulls customer records from the remote service through SyrelixClient and mirrors them into SMS
 * company rows over one SQL connection. SyncCustomers flattens the downloaded responses and
 * filters customers and their outlets with one predicate chosen by the config. It keys the
 * survivors by customer code, then creates or updates one company per code, with MapCustomer
 * resolving suburb and state IDs against lookup tables loaded once before the loop. Per-customer
 * failures become errors and address gaps become warnings carried as successes, so one bad record
 * does not stop the rest. Afterwards, local companies with no matching code are marked inactive
 * unless the download reported a failure.
 */
using System.Data.SqlClient;
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.Garronor.Contracts.Response;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.PcsServicePlugins.Syrelix.DataStructures;
using Valtatia.PcsServicePlugins.Syrelix.Extensions;
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using Valtatia.PcsServicePlugins.Garronor.Api;
using Valtatia.PcsServicePlugins.Garronor.Config;
using DbSmsCompany = Valtatia.PcsServicePlugins.Syrelix.Database.SMS.DbSmsCompany;

namespace Valtatia.PcsServicePlugins.Garronor.Services;

/// <summary>
/// Keeps no state besides the client, so each SyncCustomers call opens its own connection and loads
/// its own lookup tables.
/// </summary>
public class CustomerSyncService : ICustomerSyncService
{
    private readonly SyrelixClient syrelixClient;

    public CustomerSyncService(SyrelixClient syrelixClient)
    {
        this.syrelixClient = syrelixClient;
    }

    /// <summary>
    /// Fails if any download error or per-customer error was collected; address warnings are
    /// attached as successes either way.
    /// </summary>
    public async Task<Result> SyncCustomers(CustomerConfig customerConfig,
        IPluginDatabaseService pluginDatabaseService)
    {
        var errors = new List<IError>();
        var warnings = new List<ISuccess>();

        // The download yields the responses plus a list of partial results, which Merge folds into
        // one result whose failure state later gates the deactivation sweep.
        var (customers, results) = await syrelixClient.DownloadCustomers(customerConfig);
        var result = results.Merge();
        // With nothing downloaded, the merged download result is returned as is, so no local
        // company is created, updated or deactivated.
        if (customers is null || customers.Count == 0) return result;
        // Download errors are carried forward, so the final result fails even when every local
        // save succeeds.
        errors.AddRange(result.Errors);

        var allCustomers = customers.SelectMany(response => response.Customers).ToList();
        // Outlets are taken from every customer before the parents are filtered, so an outlet that
        // passes the predicate is kept even when its parent does not.
        var activeOutlets = allCustomers
            .SelectMany(c => c.Outlets)
            .Where(GetWhereClause(customerConfig))
            .ToList();
        
        allCustomers = allCustomers.Where(GetWhereClause(customerConfig)).ToList();
        // ToDictionary on the next line throws on a duplicate or null CustomerCode, and because it
        // runs before the try, that exception leaves SyncCustomers instead of becoming a
        // per-customer error.
        allCustomers.AddRange(activeOutlets);
        
        // Outlets Are Child Customers so we only need to check the CustomerCode Key For Update
        var remoteCustomersByCustomerCode = allCustomers.ToDictionary(x => x.CustomerCode, x => x);

        // The connection is opened inside the try, so the finally block disposes it even when
        // opening fails.
        var smsConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString);

        try
        {
            await smsConnection.OpenAsync();
            // Existing companies are loaded once and looked up by code, so a code present here is
            // updated and any other code is inserted.
            var localCompaniesByCode =
                await DbSmsCompany.GetByCompanyCode(smsConnection, null, true);
            var suburbsByPostcode = await DbSmsSuburb.LoadSuburbByPostcodeAsync(smsConnection, null);
            var states = await DbSmsState.LoadStateByNameAsync(smsConnection, null);

            // Each remote customer gets its own try, so an exception on one is recorded and the
            // loop moves on.
            foreach (var remoteCustomer in remoteCustomersByCustomerCode)
            {
                try
                {
                    // Ensure the Customer Has a name
                    if (string.IsNullOrWhiteSpace(remoteCustomer.Value.BusinessName))
                    {
                        // A nameless customer is skipped but stays in the remote dictionary, so a
                        // matching local company is neither updated nor deactivated.
                        errors.Add(new Error("The Name for the Customer " +
                                             remoteCustomer.Value.CustomerCode +
                                             " was null or empty. The Customer could not be imported."));
                        continue;
                    }

                     if(!localCompaniesByCode.ContainsKey(remoteCustomer.Value.CustomerCode!))
                    {
                        // Website, type and exclude-report are set only on creation; the update
                        // branch leaves them as stored.
                        var customer = new DbSmsCompany
                        {
                            CompanyName = remoteCustomer.Value.BusinessName,
                            CompanyEmailAddress = remoteCustomer.Value.Email,
                            CompanyTel = GetPhoneNumber(remoteCustomer.Value),
                            CompanyContact = remoteCustomer.Value.ContactName,
                            CompanyWebsite = string.Empty,
                            CompanyCode = remoteCustomer.Value.CustomerCode,
                            CompanyExcludeReport = false,
                            CompanyTypeID = 0,
                            CompanyDeliveryNote = remoteCustomer.Value.DeliveryNote
                        };

                        // MapCustomer also fills the address fields, resolves suburb and state
                        // IDs, and clears the inactive flag before the save.
                        var warningResult = MapCustomer(customer, remoteCustomer.Value, suburbsByPostcode, states);

                        if (warningResult.Successes.Count > 0)
                        {
                            warnings.AddRange(warningResult.Successes);
                        }

                        // Each save is written immediately, so companies saved before a later
                        // failure stay saved.
                        await customer.SaveAsync(smsConnection, null);
                    }
                    else if (localCompaniesByCode.TryGetValue(remoteCustomer.Value.CustomerCode!, out var customer))
                    {
                        if (string.IsNullOrWhiteSpace(remoteCustomer.Value.CustomerCode))
                        {
                            errors.Add(new Error("The Name for the Customer BC id " +
                                                 remoteCustomer.Value.CustomerCode +
                                                 " was null or empty. The Customer could not be updated."));
                            continue;
                        }

                        // Only name, email, phone, contact and delivery note are copied here; the
                        // code and the creation-only fields keep their stored values.
                        customer.CompanyName = remoteCustomer.Value.BusinessName;
                        customer.CompanyEmailAddress = remoteCustomer.Value.Email;
                        customer.CompanyTel = GetPhoneNumber(remoteCustomer.Value);
                        customer.CompanyContact = remoteCustomer.Value.ContactName;
                        customer.CompanyDeliveryNote = remoteCustomer.Value.DeliveryNote;
                        var warningResult = MapCustomer(customer, remoteCustomer.Value, suburbsByPostcode, states);

                        if (warningResult.Successes.Count > 0)
                        {
                            warnings.AddRange(warningResult.Successes);
                        }

                        await customer.SaveAsync(smsConnection, null);
                    }
                }
                catch (Exception ex)
                {
                    // The code and name are put in the message so the failing record can be found;
                    // the exception itself is kept on the error.
                    errors.Add(new ExceptionalError("An Exception occurred creating/updating Customer. Customer No. " +
                                                    remoteCustomer.Value.CustomerCode +
                                                    " Customer Name: " + remoteCustomer.Value.BusinessName, ex));
                }
            }

            // Mark Customers in the SMS which are not updated as inactive.
            foreach (var customerUpdated in localCompaniesByCode)
            {
                // A failed download skips the sweep entirely. Otherwise every local code absent
                // from the filtered remote set is marked inactive and saved, which includes
                // companies dropped by the active or meat predicate, and companies that are
                // already inactive.
                if (!result.IsFailed && !remoteCustomersByCustomerCode.ContainsKey(customerUpdated.Key))
                {
                    customerUpdated.Value.CompanyInactive = true;
                    await customerUpdated.Value.SaveAsync(smsConnection, null);
                }
            }

            // Any error, including download errors, makes the result failed, and the warnings are
            // attached in both cases.
            return errors.Count() > 0 ? Result.Fail(errors).WithSuccesses(warnings) : Result.Ok().WithSuccesses(warnings);
        }
        finally
        {
           // Disposing also closes the connection opened above.
           smsConnection?.Dispose();
        }
    }

    private Func<Customer, bool> GetWhereClause(CustomerConfig customerConfig)
    {
        // In meat-only mode the Status field is not checked at all; only the name suffix decides.
        return customerConfig.IsMeatOnly ? IsMeatAccount : IsActive;
    }

    private bool IsActive(Customer customer)
    {
        // Status " Active " passes after trimming and lowercasing; a null or "inactive" status
        // fails.
        return customer.Status?.Trim().ToLower() == "active";
    }

    private bool IsMeatAccount(Customer customer)
    {
        // Compared after trimming and lowercasing, so "Harbour SEAFOOD " passes but "Meatworks
        // Ltd" does not, since only the ending counts.
        return customer.BusinessName?.Trim().ToLower().EndsWith("meat") == true ||
               customer.BusinessName?.Trim().ToLower().EndsWith("seafood") == true;
    }

    private static string GetPhoneNumber(Customer customer)
    {
        // With Mobile "m1" and Phone "p1" the result is "m1, p1"; with only one set, that one is
        // returned alone; with neither, an empty string.
        if (!string.IsNullOrWhiteSpace(customer.Mobile) && !string.IsNullOrWhiteSpace(customer.Phone))
            return customer.Mobile + ", " + customer.Phone;

        if (string.IsNullOrWhiteSpace(customer.Mobile) && !string.IsNullOrWhiteSpace(customer.Phone))
            return customer.Phone;

        if (!string.IsNullOrWhiteSpace(customer.Mobile) && string.IsNullOrWhiteSpace(customer.Phone))
            return customer.Mobile;

        return string.Empty;
    }

    /// <summary>
    /// Always returns Ok, with each address problem added as a success-typed Warning, so gaps warn
    /// without failing the sync.
    /// </summary>
    private static Result MapCustomer(DbSmsCompany company, Customer customer,
        SuburbDictionary<DbSmsSuburb> suburbsByPostcode, Dictionary<string, DbSmsState> states)
    {
        var warningResult = new List<Warning>();

        // Zero is the fallback ID written whenever a suburb or state cannot be resolved.
        int suburbID = 0;
        int stateID = 0;

        // SuburbID

        if (string.IsNullOrWhiteSpace(customer.PostalPostCode))
        {
            company.SuburbID = suburbID;
            warningResult.Add(new Warning("The Postcode for the Company " + customer.BusinessName +
                                          " SyreLix id " + customer.CustomerCode +
                                          " was null or empty. Please review the address information for the customer in the SMS. Suburb: " +
                                          customer.PostalSuburb + " State: " + customer.PostalState));
        }
        else
        {
            // The lookup key pairs suburb with postcode, so a correct postcode with a misspelled
            // suburb still misses and falls back to 0.
            var key = new SuburbKey(customer.PostalSuburb, customer.PostalPostCode);

            if (suburbsByPostcode.TryGetValue(key, out var suburb))
            {
                company.SuburbID = suburb.SuburbID;
            }
            else
            {
                company.SuburbID = suburbID;
                warningResult.Add(new Warning("The Postcode Or Suburb for the Company " + customer.BusinessName +
                                              " SyreLix id " + customer.CustomerCode +
                                              " was not valid. Please review the address information for the customer in the SMS. Suburb: " +
                                              customer.PostalSuburb + " Postcode: " + customer.PostalPostCode +
                                              " State: " + customer.PostalState));
            }
        }

        // The status is reset to 0 on every create and update.
        company.CompanyStatus = Convert.ToInt16(0);

        // StateID

        if (string.IsNullOrWhiteSpace(customer.PostalState))
        {
            company.StateID = stateID;
            warningResult.Add(new Warning("The State for the Company " + customer.BusinessName + " SyreLix id " +
                                          customer.CustomerCode +
                                          " was null or empty.Please review the address information for the customer in the SMS. Suburb: " +
                                          customer.PostalSuburb + " Postcode: " + customer.PostalPostCode +
                                          " State: " + customer.PostalState));
        }
        else if (states.TryGetValue(customer.PostalState, out var state))
        {
            // States are matched by the raw PostalState text as the key, without trimming.
            company.StateID = state.StateID;
        }
        else
        {
            company.StateID = stateID;
            warningResult.Add(new Warning("The State for the Company " + customer.BusinessName + " SyreLix id " +
                                          customer.CustomerCode +
                                          " was not valid. Please review the address information for the customer in the SMS. Suburb: " +
                                          customer.PostalSuburb + " Postcode: " + customer.PostalPostCode +
                                          " State: " + customer.PostalState));
        }

        if (string.IsNullOrWhiteSpace(customer.PostalAddress))
        {
            // A blank postal street address gets the placeholder text and a warning.
            company.CompanyAddress = "NOT SET";
            warningResult.Add(new Warning("The Street Address for the Company " + customer.BusinessName +
                                          " SyreLix id " + customer.CustomerCode +
                                          " was null or empty.Please review the address information for the customer in the SMS. Suburb: " +
                                          customer.PostalSuburb + " Postcode: " + customer.PostalPostCode +
                                          " State: " + customer.PostalState));
        }
        else
        {
            company.CompanyAddress = customer.PostalAddress;
        }

        // The raw postal text is kept in the custom fields even when the ID lookups above fell
        // back to 0.
        company.CompanyCustomText3 = customer.PostalPostCode;
        company.CompanyCustomText2 = customer.PostalState;
        company.CompanyCustomText1 = customer.PostalSuburb;
        // After these fields, CompanyAddress is reassigned from the delivery fields joined with ",
        // " and CompanyPostalAddress is built from the postal fields the same way; a null part
        // leaves an empty slot, so a missing suburb gives "1 Main St, , VIC, 3000, Australia".
        company.CompanyCustomText5 = customer.ContactName;

        // Delivery address
        company.CompanyAddress = customer.DeliveryAddress + ", " +
                                 customer.DeliverySuburb + ", " +
                                 customer.DeliveryState + ", " +
                                 customer.DeliveryPostCode + ", " +
                                 customer.DeliveryCountry;

        // Postal Address
        company.CompanyPostalAddress = customer.PostalAddress + ", " +
                                       customer.PostalSuburb + ", " +
                                       customer.PostalState + ", " +
                                       customer.PostalPostCode + ", " +
                                       customer.PostalCountry;


        // Reactivate the Customer
        company.CompanyInactive = false;

        // The company is set active again just above, so a code that returns to the download
        // revives a company an earlier sweep deactivated.
        return warningResult.Count > 0 ? Result.Ok().WithSuccesses(warningResult) : Result.Ok();
    }
}
