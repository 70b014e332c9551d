/*
 * Builds the integration task's settings from a dictionary of string parameters and exposes them
 * as plain read/write properties. The constructor calls Initialise, which reads each setting
 * through the GetParam helpers. Those helpers throw when a required key is missing or a value
 * won't parse, so construction either fails or yields a filled object. Under Basic authorisation,
 * User and Password replace ClientID and Secret. Initialise also opens one SQL connection to load
 * the employee and sales rep records by code, and stops if either is not found.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using PlantControlSystem.Service.DataContracts;
using Valtatia.BusinessCentral.Api.Constants;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
	public class TaskConfig
	{
		/// <summary>
		/// The explicit 0 and 1 fix which member a numeric CurrentClient parameter selects, so
		/// renumbering them changes what existing numeric settings mean.
		/// </summary>
		public enum Client
		{
			DraraTo = 0,
			Renvaria = 1
		}

		private string _SendTo;
		private bool _EnableEmail;
		private string _TokenUri;
		private string _User;
		private string _Password;
		private string _ClientID;
		private string _Secret;
		private string _Scope;
		/// <summary>
		/// Decides whether ClientID and Secret keep their own parameter values or end up as copies
		/// of User and Password.
		/// </summary>
		private TokenRequestType _BusinessCentralAuthorisationType;
		private bool _EnableSuccessMessages;
		private int _SalesInvoiceStartDateCutoffDays;
		/// <summary>
		/// Stays null when the Port parameter is missing or blank; BaseUri then passes -1 so
		/// UriBuilder uses the scheme's default port.
		/// </summary>
		private int? _Port;
		private string _Scheme;
		private string _Path;
		private string _Host;
		private string _ProductsEndPoint;
		private string _ProductsQueryString;
		private string _CustomersEndPoint;
		private string _CustomersQueryString;
		private string _SuppliersEndPoint;
		private string _SuppliersQueryString;
		private string _PurchaseOrdersEndPoint;
		private string _PurchaseOrdersQueryString;
		private string _PurchaseOrderLinesEndPoint;
		private string _PurchaseOrderLinesQueryString;
		private string _SalesInvoicesEndPoint;
		private string _SalesInvoicesQueryString;
		private string _SalesInvoiceLinesEndPoint;
		private string _SalesInvoiceLinesQueryString;
		private string _SalesOrdersEndPoint;
		private string _SalesOrdersQueryString;
		private string _SalesOrderLinesEndPoint;
		private string _SalesOrderLinesQueryString;
		private Client _CurrentClient;
		/// <summary>
		/// Both employee records are loaded during construction and are non-null once the
		/// constructor returns, because a missing record throws first.
		/// </summary>
		private DbSmsEmployee _SmsEmployee;
		private DbSmsEmployee _SmsSalesRep;
		/// <summary>
		/// Changed only when the AccuracyDigits parameter holds an integer. A missing or blank one
		/// keeps the current value, which during construction is the int default 0.
		/// </summary>
		private int _AccuracyDigits;
		/// <summary>
		/// Required and parsed by GetParamInt with no range check, so 0 or a negative number is
		/// stored as given.
		/// </summary>
		private int _DuplicateSalesOrdersCutOffInDays;
		/// <summary>
		/// Optional and false when the key is absent, but a present value must be one of
		/// GetParamBool's yes/no words.
		/// </summary>
		private bool _EnablePayloadLogging;

		public string SendTo
		{
			get
			{
				return _SendTo;
			}
			set
			{
				_SendTo = value;
			}
		}

		public bool EnableEmail
		{
			get
			{
				return _EnableEmail;
			}
			set
			{
				_EnableEmail = value;
			}
		}

		public string TokenUri
		{
			get
			{
				return _TokenUri;
			}
			set
			{
				_TokenUri = value;
			}
		}

		public string User
		{
			get
			{
				return _User;
			}
			set
			{
				_User = value;
			}
		}

		public string Password
		{
			get
			{
				return _Password;
			}
			set
			{
				_Password = value;
			}
		}

		public string ClientID
		{
			get
			{
				return _ClientID;
			}
			set
			{
				_ClientID = value;
			}
		}

		public string Secret
		{
			get
			{
				return _Secret;
			}
			set
			{
				_Secret = value;
			}
		}

		public string Scope
		{
			get
			{
				return _Scope;
			}
			set
			{
				_Scope = value;
			}
		}

		public TokenRequestType BusinessCentralAuthorisationType
		{
			get
			{
				return _BusinessCentralAuthorisationType;
			}
			set
			{
				_BusinessCentralAuthorisationType = value;
			}
		}

		public bool EnableSuccessMessages
		{
			get
			{
				return _EnableSuccessMessages;
			}
			set
			{
				_EnableSuccessMessages = value;
			}
		}

		public int SalesInvoiceStartDateCutoffDays
		{
			get
			{
				return _SalesInvoiceStartDateCutoffDays;
			}
			set
			{
				_SalesInvoiceStartDateCutoffDays = value;
			}
		}

		public int? Port
		{
			get
			{
				return _Port;
			}
			set
			{
				_Port = value;
			}
		}

		public string Scheme
		{
			get
			{
				return _Scheme;
			}
			set
			{
				_Scheme = value;
			}
		}

		public string Path
		{
			get
			{
				return _Path;
			}
			set
			{
				_Path = value;
			}
		}

		/// <summary>
		/// The API's base address from Scheme, Host, Port (when set) and Path, without a trailing
		/// slash.
		/// </summary>
		public string BaseUri => new UriBuilder { Scheme = Scheme, Host = Host, Port = Port ?? -1, Path = Path }.Uri.ToString().TrimEnd('/');

		public string Host
		{
			get
			{
				return _Host;
			}
			set
			{
				_Host = value;
			}
		}

		public string ProductsEndPoint
		{
			get
			{
				return _ProductsEndPoint;
			}
			set
			{
				_ProductsEndPoint = value;
			}
		}

		public string ProductsQueryString
		{
			get
			{
				return _ProductsQueryString;
			}
			set
			{
				_ProductsQueryString = value;
			}
		}

		public string CustomersEndPoint
		{
			get
			{
				return _CustomersEndPoint;
			}
			set
			{
				_CustomersEndPoint = value;
			}
		}

		public string CustomersQueryString
		{
			get
			{
				return _CustomersQueryString;
			}
			set
			{
				_CustomersQueryString = value;
			}
		}

		public string SuppliersEndPoint
		{
			get
			{
				return _SuppliersEndPoint;
			}
			set
			{
				_SuppliersEndPoint = value;
			}
		}

		public string SuppliersQueryString
		{
			get
			{
				return _SuppliersQueryString;
			}
			set
			{
				_SuppliersQueryString = value;
			}
		}

		public string PurchaseOrdersEndPoint
		{
			get
			{
				return _PurchaseOrdersEndPoint;
			}
			set
			{
				_PurchaseOrdersEndPoint = value;
			}
		}

		public string PurchaseOrdersQueryString
		{
			get
			{
				return _PurchaseOrdersQueryString;
			}
			set
			{
				_PurchaseOrdersQueryString = value;
			}
		}

		public string PurchaseOrderLinesEndPoint
		{
			get
			{
				return _PurchaseOrderLinesEndPoint;
			}
			set
			{
				_PurchaseOrderLinesEndPoint = value;
			}
		}

		public string PurchaseOrderLinesQueryString
		{
			get
			{
				return _PurchaseOrderLinesQueryString;
			}
			set
			{
				_PurchaseOrderLinesQueryString = value;
			}
		}

		public string SalesInvoicesEndPoint
		{
			get
			{
				return _SalesInvoicesEndPoint;
			}
			set
			{
				_SalesInvoicesEndPoint = value;
			}
		}

		public string SalesInvoicesQueryString
		{
			get
			{
				return _SalesInvoicesQueryString;
			}
			set
			{
				_SalesInvoicesQueryString = value;
			}
		}

		public string SalesInvoiceLinesEndPoint
		{
			get
			{
				return _SalesInvoiceLinesEndPoint;
			}
			set
			{
				_SalesInvoiceLinesEndPoint = value;
			}
		}

		public string SalesInvoiceLinesQueryString
		{
			get
			{
				return _SalesInvoiceLinesQueryString;
			}
			set
			{
				_SalesInvoiceLinesQueryString = value;
			}
		}

		public string SalesOrdersEndPoint
		{
			get
			{
				return _SalesOrdersEndPoint;
			}
			set
			{
				_SalesOrdersEndPoint = value;
			}
		}

		public string SalesOrdersQueryString
		{
			get
			{
				return _SalesOrdersQueryString;
			}
			set
			{
				_SalesOrdersQueryString = value;
			}
		}

		public string SalesOrderLinesEndPoint
		{
			get
			{
				return _SalesOrderLinesEndPoint;
			}
			set
			{
				_SalesOrderLinesEndPoint = value;
			}
		}

		public string SalesOrderLinesQueryString
		{
			get
			{
				return _SalesOrderLinesQueryString;
			}
			set
			{
				_SalesOrderLinesQueryString = value;
			}
		}

		public Client CurrentClient
		{
			get
			{
				return _CurrentClient;
			}
			set
			{
				_CurrentClient = value;
			}
		}

		public DbSmsEmployee SmsEmployee
		{
			get
			{
				return _SmsEmployee;
			}
			set
			{
				_SmsEmployee = value;
			}
		}

		public DbSmsEmployee SmsSalesRep
		{
			get
			{
				return _SmsSalesRep;
			}
			set
			{
				_SmsSalesRep = value;
			}
		}

		public int AccuracyDigits
		{
			get
			{
				return _AccuracyDigits;
			}
			set
			{
				_AccuracyDigits = value;
			}
		}

		public int DuplicateSalesOrdersCutOffInDays
		{
			get
			{
				return _DuplicateSalesOrdersCutOffInDays;
			}
			set
			{
				_DuplicateSalesOrdersCutOffInDays = value;
			}
		}

		public bool EnablePayloadLogging
		{
			get
			{
				return _EnablePayloadLogging;
			}
			set
			{
				_EnablePayloadLogging = value;
			}
		}

		public TaskConfig(Dictionary<string, string> parameters, IPluginDatabaseService dbPluginService)
		{
			Scope = "https://api.businesscentral.dynamics.com/.default";
			// All parsing and both database lookups happen here, so a missing or invalid required
			// parameter, or an unknown employee code, makes construction throw.
			Initialise(parameters, dbPluginService);
		}

		private void Initialise(Dictionary<string, string> parameters, IPluginDatabaseService dbPluginService)
		{
			TokenUri = GetParamString(parameters, "TokenUri");
			User = GetParamString(parameters, "User");
			Password = GetParamString(parameters, "Password");
			ClientID = GetParamString(parameters, "ClientID");
			Secret = GetParamString(parameters, "Secret");
			Scope = GetParamString(parameters, "Scope");
			// The dictionary indexer is used directly, so a missing key throws
			// KeyNotFoundException rather than the helpers' ApplicationException. Enum.Parse here
			// is case-sensitive and throws ArgumentException for an unknown name.
			BusinessCentralAuthorisationType = (TokenRequestType)Enum.Parse(typeof(TokenRequestType), parameters["BusinessCentralAuthorisationType"]);
			// Basic auth sends the user name and password as the request's ClientID and Secret.
			if (BusinessCentralAuthorisationType == TokenRequestType.Basic)
			{
				// This must come after ClientID and Secret are read above, or the parameter values
				// would overwrite the copies. Those reads still require both keys to exist even
				// under Basic.
				ClientID = User;
				Secret = Password;
			}
			// Either "DraraTo" or "Renvaria" is accepted, and so are "0" and "1".
			CurrentClient = (Client)Enum.Parse(typeof(Client), parameters["CurrentClient"]);

			SendTo = GetParamString(parameters, "SendTo");
			// Conversions.ToBoolean takes "True" or "False" in any case, or a number where nonzero
			// is true. Unlike GetParamBool it rejects "yes" or "y", and an empty value throws
			// InvalidCastException.
			EnableEmail = Conversions.ToBoolean(GetParamString(parameters, "EnableEmail"));
			EnableSuccessMessages = Conversions.ToBoolean(GetParamString(parameters, "EnableSuccessMessages"));
			SalesInvoiceStartDateCutoffDays = GetParamInt(parameters, "SalesInvoiceStartDateCutoffDays");

			// Products
			ProductsEndPoint = GetParamString(parameters, "ProductsEndPoint");
			ProductsQueryString = GetParamString(parameters, "ProductsQueryString");

			// Customers
			CustomersEndPoint = GetParamString(parameters, "CustomersEndPoint");
			CustomersQueryString = GetParamString(parameters, "CustomersQueryString");

			// Suppliers
			SuppliersEndPoint = GetParamString(parameters, "SuppliersEndPoint");
			SuppliersQueryString = GetParamString(parameters, "SuppliersQueryString");

			// Purchase Orders
			PurchaseOrdersEndPoint = GetParamString(parameters, "PurchaseOrdersEndPoint");
			PurchaseOrdersQueryString = GetParamString(parameters, "PurchaseOrdersQueryString");

			// Purchase Order Lines
			PurchaseOrderLinesEndPoint = GetParamString(parameters, "PurchaseOrderLinesEndPoint");
			PurchaseOrderLinesQueryString = GetParamString(parameters, "PurchaseOrderLinesQueryString");

			// Sales Invoices
			SalesInvoicesEndPoint = GetParamString(parameters, "SalesInvoicesEndPoint");
			SalesInvoicesQueryString = GetParamString(parameters, "SalesInvoicesQueryString");

			// Sales Invoice Lines
			SalesInvoiceLinesEndPoint = GetParamString(parameters, "SalesInvoiceLinesEndPoint");
			SalesInvoiceLinesQueryString = GetParamString(parameters, "SalesInvoiceLinesQueryString");

			// Sales Orders
			SalesOrdersEndPoint = GetParamString(parameters, "SalesOrdersEndPoint");
			SalesOrdersQueryString = GetParamString(parameters, "SalesOrdersQueryString");

			// Sales Order Lines
			SalesOrderLinesEndPoint = GetParamString(parameters, "SalesOrderLinesEndPoint");
			SalesOrderLinesQueryString = GetParamString(parameters, "SalesOrderLinesQueryString");

			// URI
			Port = GetNonRequiredParamInt(parameters, "Port");
			Host = GetParamString(parameters, "Host");
			Scheme = GetParamString(parameters, "Scheme");
			Path = GetParamString(parameters, "Path");

			// Accuracy digits
			AccuracyDigits = GetNonRequiredParamInt(parameters, "AccuracyDigits") ?? AccuracyDigits;

			// One connection serves both lookups and is disposed when the block ends, including
			// when a throw below leaves it early. It opens before EmployeeCode is read, so a
			// missing code still costs a connection.
			using (var objSqlConnection = new SqlConnection(dbPluginService.SmsConnectionString))
			{
				objSqlConnection.Open();

				int intEmployeeCode;
				// Employee
				intEmployeeCode = GetParamInt(parameters, "EmployeeCode");
				SmsEmployee = DbSmsEmployee.LoadByCode(intEmployeeCode, objSqlConnection);
				// A null from LoadByCode ends construction, which is what guarantees SmsEmployee
				// is set; the sales rep check below works the same way.
				if (SmsEmployee is null)
					throw new ApplicationException(string.Format("Employee code {0} was not found in the SMS database", intEmployeeCode));

				// Sales Rep
				intEmployeeCode = GetParamInt(parameters, "SalesRepCode");
				SmsSalesRep = DbSmsEmployee.LoadByCode(intEmployeeCode, objSqlConnection);
				if (SmsSalesRep is null)
					throw new ApplicationException(string.Format("Sales rep code {0} was not found in the SMS database", intEmployeeCode));
			}

			// Duplicate Sales Orders Cutoff (configurable)
			DuplicateSalesOrdersCutOffInDays = GetParamInt(parameters, "DuplicateSalesOrdersCutOffInDays");

			// Payload Logging
			EnablePayloadLogging = GetParamBool(parameters, "EnablePayloadLogging", false);
		}

		/// <summary>
		/// Only presence is checked: a key mapped to an empty string returns that empty string, and
		/// only a missing key throws.
		/// </summary>
		public static string GetParamString(Dictionary<string, string> dicParameters, string strParam)
		{
			if (dicParameters.TryGetValue(strParam, out string varRetVal))
				return Conversions.ToString(varRetVal);
			else
				throw new ApplicationException(string.Format("Required task parameter '{0}' was not supplied.", strParam));
		}

		/// <summary>
		/// Never throws for a missing key. TryGetValue leaves varTemp null, and that null goes
		/// through Conversions.ToString in place of a value.
		/// </summary>
		public static string GetNonRequiredParamString(Dictionary<string, string> dicParameters, string strParam)
		{
			object varRetVal = null;
			dicParameters.TryGetValue(strParam, out string varTemp);
			varRetVal = varTemp;
			return Conversions.ToString(varRetVal);
		}

		/// <summary>
		/// Returns null for a missing or blank value, the parsed integer for a valid one, and
		/// throws for anything else. That lets callers fall back with ?? as the AccuracyDigits line
		/// does.
		/// </summary>
		public int? GetNonRequiredParamInt(Dictionary<string, string> dicParameters, string strParam)
		{
			int? varRetVal = null;
			// Whitespace-only values count as absent, so a Port key mapped to "  " behaves exactly
			// like no Port key.
			if (!dicParameters.ContainsKey(strParam) || string.IsNullOrWhiteSpace(dicParameters[strParam]))
			{
				varRetVal = null;
			}
			else if (dicParameters.ContainsKey(strParam))
			{
				// int.TryParse accepts surrounding spaces and a sign, so " 443 " gives 443. "44x"
				// or a value beyond the Int32 range fails and throws.
				if (int.TryParse(dicParameters[strParam], out int intTemp))
				{
					varRetVal = intTemp;
				}
				else
				{
					throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
				}
			}

			return varRetVal;
		}

		/// <summary>
		/// Unlike GetNonRequiredParamInt, a blank value is not treated as absent. An empty string
		/// fails TryParse and gets the invalid-value message, while only a missing key gets the
		/// not-supplied message.
		/// </summary>
		public int GetParamInt(Dictionary<string, string> dicParameters, string strParam)
		{
			int varRetVal;
			if (dicParameters.ContainsKey(strParam))
			{
				varRetVal = int.TryParse(dicParameters[strParam], out int intTemp) ? intTemp : throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
			}
			else
			{
				throw new ApplicationException(string.Format("Required task parameter \"{0}\" was not supplied.", strParam));
			}

			return varRetVal;
		}

		public bool GetParamBool(Dictionary<string, string> dicParameters, string strParam, bool blnDefault)
		{
			bool varRetVal;
			if (dicParameters.ContainsKey(strParam))
			{
				// Lower-casing first makes the match case-insensitive, so "YES" and "True" both
				// give true. CompareString with false then compares the text exactly.
				string strUser = dicParameters[strParam].ToLower();
				// The non-short-circuit | evaluates all five comparisons, but the outcome is the
				// same as with ||.
				if (Operators.CompareString(strUser, "y", false) == 0 | Operators.CompareString(strUser, "yes", false) == 0 | Operators.CompareString(strUser, "t", false) == 0 | Operators.CompareString(strUser, "true", false) == 0 | Operators.CompareString(strUser, "1", false) == 0)
				{
					// Return True if "Y" or "Yes" or "T" or "True" or "1"
					varRetVal = true;
				}
				else if (Operators.CompareString(strUser, "n", false) == 0 | Operators.CompareString(strUser, "no", false) == 0 | Operators.CompareString(strUser, "f", false) == 0 | Operators.CompareString(strUser, "false", false) == 0 | Operators.CompareString(strUser, "0", false) == 0)
				{
					varRetVal = false;
				}
				else
				{
					// Any other text, including an empty string, throws instead of falling back to
					// blnDefault. The default applies only when the key is absent, as with
					// EnablePayloadLogging defaulting to false.
					throw new ApplicationException(string.Format("Task parameter \"{0}\" has an invalid value.", strParam));
				}
			}
			else
			{
				varRetVal = blnDefault;
			}

			return varRetVal;
		}
	}
}
