/*
 * Read-only data for a cascade sparkline: point values, labels, nullable bounds, colors for
 * positive, negative and total items, item types, and orientation.
 */
using System;

namespace GrapeCity.Documents.Excel
{
  public interface ICascadeSparkLine
  {
    double[] Points { get; }

    double PointIndex { get; }

    string[] Labels { get;  }

    Double? Minimum { get;  }

    Double? Maximum { get;  }

    string ColorPositive { get; }

    string ColorNegative { get;  }

    bool Vertical { get; }

    string[] ItemTypes { get;  }

    string ColorTotal { get; }
  }
}
