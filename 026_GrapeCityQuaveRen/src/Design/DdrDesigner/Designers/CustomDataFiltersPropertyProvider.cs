/*
 * Exposes a custom report item's custom-data filter list to the filters editor. The item itself is
 * returned as the owner for change notifications. No property descriptor is supplied. Update does
 * nothing, because edits go straight into the returned list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    public sealed class CustomDataFiltersPropertyProvider : IFiltersPropertyProvider
    {
        private const string FiltersName = "Filters";

        private readonly CustomReportItem _reportItem;

        public CustomDataFiltersPropertyProvider(CustomReportItem reportItem)
        {
            _reportItem = reportItem;
        }

        #region Implementation of IFiltersPropertyProvider

        public IComponent Owner
        {
            get { return _reportItem; }
        }

        public PropertyDescriptor PropertyDescriptor
        {
            // Always null, so any change scope built from this provider gets no descriptor to name
            // the changed property.
            get { return null; }
        }

        public IList<Filter> Filters
        {
            get
            {
                return _reportItem.CustomData.Filters;
            }
        }

        public void Update()
        {
        }

        #endregion
    }
}
