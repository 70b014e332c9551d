/*
 * Holds the outcome of opening a workbook: on success a workbook, Success and a worksheet
 * dimension; otherwise a reason, no workbook and a default dimension.
 */
namespace GrapeCity.Spreadsheet.IO.OpenXml;

public struct OpenResult
{
	/// <summary>
	/// Shared failure value built with Reason.General.
	/// </summary>
	public static readonly OpenResult Failed = new OpenResult(Reason.General);

	private Workbook _workbook;

	private Reason _reason;

	internal Reference _wsDimension;

	public Workbook Workbook
	{
		readonly get
		{
			return this._workbook;
		}
		private set
		{
			this._workbook = value;
		}
	}

	public Reason Reason
	{
		readonly get
		{
			return this._reason;
		}
		private set
		{
			this._reason = value;
		}
	}

	internal OpenResult(Workbook workbook, ref Reference wsDimension)
	{
		this.Workbook = workbook;
		this.Reason = Reason.Success;
		this._wsDimension = wsDimension;
	}

	internal OpenResult(Reason reason)
	{
		// Failure results have a null Workbook, so callers check Reason before using it.
		this.Workbook = null;
		this.Reason = reason;
		this._wsDimension = default(Reference);
	}
}
