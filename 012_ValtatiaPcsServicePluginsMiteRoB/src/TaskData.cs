/*
 * Reads the integration's settings from a string parameter dictionary, the SMS database and the
 * plugin config service, and holds them in one object whose properties are read-only. Load is the
 * only way to get an instance, because the constructor is private. It reads each setting from the
 * parameters, looks up the employee and sales rep and loads the active companies over the given
 * SqlConnection, then reads the accounting accuracy from SMS config. A failed lookup, an empty
 * company list or an accuracy value that does not parse throws ApplicationException, so a returned
 * instance always holds a non-null employee, a non-null sales rep and at least one company.
 */
using Microsoft.VisualBasic.CompilerServices;
using FluentResults;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Valtatia.BusinessCentral.Api.Constants;
using PlantControlSystem.Service.DataContracts;
using Valtatia.PcsService.Common;
using System.Data.SqlClient;


namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    /// <summary>
    /// Holds the settings for one run. Callers get it only from Load, which validates the database
    /// lookups before building it.
    /// </summary>
    public class TaskData
    {
        #region Properties

        /// <summary>
        /// Resolved from the EmployeeCode parameter. Load throws if no employee matches, so this is
        /// never null on a built instance.
        /// </summary>
        private DbSmsEmployee _SmsEmployee;
        /// <summary>
        /// Resolved from the SalesRepCode parameter under the same not-null rule as the employee.
        /// </summary>
        private DbSmsEmployee _SmsSalesRep;
        private string _BaseUri;
        private string _User;
        private string _Pass;
        private int _MaxDownloadIterations;
        private int _MaxThreadsPerBatch;
        /// <summary>
        /// Keeps a reference to the dictionary passed to Load, not a copy. Later changes the caller
        /// makes to that dictionary show through Params.
        /// </summary>
        private Dictionary<string, string> _Params;
        /// <summary>
        /// Holds only the companies that DbSmsCompany.LoadAllActive returned. Load rejects a null
        /// or empty result, so this list is never empty at construction.
        /// </summary>
        private List<DbSmsCompany> _Companies;
        private string _OrderSource;
        private int _AccuracyDigits;
        private string _CompanyId;
        private string _PurchaseOrderStatus;
        private string _SendTo;
        private bool _EnableEmail;
        private string _VendorNumber;
        private string _Environment;
        /// <summary>
        /// The constructor fills this from a parameter named without the "InMins" suffix. Load
        /// reads it from the key "PurchaseOrderUploadCutOffInMins".
        /// </summary>
        private int _PurchaseOrderUploadCutOffInMins;
        private int _PurchaseOrderDownloadCutOff;
        private int _PurchaseOrderDownloadCutOffEnd;
        
        
        private int _DuplicatePurchaseOrderStartDateCutOff;
        /// <summary>
        /// Parsed from the AuthorisationType parameter by modGlobals.GetParamEnum.
        /// </summary>
        private TokenRequestType _AuthorisationType;
        private bool _EnableSuccessMessages;
        private int _UploadEndDateCutOff;
        private bool _SplitOverreceiptLines;
        private string _OverreceiptCode;
        private bool _LogPayloads;
        private bool _SplitDuplicateReceivalLines;
        private bool _IsManualRun;
        private string _DownloadPeriodStartTime;
        private string _DownloadPeriodEndTime;

        /// <summary>
        /// This name is fixed and cannot be configured. OrderSource uses the same text only as its
        /// fallback and can be overridden by a parameter.
        /// </summary>
        public string OrderCreationSource => "Business_Central";

        public DbSmsEmployee SmsEmployee => _SmsEmployee;

        public DbSmsEmployee SmsSalesRep => _SmsSalesRep;

        public string BaseUri => _BaseUri;
        /// <summary>
        /// Port is the only setting assigned through an object initializer in Load rather than
        /// through the constructor, which is why it has a private setter instead of a backing
        /// field.
        /// </summary>
        public int Port { get; private set; }

        public string User => _User;

        public string Pass => _Pass;

        public int MaxDownloadIterations => _MaxDownloadIterations;

        public int MaxThreadsPerBatch => _MaxThreadsPerBatch;

        /// <summary>
        /// Returns the same dictionary Load received, so any key can still be read here, including
        /// keys this class does not map to a property.
        /// </summary>
        public Dictionary<string, string> Params => _Params;

        public List<DbSmsCompany> Companies => _Companies;

        public string OrderSource => _OrderSource;

        public int AccuracyDigits => _AccuracyDigits;

        public string CompanyId => _CompanyId;

        public string PurchaseOrderStatus => _PurchaseOrderStatus;
        
        public string SendTo => _SendTo;

        public bool EnableEmail => _EnableEmail;

        public string VendorNumber => _VendorNumber;

        public string Environment => _Environment;

        public int PurchaseOrderUploadCutOffInMins => _PurchaseOrderUploadCutOffInMins;

        public int PurchaseOrderDownloadCutOff => _PurchaseOrderDownloadCutOff;
        public int PurchaseOrderDownloadCutOffEnd => _PurchaseOrderDownloadCutOffEnd;
        public int DuplicatePurchaseOrderStartDateCutOff => _DuplicatePurchaseOrderStartDateCutOff;

        public TokenRequestType AuthorisationType => _AuthorisationType;

        public bool EnableSuccessMessages => _EnableSuccessMessages;
        public int UploadEndDateCutOff => _UploadEndDateCutOff;
        public bool SplitOverreceiptLines => _SplitOverreceiptLines;
        public string OverreceiptCode => _OverreceiptCode;
        public bool LogPayloads => _LogPayloads;
        public bool SplitDuplicateReceivalLines => _SplitDuplicateReceivalLines;
        public bool IsManualRun => _IsManualRun;
        public string DownloadPeriodStartTime => _DownloadPeriodStartTime;
        public string DownloadPeriodEndTime => _DownloadPeriodEndTime;

        /// <summary>
        /// Every argument is positional, and the order does not follow the field order. For
        /// example, intPurchaseOrderDownloadCutOffEnd comes after blnEnableSuccessMessages. When
        /// adding or moving a parameter, check the call in Load argument by argument, because
        /// neighbouring values of the same type would swap without a compile error.
        /// </summary>
        private TaskData(string strHost, string strUser, string strPass, int intMaxDownloadIterations, int intMaxThreadsPerBatch, Dictionary<string, string> dicParams, List<DbSmsCompany> lstCompanies, string strOrderSource, DbSmsEmployee eSmsEmployee, DbSmsEmployee eSmsSalesRep, int intAccuracyDigits, string strCompanyId, string strPurchaseOrderStatus, string strSendTo, bool blnEnableEmail, string strVendorNumber, string strEnvironment, int intPurchaseOrderUploadCutOff, int intPurchaseOrderDownloadCutOff, int intDuplicatePurchaseOrderStartDateCutOff, TokenRequestType enumTokenRequestType, bool blnEnableSuccessMessages, int intPurchaseOrderDownloadCutOffEnd, int intUploadEndDateCutOff, bool blnSplitOverreceiptLines, string strOverreceiptCode, bool blnLogPayloads, bool blnSplitDuplicateReceivalLines, bool blnIsManualRun, string strDownloadPeriodStartTime, string strDownloadPeriodEndTime)
        {
            _BaseUri = strHost;
            _User = strUser;
            _Pass = strPass;
            _MaxDownloadIterations = intMaxDownloadIterations;
            _MaxThreadsPerBatch = intMaxThreadsPerBatch;
            _Params = dicParams;
            _Companies = lstCompanies;
            _OrderSource = strOrderSource;
            _SmsEmployee = eSmsEmployee;
            _SmsSalesRep = eSmsSalesRep;
            _AccuracyDigits = intAccuracyDigits;
            _CompanyId = strCompanyId;
            _PurchaseOrderStatus = strPurchaseOrderStatus;
            _SendTo = strSendTo;
            _EnableEmail = blnEnableEmail;
            _VendorNumber = strVendorNumber;
            _Environment = strEnvironment;
            _PurchaseOrderUploadCutOffInMins = intPurchaseOrderUploadCutOff;
            _PurchaseOrderDownloadCutOff = intPurchaseOrderDownloadCutOff;
            _DuplicatePurchaseOrderStartDateCutOff = intDuplicatePurchaseOrderStartDateCutOff;
            _AuthorisationType = enumTokenRequestType;
            _EnableSuccessMessages = blnEnableSuccessMessages;
            _PurchaseOrderDownloadCutOffEnd = intPurchaseOrderDownloadCutOffEnd;
            _UploadEndDateCutOff = intUploadEndDateCutOff;
            _SplitOverreceiptLines = blnSplitOverreceiptLines;
            _OverreceiptCode = strOverreceiptCode;
            _LogPayloads = blnLogPayloads;
            _SplitDuplicateReceivalLines = blnSplitDuplicateReceivalLines;
            _IsManualRun = blnIsManualRun;
            _DownloadPeriodStartTime = strDownloadPeriodStartTime;
            _DownloadPeriodEndTime = strDownloadPeriodEndTime;
        }

        /// <summary>
        /// Builds the settings in a fixed order: plain parameters first, then the employee, sales
        /// rep and company lookups, then the accuracy config, then the remaining parameters.
        /// Because the lookups throw before the object exists, no partly filled instance is ever
        /// returned. The connection is used by both the awaited employee loads and the synchronous
        /// company load, so it must be usable for both.
        /// </summary>
        public static async Task<TaskData> Load(Dictionary<string, string> dicParameters, SqlConnection scSmsConnection, IPluginConfigService pcsConfig)
        {

            // The download period bounds stay as raw strings. Nothing here parses or checks them
            // as times.
            string strDownloadPeriodStartTime = Conversions.ToString(modGlobals.GetParamString(dicParameters, "DownloadPeriodStartTime"));
            string strDownloadPeriodEndTime = Conversions.ToString(modGlobals.GetParamString(dicParameters, "DownloadPeriodEndTime"));

            string strBaseUri = Conversions.ToString(modGlobals.GetParamString(dicParameters, "BaseUri"));
            // Port defaults to 7048; the API addresses are built from BaseUri with this port.
            int intPort = Conversions.ToInteger(modGlobals.GetParamInt(dicParameters, "Port", 7048));
            string strUser = Conversions.ToString(modGlobals.GetParamString(dicParameters, "User"));
            string strPass = Conversions.ToString(modGlobals.GetParamString(dicParameters, "Pass"));
            int intMaxDownloadIterations = Conversions.ToInteger(modGlobals.GetParamInt(dicParameters, "MaxDownloadIterations", 300));
            int intMaxThreadsPerBatch = Conversions.ToInteger(modGlobals.GetParamInt(dicParameters, "MaxThreadsPerBatch", 5));
            string strCompanyId = Conversions.ToString(modGlobals.GetParamString(dicParameters, "CompanyId"));
            string strPurchaseOrderStatus = Conversions.ToString(modGlobals.GetParamString(dicParameters, "Status"));
            string strEnvironment = Conversions.ToString(modGlobals.GetParamString(dicParameters, "Environment"));

            // No default is passed for EmployeeCode, so what a missing key yields is left to
            // GetParamInt. The lookup below then fails unless that value matches an employee.
            int intEmployeeCode = Conversions.ToInteger(modGlobals.GetParamInt(dicParameters, "EmployeeCode"));
            DbSmsEmployee eSmsEmployee = await DbSmsEmployee.LoadByCodeAsync(intEmployeeCode, scSmsConnection);
            if (eSmsEmployee == null)
            {
                throw new ApplicationException(string.Format("Employee code {0} was not found in the SMS database", intEmployeeCode));
            }

            // Reuses intEmployeeCode for the sales rep, so the exception message below reports the
            // sales rep code and not the employee code.
            intEmployeeCode = Conversions.ToInteger(modGlobals.GetParamInt(dicParameters, "SalesRepCode"));
            DbSmsEmployee eSmsSalesRep = await DbSmsEmployee.LoadByCodeAsync(intEmployeeCode, scSmsConnection);
            if (eSmsSalesRep == null)
            {
                throw new ApplicationException(string.Format("Sales rep code {0} was not found in the SMS database", intEmployeeCode));
            }

            // Unlike the employee lookups, this call is synchronous and is not awaited.
            List<DbSmsCompany> lstCompanies = DbSmsCompany.LoadAllActive(scSmsConnection);
            if (lstCompanies == null || lstCompanies.Count == 0)
            {
                throw new ApplicationException("No companies found in the SMS database");
            }

            // Missing or empty config leaves the accuracy at 0. Any other text must parse as an
            // integer. For example, "2" gives 2, "" gives 0, and "two" throws.
            string strAccuracy = pcsConfig.get_SmsConfigValue("DefaultAccountingAccuracyDigits");
            int intAccuracyDigits = 0;
            // The null-or-empty check runs first, so TryParse only runs on non-empty text and an
            // empty value is not treated as a parse failure.
            if (!string.IsNullOrEmpty(strAccuracy) && !int.TryParse(strAccuracy, out intAccuracyDigits))
            {
                throw new ApplicationException("SMS config value \"DefaultAccountingAccuracyDigits\" did not parse");
            }

            // Overrides the fixed OrderCreationSource text only when the parameter supplies
            // another value.
            string strOrderSource = modGlobals.GetParamString(dicParameters, "OrderSource", "Business_Central");

            string strSendTo = modGlobals.GetParamString(dicParameters, "SendTo");
            bool blnEnableEmail = modGlobals.GetParamBool(dicParameters, "EnableEmail", false);
            // The third argument here and on the following lines is the fallback passed to the
            // GetParam helpers. The lines with no third argument rely on whatever those helpers
            // return by default.
            string strVendorNumber = modGlobals.GetParamString(dicParameters, "VendorNumber", "V0000733");
            int intPurchaseOrderUploadCutOff = modGlobals.GetParamInt(dicParameters, "PurchaseOrderUploadCutOffInMins");
            int intPurchaseOrderDownloadCutOff = modGlobals.GetParamInt(dicParameters, "PurchaseOrderDownloadCutOff", 1);
            int intDuplicatePurchaseOrderStartDateCutOff = modGlobals.GetParamInt(dicParameters, "DuplicatePurchaseOrderStartDateCutOff", 10);
            // No fallback is passed for the token type, so what a missing or unrecognised value
            // yields depends on GetParamEnum.
            TokenRequestType enumTokenRequestType = modGlobals.GetParamEnum<TokenRequestType>(dicParameters, "AuthorisationType");
            bool blnEnableSuccessMessages = modGlobals.GetParamBool(dicParameters, "EnableSuccessMessages", false);
            int intPurchaseOrderDownloadCutOffEnd = modGlobals.GetParamInt(dicParameters, "PurchaseOrderDownloadCutOffEnd", 1);
            int intUploadEndDateCutOff = modGlobals.GetParamInt(dicParameters, "UploadEndDateCutOff");
            bool blnSplitOverreceiptLines = modGlobals.GetParamBool(dicParameters, "SplitOverreceiptLines");
            string strOverreceiptCode = modGlobals.GetParamString(dicParameters, "OverreceiptCode", "OVERRCPT5000");
            bool blnLogPayloads = modGlobals.GetParamBool(dicParameters, "LogPayloads", false);
            bool blnSplitDuplicateReceivalLines = modGlobals.GetParamBool(dicParameters, "SplitDuplicateReceivalLines");
            bool blnIsManualRun = modGlobals.GetParamBool(dicParameters, "IsManualRun");
            // Passes dicParameters itself into the constructor, so Params shares that dictionary
            // with the caller.
            TaskData result = new TaskData(strBaseUri, strUser, strPass, intMaxDownloadIterations, intMaxThreadsPerBatch, dicParameters, lstCompanies, strOrderSource, eSmsEmployee, eSmsSalesRep, intAccuracyDigits, strCompanyId, strPurchaseOrderStatus, strSendTo, blnEnableEmail, strVendorNumber, strEnvironment, intPurchaseOrderUploadCutOff, intPurchaseOrderDownloadCutOff, intDuplicatePurchaseOrderStartDateCutOff, enumTokenRequestType, blnEnableSuccessMessages, intPurchaseOrderDownloadCutOffEnd, intUploadEndDateCutOff, blnSplitOverreceiptLines, strOverreceiptCode, blnLogPayloads, blnSplitDuplicateReceivalLines, blnIsManualRun, strDownloadPeriodStartTime, strDownloadPeriodEndTime) { Port = intPort };
            return result;
        }
    }

    #endregion
}
