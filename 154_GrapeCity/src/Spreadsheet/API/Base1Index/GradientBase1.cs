/*
 * Wraps a gradient so that its color-stop collection is read with one-based indexes. The rectangle
 * edges and Degree pass through as plain doubles with no conversion.
 */
namespace GrapeCity.Spreadsheet.API.Base1Index;

internal sealed class GradientBase1 : IGradient
{
    /// <summary>
    /// The wrapped gradient; every property reads or writes it directly, with no copy or caching in
    /// this class.
    /// </summary>
    private IGradient _gradient;

    public GradientBase1(IGradient gradient)
    {
        _gradient = gradient;
    }

    public IColorStops ColorStops
    {
        get
        {
            // Builds a new ColorStopsBase1 on every read, so no indexing state is kept between
            // reads.
            return new ColorStopsBase1(_gradient.ColorStops);
        }
    }

    public double RectangleLeft
    {
        get
        {
            return _gradient.RectangleLeft;
        }

        set
        {
            _gradient.RectangleLeft = value;
        }
    }

    public double RectangleRight
    {
        get
        {
            return _gradient.RectangleRight;
        }

        set
        {
            _gradient.RectangleRight = value;
        }
    }

    public double RectangleTop
    {
        get
        {
            return _gradient.RectangleTop;
        }

        set
        {
            _gradient.RectangleTop = value;
        }
    }

    public double RectangleBottom
    {
        get
        {
            return _gradient.RectangleBottom;
        }

        set
        {
            _gradient.RectangleBottom = value;
        }
    }

    public double Degree
    {
        get
        {
            return _gradient.Degree;
        }

        set
        {
            _gradient.Degree = value;
        }
    }
}
