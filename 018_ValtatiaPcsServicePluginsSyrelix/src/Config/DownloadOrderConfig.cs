/*
 * Collects order download settings from task parameters, then resolves the employee and sales rep
 * codes to SMS database records. Required strings and integers throw when they are missing. The
 * query string, categories, locking flag, approval flag and try count fall back to defaults. One
 * connection serves both lookups; it is opened after the other parameters are read and disposed
 * when the constructor returns. Construction fails with an exception naming the code when either
 * record is not found.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.Syrelix.Config;

public class DownloadOrderConfig : TaskConfigBase
{
    public string OrdersEndpoint { get; }

    public int DuplicateOrderStartDateCutOff { get; }

    public int DuplicateOrderEndDateCutOff { get; }

    public string OrdersQueryString { get; }

    public Dictionary<string, int> Categories { get; }

    public int OrderDownloadStartDateCutoff { get; }

    public int OrderDownloadEndDateCutoff { get; }

    public DbSmsEmployee SmsEmployee { get; set; }

    public DbSmsEmployee SmsSalesRep { get; set; }

    public bool EnableOrderLocking { get; }

    public bool ApproveOrders { get; set; }

    public int FailedOrderDownloadStartDateCutoff { get; set; }

    public int OrderDownloadTryCount { get; set; }

    public DownloadOrderConfig(Dictionary<string, string> parameters, IPluginDatabaseService dbPluginService) : base(parameters)
    {
        OrdersEndpoint = ParamsHelper.GetParamString(parameters, nameof(OrdersEndpoint));
        DuplicateOrderStartDateCutOff = ParamsHelper.GetParamInt(parameters, nameof(DuplicateOrderStartDateCutOff));
        DuplicateOrderEndDateCutOff = ParamsHelper.GetParamInt(parameters, nameof(DuplicateOrderEndDateCutOff));
        OrdersQueryString = ParamsHelper.GetOptionalParamString(parameters, nameof(OrdersQueryString), string.Empty);

        // Categories is a JSON object of name-to-integer pairs, such as {"Bakery":2}. When it is
        // absent, the fresh empty dictionary passed here is returned.
        Categories = ParamsHelper.GetOptionalParamDictionary(parameters, nameof(Categories), new());

        OrderDownloadStartDateCutoff = ParamsHelper.GetParamInt(parameters, nameof(OrderDownloadStartDateCutoff));
        OrderDownloadEndDateCutoff = ParamsHelper.GetParamInt(parameters, nameof(OrderDownloadEndDateCutoff));
        // Absent flags use their defaults, false here and true for ApproveOrders, but a present
        // value outside the accepted yes/no tokens throws.
        EnableOrderLocking = ParamsHelper.GetParamBool(parameters, nameof(EnableOrderLocking), false);

        ApproveOrders = ParamsHelper.GetParamBool(parameters, nameof(ApproveOrders), true);
        FailedOrderDownloadStartDateCutoff = ParamsHelper.GetParamInt(parameters, nameof(FailedOrderDownloadStartDateCutoff));
        // Unlike the required integers, a missing or unparsable try count quietly becomes 3.
        OrderDownloadTryCount = ParamsHelper.GetOptionalParamInt(parameters, nameof(OrderDownloadTryCount), 3);

        using var conn = new SqlConnection(dbPluginService.SmsConnectionString);
        conn.Open();

        // The employee is read from the key "EmployeeCode" and the sales rep below from
        // "SalesRepCode", rather than from the property names.
        var smsEmployee = ParamsHelper.GetParamInt(parameters, "EmployeeCode");
        SmsEmployee = DbSmsEmployee.LoadByCode(smsEmployee, conn);

        if (SmsEmployee == null)
        {
            throw new System.ApplicationException($"Employee code {smsEmployee} was not found in the SMS database");
        }

        var salesRepEmployee = ParamsHelper.GetParamInt(parameters, "SalesRepCode");
        SmsSalesRep = DbSmsEmployee.LoadByCode(salesRepEmployee, conn);

        if (SmsSalesRep == null)
        {
            throw new System.ApplicationException($"Sales rep code {salesRepEmployee} was not found in the SMS database");
        }
    }
}
