/*
 * Extends the rect with free-form attributes set through a string indexer, which are emitted after
 * every standard rect attribute.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed class StyledRect : Rect
{
    /// <summary>
    /// Created by the first indexer write, so a rect with no extra attributes keeps this null and
    /// adds nothing.
    /// </summary>
    private IDictionary<string, string> _atts;

    public StyledRect(string id, Length x, Length y, Length w, Length h) : base(id, x, y, w, h)
    {
    }

    protected override IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            foreach (var a in base.Attributes)
                yield return a;
            if (_atts != null)
                foreach (var a in _atts)
                    yield return a;
        }
    }
    /// <summary>
    /// Reading a name that was never set returns null, and writing a name that already exists
    /// replaces its value.
    /// </summary>
    public string this[string attname]
    {
        get
        {
            if (_atts != null)
            {
                if (_atts.TryGetValue(attname, out var retval))
                    return retval;
            }
            return null;
        }
        set
        {
            if (_atts == null)
                _atts = new Dictionary<string, string>();
            _atts[attname] = value;
        }
    }

}
