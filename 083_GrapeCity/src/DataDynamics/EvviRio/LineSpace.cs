using System;

namespace DataDynamics.EvviRio
{
   //
   // Line Space (dyaLine, fMultLinespace) | Line Spacing
   // N != 0, fMult = 1 | Line height at least or at exactly dyaLine*1.2
   // N > 0, fMult = 0 | Line height at least dyaLine twips
   // N < 0, fMult = 0 | Line height exactly -dyaLine twips
   // N = 0, fMult = 0 | Automatically determine the line height and ignore dyaLine
   // N = 0, fMult = 1 | Single spacing

   internal sealed class LineSpace
   {
      public int dyaLine;
      public bool fMultLinespace;

      /// <summary>
      /// 240 twips is one single line, so a factor of 1.5 gives dyaLine 360.
      /// </summary>
      public void SetMulti(float factor)
      {
         dyaLine = (int) (factor * 240);
         fMultLinespace = true;
      }

      public void SetExactly(int amount)
      {
         // A negative dyaLine marks an exact height.
         dyaLine = -amount;
         fMultLinespace = false;
      }

      public void SetAtLeast(int amount)
      {
         dyaLine = amount;
         fMultLinespace = false;
      }
   }
}
