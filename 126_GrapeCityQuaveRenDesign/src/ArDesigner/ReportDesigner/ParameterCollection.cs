/*
 * Exposes a SectionReport's Parameters collection as a non-generic IList for designer code. Every
 * method that changes the collection brackets the change with OnComponentChanging and
 * OnComponentChanged on the report, naming its "Parameters" property. Designer features such as
 * undo and dirty tracking therefore see edits made through this wrapper. Reads and counts go
 * straight to the report's collection with no notification. The change service and the property
 * descriptor are looked up lazily, on first use, from the report's site.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.SectionReportModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.Immutable;
using GrapeCity.QuaveRen.Export.Rpx.Section;       
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using System.ComponentModel.Design.Serialization;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{      
    internal class ParameterCollection : IList
    {
        private readonly SectionReport _rpt;
        /// <summary>
        /// Filled only inside the ComponentChangeService getter, so it holds a value only after
        /// that getter has run. Each mutator reads the getter before passing this descriptor on.
        /// </summary>
        private PropertyDescriptor _pdParameters;
        private IComponentChangeService _componentChangeService;

        public ParameterCollection(SectionReport rpt)
        {
            _rpt = rpt;
        }

        internal IComponentChangeService ComponentChangeService
        {
            get
            {
                // A null service is not cached, so if the site offers none, the lookup and the
                // descriptor fetch run again on every access. The report must already be sited, or
                // dereferencing Site throws.
                if (_componentChangeService == null)
                {
                    _pdParameters = TypeDescriptor.GetProperties(_rpt)["Parameters"];
                    _componentChangeService = _rpt.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                }
                return _componentChangeService;
            }
        }

        public void Remove(Parameter parameter)
        {
            // Reading the property here also fills _pdParameters for the calls below. With no
            // service, the removal still happens, but no listener hears about it.
            IComponentChangeService componentChangeService = ComponentChangeService;
            if (componentChangeService != null)
            {
                componentChangeService.OnComponentChanging(_rpt, _pdParameters);
            }
            _rpt.Parameters.Remove(parameter);
            if (componentChangeService != null)
            {
                // Null old and new values tell listeners only that Parameters changed, not which
                // item changed.
                componentChangeService.OnComponentChanged(_rpt, _pdParameters, null, null);
            }
        }

        #region ICollection Members

        public bool IsSynchronized
        {
            get { return false; }
        }

        public int Count
        {
            get { return this._rpt.Parameters.Count; }
        }

        public void CopyTo(Array array, int index)
        {
            ICollection parameters = this._rpt.Parameters;
            // If the report has no parameters collection, nothing is copied and no exception is
            // raised.
            if (parameters == null) return;
            parameters.CopyTo(array, index);
        }

        public object SyncRoot
        {
            get { return null; }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return this._rpt.Parameters.GetEnumerator();
        }

        #endregion

        #region IList Members

        public bool IsReadOnly
        {
            get { return false; }
        }

        public object this[int index]
        {
            // Indexing reads the report's collection directly, so an out-of-range index fails
            // there.
            get { return _rpt.Parameters[index]; }
            set
            {
            }
        }

        public void RemoveAt(int index)
        {
            IComponentChangeService componentChangeService = ComponentChangeService;
            if (componentChangeService != null)
            {
                componentChangeService.OnComponentChanging(_rpt, _pdParameters);
            }
            // Same Changing, mutate, Changed order as Remove, so undo can record the state before
            // and after the edit.
            _rpt.Parameters.RemoveAt(index);
            if (componentChangeService != null)
            {
                componentChangeService.OnComponentChanged(_rpt, _pdParameters, null, null);
            }
        }

        public void Insert(int index, object value)
        {
            IComponentChangeService componentChangeService = ComponentChangeService;
            if (componentChangeService != null)
            {
                componentChangeService.OnComponentChanging(_rpt, _pdParameters);
            }
            // The 'as' cast turns any value that is not a Parameter into null before it reaches
            // the report's collection.
            _rpt.Parameters.Insert(index, value as Parameter);
            if (componentChangeService != null)
            {
                componentChangeService.OnComponentChanged(_rpt, _pdParameters, null, null);
            }
        }

        public void Remove(object value)
        {
            IComponentChangeService componentChangeService = ComponentChangeService;
            if (componentChangeService != null)
            {
                componentChangeService.OnComponentChanging(_rpt, _pdParameters);
            }
            _rpt.Parameters.Remove(value as Parameter);
            if (componentChangeService != null)
            {
                componentChangeService.OnComponentChanged(_rpt, _pdParameters, null, null);
            }
        }

        public bool Contains(object value)
        {
            return false;
        }

        public void Clear()
        {
            IComponentChangeService componentChangeService = ComponentChangeService;
            if (componentChangeService != null)
            {
                componentChangeService.OnComponentChanging(_rpt, _pdParameters);
            }
            _rpt.Parameters.Clear();
            if (componentChangeService != null)
            {
                componentChangeService.OnComponentChanged(_rpt, _pdParameters, null, null);
            }
        }

        public int IndexOf(object value)
        {
            // A value that is not a Parameter is looked up as null.
            var result = _rpt.Parameters.IndexOf(value as Parameter);
            return result;
        }

        public int Add(object value)
        {
            IComponentChangeService componentChangeService = ComponentChangeService;
            if (componentChangeService != null)
            {
                componentChangeService.OnComponentChanging(_rpt, _pdParameters);
            }
            var parameter = value as Parameter;
            // Changed is raised only after Add completes, so listeners see the new item. Whatever
            // the report collection's Add returns is passed back unchanged.
            var result = _rpt.Parameters.Add(parameter);
            if (componentChangeService != null)
            {
                componentChangeService.OnComponentChanged(_rpt, _pdParameters, null, null);
            }
            return result;
        }

        public bool IsFixedSize
        {
            get { return false; }
        }
        #endregion
    }
}
