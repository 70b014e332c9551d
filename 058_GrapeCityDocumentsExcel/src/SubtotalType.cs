namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// The subtotal functions of a pivot field (bit flags, combined).
  /// </summary>
  [System.Flags]
  public enum SubtotalType
  {
    None = 0,
    Automatic = 1,
    Sum = 2,
    Count = 4,
    Average = 8,
    Max = 16,
    Min = 32,
    Product = 64,
    CountNums = 128,
    StdDev = 256,
    StdDevP = 512,
    Var = 1024,
    VarP = 2048,
  }
}
