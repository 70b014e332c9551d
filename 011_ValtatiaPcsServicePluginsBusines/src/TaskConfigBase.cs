/*
 * Builds the connection and authentication settings for a Business Central task from a
 * string-keyed parameter dictionary. The constructor reads every value at once through
 * ParamsHelper. Most keys are optional and fall back to defaults. BusinessCentralAuthorisationType
 * and CurrentClient are read through the indexer, so they must be present, and their values must
 * name an enum member. All properties keep public setters, so values can still be changed after
 * construction.
 */
using Valtatia.BusinessCentral.Api.Constants;
using System;
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class TaskConfigBase
    {
        /// <summary>
        /// CurrentClient is parsed from its name, so the parameter must read DraraTo or Renvaria,
        /// with matching case.
        /// </summary>
        public enum Client
        {
            DraraTo, 
            Renvaria
        }

        #region "Private Variables"

        string _TokenUri;
        string _User;
        string _Password;
        string _ClientID;
        string _Secret;
        string _Scope;
        TokenRequestType _BusinessCentralAuthorisationType;

        /// <summary>
        /// Nullable so that "no port" can be told apart from a real port number.
        /// </summary>
        int? _Port;

        string _Scheme;
        string _Path;
        string _Host;

        Client _CurrentClient;

        bool _EnablePayloadLogging;

        #endregion 

        #region "Public Properties"

        public string TokenUri 
        { 
            get => _TokenUri; 
            set => _TokenUri = value; 
        }
        public string User 
        { 
            get => _User; 
            set => _User = value; 
        }
        public string Password 
        { 
            get => _Password; 
            set => _Password = value; 
        }
        public string ClientID 
        { 
            get => _ClientID; 
            set => _ClientID = value; 
        }
        public string Secret 
        { 
            get => _Secret; 
            set => _Secret = value; 
        }
        public string Scope 
        { 
            get => _Scope; 
            set => _Scope = value; 
        }
        public TokenRequestType BusinessCentralAuthorisationType 
        { 
            get => _BusinessCentralAuthorisationType; 
            set => _BusinessCentralAuthorisationType = value; 
        }
        public int? Port 
        { 
            get => _Port; 
            set => _Port = value; 
        }
        public string Scheme 
        { 
            get => _Scheme; 
            set => _Scheme = value; 
        }
        public string Path 
        { 
            get => _Path; 
            set => _Path = value; 
        }
        public string Host 
        { 
            get => _Host; 
            set => _Host = value; 
        }
        public Client CurrentClient 
        { 
            get => _CurrentClient; 
            set => _CurrentClient = value; 
        }
        public bool EnablePayloadLogging 
        { 
            get => _EnablePayloadLogging; 
            set => _EnablePayloadLogging = value; 
        }

        #endregion

        #region "Contructors"

        public TaskConfigBase(Dictionary<string, string> parameters)
        {
            Initialise(parameters);
        }

        #endregion

        #region "Private methods"

        private void Initialise(System.Collections.Generic.Dictionary<string, string> parameters)
        {

            // Optional settings pass string.Empty as the fallback, except Scope, which falls back
            // to the Business Central default scope.
            TokenUri = ParamsHelper.GetOptionalParamString(parameters, nameof(TokenUri), string.Empty);

            User = ParamsHelper.GetOptionalParamString(parameters, nameof(User), string.Empty);
            Password = ParamsHelper.GetOptionalParamString(parameters, nameof(Password), string.Empty);
            ClientID = ParamsHelper.GetOptionalParamString(parameters, nameof(ClientID), string.Empty);
            Secret = ParamsHelper.GetOptionalParamString(parameters, nameof(Secret), string.Empty);
            Scope = ParamsHelper.GetOptionalParamString(parameters, nameof(Scope), "https://api.businesscentral.dynamics.com/.default");
            // The indexer throws KeyNotFoundException when the key is absent. Enum.Parse is
            // case-sensitive here and throws ArgumentException for a name it cannot match.
            BusinessCentralAuthorisationType = (TokenRequestType)Enum.Parse(typeof(TokenRequestType), parameters[nameof(BusinessCentralAuthorisationType)]);
            // Basic auth sends the user name and password as the request's ClientID and Secret.
            if (BusinessCentralAuthorisationType == TokenRequestType.Basic)
            {
                // This must run after User, Password, ClientID and Secret have been read.
                // Otherwise the ClientID and Secret parameters would overwrite the copied
                // credentials, which they replace in Basic mode.
                ClientID = User;
                Secret = Password;
            }
            CurrentClient = (Client)Enum.Parse(typeof(Client), parameters[nameof(CurrentClient)]);

            // 0 is the fallback, and the next line turns 0 into null. So an absent or "0" port
            // gives null, and "8080" gives 8080.
            Port = ParamsHelper.GetOptionalParamInt(parameters, nameof(Port), 0);
            Port = ((Port == 0 ? null : Port));
            // Host, Scheme and Path are read without a fallback value, unlike the settings above.
            Host = ParamsHelper.GetParamString(parameters, nameof(Host));
            Scheme = ParamsHelper.GetParamString(parameters, nameof(Scheme));
            Path = ParamsHelper.GetParamString(parameters, nameof(Path));

            // Payload logging stays off unless the parameter turns it on.
            EnablePayloadLogging = ParamsHelper.GetParamBool(parameters, nameof(EnablePayloadLogging), false);

        }

        #endregion
    }   
}
