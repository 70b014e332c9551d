using System.ComponentModel;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    public partial class DbSmsOrdersDetails
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
