using System.ComponentModel;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    public partial class DbSmsOrders
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
