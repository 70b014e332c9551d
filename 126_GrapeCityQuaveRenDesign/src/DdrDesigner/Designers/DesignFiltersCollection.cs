/*
 * Wraps each model Filter in a DesignFilter in a bindable list, so a bound editor can show, edit,
 * add and remove filters, with new rows built from empty Filter objects.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;
using QDesigner = GrapeCity.QuaveRen.QueryDesigner;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers {
    internal sealed class DesignFiltersCollection : BindingList<DesignFilter> {
        private readonly string _dataSetName;

        public DesignFiltersCollection(IList<Filter> filters) {
            AllowEdit = AllowRemove = AllowNew = true;
            foreach (var f in filters) {
                Add(CreateFilter(f));
            }
        }

        /// <summary>
        /// Unlike the base version, which needs a parameterless DesignFilter constructor, this
        /// wraps a fresh Filter; returning it lets AddNew give the row to the caller.
        /// </summary>
        protected override object AddNewCore() {
            var p = CreateFilter(new Filter());
            Add(p);
            return p;
        }

        public DesignFilter CreateFilter(Filter filter) { return new DesignFilter(filter); }
    }
}
