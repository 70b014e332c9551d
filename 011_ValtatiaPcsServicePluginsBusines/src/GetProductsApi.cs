/*
 * Fetches the product list from Business Central and returns it as DbSmsProduct records inside a
 * FluentResults result instead of throwing. GetProducts builds a token request from the sync
 * config and sends a GET to the product URI supplied by UriBuilderService. On success it
 * deserializes the JSON body into TInterface, and AutoMapper turns that into a
 * ProductResultWrapper whose Products list becomes the result value. Error statuses and exceptions
 * become failed results carrying the status, the reason and any Business Central error details.
 */
using System;
using AutoMapper;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.Json.Serialization;

using FluentResults;
using Valtatia.BusinessCentral.Api;
using Valtatia.BusinessCentral.Api.Exceptions;
using Valtatia.BusinessCentral.Api.Services.Api;
using Valtatia.BusinessCentral.Api.Exceptions.Authorisation;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Responses;
using Valtatia.BusinessCentral.Api.Extensions;
using Valtatia.BusinessCentral.Api.FluentResults;
using Valtatia.PcsService.Common;
using Valtatia.InterfaceConverterFactory;
using Valtatia.BusinessCentral.Api.Contracts.Api.Responses;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

/// <summary>
/// AutoMapper maps the response into this type in GetProducts, and its Products list is null until
/// something sets it.
/// </summary>
public class ProductResultWrapper
{
	private List<DbSmsProduct> _Products;

    public ProductResultWrapper()
    {
    }

    public List<DbSmsProduct> Products
	{
		get { return _Products; }
		set { _Products = value; }
	}
}

/// <summary>
/// The success body is deserialized into TInterface, and TImplementation is passed with it to the
/// converter factory in the deserializer options.
/// </summary>
public class GetProductsApi<TImplementation, TInterface> : IGetProductsApi where TImplementation : class
{

    private readonly IBusinessCentralApi _businessCentralApi;
    private readonly JsonSerializerOptions _deserializerOptions;
    private readonly IMapper _mapper;
    private readonly UriBuilderService _uriBuilder;
    private readonly IJsonService _jsonService;

    public GetProductsApi(IBusinessCentralApi businessCentralApi, IMapper mapper, IUriBuilderService uriBuilder, IJsonService jsonService )
    {
        _businessCentralApi = businessCentralApi;
        _mapper = mapper;
        // The injected service must be a UriBuilderService, otherwise this cast throws
        // InvalidCastException and construction fails.
        _uriBuilder = (UriBuilderService)uriBuilder;
        _jsonService = jsonService;
        
        // These options are built once per instance and used only to read success bodies, not
        // error bodies.
        _deserializerOptions = new JsonSerializerOptions();
        _deserializerOptions.Converters.Add(new InterfaceConverterFactory<TImplementation, TInterface>());
    }

    //Get the products from business central
    public async Task<Result<List<DbSmsProduct>>> GetProducts(SyncProductsConfig taskData)
    {
        // Parsing TokenUri happens inside the try, so a malformed token URI becomes a failed
        // result instead of an exception.
        try
        {
            var accessToken = new AccessTokenRequest()
            {
                TokenRequestType = taskData.BusinessCentralAuthorisationType,
                ClientID = taskData.ClientID,
                ClientSecret = taskData.Secret,
                Scopes = new string[] { taskData.Scope },
                TokenRequestUri = string.IsNullOrEmpty(taskData.TokenUri) ? null : new Uri(taskData.TokenUri)
            };

            using( HttpResponseMessage httpResponseMessage = 
                await _businessCentralApi.GetAsync(_uriBuilder.GetProductUri(taskData), accessToken) ) 
            {

                // An error body is read as text, and if IsValid accepts it, it is parsed as a
                // Business Central error whose code and message may be absent, so they are read
                // with null-conditional access.
                if(!httpResponseMessage.IsSuccessStatusCode)
                {
                    var errorJson = await httpResponseMessage.Content.ReadAsStringAsync();
                    if(_jsonService.IsValid(errorJson))
                    {
                        var errorResponse = JsonSerializer.Deserialize<BusinessCentralErrorResponse>(errorJson);
                        return Result.Fail($"An error occurred calling GetProducts. Status Code: {httpResponseMessage.StatusCode.ToString()} Reason: {httpResponseMessage.ReasonPhrase} " 
                        + $"Error Code: {errorResponse?.Error?.Code} Error Message: {errorResponse?.Error?.Message}");
                    }
                    else
                        return Result.Fail($"An error occurred calling GetProducts. Status Code: {httpResponseMessage.StatusCode.ToString()} Reason: {httpResponseMessage.ReasonPhrase} " 
                            + $" Error Message: {errorJson}");
                }

				// The success body is deserialized straight from the stream rather than first read
				// into a string.
				var content = await httpResponseMessage.Content.ReadAsStreamAsync();
                var response = await JsonSerializer.DeserializeAsync<TInterface>(content, _deserializerOptions);
                // Only the Products list of the mapped wrapper is returned, and the wrapper itself
                // is discarded.
                return Result.Ok(_mapper.Map<ProductResultWrapper>(response).Products);

            }
        }
        catch (AccessTokenApiException ex)
        {
            // Token failures keep the exception's Error and InnerException, while the general
            // catch below passes null for both.
            return Result.Fail(new ErrorWithException("An Exception occurred calling the CreatePurchaseInvoice endpoint.", ex, ex.Error, ex.InnerException));
        }
        catch (Exception ex)
        {
            return Result.Fail(new ErrorWithException("An Exception occurred calling the GetProducts endpoint.", ex, null, null));
        }
    }
}
