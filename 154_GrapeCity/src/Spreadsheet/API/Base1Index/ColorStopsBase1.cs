/*
 * Gives one-based access to a gradient's color stops; Add and Clear pass straight through.
 */
namespace GrapeCity.Spreadsheet.API.Base1Index;

internal sealed class ColorStopsBase1 : IColorStops
{
    private IColorStops _colorStops;

    public ColorStopsBase1(IColorStops colorStops)
    {
        _colorStops = colorStops;
    }

    /// <summary>
    /// Index n reads inner stop n - 1, so stops are numbered 1 to Count; the stop itself is
    /// returned unwrapped.
    /// </summary>
    public ColorStop this[int index]
    {
        get
        {
            return _colorStops[index - 1];
        }
    }

    public int Count
    {
        get
        {
            return _colorStops.Count;
        }
    }

    public ColorStop Add(double position)
    {
        return _colorStops.Add(position);
    }

    public void Clear()
    {
        _colorStops.Clear();
    }
}
