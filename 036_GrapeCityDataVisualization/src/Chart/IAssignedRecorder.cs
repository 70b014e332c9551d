/*
 * Records values by property path, given as a list of strings; get returns a PropertyValueResult
 * for a path and set stores a value at one.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface */
    public interface IAssignedRecorder
    {
        PropertyValueResult get(List<string> path);
        void set(List<string> path, object value);
    }
}
