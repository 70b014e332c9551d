/*
 * Presents a SectionReport's Parameters as a non-generic IList, so list-editing designer code can
 * change report parameters. Reads go straight to the report's collection. Each mutating call is
 * wrapped in OnComponentChanging and OnComponentChanged for the report's Parameters property, so
 * change-service listeners see the edit.
 */
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.SectionReportModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
    internal class ParameterCollection : IList
    {
        public ParameterCollection(SectionReport rpt)
        {
            _rpt = rpt;
        }

        readonly SectionReport _rpt;
        PropertyDescriptor _pdParameters;
        IComponentChangeService _componentChangeService;

        /// <summary>
        /// Resolved lazily on first use, with the Parameters property descriptor cached at the same
        /// time. The report must already be sited by then, since comp.Site is dereferenced
        /// directly.
        /// </summary>
        internal IComponentChangeService ComponentChangeService
        {
            get
            {
                if (_componentChangeService == null)
                {
                    _pdParameters = TypeDescriptor.GetProperties(_rpt)["Parameters"];
                    IComponent comp = _rpt;
                    _componentChangeService = comp.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                }
                return _componentChangeService;
            }
        }

        public void Remove(Parameter parameter)
        {
            // Reading ComponentChangeService first also fills _pdParameters, which both
            // notifications pass. With no service, both notifications are skipped but the removal
            // still happens.
            var changeService = ComponentChangeService;
            if (changeService != null)
                changeService.OnComponentChanging(_rpt, _pdParameters);
            _rpt.Parameters.Remove(parameter);
            if (changeService != null)
                changeService.OnComponentChanged(_rpt, _pdParameters, null, null);
        }

        public bool IsSynchronized => false;

        public int Count => _rpt.Parameters.Count;

        public void CopyTo(System.Array array, int index)
        {
            ((ICollection)_rpt.Parameters)?.CopyTo(array, index);
        }

        public object SyncRoot => null;

        public IEnumerator GetEnumerator()
        {
            return _rpt.Parameters.GetEnumerator();
        }

        public bool IsReadOnly => false;

        public object this[int index]
        {
            get => _rpt.Parameters[index];
            set { }
        }

        public void RemoveAt(int index)
        {
            var changeService = ComponentChangeService;
            if (changeService != null)
                changeService.OnComponentChanging(_rpt, _pdParameters);
            _rpt.Parameters.RemoveAt(index);
            if (changeService != null)
                changeService.OnComponentChanged(_rpt, _pdParameters, null, null);
        }

        public void Insert(int index, object value)
        {
            var changeService = ComponentChangeService;
            if (changeService != null)
                changeService.OnComponentChanging(_rpt, _pdParameters);
            // The as-cast passes any non-Parameter value on as null.
            _rpt.Parameters.Insert(index, value as Parameter);
            if (changeService != null)
                changeService.OnComponentChanged(_rpt, _pdParameters, null, null);
        }

        public void Remove(object value)
        {
            var changeService = ComponentChangeService;
            if (changeService != null)
                changeService.OnComponentChanging(_rpt, _pdParameters);
            // Same pattern as Remove(Parameter), but a value of any other type is passed to Remove
            // as null.
            _rpt.Parameters.Remove(value as Parameter);
            if (changeService != null)
                changeService.OnComponentChanged(_rpt, _pdParameters, null, null);
        }

        public bool Contains(object value)
        {
            return false;
        }

        public void Clear()
        {
            var changeService = ComponentChangeService;
            if (changeService != null)
                changeService.OnComponentChanging(_rpt, _pdParameters);
            // Raises a single pair of notifications for the whole clear rather than one pair per
            // parameter.
            _rpt.Parameters.Clear();
            if (changeService != null)
                changeService.OnComponentChanged(_rpt, _pdParameters, null, null);
        }

        public int IndexOf(object value)
        {
            // Uses the same as-cast, so a non-Parameter value is looked up as null.
            return _rpt.Parameters.IndexOf(value as Parameter);
        }

        public int Add(object value)
        {
            var changeService = ComponentChangeService;
            if (changeService != null)
                changeService.OnComponentChanging(_rpt, _pdParameters);
            // The underlying Add's index is captured before the Changed notification and returned
            // after it.
            int index = _rpt.Parameters.Add(value as Parameter);
            if (changeService != null)
                changeService.OnComponentChanged(_rpt, _pdParameters, null, null);
            return index;
        }

        public bool IsFixedSize => false;
    }
}
