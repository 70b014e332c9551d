using System.Drawing.Printing;	

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Provides a factory for creating the print controller to use when printing the document.
	/// </summary>
	public interface IPrintControllerFactory	
	{	
		/// <summary>
		/// Create the print controller to use when printing the document.
		/// </summary>
		/// <returns> An instance of a class derived from the PrintController class that will be used to print
		/// the document.
		/// </returns>
		PrintController CreatesPrintController();
	}
}
