/*
 * Wraps a report part for the property grid. It publishes the part's name with a converter and
 * localized description and display name, plus the model's report item name, display name and
 * description. It also exposes a nested designer collection for the part's custom properties. A
 * name change is checked against the other parts in the owning collection before it is written to
 * the model.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.TypeConverters;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using System.Linq;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using ReportPart = GrapeCity.QuaveRen.PageReportModel.ReportPart;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal sealed class DesignReportPart : ItemDesignerBase<ReportPart>
    {
        private readonly DesignReportPartsCollection _parentCollection;

        public DesignReportPart(ReportPart component, DesignReportPartsCollection parentCollection) : base(component)
        {
            _parentCollection = parentCollection;
            this.AddProperty(this, x => x.Name, new TypeConverterAttribute(typeof(ClsNameTypeConverter)),
                new DescriptionAttribute(Resources.Ddr.Resources.ReportPart_Name_Description),
                new DisplayNameAttribute(Resources.Ddr.Resources.ReportPart_Name_DisplayName));

            // The report item name uses RootReportItemsTypeConverter, while display name and
            // description are exposed straight from the model with no extra attributes.
            this.AddProperty(Component, x => x.ReportItemName, new TypeConverterAttribute(typeof(RootReportItemsTypeConverter)));
            this.AddProperty(Component, x => x.DisplayName);
            this.AddProperty(Component, x => x.Description);

            this.AddProperty(this, x => x.Properties);
            var ro = Component;
            // If the model has no properties collection yet, one is created and stored on the
            // model first, so the designer always has a live collection to wrap.
            this.Properties = new DesignReportPartPropertiesCollection(ro.Properties ?? (ro.Properties = new ReportPartPropertiesCollection()));
        }
        /// <summary>
        /// The text form of the designer is the model part's name.
        /// </summary>
        public override string ToString()
        {
            return Component.Name;
        }

        public DesignReportPartPropertiesCollection Properties { get; }

        internal DesignReportPartsCollection ParentCollection => _parentCollection;

        public string Name
        {
            get
            {
                return Component.Name;
            }
            set
            {
                var name = value;
                // Throws ArgumentException when any designer in the parent collection, this one
                // included, already holds the requested name; otherwise the model name is
                // replaced.
                if (_parentCollection.Any(item => item.Component.Name == name))
                {
                    throw new ArgumentException(Resources.Ddr.Resources.NotUniqueItemName);
                }
                Component.Name = name;
            }
        }
    }
}
