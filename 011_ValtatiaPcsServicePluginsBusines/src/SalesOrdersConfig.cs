/*
 * Collects the sales order task settings and resolves two employee records from the SMS database
 * during construction. Endpoint and query-string parameters are read first. A connection is then
 * opened with the plugin service's SMS connection string and shared by both employee lookups, and
 * it is disposed when the constructor exits, whether it returns or throws. A missing required
 * parameter or an unknown employee code aborts construction with ApplicationException, so a
 * created instance always holds non-null SmsEmployee and SmsSalesRep.
 */
using System;
using Valtatia.EmailTemplate;
using Valtatia.SMSOrders;
using System.Data.SqlClient;
using PlantControlSystem.Service.DataContracts;
using Valtatia.InterfaceConverterFactory;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

public class SalesOrdersConfig : TaskConfigBase
{
    private string _SalesOrdersEndPoint;

    public string SalesOrdersEndPoint
    {
        get => _SalesOrdersEndPoint;
        set => _SalesOrdersEndPoint = value;
    }

    private string _SalesOrdersQueryString;

    public string SalesOrdersQueryString
    {
        get => _SalesOrdersQueryString;
        set => _SalesOrdersQueryString = value;
    }

    private string _SalesOrderLinesEndPoint;

    public string SalesOrderLinesEndPoint
    {
        get => _SalesOrderLinesEndPoint;
        set => _SalesOrderLinesEndPoint = value;
    }

    private string _SalesOrderLinesQueryString;

    public string SalesOrderLinesQueryString
    {
        get => _SalesOrderLinesQueryString;
        set => _SalesOrderLinesQueryString = value;
    }

    private int _DuplicateSalesOrdersCutOffInDays;

    public int DuplicateSalesOrdersCutOffInDays
    {
        get => _DuplicateSalesOrdersCutOffInDays;
        set => _DuplicateSalesOrdersCutOffInDays = value;
    }

    private int _DuplicateSalesOrdersCutOffEndInDays;

    public int DuplicateSalesOrdersCutOffEndInDays
    {
        get => _DuplicateSalesOrdersCutOffEndInDays;
        set => _DuplicateSalesOrdersCutOffEndInDays = value;
    }

    private DbSmsEmployee _SmsEmployee;

    public DbSmsEmployee SmsEmployee
    {
        get => _SmsEmployee;
        set => _SmsEmployee = value;
    }

    private DbSmsEmployee _SmsSalesRep;

    public DbSmsEmployee SmsSalesRep
    {
        get => _SmsSalesRep;
        set => _SmsSalesRep = value;
    }

    public SalesOrdersConfig(System.Collections.Generic.Dictionary<string, string?> parameters,
        IPluginDatabaseService dbPluginService)
        : base(parameters)
    {
        SalesOrdersEndPoint = ParamsHelper.GetParamString(parameters, "SalesOrdersEndPoint");
        SalesOrdersQueryString = ParamsHelper.GetOptionalParamString(parameters, "SalesOrdersQueryString",
            string.Empty);

        SalesOrderLinesEndPoint = ParamsHelper.GetParamString(parameters, "SalesOrderLinesEndPoint");
        SalesOrderLinesQueryString = ParamsHelper.GetOptionalParamString(parameters, "SalesOrderLinesQueryString",
            string.Empty);

        DuplicateSalesOrdersCutOffInDays = ParamsHelper.GetParamInt(parameters, "DuplicateSalesOrdersCutOffInDays");
        // This one is optional: a missing or non-numeric value falls back to 5 days, whereas
        // DuplicateSalesOrdersCutOffInDays above is required and throws instead.
        DuplicateSalesOrdersCutOffEndInDays = ParamsHelper.GetOptionalParamInt(parameters, "DuplicateSalesOrdersCutOffEndInDays", 5);

        using SqlConnection connection = new SqlConnection(dbPluginService.SmsConnectionString);
        // The connection must be open before LoadByCode runs. It is opened before the codes are
        // parsed, so an invalid EmployeeCode still opens a connection, which is then disposed.
        connection.Open();

        //SMS employee record
        int active_code = ParamsHelper.GetParamInt(parameters, "EmployeeCode");
        // A null result is turned into an error that names the code; for example, code 42 gives
        // "Employee code 42 was not found in the SMS database".
        SmsEmployee = DbSmsEmployee.LoadByCode(active_code, connection, null);
        if (SmsEmployee == null)
        {
            throw new ApplicationException(string.Format("Employee code {0} was not found in the SMS database",
                active_code));
        }

        //SMS Sales Rep record
        active_code = ParamsHelper.GetParamInt(parameters, "SalesRepCode");
        // The same local variable and open connection are reused for the sales rep lookup, which
        // is checked the same way.
        SmsSalesRep = DbSmsEmployee.LoadByCode(active_code, connection, null);
        if (SmsSalesRep == null)
        {
            throw new ApplicationException(string.Format("Sales rep code {0} was not found in the SMS database",
                active_code));
        }
    }
}
