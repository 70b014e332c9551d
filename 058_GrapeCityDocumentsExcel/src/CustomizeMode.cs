/*
 * Three customize modes; Default is 0 and None is 1, so default(CustomizeMode) is Default.
 */
namespace GrapeCity.Documents.Excel
{
  internal enum CustomizeMode
  {
    Default,
    None = 1,
    Custom = 2,
  }
}
