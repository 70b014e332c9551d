namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
  internal enum MapRuleDistributionType
  {
    Optimal,
    EqualInterval,
    EqualDistribution,
    Custom
  }
}
