/*
 * Copies product numbers from a Business Central endpoint into two SQL Server databases by
 * matching each remote vendor item number to the keys of product dictionaries loaded from those
 * databases. UpdateBusinessCentralProductNo opens both connections and loads the first database's
 * products. It then fetches the remote list through GetProducts and writes matches into the first
 * database, then into the second. A failed fetch returns a failed Result before any write, while
 * database errors propagate to the caller.
 */
using Valtatia.BusinessCentral.Api.Contracts.Api.Responses;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using Valtatia.BusinessCentral.Api.FluentResults;
using Valtatia.BusinessCentral.Api.Services.Api;
using FluentResults;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace Valtatia.BusinessCentral
{
    public class ProductService : IProductService
    {
        public readonly IBusinessCentralApi _businessCentralApi;

        public ProductService(IBusinessCentralApi businessCentralApi)
        {
            _businessCentralApi = businessCentralApi;
        }

        public async Task<Result> UpdateBusinessCentralProductNo(string strSmsConnectionString, string strPcsConnection, string strUri, AccessTokenRequest atAccessToken)
        {
            using (SqlConnection sqlConnection1 = new SqlConnection(strSmsConnectionString))
            {
                using (SqlConnection sqlConnection2 = new SqlConnection(strPcsConnection))
                {
                    // Opening both connections first means a bad second connection string fails
                    // before the remote fetch or any write.
                    await sqlConnection1.OpenAsync();
                    await sqlConnection2.OpenAsync();
                    Dictionary<string, DbSmsProduct> dictionary1 = await DbSmsProduct.LoadProductByPLUAsync(sqlConnection1);
                    Result<BusinessCentralProductIDResponse> result1 = await GetProducts(strUri, atAccessToken);
                    // Returning here disposes both connections through the using blocks and leaves
                    // both databases untouched.
                    if (result1.IsFailed)
                        return Result.Fail((IEnumerable<IError>)result1.Errors);
                    // Duplicates as judged by ProductIDResponseComparer are removed and blank
                    // vendor item numbers are dropped; ToDictionary then throws ArgumentException
                    // if two remaining products share a vendor item number, and it escapes this
                    // method.
                    Dictionary<string, ProductIDResponse> dictionary2 = result1.Value.Products.Distinct<ProductIDResponse>((IEqualityComparer<ProductIDResponse>)new ProductIDResponseComparer())
                            .Where<ProductIDResponse>(x => !string.IsNullOrWhiteSpace(x.VendorItemNumber))
                            .ToDictionary<ProductIDResponse, string>(x => x.VendorItemNumber);
                    foreach (KeyValuePair<string, ProductIDResponse> keyValuePair in dictionary2)
                    {
                        DbSmsProduct dbSmsProduct;
                        if (dictionary1.TryGetValue(keyValuePair.Key, out dbSmsProduct))
                        {
                            // The remote No goes into IntegrationSystemProductID; local products
                            // absent from the remote list keep their existing value.
                            dbSmsProduct.IntegrationSystemProductID = keyValuePair.Value.No;
                            // Saves are awaited one by one with no transaction, so an exception
                            // midway leaves earlier rows saved.
                            await dbSmsProduct.SaveAsync(sqlConnection1);
                        }
                    }
                    // The second database is loaded only after every first-database save
                    // completes, and the same remote dictionary drives this loop.
                    Dictionary<string, DbPcsProduct> dictionary3 = await DbPcsProduct.LoadProductByPLUAsync(sqlConnection2);
                    foreach (KeyValuePair<string, ProductIDResponse> keyValuePair in dictionary2)
                    {
                        DbPcsProduct dbPcsProduct;
                        if (dictionary3.TryGetValue(keyValuePair.Key, out dbPcsProduct))
                        {
                            // Here the remote No is written into fldProductGeneralStatement rather
                            // than an ID field.
                            dbPcsProduct.fldProductGeneralStatement = keyValuePair.Value.No;
                            await dbPcsProduct.SaveAsync(sqlConnection2);
                        }
                    }
                }
            }
            return Result.Ok();
        }

        private async Task<Result<BusinessCentralProductIDResponse>> GetProducts(string strUri, AccessTokenRequest atAccessToken)
        {
            try
            {
                using (HttpResponseMessage httpResponse = await _businessCentralApi.GetAsync(new Uri(strUri), atAccessToken))
                {
                    if (!httpResponse.IsSuccessStatusCode)
                    {
                        // On a non-success status the body is parsed as an error payload; if that
                        // parse throws, the catch below returns instead.
                        BusinessCentralErrorResponse businessCentralErrorResponse = await System.Text.Json.JsonSerializer.DeserializeAsync<BusinessCentralErrorResponse>(await httpResponse.Content.ReadAsStreamAsync());
                        return Result.Fail((FluentResults.IError)new Error(string.Format("An error occurred calling ProductService.GetProducts. Status Code: {0} Reason: {1} ", (object)httpResponse.StatusCode.ToString(), (object)httpResponse.ReasonPhrase) + string.Format("Error Code: {0} Error Message: {1}", (object)(businessCentralErrorResponse != null ? businessCentralErrorResponse.Error?.Code : (string)null), (object)(businessCentralErrorResponse != null ? businessCentralErrorResponse.Error?.Message : (string)null))));
                    }
                    Result<BusinessCentralProductIDResponse> result = Result.Ok<BusinessCentralProductIDResponse>(await JsonSerializer.DeserializeAsync<BusinessCentralProductIDResponse>(await httpResponse.Content.ReadAsStreamAsync()));
                    return result;
                }
            }
            catch (Exception ex)
            {
                Exception exception = ex;
                // Any exception from URI parsing, the request or deserialization becomes a failed
                // Result carrying that exception.
                Result<BusinessCentralProductIDResponse> result = Result.Fail((FluentResults.IError)new ErrorWithException("An Exception occurred calling the GetCustomers endpoint.", exception));
                return result;
            }
        }
    }
}
