/*
 * Imports customers downloaded through the Syrelix client as companies in the SMS database.
 * SyncCustomers flattens every downloaded response into master customers plus their outlets and
 * filters both with a predicate from the functions service. It keys them by CustomerCode, then
 * creates or updates one company per code, using MapCustomer for suburb, state and address fields
 * and GetPhoneNumber and GetRouteId for phone and truck run. Errors are gathered per customer, so
 * one bad record does not stop the rest. Local companies whose code was not downloaded are marked
 * inactive when the download reported no errors.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.Syrelix.Api;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.PcsServicePlugins.Syrelix.DataStructures;
using Valtatia.PcsServicePlugins.Syrelix.Services.FunctionServices;
using FluentResults;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.Syrelix.Services;

public class CustomerSyncService : ICustomerSyncService
{
    private readonly ISyrelixClient _syrelixClient;
    private IFunctionsService _functionService;

    public CustomerSyncService(ISyrelixClient syrelixClient, IFunctionsService functionService)
    {
        _syrelixClient = syrelixClient;
        _functionService = functionService;
    }

    public async Task<Result> SyncCustomers(CustomerConfig customerConfig,
        IPluginDatabaseService pluginDatabaseService)
    {
        var errors = new List<IError>();
        var warnings = new List<ISuccess>();
        var customerResponses = await _syrelixClient.DownloadCustomers(customerConfig);
        // The client returns the downloaded pages and a list of error results together; Merge
        // folds the error results into one Result so partial failures can be reported alongside
        // the imported customers.
        var downloadResult = customerResponses.customersResponse;
        var downloadResultError = customerResponses.errorResponses.Merge();
        // A failed (null) or empty download returns its errors straight away.
        if (downloadResult is null || downloadResult.Count == 0)
        {
            return downloadResultError;
        }

        // From here on, download errors are kept and returned with the final result, even when
        // some customers import fine.
        errors.AddRange(downloadResultError.Errors);
        var outletWhere = _functionService.GetWhereClause<CustomerResponse>();
        var masters = downloadResult!.SelectMany(response => response.Customers).ToList();
        // If every response had an empty customer list, nothing in the database is touched, and
        // the deactivation step does not run either.
        if (masters.Count == 0)
        {
            return errors.Count > 0
                ? Result.Fail(errors).WithSuccess("No customers to process.")
                : Result.Ok().WithSuccess("No customers to process.");
        }

        // Outlets are taken from all masters before the masters themselves are filtered, so an
        // outlet that passes the filter is imported even when its master does not.
        var outlets = masters.SelectMany(c => c.Outlets).Where(outletWhere).ToList();
        masters = masters.Where(outletWhere).ToList();
        masters.AddRange(outlets);

        // Masters and outlets share one key space. A repeated or null CustomerCode makes
        // ToDictionary throw here, outside the per-customer try, and ends the whole sync.
        var remoteCustomersByCustomerCode = masters.ToDictionary(x => x.CustomerCode, x => x);

        using var smsConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString);
        await smsConnection.OpenAsync();
        // Companies are loaded once up front, so companies created in the loop are not in this
        // dictionary and are not touched by the deactivation pass.
        var localCompaniesByCode = await DbSmsCompany.GetByCompanyCode(smsConnection, null, true);

        var suburbsByPostcode = await DbSmsSuburb.LoadSuburbByPostcodeAsync(smsConnection);
        var states = await DbSmsState.LoadStateByNameAsync(smsConnection);
        // The lookup tables for MapCustomer and GetRouteId are loaded once and shared across all
        // customers.
        var vehicleByIntegrationId = await DbSmsVehicle.GetByIntegrationSystemVehicleID(smsConnection, null, false);

        foreach (var remoteCustomer in remoteCustomersByCustomerCode)
        {
            try
            {
                // A blank BusinessName is reported as an error and the customer is skipped, so no
                // company is created or updated for it.
                if (string.IsNullOrWhiteSpace(remoteCustomer.Value.BusinessName))
                {
                    errors.Add(new Error(
                        $"The Name for the Customer {remoteCustomer.Value.CustomerCode} was null or empty. The Customer could not be imported."));
                    continue;
                }

                if (!localCompaniesByCode.ContainsKey(remoteCustomer.Value.CustomerCode))
                {
                    // New companies get fixed defaults for website, report exclusion and type, and
                    // MapCustomer fills the address and state fields before the first save.
                    var dbCompany = new DbSmsCompany
                    {
                        CompanyName = remoteCustomer.Value.BusinessName,
                        CompanyEmailAddress = remoteCustomer.Value.Email,
                        CompanyTel = GetPhoneNumber(remoteCustomer.Value),
                        CompanyContact = remoteCustomer.Value.ContactName,
                        CompanyWebsite = string.Empty,
                        CompanyCode = remoteCustomer.Value.CustomerCode,
                        CompanyExcludeReport = false,
                        CompanyTypeID = 0,
                        CompanyDeliveryNote = remoteCustomer.Value.DeliveryNote,
                        CompanyNote = remoteCustomer.Value.CompanyNote,
                        CompanyTruckRunNo = GetRouteId(
                            remoteCustomerResponse: remoteCustomer.Value,
                            customerConfig: customerConfig,
                            vehicleByIntegrationId: vehicleByIntegrationId)
                    };

                    var mapSMS = MapCustomer(dbCompany, remoteCustomer.Value, suburbsByPostcode, states);

                    // MapCustomer returns address problems as successes, not errors, so they are
                    // gathered as warnings and never fail the sync.
                    if (mapSMS.Successes.Count > 0) warnings.AddRange(mapSMS.Successes);

                    await dbCompany.SaveAsync(smsConnection, null);
                    
                    continue;
                }

                if (localCompaniesByCode.TryGetValue(remoteCustomer.Value.CustomerCode, out var localCompany))
                {
                    if (string.IsNullOrWhiteSpace(remoteCustomer.Value.BusinessName))
                    {
                        errors.Add(new Error(
                            $"The Name for the Customer BC id {remoteCustomer.Value.CustomerCode} was null or empty. The Customer could not be updated."));
                        continue;
                    }

                    // An update overwrites the contact, note and truck run fields from the
                    // download; fields not set here, such as website and type, keep their local
                    // values.
                    localCompany.CompanyName = remoteCustomer.Value.BusinessName;
                    localCompany.CompanyEmailAddress = remoteCustomer.Value.Email;
                    localCompany.CompanyTel = GetPhoneNumber(remoteCustomer.Value);
                    localCompany.CompanyContact = remoteCustomer.Value.ContactName;
                    localCompany.CompanyDeliveryNote = remoteCustomer.Value.DeliveryNote;
                    localCompany.CompanyNote = remoteCustomer.Value.CompanyNote;
                    localCompany.CompanyTruckRunNo = GetRouteId(remoteCustomer.Value, customerConfig, vehicleByIntegrationId);

                    var localMap = MapCustomer(localCompany, remoteCustomer.Value, suburbsByPostcode, states);

                    if (localMap.Successes.Count > 0) warnings.AddRange(localMap.Successes);

                    await localCompany.SaveAsync(smsConnection, null);
                }
            }
            catch (Exception e)
            {
                // The exception is recorded with the customer code and name, and the loop moves on
                // to the next customer; anything already saved stays saved.
                errors.Add(new ExceptionalError(
                        $"An Exception occurred creating/updating Customer. Customer No. {remoteCustomer.Value.CustomerCode} Customer Name: {remoteCustomer.Value.BusinessName}",
                        e));
            }
        }

        // Deactivation runs even when some customers failed to save above, because it only compares
        // codes against the downloaded set; it is skipped when the download itself was incomplete.
        if (!downloadResultError.IsFailed)
        foreach (var localCompany in localCompaniesByCode)
        {
            // Codes removed by the functions-service predicate are also missing from this
            // dictionary, so their companies are deactivated here as well.
            if (!remoteCustomersByCustomerCode.ContainsKey(localCompany.Key))
            {
                localCompany.Value.CompanyInactive = true;
                await localCompany.Value.SaveAsync(smsConnection);
            }
        }
            
        // Any collected error, whether from the download or from a single customer, makes the
        // whole result failed.
        return errors.Count > 0 ? Result.Fail(errors) : Result.Ok();
    }

    /// <summary>
    /// Joins the two numbers when both are present, e.g. Mobile "0400" and Phone "9555" give "0400,
    /// 9555". With only one present, that one is returned alone. Blank or whitespace-only values
    /// count as absent, so the result is an empty string when neither is set.
    /// </summary>
    private static string GetPhoneNumber(CustomerResponse customer)
    {
        if (!string.IsNullOrWhiteSpace(customer.Mobile) && !string.IsNullOrWhiteSpace(customer.Phone))
        {
            return customer.Mobile + ", " + customer.Phone;
        }

        if (string.IsNullOrWhiteSpace(customer.Mobile) && !string.IsNullOrWhiteSpace(customer.Phone))
        {
            return customer.Phone;
        }

        if (!string.IsNullOrWhiteSpace(customer.Mobile) && string.IsNullOrWhiteSpace(customer.Phone))
        {
            return customer.Mobile;
        }

        return string.Empty;
    }

    /// <summary>
    /// Fills a company's suburb, state and address fields from a customer's postal and delivery
    /// fields. Missing or unknown values fall back to id 0 and add a CustomerHasInvalidAddress
    /// reason. The result is always Ok, so these reasons are warnings that never stop the save.
    /// </summary>
    private static Result MapCustomer(DbSmsCompany company, CustomerResponse customer, SuburbDictionary<DbSmsSuburb> suburbsByPostcode,
        Dictionary<string, DbSmsState> states)
    {
        const int defaultSuburbId = 0;
        const int defaultStateId = 0;
        List<CustomerHasInvalidAddress> customerHasInvalidAddresses = new();

        if (string.IsNullOrWhiteSpace(customer.PostalPostCode))
        {
            company.SuburbID = defaultSuburbId;
            customerHasInvalidAddresses.Add(new CustomerHasInvalidAddress(
                $"The Postcode for the Company {customer.BusinessName} SyreLix id {customer.CustomerCode} was null or empty. Please review the address information for the customer in the SMS. Suburb: {customer.PostalSuburb} State: {customer.PostalState}"));
        }
        else
        {
            // Suburbs are matched on suburb name and postcode together, so a known postcode paired
            // with a suburb name that differs from the stored one still falls back to id 0.
            var suburbKeyForAddress = new SuburbKey(customer.PostalSuburb, customer.PostalPostCode);

            if (suburbsByPostcode.TryGetValue(suburbKeyForAddress, out var suburb))
            {
                company.SuburbID = suburb.SuburbID;
            }
            else
            {
                company.SuburbID = defaultSuburbId;
                customerHasInvalidAddresses.Add(new CustomerHasInvalidAddress(
                    $"The Postcode Or Suburb for the Company {customer.BusinessName} SyreLix id {customer.CustomerCode} was not valid. Please review the address information for the customer in the SMS. Suburb: {customer.PostalSuburb} Postcode: {customer.PostalPostCode} State: {customer.PostalState}"));
            }
        }

        company.CompanyStatus = 0;

        if (string.IsNullOrWhiteSpace(customer.PostalState))
        {
            company.StateID = defaultStateId;
            customerHasInvalidAddresses.Add(new CustomerHasInvalidAddress(
                $"The State for the Company {customer.BusinessName} SyreLix id {customer.CustomerCode} was null or empty.Please review the address information for the customer in the SMS. Suburb: {customer.PostalSuburb} Postcode: {customer.PostalPostCode} State: {customer.PostalState}"));
        }
        else
        {
            // The state is looked up by its name as received, using whatever key comparison the
            // loaded dictionary has.
            if (states.TryGetValue(customer.PostalState, out var state))
            {
                company.StateID = state.StateID;
            }
            else
            {
                company.StateID = defaultStateId;
                customerHasInvalidAddresses.Add(new CustomerHasInvalidAddress(
                    $"The State for the Company {customer.BusinessName} SyreLix id {customer.CustomerCode} was not valid. Please review the address information for the customer in the SMS. Suburb: {customer.PostalSuburb} Postcode: {customer.PostalPostCode} State: {customer.PostalState}"));
            }
        }

        if (!string.IsNullOrWhiteSpace(customer.PostalAddress))
        {
            company.CompanyAddress = customer.PostalAddress;
        }
        else
        {
            company.CompanyAddress = "NOT SET";
            customerHasInvalidAddresses.Add(new CustomerHasInvalidAddress(
                $"The Street Address for the Company {customer.BusinessName} SyreLix id {customer.CustomerCode} was null or empty.Please review the address information for the customer in the SMS. Suburb: {customer.PostalSuburb} Postcode: {customer.PostalPostCode} State: {customer.PostalState}"));
        }

        // The raw postal parts are also kept in custom text fields, so values that failed lookup
        // stay visible on the company.
        company.CompanyCustomText3 = customer.PostalPostCode;
        company.CompanyCustomText2 = customer.PostalState;
        company.CompanyCustomText1 = customer.PostalSuburb;
        company.CompanyCustomText5 = customer.ContactName;
        // This is assigned after the PostalAddress check above, so the delivery-address string is
        // the one saved. String concatenation treats null parts as empty, e.g. all delivery fields
        // null give ", , , , ".
        company.CompanyAddress = customer.DeliveryAddress + ", " + customer.DeliverySuburb + ", " + customer.DeliveryState + ", " + customer.DeliveryPostCode + ", " + customer.DeliveryCountry;
        company.CompanyPostalAddress = customer.PostalAddress + ", " + customer.PostalSuburb + ", " + customer.PostalState + ", " + customer.PostalPostCode + ", " + customer.PostalCountry;
        // Any company passing through here is reactivated, including one that an earlier run
        // deactivated.
        company.CompanyInactive = false;

        return customerHasInvalidAddresses.Count > 0 ? Result.Ok().WithSuccesses(customerHasInvalidAddresses) : Result.Ok();
    }

    /// <summary>
    /// Only the first route id is considered: with RouteIds [7, 9] and a vehicle whose integration
    /// id is 7, that vehicle's VehicleID is returned and 9 is ignored. A null or empty array, or an
    /// id with no matching vehicle, gives the configured default truck run.
    /// </summary>
    private int GetRouteId(CustomerResponse remoteCustomerResponse, CustomerConfig customerConfig, Dictionary<int,DbSmsVehicle> vehicleByIntegrationId)
    {
        if (remoteCustomerResponse.RouteIds is { Length: > 0 })
        {
            var routeId = remoteCustomerResponse.RouteIds[0];
            if (vehicleByIntegrationId.TryGetValue(routeId, out var dbVehicle))
            {
                return dbVehicle.VehicleID;
            }
        }

        return customerConfig.DefaultCustomerTruckRun;
    }
}
