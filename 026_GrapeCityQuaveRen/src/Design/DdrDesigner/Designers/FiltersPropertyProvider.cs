/*
 * Supplies a filters provider whose owner, property descriptor and filter list are all assigned by
 * the caller. Update runs an optional callback, which lets the caller react after the editor has
 * rewritten the list. When no callback is set, Update does nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using Action = System.Action;


namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal sealed class FiltersPropertyProvider : IFiltersPropertyProvider
    {
        public IComponent Owner
        {
            get;
            set;
        }

        public PropertyDescriptor PropertyDescriptor
        {
            get;
            set;
        }

        public IList<Filter> Filters
        {
            get;
            set;
        }

        public Action UpdateAction;

        public void Update()
        {
            if (UpdateAction != null)
            {
                UpdateAction();
            }
        }
    }
}
