/*
 * Provides small value holders that render themselves as attribute strings: RgbColor writes
 * rgb(r,g,b), PointList and FloatList write space-separated numbers with up to two decimals in
 * invariant culture, and UrlReference writes url(href). Each has an implicit conversion to string,
 * so element classes can yield it directly as an attribute value. Each also has Clone, equality
 * operators and hash codes built from its stored contents.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;

internal struct RgbColor : ICloneable
{
    Color _col;

    public RgbColor(Color c)
    {
        _col = c;
    }

    public object Clone() 
    {
        return new RgbColor(_col);
    }

    /// <summary>
    /// Alpha is not written, so Color.FromArgb(128,255,0,0) renders as rgb(255,0,0).
    /// </summary>
    public override string ToString() 
    {
        StringBuilder sb = new StringBuilder();

        sb.Append("rgb(");
        sb.Append(_col.R.ToString());
        sb.Append(",");
        sb.Append(_col.G.ToString());
        sb.Append(",");
        sb.Append(_col.B.ToString());
        sb.Append(")");

        return sb.ToString();
    }

    public Color Color
    {
        get 
        {
            return _col;
        }
    }

    static public implicit operator RgbColor(Color c) 
    {
        return new RgbColor(c);
    }

    static public implicit operator string(RgbColor c)
    {
        return c.ToString();
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return false;
        return ((RgbColor)obj)._col == _col;
    }

    public static bool operator == (RgbColor x, RgbColor y)
    {
        if (((object)x) == null) 
        {
            return ((object)y) == null;
        }
        if (((object)y) == null) return false;

        // Compares packed ARGB values, so a color created by name matches one built from the same
        // channel values.
        return x._col.ToArgb() == y._col.ToArgb();
    }

    public static bool operator != (RgbColor x, RgbColor y)
    {
        if (((object)x) == null) 
        {
            return ((object)y) != null;
        }
        if (((object)y) == null) return true;

        return x._col.ToArgb() != y._col.ToArgb();
    }

    public override int GetHashCode()
    {
        // Uses the packed ARGB value, which is the same value the equality operators compare.
        return _col.ToArgb();
    }
}

internal sealed class PointList : ICloneable
{
    /// <summary>
    /// Points are kept in insertion order, and that order matters both to equality and to output.
    /// </summary>
    readonly List<PointF> _pts = new List<PointF>();
    static readonly CultureInfo InvariantCulture = CultureInfo.InvariantCulture;

    public PointList()
    {
    }

    public PointList(PointF[] pts)
    {
        // Copies the array's elements, so later changes to the array do not affect this list.
        _pts.AddRange(pts);
    }

    public object Clone() 
    {
        return new PointList(_pts.ToArray());
    }

    public override string ToString() 
    {
        StringBuilder sb = new StringBuilder();

        // Each point writes x then y, with all numbers separated by single spaces; the points (1,
        // 2.256) and (3, 4) give "1 2.26 3 4".
        bool first = true;
        foreach (PointF pt in _pts) 
        {
            if (!first) 
            {
                sb.Append(' ');
            }

            first = false;
            sb.Append(pt.X.ToString("0.##", InvariantCulture));
            sb.Append(' ');
            sb.Append(pt.Y.ToString("0.##", InvariantCulture));
        }

        return sb.ToString();
    }

    static public implicit operator PointList(PointF[] pts) 
    {
        return new PointList(pts);
    }

    static public implicit operator string(PointList pts)
    {
        return pts.ToString();
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return false;

        PointList pp = (PointList)obj;
        // Lists of different lengths differ; otherwise points are compared pairwise by index, so
        // the same points in another order are unequal.
        if (pp._pts.Count != _pts.Count) return false;

        for (int i = 0; i < _pts.Count; ++i)
        {
            if (pp._pts[i] != _pts[i]) return false;
        }

        return true;
    }

    public static bool operator == (PointList x, PointList y)
    {
        if (((object)x) == null) 
        {
            return ((object)y) == null;
        }
        if (((object)y) == null) return false;
        return x.Equals(y);
    }

    public static bool operator != (PointList x, PointList y)
    {
        if (((object)x) == null) 
        {
            return ((object)y) != null;
        }
        if (((object)y) == null) return true;
        return !x.Equals(y);
    }

    public override int GetHashCode()
    {
        // XOR of the point hashes ignores order and cancels pairs, so a list holding the same
        // point twice hashes to 0, as does an empty list.
        return _pts.Aggregate(0, (hash, p) => hash ^ p.GetHashCode());
    }
}

/// <summary>
/// An ordered list of floats, rendered like PointList but with one number per value; 0.5, 2 and
/// 1.256 give "0.5 2 1.26".
/// </summary>
internal sealed class FloatList : ICloneable
{
    readonly List<float> _pts = new List<float>();
    static readonly CultureInfo InvariantCulture = CultureInfo.InvariantCulture;

    public FloatList()
    {
    }

    public FloatList(float[] pts)
    {
        _pts.AddRange(pts);
    }

    public object Clone() 
    {
        return new FloatList(_pts.ToArray());
    }

    public override string ToString() 
    {
        StringBuilder sb = new StringBuilder();

        bool first = true;
        foreach (float f in _pts) 
        {
            if (!first) 
            {
                sb.Append(' ');
            }

            first = false;
            sb.Append(f.ToString("0.##", InvariantCulture));
        }

        return sb.ToString();
    }

    /// <summary>
    /// Number of stored values; an empty list has zero and renders as an empty string.
    /// </summary>
    public int Count
    {
        get 
        {
            return _pts.Count;
        }
    }

    static public implicit operator FloatList(float[] f) 
    {
        return new FloatList(f);
    }

    static public implicit operator string(FloatList l)
    {
        return l.ToString();
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return false;

        var lo = (FloatList)obj;
        if (lo._pts.Count != _pts.Count) return false;

        for (int i = 0; i < _pts.Count; ++i)
        {
            if (lo._pts[i] != _pts[i]) return false;
        }

        return true;
    }

    public static bool operator == (FloatList x, FloatList y)
    {
        if (((object)x) == null) 
        {
            return ((object)y) == null;
        }
        if (((object)y) == null) return false;

        return x.Equals(y);
    }

    public static bool operator != (FloatList x, FloatList y)
    {
        if (((object)x) == null) 
        {
            return ((object)y) != null;
        }
        if (((object)y) == null) return true;
        return !x.Equals(y);
    }

    public override int GetHashCode()
    {
        // Same XOR scheme as PointList: the hash ignores order, and an empty list hashes to 0.
        return _pts.Aggregate(0, (hash, p) => hash ^ p.GetHashCode());
    }
}

/// <summary>
/// Holds an href and renders it wrapped in url(...); a default instance has a null href.
/// </summary>
internal struct UrlReference : ICloneable
{
    readonly string _href;

    public UrlReference(string href)
    {
        _href = href;
    }

    /// <summary>
    /// Points at an element by its id: an element with id clip1 yields Href "#clip1" and the string
    /// url(#clip1). An element whose id is empty is rejected with an exception.
    /// </summary>
    public UrlReference(ITreeChild target)
    {
        _href = "#" + target.Id;
        if (target.Id == string.Empty) 
        {
            throw new Exception("Uri Reference cannot refer to an element with no id: " + target.ToString());
        }
    }

    public object Clone() 
    {
        return new UrlReference(_href);
    }

    static public implicit operator string(UrlReference r)
    {
        return r.ToString();
    }

    public override string ToString() 
    {
        return "url(" + _href + ")";
    }

    public string Href
    {
        get { return _href; }
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return false;
        return ((UrlReference)obj)._href == _href;
    }

    public static bool operator == (UrlReference x, UrlReference y)
    {
        if (((object)x) == null) 
        {
            return ((object)y) == null;
        }
        if (((object)y) == null) return false;

        // Equality is an ordinal comparison of the raw href text, so "#a" and "#A" differ.
        return x._href == y._href;
    }

    public static bool operator != (UrlReference x, UrlReference y)
    {
        if (((object)x) == null) 
        {
            return ((object)y) != null;
        }
        if (((object)y) == null) return true;
        return x._href != y._href;
    }

    public override int GetHashCode()
    {
        // The null check lets a default instance hash without throwing.
        return (_href ?? string.Empty).GetHashCode();
    }
}
