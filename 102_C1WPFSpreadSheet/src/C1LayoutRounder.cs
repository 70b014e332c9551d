/*
 * Content presenter that rounds its measured size up to whole units, capped at the available size:
 * a measured 10.2 becomes 11, or 10.5 if only 10.5 is available.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.SpreadSheet
{
   public sealed class C1LayoutRounder : ContentPresenter
   {

      protected override Size MeasureOverride(Size constraint)
      {
         var result = base.MeasureOverride(constraint);
         result.Width = Math.Min(constraint.Width, Math.Ceiling(result.Width));
         result.Height = Math.Min(constraint.Height, Math.Ceiling(result.Height));
         return result;
      }
   }
}
