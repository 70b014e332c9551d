using System;
using System.Collections.Generic;
using Valtatia.BusinessCentral.Api.Constants;

namespace Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;

/// <summary>
/// The credentials of one API caller. For OAuth2 ClientID and ClientSecret are the application's
/// credentials; for Basic they are the user name and password.
/// </summary>
public class AccessTokenRequest
{
    public TokenRequestType TokenRequestType { get; set; }

    public string ClientID { get; set; }

    public string ClientSecret { get; set; }

    public IEnumerable<string> Scopes { get; set; }

    public Uri TokenRequestUri { get; set; }

    public IEnumerable<string> GetScopes()
    {
        return Scopes ?? Array.Empty<string>();
    }
}
