/*
 * Presents a single shape as a one-item shape range; grouping is not supported and throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class ShapeRange : IShapeRange
  {
    private readonly IShape shape;

    public ShapeRange(IShape shape)
    {
      this.shape = shape;
    }

    public IShape this[string index]
    {
      get
      {
        // The name must match the shape's Name exactly, by ordinal string comparison; any other
        // name returns null rather than throwing.
        if (index != shape.Name)
        {
          return null;
        }
        return shape;
      }
    }

    public IShape this[int index]
    {
      get
      {
        // Only index 0 is valid; every other index throws IndexOutOfRangeException.
        if (index != 0)
        {
          throw new IndexOutOfRangeException("index");
        }

        return shape;
      }
    }

    public int Count => 1;

    public IEnumerator<IShape> GetEnumerator()
    {
      yield return shape;
    }

    public IShape Group()
    {
      throw new NotSupportedException("Feature 'Forms.GroupObject' is not supported in this version.");
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
