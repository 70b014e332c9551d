using System.Drawing;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Collection of borders indexed by BordersIndex and counted, with shared color, tint and line
	/// style properties and a Clear action.
	/// </summary>
	public interface IBorders
	{
    Color Color{get;set;}

		int ColorIndex { get; set; }

    int Count { get; }

    IBorder this[BordersIndex index] { get; }

    ThemeColor ThemeColor { get; set; }

    double TintAndShade { get; set; }

    BorderLineStyle LineStyle { get; set; }

    void Clear();
  }
}
