/*
 * Holds an OLE command ID and its flags as two integer fields.
 */
namespace DataDynamics.QuaveRen.Interop {
	using System.Windows.Forms;

	internal sealed class tagOLECMD
	{
		public int cmdID;
		public int cmdf;
	}
}
