using System.Windows.Forms;

namespace GrapeCity.Win.PlusPak.Util.WindowHooking
{
	/// <summary>
	/// The delegate type used to handle Windows message.
	/// </summary>
	internal delegate void WindowHookDelegate(ref Message m);
}
