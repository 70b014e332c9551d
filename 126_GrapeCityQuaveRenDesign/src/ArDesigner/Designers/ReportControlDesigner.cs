/*
 * Rewrites the property descriptors that the forms designer shows and serializes for cross-section
 * report controls. Every helper in ControlDesignersImpl ends in one routine that filters a
 * property's current attributes, appends new ones and stores a freshly built descriptor under the
 * same key. The designers call these helpers from PreFilterProperties after their base, so each
 * layer edits what the layer above left behind, and CrossSectionLineDesigner can override choices
 * made by CrossSectionControlDesigner. Property names that are not in the dictionary are skipped
 * without error.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using MTypes = GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors;
using DesignerActionUI = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
    internal static class ControlDesignersImpl
    {
        /// <summary>
        /// Keeps every existing attribute except one of the same type as the new
        /// TypeConverterAttribute, so only the converter changes.
        /// </summary>
        internal static void UpdatePropertyTypeConverter(IDictionary properties, string propertyName, Type typeConverterType)
        {
            UpdatePropertyAttributes(properties,
                propertyName,
                a => true,
                new TypeConverterAttribute(typeConverterType));
        }

        /// <summary>
        /// Unlike UpdatePropertyTypeConverter, this keeps only Category, Description and
        /// DefaultValue attributes from the old descriptor; any other attribute, such as Browsable,
        /// Editor or TypeConverter, is dropped unless it is passed in again.
        /// </summary>
        internal static void ReplacePropertyAttributes(IDictionary properties, string propertyName, params Attribute[] attributes)
        {
            UpdatePropertyAttributes(properties, propertyName,
              att => att is CategoryAttribute || att is DescriptionAttribute || att is DefaultValueAttribute, attributes);
        }

        internal static void UpdatePropertyAttributes(IDictionary properties, string propertyName, Predicate<Attribute> attributesFilterIn, params Attribute[] attributes)
        {
            // An absent property is ignored, which also guards the cast and ComponentType read on
            // the next line.
            if (!properties.Contains(propertyName)) return;
            Type componentType = ((PropertyDescriptor)properties[propertyName]).ComponentType;

            UpdatePropertyAttributes(properties, propertyName, componentType, attributesFilterIn, attributes);
        }

        internal static void UpdatePropertyAttributes(IDictionary properties, string propertyName, Type componentType, Predicate<Attribute> attributesFilterIn, params Attribute[] attributes)
        {
            if (!properties.Contains(propertyName)) return;
            // A null filter behaves like the keep-all filter used by UpdatePropertyTypeConverter.
            if (attributesFilterIn == null) attributesFilterIn = a => true;

            var descriptior = (PropertyDescriptor)properties[propertyName];
            // An old attribute survives only if no new attribute has exactly the same runtime type
            // and the filter accepts it. Example: old [Category, Browsable(true), TypeConverter]
            // with new [DesignerSerializationVisibility(Hidden), Browsable.No] under the Replace
            // filter gives [Category, DesignerSerializationVisibility(Hidden), Browsable.No].
            var propertyAttributes = descriptior.Attributes.Cast<Attribute>().Where(att =>
            {
                var types = attributes == null ? new Type[0] : Array.ConvertAll(attributes, att1 => att1.GetType());
                return !types.Contains(att.GetType()) && attributesFilterIn(att);
            }).ToList();
            // New attributes go after the survivors, so duplicates by type are impossible between
            // the two groups.
            if (attributes != null) propertyAttributes.AddRange(attributes);

            properties.Remove(propertyName);
            // CreateProperty builds the descriptor from componentType by property name and type,
            // so the property must exist on that type; the new descriptor takes the old one's
            // place under the same key.
            properties[propertyName] = TypeDescriptor.CreateProperty(componentType, propertyName, descriptior.PropertyType, propertyAttributes.ToArray());
        }
    }

    /// <summary>
    /// Represents a designer for the CrossSectionBox report control for Win API version.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class CrossSectionBoxDesigner : CrossSectionControlDesigner
    {
        /// <summary>
        /// Overrides specified members of the superclass
        /// </summary>
        internal override DesignerActionUI.IWizardNavigator CreateWizardCore()
        {
            return SmartDialog.CrossSectionBoxWizard.CreateWizard(this);
        }
    }

    /// <summary>
    /// Represents a designer for the CrossSectionControlBase derived controls for Win API version.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public abstract class CrossSectionControlDesigner : ReportControlDesigner
    {
        /// <summary>
        /// Overrides specified members of the superclass
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            // The base filter must run first so the properties it supplies are present before
            // their attributes are rewritten here.
            base.PreFilterProperties(properties);
            // These five properties are neither serialized nor shown in the property grid.
            ControlDesignersImpl.ReplacePropertyAttributes(properties, "DataField", new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
              System.ComponentModel.BrowsableAttribute.No);

            ControlDesignersImpl.ReplacePropertyAttributes(properties, "Location",
                new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), System.ComponentModel.BrowsableAttribute.No);

            ControlDesignersImpl.ReplacePropertyAttributes(properties, "Size",
                new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), System.ComponentModel.BrowsableAttribute.No);
            ControlDesignersImpl.ReplacePropertyAttributes(properties, "Width",
                new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), System.ComponentModel.BrowsableAttribute.No);
            ControlDesignersImpl.ReplacePropertyAttributes(properties, "Height",
                new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), System.ComponentModel.BrowsableAttribute.No);
            // Top, Left, Bottom and Right stay serialized but are hidden from the grid, so their
            // values persist without being edited directly.
            ControlDesignersImpl.ReplacePropertyAttributes(properties, "Top",
                new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible), System.ComponentModel.BrowsableAttribute.No);
            ControlDesignersImpl.ReplacePropertyAttributes(properties, "Left",
                new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible), System.ComponentModel.BrowsableAttribute.No);
            ControlDesignersImpl.ReplacePropertyAttributes(properties, "Bottom",
                new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible), System.ComponentModel.BrowsableAttribute.No);
            ControlDesignersImpl.ReplacePropertyAttributes(properties, "Right",
                new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible), System.ComponentModel.BrowsableAttribute.No);
            // Start and End are not serialized, and because Replace drops any earlier Browsable
            // attribute without adding one, they fall back to the default and appear in the grid
            // with LocationTypeConverter.
            ControlDesignersImpl.ReplacePropertyAttributes(properties, "Start",
                new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), new TypeConverterAttribute(typeof(MTypes.LocationTypeConverter)));
            ControlDesignersImpl.ReplacePropertyAttributes(properties, "End",
                new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), new TypeConverterAttribute(typeof(MTypes.LocationTypeConverter)));
        }
    }

    /// <summary>
    /// Represents a designer for thecross section line report control for Win API version.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class CrossSectionLineDesigner : CrossSectionControlDesigner
    {
        /// <summary>
        /// Overrides specified members of the superclass
        /// </summary>
        protected override void PreFilterProperties(IDictionary attributes)
        {
            // Running the base first means the edits below act on the attributes
            // CrossSectionControlDesigner has already set.
            base.PreFilterProperties(attributes);
            // Only the converter of X changes; all its other attributes are kept.
            ControlDesignersImpl.UpdatePropertyTypeConverter(attributes, "X", typeof(MTypes.FloatTypeConverter));

            // This replaces what the base set for Right: the Replace filter drops its Visible
            // serialization setting and its Browsable.No, so Right ends up not serialized and
            // browsable by default.
            ControlDesignersImpl.ReplacePropertyAttributes(attributes, "Right",
                new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden));
        }

        /// <summary>
        /// Overrides specified members of the superclass
        /// </summary>
        internal override DesignerActionUI.IWizardNavigator CreateWizardCore()
        {
            // The line designer supplies its own wizard in place of the one used by
            // CrossSectionBoxDesigner.
            return SmartDialog.LineWizard.CreateWizard(this);
        }
    }


    /// <summary>
    /// Represents a designer for the Field component for Win API version.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class FieldDesigner : ComponentDesigner
    {
    }

    /// <summary>
    /// Represents a designer for the ParameterDeclaration component for Win API version.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class ParameterDesigner : ComponentDesigner
    {
    }
}
