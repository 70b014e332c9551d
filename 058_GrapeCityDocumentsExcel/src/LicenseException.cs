/*
 * Thrown when a license key is empty or lacks its separator.
 */
using System;
namespace GrapeCity.Documents.Excel
{
  internal class LicenseException : Exception
  {
    public LicenseException(string message) : base(message)
    {
    }
  }
}
