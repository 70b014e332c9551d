/*
 * True is -1 and CTrue is 1, two distinct values that an equality check does not treat as the
 * same.
 */
namespace GrapeCity.Documents.Excel
{
  internal enum TriStateValue
  {
    TriStateToggle = -3,
    TriStateMixed = -2,
    True = -1,
    False = 0,
    CTrue = 1,
  }
}
