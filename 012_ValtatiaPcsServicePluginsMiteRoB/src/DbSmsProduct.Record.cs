using System.ComponentModel;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    public partial class DbSmsProduct
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
