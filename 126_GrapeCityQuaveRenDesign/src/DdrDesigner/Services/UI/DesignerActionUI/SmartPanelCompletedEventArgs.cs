/*
 * Carries a SmartPanelResult as event data; the value is fixed when the args are built and is read
 * back through Result.
 */
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	/// <summary>
	/// Summary description for SmartPanelCompletedEventArgs.
	/// </summary>
	internal class SmartPanelCompletedEventArgs
	{
		/// <summary>
		/// Readonly, so the result cannot change after the args are handed out.
		/// </summary>
		private readonly SmartPanelResult _result;
		public SmartPanelCompletedEventArgs( SmartPanelResult result )
		{
			_result = result;
		}
		public SmartPanelResult Result
		{
			get{return _result;}
		}
	}
}
