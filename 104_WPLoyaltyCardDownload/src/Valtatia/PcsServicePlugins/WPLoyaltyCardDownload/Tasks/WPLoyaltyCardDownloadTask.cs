/*
 * Runs as a scheduled task that imports new loyalty cards into the PCS database. It reads the task
 * settings, loads the last stored sign-up timestamp from config, and asks Api for every card
 * signed up after that time. It then removes cards whose number already exists in the database.
 * For each remaining member it finds or creates a customer and saves a card, one transaction per
 * member. Finally it stores the latest sign-up time among the created cards as the next starting
 * point. RunTaskAsync must set the three service fields before any helper runs, because every
 * helper reads them.
 */
using Valtatia.PcsServicePlugins.WPLoyaltyCardDownload.Internal;
using Valtatia.PcsServicePlugins.WPLoyaltyCardDownload.Internal.DataModels;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.WPLoyaltyCardDownload.Tasks
{
    [ScheduledTask2("Woo download loyalty cards", "Downloads loyalty cards from a Wordpress/WooCommerce site.", true)]
    [ScheduledTask2Param("Task Parameters", "WebsiteUrl", typeof(string), true, "The base website URL where the WP/Woo site can be accessed.")]
    [ScheduledTask2Param("Task Parameters", "ApiKey", typeof(string), true, "The X-API-Auth header value to use when authenticating web service calls.")]
    [ScheduledTask2Param("Task Parameters", "ApiRateLimitSeconds", typeof(int), false, "The number of seconds to wait between API calls. 0 means disabled. Defaults to 0.")]
    [ScheduledTask2Param("Task Parameters", "ApiTimeoutSeconds", typeof(int), false, "The number of seconds to wait for API calls to complete before timing out. Defaults to 15.")]
    [ScheduledTask2Param("Task Parameters", "UserAgent", typeof(string), false, "User-Agent header to use for requests. Default is variable.")]
    [ScheduledTask2Param("Task Parameters", "CacheBustingParamName", typeof(string), false, "Parameter name to use for cache-busting. Disabled if set to an empty string. Defaults to \"_t\".")]
    [ScheduledTask2Param("Task Parameters", "LoyaltyCardEndpoint", typeof(string), false, "The API endpoint to git for retrieving cards. Added in case this value changes in the future. Defauls to \"/wp-json/obvoria/v1/members\". ")]
    [ScheduledTask2Param("Task Parameters", "CardsPerPageLimit", typeof(int), false, "The number of cards to download at once. Defaults to 50.")]
    public class WPLoyaltyCardDownloadTask : IScheduledTask2
    {
        // WebsiteUrl and ApiKey must be present and not blank, or the constructor throws
        // ArgumentException. If an optional integer is missing or can't be parsed, its default
        // stays in place without any message.
        private class TaskParams
        {
            public string WebsiteUrl { get; }
            public string ApiKey { get; }
            public int ApiRateLimitSeconds { get; }
            public int ApiTimeoutSeconds { get; } = 15;
            public string UserAgent { get; }
            public string CacheBustingParamName { get; } = "_t";
            public string LoyaltyCardEndpoint { get; } = "/wp-json/obvoria/v1/members";
            public int CardsPerPageLimit { get; } = 50;

            public TaskParams(Dictionary<string, string> parameters)
            {
                if (!parameters.TryGetValue("WebsiteUrl", out string websiteUrl) || string.IsNullOrWhiteSpace(websiteUrl))
                {
                    throw new ArgumentException("Missing required parameter: WebsiteUrl");
                }
                WebsiteUrl = websiteUrl;

                if (!parameters.TryGetValue("ApiKey", out string apiKey) || string.IsNullOrWhiteSpace(apiKey))
                {
                    throw new ArgumentException("Missing required parameter: ApiKey");
                }
                ApiKey = apiKey;

                // The default is 0 and there is no range check, so a negative number passes
                // straight into TimeSpan.FromSeconds.
                if (parameters.TryGetValue("ApiRateLimitSeconds", out string apiRateLimitSeconds) && int.TryParse(apiRateLimitSeconds, out int seconds))
                {
                    ApiRateLimitSeconds = seconds;
                }

                if (parameters.TryGetValue("ApiTimeoutSeconds", out string apiTimeoutSeconds) && int.TryParse(apiTimeoutSeconds, out int timeout))
                {
                    ApiTimeoutSeconds = timeout;
                }

                // When this setting is absent or blank, UserAgent stays null, and RunTaskAsync
                // then keeps the value Api already has.
                if (parameters.TryGetValue("UserAgent", out string userAgent) && !string.IsNullOrWhiteSpace(userAgent))
                {
                    UserAgent = userAgent;
                }

                // This is the only optional text setting accepted even when it is empty or blank,
                // so an empty value replaces the "_t" default.
                if (parameters.TryGetValue("CacheBustingParamName", out string cacheBustingParamName))
                {
                    CacheBustingParamName = cacheBustingParamName;
                }

                if (parameters.TryGetValue("LoyaltyCardEndpoint", out string loyaltyCardEndpoint) && !string.IsNullOrWhiteSpace(loyaltyCardEndpoint))
                {
                    LoyaltyCardEndpoint = loyaltyCardEndpoint;
                }

                if (parameters.TryGetValue("CardsPerPageLimit", out string cardsPerPageLimit) && int.TryParse(cardsPerPageLimit, out int perPage))
                {
                    CardsPerPageLimit = perPage;
                }
            }
        }

        // These fields are replaced at the start of each run. The helper methods use them instead
        // of taking them as parameters.
        IPluginLoggerService _logger;
        IPluginDatabaseService _database;
        IPluginConfigService _config;

        public async Task RunTaskAsync(DateTime triggerTimestamp, Dictionary<string, string> parameters, IPluginServiceProvider serviceProvider)
        {
            _logger = serviceProvider.GetService<IPluginLoggerService>();
            _database = serviceProvider.GetService<IPluginDatabaseService>();
            _config = serviceProvider.GetService<IPluginConfigService>();

            var taskParams = new TaskParams(parameters);
            // The timestamp is read before the download so that only later sign-ups are requested.
            // On a first run, or when the stored value can't be parsed, it is null and every card
            // is fetched.
            var lastSignupDateTime = GetLastLoyaltyCardSignUpDate();
            var api = new Api
            {
                WebsiteUrl = taskParams.WebsiteUrl,
                ApiKey = taskParams.ApiKey,
                ApiRateLimit = TimeSpan.FromSeconds(taskParams.ApiRateLimitSeconds),
                Timeout = TimeSpan.FromSeconds(taskParams.ApiTimeoutSeconds),
                CacheBustingParamName = taskParams.CacheBustingParamName,
                LoyaltyCardEndpoint = taskParams.LoyaltyCardEndpoint,
                CardsPerPageLimit = taskParams.CardsPerPageLimit
            };            
            api.UserAgent = taskParams.UserAgent ?? api.UserAgent;

            List<LoyaltyCardResponseMemberDTO> loyaltyCards = await api.GetLoyaltyCardsAsync(lastSignupDateTime);

            // Remove any cards we already have based on card number
            if (loyaltyCards.Count > 0)
            {
                // Matches are collected first and removed afterwards, because removing items from
                // loyaltyCards inside its own foreach would throw.
                List<LoyaltyCardResponseMemberDTO> toRemove = new List<LoyaltyCardResponseMemberDTO>();

                using (SqlConnection conn = new SqlConnection(_database.PcsConnectionString))
                {
                    await conn.OpenAsync();

                    foreach (LoyaltyCardResponseMemberDTO member in loyaltyCards)
                    {
                        // This runs one query per card over a shared connection with no
                        // transaction (null is passed).
                        var card = await DbPcsPosLoyaltyCard.LoadByCardNumberAsync(member.MembershipNumber, conn, null);
                        if (card != null)
                        {
                            toRemove.Add(member);
                        }
                    }

                    conn.Close();
                }

                foreach (LoyaltyCardResponseMemberDTO member in toRemove)
                {
                    loyaltyCards.Remove(member);
                }
            }

            // Import new cards
            if (loyaltyCards.Count > 0)
            {
                _logger.LogInfo($"Retrieved {loyaltyCards.Count} new loyalty cards from WP API");

                // The flag makes sure the watermark is written only after at least one card was
                // created. It also ensures lastSignupDateTime has a value when it is saved.
                bool imported = false;
                foreach (LoyaltyCardResponseMemberDTO member in loyaltyCards)
                {
                    _logger.LogInfo($"Creating loyalty card \"{member.MembershipNumber}\" for member {member.LastName}, {member.FirstName}");

                    try
                    {
                        Guid cardId = await CreateLoyaltyCard(member);

                        _logger.LogInfo($"Successfully created loyalty card with ID {cardId}");

                        // The watermark moves to the latest SignupAtLocal among the created cards,
                        // whatever order they come in. For example, with a stored value T0 and
                        // cards created at T2 and then T1, where T1 is earlier than T2, the result
                        // is T2.
                        if (!lastSignupDateTime.HasValue)
                        {
                            lastSignupDateTime = member.SignupAtLocal;
                        }
                        else if (lastSignupDateTime.Value < member.SignupAtLocal)
                        {
                            lastSignupDateTime = member.SignupAtLocal;
                        }
                        imported = true;
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError($"Error creating loyalty card for member {member.LastName}, {member.FirstName} - {member.Email}: {ex.Message}");

                        // The first failure ends the import. Later cards are not tried in this
                        // run, but the watermark from cards already created is still saved below.
                        break;
                    }
                }

                if (imported)
                {
                    SetLastLoyaltyCardSignUpDate(lastSignupDateTime.Value);
                }
            }
        }

        private DateTime? GetLastLoyaltyCardSignUpDate()
        {
            // An unset value and an unparseable value both give null, and the caller treats null
            // as a first run. DateTime.TryParse uses the current culture to read the stored
            // string.
            string strDateTimeOrDate = _config.get_PcsConfigValue("POSWpLoyaltyCardDownloadLastSignupDateTime");

            if (!string.IsNullOrWhiteSpace(strDateTimeOrDate))
            {
                if (DateTime.TryParse(strDateTimeOrDate, out DateTime dateTimeOrDate))
                {
                    return dateTimeOrDate;
                }
            }

            return null;
        }

        private void SetLastLoyaltyCardSignUpDate(DateTime dateTime)
        {
            // The "o" format writes back a string that the parse in GetLastLoyaltyCardSignUpDate
            // reads.
            _config.set_PcsConfigValue("POSWpLoyaltyCardDownloadLastSignupDateTime", dateTime.ToString("o"));
        }

        // Each member gets its own connection and transaction, so the customer and the card are
        // saved together. If anything throws before Commit, the transaction is disposed without
        // being committed and the exception reaches RunTaskAsync.
        private async Task<Guid> CreateLoyaltyCard(LoyaltyCardResponseMemberDTO member)
        {
            DbPcsCustomer customer;
            DbPcsPosLoyaltyCard card;

            using (SqlConnection conn = new SqlConnection(_database.PcsConnectionString))
            {
                await conn.OpenAsync();

                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    // Try to pair with existing customer record
                    customer = await DbPcsCustomer.LoadByEmailAsync(member.Email, conn, trans);

                    // If there is no customer record with this email...
                    if (customer == null)
                    {
                        // Create a new customer code
                        string baseCustomerCode = CreateCustomerCode(member);
                        string actialCustomerCode = baseCustomerCode;
                        int duplicateCount = 1;
                        // Numbers are appended until a code is free. For example, if ABCEFGHIJ is
                        // taken, the code becomes ABCEFGHIJ1, and if that is taken too,
                        // ABCEFGHIJ2.
                        while (await DbPcsCustomer.LoadByCodeAsync(actialCustomerCode, conn, trans) != null)
                        {
                            actialCustomerCode = $"{baseCustomerCode}{duplicateCount}";
                            duplicateCount++;
                        }

                        _logger.LogInfo($"No existing customer found with email {member.Email}, creating new customer record");
                                                
                        // Create new customer
                        customer = new DbPcsCustomer
                        {
                            fldCustomerCode = actialCustomerCode,
                            fldCustomerName = $"{member.LastName}, {member.FirstName}",
                            fldCustomerAddress = member.Street,
                            fldCustomerCity = member.Suburb,
                            fldCustomerState = member.State,
                            fldCustomerPostcode = member.Postcode,
                            fldCustomerTel = member.Mobile,
                            fldCustomerFax = string.Empty,
                            fldCustomerEmail = member.Email,
                            fldCustomerWeb = string.Empty,
                            fldCustomerABN = string.Empty,
                            fldCustomerContact1 = member.FirstName,
                            fldCustomerContact2 = string.Empty,
                            fldCustomerActive = true,
                            fldCustomerPoints = 0,
                            IsPosCustomer = true,
                            CustomerAccountingCode = string.Empty
                        };

                        // The customer is saved inside the same transaction before the card is
                        // built, because the card's CustomerID is read from it after this save.
                        await customer.SaveAsync(conn, trans);
                    }

                    // Create new loyalty card
                    card = new DbPcsPosLoyaltyCard
                    {
                        CardID = Guid.NewGuid(),
                        CardNumber = member.MembershipNumber,
                        CardActive = true,
                        CardBalance = 0,
                        CardCreatedDate = member.SignupAtLocal,
                        CardIssuedDate = member.SignupAtLocal,
                        CustomerID = customer.fldCustomerID,
                        Notes = $"Imported from WP Loyalty API - {member.FirstName} {member.LastName} - {member.Email}",
                    };

                    await card.SaveAsync(conn, trans);

                    // The card ID returned to RunTaskAsync is generated here in code, not taken
                    // from the database.
                    trans.Commit();
                }
                conn.Close();
            }

            return card.CardID;
        }

        // The code takes up to 3 characters of the first name, 3 of the last name and 5 of the
        // email, uppercases them and keeps only letters and digits. For example, "Abcd", "Ef" and
        // "g.hij@k" give "ABCEFG.HIJ", which becomes ABCEFGHIJ. A null name or email throws, and
        // that counts as a failed import for the member.
        private string CreateCustomerCode(LoyaltyCardResponseMemberDTO member)
        {
            return new string((member.FirstName.Substring(0, Math.Min(member.FirstName.Length, 3)) + member.LastName.Substring(0, Math.Min(member.LastName.Length, 3)) + member.Email.Substring(0, Math.Min(member.Email.Length, 5))).ToUpper().Where(c => char.IsLetterOrDigit(c)).ToArray());
        }
    }
}
