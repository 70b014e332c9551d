/*
 * Numeric cell holding a double whose Value text does not depend on the current culture.
 */
namespace GrapeCity.SpreadBuilder.Cells
{
   internal class CellNumber : CellBase
   {
      private double m_value;

      public CellNumber(BiffRow parent, int iColumn, int iXFIndex)
         : base(parent, iColumn, iXFIndex)
      {
      }

      /// <summary>
      /// Gets the number value as invariant text
      /// </summary>
      public override string Value
      {
         // Invariant culture keeps the dot separator, so 1.5 becomes "1.5" even where the current
         // culture would write "1,5".
         get { return m_value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
      }

      public override CellTypes CellType
      {
         get { return CellTypes.Number; }
      }

      public override CellValueTypes CellValueType
      {
         get { return CellValueTypes.Number; }
      }

      public double ValueNumber
      {
         get { return m_value; }
         set { m_value = value; }
      }
   }
}
