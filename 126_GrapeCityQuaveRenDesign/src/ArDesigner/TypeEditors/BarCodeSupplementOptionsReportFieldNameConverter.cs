/*
 * Converts the supplement options' data field name to and from text. An empty string maps to null
 * and null maps back to an empty string, so clearing the field in the grid stores null. The
 * dropdown of choices comes from the converter of the owning barcode's DataField property. The
 * nested TypeDescriptorContext presents the barcode as Instance while it forwards services and
 * change notifications to the grid's original context, so the barcode's converter sees the barcode
 * instead of the supplement options object.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers.BarcodeDesigner;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
    internal sealed class BarCodeSupplementOptionsReportFieldNameConverter : TypeConverter
    {
        /// <inheritdoc />
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof (string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <inheritdoc />
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof (string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <inheritdoc />
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The loop body always returns on its first pass, so it acts as a plain branch.
            // Example: "" gives null, "Total" gives "Total", and any non-string value goes to the
            // base converter, which throws NotSupportedException for types it cannot handle.
            for (; ; )
            {
                if (value == null)
                {
                    return value;
                }

                if (value is string)
                {
                    if (((string)value).Length == 0)
                    {
                        return null;
                    }
                    return value;
                }

                return base.ConvertFrom(context, culture, value);
            }
        }

        /// <inheritdoc />
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof (string))
            {
                // Null becomes an empty string for display; a non-null value is returned as it is,
                // not through ToString.
                if (value == null)
                {
                    return string.Empty;
                }
                return value;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <inheritdoc />
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // The loop runs at most once because its step sets supplementOptions to null, so it
            // only guards the lookup. context must not be null, since its Instance is read
            // directly. The barcode must expose a DataField property, because that descriptor is
            // dereferenced without a null check.
            for (var supplementOptions = context.Instance as DesignSupplementOptions; supplementOptions != null; supplementOptions = null)
            {
                if (supplementOptions._barcode != null)
                {
                    var barcodeDataField = TypeDescriptor.GetProperties(supplementOptions._barcode)["DataField"];
                    if (barcodeDataField.Converter != null)
                    {
                        return barcodeDataField.Converter.GetStandardValuesSupported(new TypeDescriptorContext(supplementOptions._barcode, context));
                    }
                }
            }
            // Reached when the instance is not DesignSupplementOptions, has no barcode, or the
            // barcode's DataField property has no converter.
            return base.GetStandardValuesSupported(context);
        }

        /// <inheritdoc />
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Mirrors GetStandardValuesSupported, so both answers come from the same converter and
            // the same substituted context.
            for (var supplementOptions = context.Instance as DesignSupplementOptions; supplementOptions != null; supplementOptions = null)
            {
                if (supplementOptions._barcode != null)
                {
                    var barcodeDataField = TypeDescriptor.GetProperties(supplementOptions._barcode)["DataField"];
                    if (barcodeDataField.Converter != null)
                    {
                        return barcodeDataField.Converter.GetStandardValues(new TypeDescriptorContext(supplementOptions._barcode, context));
                    }
                }
            }
            return base.GetStandardValues(context);
        }

        /// <summary>
        /// Replaces Instance only; every other member forwards to the wrapped context, so services
        /// and change notifications still go through the original context.
        /// </summary>
        private sealed class TypeDescriptorContext : ITypeDescriptorContext
        {
            private readonly object _instance;
            private readonly ITypeDescriptorContext _context;

            public TypeDescriptorContext(object instance, ITypeDescriptorContext context)
            {
                _instance = instance;
                _context = context;
            }
            /// <inheritdoc />
            public object Instance
            {
                get { return _instance; }
            }

            /// <inheritdoc />
            public object GetService(Type serviceType)
            {
                return _context.GetService(serviceType);
            }

            /// <inheritdoc />
            public void OnComponentChanged()
            {
                _context.OnComponentChanged();
            }

            /// <inheritdoc />
            public bool OnComponentChanging()
            {
                return _context.OnComponentChanging();
            }

            /// <inheritdoc />
            public IContainer Container
            {
                get { return _context.Container; }
            }

            /// <inheritdoc />
            public PropertyDescriptor PropertyDescriptor
            {
                get { return _context.PropertyDescriptor; }
            }
        }
    }
}
