/*
 * Base for wrappers that a link or outline can trigger, with factories that turn a raw PDF object
 * into a destination or action wrapper.
 */
using System.ComponentModel;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf
{
	[EditorBrowsable]
	public abstract class DocAction :  PdfWrapperBase
	{
		/// <summary>
		/// Destinations are tried first; a dictionary is treated as an action only when that
		/// attempt gives null.
		/// </summary>
		internal static DocAction FromPdfObject(
			EldeRaDocument doc, IPdfObject pd)
		{
			DestinationBase d = DestinationBase.FromPdfObject(doc, pd);
			if (d != null)
				return d;

			IPdfDict action = pd as IPdfDict;
			if (action != null)
				return ActionBase.FromDictionary(doc, action);
			return null;
		}

		/// <summary>
		/// An array is read as an explicit destination, and a dictionary with a D array is wrapped
		/// as a go-to action. Anything else gives null.
		/// </summary>
		internal static IDestination GetDestination(EldeRaDocument doc, IPdfObject pd)
		{
			IPdfArray arr = pd as IPdfArray;
			if (arr != null)
				return Destination.FromPdfArray(doc, arr);
			var pdct = pd as IPdfDict;
			if(pdct!=null && pdct.TryGet(PdfName.Std.D, out arr, true))
				return new ActionGoTo(pdct);

			return null;
		}
	}
}
