/*
 * Wrap granularity, with Word at zero as the default, or Char.
 */
using System;

namespace GrapeCity.Win.Views.Drawing
{
    internal enum WrapPolicy
    {
        Word = 0,
        Char,
    }
}
