/*
 * Wraps one custom property of a report part for the property grid. The name is exposed through
 * this wrapper with a converter and localized description and display name. Display name,
 * category, description, property type and default value are exposed straight from the model.
 * Renaming is validated against the sibling designers in the owning properties collection.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.TypeConverters;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using System.Linq;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using ReportPartProperty = GrapeCity.QuaveRen.PageReportModel.ReportPartProperty;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal sealed class DesignReportPartProperty : ItemDesignerBase<ReportPartProperty>
    {
        private readonly DesignReportPartPropertiesCollection _parentCollection;

        public DesignReportPartProperty(ReportPartProperty component, DesignReportPartPropertiesCollection parentCollection) : base(component)
        {
            _parentCollection = parentCollection;
            // The name is registered on the wrapper rather than the model so that edits pass
            // through the uniqueness check in the Name setter below.
            this.AddProperty(this, x => x.Name,
                new TypeConverterAttribute(typeof(ClsNameTypeConverter)),
                new DescriptionAttribute(Resources.Ddr.Resources.ReportPartProperty_Name_Description),
                new DisplayNameAttribute(Resources.Ddr.Resources.ReportPartProperty_Name_DisplayName));
            this.AddProperty(Component, x => x.DisplayName);
            this.AddProperty(Component, x => x.Category);
            this.AddProperty(Component, x => x.Description);
            this.AddProperty(Component, x => x.PropertyType);
            this.AddProperty(Component, x => x.DefaultValue);
        }

        /// <summary>
        /// The text form of the designer is the model property's name.
        /// </summary>
        public override string ToString()
        {
            return Component.Name;
        }

        public string Name
        {
            get
            {
                return Component.Name;
            }
            set
            {
                var name = value;
                // Any designer in the parent collection with an equal name, including this one,
                // makes the setter throw ArgumentException before the model is changed.
                if (_parentCollection.Any(item => item.Component.Name == name))
                {
                    throw new ArgumentException(Resources.Ddr.Resources.NotUniqueItemName);
                }
                Component.Name = name;
            }
        }
    }
}
