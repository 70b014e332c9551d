/*
 * Backs the SQL Server connection step of the data binding wizard. It holds the server, database,
 * authentication mode and credentials, and writes them into the SqlConnectionStringBuilder handed
 * to the base class. The editable values are set through SetBuildProperty. CanGoNext decides
 * whether the user may move on from this step. Build copies the fields and any advanced options
 * into the builder, mapping advanced option names through an alias table first.
 * SelectParameterCommand lets a report parameter's display value fill in the server, database,
 * user or password.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.DataBindingWizard;
using GrapeCity.QuaveRen.Design.DataBindingWizard.ViewModels;
using GrapeCity.Viewer.Common;
using Microsoft.Data.SqlClient;
using GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal class MsSqlScenarioViewModel : ConnectionScenarioBase, IValidatableElement
    {
        private string _server;
        /// <summary>
        /// Sets/Gets server name
        /// </summary>
        public string Server
        {
            get => _server;
            set => this.SetBuildProperty(() => Server, ref _server, value);
        }
        private string _database;
        /// <summary>
        /// Sets/Gets database name
        /// </summary>
        public string DataBase
        {
            get => _database;
            set => this.SetBuildProperty(() => DataBase, ref _database, value);
        }
        private bool _isWindowsAuth;
        /// <summary>
        /// Sets/Gets credentials type structure
        /// </summary>
        public bool IsWindowsAuth
        {
            get => _isWindowsAuth;
            set => this.SetBuildProperty(() => IsWindowsAuth, ref _isWindowsAuth, value);
        }
        private string _user;
        /// <summary>
        /// Sets/Gets SQL login
        /// </summary>
        public string User
        {
            get => _user;
            set => this.SetBuildProperty(() => User, ref _user, value);
        }
        private string _password;
        /// <summary>
        /// Sets/Gets SQL password
        /// </summary>
        public string Password
        {
            get => _password;
            set
            {
                this.SetBuildProperty(() => Password, ref _password, value);
                // The password is masked again on every assignment. SelectParameterInternal relies
                // on this order: it sets Password first and only then unmasks it.
                HidePassword = true; // Protect input
            }
        }
        private bool _hidePassword;
        public bool HidePassword
        {
            get => _hidePassword;
            set => SetProperty(() => HidePassword, ref _hidePassword, value);
        }

        protected override string AdvancedOptionsTitle { get; } = DataBindingWizardResources.MSSQLConnectionTitle;

        /// <summary>
        /// This array is filled once from the dictionary keys, so GetAvailableOptions hands back
        /// the same array on each call without building a new one.
        /// </summary>
        private static readonly string[] _availableOptionsKeys;
        /// <summary>
        /// Maps each advanced option name offered by the wizard to its list of suggested values.
        /// The value is null where no list is given. It is static, so all instances share it.
        /// </summary>
        private static readonly Dictionary<string, List<string>> _availableOptions; 

        static MsSqlScenarioViewModel()
        {
            // These value lists are each shared by several dictionary entries below, so a given
            // list instance is referenced more than once.
            List<string> trueFalseValues = new List<string> {"true", "false"};
            List<string> trueFalseYesNoValues = new List<string> { "true", "false", "yes", "no" };
            List<string> trueFalseYesNo01Values = new List<string> { "true", "false", "yes", "no", "1", "0" };

            // The same list serves "Network Library" and its two short forms, "Network" and "Net".
            List<string> networkLibraryValues = new List<string>
            {
                "dbnmpntw", "dbmsrpcn", "dbmsadsn", "dbmsgnet", "dbmslpcn", "dbmsspxn", "dbmssocn", "Dbmsvinn"
            };

            _availableOptions = new Dictionary<string, List<string>>()
            {
                { "App", null },
                { "Application Name", null },
                { "ApplicationIntent", new List<string> { "ReadWrite", "ReadOnly" } },
                { "Asynchronous Processing", trueFalseYesNoValues },
                { "Async", trueFalseYesNoValues },
                { "AttachDBFilename", null },
                { "Extended Properties", null },
                { "Initial File Name", null },
                { "Authentication", new List<string> { "Active Directory Integrated", "Active Directory Password", "Sql Password" } },
                { "Column Encryption Setting", new List<string> { "enabled", "disabled", "enabledwithoutkeycreation" } },
                { "Connect Timeout", null },
                { "Timeout", null },
                { "Connection Lifetime", null },
                { "Load Balance Timeout", null },
                { "ConnectRetryCount", null },
                { "ConnectRetryInterval", null },
                { "Context Connection", trueFalseValues },
                { "Current Language", null },
                { "Language", null },
                { "Encrypt", trueFalseYesNoValues },
                { "Enlist", trueFalseValues },
                { "Failover Partner", null },
                { "Max Pool Size", null },
                { "Min Pool Size", null },
                { "MultipleActiveResultSets", trueFalseValues },
                { "MultiSubnetFailover", trueFalseYesNo01Values },
                { "Network Library", networkLibraryValues },
                { "Network", networkLibraryValues },
                { "Net", networkLibraryValues },
                { "Packet Size", null },
                { "Persist Security Info", trueFalseYesNoValues },
                { "PersistSecurityInfo", trueFalseYesNoValues },
                { "PoolBlockingPeriod", null },
                { "Pooling", trueFalseYesNoValues },                
                { "Replication", trueFalseValues },
                { "Transaction Binding", new List<string> { "Implicit Unbind", "Explicit Unbind" } },
                { "TransparentNetworkIPResolution", trueFalseYesNoValues },
                { "TrustServerCertificate", trueFalseYesNoValues },
                { "Type System Version", new List<string> { "SQL Server 2012", "SQL Server 2008", "SQL Server 2005", "Latest" } },
                { "User Instance", trueFalseValues },
                { "Workstation ID", null },
                { "WSID", null }
            };

            _availableOptionsKeys = _availableOptions.Keys.ToArray();
        }

        /// <summary>
        /// Rewrites short or alternate option names to the name Build writes into the builder. The
        /// match ignores case, so "net" and "NET" both become "Network Library". Any name not found
        /// here is passed through unchanged by ReplaceAlias.
        /// </summary>
        private readonly Dictionary<string, string> _aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "App", "Application Name" },
            { "Async", "Asynchronous Processing" },
            { "ExtendedProperties", "AttachDbFilename" },
            { "InitialFileName", "AttachDbFilename" },
            { "ConnectionTimeout", "Connect Timeout" },
            { "Timeout", "Connect Timeout" },
            { "ConnectionLifetime", "Load Balance Timeout" },
            { "Language", "Current Language" },
            { "Network", "Network Library" },
            { "Net", "Network Library" },
            { "WSID", "Workstation ID" }
        };


        /// <summary>
        /// A fresh SqlConnectionStringBuilder goes to the base class, and Build later fills it in.
        /// The initial values go through the setters, so the step starts in SQL login mode with the
        /// password masked.
        /// </summary>
        public MsSqlScenarioViewModel(
            Action<Action<ParameterInfo>, string> setParameter,
            Action<IActionBar, string> advancedOptions,
            IEnumerable<IParameterInfo> parameters)
            : base(new SqlConnectionStringBuilder(), setParameter, advancedOptions, parameters)
        {
            InitCommands();
            IsWindowsAuth = false;
            HidePassword = true;
        }

        private void InitCommands()
        {
            // These two commands only flip IsWindowsAuth. The credential fields keep their values
            // when the mode changes.
            SelectWindowsAuth = new DelegateCommand(() => { IsWindowsAuth = true; });
            SelectSqlAuth = new DelegateCommand(() => { IsWindowsAuth = false; });
            // The command parameter picks which of the four fields the chosen report parameter
            // will fill.
            SelectParameterCommand = new DelegateCommand<MsSqlProperties>(SelectParameterInternal);
        }

        /// <summary>
        /// Commands to select credentials structure
        /// </summary>
        public IDelegateCommand SelectWindowsAuth { get; private set; }
        public IDelegateCommand SelectSqlAuth { get; private set; }

        public IDelegateCommand SelectParameterCommand { get; private set; }

        /// <summary>
        /// The server and database must both be non-blank before anything else is checked. After
        /// that, Windows authentication is enough on its own, while SQL login needs both a user and
        /// a password.
        /// </summary>
        public override bool CanGoNext
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_server) || string.IsNullOrWhiteSpace(_database))
                {
                    return false;
                }

                if (_isWindowsAuth)
                {
                    return true;
                }

                // The user and password are tested only for null or empty, so a value of spaces
                // counts as present. For example, server "srv", database "db", SQL login, user
                // "sa" and password "" gives false; once the password is "x" it gives true.
                if (!string.IsNullOrEmpty(_user))
                {
                    return !string.IsNullOrEmpty(_password);
                }
                return false;
            }
        }

        /// <summary>
        /// Looks up the option name in the case-insensitive alias table and returns the mapped name
        /// when there is one. For example, "Timeout" becomes "Connect Timeout", while "Encrypt"
        /// comes back unchanged.
        /// </summary>
        protected override string ReplaceAlias(string option)
        {
            return _aliases.TryGetValue(option, out var alias) ? alias : option;
        }

        protected override void Build()
        {
            // The authentication mode is written on every build. User and password are written
            // only in SQL login mode, and only when they are non-blank.
            Builder["IntegratedSecurity"] = IsWindowsAuth;
            if (!IsWindowsAuth)
            {
                if (!string.IsNullOrWhiteSpace(User))
                {
                    Builder["UserID"] = User;
                }
                if (!string.IsNullOrWhiteSpace(Password))
                {
                    Builder["Password"] = Password;
                }
            }
            // Blank server or database values are left out rather than written as empty strings.
            if (!string.IsNullOrWhiteSpace(Server))
            {
                Builder["DataSource"] = Server;
            }
            if (!string.IsNullOrWhiteSpace(DataBase))
            {
                Builder["InitialCatalog"] = DataBase;
            }

            // Advanced options are written last. An option that names the same key as one set
            // above therefore replaces that earlier value.
            foreach (var optionInfo in AdvancedOptions.Keys)
            {
                // Each option name is passed through the alias table first, so an alternate name
                // is written under its mapped key.
                string option = ReplaceAlias(optionInfo.Name); 
                Builder[option] = optionInfo.Value;
            }
        }

        protected override string[] GetAvailableOptions()
        {
            return _availableOptionsKeys;
        }

        /// <summary>
        /// Maps the field to the label passed to SelectParameterFn. A value outside the four cases
        /// gets an empty label, and the callback then changes nothing.
        /// </summary>
        private void SelectParameterInternal(MsSqlProperties prop)
        {
            var name = prop switch
            {
                MsSqlProperties.Server => @"Server",
                MsSqlProperties.DataBase => @"DataBase",
                MsSqlProperties.User => @"User",
                MsSqlProperties.Password => @"Password",
                _ => string.Empty,
            };

            // The lambda runs with the chosen parameter and copies its DisplayValue into the
            // matching property.
            this.SelectParameterFn(p =>
            {
                switch (prop)
                {
                    case MsSqlProperties.Server:
                        Server = p.DisplayValue;
                        break;
                    case MsSqlProperties.DataBase:
                        DataBase = p.DisplayValue;
                        break;
                    case MsSqlProperties.User:
                        User = p.DisplayValue;
                        break;
                    case MsSqlProperties.Password:
                        Password = p.DisplayValue;
                        // This must come after the Password assignment, whose setter masks the
                        // field again. Unmasking it here leaves the parameter's display value
                        // visible.
                        HidePassword = false;
                        break;
                }
            }, name);
        }
    }
}
