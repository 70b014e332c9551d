/*
 * A data validation subclass whose GetDataValidator returns the underlying validator array field
 * itself rather than a copy. Its clone and create overrides just return the base class results.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;

namespace GrapeCity.Spreadsheet.Win
{
  internal class SpreadDataValidation : DataValidation
  {
    internal DataValidator[] GetDataValidator()
    {
            return _items;
    }

    internal override DataValidation CloneInstance(
      ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult> targetConditionalObject,
      FormulaEngine originEngine,
      FormulaEngine targetEngine)
    {
      return base.CloneInstance(targetConditionalObject, originEngine, targetEngine);
    }

    internal override DataValidation CreateInstance()
    {
      return base.CreateInstance();
    }
  }
}
