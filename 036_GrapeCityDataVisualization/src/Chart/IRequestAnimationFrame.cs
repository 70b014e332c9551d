/*
 * Schedules callbacks, either on the next animation frame (optionally tied to a control) or after
 * a delay.
 */
namespace GrapeCity.DataVisualization.Chart
{
  public interface IRequestAnimationFrame
  {
    void requestAnimationFrame(IIFrameCallBack callBack, IControl control = null);

    void setTimeOut(double delay, ICallback callBack);
  }
}
