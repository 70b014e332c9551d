/*
 * How null values are shown; AS_ZERO and Zero are aliases of Zeros, connect is an alias of
 * Connected, and none is an alias of None.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum ShowNulls
    {
        Gaps,
        Zeros,
        Connected,
        False,
        None,
        Show,
        True,
        _auto,
        AS_ZERO = Zeros,
        Zero = Zeros,
        connect = Connected,
        none = None
    }
}
