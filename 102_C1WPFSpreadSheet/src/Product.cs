/*
 * Holds a license check whose body is empty, so calling it does nothing.
 */
namespace C1.WPF.SpreadSheet
{
    using System.Windows.Forms;
    using System.Drawing.Imaging;

    internal class Product
	{
		internal static void CheckLicense()
		{
		}
	}
}
