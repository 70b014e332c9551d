/*
 * Declares the client side of a WCF request-reply contract for a controller service, along with
 * the data-contract enums that travel in its messages. Each operation is declared twice. One form
 * blocks and the other returns a Task, and both carry the same Action and ReplyAction, so either
 * one sends the identical SOAP message and a caller can choose freely between them. The operations
 * cover token sessions, policies, journal entries, agent registration and notification, shared
 * caches, configuration sections and licenses. CreateToken returns a string, and many later
 * operations take a string named token as their first argument. ConfigurationName must match the
 * contract name used by client endpoint configuration, and the enums are serialized by member name
 * under the contract namespace, so renaming either breaks interoperability with the service.
 */
namespace QuaveRen.Server.Remoting.ControllerClient
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.Threading.Tasks;

    /// <summary>
    /// Contract of the controller service.
    /// </summary>
    [ServiceContract(Namespace = "http://schemas.datadynamics.com/quaverenserver", ConfigurationName = "QuaveRen.Server.Remoting.ControllerClient.ControllerService")]
    internal interface ControllerService
    {
        /// <summary>
        /// Sends the username, password and a free-form custom string, and returns the token as a
        /// string. Parameter names become element names in the request body, so renaming a
        /// parameter changes the wire message even though the Action stays the same.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/CreateToken", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/CreateTokenResponse")]
        string CreateToken(string username, string password, string custom);

        /// <summary>
        /// This is the Task-returning form of CreateToken. WCF drops the Async suffix when it
        /// derives the operation name, and the Action is identical, so both methods map to one
        /// operation. The token arrives when the task completes.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/CreateToken", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/CreateTokenResponse")]
        Task<string> CreateTokenAsync(string username, string password, string custom);

        /// <summary>
        /// Returns a bool for the given token. A false result comes back as an ordinary reply,
        /// while transport errors or service faults are raised as exceptions from the call.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/ValidateToken", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/ValidateTokenResponse")]
        bool ValidateToken(string token);

        /// <summary>
        /// Awaiting this task yields the same bool as ValidateToken. Communication failures and
        /// faults surface when the task is awaited, not when the method is called.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/ValidateToken", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/ValidateTokenResponse")]
        Task<bool> ValidateTokenAsync(string token);

        /// <summary>
        /// The return type is void, but a ReplyAction is set and IsOneWay is not, so the call
        /// blocks until the empty reply arrives and any fault still reaches the caller.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/DisposeToken", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/DisposeTokenResponse")]
        void DisposeToken(string token);

        /// <summary>
        /// The task completes when the empty reply arrives. Like the blocking form, this is a
        /// request-reply exchange and not a fire-and-forget send.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/DisposeToken", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/DisposeTokenResponse")]
        Task DisposeTokenAsync(string token);

        /// <summary>
        /// Sends the token with roles packed into a single string and returns a string. The
        /// contract gives roles no structure, so caller and service must agree on how the string is
        /// formatted.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/FilterRoles", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/FilterRolesResponse")]
        string FilterRoles(string token, string roles);

        /// <summary>
        /// This is the asynchronous form of FilterRoles and sends the same message. The filtered
        /// roles string is the task's result.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/FilterRoles", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/FilterRolesResponse")]
        Task<string> FilterRolesAsync(string token, string roles);

        /// <summary>
        /// Returns a UserDescription data contract for the token. The reply must deserialize into
        /// that type's members, so changing its data members breaks this call.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetUserDescription", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetUserDescriptionResponse")]
        UserDescription GetUserDescription(string token);

        /// <summary>
        /// This is the asynchronous form of GetUserDescription and shares the same Action. The
        /// task's result is the deserialized UserDescription.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetUserDescription", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetUserDescriptionResponse")]
        Task<UserDescription> GetUserDescriptionAsync(string token);

        /// <summary>
        /// Returns the user context for a token as a plain string. Any structure inside that string
        /// is outside what this contract describes.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetUserContext", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetUserContextResponse")]
        string GetUserContext(string token);

        /// <summary>
        /// This is the asynchronous form of GetUserContext. The context string becomes available
        /// when the task completes.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetUserContext", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetUserContextResponse")]
        Task<string> GetUserContextAsync(string token);

        /// <summary>
        /// Unlike GetUserContext, this takes no token, so the request body carries no per-session
        /// argument at all.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetAdminContext", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetAdminContextResponse")]
        string GetAdminContext();

        /// <summary>
        /// This is the asynchronous form of GetAdminContext and is likewise sent without any token.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetAdminContext", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetAdminContextResponse")]
        Task<string> GetAdminContextAsync();

        /// <summary>
        /// Takes no arguments and returns a string array. On the wire a null array and an empty
        /// array are encoded differently, so callers may see either result.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetUserContextKeys", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetUserContextKeysResponse")]
        string[] GetUserContextKeys();

        /// <summary>
        /// This is the asynchronous form of GetUserContextKeys. The task's result is the same
        /// string array, which may be null or empty.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetUserContextKeys", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetUserContextKeysResponse")]
        Task<string[]> GetUserContextKeysAsync();

        /// <summary>
        /// Takes a token and returns the salt as a string. It follows the same token-first shape as
        /// the other session operations.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetCacheKeySalt", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetCacheKeySaltResponse")]
        string GetCacheKeySalt(string token);

        /// <summary>
        /// This is the asynchronous form of GetCacheKeySalt. Awaiting it yields the salt string.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetCacheKeySalt", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetCacheKeySaltResponse")]
        Task<string> GetCacheKeySaltAsync(string token);

        /// <summary>
        /// Sends the token together with a PolicyQuery data contract and receives a
        /// PolicyQueryResult. Both types must match the service's data contracts for serialization
        /// to succeed.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/SelectPolicies", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/SelectPoliciesResponse")]
        PolicyQueryResult SelectPolicies(string token, PolicyQuery query);

        /// <summary>
        /// This is the asynchronous form of SelectPolicies. The query result is delivered when the
        /// task completes.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/SelectPolicies", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/SelectPoliciesResponse")]
        Task<PolicyQueryResult> SelectPoliciesAsync(string token, PolicyQuery query);

        /// <summary>
        /// Sends a whole Policy object and returns a Guid. That Guid is the same type that
        /// DeletePolicy later takes as its id argument.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/InsertPolicy", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/InsertPolicyResponse")]
        Guid InsertPolicy(string token, Policy policy);

        /// <summary>
        /// This is the asynchronous form of InsertPolicy. The task's result is the returned Guid.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/InsertPolicy", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/InsertPolicyResponse")]
        Task<Guid> InsertPolicyAsync(string token, Policy policy);

        /// <summary>
        /// Sends a full Policy object with the token and has no return value. Completion of the
        /// reply is the only success signal the caller receives.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/UpdatePolicy", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/UpdatePolicyResponse")]
        void UpdatePolicy(string token, Policy policy);

        /// <summary>
        /// This is the asynchronous form of UpdatePolicy. The task completes on the empty reply or
        /// faults on an error.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/UpdatePolicy", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/UpdatePolicyResponse")]
        Task UpdatePolicyAsync(string token, Policy policy);

        /// <summary>
        /// Identifies the policy only by a Guid, the same type that InsertPolicy returns, and sends
        /// no Policy body.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/DeletePolicy", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/DeletePolicyResponse")]
        void DeletePolicy(string token, Guid id);

        /// <summary>
        /// This is the asynchronous form of DeletePolicy. Awaiting it surfaces any fault returned
        /// by the service.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/DeletePolicy", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/DeletePolicyResponse")]
        Task DeletePolicyAsync(string token, Guid id);

        /// <summary>
        /// Unlike SelectPolicies, this takes no token. The JournalEntryQuery is the entire request.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/SelectJournalEntries", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/SelectJournalEntriesResponse")]
        JournalEntryQueryResult SelectJournalEntries(JournalEntryQuery query);

        /// <summary>
        /// This is the asynchronous form of SelectJournalEntries. The task's result is the
        /// JournalEntryQueryResult.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/SelectJournalEntries", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/SelectJournalEntriesResponse")]
        Task<JournalEntryQueryResult> SelectJournalEntriesAsync(JournalEntryQuery query);

        /// <summary>
        /// Sends a JournalEntry and returns a JournalEntryHandle. DeleteJournalEntry takes that
        /// same handle type in place of the entry.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/InsertJournalEntry", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/InsertJournalEntryResponse")]
        JournalEntryHandle InsertJournalEntry(JournalEntry entry);

        /// <summary>
        /// This is the asynchronous form of InsertJournalEntry. The handle becomes available when
        /// the task completes.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/InsertJournalEntry", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/InsertJournalEntryResponse")]
        Task<JournalEntryHandle> InsertJournalEntryAsync(JournalEntry entry);

        /// <summary>
        /// Sends the whole JournalEntry again and returns a JournalEntryHandle, just as the insert
        /// operation does.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/UpdateJournalEntry", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/UpdateJournalEntryResponse")]
        JournalEntryHandle UpdateJournalEntry(JournalEntry entry);

        /// <summary>
        /// This is the asynchronous form of UpdateJournalEntry. Awaiting it yields the handle.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/UpdateJournalEntry", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/UpdateJournalEntryResponse")]
        Task<JournalEntryHandle> UpdateJournalEntryAsync(JournalEntry entry);

        /// <summary>
        /// Takes only a JournalEntryHandle, the type returned by the insert and update operations,
        /// and not the entry itself.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/DeleteJournalEntry", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/DeleteJournalEntryResponse")]
        void DeleteJournalEntry(JournalEntryHandle handle);

        /// <summary>
        /// This is the asynchronous form of DeleteJournalEntry and completes on the empty reply.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/DeleteJournalEntry", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/DeleteJournalEntryResponse")]
        Task DeleteJournalEntryAsync(JournalEntryHandle handle);

        /// <summary>
        /// Takes no arguments and returns an array of AgentState. The result may be empty, and it
        /// carries no token.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/QueryAgentStates", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/QueryAgentStatesResponse")]
        AgentState[] QueryAgentStates();

        /// <summary>
        /// This is the asynchronous form of QueryAgentStates. The task's result is the AgentState
        /// array.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/QueryAgentStates", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/QueryAgentStatesResponse")]
        Task<AgentState[]> QueryAgentStatesAsync();

        /// <summary>
        /// Sends an AgentState and returns an AgentRegistration. Unregister needs that registration
        /// object passed back to it.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/Register", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/RegisterResponse")]
        AgentRegistration Register(AgentState agentState);

        /// <summary>
        /// This is the asynchronous form of Register. The AgentRegistration is the task's result.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/Register", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/RegisterResponse")]
        Task<AgentRegistration> RegisterAsync(AgentState agentState);

        /// <summary>
        /// The FaultContract lets the service return a declared AgentIsNotRegisteredFault. The
        /// blocking caller then receives it as FaultException of that type rather than an untyped
        /// fault, and the fault's Action and Name must match the service's declaration.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/Notify", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/NotifyResponse")]
        [FaultContract(typeof(AgentIsNotRegisteredFault), Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/NotifyAgentIsNotRegisteredFaultFault", Name = "AgentIsNotRegisteredFault")]
        void Notify(AgentState agentState);

        /// <summary>
        /// Shares the Notify Action, so it sends the same AgentState message, and any fault
        /// surfaces when the task is awaited.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/Notify", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/NotifyResponse")]
        Task NotifyAsync(AgentState agentState);

        /// <summary>
        /// Sends two arguments, the AgentRegistration returned by Register and the current
        /// AgentState, wrapped together in a single request body.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/Unregister", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/UnregisterResponse")]
        void Unregister(AgentRegistration registration, AgentState agentState);

        /// <summary>
        /// This is the asynchronous form of Unregister and sends both arguments in one message.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/Unregister", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/UnregisterResponse")]
        Task UnregisterAsync(AgentRegistration registration, AgentState agentState);

        /// <summary>
        /// Registers an AgentCache under a string key with a CacheItemPriority and an Expiration.
        /// LookupCache and UnregisterCache later use the same key.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/RegisterCache", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/RegisterCacheResponse")]
        void RegisterCache(string key, CacheItemPriority priority, Expiration expiration, AgentCache cache);

        /// <summary>
        /// This is the asynchronous form of RegisterCache. It completes on the empty reply.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/RegisterCache", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/RegisterCacheResponse")]
        Task RegisterCacheAsync(string key, CacheItemPriority priority, Expiration expiration, AgentCache cache);

        /// <summary>
        /// Takes the key used with RegisterCache and returns a Cache data contract. Note that Cache
        /// is a different type from the AgentCache that was registered.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/LookupCache", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/LookupCacheResponse")]
        Cache LookupCache(string key);

        /// <summary>
        /// This is the asynchronous form of LookupCache. The task's result is the Cache.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/LookupCache", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/LookupCacheResponse")]
        Task<Cache> LookupCacheAsync(string key);

        /// <summary>
        /// Sends both the key and the AgentCache, so the request names the specific cache to remove
        /// under that key.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/UnregisterCache", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/UnregisterCacheResponse")]
        void UnregisterCache(string key, AgentCache cache);

        /// <summary>
        /// This is the asynchronous form of UnregisterCache and sends the same key and cache pair.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/UnregisterCache", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/UnregisterCacheResponse")]
        Task UnregisterCacheAsync(string key, AgentCache cache);

        /// <summary>
        /// Returns the settings of one ConfigurationSection as a Dictionary of strings. On the wire
        /// the dictionary is serialized as a list of key and value pairs.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetConfiguration", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetConfigurationResponse")]
        Dictionary<string, string> GetConfiguration(ConfigurationSection section);

        /// <summary>
        /// This is the asynchronous form of GetConfiguration. Awaiting it yields the settings
        /// dictionary.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetConfiguration", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetConfigurationResponse")]
        Task<Dictionary<string, string>> GetConfigurationAsync(ConfigurationSection section);

        /// <summary>
        /// Sends the section together with a whole dictionary of settings and returns nothing, so
        /// the reply alone signals success.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/SetConfiguration", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/SetConfigurationResponse")]
        void SetConfiguration(ConfigurationSection section, Dictionary<string, string> settings);

        /// <summary>
        /// This is the asynchronous form of SetConfiguration. It sends the same section and
        /// dictionary.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/SetConfiguration", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/SetConfigurationResponse")]
        Task SetConfigurationAsync(ConfigurationSection section, Dictionary<string, string> settings);

        /// <summary>
        /// Takes no arguments and returns an array of LicenseInfo, while GetLicenseInfo returns a
        /// single LicenseInfo selected by Guid.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetLicenses", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetLicensesResponse")]
        LicenseInfo[] GetLicenses();

        /// <summary>
        /// This is the asynchronous form of GetLicenses. The task's result is the LicenseInfo
        /// array.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetLicenses", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetLicensesResponse")]
        Task<LicenseInfo[]> GetLicensesAsync();

        /// <summary>
        /// Sends a serial key and returns a string. Its return type matches the activationKey
        /// parameter that AddLicense expects.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetActivationKey", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetActivationKeyResponse")]
        string GetActivationKey(string serialKey);

        /// <summary>
        /// This is the asynchronous form of GetActivationKey. The activation key string is the
        /// task's result.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetActivationKey", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetActivationKeyResponse")]
        Task<string> GetActivationKeyAsync(string serialKey);

        /// <summary>
        /// Sends three strings in this order: the serial key, the activation key and the license
        /// key. There is no return value, so success is known only from the reply.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/AddLicense", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/AddLicenseResponse")]
        void AddLicense(string serialKey, string activationKey, string licenseKey);

        /// <summary>
        /// This is the asynchronous form of AddLicense. It sends the same three strings.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/AddLicense", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/AddLicenseResponse")]
        Task AddLicenseAsync(string serialKey, string activationKey, string licenseKey);

        /// <summary>
        /// Identifies the license only by its serial key, the same first argument that AddLicense
        /// takes.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/RemoveLicense", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/RemoveLicenseResponse")]
        void RemoveLicense(string serialKey);

        /// <summary>
        /// This is the asynchronous form of RemoveLicense and completes on the empty reply.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/RemoveLicense", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/RemoveLicenseResponse")]
        Task RemoveLicenseAsync(string serialKey);

        /// <summary>
        /// Takes a subject identified by a Guid. The same subjectId type is used by Deactivate,
        /// GetLicenseStatus and GetLicenseInfo.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/Activate", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/ActivateResponse")]
        void Activate(Guid subjectId);

        /// <summary>
        /// This is the asynchronous form of Activate. It sends the same Guid.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/Activate", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/ActivateResponse")]
        Task ActivateAsync(Guid subjectId);

        /// <summary>
        /// Takes the same Guid subjectId as Activate and returns nothing, so only a fault can
        /// report failure.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/Deactivate", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/DeactivateResponse")]
        void Deactivate(Guid subjectId);

        /// <summary>
        /// This is the asynchronous form of Deactivate. Any fault surfaces when the task is
        /// awaited.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/Deactivate", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/DeactivateResponse")]
        Task DeactivateAsync(Guid subjectId);

        /// <summary>
        /// Returns the LicenseStatus enum declared below, which is serialized by member name. A
        /// value outside its four members fails deserialization on the client.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetLicenseStatus", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetLicenseStatusResponse")]
        LicenseStatus GetLicenseStatus(Guid subjectId);

        /// <summary>
        /// This is the asynchronous form of GetLicenseStatus. The task's result is a LicenseStatus
        /// value.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetLicenseStatus", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetLicenseStatusResponse")]
        Task<LicenseStatus> GetLicenseStatusAsync(Guid subjectId);

        /// <summary>
        /// Returns a single LicenseInfo for one subject Guid, in contrast to the argument-free
        /// array returned by GetLicenses.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetLicenseInfo", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetLicenseInfoResponse")]
        LicenseInfo GetLicenseInfo(Guid subjectId);

        /// <summary>
        /// This is the asynchronous form of GetLicenseInfo. It is the last operation of the
        /// contract, and its result is the LicenseInfo.
        /// </summary>
        [OperationContract(Action = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetLicenseInfo", ReplyAction = "http://schemas.datadynamics.com/quaverenserver/ControllerService/GetLicenseInfoResponse")]
        Task<LicenseInfo> GetLicenseInfoAsync(Guid subjectId);
    }

    /// <summary>
    /// The status of a license.
    /// </summary>
    /// <permission nostatement="" />
    [DataContract(Namespace = "http://schemas.datadynamics.com/quaverenserver", Name = "LicenseStatus")]
    internal enum LicenseStatus
    {
        /// <summary>
        /// The license is invalid.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Invalid,

        /// <summary>
        /// The license expired.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Expired,

        /// <summary>
        /// The license is on trial.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Trial,

        /// <summary>
        /// The license is activated.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Activated,
    }

    /// <summary>
    /// Priority of a journal entry.
    /// </summary>
    /// <permission nostatement="" />
    [DataContract(Namespace = "http://schemas.datadynamics.com/quaverenserver", Name = "JournalEntryPriority")]
    internal enum JournalEntryPriority
    {
        /// <summary>
        /// The entry has low priority.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Low,

        /// <summary>
        /// The entry has normal priority.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Normal,

        /// <summary>
        /// The entry has high priority.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        High,

        /// <summary>
        /// The entry has to be processed immediately.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Immediate,
    }

    /// <summary>
    /// Status of a journal entry.
    /// </summary>
    /// <permission nostatement="" />
    [DataContract(Namespace = "http://schemas.datadynamics.com/quaverenserver", Name = "JournalEntryStatus")]
    internal enum JournalEntryStatus
    {
        /// <summary>
        /// The entry is queued for processing.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Queued,

        /// <summary>
        /// The entry is being processed.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Executing,

        /// <summary>
        /// The processing has been completed.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Accomplished,

        /// <summary>
        /// The entry has been cancelled prior to processing.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Cancelled,

        /// <summary>
        /// Processing of the entry has failed.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Failed,

        /// <summary>
        /// The entry is waiting for an agent to process it.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Unavailable,
    }

    /// <summary>
    /// Behavior to enforce when saving a schedule output to disk and there is
    /// already an existing file whose name is the same that user specifies.
    /// </summary>
    /// <permission nostatement="" />
    [DataContract(Namespace = "http://schemas.datadynamics.com/quaverenserver", Name = "ExistingFileBehavior")]
    internal enum ExistingFileBehavior : byte
    {
        /// <summary>
        /// No special behavior specified.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        NotSpecified,

        /// <summary>
        /// Overwrite it.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Overwrite,

        /// <summary>
        /// Increment server-side file name.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Increment,
    }

    /// <summary>
    /// File extension behavior to enforce when saving to disk.
    /// </summary>
    /// <permission nostatement="" />
    [DataContract(Namespace = "http://schemas.datadynamics.com/quaverenserver", Name = "FileExtensionBehavior")]
    internal enum FileExtensionBehavior : byte
    {
        /// <summary>
        /// No special behavior specified.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        NotSpecified,

        /// <summary>
        /// Add extension when necessary.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Add,

        /// <summary>
        /// Never add extension.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        DontAdd,
    }

    /// <summary>
    /// Type of a policy, i.e. what it describes.
    /// </summary>
    /// <permission nostatement="" />
    [DataContract(Namespace = "http://schemas.datadynamics.com/quaverenserver", Name = "PolicyType")]
    internal enum PolicyType : byte
    {
        /// <summary>
        /// A report schedule.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        ScheduledPolicy,

        /// <summary>
        /// A cache entry.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        CachePolicy,

        /// <summary>
        /// A system report schedule.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        SystemScheduledPolicy,

        /// <summary>
        /// A hidden report schedule.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        HiddenScheduledPolicy,

        /// <summary>
        /// An Email policy.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        SendEmailPolicy,
    }

    /// <summary>
    /// Specifies how numerous media files belonging to one page should be
    /// treated when combined into a document.
    /// </summary>
    /// <permission nostatement="" />
    [DataContract(Namespace = "http://schemas.datadynamics.com/quaverenserver", Name = "MergePolicy")]
    internal enum MergePolicy
    {
        /// <summary>
        /// Add one media file after another.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Append,

        /// <summary>
        /// Reuse media files between pages if possible.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Reuse,
    }

    /// <summary>
    /// Frequency is the step that DateOffsetIncrement is applied with.
    /// </summary>
    /// <permission nostatement="" />
    [DataContract(Namespace = "http://schemas.datadynamics.com/quaverenserver", Name = "Frequency")]
    internal enum Frequency
    {
        /// <summary>
        /// Every second. Time components less than second (milliseconds) are offset.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Secondly,

        /// <summary>
        /// Every minute. Time components less than minute (seconds and
        /// milliseconds) are offset.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Minutely,

        /// <summary>
        /// Every hour. Time components less than hour (minutes and smaller components)
        /// are offset.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Hourly,

        /// <summary>
        /// Every day. Only date is offset.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Daily,

        /// <summary>
        /// Every week, set of 7 days is offset.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Weekly,

        /// <summary>
        /// Every month. Only month and year components are offset.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Monthly,

        /// <summary>
        /// Every year. Only year component is offset.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Yearly,
    }

    /// <summary>
    /// Package enumeration.
    /// </summary>
    /// <permission nostatement="" />
    [DataContract(Namespace = "http://schemas.datadynamics.com/quaverenserver", Name = "PackageCode")]
    internal enum PackageCode
    {
        /// <summary>
        /// Obsolete package.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        Obsolete = 0,

        /// <summary>
        /// Trial edition package.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        TrialEdition = 1,

        /// <summary>
        /// Core edition package.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        CoreEdition = 2,

        /// <summary>
        /// Designer add-on package.
        /// </summary>
        /// <permission nostatement="" />
        [EnumMember]
        DesignerAddon = 3,
    }
}
