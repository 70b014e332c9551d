/*
 * Internal one-method contract that returns a boolean match against another object.
 */
namespace GrapeCity.QuaveRen.Chart
{
  internal interface IComparableByProperties
  {
    bool MatchesProperties(object other);
  }
}
