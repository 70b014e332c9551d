/*
 * Connects a report part's property list to designer wrappers. Each model property gets a
 * DesignReportPartProperty that points back to this collection, and each new property gets a
 * generated name from GetNextName applied over the existing names.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using ReportPartProperty = GrapeCity.QuaveRen.PageReportModel.ReportPartProperty;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal sealed class DesignReportPartPropertiesCollection : DesignCollection<ReportPartProperty, DesignReportPartProperty>
    {
        public DesignReportPartPropertiesCollection(ReportPartPropertiesCollection properties)
        {
            Initialize(properties);
        }

        /// <summary>
        /// The type argument is ignored; every new item is a plain ReportPartProperty.
        /// </summary>
        protected override ReportPartProperty CreateItem(Type type)
        {
            return new ReportPartProperty
            {
                Name = GetNextName(x => x.Component.Name)
            };
        }

        public override DesignReportPartProperty CreateDesigner(ReportPartProperty item)
        {
            return new DesignReportPartProperty(item, this);
        }
    }
}
