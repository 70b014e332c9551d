using global::System.Collections.Generic;
using global::System.Data;
using global::System.Data.SqlClient;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsOrder : global::System.ComponentModel.INotifyPropertyChanged
    {
    }
} // Valtatia.SMSOrders
