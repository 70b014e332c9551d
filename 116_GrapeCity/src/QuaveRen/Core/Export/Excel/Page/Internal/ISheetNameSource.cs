/*
 * Supplies the sheet names as an array and raises SheetNameChanged and NameNameChanged, both
 * carrying NameChangedEventArgs.
 */
using GrapeCity.SharpCells.Implementation;
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal 
{
	internal interface ISheetNameSource
	{
		string[] SheetNames { get; }
		event System.EventHandler<NameChangedEventArgs> SheetNameChanged;
		event System.EventHandler<NameChangedEventArgs> NameNameChanged;
	}
}
