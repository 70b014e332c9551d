/*
 * Holds a MarkerSymbol value, two switches and a priority byte. DeepClone is a single member-wise
 * copy with no extra cloning step.
 */
using GrapeCity.Documents.Excel.AutoIo.Chart;
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ShapeLocks 
{
	private MarkerSymbol locks;

	private bool hidden;

	private byte priority;

	private bool selectable;

	public ShapeLocks DeepClone()
	{
		return (ShapeLocks)MemberwiseClone();
	}

	public MarkerSymbol Locks
	{
		get
		{
			return locks;
		}
		set
		{
			locks = value;
		}
	}

	public bool Hidden
	{
		get
		{
			return hidden;
		}
		set
		{
			hidden = value;
		}
	}

	/// <summary>
	/// Stored as a byte, so Priority ranges from 0 to 255, and a wider integer needs an explicit
	/// cast before assignment.
	/// </summary>
	public byte Priority
	{
		get
		{
			return priority;
		}
		set
		{
			priority = value;
		}
	}

	public bool Selectable
	{
		get
		{
			return selectable;
		}
		set
		{
			selectable = value;
		}
	}
}
}
