/*
 * Holds a list of DbSmsCompany records behind a plain get/set property, and the list stays null
 * until assigned.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class CustomerResultWrapper
    {
        private List<DbSmsCompany> _Customers;

        public CustomerResultWrapper()
        {
        }

        public List<DbSmsCompany> Customers
        {
            get
            {
                return _Customers;
            }

            set
            {
                _Customers = value;
            }
        }
    }
}
