/*
 * Declares a callback for scale changes and a plain callback with no arguments. It also declares a
 * builder that makes an axis scale from an axis option and a major tick value model builder, with
 * an optional scale policy and change callback.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public delegate void AxisScaleChangeCallback(IAxisScale scale);

    public delegate void Callback();
    /** @interface
  */
    public interface IAxisScaleBuilder
    {
        /// <summary>
        /// Both trailing parameters default to null, so callers can omit them.
        /// </summary>
        IAxisScale build(GrapeCity.DataVisualization.Options.IAxisOption option, ITickValueModelBuilder majorTickValueModelBuilder, IAxisScalePolicy axisScalePolicy = null, AxisScaleChangeCallback dataTicksChangeCallBack = null);
    }
}
