/*
 * Overlays values assigned by path on top of a model. set records into an AssignedRecorder and
 * never writes to the model, while get prefers recorded values and otherwise reads the model
 * through a path binding.
 */
using System;
using System.Linq;
namespace GrapeCity.DataVisualization.Chart
{
    public class ModelProxy : IModelProxy, IQueryInterface
    {
        private readonly IAssignedRecorder _assignedRecorder;
        private readonly IModel _model;
        public ModelProxy(IModel model)
        {
            this._assignedRecorder = new AssignedRecorder();
            this._model = model;
        }
        /// <summary>
        /// The path string is split into keys first, and an empty key list returns null. When
        /// onlyCheckProxy is true, an unrecorded path also returns null, so callers can test
        /// whether a value was assigned here.
        /// </summary>
        public PropertyValueResult get(string path, bool onlyCheckProxy = false)
        {
            var pathArray = _EscapedCharacterStringUtility.slicePathArray(path);
            if (pathArray.Count <= 0)
            {
                return null;
            }
            var result = _assignedRecorder.get(pathArray);
            if (result == null)
            {
                if (!onlyCheckProxy)
                {
                    var binding = new _AnyValueBinding(path);
                    result = new PropertyValueResult(binding._getValue(this._model));
                }
            }
            return result;
        }
        public void set(string path, object value)
        {
            var pathArray = _EscapedCharacterStringUtility.slicePathArray(path);
            if (pathArray.Count > 0)
            {
                this._assignedRecorder.set(pathArray, value);
            }
        }
        public IQueryInterface queryInterface(string name)
        {
            return null;
        }
    }
}
