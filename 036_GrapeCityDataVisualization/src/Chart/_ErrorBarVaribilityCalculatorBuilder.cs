/*
 * Builds the variability calculator an error-bar overlay uses, choosing the calculator type from
 * the definition option's error type. The option's single value is passed to the built-in
 * calculators under a different meaning each: a scale for standard deviation, a percent, or a
 * fixed offset. The custom type receives the whole option.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public class _ErrorBarVaribilityCalculatorBuilder
  {
    private readonly IErrorBarOverlayDefinition _definition1;

    protected IErrorBarOverlayDefinition _definition()
    {
      return _definition1;
    }

    public _ErrorBarVaribilityCalculatorBuilder(IErrorBarOverlayDefinition definition)
    {
      _definition1 = definition;
    }

    /// <summary>
    /// The option is read at each call, so later changes to the definition's option show up in the
    /// next build. An error type outside the five cases returns null.
    /// </summary>
    public IVariabilityCalculator build()
    {
      var option = _definition1._option;

      switch (option.errorType)
      {
        case ErrorBarErrorType.StandardError:
          return _StandardError(option);
        case ErrorBarErrorType.StandardDeviation:
          return _StandardDeviation(option);
        case ErrorBarErrorType.Percentage:
          return _Percent(option);
        case ErrorBarErrorType.Fixed:
          return _FixedValue(option);
        case ErrorBarErrorType.Custom:
          return _Custom(option);
      }

      return null;
    }

    /// <summary>
    /// Standard error takes no parameter from the option, so option.value is ignored here.
    /// </summary>
    private StandardError _StandardError(IErrorBarOption option)
    {
      return new StandardError();
    }

    private StandardDeviation _StandardDeviation(IErrorBarOption option)
    {
      return new StandardDeviation
      {
        scale = option.value
      };
    }

    private PercentageVariability _Percent(IErrorBarOption option)
    {
      return new PercentageVariability
      {
        percent = option.value
      };
    }

    private FixedVariability _FixedValue(IErrorBarOption option)
    {
      return new FixedVariability
      {
        offset = option.value
      };
    }

    /// <summary>
    /// Unlike the others, the custom calculator keeps the whole option rather than one value.
    /// </summary>
    private _CustomErrorBarVariabilityCalculator _Custom(IErrorBarOption option)
    {
      return new _CustomErrorBarVariabilityCalculator(option);
    }
  }
}
