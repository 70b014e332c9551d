/*
 * Abstract base for style parts that gives every member a default doing nothing or returning
 * false, so a subclass overrides only what it supports; Clone is the only member a subclass must
 * implement. Intersects and Subsumes both route to the virtual Compare, passing merge as false and
 * true.
 */
using System;

namespace GrapeCity.Documents.Excel
{
  abstract class StyleBase : ICollectionList<StyleBase>, IEquatable<StyleBase>, ICopyable<StyleBase>
  {
    public bool IsSet;

    public abstract StyleBase Clone();

    public virtual bool IsEmpty
    {
      get { return false; }
    }

    public virtual void ClearFeatures()
    {
    }

    public virtual void SetAllFeatures()
    {
    }

    public virtual bool HasAllFeatures()
    {
      return false;
    }

    public virtual void Merge(StyleBase other, bool merge = true)
    {
    }

    public bool Intersects(StyleBase other)
    {
      return Compare(other, false);
    }

    public bool Subsumes(StyleBase other)
    {
      return Compare(other, true);
    }

    /// <summary>
    /// Returns false in the base, so neither Intersects nor Subsumes reports a change unless a
    /// subclass overrides this.
    /// </summary>
    public virtual bool Compare(StyleBase other, bool merge)
    {
      return false;
    }


    public virtual void ApplyDefaults()
    {
    }

    public virtual void ResetDefaults()
    {
    }

    public virtual bool Equals(StyleBase other)
    {
      return false;
    }

    public virtual bool Equals(StyleBase other, bool compareMask)
    {
      return false;
    }
  }
}
