using System.Windows.Forms;

namespace GrapeCity.Win.Views
{
#pragma warning disable CS1591
	///<summary>
	///The enumeration defines ME point mode.
	///</summary>
	internal enum CtrlKeyEffect
	{
		None,
		ToReserve,
		ToDelete,
	}
#pragma warning restore
}
