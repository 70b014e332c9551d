using System;

#nullable disable
namespace GrapeCity.Spreadsheet.Data
{
  /// <summary>
  /// Indicates that a property of a data source can use cell binding.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
  public sealed class FormulaBindablePropertyAttribute : Attribute
  {
  }
}
