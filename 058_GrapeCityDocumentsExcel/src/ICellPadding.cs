/*
 * Read-only integer padding for the left, right, top and bottom sides.
 */
namespace GrapeCity.Documents.Excel
{
  public interface ICellPadding
  {
    int Left { get; }

    int Right { get;  }

    int Top { get; }

    int Bottom { get;  }
  }
}
