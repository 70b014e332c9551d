using System.ComponentModel;

namespace Valtatia.PcsServicePlugins.OpenText.Database.SMS
{
    public partial class DbSmsOrders
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
