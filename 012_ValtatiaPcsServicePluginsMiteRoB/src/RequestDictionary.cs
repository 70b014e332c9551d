/*
 * Dictionary keyed by DbSmsOrders.DbSmsOrdersWrapper that always compares keys with
 * DbSmsOrdersWrapperComparer.
 */
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    public class RequestDictionary<TValue> : Dictionary<DbSmsOrders.DbSmsOrdersWrapper, TValue>
    {
        public RequestDictionary() : base(new DbSmsOrders.DbSmsOrdersWrapperComparer())
        {
        }
    }
}
