using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

/// <summary>
/// Object which will contain the result of deserialising json
/// to allow AutoMapper to map it to the required DB class object
/// </summary>
public class SalesOrdersResultWrapper
{
	/// <summary>
	/// Left null until AutoMapper assigns it, so readers must allow for a null list.
	/// </summary>
	private List<DbSmsOrders> _SalesOrders;

public List<DbSmsOrders> SalesOrders
    {
        get { return _SalesOrders; }
        set { _SalesOrders = value; }
    }
}
