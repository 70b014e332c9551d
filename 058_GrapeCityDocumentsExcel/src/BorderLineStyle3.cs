/*
 * Border line styles numbered 0 to 14 in steps of one; None is 0 and is therefore the default
 * value.
 */
using System;

namespace GrapeCity.Documents.Excel
{
  internal enum BorderLineStyle3
  {
    None,
    GridLine = 1,
    Hair = 2,
    DashDotDot = 3,
    DashDot = 4,
    Dotted = 5,
    Dashed = 6,
    Thin = 7,
    MediumDashDotDot = 8,
    SlantDashDot = 9,
    MediumDashDot = 10,
    MediumDashed = 11,
    Medium = 12,
    Thick = 13,
    Double = 14,
  }
}
