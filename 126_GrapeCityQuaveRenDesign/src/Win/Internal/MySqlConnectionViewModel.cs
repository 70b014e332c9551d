/*
 * Edits the settings of a MySQL connection and turns them into a connection string. Server, port,
 * database, user and password each have a property whose setter goes through SetBuildProperty.
 * Build copies them, plus any advanced options, into the base class's connection-string builder,
 * which the constructor gets from the provider factory. SelectParameterCommand lets the user pick
 * a parameter for one field: the base class's selectParameterFn receives a callback that writes
 * the chosen value back into that field. CanGoNext allows the wizard to move on only when all five
 * fields are filled.
 */
using GrapeCity.Viewer.Common;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq.Expressions;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal class MySqlConnectionViewModel : ConnectionStringModel
    {
        /// <summary>
        /// Connection-string keys written by Build; user and password go out as Uid and Pwd, not
        /// under their property names.
        /// </summary>
        private const string UserKey = "Uid";
        private const string PasswordKey = "Pwd";
        private const string DatabaseKey = "Database";
        private const string ServerKey = "Server";
        private const string PortKey = "Port";
      


        /// <summary>
        /// Command parameter of SelectParameterCommand; it chooses which property receives the
        /// picked parameter and, through GetName, the name passed to the picker.
        /// </summary>
        internal enum MySqlProperties
        {
            Server,
            DataBase,
            User,
            Password,
            Port
        }
        protected override string AdvancedOptionsTitle { get; } = GrapeCity.QuaveRen.Design.DataBindingWizard.DataBindingWizardResources.MySqlConnectionTitle;

        private string _server;
        private string _database;
        private string _port;
        private string _user;
        private string _password;
        /// <summary>
        /// Seeded by the constructor and left out of the built string, so a plain default
        /// connection carries no Port key.
        /// </summary>
        private const string DefaultPort = "3306";
        /// <summary>
        /// Option names returned by GetAvailableOptions; built once by the static constructor and
        /// shared by every instance.
        /// </summary>
        private static readonly string[] _availableOptions;
        private bool _hidePassword;

        /// <summary>
        /// Starts true; the Password setter sets it back to true, and only a password picked
        /// through SelectParameterCommand sets it to false.
        /// </summary>
        public bool HidePassword
        {
            get { return _hidePassword; }
            set { SetProperty(() => HidePassword, ref _hidePassword, value); }
        }

        static MySqlConnectionViewModel()
        {
            //https://mysqlconnector.net/connection-options/
            _availableOptions = new string[]
            {
                PortKey,
                "LoadBalance",
                "Protocol",
                "ConnectionProtocol",
                "PipeName",
                "SslMode",
                "CertificateFile",
                "CertificatePassword",
                "CertificateStoreLocation",
                "CertificateThumbprint",
                "SslCert",
                "SslKey",
                "CACertificateFile",
                "SslCa",
                "TlsVersion",
                "TlsCipherSuites",
                "SslCa",
                "Pooling",
                "ConnectionLifeTime",
                "ConnectionReset",
                "DeferConnectionReset",
                "ConnectionIdleTimeout",
                "MinimumPoolSize",
                "MaximumPoolsize",
                "DnsCheckInterval",
                "AllowLoadLocalInfile",
                "AllowPublicKeyRetrieval",
                "AllowUserVariables",
                "AllowZeroDateTime",
                "ApplicationName",
                "AutoEnlist",
                "CancellationTimeout",
                "CharacterSet",
                "ConnectionTimeout",
                "ConvertZeroDateTime",
                "DateTimeKind",
                "DefaultCommandTimeout",
                "GuidFormat",
                "IgnoreCommandTransaction",
                "IgnorePrepare",
                "InteractiveSession",
                "Keepalive",
                "NoBackslashEscapes",
                "PersistSecurityInfo",
                "Pipelining",
                "ServerRedirectionMode",
                "ServerRsaPublicKeyFile",
                "ServerSPN",
                "TreatTinyAsBoolean",
                "UseAffectedRows",
                "UseCompression",
                "UseXaTransactions"
            };
        }

        public IDelegateCommand SelectParameterCommand { get; private set; }

        public MySqlConnectionViewModel(
            Action<Action<ParameterChoice>, string> selectParameterFn,
            Action<KeyMappingViewModel, string> advancedOptions,
            DbProviderFactory factory,
            IEnumerable<ConnectionParameter> parameters) : base(factory.CreateConnectionStringBuilder(), selectParameterFn, advancedOptions, parameters)
        {
            // Port starts at 3306 through its normal setter, so CanGoNext's port check already
            // passes for a new instance.
            InitCommands();
            Port = DefaultPort;
            HidePassword = true;

        }

        private void InitCommands()
        {
            // The outer lambda runs when the command fires and hands selectParameterFn a callback
            // plus the field's name; the inner switch runs only when that callback is invoked with
            // the chosen ParameterChoice.
            SelectParameterCommand = new DelegateCommand<MySqlProperties>(prop =>
            {
                SelectParameterFn.Invoke(parameter =>
                {
                    switch (prop)
                    {
                        case MySqlProperties.Server:
                            Server = parameter.DisplayValue;
                            break;
                        case MySqlProperties.DataBase:
                            Database = parameter.DisplayValue;
                            break;
                        case MySqlProperties.Port:
                            Port = parameter.DisplayValue;
                            break;
                        case MySqlProperties.User:
                            User = parameter.DisplayValue;
                            break;
                        case MySqlProperties.Password:
                            Password = parameter.DisplayValue;
                            // Must follow the Password assignment, because the Password setter
                            // forces HidePassword back to true.
                            HidePassword = false;
                            break;
                        default:
                            break;
                    }
                }, GetName(prop));
            });
        }

        /// <summary>
        /// Name passed to selectParameterFn with the callback; an enum value with no case gives an
        /// empty string.
        /// </summary>
        private string GetName(MySqlProperties p)
        {
            switch (p)
            {
                case MySqlProperties.Server:
                    return ServerKey;
                case MySqlProperties.DataBase:
                    return nameof(MySqlProperties.DataBase);
                case MySqlProperties.Port:
                    return PortKey;
                case MySqlProperties.User:
                    return nameof(User);
                case MySqlProperties.Password:
                    return nameof(Password);
                default:
                    return string.Empty;
            }
        }

        public string Server
        {
            get { return _server; }
            set { this.SetBuildProperty(() => Server, ref _server, value); }
        }

        public string Port
        {
            get { return _port; }
            set { this.SetBuildProperty(() => Port, ref _port, value); }
        }

        public string Database
        {
            get { return _database; }
            set { this.SetBuildProperty(() => Database, ref _database, value); }
        }

        public string User
        {
            get { return _user; }
            set { this.SetBuildProperty(() => User, ref _user, value); }
        }

        /// <summary>
        /// Any new password, typed or assigned, sets HidePassword to true once SetBuildProperty has
        /// run.
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {
                this.SetBuildProperty(() => Password, ref _password, value);
                HidePassword = true;
            }
        }

        /// <summary>
        /// Server and database fail on whitespace-only text, while port, user and password fail
        /// only on null or empty, so a user of a single space passes.
        /// </summary>
        public override bool CanGoNext
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_server)) return false;
                bool portEntered = !string.IsNullOrEmpty(_port);
                if (!portEntered)
                {
                    return false;
                }

                if (string.IsNullOrWhiteSpace(_database)) return false;
                if (string.IsNullOrEmpty(_user)) return false;
                return !string.IsNullOrEmpty(_password);
            }
        }

        /// <summary>
        /// Fields are written in a fixed order, and the advanced options come last.
        /// </summary>
        protected override void Build()
        {
            Builder[ServerKey] = Server;
            // Port "3307" is written as Port=3307; "3306", null or empty adds no Port entry here.
            if (!string.IsNullOrEmpty(Port))
            {
                if(Port != DefaultPort)
                {
                    Builder[PortKey] = Port;
                }

            }
            Builder[DatabaseKey] = Database;
            Builder[UserKey] = User;
            Builder[PasswordKey] = Password;

            // These are written after the fixed fields, so an advanced option with the same name,
            // such as Port, replaces the value set above.
            foreach (var e in AdvancedOptions.Keys)
            {
                Builder[e.Name] = e.Value;
            }
        }

        protected override string[] GetAvailableOptions() => _availableOptions;
    }
}
