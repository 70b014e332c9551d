using System.ComponentModel;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbPcsProduct
    {
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { PropertyChangedEvent += value; }
            remove { PropertyChangedEvent -= value; }
        }
    }
}
