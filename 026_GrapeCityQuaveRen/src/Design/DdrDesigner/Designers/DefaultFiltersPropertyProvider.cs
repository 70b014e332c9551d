/*
 * Exposes a report item's filter list through the component model, which the filters editor needs.
 * The list is read through the descriptor named "Filters" on the item's runtime type, so that type
 * must expose such a property. Update does nothing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal sealed class DefaultFiltersPropertyProvider : IFiltersPropertyProvider
    {
        private readonly ReportItem _reportItem;

        public DefaultFiltersPropertyProvider(ReportItem reportItem)
        {
            _reportItem = reportItem;
        }

        public void Update()
        {
        }

        public IComponent Owner
        {
            get { return _reportItem; }
        }

        public PropertyDescriptor PropertyDescriptor
        {
            get
            {
                // The lookup is repeated on every access; the Filters getter goes through here as
                // well.
                var descriptors = TypeDescriptor.GetProperties(_reportItem.GetType());
                return descriptors["Filters"];
            }
        }

        public IList<Filter> Filters
        {
            get { return (IList<Filter>)PropertyDescriptor.GetValue(_reportItem); }
        }
    }
}
