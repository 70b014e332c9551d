/*
 * A hit-testable view model that also supplies a list of trackers.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
  public interface IShowTrackerViewModel : IShowViewModel
  {
    List<ITracker> _tracker();
  }
}
