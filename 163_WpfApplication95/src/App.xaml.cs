using System.Windows;

namespace WpfApplication95
{
    public partial class App : Application
    {
    }
}
