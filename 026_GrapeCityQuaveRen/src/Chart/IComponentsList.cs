/*
 * Declares a one-method contract for emptying a components list.
 */
namespace GrapeCity.QuaveRen.Chart
{
  internal interface IComponentsList
  {
    void Clear();
  }
}
