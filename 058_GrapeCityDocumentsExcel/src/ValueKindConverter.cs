/*
 * Converts argument flags to value kind flags by a plain numeric cast and tests whether a flag set
 * holds only basic kinds.
 */
namespace GrapeCity.Documents.Excel {
  internal static class ValueKindConverter{ 
    public static ValueKindFlags ToValueKind(ArgumentValueFlags a){ 
      return (ValueKindFlags)a; 
    }
  }

  internal static class ValueKindExtensions{ 

    public static bool IsBasicValueKind(this ValueKindFlags a){
      ValueKindFlags expectedEx = ValueKindFlags.Number|ValueKindFlags.Text|ValueKindFlags.Logical|ValueKindFlags.Error|ValueKindFlags.CellReference;
      return ((((a & expectedEx) != 0) && ((a & ~expectedEx) == 0)));
    }
  }
}
