/*
 * A details-view list view with full-row selection that, as soon as it is constructed, asks
 * Windows to hide its keyboard focus rectangles.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
	internal class ListViewWithoutFocusCues : System.Windows.Forms.ListView
	{
		#region Private Constants
		/// <summary>
		/// The WM_CHANGEUISTATE message
		/// </summary>
		private const int WM_CHANGEUISTATE = 0x0127;
		/// <summary>
		/// The UIS_SET action
		/// </summary>
		private const int UIS_SET = 1;
		/// <summary>
		/// The UISF_HIDEFOCUS state
		/// </summary>
		private const int UISF_HIDEFOCUS = 0x1;
		#endregion Private Constants

		#region Creator
		/// <summary>
		/// Creates the <see cref="ListViewWithoutFocusCues" />
		/// </summary>
		public ListViewWithoutFocusCues()
		{
			this.View = System.Windows.Forms.View.Details;
			this.FullRowSelect = true;
			// Reading Handle forces the window to be created inside the constructor.
			// WM_CHANGEUISTATE with UIS_SET and UISF_HIDEFOCUS then turns on the hide-focus state.
			NativeMethods.SendMessage(this.Handle, WM_CHANGEUISTATE, MakeLong(UIS_SET, UISF_HIDEFOCUS), IntPtr.Zero);
		}
		#endregion Creator

		#region Private Methods
		/// <summary>
		/// Packs the masked wLow into the low bits and the masked wHigh into the high bits. For
		/// example, MakeLong(1, 1) gives 1 | 65536 = 65537.
		/// </summary>
		private IntPtr MakeLong(int wLow, int wHigh)
		{
			short lowWord = IntLoWord(wLow);
			short highWord = IntLoWord(wHigh);
			int product = 65536 * highWord;
			return (IntPtr)(lowWord | product);
		}

		private short IntLoWord(int word)
		{
			return (short)(word & 32767);
		}
		#endregion Private Methods
	}
}
