using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Internal class for creating <see cref="IPrintControllerFactory">IPrintControllerFactory</see>
	/// </summary>
	[EditorBrowsable( EditorBrowsableState.Never )]
	public sealed class PrintControllerFactory : IPrintControllerFactory
	{
		/// <summary>
		/// custom <see cref="IPrintControllerFactory">IPrintControllerFactory</see>
		/// </summary>
		public static readonly IPrintControllerFactory Instance = new PrintControllerFactory();

		/// <summary>
		/// Runs once, when the static Instance is first created, on whichever thread touches the
		/// type first. A missing message loop is only traced and does not stop construction.
		/// </summary>
		private PrintControllerFactory()
		{
			if (!Application.MessageLoop)
			{
				Trace.TraceInformation( "Current thread has no message loop." );
			}
		}

		/// <summary>
		/// Creates the <see cref="PrintController">PrintController</see>
		/// </summary>
		public PrintController CreatesPrintController()
		{
			// Each call returns a new controller, so the single factory Instance can serve more
			// than one print job.
			return new ActiveReportPrintControllerWithStatusDialog();
		}
	}
}
