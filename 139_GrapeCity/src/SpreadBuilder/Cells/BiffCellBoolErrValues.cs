using GrapeCity.SpreadBuilder.Style;
using NPOI.HSSF.Record;

namespace GrapeCity.SpreadBuilder.Cells
{
	/// <summary>Error values for a BIFF cell.</summary>
	public enum BiffCellBoolErrValues : byte
	{
		/// <summary>Null value in BIFF.</summary>
		Null = 0x00,
		/// <summary>False value in BIFF.</summary>
		False = 0x02,
		/// <summary>True value in BIFF.</summary>
		True = 0x04,
		/// <summary>Div0 error value in BIFF.</summary>
		Div0 = 0x07,
		/// <summary>Value error in BIFF.</summary>
		Value = 0x0F,
		/// <summary>Ref error in BIFF.</summary>
		Ref = 0x17,
		/// <summary>Name error in BIFF.</summary>
		Name = 0x1D,
		/// <summary>Num error in BIFF.</summary>
		Num = 0x24,
		/// <summary>NA error in BIFF.</summary>
		NA = 0x2A,
	}
}
