namespace Valtatia.BusinessCentral.Api.Constants;

/// <summary>
/// How a token for the ERP API is obtained: an OAuth2 client-credentials call, or a Basic header
/// built from user name and password. None is rejected.
/// </summary>
public enum TokenRequestType
{
    None,
    OAuth2,
    Basic
}
