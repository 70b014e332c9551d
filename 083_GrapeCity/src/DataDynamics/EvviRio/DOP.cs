using System;

namespace DataDynamics.EvviRio
{
   // DOP - can store one copy of Document Property
   internal class DOP : ICloneable
   {
      /// <summary>
      /// Measures are in twips; 720 is half an inch.
      /// </summary>
      public int defaultTabWidth = 720;
      public int dxPage = 12240;  //Page width: default 8.5"*1440twips/inch = 12240 twips
      public int dyPage = 15480;  //Page height in twips
      public int dxLeft;
      public int dxRight;
      public int dyBottom;
      public int dyTop;
      public int pgnStart;
      public bool bShowHiddenText;
      public bool bWidowCtrl;

         #region ICloneable Members

         public object Clone()
         {
            return this.MemberwiseClone();
         }

         #endregion
   }
}
