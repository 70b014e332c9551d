/*
 * Declares a delegate for cell change events, a cloneable view of a cell formula with its row and
 * column, and a contract that updates cell references and holds an external sheet entry.
 */
using System;
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page  .Internal 
{
	internal delegate void CellEventHandler(object sender, ChangeEventArgs e);
}
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page  .Internal 
{
    internal interface ICellFormulaInfo : System.ICloneable
    {
        CellFormula Formula { get; }
        ushort Row { get; }
        ushort Column { get; }
    }
}
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page .Internal 
{
	internal interface IExternalReferenceUpdater
	{
		void Update(CellAddress2 cellReference, GrapeCity.SharpCells.ShiftDirection shift, bool grow, ExternalSheetEntry updated);
		ExternalSheetEntry ExternalSheet{ get; set; }
	}
}
