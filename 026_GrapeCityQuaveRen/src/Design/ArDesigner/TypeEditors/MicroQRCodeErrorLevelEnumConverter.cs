using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
    /// <summary>
    /// Provides a type converter to convert Enum values to and from a string representation.
    /// </summary>
    public class MicroQRCodeErrorLevelEnumConverter : TypeConverter
    {
        /// <summary>
        /// Returns a collection of standard values valid for the data type.
        /// </summary>
        /// <param name="context">Provides information about the environment.</param>
        /// <returns>A TypeConverter.StandardValuesCollection of type Object that holds a standard set of valid values.</returns>
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The instance can be any one of four owner types. Each one that matches overwrites
            // versionStr, and a later match wins.
            Barcode b = context.Instance as Barcode;
            CustomReportItem c = context.Instance as CustomReportItem;
            var t = context.Instance is DesignMicroQRCodeOptions;
            BarCodes.MicroQRCodeOptions m = context.Instance as BarCodes.MicroQRCodeOptions;
            var versionStr = "";
            if (b != null)
            {
                versionStr = b.MicroQRCode.Version.ToString();
            }
            if (c != null)
            {
                // A custom item without the version property is treated as Auto, so it is offered
                // L, M and Q.
                versionStr = c.CustomProperties["dd:MicroQRCodeOptions.Version"] != null ? c.CustomProperties["dd:MicroQRCodeOptions.Version"].Value.ToString() : MicroQRVersion.Auto.ToString();
            }
            if (t)
            {
                versionStr = ((DesignMicroQRCodeOptions)context.Instance).Version.ToString();
            }
            if (m != null)
            {
                versionStr = m.Version.ToString();
            }
            // The value objects must match the type the grid edits: enum members for the two
            // option types, and plain strings for Barcode and CustomReportItem.
            object micNone = null;
            object micL = null;
            object micM = null;
            object micQ = null;
            if (t)
            {
                micNone = Enum.Parse(typeof(MicroQRErrorLevel), "None");
                micL = Enum.Parse(typeof(MicroQRErrorLevel), "L");
                micM = Enum.Parse(typeof(MicroQRErrorLevel), "M");
                micQ = Enum.Parse(typeof(MicroQRErrorLevel), "Q");
            }
            if (m != null)
            {
                micNone = Enum.Parse(typeof(BarCodes.MicroQRCodeErrorLevel), "None");
                // None, L, M and Q all come from BarCodes.MicroQRCodeErrorLevel.
                micL = Enum.Parse(typeof(BarCodes.MicroQRCodeErrorLevel), "L");
                micM = Enum.Parse(typeof(BarCodes.MicroQRCodeErrorLevel), "M");
                micQ = Enum.Parse(typeof(BarCodes.MicroQRCodeErrorLevel), "Q");
            }
            if (b != null || c != null)
            {
                micNone = "None";
                micL = "L";
                micM = "M";
                micQ = "Q";
            }
            // M1 allows only None, M2 and M3 allow L and M, and M4 and Auto allow L, M and Q. Any
            // other version string, including the empty one used when no owner type matched, lists
            // every value of the property's enum.
            switch (versionStr)
            {
                case "M1":
                    {
                        return new StandardValuesCollection(new object[] { micNone });
                    }

                case "M2":
                case "M3":
                    {
                        return new StandardValuesCollection(new object[] { micL, micM });
                    }

                case "M4":
                case "Auto":
                    {
                        return new StandardValuesCollection(new object[] { micL, micM, micQ });
                    }

                default:
                    {
                        // This needs context.PropertyDescriptor. A null context or descriptor
                        // throws here.
                        return new EnumConverter(context.PropertyDescriptor.PropertyType).GetStandardValues(context);
                    }
            }
        }

        /// <summary>
        /// Determines if this object supports a standard set of values.
        /// </summary>
        /// <param name="context">Provides information about the environment.</param>
        /// <returns>true if the object supports a standard set of values; otherwise, false. The default is false.</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Determines if this object supports a standard set of valid values.
        /// </summary>
        /// <param name="context">Provides information about the environment.</param>
        /// <returns>true if the object's standard set of values is exclusive and allows no free-form entries; otherwise, false.</returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive, so the grid shows a drop-down and does not accept typed values outside
            // the list.
            return true;
        }

        /// <summary>
        /// Determines if this converter can convert an object to the given destination type.
        /// </summary>
        /// <param name="context">Provides information about the environment.</param>
        /// <param name="destinationType">A System.Type that represents the type you want to convert to.</param>
        /// <returns>true if this converter can convert to the provided type; otherwise, false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(InstanceDescriptor) || destinationType == typeof(Enum[]) ||
                   base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Determines if this converter can convert an object in the given source type to the native type of the converter.
        /// </summary>
        /// <param name="context">Provides information about the environment.</param>
        /// <param name="sourceType">A System.Type that represents the type you want to convert from.</param>
        /// <returns>true if this converter can convert from the provided type to the enumeration; otherwise, false.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || sourceType == typeof(Enum[]) ||
                base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Converts the given value to the native type of the converter.
        /// </summary>
        /// <param name="context">Provides information about the environment.</param>
        /// <param name="culture">Culture info used in conversion. Can be null.</param>
        /// <param name="value">An object that represents the data to convert.</param>
        /// <returns>The converted value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Conversion is delegated to an EnumConverter for the property's actual type, so it
            // also needs a non-null context.
            return new EnumConverter(context.PropertyDescriptor.PropertyType).ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts the given value to the given destination type.
        /// </summary>
        /// <param name="context">Provides information about the environment.</param>
        /// <param name="culture">Culture info used in conversion. Can be null.</param>
        /// <param name="value">An object that represents the value to convert.</param>
        /// <param name="destinationType">A System.Type that represents the type you want to convert the value to.</param>
        /// <returns>The converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (context != null)
            {
                return new EnumConverter(context.PropertyDescriptor.PropertyType).ConvertTo(context, culture, value, destinationType);
            }

            return base.ConvertTo(null, culture, value, destinationType);
        }
    }
}
