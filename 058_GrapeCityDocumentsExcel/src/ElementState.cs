/*
 * Element states valued 0, 1, 2 and 4: powers of two, but the enum has no Flags attribute.
 */
namespace GrapeCity.Documents.Excel
{
  internal enum ElementState
  {
    disabled,
    auto = 1,
    inactive = 2,
    active = 4,
  }
}
